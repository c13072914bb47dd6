/*
 * Opaque 24-byte native block; Size extends it beyond its single long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct ImgInfoWrapper
{
    private long _value;
}
