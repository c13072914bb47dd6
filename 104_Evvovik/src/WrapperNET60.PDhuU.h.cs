/*
 * Opaque 35-byte native block flagged UnsafeValueType; Size pads past its long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 35)]
internal struct NativeLongBlock35
{
    private long _value;
}
