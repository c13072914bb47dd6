/*
 * A configuration object named by a fixed type string, with one settable pre-calculation mode.
 */
using Evvovik.Acquisition.Common.Defines.DataProcessing;

namespace Evvovik.Acquisition.Common.Defines
{
    public class PanoramaEditorConfiguration
    {
        /// <summary>
        /// A constant string, so callers can name this configuration without an instance.
        /// </summary>
        public const string TypeIdentifier = "PanoramaEditorConfiguration";

        public PreCalcMode PreCalcMode { get; set; }
    }
}
