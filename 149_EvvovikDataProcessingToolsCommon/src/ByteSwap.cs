/*
 * Reverses the byte order of one value of a primitive type T by copying it into a byte array with
 * Buffer.BlockCopy, reversing the array and copying it back; a short 0x0102 becomes 0x0201.
 */
using System;
using System.Runtime.InteropServices;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    // byte swapping   
    public class ByteSwap
    {
        public static T Swap<T>(T a)
        {
            T[] x = new T[] { a };
            int size = Marshal.SizeOf<T>(a);
            byte[] by = new byte[size];
            Buffer.BlockCopy(x, 0, by, 0, size);
            Array.Reverse(by);
            Buffer.BlockCopy(by, 0, x, 0, size);
            return x[0];
        }
    }
}
