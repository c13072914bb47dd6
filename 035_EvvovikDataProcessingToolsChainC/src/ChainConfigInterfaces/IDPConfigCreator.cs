using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// Builds the chain for a recording from its recording begin, the processing configuration and the system options
	/// </summary>
	public interface IDPConfigCreator
	{
		IChainConfig GetChainConfiguration(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions);
		IDPOrder GetOrder(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions sysOpts);
		string GetChainName(RecordingBeginV2 recordingBeginV2, DataProcessingConfiguration dpConfig, SystemOptions systemOptions);
	}
}
