/*
 * Extends the panorama frame contract with byte-layout fields, a frame number, state and type
 * values, packet counters and a second timestamp. It only declares properties, so implementers
 * hold all the state.
 */
using Evvovik.DataProcessing.Base.Definitions;
using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    public interface IAjatFrame<T> : IPanFrame<T>
    {
        int DepthInBytes { get; set; }

        /// <summary>
        ///     Gets or sets the exposure index.
        /// </summary>
        /// <value>
        ///     The exposure.
        /// </value>
        int Exposure { get; set; }

        int FrameNumber { get; set; }

        int FrameSizeInBytes { get; set; }

        FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper FrameState { get; set; }

        FFPAjatWrapperDefinitions.AjatFrameTypeWrapper FrameType { get; set; }

        ulong PacketsMap { get; set; }

        int PacketsReceived { get; set; }

        int PitchInBytes { get; set; }

        int Step { get; set; }

        /// <summary>
        /// This is a ulong kept alongside the double TimeStamp that IPanFrame inherits from
        /// IProjection.
        /// </summary>
        ulong TimeStampAjat { get; set; }
    }
}
