/*
 * Two checks pin calibration types and navigation enum names: shading and dark current are
 * sensor-bound while geometry is device-bound, and enum names match their strings. A third check
 * confirms that an ActiveObject subclass hands each item queued after Start to HandleObject.
 */
using System.Collections.Concurrent;
using Evvovik.Acquisition.Common.Defines;
using Xunit;

namespace Acquisition.Tests
{
    public class DefinesTests
    {
        [Fact]
        public void CalibrationType_ShadingAndDarkCurrentAreSensorBound_GeometryIsDeviceBound()
        {
            Assert.Equal(XMLInfo.CalibrationType.EDependency.SENSOR,
                new XMLInfo.CalibrationType(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1).Dependency);
            Assert.Equal(XMLInfo.CalibrationType.EDependency.SENSOR,
                new XMLInfo.CalibrationType(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.DARKCURRENT).Dependency);
            Assert.Equal(XMLInfo.CalibrationType.EDependency.DEVICE,
                new XMLInfo.CalibrationType(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.GEOMETRY_5x5_FRONT).Dependency);
        }

        [Fact]
        public void AdjustCalibNode_EndoBlemishAndPanFixWidth_KeepTheirNames()
        {
            Assert.Equal("AdjustCalib_3DBlemish_Endo", Evvovik.Acquisition.Common.Defines.Navigation.ADJUST_CALIB_NODE.AdjustCalib_3DBlemish_Endo.ToString());
            Assert.Equal("AdjustCalib_PanDiaphragmFixWidthAdjust", Evvovik.Acquisition.Common.Defines.Navigation.ADJUST_CALIB_NODE.AdjustCalib_PanDiaphragmFixWidthAdjust.ToString());
        }

        /// <summary>
        /// Add is protected, so Put exposes it. HandleObject stores each item in a blocking
        /// collection so the test thread can wait for it.
        /// </summary>
        private class Collector : ActiveObject
        {
            public readonly BlockingCollection<object> Handled = new BlockingCollection<object>();

            public void Put(object workItem) => Add(workItem);

            protected override void HandleObject(object workItem) => Handled.Add(workItem);
        }

        [Fact]
        public void ActiveObject_Start_HandlesQueuedItems()
        {
            var collector = new Collector();
            collector.Start();
            collector.Put("item");

            // TryTake waits up to 5000 ms for HandleObject to run, so the test fails instead of
            // hanging when queued items are never handled.
            Assert.True(collector.Handled.TryTake(out var handled, 5000));
            Assert.Equal("item", handled);
            collector.Stop();
        }
    }
}
