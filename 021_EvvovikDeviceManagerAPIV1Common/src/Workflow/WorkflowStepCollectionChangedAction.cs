/*
 * Enumerates how a workflow step collection can change: a step added, a step removed, or a reset.
 */
namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    public enum WorkflowStepCollectionChangedAction
    {
        Add,
        Remove,
        Reset
    }
}
