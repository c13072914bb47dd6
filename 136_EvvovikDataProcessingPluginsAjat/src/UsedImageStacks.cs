/*
 * Keeps an ordered list of UsedImageStack entries with equal image size. It sums their slice
 * counts, finds the first and last slice across stacks that have slices, and re-raises each
 * stack's dismissal as OnDismissStack with this list as sender.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    public class UsedImageStacks
    {
        public readonly List<UsedImageStack> Stacks = new List<UsedImageStack>();

        public event EventHandler<UsedImageStack> OnDismissStack;

        public bool IsEmpty => Stacks.Count == 0;

        public int SliceCount => Stacks.Sum(s => s.Stack.SliceCount);

        /// <summary>
        /// Skips stacks with zero slices; null when no stack has any.
        /// </summary>
        public IAjatProjectionImage<ushort> First =>
            Stacks.FirstOrDefault(s => s.Stack.SliceCount > 0)?.Stack.GetSlice(0);

        public IAjatProjectionImage<ushort> Last
        {
            get
            {
                // Example: with slice counts 5 and 0 the first stack is picked, giving
                // GetSlice(4).
                var lastStack = Stacks.LastOrDefault(s => s.Stack.SliceCount > 0);
                if (lastStack == null)
                {
                    return null;
                }
                return lastStack.Stack.GetSlice(lastStack.Stack.SliceCount - 1);
            }
        }

        /// <summary>
        /// Deferred: the stacks are read when the sequence is enumerated, so stacks added later are
        /// included.
        /// </summary>
        public IEnumerable<IAjatProjectionImage<ushort>> AllSlices => Stacks.SelectMany(s => s.Stack.GetSlices());

        public void Add(IImageStack<ushort, IAjatProjectionImage<ushort>> stack)
        {
            // Each new stack is compared only with the first, and since every added stack passed
            // this test, all match it. An empty list accepts any size, and a mismatch throws
            // before anything is added.
            if (Stacks.Count > 0)
            {
                var existingSize = Stacks[0].Stack.Size;
                var newSize = stack.Size;
                if (existingSize.Width != newSize.Width || existingSize.Height != newSize.Height)
                {
                    throw new InvalidOperationException("All stacks are supposed to have the same Image Dimensions");
                }
            }
            var usedStack = new UsedImageStack(stack);
            usedStack.OnDismiss += OnStackDismissed;
            Stacks.Add(usedStack);
        }

        /// <summary>
        /// A dismissed stack stays in Stacks; this handler only re-raises the event.
        /// </summary>
        private void OnStackDismissed(object sender, UsedImageStack stack)
        {
            EmitDismissStack(stack);
        }

        private void EmitDismissStack(UsedImageStack stack)
        {
            OnDismissStack?.Invoke(this, stack);
        }
    }
}
