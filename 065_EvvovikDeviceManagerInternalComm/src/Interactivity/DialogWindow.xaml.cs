/*
 * WPF window that hosts a dialog's content and supplies its own cancel icon button. Setting
 * DialogWindowContent searches the content's visual tree for a Button with IsCancel. If one
 * exists, the icon gives up the cancel role so Escape reaches the content's button; otherwise the
 * icon takes that role. ShowDialogWindow sets IsOpen while ShowDialog blocks, and DialogService
 * reads IsOpen and ShouldOpen to decide between closing the window and cancelling its opening.
 * Clicking the icon sets the view model's result to Cancel rather than closing the window
 * directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity;

public partial class DialogWindow : Window
{
    public static readonly DependencyProperty DialogWindowContentProperty =
        DependencyProperty.Register("DialogWindowContent", typeof(object), typeof(DialogWindow), new PropertyMetadata(OnWindowContentChanged));

    /// <summary>
    /// This starts as true, and DialogService sets it to false when a result already exists, so the
    /// window is never shown.
    /// </summary>
    public bool ShouldOpen { get; set; } = true;

    public DialogWindow()
    {
        InitializeComponent();
    }

    public object DialogWindowContent
    {
        get { return GetValue(DialogWindowContentProperty); }
        set { SetValue(DialogWindowContentProperty, value); }
    }

    public bool ShowCancel
    {
        get => IconButtonCancel.Visibility == Visibility.Visible;
        set => IconButtonCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }
    
    public bool IsOpen { get; set; }

    private static void OnWindowContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var dialogWindow = (DialogWindow)d;

        if (e.NewValue is DependencyObject content)
        {
            // For example, content holding a button with IsCancel="True" makes the icon drop
            // IsCancel, so Escape triggers the content's own cancel action.
            var buttons = FindVisualChildren<Button>(content);
            foreach (var button in buttons)
            {
                if (!button.IsCancel)
                {
                    continue;
                }

                dialogWindow.IconButtonCancel.IsCancel = false;
                return;
            }
        }

        // This is reached when the new content has no cancelling button or is not a
        // DependencyObject, and then the icon handles Escape.
        dialogWindow.IconButtonCancel.IsCancel = true;
    }

    public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
    {
        if (depObj != null)
        {
            // This is a depth-first walk: each matching child is yielded before its own
            // descendants, and a null root yields nothing.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T)
                {
                    yield return (T)child;
                }

                foreach (var childOfChild in FindVisualChildren<T>(child))
                {
                    yield return childOfChild;
                }
            }
        }
    }

    public bool? ShowDialogWindow()
    {
        // IsOpen is true only while the blocking ShowDialog call runs, and it is reset as soon as
        // that call returns.
        IsOpen = true;
        var dialogResult = ShowDialog();
        IsOpen = false;
        return dialogResult;
    }

    private void IconButtonCancel_OnClick(object sender, RoutedEventArgs e)
    {
        //Sets the Modal Dialog result to Cancel from the View model
        if (DialogWindowContentPresenter.Content is FrameworkElement frameworkElement &&
            frameworkElement.DataContext is IModalDialog modalDialog)
        {
            // The window closes through DialogService's handler reacting to this change, so the
            // view model also sees Cancel as its result.
            modalDialog.ModalDialogResult = ModalDialogResult.Cancel;
        }
    }
}
