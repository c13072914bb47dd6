using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Workflow
{
    /// <summary>
    /// Plugin-facing access to the sub workflow journal; steps given by type are the ones
    /// registered with RegisterSubWorkflowStep.
    /// </summary>
    internal class SubWorkflowManager : ISubWorkflowManager
    {
        private readonly ISubWorkflowJournal _subWorkflowJournal;
        private readonly Func<IEnumerable<ISubWorkflowStep>> _subWorkflowStepFactory;

        public SubWorkflowManager(ISubWorkflowJournal subWorkflowJournal, Func<IEnumerable<ISubWorkflowStep>> subWorkflowStepFactory)
        {
            _subWorkflowJournal = subWorkflowJournal;
            _subWorkflowStepFactory = subWorkflowStepFactory;
        }

        public event Action<ISubWorkflowStep> ActiveStepChanged
        {
            add => _subWorkflowJournal.ActiveStepChanged += value;
            remove => _subWorkflowJournal.ActiveStepChanged -= value;
        }

        public event EventHandler<StepCollectionChangedEventArgs> StepCollectionChanged
        {
            add => _subWorkflowJournal.StepCollectionChanged += value;
            remove => _subWorkflowJournal.StepCollectionChanged -= value;
        }

        public event EventHandler<ActiveSubWorkflowChangingEventArgs> ActiveStepChanging
        {
            add => _subWorkflowJournal.ActiveStepChanging += value;
            remove => _subWorkflowJournal.ActiveStepChanging -= value;
        }

        public ISubWorkflowStep ActiveStep => _subWorkflowJournal.ActiveStep;

        public bool PerformStep<TStep>() where TStep : ISubWorkflowStep
        {
            return PerformStep(Get<TStep>());
        }

        public bool PerformStep(ISubWorkflowStep subStep)
        {
            return _subWorkflowJournal.ActivateStep(subStep);
        }

        public bool CanPerformStep<TStep>() where TStep : ISubWorkflowStep
        {
            return CanPerformStep(Get<TStep>());
        }

        public bool CanPerformStep(ISubWorkflowStep subStep)
        {
            return _subWorkflowJournal.CanActivateStep(subStep);
        }

        public void AddStep<TStep>() where TStep : ISubWorkflowStep
        {
            AddStep(Get<TStep>());
        }

        public void AddStep(ISubWorkflowStep step)
        {
            _subWorkflowJournal.AddStep(step);
        }

        public void RemoveStep<TStep>() where TStep : ISubWorkflowStep
        {
            RemoveStep(Get<TStep>());
        }

        public void RemoveStep(ISubWorkflowStep subWorkflowStep)
        {
            _subWorkflowJournal.RemoveStep(subWorkflowStep);
        }

        public void ClearSubWorkflow()
        {
            _subWorkflowJournal.Clear();
        }

        private TStep Get<TStep>() where TStep : ISubWorkflowStep
        {
            var result = _subWorkflowStepFactory().OfType<TStep>().SingleOrDefault();
            if (result == null)
            {
                throw new InvalidOperationException($"The sub workflow step of type {typeof(TStep).Name} is not registered. Register the step with the container " +
                                                    $"by using the extension method RegisterSubWorkflowStep<TStep>");
            }

            return result;
        }
    }
}
