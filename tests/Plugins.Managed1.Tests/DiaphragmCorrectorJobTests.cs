using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed1.Tests
{
    public class DiaphragmCorrectorJobTests
    {
        [Fact]
        public void DiaphragmCorrectorMasksOutsideTheRadiatedAreaAndFadesItsBorder()
        {
            // Jaws in um, magnified 500/150 onto the sensor (0.1 mm pixels): lower/upper 1/3 mm -> rows 10..30 of the area,
            // right/left 1/5 mm -> columns 10..50; 0.2 mm safety border -> 8..32 and 8..52.
            var begin = new RecordingBeginV2();
            begin.Diaphragm.CollLowerPos = 300;
            begin.Diaphragm.CollUpperPos = 900;
            begin.Diaphragm.CollRightPos = 300;
            begin.Diaphragm.CollLeftPos = 1500;
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
                { "TrackDataBlob", new DPConvertibleBlob<byte[]>(TrackBlob.Write(50, 12 /* TRACK_CASSETTE_FLUROSCOPIC */, i => 0f)) },
            };
            var parameters = XElement.Parse("<Params><DecayLength>3</DecayLength><PaddingMode>PaddingModeHann</PaddingMode>" +
                "<SafetyBorderLeftInMM>0.2</SafetyBorderLeftInMM><SafetyBorderRightInMM>0.2</SafetyBorderRightInMM>" +
                "<SafetyBorderTopInMM>0.2</SafetyBorderTopInMM><SafetyBorderBottomInMM>0.2</SafetyBorderBottomInMM></Params>");
            using var chain = new PluginChain(meta,
                ("dia", "Evvovik.DataProcessing.Plugins.DiaphragmCorrector.DiaphragmCorrector", parameters),
                ("sink", "EchoDataSink", null));

            const int width = 40, height = 60;
            var input = new ProjectionImage<float>(width, height);
            for (int i = 0; i < input.Data.Length; i++)
                input.Data[i] = 100f;
            var image = Assert.IsAssignableFrom<IImage<float>>(chain.Run(input).Single().DataObject);
            Assert.Empty(chain.Errors);

            // Area axes swapped (its rows become columns) and widened by the decay length 3: columns 5..35, rows 5..55
            // (55 < height - 1). Hann profile of length 3 = {0, 0.25, 0.75} for the 3 outermost pixels of each side.
            float[] profile = { 0f, 0.25f, 0.75f };
            // d is the distance from the area edge: the edge pixel gets 0, then 0.25 and 0.75, and
            // full weight from d = 3 on.
            Func<int, float> fade = d => d < 3 ? profile[d] : 1f;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // The four fades multiply, so corner pixels are attenuated along both axes.
                    float expected = x < 5 || x > 35 || y < 5 || y > 55
                        ? 0f
                        : 100f * fade(y - 5) * fade(55 - y) * fade(x - 5) * fade(35 - x);
                    Assert.True(Math.Abs(expected - image.Data[y * width + x]) < 1e-3f, $"pixel ({x},{y}): expected {expected}, got {image.Data[y * width + x]}");
                }
            // Centre pixel (20, 30) lies beyond the fade on every side and keeps 100.
            Assert.Equal(100f, image.Data[30 * width + 20]);
            // Width 35 - 5 + 1 = 31 and height 55 - 5 + 1 = 51.
            Assert.Equal((5, 5, 31, 51), (image.Roi.X, image.Roi.Y, image.Roi.Width, image.Roi.Height));
        }
    }
}
