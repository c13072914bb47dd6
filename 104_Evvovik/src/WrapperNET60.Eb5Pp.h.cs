/*
 * Opaque 20-byte native block; the layout Size covers more than its int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeIntBlock20
{
    private int _value;
}
