using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;

namespace Evvovik.DeviceManager.Internal.CoreModule.Components.PhaseBar
{
    /// <summary>
    ///     Step that is displayed as a single element inside the WorkflowPhaseBar. The WorkflowPhaseBar currently only displays
    ///     top level steps.
    /// </summary>
    public class WorkflowStepViewModel : BindableBase
    {
        private string _displayName;
        private string _iconResourceKey;

        /// <summary>
        ///     The display name for the UI.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set { SetProperty(ref _displayName, value); }
        }

        /// <summary>
        ///     The icon for this step that is part of the PhaseBar
        /// </summary>
        public string IconResourceKey
        {
            get { return _iconResourceKey; }
            set { SetProperty(ref _iconResourceKey, value); }
        }

        /// <summary>
        ///     Automation ID
        /// </summary>
        public string AutomationId { get; set; }

        /// <summary>
        ///     The workflow step this view model represents
        /// </summary>
        public IWorkflowStep Origin { get; set; }
    }

    /// <summary>
    ///     Returns true if it is the first element in the ItemsSource of Tag, regardless of the Type of the Parameter
    ///     (conversion supported)
    /// </summary>
    public class FirstItemCheckConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns a new instance on each access, so no converter state is shared.
        /// </summary>
        public static FirstItemCheckConverter Instance => new FirstItemCheckConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns false for a missing items control or item, so the first-item style is simply
            // not applied.
            if (values == null || values.Length < 2 || values[0] == null)
            {
                return false;
            }

            if (!(values[0] is ItemsControl itemsControl) || itemsControl.Items.Count < 1 || values[1] == null)
            {
                return false;
            }

            // Compares by reference, so an item that appears more than once only matches at its
            // first position.
            return itemsControl.Items[0] == values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    ///     Returns true if it is the last element in the ItemsSource of Tag, regardless of the Type of the Parameter
    ///     (conversion supported)
    /// </summary>
    public class LastItemCheckConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing keeps the current target value while a binding is not yet resolved,
            // instead of forcing false.
            if (values == null || values.Length < 2 || values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is ItemsControl itemsControl) || itemsControl.Items.Count < 1 || values[1] == null)
            {
                return false;
            }

            // For one item, the first and last checks both return true for that item.
            return itemsControl.Items[itemsControl.Items.Count - 1] == values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Convert back not supported");
        }
    }

    /// <summary>
    ///     Interaction logic for PhaseBar.xaml
    /// </summary>
    public partial class PhaseBar
    {
        /// <summary>
        /// Attached property that any element inside the bar can carry.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached(
            "IsChecked", typeof(bool), typeof(PhaseBar), new PropertyMetadata(false));

        public PhaseBar(PhaseBarViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        public static bool GetIsChecked(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(IsCheckedProperty);
        }

        public static void SetIsChecked(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsCheckedProperty, value);
        }
    }
    
    /// <summary>
    ///     ViewModel for a <see cref="WorkflowStepViewModel" /> that can be performed using the phase bar
    ///     All phases for a certain workflow are loaded from the journal and are, apart from the title, sorted in the same
    ///     order as they have occurred in the workflow
    /// </summary>
    public class PhaseBarViewModel : BindableBase
    {
        private readonly IWorkflowJournal _workflowJournal;
        private readonly IWorkflowManager _workflowManager;
        private ObservableCollection<WorkflowStepViewModel> _mainPhases = new ObservableCollection<WorkflowStepViewModel>();

        /// <summary>
        ///     Generates PhaseBarViewModel.
        /// </summary>
        public PhaseBarViewModel(IWorkflowManager workflowManager, IWorkflowJournal workflowJournal)
        {
            _workflowJournal = workflowJournal;
            _workflowManager = workflowManager;
            ActivatePhaseCommand = new DelegateCommand<WorkflowStepViewModel>(ActivatePhase);
            // The phases are loaded before subscribing, so the bar has content even if no step
            // change follows.
            ReloadPhases();
            workflowJournal.ActiveWorkflowStepChanged += OnActiveWorkflowStepChanged;
        }

        /// <summary>
        ///     Switch to and perform the selected workflow step
        /// </summary>
        public DelegateCommand<WorkflowStepViewModel> ActivatePhaseCommand { get; }

        /// <summary>
        ///     Collection of phase bar items
        /// </summary>
        public ObservableCollection<WorkflowStepViewModel> MainPhases
        {
            get { return _mainPhases; }
            set { SetProperty(ref _mainPhases, value); }
        }

        private void OnActiveWorkflowStepChanged(IWorkflowStep workflowStep)
        {
            // Each active step change rebuilds the whole list on the UI thread instead of updating
            // single entries.
            UIDispatcherContext.BeginInvoke((Action) ReloadPhases);
        }

        /// <summary>
        ///     Reloads all the Topsteps of the Workflow for the Phasebar (results in no selection and complete workflow rendering)
        /// </summary>
        private void ReloadPhases()
        {
            // Mapping is lazy, so the steps are read from the journal only when AddRange
            // enumerates them, after Clear.
            var resultPhases = MapToViewModel(_workflowJournal.GetAllSteps());

            MainPhases.Clear();
            MainPhases.AddRange(resultPhases);
        }

        /// <summary>
        ///     Converts a list of <see cref="IWorkflowStep" /> to a list of <see cref="WorkflowStepViewModel" />
        /// </summary>
        /// <param name="phases">The steps to convert</param>
        /// <returns>List of <see cref="WorkflowStepViewModel" /></returns>
        private static System.Collections.Generic.IEnumerable<WorkflowStepViewModel> MapToViewModel(
            System.Collections.Generic.IEnumerable<IWorkflowStep> phases)
        {
            foreach (var step in phases)
            {
                yield return new WorkflowStepViewModel
                {
                    DisplayName = step.Title,
                    IconResourceKey = step.IconResourceKey,
                    AutomationId = $"MainPhase_{step.GetType().Name}",
                    Origin = step
                };
            }
        }

        /// <summary>
        ///     Activates the Phase by navigating to this phase and "forgetting" the steps that occurred before
        /// </summary>
        /// <param name="viewModel">The corresponding view model contains the origin step</param>
        private void ActivatePhase(WorkflowStepViewModel viewModel)
        {
            var step = viewModel.Origin;
            if (step != null)
            {
                // The manager is given the step type rather than the instance, so it decides which
                // instance of that type runs.
                _workflowManager.PerformWorkflowStep(step.GetType());
            }
        }
    }
}
