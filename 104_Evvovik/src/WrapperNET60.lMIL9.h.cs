/*
 * Opaque 32-byte native block; Size reserves room past its one long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OutputFileDataSimple
{
    private long _value;
}
