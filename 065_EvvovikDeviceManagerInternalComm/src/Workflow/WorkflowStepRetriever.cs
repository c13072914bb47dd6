/*
 * Finds a registered workflow step by type. The step factory is called afresh on every lookup, and
 * InvalidOperationException is thrown when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Workflow;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Workflow
{
    internal class WorkflowStepRetriever
    {
        private readonly Func<IEnumerable<IWorkflowStep>> _workflowStepFactory;

        public WorkflowStepRetriever(
            Func<IEnumerable<IWorkflowStep>> workflowStepFactory)
        {
            _workflowStepFactory = workflowStepFactory;
        }

        public IWorkflowStep Get(Type stepType)
        {
            IWorkflowStep result = null;

            // Matching is on the exact runtime type, so subclasses do not match. If several steps
            // share that type, the last one enumerated wins.
            foreach (var step in _workflowStepFactory())
            {
                if (step.GetType() == stepType)
                {
                    result = step;
                }
            }

            if (result == null)
            {
                throw new InvalidOperationException($"The step of type {stepType} is not registered. Register the step with the container " +
                                                    $"by using the extension method RegisterWorkflowType<TWorkflowStep>");
            }

            return result;
        }

        public TStep Get<TStep>()
            where TStep : IWorkflowStep
        {
            // OfType also matches subclasses and implementers of TStep, and SingleOrDefault throws
            // when more than one step qualifies.
            var result = _workflowStepFactory().OfType<TStep>().SingleOrDefault();
            if (result == null)
            {
                throw new InvalidOperationException($"The step of type {typeof(TStep).Name} is not registered. Register the step with the container " +
                                                    $"by using the extension method RegisterWorkflowType<TWorkflowStep>");
            }

            return result;
        }
    }
}
