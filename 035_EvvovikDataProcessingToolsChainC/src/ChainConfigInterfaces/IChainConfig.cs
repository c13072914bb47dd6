using System.Collections.Generic;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// A chain for the DataProcessing: start component, all components and the global parameters
	/// </summary>
	public interface IChainConfig
	{
		IComponentConfig StartComponent { get; }
		IEnumerable<IComponentConfig> ComponentList { get; }
		IEnumerable<KeyValuePair<string, string>> GlobalParameter { get; }
		string XMLString { get; }
		string Name { get; }

		void AddGlobalParameter(string key, string value);
		bool CheckConformance(string schemeFileName);
		void SetComponentList(IComponentConfig startComponent);
		void SetComponentList(IChainBlock block);
		void WriteXML(string path);
	}
}
