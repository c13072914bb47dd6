/*
 * Checks the Newtonsoft wire contract of the latest API types: ViewboxTemplateInfo's property
 * names, their order, the round trip and the required members. It also checks the default of a
 * FilterParameter and the text of a combined AvailableTypes value.
 */
using Evvovik.Api.AppServices.Latest.Types.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Api.Tests
{
    public class LatestTypesTests
    {
        [Fact]
        public void ViewboxTemplateInfo_RoundTripsThroughNewtonsoftWithItsWireNames()
        {
            var viewbox = new ViewboxTemplateInfo
            {
                Width = 0.25, Height = 0.5, Left = 0.1, Top = 0.2, OrderPosition = 3,
                DesiredMediaDescriptor = new DescriptorInfo { LogicalName = "XRay2D_Intraoral", ClassicTakeType = "XI" },
                AnatomicRegions = new[] { "18", "17" },
                SensorOrientation = IntraoralSensorOrientation.Rad90
            };

            var json = JObject.Parse(JsonConvert.SerializeObject(viewbox));
            // Names are camel-cased and must come out in exactly this order, so renaming or
            // reordering a property changes the expected output.
            Assert.Equal(new[] { "width", "height", "left", "top", "orderPosition", "desiredMediaDescriptor", "anatomicRegions", "sensorOrientation" },
                         System.Linq.Enumerable.Select(json.Properties(), p => p.Name));

            var back = json.ToObject<ViewboxTemplateInfo>();
            Assert.Equal(3, back.OrderPosition);
            Assert.Equal("XI", back.DesiredMediaDescriptor.ClassicTakeType);
            Assert.Equal(new[] { "18", "17" }, back.AnatomicRegions);
            Assert.Equal(IntraoralSensorOrientation.Rad90, back.SensorOrientation);

            // every wire member is required
            json.Remove("orderPosition");
            // Without one member, deserialisation throws instead of filling in a default.
            Assert.Throws<JsonSerializationException>(() => json.ToObject<ViewboxTemplateInfo>());
        }

        [Fact]
        public void FilterParameter_ValueLeftOut_TakesTheDefault()
        {
            // The third constructor argument is the default, and Value returns it when no value is
            // given.
            Assert.Equal(5, new FilterParameter<int>("level", "Level", 5).Value);
        }

        [Fact]
        public void AvailableTypes_PatientAndMediaBase_AreNotOrder()
        {
            var types = Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation.AvailableTypes.Patient | Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation.AvailableTypes.MediaBase;
            // Enum ToString lists both names only when no single named member has the combined
            // value, so this also shows the pair equals no other member such as Order.
            Assert.Equal("Patient, MediaBase", types.ToString());
        }
    }
}
