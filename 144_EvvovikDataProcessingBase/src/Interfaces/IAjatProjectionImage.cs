using Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IAjatProjectionImage<T> : IPanProjectionImage<T>
    {
        int Exposure { get; set; }

        int FrameNumber { get; set; }

        int FrameSizeInBytes { get; set; }

        AjatReorderFrameStateWrapper FrameState { get; set; }

        AjatFrameTypeWrapper FrameType { get; set; }

        ulong PacketsMap { get; set; }

        int PacketsReceived { get; set; }

        int Step { get; set; }

        ulong TimeStampAjat { get; set; }
    }
}
