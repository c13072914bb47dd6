/*
 * Opaque 51-byte native block flagged UnsafeValueType; Size pads past its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 51)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeLongBlock51
{
    private long _value;
}
