/*
 * Exercises lane sections: inserting lanes under key rules and a lane limit, summing widths under
 * the two line interpretations, copying sections and lanes with their line settings, and the event
 * a lane raises. Every section is built through SectionWithLanes, so the key order given there
 * must itself be accepted.
 */
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class LaneTests
    {
        /// <summary>
        /// Inserts lanes in the given key order and fails at the first refused key, so callers list
        /// keys in an order the section accepts, such as 1, -1, -2.
        /// </summary>
        private static LaneSection SectionWithLanes(params int[] Keys)
        {
            var section = new LaneSection();
            foreach (int key in Keys)
            {
                Assert.True(section.Lanes.Insert(key, new Lane()));
            }
            return section;
        }

        [Fact]
        public void LanesGiveWidthsPerInterpretationAndKeepTheLimit()
        {
            var section = SectionWithLanes(1, -1, -2);
            // Key 3 is refused while key 2 is absent. Once 2 is added the section holds four
            // lanes, and -3 is refused with the limit message.
            Assert.False(section.Lanes.Insert(3, new Lane()));
            Assert.True(section.Lanes.Insert(2, new Lane()));
            section.Lanes[2].OuterLineType = LineTypes.DoubleSolid;

            string log = TestSupport.CaptureTrace(() => Assert.False(section.Lanes.Insert(-3, new Lane())));
            Assert.Contains("maximum number of lanes", log);

            // ISO width adds every drawn line: both center-lane lines plus each lane's outer line,
            // including the double solid line on lane 2.
            double lines = section.CenterLane.LeftLine.WidthOfLine + section.CenterLane.RightLine.WidthOfLine;
            for (int key = -2; key <= 2; key++)
            {
                lines += key == 0 ? 0 : section.Lanes[key].OuterLine.WidthOfLine;
            }
            double width = section.Width(LineInterpretationTypes.torneTec);
            // Four lanes at the default 3.5 m give center width + 14 + two borders.
            Assert.Equal(section.CenterLane.Width + 4 * 3.5 + 2 * section.BorderWidth, width, 9);
            Assert.Equal(width + lines, section.Width(LineInterpretationTypes.ISO), 9);
            // Worked example: left width up to lane 2 is half the center lane plus lanes 1 and 2,
            // that is center/2 + 2 × 3.5.
            Assert.Equal(section.CenterLane.Width / 2 + 7, section.LeftWidth(2, LineInterpretationTypes.torneTec), 9);
        }

        [Fact]
        public void LaneSectionCopyKeepsLanesAndLineTypes()
        {
            var source = SectionWithLanes(-1, 1, -2);
            source.Lanes[-2].Width = 5;
            source.CenterLane.LeftLineType = LineTypes.DoubleSolid;
            var copy = new LaneSection();
            copy.CopyFrom(source);
            Assert.Equal(source.Width(LineInterpretationTypes.torneTec), copy.Width(LineInterpretationTypes.torneTec), 9);
            Assert.Equal(LineTypes.DoubleSolid, copy.CenterLane.LeftLineType);

            source.Lanes[-2].OuterLineType = LineTypes.SolidDash;
            // Setting OuterLineType replaces OuterLine with an object of the matching class, which
            // is why the cast holds.
            var solidDash = (ComplexSolidLineProperty)source.Lanes[-2].OuterLine;
            solidDash.LengthOfSecondLine = 6;
            solidDash.LineDistanceRatioOfSecondLine = LineDistanceRatio.Half;
            var lane = copy.Lanes[1];
            lane.CopyFrom(source.Lanes[-2]);
            var copied = Assert.IsType<ComplexSolidLineProperty>(lane.OuterLine);
            Assert.Equal(6, copied.LengthOfSecondLine);
            Assert.Equal(LineDistanceRatio.Half, copied.LineDistanceRatioOfSecondLine);

            // switching DoubleDash to SolidDash keeps the second line's dashes
            lane = copy.Lanes[-1];
            lane.OuterLineType = LineTypes.DoubleDash;
            ((ComplexBrokenLineProperty)lane.OuterLine).Length = 6;
            ((ComplexBrokenLineProperty)lane.OuterLine).LineDistanceRatio = LineDistanceRatio.Half;
            lane.OuterLineType = LineTypes.SolidDash;
            Assert.Equal(6, ((ComplexSolidLineProperty)lane.OuterLine).LengthOfSecondLine);
            Assert.Equal(LineDistanceRatio.Half, ((ComplexSolidLineProperty)lane.OuterLine).LineDistanceRatioOfSecondLine);
        }

        [Fact]
        public void OuterLineChangeIsSentByTheLane()
        {
            var lane = new Lane();
            object sender = null;
            lane.ObjectChanged += (s, e) => sender = s;
            lane.OuterLine = new BrokenLineProperty();
            Assert.Same(lane, sender);
        }
    }
}
