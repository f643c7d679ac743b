/*
 * Edits roads and checks what follows from each change. It covers sections, heights and maps
 * adjusting when segments are inserted, lengthened or removed under profile rules, and
 * reference-line sampling. It also covers the below-ground height check, cloning and copying, the
 * start parameter's link to items at s 0, and closing a road. StraightRoad builds most roads, and
 * TestSupport.WithProfile supplies the rule settings for the edits that read them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class RoadEditTests
    {
        /// <summary>
        /// The road's existing first segment takes the first length, so at least one length is
        /// required; the rest are appended as straights.
        /// </summary>
        private static Road StraightRoad(params double[] Lengths)
        {
            var road = new Road();
            road.Segments[0].Length = Lengths[0];
            foreach (double length in Lengths.Skip(1))
            {
                road.Segments.Append(new Straight { Length = length });
            }
            return road;
        }

        [Fact]
        public void SectionsFollowReferenceLineChangesByTheProfileRules()
        {
            TestSupport.WithProfile("[Rules]\nHeight=1\nSurface=0\n", () =>
            {
                var road = StraightRoad(100);
                road.Heights.Insert(60, new Height { H = 3 });
                road.Maps.Insert(new MapPoint(60, 0, typeof(FrictionMap)), new FrictionMap());

                // Under this profile, a 30 m straight at the front leaves the height at s 60 and
                // shifts the friction map from 60 to 90. The lane section grows to 130.
                road.Segments.Insert(0, new Straight { Length = 30 });

                Assert.Equal(3, road.Heights[60.0].H);
                Assert.NotNull(road.Maps[new MapPoint(90, 0, typeof(FrictionMap))]);
                Assert.Equal(130, road.LaneSections[0].Length, 6);
            });
        }

        [Theory]
        [InlineData(DialogResult.Yes, 120)]
        [InlineData(DialogResult.No, 100)]
        public void AskRuleNamesTheSectionHoldingTheChangePoint(DialogResult Answer, double Length)
        {
            // A WinForms timer ticks on the UI thread while a modal box pumps messages, so its
            // Tick can answer each question box.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Copied to an array first because setting DialogResult closes a form and so
                // changes OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                {
                    box.DialogResult = Answer;
                }
            };
            var road = new Road();
            string text = null;
            TestSupport.WithProfile("[Rules]\nLaneSection=2\nScenerySection=2\n", () =>
            {
                timer.Start();
                try
                {
                    // Lengthening the segment from 100 to 120 asks whether to adapt the lane and
                    // environment sections.
                    text = TestSupport.CaptureTrace(() => road.Segments[0].Length = 120);
                }
                finally
                {
                    timer.Stop();
                }
            });

            Assert.Contains("Adapt the Lane section?\nMoved:\nName: Lane section 1   |   S: 0m   |   Length: 100m", text);
            Assert.Contains("Adapt the Environment section?\nMoved:\nName: Environment section 1   |   S: 0m   |   Length: 100m", text);
            // With Yes, lane section 0 grows to 120 and section 1 sits at 120 with length 0. With
            // No, section 0 stays 100 and section 1 covers 100 to 120. The environment section
            // follows the same answer.
            Assert.Equal(Length, road.LaneSections[0].Length, 6);
            Assert.Equal(Length, road.LaneSections[1].S, 6);
            Assert.Equal(120 - Length, road.LaneSections[1].Length, 6);
            Assert.Equal(Length, road.EnvironmentSections[0].Length, 6);
        }

        [Fact]
        public void ShrinkingKeepsSectionsThatEndBehindTheRemovedRange()
        {
            // Segments 30, 30, 40 and 30 make 130 m; a covers 0 to 80 and b covers 80 to 130.
            var road = StraightRoad(30, 30, 40, 30);
            LaneSection a = road.LaneSections[0];
            a.Length = 80;
            var b = new LaneSection { Length = 50 };
            road.LaneSections.Append(b);
            road.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);

            // Removing the first 30 m shrinks a to 50 and moves b to 50 with its 50 m kept. The
            // environment section drops to 100, and both lane sections stay the same objects.
            road.Segments.Remove(0);

            Assert.Same(a, road.LaneSections[0]);
            Assert.Equal(50, a.Length, 6);
            Assert.Same(b, road.LaneSections[1]);
            Assert.Equal(50, b.S, 6);
            Assert.Equal(50, b.Length, 6);
            Assert.IsType<ESLinear>(road.EnvironmentSections[0]);
            Assert.Equal(100, road.EnvironmentSections[0].Length, 6);

            // Index 1 is now the 40 m segment from 30 to 70, so a keeps 0 to 30 and b keeps 70 to
            // 100, 30 m each.
            road.Segments.Remove(1);

            Assert.Equal(30, a.Length, 6);
            Assert.Same(b, road.LaneSections[1]);
            Assert.Equal(30, b.Length, 6);
        }

        [Fact]
        public void RemovingASegmentMovesHeightsWithoutFailureMessage()
        {
            var road = StraightRoad(30, 100);
            road.Heights.Insert(30, new Height { H = 5 });
            road.Heights.Insert(80, new Height { H = 7 });
            // Removing the first 30 m moves the heights at 30 and 80 to 0 and 50.
            string messages = TestSupport.CaptureTrace(() => road.Segments.Remove(0));

            Assert.DoesNotContain("The item at 30 could not be moved", messages);
            Assert.Equal(5, road.Heights[0.0].H);
            Assert.Equal(7, road.Heights[50.0].H);
        }

        [Fact]
        public void ReferenceLinePointsInRangeLieOnTheLine()
        {
            var road = StraightRoad(100);

            // A 100 m straight from the default start lies on the X axis, so the points run from X
            // 10 to 60 with Y 0.
            SplineVector[] points = road.ReferencelineCoordinatesInRange(10, 60);

            Assert.Equal(10, points.First().X, 6);
            Assert.Equal(60, points.Last().X, 6);
            Assert.All(points, p => Assert.Equal(0, p.Y, 6));
        }

        [Fact]
        public void ReferenceLinePointsAreInterpolatedAndUnique()
        {
            var road = StraightRoad(50, 50, 50);
            // Starting at (100, 0) with heading 90° makes the road run along Y at X 100.
            road.StartParameter = new SplineVector(100, 0, 90);

            SplineVector[] points = road.ReferencelineCoordinatesInRange(10, 140);

            // The range ends 10 and 140 come with interior points at 25, 50, 75, 100 and 125; the
            // joins at 50 and 100 each appear once.
            Assert.Equal(new[] { 10.0, 25, 50, 75, 100, 125, 140 }, points.Select(p => Math.Round(p.Y, 6)));
            Assert.All(points, p => Assert.Equal(100, p.X, 6));
            Assert.All(points, p => Assert.Equal(90, p.Tangent, 6));
        }

        [Fact]
        public void HeightCheckFindsTheStretchBelowGround()
        {
            var road = StraightRoad(100);
            road.Heights.Insert(50, new Height { H = -3 });
            road.Heights.Insert(100, new Height { H = 0 });

            // With -3 at 50 and 0 at 100, a single stretch is found from 1 to 100, with its lowest
            // value -3 at 50.
            HeightCheckResult result = road.CheckRoadHeight(1);

            HeightArea area = Assert.Single(result.NegativeHeightAreas);
            Assert.Equal(1, area.Start);
            Assert.Equal(100, area.End);
            Assert.Equal(50, area.MinimumHeightS);
            Assert.Equal(-3, area.MinimumHeightValue, 6);
        }

        [Fact]
        public void HeightCheckTakesTheNearestMapRowAndEndsLastStretchAtRoadEnd()
        {
            var road = StraightRoad(100);
            var map = new HeightMap();
            // The map at s 50, d -1 holds -5 in its first S row and 0 elsewhere, which makes s 50
            // the lowest point at -5.
            map.UpdateMapContent(new[] { 0.0, 5, 10 }, new[] { 0.0, 2 }, new[,] { { -5.0, -5 }, { 0, 0 }, { 0, 0 } });
            road.Maps.Insert(new MapPoint(50, -1, typeof(HeightMap)), map);
            road.Heights.Insert(80, new Height { H = 0 });
            road.Heights.Insert(100, new Height { H = -2 });

            // Heights of 0 at 80 and -2 at 100 make a second stretch from 81 that ends at the road
            // end, 100.
            HeightArea[] areas = road.CheckRoadHeight(1).NegativeHeightAreas;

            Assert.Equal(2, areas.Length);
            Assert.Equal(50, areas[0].Start);
            Assert.Equal(50, areas[0].MinimumHeightS);
            Assert.Equal(-5, areas[0].MinimumHeightValue, 6);
            Assert.Equal(81, areas[1].Start);
            Assert.Equal(100, areas[1].End);
        }

        [Fact]
        public void CloneEqualsTheSourceWithoutSharing()
        {
            var road = StraightRoad(100);
            road.Heights.Insert(60, new Height { H = 3 });
            road.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);

            // The clone holds its own items: equal values, different height objects, the same
            // section type and the same length.
            var clone = (Road)road.Clone();

            Assert.Equal(3, clone.Heights[60.0].H);
            Assert.NotSame(road.Heights[60.0], clone.Heights[60.0]);
            Assert.IsType<ESLinear>(clone.EnvironmentSections[0]);
            Assert.Equal(road.Length, clone.Length);
        }

        [Fact]
        public void CopyFromCopiesSurfaceClosedFlagAndMaps()
        {
            var source = StraightRoad(50, 50);
            source.Maps.Insert(new MapPoint(60, 0, typeof(FrictionMap)), new FrictionMap());
            source.SurfaceCondition = new CustomSurface { Friction = 0.3 };
            source.RoadClosed = true;
            var copy = new Road();

            // CopyFrom brings over the segments (100 m in all), the closed flag, the maps, and a
            // separate CustomSurface with friction 0.3.
            copy.CopyFrom(source);

            Assert.Equal(100, copy.Length, 6);
            Assert.True(copy.RoadClosed);
            Assert.NotNull(copy.Maps[new MapPoint(60, 0, typeof(FrictionMap))]);
            Assert.IsType<CustomSurface>(copy.SurfaceCondition);
            Assert.NotSame(source.SurfaceCondition, copy.SurfaceCondition);
            Assert.Equal(0.3, copy.SurfaceCondition.Friction);
        }

        [Fact]
        public void StartParameterWrapsTheCurrentItemsAtZero()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mat");
            var source = new Road();
            source.Heights[0.0].H = 2;
            source.Heights.Insert(50, new Height { H = 1 });
            source.Heights.ExportMATFile(file);
            var road = new Road();
            try
            {
                // The import replaces the height items, and the start parameter must then read the
                // imported 2 at s 0.
                road.Heights.ImportMATFile(file);
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(2, road.RoadStartParameter.Z);
            // Writing Z goes to the current item at s 0, not to the one the road started with.
            road.RoadStartParameter.Z = 4;
            Assert.Equal(4, road.Heights[0.0].H);
        }

        [Fact]
        public void CloseRoadFlagsMeetingEndsOrAppendsClosingSpline()
        {
            var loop = new Road();
            // A full 360° circle of radius 50 already ends at its own start.
            loop.Segments.ReplaceItem(0, new Circular { Radius = 50, Angle = 360 });
            var open = new Road();

            // Both calls succeed. The loop is only flagged closed and keeps one segment, while the
            // open road gets a spline whose end lies within 0.1 of its start.
            Assert.True(loop.CloseRoad());
            Assert.True(open.CloseRoad());

            Assert.True(loop.RoadClosed);
            Assert.Equal(1, loop.Segments.Count);
            Assert.True(open.RoadClosed);
            Assert.IsType<Spline>(open.Segments.LastItem);
            SplineVector end = open.Segments.LastItem.AbsoluteXYCoordinates.Last();
            Assert.True(end.DistanceTo(open.Segments[0].AbsoluteXYCoordinates[0]) < 0.1);
        }
    }
}
