/*
 * Lets async code write await dispatcher.SwitchToUi() to continue on the dispatcher's thread. The
 * struct is its own awaiter: when the current thread already has access, IsCompleted is true and
 * execution continues inline; otherwise the continuation is queued with BeginInvoke.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Evvovik.DeviceManager.Common.Tools.Threading
{
	public static class DispatcherExtensions
	{
		public static SwitchToUiAwaitable SwitchToUi(this Dispatcher dispatcher) => new SwitchToUiAwaitable(dispatcher);

		public readonly struct SwitchToUiAwaitable : INotifyCompletion
		{
			private readonly Dispatcher _dispatcher;

			public SwitchToUiAwaitable(Dispatcher dispatcher)
			{
				_dispatcher = dispatcher;
			}

			public SwitchToUiAwaitable GetAwaiter() => this;

			public void GetResult()
			{
			}

			/// <summary>
			/// CheckAccess is true only on the thread that owns the dispatcher.
			/// </summary>
			public bool IsCompleted => _dispatcher.CheckAccess();

			public void OnCompleted(Action continuation)
			{
				_dispatcher.BeginInvoke(continuation);
			}
		}
	}
}
