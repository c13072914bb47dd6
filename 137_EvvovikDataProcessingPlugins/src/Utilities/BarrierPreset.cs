/*
 * Declares a public enum whose only member is the preset PREFER_FFPANAFRCU, so it has no other
 * values.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    public enum BarrierPreset
    {
        PREFER_FFPANAFRCU
    }
}
