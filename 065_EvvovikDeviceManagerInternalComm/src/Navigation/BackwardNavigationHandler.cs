/*
 * Steps back one entry in the global navigation journal. It first checks whether the previous
 * entry belongs to a different workflow step or sub-workflow step than the active one. If so, it
 * hands the step change to that journal and returns its result. Only when both steps match does it
 * replay the entry's own navigate action. The workflow check runs first, so a differing workflow
 * takes precedence over a differing sub-workflow.
 */
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Navigation
{
	internal class BackwardNavigationHandler : IGlobalNavigationJournal
	{
		private readonly NavigationJournal _navigationJournal;
		private readonly ISubWorkflowJournal _subWorkflowJournal;
		private readonly IWorkflowJournal _workflowJournal;

		public BackwardNavigationHandler(NavigationJournal navigationJournal, ISubWorkflowJournal subWorkflowJournal, IWorkflowJournal workflowJournal)
		{
			_navigationJournal = navigationJournal;
			_subWorkflowJournal = subWorkflowJournal;
			_workflowJournal = workflowJournal;
		}

		public bool CanGoBack()
		{
			return _navigationJournal.CanGoBack();
		}

		public bool GoBack()
		{
			// Returns false with no side effects when there is nothing to go back to.
			if (!_navigationJournal.CanGoBack())
			{
				return false;
			}

			var previous = _navigationJournal.GetPreviousEntry();

			if (IsWorkflowStepDifferent(previous.Workflow))
			{
				var goBack = _workflowJournal.GoBack();
				return goBack; // => go back the journal
			}

			if (IsSubWorkflowStepDifferent(previous.SubWorkflow))
			{
				return _subWorkflowJournal.GoBack();
			}

			previous.NavigateAction();

			return true;
		}

		private bool IsSubWorkflowStepDifferent(ISubWorkflowStep subWorkflow)
		{
			// The operands are interface-typed, so this compares references.
			if (_subWorkflowJournal.ActiveStep == subWorkflow)
			{
				return false;
			}

			return true;
		}

		private bool IsWorkflowStepDifferent(IWorkflowStep previous)
		{
			if (_workflowJournal.GetActiveStep() != previous)
			{
				return true;
			}

			return false;
		}
	}
}
