using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.SubPhaseBar
{
    /// <summary>
    /// ViewModel for a phase that can be performed using the phase bar<br />
    /// All phases for a certain workflow are loaded from the journal and are, apart from the title, sorted in the same order as they have occurred in the
    /// workflow
    /// </summary>
    public class SubPhaseBarItem : BindableBase
    {
        /// <summary>
        /// Set from the view model when the journal reports the active step; the toggle button
        /// binds to it one way only.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        ///     Generates SubPhaseBarItem.
        /// </summary>
        /// <param name="subWorkflowStep">Represents a step with selectable text</param>
        /// <param name="automationId">Automation ID of the item</param>
        public SubPhaseBarItem(ISubWorkflowStep subWorkflowStep, string automationId)
        {
            SubWorkflowStep = subWorkflowStep;
            AutomationId = automationId;
        }

        /// <summary>
        ///     Indication if item is selected
        /// </summary>
        public bool IsSelected
        {
            // Raises PropertyChanged only when the value changes, so clearing all items before
            // selecting one costs nothing for items that were already cleared.
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        ///     Name of the phase item
        /// </summary>
        public string Title => SubWorkflowStep.Name;

        /// <summary>
        ///     A step with selectable text
        /// </summary>
        public ISubWorkflowStep SubWorkflowStep { get; set; }

        /// <summary>
        /// Automation ID
        /// </summary>
        public string AutomationId { get; set; }
    }
}
