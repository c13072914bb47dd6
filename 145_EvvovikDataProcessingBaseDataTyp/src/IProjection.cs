using Evvovik.DataProcessing.Base.Definitions;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Exposure and sequence data for a single acquired frame. The Index, Total and PartialImage
    /// numbers place the frame within its dataset.
    /// </summary>
    public interface IProjection : IDPDataObject
    {
        /// <summary>
        /// Gets or sets the kV Value for Exposure of this frame (Not Interruption Frame)
        /// </summary>
        /// <value>
        /// The KV Value.
        /// </value>
        float ExposurekV { set; get; }

        /// <summary>
        /// Gets or sets the upper kv value of exposure of this frame.
        /// </summary>
        /// <value>
        /// The exposure kv upper value.
        /// </value>
        float ExposurekV_Upper { set; get; }

        /// <summary>
        /// Gets or sets the mA Value for Exposure of this frame (Not Interruption Frame).
        /// </summary>
        /// <value>
        /// The m a value.
        /// </value>
        float ExposuremA { set; get; }

        /// <summary>
        /// Gets or sets the type of the frame.
        /// </summary>
        /// <value>
        /// The type of the frame.
        /// </value>
        FRAME_TYPE FrameTypeSi { get; set; }

        /// <summary>
        /// The current index of the frame
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// The Number of the partial exposure where the frame stems from
        /// </summary>
        int PartialExposureNumber { get; set; }

        /// <summary>
        /// The Number of the Partial Image where the frame stems from
        /// </summary>
        int PartialImageNumber { get; set; }

        /// <summary>
        /// Gets or sets the projection mat.
        /// </summary>
        /// <value>
        /// The projection mat.
        /// </value>
        ProjectionMatrix ProjMat { get; set; }

        /// <summary>
        /// The timestamp of when this frame was received in DataSeconds [s]
        /// </summary>
        double TimeStamp { get; set; }

        /// <summary>
        /// The total number of frames in this dataset ( of the partial image)
        /// </summary>
        /// <value>
        ///  The total number.
        /// </value>
        int Total { get; set; }

        /// <summary>
        /// The total number of partial exposures (mostly '3' or '1')
        /// </summary>
        /// <value>
        ///  The total number.
        /// </value>
        int TotalPartExposures { get; set; }

        /// <summary>
        /// The total number of partial images to which this frame belongs
        /// </summary>
        /// <value>
        ///  The total number.
        /// </value>
        int TotalPartImages { get; set; }
    }
}
