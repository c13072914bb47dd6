/*
 * Opaque 16-byte native block flagged UnsafeValueType, declaring a single int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __s_GUID
{
    private int _value;
}
