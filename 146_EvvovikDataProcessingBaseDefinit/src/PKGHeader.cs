/*
 * Reads an 8-byte package trailer as properties: byte 0 holds vendor and device, byte 2 the
 * protocol, byte 3 the revision. Bytes 1 and 4 to 7 count only when Revision exceeds 1; older
 * revisions get defaults meaning one unsplit image, part 0 of 1.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Base.Definitions
{
    /// <summary>
    /// Pack = 1 with the 8-element by-value array marshals the struct as exactly the 8 trailer
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PKGHeader
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private byte[] _trailer;

        /// <summary>
        /// Any length but 8 throws InvalidDataException; the array is kept by reference, so later
        /// caller edits show through.
        /// </summary>
        public PKGHeader(byte[] input)
        {
            if (input.Length != 8)
            {
                throw new InvalidDataException("Trailer has to be of size 8 byte");
            }
            _trailer = input;
        }

        public VendorDeviceID Vendor
        {
            get
            {
                // Masking with 0b11110000 keeps the upper four bits, so 0x3A gives 0x30.
                return (VendorDeviceID)(_trailer[0] & Convert.ToInt32("11110000", 2));
            }
        }

        public VendorDeviceID VendorDevice
        {
            get
            {
                return (VendorDeviceID)_trailer[0];
            }
        }

        public byte HeaderLength
        {
            get
            {
                // At revision 0 or 1 byte 1 is ignored and 1 is reported.
                if (Revision > 1)
                    return _trailer[1];
                return 1;
            }
        }

        /// <summary>
        /// corresponds with enum DevicePKGProtocol.
        /// </summary>
        public DevicePKGProtocol ProtocolID
        {
            get
            {
                return (DevicePKGProtocol)_trailer[2];
            }
        }

        public byte Revision
        {
            get
            {
                return _trailer[3];
            }
        }

        public byte PartExposure
        {
            get
            {
                if (Revision > 1)
                    return _trailer[4];
                return 0;
            }
        }

        public byte TotalPartExposures
        {
            get
            {
                if (Revision > 1)
                    return _trailer[5];
                return 1;
            }
        }

        public byte PartImage
        {
            get
            {
                if (Revision > 1)
                    return _trailer[6];
                return 0;
            }
        }

        public byte TotalPartImages
        {
            get
            {
                if (Revision > 1)
                    return _trailer[7];
                return 1;
            }
        }
    }
}
