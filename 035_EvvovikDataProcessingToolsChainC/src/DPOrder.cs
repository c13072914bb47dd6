using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Tools.ChainConfig
{
	/// <summary>
	/// Order for the DataProcessing that carries the XML configuration of a Chain
	/// </summary>
	public class DPOrder : IDPOrder
	{
		public DPOrder()
		{
		}

		public DPOrder(string configurationName, string xmlConfiguration, bool createChainGraph)
		{
			ConfigurationName = configurationName;
			XMLConfiguration = xmlConfiguration;
			CreateChainGraph = createChainGraph;
		}

		public string ConfigurationName { get; set; }

		public bool CreateChainGraph { get; set; }

		public string XMLConfiguration { get; set; }

		/// <summary>
		/// True if the other order is missing or has a different XML configuration
		/// </summary>
		public bool Differ(IDPOrder rhs)
		{
			// Only the XML text is compared, so ConfigurationName and CreateChainGraph do not
			// affect the result, and the comparison is ordinal.
			return rhs == null || XMLConfiguration != rhs.XMLConfiguration;
		}
	}
}
