using System.Collections.Generic;

namespace Evvovik.DataProcessing.Tools.ChainConfigInterfaces
{
	/// <summary>
	/// Part of a chain with one entry component and one outgoing component (null for a leaf)
	/// </summary>
	public interface IChainBlock
	{
		/// <summary>
		/// First component of the block, which receives the data
		/// </summary>
		IComponentConfig EntryComponent { get; }

		/// <summary>
		/// Last component of the block, to which successors are appended; null for a leaf
		/// </summary>
		IComponentConfig OutgoingComponent { get; }

		bool IsLeaf { get; }

		IEnumerable<IComponentConfig> EnumerateComponents();

		IChainBlock Append(IChainBlock successor);

		IChainBlock Append(IComponentConfig successor, bool makeLeaf = false);

		IChainBlock AppendLeafs(IEnumerable<IChainBlock> successors, bool makeLeaf = false);

		IChainBlock Prepend(IChainBlock predecessor);

		IChainBlock Prepend(IComponentConfig predecessor);

		IChainBlock DiamondAppend(IChainBlock joiner, bool withShortCut, params IChainBlock[] additionalBlocks);

		IChainBlock DiamondAppend(IChainBlock joiner, bool withShortCut, IEnumerable<IChainBlock> additionalBlocks);

		IChainBlock DiamondPrepend(IChainBlock splitter, bool withShortCut, params IChainBlock[] additionalBlocks);

		IChainBlock DiamondPrepend(IChainBlock splitter, bool withShortCut, IEnumerable<IChainBlock> additionalBlocks);

		IChainBlock DiamondMerge(IChainBlock splitter, IChainBlock joiner, params IChainBlock[] additionalBlocks);

		IChainBlock DiamondMerge(IChainBlock splitter, IChainBlock joiner, IEnumerable<IChainBlock> additionalBlocks);
	}
}
