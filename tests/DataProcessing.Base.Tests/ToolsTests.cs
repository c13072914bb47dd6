using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.TaskQueue;
using Evvovik.DataProcessing.Tools.Translation;
using Xunit;

namespace DataProcessing.Base.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void TaskQueueRunsJobsOnAllWorkersAndReportsFailingJob()
        {
            Exception reported = null;
            bool finished = false;
            // Each job blocks until all three have started. The test passes only if the three
            // workers really run at the same time.
            var allWorkersBusy = new CountdownEvent(3);
            using (var queue = new TaskQueue(ex => reported = ex, 3, null))
            {
                queue.SetFinishAction(() => finished = true);
                for (int i = 0; i < 3; i++)
                {
                    queue.Add(() =>
                    {
                        allWorkersBusy.Signal();
                        Assert.True(allWorkersBusy.Wait(5000));
                    });
                }
                // The failing job is reported through the callback and is still counted in
                // JobsProcessed, which gives 4.
                queue.Add(() => throw new ArgumentException("bad job"));
                queue.CompleteAdding();
                queue.WaitForFinish(5000);

                Assert.True(queue.IsFinished);
                Assert.Equal(4, queue.JobsProcessed);
            }
            // Both flags are checked after Dispose, once all workers have stopped.
            Assert.IsType<ArgumentException>(reported);
            Assert.True(finished);
        }

        [Fact]
        public void TranslatorGivesTextForKey()
        {
            var translator = new Translator(CultureInfo.GetCultureInfo("en-US"));

            Assert.Equal("A prerequisite for the data processing is missing.", translator.GENERAL_MISSINGPREREQ);
            // With en-US formatting, 15.5 prints with a decimal point.
            Assert.Equal("Not enough memory available: 15.5 GB needed but only 8 GB available.",
                translator.DPMANAGER_OOM_2PARAMSFormatted(15.5, 8));
        }

        [Fact]
        public void DeviceCalibrationFileRoundTripsAndRejectsWrongChecksum()
        {
            var info = new XMLInfo(CALIB_MAIN_TYPE.CALIB_3D, CALIB_SUB_TYPE.SHADING_B1x1, VendorDeviceID.AJAT_XS150, "SN42");
            var bytes = new DeviceCalibrationFile(info, new byte[] { 1, 2, 3, 4 }).ConvertToByteArray();

            var read = DeviceCalibrationFile.ConvertFromByteArray(bytes);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, read.CalibData);
            Assert.Equal("CALIB_3D_SHADING_B1x1", read.GetMetadataKey());

            // Inverting every bit of the last byte must make the read fail with
            // FileFormatException.
            bytes[bytes.Length - 1] ^= 0xFF;
            Assert.Throws<FileFormatException>(() => DeviceCalibrationFile.ConvertFromByteArray(bytes));
        }

        [Fact]
        public async Task MetaDataStorageWaitsForValueSetLater()
        {
            var storage = new DPMetaDataStorage();
            // The key is lower-case but is set as "XRayImageCount", so the lookup ignores case.
            var waiting = storage.GetMetaDataAsync<int>("xrayimagecount", CancellationToken.None, 10);
            // The short delay shows the wait does not finish before the value is set.
            await Task.Delay(50);
            Assert.False(waiting.IsCompleted);

            storage.SetMetaData("XRayImageCount", 12);
            Assert.Equal(12, await waiting.WaitAsync(TimeSpan.FromSeconds(5)));

            using (var cts = new CancellationTokenSource(50))
            {
                // The key is never set, so only the 50 ms cancellation can end this wait.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => storage.GetMetaDataAsync<int>("missing", cts.Token, 10));
            }
        }
    }
}
