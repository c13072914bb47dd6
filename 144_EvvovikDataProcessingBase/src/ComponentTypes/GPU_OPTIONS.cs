namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// Describes how to handle GPU ops
    /// </summary>
    public enum GPU_OPTIONS
    {
        /// <summary>
        /// No GPU optimization and usage possible - will throw if set by user via xml
        /// </summary>
        None = 0,

        /// <summary>
        /// GPU is optional, instance may run on CPU instead
        /// </summary>
        Optional = 1,

        /// <summary>
        /// GPU is mandatory - will throw on init if not available
        /// </summary>
        Mandatory = 2
    };
}
