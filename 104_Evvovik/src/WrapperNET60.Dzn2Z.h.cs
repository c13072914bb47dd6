/*
 * Opaque 44-byte native block flagged UnsafeValueType around a single int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
[NativeCppClass]
internal struct _Cvtvec
{
    private int _value;
}
