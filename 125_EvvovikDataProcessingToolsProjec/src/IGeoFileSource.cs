using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Tools.ProjectionMatrixStorage
{
	/// <summary>
	/// Names the meta data key of the geometry calibration file of a recording.
	/// </summary>
	public interface IGeoFileSource
	{
		string GetGeoFileString(RecordingBeginV2 recordingBegin);
	}
}
