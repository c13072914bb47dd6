/*
 * Byte-stream link to an IPEndPoint, configured by address and port through Initialize, with async
 * Send, Receive and SendReceive; buffer size and timeout default to 0.
 */
using System.Net;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface ICommunication
    {
        IPEndPoint EndPoint { get; }

        void Initialize(string strAddress, int nPort);

        Task<byte[]> SendReceive(byte[] byteStream, int nBufferSize = 0, int nTimeoutMS = 0);
        Task Send(byte[] byteStream);
        Task<byte[]> Receive(int nBufferSize, int nTimeoutMS = 0);
    }
}
