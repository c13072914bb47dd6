/*
 * Builds a processing graph from component configurations by composing blocks. Each block holds a
 * component list, an entry component and an outgoing component that later blocks attach to. Every
 * composition links components by calling AddSuccessor on the shared component objects and returns
 * a new block whose list joins both inputs; the input blocks keep their old lists but see the new
 * links. Joining renames clashing components in place. A block with a null outgoing component is a
 * leaf and refuses further appends, and the diamond methods fan out from one component and rejoin
 * at another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Tools.ChainConfig
{
    /// <summary>
    /// Basic building block that contains a single linear chain of components, in which any component may have multiple successors
    /// </summary>
    public class ChainBlock : IChainBlock
    {
        /// <summary>
        /// Components in insertion order. The private constructor keeps the list it is given
        /// without copying, and EnumerateComponents hands out this same list.
        /// </summary>
        private readonly List<IComponentConfig> m_components;

        /// <summary>
        /// Initializes a new instance from an existing component config
        /// </summary>
        /// <param name="component"></param>
        /// <param name="isLeaf">If true, component is the only component in this block, not just the last in a chain of components</param>
        public ChainBlock(
                    IComponentConfig component,
                    bool isLeaf = false)
        {
            this.m_components = new List<IComponentConfig>
            {
                component
            };
            this.EntryComponent = component;
            // A leaf block has no outgoing component, so IsLeaf is true and Append, AppendLeafs
            // and DiamondAppend throw on it.
            this.OutgoingComponent = isLeaf ? null : component;
        }

        ChainBlock(List<IComponentConfig> components, IComponentConfig entry, IComponentConfig outgoing)
        {
            this.m_components = components;
            this.EntryComponent = entry;
            this.OutgoingComponent = outgoing;
        }

        /// <inheritdoc/>
        public IComponentConfig EntryComponent { get; }

        /// <inheritdoc/>
        public IComponentConfig OutgoingComponent { get; }

        /// <inheritdoc/>
        public IEnumerable<IComponentConfig> EnumerateComponents()
        {
            return this.m_components;
        }

        /// <inheritdoc/>
        public bool IsLeaf => this.OutgoingComponent == null;

        /// <inheritdoc/>
        public IChainBlock Append(IChainBlock successor)
        {
            // Appending a leaf successor is allowed and yields a leaf, because the result takes
            // the successor's null outgoing component.
            if (this.IsLeaf)
            {
                throw new InvalidOperationException("Cannot append to a leaf");
            }
            var newComponents = ConcatComponents(this.EnumerateComponents(), successor.EnumerateComponents());
            // Linking mutates the outgoing component object itself, so the original block sees the
            // new successor too.
            this.OutgoingComponent.AddSuccessor(successor.EntryComponent);
            // The result spans from this block's entry to the successor's outgoing component; for
            // A then B, the entry is A and the outgoing component is B.
            return new ChainBlock(newComponents.ToList(), this.EntryComponent, successor.OutgoingComponent);
        }

        /// <inheritdoc/>
        public IChainBlock Append(IComponentConfig successor, bool makeLeaf = false)
        {
            return Append(new ChainBlock(successor, makeLeaf));
        }

        /// <inheritdoc/>
        public IChainBlock AppendLeafs(IEnumerable<IChainBlock> successors, bool makeLeaf)
        {
            if (this.IsLeaf) throw new InvalidOperationException("Cannot append to a leaf");
            // An empty successor set passes this check, and the result then holds only this
            // block's components.
            if (!successors.All((successor)=>successor.IsLeaf))
            {
                throw new InvalidArgumentException("Not all successors are leafs");
            }
            IEnumerable<IComponentConfig> newComponents = this.EnumerateComponents();
            foreach (IChainBlock successor in successors)
            {
                newComponents = ConcatComponents(newComponents, successor.EnumerateComponents());
                this.OutgoingComponent.AddSuccessor(successor.EntryComponent);
            }
            // Without makeLeaf the outgoing component stays this one, so a later Append attaches
            // to the same fork point as the leaves.
            return makeLeaf ?
                        new ChainBlock(newComponents.ToList(), this.EntryComponent, null) :
                        new ChainBlock(newComponents.ToList(), this.EntryComponent, this.OutgoingComponent);
        }

        /// <inheritdoc/>
        public IChainBlock Prepend(IChainBlock predecessor)
        {
            // Prepending is Append seen from the other side; a leaf predecessor could not take
            // this block as its successor.
            if (!predecessor.IsLeaf)
            {
                return predecessor.Append(this);
            }
            throw new InvalidArgumentException("Cannot prepend a leaf");

        }

        /// <inheritdoc/>
        public IChainBlock Prepend(IComponentConfig predecessor)
        {
            return Prepend(new ChainBlock(predecessor, false));
        }

        /// <inheritdoc/>
        public IChainBlock DiamondAppend(IChainBlock joiner, bool withShortCut, params IChainBlock[] additionalBlocks)
        {
            return DiamondAppend(joiner, withShortCut, additionalBlocks.AsEnumerable());
        }

        /// <inheritdoc/>
        public IChainBlock DiamondAppend(IChainBlock joiner, bool withShortCut, IEnumerable<IChainBlock> additionalBlocks)
        {
            if (this.IsLeaf)
            {
                throw new InvalidOperationException("Cannot DiamondAppend on a leaf");
            }
            // At least one branch must be a non-leaf to reach the joiner. The shortcut alone does
            // not count, so an empty set or a set of only leaves ends in an exception.
            bool hasPath = additionalBlocks.Any((additionalBlock)=>!additionalBlock.IsLeaf);
            if (!(joiner is null) && hasPath)
            {
                IEnumerable<IComponentConfig> newComponents = this.EnumerateComponents();
                foreach (var successor in additionalBlocks)
                {
                    newComponents = ConcatComponents(newComponents, successor.EnumerateComponents());
                    this.OutgoingComponent.AddSuccessor(successor.EntryComponent);
                    // Leaf branches stay dead ends, and only non-leaf branches are linked to the
                    // joiner. Example: this block A, branches B and leaf L, joiner J, with the
                    // shortcut on, gives links A to B, A to L, B to J and A to J.
                    if (!successor.IsLeaf)
                    {
                        successor.OutgoingComponent.AddSuccessor(joiner.EntryComponent);
                    }
                }
                newComponents = ConcatComponents(newComponents, joiner.EnumerateComponents());
                if (withShortCut)
                {
                    this.OutgoingComponent.AddSuccessor(joiner.EntryComponent);
                }
                // The joiner's leaf state is not checked; a leaf joiner makes the whole result a
                // leaf.
                return new ChainBlock(newComponents.ToList(), this.EntryComponent, joiner.OutgoingComponent);
            }
            if (joiner is null)
            {
                throw new InvalidArgumentException("Joiner is null, use AppendLeafs method instead");
            }
            throw new InvalidArgumentException("No Path from start to end");
        }
        /// <inheritdoc/>
        public IChainBlock DiamondPrepend(IChainBlock splitter, bool withShortCut, params IChainBlock[] additionalBlocks)
        {
            return DiamondPrepend(splitter, withShortCut, additionalBlocks.AsEnumerable());
        }
        /// <inheritdoc/>
        public IChainBlock DiamondPrepend(IChainBlock splitter, bool withShortCut, IEnumerable<IChainBlock> additionalBlocks)
        {
            // Here the splitter takes the role this block has in DiamondAppend, and this block is
            // the joiner; a leaf joiner block is accepted and makes the result a leaf.
            if (splitter.IsLeaf)
            {
                throw new InvalidArgumentException("Cannot DiamondAppend on a leaf");
            }
            if (additionalBlocks.Any((additionalBlock) => !additionalBlock.IsLeaf))
            {
                IEnumerable<IComponentConfig> newComponents = splitter.EnumerateComponents();
                foreach (var successor in additionalBlocks)
                {
                    newComponents = ConcatComponents(newComponents, successor.EnumerateComponents());
                    splitter.OutgoingComponent.AddSuccessor(successor.EntryComponent);
                    if (!successor.IsLeaf)
                    {
                        successor.OutgoingComponent.AddSuccessor(this.EntryComponent);
                    }
                }
                newComponents = ConcatComponents(newComponents, this.EnumerateComponents());
                if (withShortCut)
                {
                    splitter.OutgoingComponent.AddSuccessor(this.EntryComponent);
                }
                return new ChainBlock(newComponents.ToList(), splitter.EntryComponent, this.OutgoingComponent);
            }
            throw new InvalidArgumentException("No Path from start to end");
        }
        /// <inheritdoc/>
        public IChainBlock DiamondMerge(IChainBlock splitter, IChainBlock joiner, params IChainBlock[] additionalBlocks)
        {
            return DiamondMerge(splitter, joiner, additionalBlocks.AsEnumerable());
        }
        /// <inheritdoc/>
        public IChainBlock DiamondMerge(IChainBlock splitter, IChainBlock joiner, IEnumerable<IChainBlock> additionalBlocks)
        {
            if (splitter.IsLeaf)
            {
                throw new InvalidArgumentException("Cannot merge onto leaf");
            }
            // This block becomes the first branch, and the merge runs as DiamondAppend on the
            // splitter without a shortcut, so its checks on the joiner and branches apply too.
            var blocks = additionalBlocks.Prepend(this).ToArray();
            return splitter.DiamondAppend(joiner, false, blocks);
        }

        /// <summary>
        /// Returns source followed by the candidates. Each candidate whose name already occurs in
        /// source is renamed in place and moved to the end.
        /// </summary>
        IEnumerable<IComponentConfig> ConcatComponents(IEnumerable<IComponentConfig> source, IEnumerable<IComponentConfig> newCandidates)
        {

            // This is a deferred query: each Any and First below re-evaluates it against the
            // current names. A candidate drops out once its new name no longer clashes with
            // source.
            var duplicates = EnumerateDuplicateNames(source, newCandidates);
            var newList = source.Concat(newCandidates.Except(duplicates)).ToList();

            Func<IComponentConfig, IComponentConfig, bool> nameEqual = (x, y) => x.Name == y.Name;
            while (duplicates.Any())
            {
                var dup = duplicates.First();
                int i = -1;
                string name = dup.Name;
                do
                {
                    i++;
                    // Tries the original name plus C0, C1 and so on until no entry in newList
                    // carries it. For example, Filter becomes FilterC1 when Filter and FilterC0
                    // are taken.
                    dup.Name = name + "C" + i.ToString();
                } while ((newList.Count((comp) => nameEqual(comp, dup)) > 0));
                newList.Add(dup);
                duplicates = duplicates.Except(new[] { dup });
            }


            return newList;
        }

        IEnumerable<IComponentConfig> EnumerateDuplicateNames(IEnumerable<IComponentConfig> components, IEnumerable<IComponentConfig> newCandidates)
        {
            Func<IComponentConfig, IComponentConfig, bool> nameEqual = (x, y) => x.Name == y.Name;
            // NoOp components are never treated as clashes, since they all report the name NoOp
            // and ignore renaming.
            return newCandidates.Where(
                    (cand) =>
                        !(cand is NoOpComponentConfig) &&
                            components.Where(
                            (comp) =>
                                nameEqual(cand, comp)).Count() > 0);
        }
    }
}
