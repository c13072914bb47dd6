/*
 * Shows modal dialogs on the UI thread: a requested view type, or the default message view
 * resolved by key, is placed in a DialogWindow owned by the main window, and the view's
 * DataContext must implement IModalDialog. Every public overload funnels into one of two paths,
 * ShowDialog(Type, ...) for typed views and the full ShowDefaultDialog for messages, and both end
 * in ShowDialog(FrameworkElement, ...). That core brings the main window forward and publishes
 * ModalDialogRegisteredEvent with true. It then links the view model's ModalDialogResult to the
 * window, passes navigation parameters and shows the window. Its finally block unhooks the link,
 * publishes false and refocuses the main window, and the caller gets whatever ModalDialogResult
 * the view model holds at the end.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity;

public class DialogService : IDialogService
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogger<DialogService> _logger;
    private readonly IIoCContainer _ioCContainer;

    public DialogService(
        IIoCContainer ioCContainer,
        IEventAggregator eventAggregator,
        ILogger<DialogService> logger)
    {
        _ioCContainer = ioCContainer;
        _eventAggregator = eventAggregator;
        _logger = logger;
    }

    public ModalDialogResult ShowDialog<TView>() where TView : FrameworkElement
    {
        return ShowDialog(typeof(TView));
    }

    public ModalDialogResult ShowDialog<TView>(bool showCancel) where TView : FrameworkElement
    {
        return ShowDialog(typeof(TView), showCancel);
    }

    public ModalDialogResult ShowDialog<TView>(NavigationParameters parameters) where TView : FrameworkElement
    {
        // Passing parameters without a flag keeps the cancel icon visible, matching the
        // parameterless overload.
        return ShowDialog(typeof(TView), true, parameters);
    }

    public ModalDialogResult ShowDialog<TView>(NavigationParameters parameters, bool showCancel) where TView : FrameworkElement
    {
        return ShowDialog(typeof(TView), showCancel, parameters);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string caption)
    {
        // The message-only overloads add defaults one step at a time: the Ok button, the Question
        // icon, Button1 as the default button and an empty detailed message.
        return ShowDefaultDialog(message, caption, DialogButton.Ok);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons)
    {
        return ShowDefaultDialog(message, caption, buttons, DialogIcon.Question);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons,
        DialogIcon icon)
    {
        return ShowDefaultDialog(message, caption, buttons, icon, DialogDefaultButton.Button1);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons,
        DialogIcon icon, DialogDefaultButton dialogDefaultButton)
    {
        return ShowDefaultDialog(message, string.Empty, caption, buttons, icon, dialogDefaultButton);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption)
    {
        return ShowDefaultDialog(message, detailedMessage, caption, DialogButton.Ok);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
        DialogButton buttons)
    {
        return ShowDefaultDialog(message, detailedMessage, caption, buttons, DialogIcon.Question);
    }

    public ModalDialogResult ShowErrorDialog(string message, string detailedMessage)
    {
        // Error dialogs use the localized Error caption, a single Ok button and the Error icon.
        return ShowDefaultDialog(message, detailedMessage, Resources.Error, DialogButton.Ok, DialogIcon.Error);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
        DialogButton buttons,
        DialogIcon icon)
    {
        return ShowDefaultDialog(message, detailedMessage, caption, buttons, icon, DialogDefaultButton.Button1);
    }

    public ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
        DialogButton buttons, DialogIcon icon,
        DialogDefaultButton dialogDefaultButton)
    {
        // This value is returned unchanged if the delegate has not assigned a result by the time
        // Invoke returns.
        var modalDialogResult = ModalDialogResult.Unknown;
        UIDispatcherContext.Invoke(() =>
        {
            // The default view is looked up by a string key, and the cast throws
            // InvalidCastException if the registered object is not a FrameworkElement.
            var view = (FrameworkElement)_ioCContainer.Resolve<object>("DefaultDialog_DEFAULTVIEW_KEY");
            // These entries reach the view model through PassParameters, so the keys must match
            // the ones the default dialog reads in OnNavigatedTo.
            var parameters = new NavigationParameters
            {
                { "DefaultDialog_MessageKey", message },
                { "DefaultDialog_CAPTION_KEY", caption },
                { "DefaultDialog_BUTTON_KEY", buttons },
                { "DefaultDialog_ICON_KEY", icon },
                { "DefaultDialog_DEFAULTBUTTON_KEY", dialogDefaultButton },
                { "DefaultDialog_DETAILEDMESSAGE_KEY", detailedMessage }
            };

            //Only show the cancel button when the buttons contain "Cancel"
            var showCancel = buttons is DialogButton.OkCancel or DialogButton.YesNoCancel
                or DialogButton.RetryCancel;

            // For example, DialogButton.YesNo gives showCancel false, so the window's own cancel
            // icon is collapsed and the dialog's buttons decide the result.
            modalDialogResult = ShowDialog(view, showCancel, parameters);
        });

        return modalDialogResult;
    }

    private ModalDialogResult ShowDialog(Type dialogType, bool showCancel = true,
        NavigationParameters parameters = null)
    {
        var modalDialogResult = ModalDialogResult.Unknown;
        UIDispatcherContext.Invoke(() =>
        {
            // ResolveDialog throws ArgumentException for a type that does not resolve to a
            // FrameworkElement, and that exception leaves this method uncaught.
            var view = ResolveDialog(dialogType);
            modalDialogResult = ShowDialog(view, showCancel, parameters);
        });

        return modalDialogResult;
    }

    private ModalDialogResult ShowDialog(FrameworkElement dialogElement, bool showCancel = true,
        NavigationParameters parameters = null)
    {
        ShowWindow();
        // This signals that a modal dialog is active, and the finally block below publishes false
        // when the dialog ends.
        _eventAggregator.GetEvent<ModalDialogRegisteredEvent>().Publish(true);

        var dialogWindow = CreateWindow(showCancel);
        dialogWindow.DialogWindowContent = dialogElement;

        // GetViewModel throws ArgumentException when the content has no DataContext or the
        // DataContext is not an IModalDialog.
        var viewModel = GetViewModel(dialogElement);

        // The handler is attached before PassParameters runs, so a result set inside OnNavigatedTo
        // clears ShouldOpen and the window is never shown.
        var eventHandler = RegisterDialogResult(dialogWindow, viewModel);
        try
        {
            //When the view model already has setted the modal result when showing, don't really open the dialog
            if (viewModel.ModalDialogResult != ModalDialogResult.Unknown)
            {
                dialogWindow.ShouldOpen = false;
            }

            PassParameters(parameters, viewModel);

            if (dialogWindow.ShouldOpen)
            {
                // This call blocks until the window closes, either from the cancel icon or from
                // the view model setting a non-Unknown result.
                dialogWindow.ShowDialogWindow();
            }
        }
        catch (Exception exception)
        {
            // Failures from OnNavigatedTo or from the window are logged and not rethrown, so the
            // caller still gets the view model's current result.
            _logger.Error("Error while showing dialog window.", exception);
        }
        finally
        {
            // Removing the handler stops later result changes on this view model from touching a
            // window that has already closed.
            UnregisterDialogResult(viewModel, eventHandler);

            _eventAggregator.GetEvent<ModalDialogRegisteredEvent>().Publish(false);

            // The null-conditional covers applications that have no main window.
            Application.Current.MainWindow?.Focus();
        }

        // A dialog that was cancelled before opening returns the result that stopped it from
        // opening.
        return viewModel.ModalDialogResult;
    }

    private void ShowWindow()
    {
        // With no main window there is nothing to bring forward, and CreateWindow leaves the
        // dialog without an owner.
        if (Application.Current.MainWindow == null)
        {
            return;
        }

        try
        {
            // An inactive main window is shown and put back into the taskbar, while an active one
            // is left alone. Errors here are only logged, so the dialog still opens.
            if (!Application.Current.MainWindow.IsActive)
            {
                Application.Current.MainWindow.Show();
                Application.Current.MainWindow.ShowInTaskbar = true;
            }
        }
        catch (Exception exception)
        {
            _logger.Error("Error while trying to show main window", exception);
        }
    }
    
    private void PassParameters(NavigationParameters parameters, IModalDialog viewModel)
    {
        // Null parameters become an empty collection, so OnNavigatedTo never receives null.
        parameters ??= new NavigationParameters();
        // If neither the view model nor its view implements INavigationAware, no parameters are
        // delivered.
        MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(viewModel)?.OnNavigatedTo(parameters);
    }

    /// <summary>
    /// Any result other than Unknown closes the dialog while it is open. Before it opens, such a
    /// result only cancels the opening. Returning to Unknown is ignored.
    /// </summary>
    private PropertyChangedEventHandler RegisterDialogResult(
        DialogWindow dialogWindow,
        IModalDialog viewModel)
    {
        var propertyChanged = new PropertyChangedEventHandler((sender, e) =>
        {
            if (e.PropertyName == nameof(IModalDialog.ModalDialogResult))
            {
                var modalDialog = (IModalDialog)sender;
                if (modalDialog.ModalDialogResult == ModalDialogResult.Unknown)
                {
                    return;
                }

                if (dialogWindow.IsOpen)
                {
                    // Setting DialogResult on a window shown with ShowDialog closes it and makes
                    // that blocking call return.
                    dialogWindow.DialogResult = true;
                }
                else
                {
                    dialogWindow.ShouldOpen = false;
                }
            }
        });
        viewModel.PropertyChanged += propertyChanged;

        // OnNavigatedFrom runs on every close, whether it comes from a result or from closing the
        // window directly.
        dialogWindow.Closing += (sender, args) =>
        {
            var navigationAware = MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(dialogWindow.DialogWindowContent);
            navigationAware?.OnNavigatedFrom();
        };

        // The handler is returned so that UnregisterDialogResult can remove exactly this delegate.
        return propertyChanged;
    }

    private void UnregisterDialogResult(IModalDialog viewModel, PropertyChangedEventHandler handler)
    {
        viewModel.PropertyChanged -= handler;
    }

    private DialogWindow CreateWindow(bool showCancel = true)
    {
        var dialogWindow = _ioCContainer.Resolve<DialogWindow>();
        dialogWindow.ShowCancel = showCancel;
        // The main window is the owner, so the dialog centres on it and stays above it. If there
        // is no main window, the owner is null.
        dialogWindow.Owner = Application.Current.MainWindow;
        return dialogWindow;
    }

    private FrameworkElement ResolveDialog(Type dialogType)
    {
        if (_ioCContainer.Resolve(dialogType) is FrameworkElement dialog)
        {
            return dialog;
        }

        // Types that resolve to anything other than a FrameworkElement are rejected here.
        throw new ArgumentException(string.Format("Only dialogs of type {0} are supported.", typeof(FrameworkElement).ToString()));
    }

    private IModalDialog GetViewModel(FrameworkElement dialogContent)
    {
        // A view without a DataContext is rejected with a more specific message than the type
        // check below.
        if (dialogContent.DataContext == null)
        {
            throw new ArgumentException("The dialog does not seem to have a data context assigned.");
        }

        if (dialogContent.DataContext is IModalDialog viewModel)
        {
            return viewModel;
        }

        throw new ArgumentException(string.Format("Only dialogs that implement {0} are supported.",
            typeof(IModalDialog)));
    }
}
