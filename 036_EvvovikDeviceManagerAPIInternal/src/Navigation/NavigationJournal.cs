using Evvovik.DeviceManager.API.V1.Common.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Records user navigation so it can be used for back buttons or history history views.
    /// </summary>
    public class NavigationJournal
    {
        /// <summary>
        /// Constructs a new <see cref="NavigationJournal"/>.
        /// </summary>
        /// <param name="workflowJournal">Gives information about current workflow</param>
        /// <param name="subWorkflowJournal">Gives information about current sub-workflow</param>
        public NavigationJournal(IWorkflowJournal workflowJournal, ISubWorkflowJournal subWorkflowJournal)
        {
            _workflowJournal = workflowJournal;
            _subWorkflowJournal = subWorkflowJournal;
        }

        /// <summary>
        /// Gets the current navigation entry.
        /// </summary>
        public JournalEntry CurrentEntry { get; private set; }

        /// <summary>
        /// Checks if a last navigation exists to go back to.
        /// </summary>
        /// <returns>boolean value reflecting if we can go back.</returns>
        public bool CanGoBack()
        {
            // True only when an earlier entry exists; the current entry itself is not on the
            // stack.
            return _backStack.Any();
        }

        /// <summary>
        /// Records a user navigation.
        /// This replaces the current navigation or even add it to back navigation depending if current navigation is same as the new one (where we go back).
        /// </summary>
        /// <param name="uri">Navigated application uri.</param>
        /// <param name="navigateAction">NavigateAction that is invoked if this view should be recreated.</param>
        public void RecordNavigation(Uri uri, Action navigateAction)
        {
            // The entry captures the workflow step and substep active at the moment of recording,
            // which are part of its identity.
            var newEntry = new JournalEntry { NavigateAction = navigateAction, Uri = uri, Workflow = _workflowJournal.GetActiveStep(), SubWorkflow = _subWorkflowJournal.ActiveStep };
            // Navigating again to an entry already in history counts as going back: later entries
            // are discarded and no duplicate is pushed.
            if (IsContainedInBackstack(newEntry))
            {
                GoBackToUri(newEntry);
                return;
            }

            // Re-recording the current entry does nothing, so a repeated navigation never pushes a
            // copy of itself.
            if (CurrentEntry != null && CurrentEntry.Equals(newEntry))
            {
                return;
            }

            ReplaceCurrent(newEntry);
        }

        /// <summary>
        /// Gets the previous journal entry.
        /// Previous is the last entry besides the current entry.
        /// </summary>
        /// <returns>journal entry or null.</returns>
        public JournalEntry GetPreviousEntry()
        {
            if (_backStack.Any())
            {
                return _backStack.Peek();
            }

            return null;
        }

        private void GoBackToUri(JournalEntry entry)
        {
            // Assumes the entry is on the stack, as RecordNavigation checks first; otherwise Peek
            // would throw on the empty stack.
            while (_backStack.Peek().Equals(entry) == false)
            {
                _backStack.Pop();
            }

            // The last one is the one found and get this as new entry.
            CurrentEntry = _backStack.Pop();
        }

        private bool IsContainedInBackstack(JournalEntry entry)
        {
            return _backStack.Any(it => it.Equals(entry));
        }

        /// <summary>
        /// Sets the new entry to the current entry and pushes the old current entry to the backStack for back navigation.
        /// </summary>
        /// <param name="entry">entry that is new current.</param>
        private void ReplaceCurrent(JournalEntry entry)
        {
            if (CurrentEntry != null)
            {
                // The first recorded navigation has no predecessor, so nothing is pushed.
                _backStack.Push(CurrentEntry);
            }

            // Then the new nav entry replaces the current.
            CurrentEntry = entry;
        }

        private readonly IWorkflowJournal _workflowJournal;
        private readonly ISubWorkflowJournal _subWorkflowJournal;
        private readonly Stack<JournalEntry> _backStack = new Stack<JournalEntry>();
    }
}
