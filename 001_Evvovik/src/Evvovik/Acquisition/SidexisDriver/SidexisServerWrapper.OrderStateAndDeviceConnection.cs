/*
 * Two entry points of the Sidexis server wrapper that log each request, then delegate it.
 * Order-state updates go to the hub communication service and never fail outward. Device
 * connection goes through AddNetworkDevice, and failures are logged and passed to the caller.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Utils.Extensions;
using Evvovik.Api.AppServices.Latest.Types.Order;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        public async Task SetOrderState(Guid guid, OrderState orderState)
        {
            _logger.Info(TranslationResolver.Translate(nameof(TranslationKeys.SetOrderState)), guid, orderState);
            try
            {
                await _hubCommunicationService.SetOrderState(guid, orderState);
            }
            catch (Exception ex)
            {
                // The failure is only logged as a warning and not rethrown, so the caller's task
                // completes normally.
                _logger.Warn(TranslationResolver.Translate(nameof(TranslationKeys.AFailedAttemptToConnect), orderState, ex));
            }
        }

        public async Task ConnectDevice(Device device)
        {
            _logger.Info(TranslationResolver.Translate(nameof(TranslationKeys.ConnectDevice)), device);
            try
            {
                // ConfigureAwait(false) lets the rest of this method continue without the captured
                // synchronization context.
                await AddNetworkDevice(device).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Error(TranslationResolver.Translate(nameof(TranslationKeys.FailedToConnect)), ex);
                // A bare throw keeps the original stack trace, so callers must handle connection
                // failures themselves.
                throw;
            }
        }

    }
}
