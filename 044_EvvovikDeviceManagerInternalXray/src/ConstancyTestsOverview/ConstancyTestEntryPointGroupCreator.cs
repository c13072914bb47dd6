/*
 * Builds the list of per-device groups shown in the constancy test overview. It queries three
 * things concurrently: the devices, the acceptance checks started within the last two years, and
 * all constancy checks. Summaries without a Standard are dropped, and both check lists are handed
 * to ConstancyTestOverviewDataMerger. Each device goes to EntryPointCreator together with that
 * merger, and only a device that yields at least one sensor becomes a group. Each group gets a
 * device bitmap or, lacking one, an icon resource key, and the duration of each stage is written
 * to the debug log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Controls;
using Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
	public class ConstancyTestEntryPointGroupCreator
	{
		private readonly
			IOwsDeviceIconManager
			_owsDeviceIconManager;

		private readonly IQualityCheckDeviceService _qualityCheckDeviceService;

		private readonly IQualityCheckReportService _qualityCheckReportService;

		private readonly
			IDeviceRegistrarInternal
			_deviceRegistrarInternal;

		private readonly EntryPointCreator _entryPointCreator;

		private readonly ILogger<ConstancyTestEntryPointGroupCreator> _logger;

		public ConstancyTestEntryPointGroupCreator(IOwsDeviceIconManager owsDeviceIconManager,
			IQualityCheckDeviceService qualityCheckDeviceService, IQualityCheckReportService qualityCheckReportService,
			IDeviceRegistrarInternal deviceRegistrarInternal, EntryPointCreator entryPointCreator, ILogger<ConstancyTestEntryPointGroupCreator> logger)
		{
			_owsDeviceIconManager = owsDeviceIconManager;

			_qualityCheckDeviceService = qualityCheckDeviceService;
			_qualityCheckReportService = qualityCheckReportService;

			_deviceRegistrarInternal = deviceRegistrarInternal;

			_entryPointCreator = entryPointCreator;

			_logger = logger;
		}

		/// <summary>
		/// All three queries are started before any await, so they run concurrently. Awaiting
		/// Task.WhenAll rethrows a failure from any of them, so one failed query ends the whole
		/// method with no partial result.
		/// </summary>
		public async Task<IList<ConstancyTestEntryPointGroup>> MapOwsDeviceToDeviceModel()
		{
			var sw = Stopwatch.StartNew();
			_logger.Debug("Getting data for devices and their constancy and acceptance tests");

			//Query only the necessary data for constancy tests (Constancy and Acceptance)
			var devicesTask = _qualityCheckDeviceService.GetDevicesAsync();
			// Acceptance checks are limited to those starting two years before the local current
			// time, while constancy checks are requested with no date limit.
			var acceptanceTestsTask = _qualityCheckReportService.GetQualityChecksAsync(type: QualityCheckType.Acceptance, startDate: DateTime.Now.AddYears(-2));
			var constancyTestsTask = _qualityCheckReportService.GetQualityChecksAsync(type: QualityCheckType.Constancy);
			await Task.WhenAll(devicesTask, acceptanceTestsTask, constancyTestsTask);
			
			var devices = await devicesTask; // get task that is now for sure awaited
			// These Where filters are deferred: the Standard check runs whenever the merger
			// enumerates the sequences, not on this line.
			var allConstancySummaries = (await constancyTestsTask).Where(it => it.Standard != null);  // and the result as well
			var allAcceptanceSummaries = (await acceptanceTestsTask).Where(it => it.Standard != null);  // and the result as well


			_logger.Debug($"Getting data finished. It took me {sw.ElapsedMilliseconds} ms.");

			_logger.Debug("Starting data joining by grouping now.");
			var swJoinGroup = Stopwatch.StartNew();
			var dataMerger = new ConstancyTestOverviewDataMerger(allAcceptanceSummaries, allConstancySummaries);
			_logger.Debug($"Grouping done in {swJoinGroup.ElapsedMilliseconds} ms");

			_logger.Debug("Mapping OwsDevices to ConstancyTestViewModels");
			
			var swMap = Stopwatch.StartNew();
			// ToList forces the lazy iterator, so every EntryPointCreator call and every icon
			// lookup happens inside the swMap timing and before the list is returned.
			var viewModels = CreateDeviceViewModels(devices, dataMerger).ToList();
			_logger.Debug($"Finished mapping OwsDevices to ConstancyTestViewModels in {swMap.ElapsedMilliseconds} ms");

			return viewModels;
		}

		/// <summary>
		/// Lazy iterator over the devices. A device whose EntryPointCreator result is empty is
		/// skipped, so the result can hold fewer groups than there are devices, and an empty device
		/// list gives an empty sequence.
		/// </summary>
		private IEnumerable<ConstancyTestEntryPointGroup> CreateDeviceViewModels(IEnumerable<DeviceInfo> devices, ConstancyTestOverviewDataMerger dataMerger)
		{
			foreach (var owsDevice in devices)
			{
				_logger.Debug($"Start processing device: {owsDevice.Guid} | {owsDevice.Name} | {owsDevice.Location}");

				var sensors = _entryPointCreator.Create(owsDevice, dataMerger);
				if (sensors.Any())
				{

					// IsDue becomes true as soon as one sensor reports IsOverdue; a group whose
					// sensors are all current stays not due.
					var group = new ConstancyTestEntryPointGroup
					{
						DeviceUid = owsDevice.DeviceUid,
						Location = owsDevice.Location,
						DisplayName = owsDevice.Name,
						Icon = GetDeviceIcon(owsDevice),
						Sensors = sensors,
						IsDue = sensors.Any(c => c.IsOverdue)
					};

					// Icon and IconResourceKey act as alternatives: the resource key is only
					// filled when the registered device supplied no bitmap, and it stays unset
					// otherwise.
					if (group.Icon == null)
					{
						// Get generic device icon (if there is no device specifc icon for this device)
						group.IconResourceKey = GetDeviceIconFromIconManager(owsDevice);
					}

					yield return group;
				}
			}
		}
		/// <summary>
		/// Asks the icon manager for a key matching the device type, and falls back to the generic
		/// DevMan_IconDevice key when the manager returns null.
		/// </summary>
		string GetDeviceIconFromIconManager(DeviceInfo owsDevice)
		{
			return _owsDeviceIconManager.GetDeviceIconForType(owsDevice.DeviceType) ?? DevManIconKeys.DevMan_IconDevice;
		}

		/// <summary>
		/// Returns null when the registrar has no device for this DeviceUid or that device has no
		/// icon. Otherwise ImageSourceConverter turns device.Icon into an image, and the cast
		/// throws InvalidCastException if the converter produces an ImageSource that is not a
		/// BitmapSource.
		/// </summary>
		private BitmapSource GetDeviceIcon(DeviceInfo owsDevice)
		{
			BitmapSource bitmapSource = null;
			var device = _deviceRegistrarInternal.GetDevice(owsDevice.DeviceUid);

			if (device?.Icon != null)
			{
				var iconConverter = new ImageSourceConverter();
				bitmapSource = (BitmapSource)iconConverter.ConvertFrom(device.Icon);
			}

			return bitmapSource;
		}
	}
}
