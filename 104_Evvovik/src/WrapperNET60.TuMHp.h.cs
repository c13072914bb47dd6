/*
 * Opaque 44-byte native block flagged UnsafeValueType with a single declared long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock44
{
    private long _value;
}
