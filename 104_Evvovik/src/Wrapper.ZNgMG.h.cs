/*
 * Opaque 8-byte native block whose single long fills it exactly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct StringConvA
{
    private long _value;
}
