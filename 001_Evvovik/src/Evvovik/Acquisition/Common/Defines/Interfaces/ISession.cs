/*
 * Session contract over an ICommunication: open with an endpoint and session id, send commands
 * with an optional retry count, restore or close the link. ISocketCommunication adds async Connect
 * and synchronous Disconnect.
 */
using System.Net;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
  public interface ISession
  {
    ICommunication Communicator { get; set; }
    bool           IsConnected  { get; set; }

    Task<bool>     OpenSession( IPEndPoint endpoint, long sessionId );
    Task<bool>     CloseSession();
    Task<bool>     RestoreConnection();
    Task<object>   SendCmd( object msg, int maxRetries = 0 );
  }

  public interface ISocketCommunication : ICommunication
  {
    Task<bool> Connect();
    bool Disconnect();
  }

}
