/*
 * Opaque 16-byte native block; Size extends it past the declared long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _Collvec
{
    private long _value;
}
