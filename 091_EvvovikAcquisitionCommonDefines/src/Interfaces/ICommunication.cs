/*
 * Transport contract: Initialize takes address and port; Send, Receive and SendReceive move byte
 * arrays asynchronously, with buffer size and timeout defaulting to zero.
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
