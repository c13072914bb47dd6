namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Possible types of server states
    /// </summary>
    public enum EStateTypes
    {
        /// <summary>
        /// not initialized is default
        /// </summary>
        NotInitialized,
        /// <summary>
        /// Initialized is set after Init() call, after Done() or Stop() it get false
        /// </summary>
        Initialized,
        /// <summary>
        /// Processing if a job is processed, after Done() or Stop() it get false
        /// </summary>
        Processing,
        /// <summary>
        /// Indicating no new data objects for actual scope available
        /// </summary>
        DataComplete,
        /// <summary>
        /// Release flag could be set after DataComplete or Stopped state
        /// </summary>
        Release,
        /// <summary>
        /// Stopped set after a Stop() call
        /// </summary>
        Stopped
    }
}
