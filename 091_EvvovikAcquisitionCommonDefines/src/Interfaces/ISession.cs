/*
 * Session contract over a settable ICommunication: open by endpoint and id, close, restore, and
 * SendCmd with a retry count defaulting to zero, each reporting asynchronously.
 * ISocketCommunication adds Connect and Disconnect to the transport.
 */
using System.Net;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface ISession
    {
        ICommunication Communicator { get; set; }
        bool IsConnected { get; set; }
        Task<bool> OpenSession(IPEndPoint endpoint, long sessionId);
        Task<bool> CloseSession();
        
        /// <summary>
        /// Einen neue Verbindung mit gleich IP und Port wird aufgebaut
        /// </summary>
        /// <returns></returns>
        Task<bool> RestoreConnection(); 
        Task<object> SendCmd(object msg, int maxRetries = 0);
    }

    public interface ISocketCommunication : ICommunication
    {
        Task<bool> Connect();
        bool Disconnect();
    }
}
