using System;
using System.IO;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.API.V1.Xray.Types.Media;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Represents an image media that together with the underlying report and more
    /// metadata forms quality check data as done by <see cref="QualityCheckData"/>.
    /// </summary>
    public class QualityCheckMedia
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualityCheckMedia"/> class.
        /// </summary>
        /// <param name="mediaBytes">The byte array of this media.</param>
        /// <param name="acquisitionInfo">The <see cref="AccumulatedAcquisitionInfo"/> of this media.</param>
        /// <param name="name">The name of this media.</param>
        /// <param name="hardwareSetType">The type of the used <see cref="HardwareSetType"/> to create this media with.</param>
        /// <param name="creationTime">The creation time of the media.</param>
        public QualityCheckMedia(byte[] mediaBytes, AccumulatedAcquisitionInfo acquisitionInfo, string name, HardwareSetType? hardwareSetType, DateTime creationTime)
        {
            // All values are stored as given; the byte array is kept by reference, so later
            // changes to it show up in Bytes.
            this.AcquisitionInfo = acquisitionInfo;
            this.Name = name;
            // Null means the hardware set type is unknown for this media.
            this.HardwareSetType = hardwareSetType;
            this.CreationTime = creationTime;
            this.Bytes = mediaBytes;
        }

        /// <summary>
        /// The <see cref="AccumulatedAcquisitionInfo"/> of this media.
        /// </summary>
        public AccumulatedAcquisitionInfo AcquisitionInfo { get; }

        /// <summary>
        /// The name of this media.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The actual byte array of the media data.
        /// </summary>
        public byte[] Bytes { get; }

        /// <summary>
        /// The creation time of the underlying media.
        /// </summary>
        public DateTime CreationTime { get; }

        /// <summary>
        /// The used <see cref="HardwareSetType"/> this media as been created with.
        /// </summary>
        public HardwareSetType? HardwareSetType { get; }

        /// <summary>
        /// Converts the underlying byte array to a <see cref="Stream"/>.
        /// </summary>
        /// <returns><see cref="MemoryStream"/> containing the underlying byte array.</returns>
        public Stream AsStream()
        {
            // Each call wraps the same array in a new non-resizable stream; the caller owns and
            // disposes the stream.
            return new MemoryStream(this.Bytes);
        }
    }
}
