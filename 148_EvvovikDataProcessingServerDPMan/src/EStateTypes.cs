/*
 * Names the six states that a summary status reduces to.
 */
namespace Evvovik.DataProcessing.Server.DPManager
{
    public enum EStateTypes
    {
        NotInitialized,
        Initialized,
        Processing,
        DataComplete,
        Release,
        Stopped,
    }
}
