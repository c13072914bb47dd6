/*
 * Carries one main category's display data for the home screen, plus the source IMainCategory in
 * Origin, so that a selection can check service mode and then execute that category.
 */
namespace Evvovik.DeviceManager.Internal.CoreModule.Views.Home
{
    #region Using Directives

    using Common.Tools.Mvvm;
    using API.V1.Common.PluginServices;

    #endregion

    public class MainCategoryViewModel : BindableBase
    {
        public string IconResourceKey { get; set; }
        public string DisplayName { get; set; }
        public string DisplayDescription { get; set; }
        public string CategoryGroup { get; set; }
        public string AutomationId { get; set; }
        public IMainCategory Origin { get; set; }
        public int OrderHint { get; set; }
    }
}
