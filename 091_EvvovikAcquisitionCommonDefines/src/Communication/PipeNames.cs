/*
 * Holds named-pipe names for a factory facade and an acquisition server, one to listen on and one
 * to send to each; the facade's listen and send names differ only by their client or server
 * ending.
 */
namespace Evvovik.Acquisition.Common.Defines.Communication
{
    public static class PipeNames
    {
        public const string FactoryFacadeListenToPipeName = "evvovik_facade_pipe_client";
        public const string FactoryFacadeSendToPipeName = "evvovik_facade_pipe_server";
        public const string AcquisitionServerListenToPipeName = "evvovik_acquisitionserver_pipe_server";
        public const string AcquisitionServerSendToPipeName = "evvovik_web_pipe_server";
    }
}
