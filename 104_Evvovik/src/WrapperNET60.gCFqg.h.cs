/*
 * Opaque 28-byte native block; its one int covers only the start.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeIntBlock28
{
    private int _value;
}
