using System;
using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public class ObserverInterfaces
    {
        /// <summary>
        /// T is contravariant, so an observer of a subject type can be used where an observer of a
        /// more derived subject type is expected.
        /// </summary>
        public interface IObserver<in T>
            where T : ObserverInterfaces.ISubject
        {
            void Register(T subject);

            void Unregister(T subject);
        }

        /// <summary>
        /// This is the Subject Interface, which defines the operations that the subject uses for calling the observers
        /// </summary>
        public interface ISubject
        {
            void Initialize(AcqSrvOrder acqSrvOrder);

            void CancelOrder();

            void Update(Object notification);

            void Reset();

            /// <summary>
            /// Observer attaches to this event on Register and detaches on Unregister. The event
            /// passes no arguments.
            /// </summary>
            event Action StatusChanged;
        }
    }
}
