/*
 * Opaque 48-byte native block, marked UnsafeValueType, declaring only one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[UnsafeValueType]
internal struct ImageParameterNative
{
    private long _value;
}
