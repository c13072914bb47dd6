/*
 * Opaque 44-byte native block; Size reserves space beyond its single int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct NativeIntBlock44Second
{
    private int _value;
}
