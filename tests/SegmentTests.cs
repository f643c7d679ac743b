/*
 * Tests that the reference line stays chained after segment edits, and that a clothoid keeps its
 * finite radius while it is marked infinite.
 */
using System.Linq;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class SegmentTests
    {
        [Fact]
        public void ReferenceLineChainsSegments()
        {
            var road = new Road();
            // The mix of append, insert, type change, length change and removal is meant to
            // exercise every path that re-chains the segments. Afterwards each segment must start
            // at the previous segment's end in S and in X and Y.
            road.Segments.Append(new Circular { Radius = 50, Length = 40 });
            road.Segments.Insert(1, new Straight { Length = 30 });
            road.Segments.ChangeType(2, SegmentTypes.Clothoid);
            road.Segments[0].Length = 20;
            road.Segments.Remove(1);
            road.Segments.Append(new Straight { Length = 10 });

            Segment[] segments = road.Segments.GetAllItems();
            Assert.Equal(segments.Sum(s => s.Length), road.Length, 6);
            for (int i = 1; i < segments.Length; i++)
            {
                Assert.Equal(segments[i - 1].S + segments[i - 1].Length, segments[i].S, 6);
                Assert.Equal(segments[i - 1].LastAbsoluteCoordinate.X, segments[i].FirstAbsoluteCoordinate.X, 6);
                Assert.Equal(segments[i - 1].LastAbsoluteCoordinate.Y, segments[i].FirstAbsoluteCoordinate.Y, 6);
            }
        }

        [Fact]
        public void ClothoidKeepsItsRadiusWhenInfinite()
        {
            var source = new Clothoid { Radius = 200 };
            // A radius of 200 is set before IsInfinite. Both Clone and CopyFrom must carry that
            // 200 through, so that clearing IsInfinite brings it back.
            source.IsInfinite = true;

            var clone = (Clothoid)source.Clone();
            var copy = new Clothoid();
            copy.CopyFrom(source);
            clone.IsInfinite = false;
            copy.IsInfinite = false;

            Assert.Equal(200, clone.Radius, 6);
            Assert.Equal(200, copy.Radius, 6);
        }
    }
}
