// Stand-in for the absent C++ half of IMGReaderWrapper (the native .img parser behind Open(byte[])).
using System;
using System.IO;

namespace Evvovik.DataProcessing.Tools.IMGHandler
{
    /// <summary>
    /// Reads a plain layout, little-endian: "IM", NoOfColumns, NoOfRows, PixelSize, PartImageNo, NoOfPartImages,
    /// NoOfPreDarkPartImages (ushort each), TimeStamp (uint), then NoOfColumns x NoOfRows ushort pixels.
    /// No correction info tag.
    /// </summary>
    public partial class IMGReaderWrapper
    {
        public void Open(byte[] data)
        {
            if (data == null || data.Length < 2 || data[0] != 'I' || data[1] != 'M')
                throw new InvalidDataException("Not an IMG header");

            using (var reader = new BinaryReader(new MemoryStream(data, 2, data.Length - 2)))
            {
                var cbInfo = new CIMGCBInfoData();
                cbInfo.NoOfColumns = reader.ReadUInt16();
                cbInfo.NoOfRows = reader.ReadUInt16();
                cbInfo.PixelSize = reader.ReadUInt16();
                cbInfo.PartImageNo = reader.ReadUInt16();
                cbInfo.NoOfPartImages = reader.ReadUInt16();
                cbInfo.NoOfPreDarkPartImages = reader.ReadUInt16();
                cbInfo.TimeStamp = reader.ReadUInt32();

                int count = cbInfo.NoOfColumns * cbInfo.NoOfRows;
                var pixels = new ushort[count];
                for (int i = 0; i < count; i++)
                    pixels[i] = reader.ReadUInt16();

                m_CBInfo = cbInfo;
                m_cbCorretedTag = null;
                imagedata = pixels;
            }
        }
    }
}
