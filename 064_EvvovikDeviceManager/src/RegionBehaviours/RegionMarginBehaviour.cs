/*
 * Sets the shared default margin on each FrameworkElement that becomes active in the region. The
 * margin is skipped when the view or its view model implements IMarginAware with UseDefaultMargin
 * set to false. Only Add notifications are handled, so a deactivated view keeps its margin.
 */
using Evvovik.DeviceManager.API.V1.Common.Layout;
using System;
using System.Collections.Specialized;
using System.Windows;
using Prism.Common;
using Prism.Regions;

namespace Evvovik.DeviceManager.RegionBehaviours;

public class RegionMarginBehaviour : RegionBehavior
{
    public const string BehaviorKey = "RegionMarginBehaviour";

    protected override void OnAttach()
    {
        Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
    }

    private void OnActiveViewsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        var isAdd = e.Action == NotifyCollectionChangedAction.Add;
        if (!isAdd)
            return;

        foreach (var activeView in e.NewItems!)
        {
            bool addMargin = ShouldDisplayMargin(activeView);
            if (!addMargin)
                continue;

            // A view without an IMarginAware implementer passes the check, but
            // non-FrameworkElement views have no Margin and are left alone.
            var view = activeView as FrameworkElement;
            if (view is not null)
                view.Margin = DefaultMargins.DefaultMargin;
        }
    }

    private static bool ShouldDisplayMargin(object activeView)
    {
        var implementer = MvvmHelpers.GetImplementerFromViewOrViewModel<IMarginAware>(activeView);
        return implementer is null || implementer.UseDefaultMargin;
    }
}
