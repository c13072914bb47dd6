/*
 * Opaque 36-byte native block flagged UnsafeValueType; Size pads past its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock36
{
    private long _value;
}
