using System.Collections.Generic;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// One component of a chain: its unique name, the class to create, its Params element and its successors
	/// </summary>
	public interface IComponentConfig
	{
		string ClassName { get; set; }
		string Name { get; set; }
		XElement Parameter { get; set; }
		List<IComponentConfig> Successors { get; }

		/// <summary>
		/// The position is a zero-based index into Successors, and -1 means append.
		/// </summary>
		void AddSuccessor(IComponentConfig successor, int position = -1);
	}
}
