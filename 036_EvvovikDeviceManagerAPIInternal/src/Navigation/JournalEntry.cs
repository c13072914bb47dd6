using System;
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Holds information about a navigation.
    /// </summary>
    public class JournalEntry
    {
        /// <summary>
        /// Gets the current substep.
        /// </summary>
        public ISubWorkflowStep SubWorkflow { get; internal set; }

        /// <summary>
        /// Gets the current step.
        /// </summary>
        public IWorkflowStep Workflow { get; internal set; }

        /// <summary>
        /// Gets the application uri.
        /// </summary>
        public Uri Uri { get; internal set; }

        /// <summary>
        /// Gets the action that must be invoked, if this entry is active.
        /// </summary>
        public Action NavigateAction { get; internal set; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if the object are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // NavigateAction is left out on purpose, so two entries for the same step, substep and
            // view are equal even with different actions.
            return obj is JournalEntry entry &&
                   EqualityComparer<ISubWorkflowStep>.Default.Equals(SubWorkflow, entry.SubWorkflow) &&
                   EqualityComparer<IWorkflowStep>.Default.Equals(Workflow, entry.Workflow) &&
                   EqualityComparer<Uri>.Default.Equals(Uri, entry.Uri);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Combines the same three fields that Equals uses, so equal entries always hash the
            // same; overflow just wraps in an unchecked context.
            int hashCode = 1460054659;
            hashCode = (hashCode * -1521134295) + EqualityComparer<ISubWorkflowStep>.Default.GetHashCode(SubWorkflow);
            hashCode = (hashCode * -1521134295) + EqualityComparer<IWorkflowStep>.Default.GetHashCode(Workflow);
            hashCode = (hashCode * -1521134295) + EqualityComparer<Uri>.Default.GetHashCode(Uri);

            return hashCode;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Null-safe, so entries with no step or substep still print.
            return $"[Step: {Workflow?.Title}, SubStep: {SubWorkflow?.Name}, View: {Uri}]";
        }
    }
}
