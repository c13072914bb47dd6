using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;

namespace Evvovik.DataProcessing.Plugins.AjatReorderComponent
{
    public partial class AjatReorderComponent
    {
        private ReorderWrapper _reorderWrapper;
    }
}
