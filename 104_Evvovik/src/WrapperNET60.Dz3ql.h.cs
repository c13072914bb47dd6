/*
 * Opaque 40-byte native block flagged UnsafeValueType, declaring just one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeLongBlock40
{
    private long _value;
}
