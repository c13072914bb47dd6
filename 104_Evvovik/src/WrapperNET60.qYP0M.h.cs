/*
 * Opaque 43-byte native block flagged UnsafeValueType with one declared long field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock43
{
    private long _value;
}
