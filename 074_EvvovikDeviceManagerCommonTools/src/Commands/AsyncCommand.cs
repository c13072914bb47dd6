using System;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.Common.Tools.Commands
{
    /// <summary>
    /// Command that runs an async action. It cannot execute again while a run is in progress;
    /// exceptions of a run started through ICommand.Execute go to the error handler.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly IErrorHandler _errorHandler;
        private bool _isExecuting;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null, IErrorHandler errorHandler = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        public AsyncCommand(Func<Task> execute, IErrorHandler errorHandler) : this(execute, null, errorHandler)
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute() => !_isExecuting && (_canExecute?.Invoke() ?? true);

        public async Task ExecuteAsync()
        {
            if (CanExecute())
            {
                try
                {
                    _isExecuting = true;
                    RaiseCanExecuteChanged();
                    await _execute();
                }
                finally
                {
                    _isExecuting = false;
                }
            }

            RaiseCanExecuteChanged();
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool System.Windows.Input.ICommand.CanExecute(object parameter) => CanExecute();

        async void System.Windows.Input.ICommand.Execute(object parameter)
        {
            try
            {
                await ExecuteAsync();
            }
            catch (Exception ex) when (_errorHandler != null)
            {
                _errorHandler.HandleError(ex);
            }
        }
    }
}
