/*
 * Opaque 39-byte native block flagged UnsafeValueType, sized by attribute, not field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 39)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeLongBlock39
{
    private long _value;
}
