/*
 * Collects plugin contributions from the IoC container and shapes them for the host. These are
 * entries for registering devices, sync and async delete actions, main categories, and device
 * actions filtered by device type and by whether they need expert mode. Nothing is cached: each
 * call resolves from the container again. Several results are lazy sequences, so the resolving,
 * filtering and logging inside them happen only when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;
using Evvovik.DeviceManager.Common.Controls;
using IDeviceRegistrationAction = global::Evvovik.DeviceManager.API.V1.Common.PluginServices.IDeviceRegistrationAction;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.PluginServices
{
	public class PluginRegistrar : IPluginRegistrar
	{
		private readonly IIoCContainer _ioCContainer;
		private readonly ILogger _log;

		public PluginRegistrar(ILoggerFactory loggerFactory, IIoCContainer ioCContainer)
		{
			_ioCContainer = ioCContainer;
			_log = loggerFactory.GetLogger(GetType());
		}

		/// <summary>
		/// Resolved anew on every access; no list is kept.
		/// </summary>
		IEnumerable<IMainCategory> MainCategories => _ioCContainer.ResolveAll<IMainCategory>();
		IEnumerable<IDeviceAction> DeviceActions => _ioCContainer.ResolveAll<IDeviceAction>();


		/// <summary>
		/// An iterator: nothing is resolved until enumeration, and each enumeration resolves again.
		/// Plain registration actions always get the default device icon, while callbacks may
		/// supply their own.
		/// </summary>
		public IEnumerable<InternalDeviceRegistrationAction> GetDeviceRegistrationActions()
		{
			foreach (var registrationAction in _ioCContainer.ResolveAll<IDeviceRegistrationAction>())
			{
				yield return new InternalDeviceRegistrationAction
				{
					DeviceTypeDisplayName = registrationAction.DeviceTypeDisplayName,
					IconResourceKey = DevManIconKeys.DevMan_IconDevice,
					OnClick = registrationAction.RegisterDevice
				};
			}

			foreach (var registrationAction in _ioCContainer.ResolveAll<IDeviceRegistrationCallback>())
			{
				yield return new InternalDeviceRegistrationAction {
						DeviceTypeDisplayName = registrationAction.DeviceTypeDisplayName,
						IconResourceKey = registrationAction.IconResourceKey ?? DevManIconKeys.DevMan_IconDevice,
						OnClick = registrationAction.RegisterDevice
				};
			}
		}

		public IEnumerable<IDeviceDeregistrationAction> GetSyncDeleteDeviceActions()
		{
			return _ioCContainer.ResolveAll<IDeviceDeregistrationAction>();
			
		}

		public IEnumerable<IAsyncDeleteDeviceAction> GetAsyncDeleteDeviceActions()
		{
			return _ioCContainer.ResolveAll<IAsyncDeleteDeviceAction>();
		}

		public IEnumerable<IMainCategory> GetMainCategories()
		{
			_log.Debug("Getting all main categories");
			return MainCategories;
		}

		public IEnumerable<IDeviceAction> GetNonExpertDeviceActions(string deviceType)
		{
			_log.Debug($"Getting all non-expoert device actions for device type '{deviceType}'");
			// Deferred: the filter, RequiresExpertMode and its warnings run each time the result
			// is enumerated, not when this method returns.
			return DeviceActions.Where(it => it.DeviceTypes.Contains(deviceType) && !RequiresExpertMode(it));
		}

		public IEnumerable<IDeviceAction> GetExpertDeviceActions(string deviceType)
		{
			_log.Debug($"Getting all device actions for device type '{deviceType}'");
			// Materialised with ToList, unlike the non-expert query. It contains expert and
			// non-expert actions alike.
			return DeviceActions.Where(it => it.DeviceTypes.Contains(deviceType)).ToList();
		}

		private bool RequiresExpertMode(IDeviceAction action)
		{
			// Example: a View action is listed without expert mode, while a Reset action is listed
			// only in expert mode.
			switch (action.DeviceActionType)
			{
				case DeviceActionType.Custom:
					var customDeviceAction = action as CustomDeviceAction;
					// A Custom action of the wrong type is treated as expert-only, so it is kept
					// out of the non-expert list instead of causing a failure.
					if (customDeviceAction == null)
					{
						_log.Warn("The device action " + action.GetType().FullName + " is declared as custom but does not seem to be of type CustomDeviceAction");
						return true;
					}
					return customDeviceAction.RequiresExpertMode;
				case DeviceActionType.Check:
				case DeviceActionType.Connector:
				case DeviceActionType.FittingDeviceModel:
				case DeviceActionType.Reset:
				case DeviceActionType.ReInstall:
				case DeviceActionType.Deactivate:
					return true;
				case DeviceActionType.View:
					return false;
				default:
					// An unlisted action type throws, and because of deferred execution this
					// surfaces only while GetNonExpertDeviceActions is being enumerated.
					throw new ArgumentOutOfRangeException();
			}
		}

		
	}
}
