using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Storage;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Device;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report;
using Xunit;
using Device = Evvovik.Acquisition.Common.Defines.Device;
using QualityCheckType = Evvovik.Acquisition.Common.Defines.QualityCheckType;
using EoQualityCheckInfo = Evvovik.Acquisition.Common.Defines.Order.OrderInfos.QualityCheckInfo;
using ReportDeviceType = Evvovik.Acquisition.Web.Main.Areas.Service.Models.ViewModels.Reports.DeviceType;

namespace DeviceManager.Migration.Tests
{
    /// <summary>Interface fake: every call goes to Handler; a null answer for a Task method becomes a completed task.</summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private Func<MethodInfo, object[], object> _handler;

        public static T Create(Func<MethodInfo, object[], object> handler)
        {
            // DispatchProxy.Create returns the Fake<T> typed as T, hence the cast through object.
            var proxy = Create<T, Fake<T>>();
            ((Fake<T>)(object)proxy)._handler = handler;
            return proxy;
        }

        /// <summary>
        /// Only a plain Task return gets the completed-task default. For Task&lt;T&gt; methods the
        /// handler must supply the task, since null is returned as is.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) =>
            _handler(method, args) ?? (method.ReturnType == typeof(Task) ? Task.CompletedTask : null);
    }

    /// <summary>
    /// Discards every message. WithProperty returns the same logger, so chained calls keep working.
    /// </summary>
    internal class NullLogger<T> : ILogger<T>
    {
        public void Debug(string message, params object[] args) { }
        public void Debug(string message) { }
        public void Debug(string message, Exception exception) { }
        public void Info(string message, Exception exception) { }
        public void Info(string message, params object[] args) { }
        public void Info(string message) { }
        public void Warn(string message, Exception exception) { }
        public void Warn(string message, params object[] args) { }
        public void Warn(string message) { }
        public void Error(string message, Exception exception) { }
        public void Error(Exception exception, string message, params object[] args) { }
        public void Error(string message, params object[] args) { }
        public void Error(string message) { }
        public void Trace(string message) { }
        public void Trace(string message, params object[] args) { }
        public ILogger<T> WithProperty(string propertyKey, object propertyValue) => this;
        ILogger ILogger.WithProperty(string propertyKey, object propertyValue) => this;
    }

    /// <summary>Records the pipeline's calls; acceptance migrations take a moment so constancy ordering shows.</summary>
    internal class RecordingMigrations : IDeviceMigration, IHardwareSetMigration, IAcceptanceQualityCheckMigration, IConstancyQualityCheckMigration
    {
        /// <summary>
        /// One object serves all four migration stages, so this queue shows their order across
        /// stages.
        /// </summary>
        public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();
        public Guid FailingGuid;
        public bool AcceptanceThrows;
        public int HardwareSetDelay;

        public Task<bool> Start(DeviceInfo device, IMigrationLogger logger)
        {
            Calls.Enqueue("device");
            return Task.FromResult(true);
        }

        public async Task<bool> Start(HardwareSetInfo hardwareSet, IMigrationLogger log)
        {
            // With a delay set, an acceptance migration started before the hardware sets finish
            // would enqueue first.
            await Task.Delay(HardwareSetDelay);
            Calls.Enqueue("hardwareSet");
            return true;
        }

        public async Task<bool> Start(AcceptanceQualityCheckInfo acceptance, IMigrationLogger logger)
        {
            // The delay lets a constancy migration started too early enqueue before this one.
            await Task.Delay(50);
            if (AcceptanceThrows)
                throw new InvalidOperationException("service down");
            Calls.Enqueue("acceptance");
            return true;
        }

        public Task<bool> Start(ConstancyQualityCheckInfo constancy, IMigrationLogger logger)
        {
            Calls.Enqueue("constancy");
            // The constancy item matching FailingGuid reports failure without throwing.
            return Task.FromResult(constancy.Guid != FailingGuid);
        }
    }

    public class MigrationTests
    {
        private static IMigrationLogger Logger()
        {
            IMigrationLogger logger = null;
            // Methods returning IMigrationLogger get the fake itself, so fluent calls work; all
            // other methods get null. The lambda reads logger only when called, after the
            // assignment.
            logger = Fake<IMigrationLogger>.Create((m, a) => m.ReturnType == typeof(IMigrationLogger) ? logger : null);
            return logger;
        }

        private static DeviceInfo DeviceTree(params ConstancyQualityCheckInfo[] constancyTests)
        {
            // One device, one hardware set and one acceptance test holding the given constancy
            // tests. With two constancy tests, Create yields 5 items.
            var hardwareSet = new HardwareSetInfo { Guid = Guid.NewGuid(), Name = "PAN_12_A", HardwareSetUId = "PAN_12_A" };
            var acceptance = new AcceptanceQualityCheckInfo(Guid.NewGuid(), DateTime.Today, "AT", false, hardwareSet,
                constancyTests, null, null, null, null);
            hardwareSet.QualityChecks = new[] { acceptance };
            return new DeviceInfo(Guid.NewGuid(), "EO-1", "EO_2D_TYPE", false, true, new[] { hardwareSet }, null, null);
        }

        private static ConstancyQualityCheckInfo Constancy() =>
            new ConstancyQualityCheckInfo(Guid.NewGuid(), DateTime.Today, "CT", false, null, null, 30, null, null);

        [Fact]
        public async Task Pipeline_MigratesDeviceTree_ConstancyTestsAfterAcceptance()
        {
            var failing = Constancy();
            var items = new MigrationItemsCreator(Logger()).Create(new List<DeviceInfo> { DeviceTree(Constancy(), failing) });
            Assert.Equal(5, items.Count);
            Assert.All(items, it => Assert.Equal(ItemMigrationState.NotMigrated, it.State));

            var migrations = new RecordingMigrations { FailingGuid = failing.Guid };
            await new DataBaseMigrationPipeline(migrations, migrations, migrations, migrations).Process(items, CancellationToken.None);

            var calls = migrations.Calls.ToList();
            Assert.True(calls.IndexOf("acceptance") < calls.IndexOf("constancy"));
            Assert.Equal(2, calls.Count(c => c == "constancy"));
            // All but the failing constancy test: 5 - 1.
            Assert.Equal(4, items.Count(it => it.State == ItemMigrationState.Migrated));
            Assert.Equal(ItemMigrationState.Failed, items.OfType<ConstancyTestMigrationItem>().Single(it => it.Guid == failing.Guid).State);
        }

        [Fact]
        public async Task Pipeline_AcceptanceFault_StopsBeforeConstancyTests()
        {
            var items = new MigrationItemsCreator(Logger()).Create(new List<DeviceInfo> { DeviceTree(Constancy()) });
            var migrations = new RecordingMigrations { AcceptanceThrows = true };

            // The acceptance exception leaves Process unhandled, and no constancy migration
            // starts.
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                new DataBaseMigrationPipeline(migrations, migrations, migrations, migrations).Process(items, CancellationToken.None));
            Assert.DoesNotContain("constancy", migrations.Calls);
        }

        [Fact]
        public async Task Pipeline_HardwareSetsFinishBeforeAcceptanceTests()
        {
            var items = new MigrationItemsCreator(Logger()).Create(new List<DeviceInfo> { DeviceTree() });
            var migrations = new RecordingMigrations { HardwareSetDelay = 200 };

            await new DataBaseMigrationPipeline(migrations, migrations, migrations, migrations).Process(items, CancellationToken.None);

            var calls = migrations.Calls.ToList();
            // Acceptance waits for the 200 ms hardware set migration even though it is faster.
            Assert.True(calls.IndexOf("hardwareSet") < calls.IndexOf("acceptance"));
        }

        [Fact]
        public void MigratedItems_StartAsMigrated()
        {
            var device = DeviceTree(Constancy());
            // With name, location, hardware set UID and standard filled, the device, hardware set
            // and acceptance count as already migrated; the constancy test does not.
            device.Name = "Room 1";
            device.Location = "Practice";
            var hardwareSet = device.HardwareSets.Single();
            hardwareSet.HardwareSetUId = "A";
            hardwareSet.QualityChecks.Single().Standard = new QualityCheckStandard(Guid.NewGuid(), "DIN", false);

            var items = new MigrationItemsCreator(Logger()).Create(new List<DeviceInfo> { device });

            Assert.Equal(ItemMigrationState.NotMigrated, items.OfType<ConstancyTestMigrationItem>().Single().State);
            Assert.Equal(3, items.Count(it => it.State == ItemMigrationState.Migrated));
        }

        private static MemoryStream Xml<T>(T value)
        {
            var stream = new MemoryStream();
            new XmlSerializer(typeof(T)).Serialize(stream, value);
            // Rewound so the reader starts at the XML, not at the end.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public async Task DeviceMigration_WritesNameAndLocationFromEoMetadata_ThenClearsIt()
        {
            var device = new DeviceInfo(Guid.NewGuid(), "EO-1", "EO_2D_TYPE", false, true, new HardwareSetInfo[0], null, null);
            UpdateDeviceInfo update = null;
            Stream stored = null;
            var metadata = Fake<IMetadataService>.Create((m, a) =>
            {
                if (m.Name == "GetMetadataAsync")
                {
                    // Exact lookup arguments: the device guid, "EO2" and the full name of the EO
                    // Device type.
                    Assert.Equal(new object[] { device.Guid, "EO2", typeof(Device).FullName }, a);
                    return Task.FromResult<Stream>(Xml(new Device { Name = "Room 1", Location = "Practice" }));
                }
                // Every other metadata call keeps its second argument. Returning null turns into a
                // completed task.
                stored = (Stream)a[1];
                return null;
            });
            var devices = Fake<IQualityCheckDeviceService>.Create((m, a) =>
            {
                // The second argument of the device service call carries the new device data.
                update = (UpdateDeviceInfo)a[1];
                return null;
            });

            Assert.True(await new DeviceMigration(metadata, devices).Start(device, Logger()));
            Assert.Equal(("EO-1", "Room 1", "Practice"), (update.DeviceUid, update.Name, update.Location));
            Assert.NotNull(stored);
        }

        [Fact]
        public async Task DeviceMigration_MissingMetadata_FailsWithoutUpdate()
        {
            var device = new DeviceInfo(Guid.NewGuid(), "EO-1", "EO_2D_TYPE", false, true, new HardwareSetInfo[0], null, null);
            var updated = false;
            // No stored metadata: the lookup yields a null stream.
            var metadata = Fake<IMetadataService>.Create((m, a) => Task.FromResult<Stream>(null));
            var devices = Fake<IQualityCheckDeviceService>.Create((m, a) => { updated = true; return null; });

            Assert.False(await new DeviceMigration(metadata, devices).Start(device, Logger()));
            Assert.False(updated);
        }

        [Fact]
        public async Task StoredQualityCheckInfo_IsReadAndGivesItsStandard()
        {
            var stored = new EoQualityCheckInfo
            {
                QualityCheckType = new QualityCheckType(QualityCheckType.MainTypeEnum.ConstancyTest, HARDWARE_SET_TYPE.CEPH)
                    { CheckType = QualityCheckType.CheckTypeEnum.Evvovik, Interval = Interval.Monthly },
                Report = new byte[] { 1, 2, 3 },
                DataResult = new byte[] { 9 }
            };
            var metadata = Fake<IMetadataService>.Create((m, a) =>
            {
                Assert.Equal(EoQualityCheckInfo.METADATA_KEY, a[2]);
                return Task.FromResult<Stream>(Xml(stored));
            });

            var info = await new QualityCheckDataFetcher(metadata).GetStoredQualityCheckInfo(Guid.NewGuid(), Logger());

            Assert.Equal(new byte[] { 1, 2, 3 }, info.Report);
            // DataResult is stored but comes back null; only the report is taken over.
            Assert.Null(info.DataResult);
            Assert.Equal(new Guid("D0B441E3-C656-4C71-9DCA-E6A89188C51D"), info.GetDevManQualityCheckStandard().Guid);
        }

        [Fact]
        public async Task StoredQualityCheckInfo_EmptyMetadata_IsNotFound()
        {
            // An empty stream counts as not found.
            var metadata = Fake<IMetadataService>.Create((m, a) => Task.FromResult<Stream>(new MemoryStream()));

            await Assert.ThrowsAsync<FileNotFoundException>(() =>
                new QualityCheckDataFetcher(metadata).GetStoredQualityCheckInfo(Guid.NewGuid(), Logger()));
        }

        [Fact]
        public void HardwareSetName_SplitsAtLastUnderscore_UnknownTypeThrows()
        {
            // Split at the last underscore: the part before it selects the type, and the part
            // after it is the UID.
            var parser = new HardwareSetUidParser("THREEDEE_12_A");
            Assert.Equal((HardwareSetType.DVT, "A"), (parser.GetHwSetType(), parser.GetUid()));

            // Construction succeeds; only the type lookup throws for an unknown prefix.
            Assert.Throws<ArgumentOutOfRangeException>(() => new HardwareSetUidParser("IO_1").GetHwSetType());
        }

        private static ReportDataResultTwoDAcceptanceTest TwoDAcceptance(ReportDeviceType pan)
        {
            var result = new ReportDataResultTwoDAcceptanceTest
            {
                XRayDeviceTypePan = pan,
                XRayDeviceTypeCeph = ReportDeviceType.NONE,
                KvMaSParameterDetectable = TestResult.Passed,
                FocalSpotNominalValueIs05 = TestResult.Failed,
                LighLocalizerOk = TestResult.Undefined,
                MeasurementProcessMobileB = true,
                DoseInstrumentOfMeasurementRepro = "Dosimeter 7"
            };
            result.Measurements.ExposureMAPan = 2.5;
            return result;
        }

        [Fact]
        public void StoredReportData_MapsToDinTwoDAcceptanceModel()
        {
            // Serialized through the base ReportDataResult type, and the derived type survives the
            // round trip.
            var blob = XmlHelper<ReportDataResult>.GenericSerializeToBlob(TwoDAcceptance(ReportDeviceType.ORTHOPHOS_SL_2D));

            var model = ((ReportDataResultTwoDAcceptanceTest)XmlHelper<ReportDataResult>.DeserializeFromBlob(blob)).ToReportDataModel();

            Assert.True(model.IsPanReport);
            Assert.False(model.IsCephReport);
            Assert.Equal("Orthophos SL 2D", model.DeviceTypeName);
            // Passed, Failed and Undefined map to true, false and null.
            Assert.Equal(new bool?[] { true, false, null }, new[] { model.ParametersIdentifiable, model.FocalSpotOkay, model.LightLocalizerOkay });
            // Mobile measurement B is set, so method A is false.
            Assert.False(model.IsDosageMeasurementMethodA);
            // There is no ceph device, so its measurement device is empty.
            Assert.Equal(("Dosimeter 7", ""), (model.MeasurementDevicePan, model.MeasurementDeviceCeph));
            // 2.5 comes back as 2, so the mapping does not round half up.
            Assert.Equal(2, model.MilliAmperePan);
        }

        [Fact]
        public void ReportData_WithoutDeviceType_IsRejected()
        {
            // Neither a pan nor a ceph device type is set.
            Assert.Throws<ArgumentOutOfRangeException>(() => TwoDAcceptance(ReportDeviceType.NONE).ToReportDataModel());
        }

        [Fact]
        public async Task StandardCreationGuard_SecondCallerWaitsForFirstCreation()
        {
            var guard = new QualityCheckStandardCreationGuard(new NullLogger<QualityCheckStandardCreationGuard>());
            var standard = new QualityCheckStandard(Guid.NewGuid(), "DIN", false);

            // The first caller gets a disposable hold on the standard.
            var first = await guard.Check(standard);
            var second = guard.Check(standard);
            await Task.Delay(50);
            // A second caller for the same standard waits until that hold is disposed; after 50 ms
            // it has still not completed.
            Assert.False(second.IsCompleted);

            first.Dispose();
            await second;
        }
    }
}
