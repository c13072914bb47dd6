using System.Collections.Generic;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.ExceptionHandling;
using Evvovik.Phobos.Common.Results;
using Evvovik.Phobos.Common.Serialization;
using Evvovik.Phobos.Common.StatusCodes;
using Xunit;

namespace Tools.Tests
{
    public class PhobosCommonTests
    {
        [Fact]
        public void PhobosConvert_RoundTripsEvvovik3DEvalResult()
        {
            var mtfRoi = new RoiBaseClass(1.5, 2.5, 10, 12);
            var result = new Evvovik3DEvalResult(
                new ParamBaseClass(1.0, 10, 10, 0.95), new ParamBaseClass(0.5, 10, 10, 0.4),
                new List<double> { 1.0, 0.5 }, new List<double> { 0.0, 1.2 }, new byte[] { 1, 2 }, mtfRoi,
                new ParamBaseClass(), new ParamBaseClass(100, 5, 5, 104), new ParamBaseClass(20, 10, 10, 30),
                mtfRoi, mtfRoi, mtfRoi, mtfRoi, 7, 0.1, 0.2, 0.3);

            var back = PhobosConvert.Deserialize<Evvovik3DEvalResult>(PhobosConvert.Serialize(result));

            Assert.True(back.Mtf10QualityParam.Passed);
            Assert.False(back.Mtf50QualityParam.Passed);
            Assert.Equal(104, back.ContrastQualityParam.Value);
            Assert.False(back.SnrQualityParam.Passed);
            Assert.Equal(new List<double> { 1.0, 0.5 }, back.Mtf);
            Assert.Equal(new List<double> { 0.0, 1.2 }, back.Frequency);
            Assert.True(mtfRoi.Equals(back.SnrRoi));
            Assert.Null(back.TifImageBytes);
            Assert.Equal(7, back.CheckProjImageNo);
            Assert.Equal(0.3, back.SlicePosZ);
        }

        [Fact]
        public void PhobosConvert_KeepsTheReferenceDigitsOfAPrecisionAboveThree()
        {
            var back = PhobosConvert.Deserialize<ParamBaseClass>(PhobosConvert.Serialize(new ParamBaseClass(1.23456, 10, 10, null, 5)));

            Assert.Equal(1.23456, back.Reference);
        }

        [Fact]
        public void StatusCode_CategoryByteDecidesSuccess()
        {
            StatusCode code = StatusCode.Technical.RoiDetectionException;

            Assert.True(code.IsOfCategory(Category.TechnicalException));
            Assert.False(code.IsOfCategory(Category.BusinessException));
            Assert.NotEqual(StatusCode.Business.UnknownException, StatusCode.Technical.UnknownException);
            Assert.Equal(code, (StatusCode)code.Value);
            StatusCode.Success.ThrowIfNotSuccess();
            Assert.Same(code, Assert.Throws<StatusCodeException>(() => code.ThrowIfNotSuccess()).Code);
        }
    }
}
