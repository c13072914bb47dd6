namespace Evvovik.DataProcessing.Tools.IMGHandler
{
    using System;
    using Evvovik.DataProcessing.Base.DataTypes;
    using Evvovik.DataProcessing.Base.Exceptions;
    using Evvovik.DataProcessing.Base.Interfaces;

    /// <summary>
    /// The IMGReader data type
    /// </summary>
    public class IMGImage : ProjectionImage<ushort>
    {
        private byte[] _blobData;
        private string _filePath;
        private bool _loadFromFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="IMGImage" /> class.
        /// </summary>
        /// <param name="filepath">Path to file on remote or local disk</param>
        public IMGImage(string filepath) : base(0, 0)
        {
            // Only the path is kept here; the file is opened when LoadImage runs, not in the
            // constructor.
            this._loadFromFile = true;
            this._filePath = filepath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMGImage" /> class.
        /// </summary>
        /// <param name="blobData">Store IMG data in-memory instead of on disk</param>
        public IMGImage(byte[] blobData) : base(0, 0)
        {
            this._loadFromFile = false;
            this._blobData = blobData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMGImage" /> class.
        /// </summary>
        /// <param name="rhs">The rhs.</param>
        public IMGImage(IMGImage rhs) : base(rhs)
        {
            if (rhs._blobData == null)
            {
                this._blobData = null;
            }
            else
            {
                // The blob is copied so the two images never share one byte array.
                this._blobData = new byte[rhs._blobData.Length];
                rhs._blobData.CopyTo(this._blobData, 0);
            }

            this._filePath = rhs._filePath;
            this._loadFromFile = rhs._loadFromFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMGImage" /> class.
        /// </summary>
        /// <param name="width">width of image data</param>
        /// <param name="height">height of image data</param>
        /// <param name="imageData">array of <typeparamref name="ushort">imaged data</typeparamref></param>
        public IMGImage(int width, int height, ushort[] imageData) : base(width, height, imageData)
        {
        }

        /// <summary>
        /// Width, height, data, projection count, index, time stamp and bit depth stay as the
        /// constructor left them until this method runs. A tag that cannot be read throws
        /// DataProcessingException.
        /// </summary>
        public void LoadImage()
        {
            var wrapper = new IMGReaderWrapper();
            if (this._loadFromFile)
            {
                wrapper.Open(this._filePath);
            }
            else
            {
                wrapper.Open(this._blobData);
            }

            var cbTag = wrapper.GetCBTag();
            if (cbTag == null)
            {
                throw new DataProcessingException("CB tag could not be read. ");
            }

            this.Width = (int) cbTag.NoOfColumns;
            this.Height = (int) cbTag.NoOfRows;

            // Read the image
            this.Data = wrapper.GetImageData();

            if (wrapper.GetCBCorrectionInfo() == null)
            {
                // Without correction info the dark pre-frames are excluded from the projection
                // count, e.g. 410 part images with 10 pre-darks give 400 projections.
                this.TotalProjections = cbTag.NoOfPartImages - cbTag.NoOfPreDarkPartImages;

                // Rotational RAW
                if (cbTag.PartImageNo != 0xFFFF)
                {
                    // Shifts the index past the dark pre-frames so the first real projection gets
                    // index 0. A part image number of 0xFFFF leaves Index unchanged.
                    this.Index = cbTag.PartImageNo - cbTag.NoOfPreDarkPartImages;
                }
            }
            else
            {
                // With correction info present, the count and index are taken from the tag as they
                // stand, with no dark-frame offset.
                this.TotalProjections = (int) cbTag.NoOfPartImages;
                this.Index = (int) cbTag.PartImageNo;
            }

            this.TimeStamp = cbTag.TimeStamp;
            this.BitDepth = (int) cbTag.PixelSize;
        }
    }
}
