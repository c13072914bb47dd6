/*
 * Opaque 52-byte native block flagged UnsafeValueType; Size pads past its one long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock52
{
    private long _value;
}
