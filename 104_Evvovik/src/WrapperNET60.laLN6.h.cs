/*
 * Opaque 37-byte native block flagged UnsafeValueType; layout Size exceeds its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 37)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock37
{
    private long _value;
}
