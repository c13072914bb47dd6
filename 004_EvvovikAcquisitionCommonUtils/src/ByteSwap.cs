/*
 * Reverses the byte order of a value by copying its bytes through a one-element array, so ushort
 * 0x1234 becomes 0x3412.
 */
using System;
using System.Runtime.InteropServices;

namespace Evvovik.Acquisition.Common.Utils
{
    public class ByteSwap
    {
        public static T Swap<T>(T a)
        {
            T[] objArray = { a };
            int size = Marshal.SizeOf(a);
            byte[] bytes = new byte[size];
            Buffer.BlockCopy(objArray, 0, bytes, 0, size);
            Array.Reverse(bytes);
            Buffer.BlockCopy(bytes, 0, objArray, 0, size);
            return objArray[0];
        }
    }
}
