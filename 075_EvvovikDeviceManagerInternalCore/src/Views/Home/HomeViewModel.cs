/*
 * Shows the plugin-supplied main categories on the home screen and runs the one the user selects.
 * The constructor loads the categories once and maps each to a view model that keeps the source
 * category in Origin. The view models are ordered by OrderHint and exposed as a collection view
 * grouped by CategoryGroup. If a selected category requires service mode and the application is
 * not in service mode, the service mode dialog opens first, and the category runs only when that
 * dialog returns Ok.
 */
namespace Evvovik.DeviceManager.Internal.CoreModule.Views.Home
{
    #region Using Directives
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using API.Internal;
    using API.V1.Common;
    using API.V1.Common.Interactivity;
    using API.V1.Common.PluginServices;
    using Common.Tools.Commands;
    using Common.Tools.Mvvm;
    using Components.ServiceModeModal;
    #endregion

    public class HomeViewModel : BindableBase
    {
        private readonly IApplicationState _applicationState;
        private readonly IDialogService _dialogService;

        private readonly IPluginRegistrar _pluginRegistrar;

        public HomeViewModel(IPluginRegistrar pluginRegistrar, IApplicationState applicationState,
            IDialogService dialogService)
        {
            _pluginRegistrar = pluginRegistrar;
            _dialogService = dialogService;
            _applicationState = applicationState;

            // This is the only call that loads categories, so categories registered after
            // construction are not shown.
            LoadMainCategories();

            SelectCategoryCommand = new DelegateCommand<MainCategoryViewModel>(OnSelect);
        }

        public ICollectionView MainCategories { get; set; }

        public DelegateCommand<MainCategoryViewModel> SelectCategoryCommand { get; }

        private void LoadMainCategories()
        {
            // OrderBy is stable, so categories with equal OrderHint keep the registrar's order;
            // for example, hints 20, 10, 20 are listed as 10 and then both 20s in their original
            // order.
            var sortedCategories = MapToViewModel(_pluginRegistrar.GetMainCategories()).OrderBy(it => it.OrderHint);
            MainCategories = CollectionViewSource.GetDefaultView(sortedCategories);
            // The group is named by the string "CategoryGroup", so renaming that property on
            // MainCategoryViewModel breaks the grouping without a compile error.
            MainCategories.GroupDescriptions.Add(new PropertyGroupDescription("CategoryGroup"));
        }

        private void OnSelect(MainCategoryViewModel viewModel)
        {
            var mainCategory = viewModel.Origin;
            if (mainCategory.RequiresServiceMode && !_applicationState.IsInServiceMode)
            {
                var result = _dialogService.ShowDialog<ServiceModeModal>();
                // Any result other than Ok, including a cancel or close, aborts the selection
                // without executing the category.
                if (result != ModalDialogResult.Ok)
                {
                    return;
                }
            }

            // Reached directly when no service mode is needed or the application is already in
            // service mode, and otherwise only after the dialog returns Ok.
            mainCategory.ExecuteMainCategory();
        }

        private static IEnumerable<MainCategoryViewModel> MapToViewModel(IEnumerable<IMainCategory> mainCategories)
        {
            foreach (var item in mainCategories)
            {
                // The AutomationId uses the category's runtime type name, so two categories of the
                // same class get the same id.
                yield return new MainCategoryViewModel
                {
                    CategoryGroup = item.CategoryGroup,
                    DisplayName = item.DisplayName,
                    DisplayDescription = item.DisplayDescription,
                    IconResourceKey = item.IconResourceKey,
                    OrderHint = item.OrderHint,
                    AutomationId = $"MainCategory_{item.GetType().Name}",
                    Origin = item
                };
            }
        }
    }
}
