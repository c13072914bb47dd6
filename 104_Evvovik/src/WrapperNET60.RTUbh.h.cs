/*
 * Opaque 42-byte native block flagged UnsafeValueType, declaring only one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeLongBlock42
{
    private long _value;
}
