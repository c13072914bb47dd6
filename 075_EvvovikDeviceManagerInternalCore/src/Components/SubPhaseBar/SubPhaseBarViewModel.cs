using VelnoLin.Fundamentals.UI.Controls.Extensions;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.SubPhaseBar
{
    /// <summary>
    ///     ViewModel for a SubPhaseBar that shows all steps a applicant has to follow in a certain workflow by showing
    ///     indication.
    /// </summary>
    public class SubPhaseBarViewModel : BindableBase
    {
        /// <summary>
        /// Used only to perform a step when the user clicks an item; the journal supplies the
        /// events that keep the list current.
        /// </summary>
        private readonly ISubWorkflowManager _subWorkflowManager;
        private ObservableCollection<SubPhaseBarItem> _phaseBarItems = new ObservableCollection<SubPhaseBarItem>();

        /// <summary>
        ///     Generates SubPhaseBarViewModel.
        /// </summary>
        public SubPhaseBarViewModel(ISubWorkflowJournal subWorkflowJournal, ISubWorkflowManager subWorkflowManager)
        {
            _subWorkflowManager = subWorkflowManager;

            // The journal may raise its events from other threads, so both handlers move their
            // work onto the UI dispatcher.
            subWorkflowJournal.ActiveStepChanged += SubManagerOnActiveStepChanged;
            subWorkflowJournal.StepCollectionChanged += SubWorkflowManagerOnStepCollectionChanged;
            // CanActivatePhase is only re-evaluated when a step raises CanExecuteChanged, which
            // AddItem subscribes to.
            ActivatePhaseCommand = new DelegateCommand<SubPhaseBarItem>(OnActivatePhase, CanActivatePhase); //pass this model to UI/View as command
        }

        /// <summary>
        ///     Collection of phase bar items
        /// </summary>
        public ObservableCollection<SubPhaseBarItem> PhaseBarItems
        {
            get { return _phaseBarItems; }
            set { SetProperty(ref _phaseBarItems, value); }
        }

        /// <summary>
        /// Indicates if the phase bar is visible based on its items count
        /// </summary>
        public bool IsVisible => PhaseBarItems.Any();

        /// <summary>
        ///     Command that switches to a subworkflow represented by phase bar item
        /// </summary>
        public DelegateCommand<SubPhaseBarItem> ActivatePhaseCommand { get; }

        /// <summary>
        ///     Triggered on an occurrence of ActiveStepChanged, has to be used in order to invoke SelectStep in the UI thread
        /// </summary>
        /// <param name="step">The step that became active</param>
        private void SubManagerOnActiveStepChanged(ISubWorkflowStep step)
        {
            // BeginInvoke queues the selection without blocking the caller; it runs after any
            // collection changes queued before it.
            UIDispatcherContext.BeginInvoke((Action) (() => SelectStep(step)));
        }

        /// <summary>
        ///     Marks the corresponding phase in the SubPhaseBar as selected
        /// </summary>
        /// <param name="step">The step to select</param>
        private void SelectStep(ISubWorkflowStep step)
        {
            // Every item is cleared first so at most one item is selected; a step not in the list
            // leaves nothing selected.
            PhaseBarItems.ForEach((item) => { item.IsSelected = false; });
            // SingleOrDefault throws if the same step instance was added twice, so a step must
            // appear at most once in the list.
            var current = PhaseBarItems.SingleOrDefault(item => item.SubWorkflowStep == step);
            if (current != null)
            {
                current.IsSelected = true;
            }
        }

        private void SubWorkflowManagerOnStepCollectionChanged(object sender, StepCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case WorkflowStepCollectionChangedAction.Add:
                    // Invoke blocks until the UI thread has changed the collection, keeping adds
                    // and removes in the order the journal raised them.
                    UIDispatcherContext.Invoke((Action) (() => AddItem(args.SubWorkflowStep)));
                    break;
                case WorkflowStepCollectionChangedAction.Remove:
                    UIDispatcherContext.Invoke((Action) (() => RemoveItem(args.SubWorkflowStep)));
                    break;
                case WorkflowStepCollectionChangedAction.Reset:
                    UIDispatcherContext.Invoke((Action) (() => PhaseBarItems.Clear()));
                    break;
            }

            // Raised after every action, including Reset, so the bar hides once the list is empty.
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void RemoveItem(ISubWorkflowStep step)
        {
            // Items match by reference to the step instance; a new instance of the same step type
            // is a different item.
            var itemsToRemove = PhaseBarItems.Where(i => i.SubWorkflowStep == step).ToList();

            // has to be cleaned up because the step is re-instantiated each time the applicant is browsing to the certain page
            step.CanExecuteChanged -= StepOnCanExecuteChanged;

            // ToList above takes a copy so removing items does not change the sequence being
            // enumerated.
            foreach (var item in itemsToRemove)
                PhaseBarItems.Remove(item);
        }

        private void AddItem(ISubWorkflowStep step)
        {
            // The index is the item count at insertion, e.g. the third added step of type X gets
            // "SubPhaseBar_X_2"; after removals an ID may repeat.
            var automationId = $"SubPhaseBar_{step.GetType().Name}_{PhaseBarItems.Count}";
            step.CanExecuteChanged += StepOnCanExecuteChanged;
            PhaseBarItems.Add(new SubPhaseBarItem(step, automationId));
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void StepOnCanExecuteChanged()
        {
            // Requeries every item's command state, since one shared command serves all items.
            ActivatePhaseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Switches to a subworkflow represented by phase bar item
        /// </summary>
        /// <param name="item">The phase bar item to activate</param>
        private void OnActivatePhase(SubPhaseBarItem item)
        {
            _subWorkflowManager.PerformStep(item.SubWorkflowStep);
        }

        /// <summary>
        ///     Indicates if SubPhaseBarItem command can be invoked
        /// </summary>
        /// <param name="item">The phase bar item to check</param>
        /// <returns>Indication</returns>
        private bool CanActivatePhase(SubPhaseBarItem item)
        {
            // A null item or step counts as not performable rather than throwing.
            return item?.SubWorkflowStep?.CanPerform() == true;
        }
    }
}
