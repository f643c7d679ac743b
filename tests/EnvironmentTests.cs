/*
 * Checks on one new road that changing an environment section's type keeps its Margin. It also
 * checks that the end section refuses a type change and keeps the EndSection flag. Finally, it
 * checks that setting an object's Position moves that object to its new key in road.Objects.
 */
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class EnvironmentTests
    {
        [Fact]
        public void SectionsChangeTypeAndObjectsMoveByPosition()
        {
            var road = new Road();
            road.EnvironmentSections[0].Margin = 1.5;
            road.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);
            var bridge = Assert.IsType<ESLinear>(road.EnvironmentSections[0]);
            bridge.Height = 7;
            Assert.Equal(1.5, bridge.Margin);
            // A new road has two sections, so index 1 is the end section, and ChangeType returns
            // null for it.
            Assert.Null(road.EnvironmentSections.ChangeType(1, EnvironmentSectionTypes.Bridge));
            Assert.Equal(AdditionalFlags.EndSection, road.EnvironmentSections[road.EnvironmentSections.Count - 1].InternalFlags);

            Objects[] objects = { new ObjectsGuardRail(), new ObjectsWall(), new ObjectsTree(), new ObjectsRoadSign(), new ObjectsTrafficLight() };
            for (int i = 0; i < objects.Length; i++)
            {
                Assert.True(road.Objects.Insert(new Point(10 * i, 2), objects[i]));
            }
            // The tree inserted at (20, 2) is now found only at (25, -3), and the count stays at
            // 5.
            objects[2].Position = new Point(25, -3);
            Assert.Same(objects[2], road.Objects[new Point(25, -3)]);
            Assert.Null(road.Objects[new Point(20, 2)]);
            Assert.Equal(5, road.Objects.Count);
        }
    }
}
