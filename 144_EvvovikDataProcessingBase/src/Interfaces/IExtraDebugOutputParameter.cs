namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Interface to enable write images after components to DebugOut-path in a save way.
    /// </summary>
    public interface IExtraDebugOutputParameter
    {
        /// <summary>
        /// Specific debug output path, used for code component debugging.
        /// Mostly used to write debug output images for a specific Pano-Reconstruction Chain.
        /// </summary>
        string DebugOutPath { get; set; }

        /// <summary>
        /// Used by XML serialization to prevent serialization of <see cref="DebugOutPath" />.
        /// </summary>
        /// <returns>Always false.</returns>
        bool ShouldSerializeDebugOutPath();

        /// <summary>
        /// Used in DP chain during initialization to disable all debug output things for a component.
        /// </summary>
        /// <returns>Depends on implementation. Is the debug output path set or not</returns>
        bool IsExtraDebugOutputOk();
    }
}
