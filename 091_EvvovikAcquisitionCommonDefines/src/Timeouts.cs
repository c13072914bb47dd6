namespace Evvovik.Acquisition.Common.Defines
{
    public static class Timeouts
    {
        /// <summary>
        /// Defines the timeout for the acquisition server. 
        /// When waiting for the acquisition control to answer with "Processing acknowledgment positively"
        /// we wait 10s.
        /// </summary>
        public const int DataProcessingStartTimeoutMs = 10000;

        /// <summary>
        /// Defines the timeout for the acquisition server. 
        /// When waiting for the acquisition control to answer with "Preprocessing finished"
        /// we wait 30s.
        /// </summary>
        public const int DataProcessingInitTimeoutMs = 30000;

        /// <summary>
        /// Defines the timeout for the acquisition server. 
        /// When waiting for the acquisition control to answer with "image data complete" I wait 60s.
        /// </summary>
        public const int ImgEndTimeoutMs = 60000;
    }
}
