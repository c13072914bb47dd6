/*
 * Opaque 41-byte native block flagged UnsafeValueType; attribute Size exceeds its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 41)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock41
{
    private long _value;
}
