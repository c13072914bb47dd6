/*
 * Opaque 38-byte native block flagged UnsafeValueType, padded beyond its single long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 38)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock38
{
    private long _value;
}
