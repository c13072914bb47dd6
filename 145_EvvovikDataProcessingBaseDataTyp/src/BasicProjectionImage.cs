using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Basic implementation of IProjection, contains regular image type and ProjectionMatrix
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BasicProjectionImage<T> : BasicImage<T>, IProjection
    {
        private ProjectionMatrix _pmat;
        /// <summary>
        /// -1 marks the fields as unset until Initialize or a setter assigns a non-negative value.
        /// </summary>
        private int _partExposure = -1;
        private int _partIndex = -1;
        private int _total = -1;
        private int _totalExposure = -1;
        private int _totalPart = -1;

        /// <summary>
        /// Constructor creating a new image.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public BasicProjectionImage(int width, int height) : base(width, height)
        {
            // Initialize goes through the property setters, so every default passes the
            // non-negative checks.
            this.Initialize();
            _pmat = new ProjectionMatrix();
        }

        /// <summary>
        /// Constructor taking the image data.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageData"></param>
        public BasicProjectionImage(int width, int height, T[] imageData)
            : base(width, height, imageData)
        {
            this.Initialize();
            _pmat = new ProjectionMatrix();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="rhs"></param>
        public BasicProjectionImage(BasicProjectionImage<T> rhs)
            : base(rhs)
        {
            this.Index = rhs.Index;
            this.Total = rhs.Total;
            this.TimeStamp = rhs.TimeStamp;
            this.FrameTypeSi = rhs.FrameTypeSi;
            this.PartialExposureNumber = rhs.PartialExposureNumber;
            this.PartialImageNumber = rhs.PartialImageNumber;
            this.TotalPartImages = rhs.TotalPartImages;
            this.TotalPartExposures = rhs.TotalPartExposures;
            this.ExposurekV = rhs.ExposurekV;
            this.ExposurekV_Upper = rhs.ExposurekV_Upper;
            this.ExposuremA = rhs.ExposuremA;
		    // The projection matrix is copied so the new image does not share it with the source.
		    this.ProjMat = new ProjectionMatrix(rhs.ProjMat.MatrixDataRowWise(), true);
        }

        /// <summary>
        /// Advanced constructor specifying ProjMat as well.
        /// </summary>
        /// <param name="rhs"></param>
        /// <param name="pmat"></param>
        public BasicProjectionImage(IImage<T> rhs, ProjectionMatrix pmat) : base(rhs)
        {
            this.Initialize();
            if (pmat == null)
            {
                this.ProjMat = new ProjectionMatrix();
            }
            else
            {
                this.ProjMat = pmat;
            }
        }

        /// <summary>
        /// Acquisition EnergyKiloVolt of input acquisition.
        /// </summary>
        public float ExposurekV { get; set; }

        /// <summary>
        /// Acquisition EnergyKiloVolt Upper of input acquisition.
        /// </summary>
        public float ExposurekV_Upper { get; set; }

        /// <summary>
        /// Acquisition Exposure of input acquisition.
        /// </summary>
        public float ExposuremA { get; set; }

        /// <summary>
        /// Information about PartIndex's frame type.
        /// </summary>
        public virtual FRAME_TYPE FrameTypeSi { get; set; }

        /// <summary>
        /// Index of base acquisition
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Partial Exposure Number of base acquisition
        /// </summary>
        public int PartialExposureNumber
        {
            get
            {
                return _partExposure;
            }
            set
            {
                _partExposure = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid PartExposure Index < 0");
            }
        }

        /// <summary>
        /// Partial Image Index of base acquisition
        /// </summary>
        public int PartialImageNumber
        {
            get
            {
                return _partIndex;
            }
            set
            {
                _partIndex = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Part Index: < 0");
            }
        }

        /// <summary>
        /// Projection Matrix. May not be null!
        /// </summary>
        public ProjectionMatrix ProjMat
        {
            get { return _pmat; }
            set
            {
                if (value == null)
                {
                    // Null is rejected so code that reads ProjMat, such as the cut offset in
                    // ImageExtension, can use it without checking.
                    throw new ArgumentNullException("value", "BasicProjectionImage: ProjMat may not be null");
                }
                _pmat = value;
                // The matrix passed in is normalized in place, so the caller's instance changes
                // too.
                _pmat.Normalize();
            }
        }

        /// <summary>
        /// Timestamp (e.g. AcqImageTime) in ms of base acquisition.
        /// </summary>
        public double TimeStamp { get; set; }

        /// <summary>
        /// Total number of acquisition
        /// </summary>
        public int Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Total Index: < 0");
            }
        }

        /// <summary>
        /// Total Partial Exposures Number of base acquisition
        /// </summary>
        public int TotalPartExposures
        {
            get
            {
                return _totalExposure;
            }
            set
            {
                _totalExposure = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Total Exposure < 0");
            }
        }

        /// <summary>
        /// Total Partial Image Number of base acquisition
        /// </summary>
        public int TotalPartImages
        {
            get
            {
                return _totalPart;
            }
            set
            {
                _totalPart = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid TotalPart Index: < 0");
            }
        }

        private void Initialize()
        {
            Index = 0;
            // Total, TotalPartExposures and TotalPartImages start at 1 to describe a single image
            // with one part.
            Total = 1;

            TimeStamp = 0d;
            PartialExposureNumber = 0;
            PartialImageNumber = 0;
            TotalPartExposures = 1;
            TotalPartImages = 1;

            ExposurekV = 0;
            ExposurekV_Upper = 0;
            ExposuremA = 0;

            FrameTypeSi = FRAME_TYPE.FT_UNKNOWN;
        }
    }
}
