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
    }
}
