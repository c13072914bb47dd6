using System.Collections.Generic;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// Reconstruction specific part of a chain: reconstruction, post processing and storage steps
	/// </summary>
	public interface IDPRecoConfig
	{
		IChainBlock CreateReconstructionSteps();
		IChainBlock CreatePostProcessingSteps();
		IList<IChainBlock> CreateStorageSteps();
		string GetChainNameRecoPart();
		IEnumerable<string> GetChainNameAdditionalParts();
	}
}
