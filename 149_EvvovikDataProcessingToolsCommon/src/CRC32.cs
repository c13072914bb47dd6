using System;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// Table-driven, least-significant-bit-first CRC. Each byte indexes a 256-entry table built by
    /// eight shift-and-fold steps per index.
    /// </summary>
    public class CRC32
    {
        private ulong[] _crc_table;
        private ulong _polynomial;

        /// <summary>
        /// Creates a new CRC calculator using the specified polynomial.
        /// If poly is not specified, a default polynomial will be used.
        /// </summary>
        /// <param name="poly">CRC Polynomial to use</param>
        public CRC32(decimal poly = 3988292384)
        {
            _crc_table = new ulong[256];
            _polynomial = (ulong)poly;
            Init_table();
        }

        /// <summary>
        /// Calculates the CRC for the buffer and returns it as decimal.
        /// </summary>
        /// <param name="buf">Buffer with data to be calculated.</param>
        /// <param name="len">Length of data to use in the buffer.</param>
        /// <returns>Calculated CRC 32 as 64 bit unsigned decimal.</returns>
        public decimal Compute(byte[] buf, int len)
        {
            // Starts from all ones and inverts at the end. For len 0 the result is 0xffffffff ^
            // 0xffffffff = 0.
            ulong ulCRC = 0xffffffff;
            ulCRC = (ulong)Update(ulCRC, buf, len);
            return ((decimal)(ulCRC ^ 0xffffffff));
        }

        /// <summary>
        /// Updates CRC with contents of another byte array. Useful for updating a CRC with the contents of a stream.
        /// </summary>
        /// <param name="crc">Original CRC, should originate from a previous call to Update or should be 0xFFFFFFFF</param>
        /// <param name="buf">Buffer containing bytes to use to update the CRC</param>
        /// <param name="len">Length of buffer to use in update.</param>
        /// <returns>Updated CRC 32 as 64 bit unsigned decimal.</returns>
        public decimal Update(decimal crc, byte[] buf, int len)
        {
            // Reads buf[0..len-1], so len above buf.Length throws IndexOutOfRangeException. To
            // chain calls, pass Update's raw result, not the inverted value from Compute.
            ulong ulCRC = (ulong)crc;
            for (int i = 0; i < len; i++)
            {
                ulCRC = (ulong)(_crc_table[(ulCRC ^ buf[i]) & 0xff] ^ (ulCRC >> 8));
            }

            return ulCRC;
        }

        private void Init_table()
        {
            ulong c;
            for (int n = 0; n < 256; n++)
            {
                c = (ulong)n;
                for (int k = 0; k < 8; k++)
                {
                    // A set low bit means the polynomial is folded in after the shift.
                    if ((c & 1) == 1)
                        c = _polynomial ^ (c >> 1);
                    else
                        c >>= 1;
                }
                _crc_table[n] = c;
            }
        }
    }
}
