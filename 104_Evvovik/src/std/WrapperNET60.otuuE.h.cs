/*
 * Opaque 32-byte native block whose CopyAssign forwards a copy request to Module1.anu.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct NativeBlock32
    {
        private long _value;

        public static unsafe void CopyAssign(NativeBlock32* target, NativeBlock32* source)
        {
            // A null target makes CopyAssign a no-op; source is not tested here and is passed on
            // as given.
            if (target != null)
            {
                Module1.anu(target, source);
            }
        }
    }
}
