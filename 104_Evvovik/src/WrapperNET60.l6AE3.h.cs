/*
 * Opaque 47-byte native block flagged UnsafeValueType; Size pads past its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 47)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeLongBlock47
{
    private long _value;
}
