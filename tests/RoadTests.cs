/*
 * Tests the state of a newly built road and the localized texts that its properties show in a
 * property grid through TypeDescriptor.
 */
using System.ComponentModel;
using System.Linq;
using torneTec.ModelDesk.RoadGenerator.Data;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using Xunit;

// Messages go to the process-wide Trace listeners and indentation, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoadGeneratorData.Tests
{
    public class RoadTests
    {
        [Fact]
        public void NewRoadHasItsDefaults()
        {
            var road = new Road("Test road");

            Assert.Equal("Test road", road.Name);
            Assert.Equal(1, road.Segments.Count);
            Assert.Equal(road.Segments[0].Length, road.Length);
            // The height and lateral slope handlers each start with a node at key 0.0.
            Assert.NotNull(road.Heights[0.0]);
            Assert.NotNull(road.LateralSlopes[0.0]);
            Assert.Equal(2, road.LaneSections.Count);
            Assert.Equal(2, road.EnvironmentSections.Count);
            Assert.True(road.UserSignals.Count > 0);
            Assert.IsType<Asphalt>(road.SurfaceCondition);
        }

        [Fact]
        public void RoadPropertiesCarryLocalizedTexts()
        {
            // TypeDescriptor reads the display attributes, so these checks cover the texts a
            // property grid would show. The final check makes sure the resource key itself does
            // not appear as the name.
            var properties = TypeDescriptor.GetProperties(new Road()).Cast<PropertyDescriptor>().ToList();
            var name = properties.Single(p => p.Name == "Name");

            Assert.Equal(Resources.RoadName, name.DisplayName);
            Assert.Equal(Resources.RoadNameDescription, name.Description);
            Assert.Equal(Resources.RoadCategory, name.Category);
            Assert.NotEqual("RoadName", name.DisplayName);
        }
    }
}
