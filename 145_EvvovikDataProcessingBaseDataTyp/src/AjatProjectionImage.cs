#region Using directives

using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

#endregion
using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    #region Using directives

    #endregion

    /// <summary>
    ///     This class represents a single ajat image.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AjatProjectionImage<T> : PanProjectionImage<T>, IAjatProjectionImage<T>
    {
        #region Fields

        private int _exposure;

        private int _framenumber;

        private int _step;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AjatProjectionImage{T}"/> class.
        /// </summary>
        /// <param name="rhs">
        ///     The rhs.
        /// </param>
        public AjatProjectionImage(IAjatProjectionImage<T> rhs)
            : base(rhs)
        {
            // Copies the acquisition fields from rhs after the base copy; each goes through its
            // setter, so a negative Step, Exposure or FrameNumber in rhs throws here.
            Step = rhs.Step;
            Exposure = rhs.Exposure;
            FrameNumber = rhs.FrameNumber;

            // PacketsMap, FrameSizeInBytes, PacketsReceived, FrameState, FrameType and
            // TimeStampAjat have no range check and are copied as given.
            PacketsMap = rhs.PacketsMap;
            FrameSizeInBytes = rhs.FrameSizeInBytes;
            PacketsReceived = rhs.PacketsReceived;
            FrameState = rhs.FrameState;
            FrameType = rhs.FrameType;
            TimeStampAjat = rhs.TimeStampAjat;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AjatProjectionImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        ///     The width.
        /// </param>
        /// <param name="height">
        ///     The height.
        /// </param>
        public AjatProjectionImage(int width, int height)
            : base(width, height)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AjatProjectionImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        ///     The width.
        /// </param>
        /// <param name="height">
        ///     The height.
        /// </param>
        /// <param name="imageData">
        ///     The image data.
        /// </param>
        public AjatProjectionImage(int width, int height, T[] imageData)
            : base(width, height, imageData)
        {
        }

        #endregion

        /// <inheritdoc/>
        public int Exposure
        {
            get => _exposure;
            // PropertyCheck is given the value and a condition; a negative exposure is rejected
            // and zero is allowed.
            set => _exposure = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Exposure Value: < 0");
        }

        /// <inheritdoc/>
        public int FrameNumber
        {
            get => _framenumber;
            // Frame numbers start at zero or above; a negative number is rejected here.
            set => _framenumber = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Frame Sequence Number: < 0");
        }

        /// <inheritdoc/>
        public int FrameSizeInBytes { get; set; }

        /// <inheritdoc/>
        public FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper FrameState { get; set; }

        /// <inheritdoc/>
        public FFPAjatWrapperDefinitions.AjatFrameTypeWrapper FrameType { get; set; }

        /// <inheritdoc />
        public override FRAME_TYPE FrameTypeSi
        {
            // FrameTypeSi is another view of FrameType, so setting either one changes what both
            // return.
            get => (FRAME_TYPE)FrameType;
            set => FrameType = (FFPAjatWrapperDefinitions.AjatFrameTypeWrapper)value;
        }

        /// <inheritdoc/>
        public ulong PacketsMap { get; set; }

        /// <inheritdoc/>
        public int PacketsReceived { get; set; }

        /// <inheritdoc/>
        public int Step
        {
            get => _step;
            // Step must be zero or greater, in the same way as Exposure and FrameNumber.
            set => _step = MiscStaticTools.PropertyCheck(value, value >= 0, "Invalid Step Value: < 0");
        }

        /// <inheritdoc/>
        public ulong TimeStampAjat { get; set; }

        /// <inheritdoc/>
        public override Dictionary<string, object> GetOutputInformation()
        {
            // Adds keys to the base dictionary, so a key that is already present would make Add
            // throw. TimeStampAjat and FrameSizeInBytes are not written to the output.
            var returnValue = base.GetOutputInformation();

            returnValue.Add("Exposure", Exposure);
            returnValue.Add("FrameNumber", FrameNumber);
            returnValue.Add("FrameState", FrameState);
            returnValue.Add("FrameType", FrameType);
            returnValue.Add("PacketsMap", PacketsMap);
            returnValue.Add("PacketsReceived", PacketsReceived);
            returnValue.Add("Step", Step);

            return returnValue;
        }
    }
}
