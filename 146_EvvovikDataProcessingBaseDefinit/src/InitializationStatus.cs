/*
 * Three-step progress: NotStarted, 0 and the default, then Started, then Done.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum InitializationStatus
    {
        NotStarted,
        Started,
        Done
    }
}
