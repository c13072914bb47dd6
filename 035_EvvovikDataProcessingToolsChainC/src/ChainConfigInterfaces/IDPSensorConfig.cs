using System.Collections.Generic;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// Sensor specific part of a chain: reorder, processing and image storage steps
	/// </summary>
	public interface IDPSensorConfig
	{
		IChainBlock CreateReorderSteps();
		IChainBlock CreateProcessingSteps();
		IList<IChainBlock> CreateImageStorageSteps();
		string GetChainNameSensorPart();
		IEnumerable<string> GetChainNameAdditionalParts();
	}
}
