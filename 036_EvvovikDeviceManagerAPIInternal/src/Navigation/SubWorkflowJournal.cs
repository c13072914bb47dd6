/*
 * Tracks the sub steps of the active workflow step: a set of registered steps without duplicates,
 * the active sub step and a history of the steps that were left. ActivateStep moves to a new step
 * in a fixed order: it checks CanActivateStep, lets ActiveStepChanging handlers cancel, terminates
 * the old step and pushes it onto the history, runs perform, and only then sets ActiveStep, which
 * raises ActiveStepChanged. GoBack takes the last history entry through the same path. RemoveStep
 * drops one step from every list, and Clear empties them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Holds the sub steps of the active workflow step, the active sub step and the order in which
    /// sub steps were activated, for going back.
    /// </summary>
    public class SubWorkflowJournal : ISubWorkflowJournal
    {
        private readonly List<ISubWorkflowStep> _steps = new List<ISubWorkflowStep>();
        /// <summary>
        /// Steps that were left, latest last; a step can appear more than once, which is why
        /// RemoveStep uses RemoveAll.
        /// </summary>
        private readonly List<ISubWorkflowStep> _history = new List<ISubWorkflowStep>();
        private ISubWorkflowStep _activeStep;

        public event Action<ISubWorkflowStep> ActiveStepChanged;

        public event EventHandler<StepCollectionChangedEventArgs> StepCollectionChanged;

        public event EventHandler<ActiveSubWorkflowChangingEventArgs> ActiveStepChanging;

        public ISubWorkflowStep ActiveStep
        {
            get => _activeStep;
            set
            {
                // Setting the step that is already active raises no ActiveStepChanged.
                if (_activeStep == value)
                    return;

                _activeStep = value;
                ActiveStepChanged?.Invoke(value);
            }
        }

        public void AddStep(ISubWorkflowStep step)
        {
            if (_steps.Contains(step))
                return;

            _steps.Add(step);
            StepCollectionChanged?.Invoke(this, new StepCollectionChangedEventArgs(step, WorkflowStepCollectionChangedAction.Add));
        }

        public void RemoveStep(ISubWorkflowStep step)
        {
            if (!_steps.Remove(step))
                return;

            // A removed step cannot come back through GoBack and does not stay active.
            _history.RemoveAll(it => it == step);
            if (ActiveStep == step)
                ActiveStep = null;

            StepCollectionChanged?.Invoke(this, new StepCollectionChangedEventArgs(step, WorkflowStepCollectionChangedAction.Remove));
        }

        public bool ActivateStep(ISubWorkflowStep step)
        {
            return ActivateStep(step, step.Perform);
        }

        /// <summary>
        /// Asks the ActiveStepChanging handlers and the active step whether it may end, then runs
        /// perform and makes the step active.
        /// </summary>
        public bool ActivateStep(ISubWorkflowStep step, Action perform)
        {
            if (!CanActivateStep(step))
                return false;

            var changing = new ActiveSubWorkflowChangingEventArgs(ActiveStep, step);
            ActiveStepChanging?.Invoke(this, changing);
            if (changing.Cancel)
                return false;

            // Activating the step that is already active runs perform again, but neither
            // terminates that step nor adds it to the history.
            if (ActiveStep != null && ActiveStep != step)
            {
                ActiveStep.OnTerminate();
                _history.Add(ActiveStep);
            }

            perform();
            ActiveStep = step;
            return true;
        }

        public bool CanActivateStep(ISubWorkflowStep step)
        {
            return step != null && step.CanPerform() && (ActiveStep == null || ActiveStep == step || ActiveStep.CanTerminate());
        }

        /// <summary>
        /// Activates the sub step that was active before the current one.
        /// </summary>
        public bool GoBack()
        {
            if (!CanGoBack())
                return false;

            var previous = _history.Last();
            // Example: with history [A, B] and C active, ActivateStep(B) pushes C to give [A, B,
            // C], and the removal from index historyCount - 1 = 1 drops B and C, leaving [A]; with
            // no active step nothing is pushed and only B goes.
            var historyCount = _history.Count;
            if (!ActivateStep(previous))
                return false;

            // Going back forgets the step gone back to and the one just left.
            _history.RemoveRange(historyCount - 1, _history.Count - historyCount + 1);
            return true;
        }

        public bool CanGoBack()
        {
            return _history.Any() && CanActivateStep(_history.Last());
        }

        public void Clear()
        {
            // OnTerminate runs without asking CanTerminate; CanClear is the separate check for
            // whether the active step may end.
            ActiveStep?.OnTerminate();
            _steps.Clear();
            _history.Clear();
            ActiveStep = null;
            // The Reset notice carries no step.
            StepCollectionChanged?.Invoke(this, new StepCollectionChangedEventArgs(null, WorkflowStepCollectionChangedAction.Reset));
        }

        public bool CanClear()
        {
            return ActiveStep == null || ActiveStep.CanTerminate();
        }
    }
}
