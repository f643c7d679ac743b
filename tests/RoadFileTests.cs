/*
 * Tests that a road saves to and loads from a road file without losing content. Each test saves
 * through Road.SerializeRoad into its own temporary folder, then reads the file back with
 * Road.DeSerializeRoad or checks the files written next to it. A save leaves a MAT-file with the
 * same base name beside the road file. A reference line file is written only when the profile
 * option is set. Failures are checked through the boolean result and through the text that
 * TestSupport.CaptureTrace collects.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a fresh GUID-named folder, and
    /// Dispose deletes it recursively along with every file the test wrote.
    /// </summary>
    public class RoadFileTests : IDisposable
    {
        /// <summary>
        /// Profile text that TestSupport.WithProfile applies; with it set, a save also writes the
        /// reference line file with the ".ref" extension.
        /// </summary>
        private const string ReferenceLineOption = "[Options]\nGenerateReferenceLine=1\n";

        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public RoadFileTests() { Directory.CreateDirectory(m_Dir); }

        public void Dispose() { Directory.Delete(m_Dir, true); }

        /// <summary>
        /// Flattens a road into one comparable string: segment types and lengths, each node
        /// handler's keys and values, the lane count per section, map and object positions, the
        /// user signal values and the closed flag. Two roads with equal strings match on everything
        /// the round trip must keep.
        /// </summary>
        private static string Describe(Road R)
        {
            return string.Join(";", R.Segments.GetAllItems().Select(x => x.Type + " " + x.Length))
                + "|" + string.Join(";", R.Heights.GetAllItems().Select(x => x.S + " " + x.H))
                + "|" + string.Join(";", R.LateralSlopes.GetAllItems().Select(x => x.S + " " + x.Angle))
                + "|" + string.Join(";", R.LaneSections.GetAllItems().Select(x => x.S + " " + x.Lanes.Count))
                + "|" + string.Join(";", R.EnvironmentSections.GetAllItems().Select(x => x.S + " " + x.Type))
                + "|" + string.Join(";", R.Maps.GetAllItems().Select(x => x.Type + " " + x.StartPoint.X + " " + x.StartPoint.Y))
                + "|" + string.Join(";", R.Objects.GetAllItems().Select(x => x.GetType().Name + " " + x.Position.X + " " + x.Position.Y))
                + "|" + string.Join(";", R.UserSignals.Select(x => x.Value)) + "|" + R.RoadClosed;
        }

        [Fact]
        public void RoadRoundTripsThroughRoadFileWithMatFileBeside()
        {
            var road = new Road("Saved");
            road.Segments.Append(new Circular { Radius = 50, Angle = 90 });
            road.Heights.Insert(30, new Height { H = 2 });
            road.LateralSlopes.Insert(20, new LateralSlope { Angle = 3 });
            road.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);
            road.LaneSections[0].Lanes.Insert(1, new Lane());
            road.Maps.Insert(new MapPoint(60, 1, typeof(FrictionMap)), new FrictionMap());
            road.Objects.Insert(new Point(10, 8), new ObjectsTree());
            string file = Path.Combine(m_Dir, "saved.rd");

            // With false as the last argument, the first save creates the file and the second save
            // to the same path returns false because the file now exists.
            Assert.True(Road.SerializeRoad(road, file, false));
            Assert.False(Road.SerializeRoad(road, file, false));
            Assert.True(File.Exists(Path.Combine(m_Dir, "saved.mat")));
            // No reference line file appears because the profile option is not set in this test.
            Assert.False(File.Exists(Path.Combine(m_Dir, "saved.ref")));
            Assert.True(Road.IsRoadValid(file));
            Road read = Road.DeSerializeRoad(file);
            Assert.Equal("Saved", read.Name);
            Assert.Equal(road.Length, read.Length, 9);
            Assert.Equal(Describe(road), Describe(read));
        }

        [Fact]
        public void FailedSaveKeepsThePreviousRoadFile()
        {
            string file = Path.Combine(m_Dir, "kept.rd");
            var road = new Road("Kept");
            Assert.True(Road.SerializeRoad(road, file, false));
            // A form feed character is not allowed in XML 1.0, so this save fails even though
            // overwriting is allowed; the earlier file must survive with its old name.
            road.Description = "page\fbreak";
            Assert.False(Road.SerializeRoad(road, file, true));
            Assert.Equal("Kept", Road.DeSerializeRoad(file).Name);
        }

        [Fact]
        public void RoadSavesUnderTheLongestFileName()
        {
            // 252 characters plus ".rd" give a 255-character file name, and the MAT-file written
            // beside it ("saved" becomes ".mat") has the same length.
            string file = Path.Combine(m_Dir, new string('a', 252) + ".rd");
            Assert.True(Road.SerializeRoad(new Road("Long"), file, false));
            Assert.Equal("Long", Road.DeSerializeRoad(file).Name);
        }

        [Fact]
        public void LoadedLaneSectionForwardsEachChangeOnce()
        {
            var road = new Road("Lanes");
            road.LaneSections[0].Lanes.Insert(1, new Lane());
            string file = Path.Combine(m_Dir, "lanes.rd");
            Assert.True(Road.SerializeRoad(road, file, false));
            LaneSection section = Road.DeSerializeRoad(file).LaneSections[0];
            int changes = 0;
            section.PropertyChanged += (s, e) => changes++;

            // Three separate property edits, one on the center lane width and two on line widths,
            // must raise exactly three PropertyChanged events on the loaded section, with none
            // lost and none doubled.
            section.CenterLane.Width = 5;
            ((SimpleLineProperty)section.CenterLane.LeftLine).Width = 0.3;
            ((SimpleLineProperty)section.Lanes[1].OuterLine).Width = 0.3;
            Assert.Equal(3, changes);
        }

        [Fact]
        public void BadRoadFileGivesNullAndMessage()
        {
            string file = Path.Combine(m_Dir, "bad.rd");
            // The content is well-formed XML but not a road, so loading returns null and
            // IsRoadValid returns false. A missing file also gives null.
            File.WriteAllText(file, "<Road>no road</Road>");
            string messages = TestSupport.CaptureTrace(() =>
            {
                Assert.Null(Road.DeSerializeRoad(file));
                Assert.False(Road.IsRoadValid(file));
                Assert.Null(Road.DeSerializeRoad(Path.Combine(m_Dir, "missing.rd")));
            });
            Assert.Contains("The file '" + file + "' is not a valid XML file", messages);
        }

        [Fact]
        public void ProfileOptionWritesReferenceLineFile()
        {
            TestSupport.WithProfile(ReferenceLineOption,
                () => Assert.True(Road.SerializeRoad(new Road("Ref"), Path.Combine(m_Dir, "ref.rd"), false)));
            Assert.Contains("<", File.ReadAllText(Path.Combine(m_Dir, "ref.ref")));
        }

        [Fact]
        public void ExportsBesideTheRoadFileThatCannotBeWrittenAreReported()
        {
            // Folders that already use the ".ref" and ".mat" paths stop both side files from being
            // written. The main save still returns true, and each failure appears only as a trace
            // message.
            Directory.CreateDirectory(Path.Combine(m_Dir, "x.ref"));
            Directory.CreateDirectory(Path.Combine(m_Dir, "x.mat"));
            string messages = null;
            TestSupport.WithProfile(ReferenceLineOption, () => messages = TestSupport.CaptureTrace(
                () => Assert.True(Road.SerializeRoad(new Road(), Path.Combine(m_Dir, "x.rd"), true))));
            Assert.Contains("The reference line file could not be written.", messages);
            Assert.Contains("The road vector MAT-file could not be written.", messages);
        }
    }
}
