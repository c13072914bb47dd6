/*
 * Opaque 44-byte native block; layout Size goes well past its int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct NativeIntBlock44
{
    private int _value;
}
