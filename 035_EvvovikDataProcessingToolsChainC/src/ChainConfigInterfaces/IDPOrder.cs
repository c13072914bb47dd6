namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// Describes one processing job by configuration name and XML configuration.
	/// </summary>
	public interface IDPOrder
	{
		string ConfigurationName { get; set; }
		string XMLConfiguration { get; set; }
		bool CreateChainGraph { get; set; }
		/// <summary>
		/// Compares this order with another one, for example to decide whether Reset can reuse the
		/// current setup.
		/// </summary>
		bool Differ(IDPOrder rhs);
	}
}
