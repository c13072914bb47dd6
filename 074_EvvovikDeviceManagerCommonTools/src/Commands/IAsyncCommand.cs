using System.Threading.Tasks;
using System.Windows.Input;

namespace Evvovik.DeviceManager.Common.Tools.Commands
{
    public interface IAsyncCommand : ICommand
    {
        /// <summary>
        /// Returns the task of the command's work so callers can await it.
        /// </summary>
        Task ExecuteAsync();

        bool CanExecute();

        void RaiseCanExecuteChanged();
    }
}
