using System;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    internal partial class BitmapSourceConverter
    {
        /// <summary>
        /// The largest 16-bit sample of the image, read in the same byte order as the conversion.
        /// </summary>
        private static ushort MaxValue(byte[] image, int height, int width, int stride)
        {
            ushort max = 0;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    ushort value = BitConverter.ToUInt16(image, i * stride + j * 2);
                    if (value > max) max = value;
                }
            }

            return max;
        }
    }
}
