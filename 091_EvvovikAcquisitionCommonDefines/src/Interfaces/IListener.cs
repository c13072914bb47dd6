/*
 * Contract for a component that starts and stops listening on demand.
 */
namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface IListener
    {
        void StartListening();
        void StopListening();
        
    }
}
