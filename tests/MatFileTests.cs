/*
 * Round-trips road data through MAT files read and written with the CSMatIO types: the whole road
 * as one numeric vector, height lists, and table maps. It also checks that malformed files are
 * refused with their resource messages. Each instance gets a fresh temporary folder from the
 * constructor, and Dispose removes it with its contents.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.ModelDesk.RoadGenerator.Data;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class MatFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each one gets its own folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public MatFileTests() { Directory.CreateDirectory(m_Dir); }

        public void Dispose() { Directory.Delete(m_Dir, true); }

        [Fact]
        public void RoadVectorReadsBackWithItsLayout()
        {
            var road = new Road("Vector");
            road.Heights.Insert(40, new Height { H = 3 });
            // The extension is appended, so the file read back is road.mat.
            road.WriteMATFile(Path.Combine(m_Dir, "road"));

            var array = (MLDouble)new MatFileReader(Path.Combine(m_Dir, "road.mat")).Data.Single();
            // The array is a single column; each row's one value is flattened into a plain vector.
            double[] v = array.GetArray().Select(Row => Row.Single()).ToArray();
            // h is where the height block starts: 24 fixed entries, then one per user signal, then
            // the segment data. ls comes 13 entries later, and es follows the lane-section marker
            // and that section's data.
            int h = 24 + road.UserSignals.Count + road.Segments.WriteMATFile().Length, ls = h + 13;
            int es = ls + 1 + road.LaneSections[0].WriteMAT(road.LineInterpretation).Length;
            // The array is named Road followed by the road's own name.
            Assert.Equal("RoadVector", array.Name);
            Assert.Equal(new double[] { 6, 3, 9 + road.UserSignals.Count, 1, 3, 2 }, v.Take(6));
            // heights at 0, 40 and the road end, then two lateral slopes
            Assert.Equal(new double[] { 22222, 0, 0, 40, road.Length, 0, 3, 3, 33333 }, v.Skip(h).Take(9));
            Assert.Equal(44444, v[ls]);
            Assert.Equal(new[] { 66666.0, 0 }.Concat(road.EnvironmentSections[0].WriteMAT()).Concat(new[] { 99999.0 }), v.Skip(es));
            // Entry 13 equals the sum of the floored absolute values of all other entries.
            Assert.Equal(v.Where((x, i) => i != 13).Sum(x => Math.Floor(Math.Abs(x))), v[13]);
        }

        [Fact]
        public void HeightsRoundTripThroughMatFile()
        {
            var road = new Road();
            road.Heights.HeightInterpolation = InterpolationTypes.Smooth;
            road.Heights.Insert(40, new Height { H = 3, TransitionLength = 5 });
            // Export appends .mat to the given name as well, hence the import path.
            Assert.True(road.Heights.ExportMATFile(Path.Combine(m_Dir, "heights")));

            var other = new Road();
            Assert.True(other.Heights.ImportMATFile(Path.Combine(m_Dir, "heights.mat")));
            Assert.Equal(InterpolationTypes.Smooth, other.Heights.HeightInterpolation);
            // Items are compared by S, H and transition length, in order.
            Assert.Equal(road.Heights.GetAllItems().Select(x => new { x.S, x.H, x.TransitionLength }), other.Heights.GetAllItems().Select(x => new { x.S, x.H, x.TransitionLength }));
        }

        [Fact]
        public void BadHeightFilesAreRefusedWithMessage()
        {
            string messages = TestSupport.CaptureTrace(() =>
            {
                var road = new Road();
                // Three bad files in turn: S not starting at 0, a repeated S of 10, and three S
                // values for only two values.
                Assert.False(Import(road, new double[] { 5, 10 }, new double[] { 1, 2 }));
                Assert.False(Import(road, new double[] { 0, 10, 10 }, new double[] { 1, 2, 3 }));
                Assert.False(Import(road, new double[] { 0, 10, 20 }, new double[] { 1, 2 }));
                // After all three refusals the road still holds only its item at 0, so a failed
                // import leaves the heights unchanged.
                Assert.Equal(new[] { 0.0 }, road.Heights.GetAllItems().Select(x => x.S));
            });
            Assert.Contains(Resources.ImportValueItemsMissingS0, messages);
            Assert.Contains(Resources.ImportValueItemsDuplicateS, messages);
            Assert.Contains(Resources.ImportValueItemsDifferentStartAndValueLength, messages);
        }

        private bool Import(Road Road, double[] S, double[] V)
        {
            // Builds a 1×1 structure named height with row vectors s and v and a type of 0,
            // written as bad.mat; each call overwrites the previous file.
            var height = new MLStructure("height", new[] { 1, 1 });
            height["s", 0] = new MLDouble("", new[] { S });
            height["v", 0] = new MLDouble("", new[] { V });
            height["type", 0] = new MLDouble("", new[] { new[] { 0.0 } });
            string file = Path.Combine(m_Dir, "bad.mat");
            new MatFileWriter(file, new MLArray[] { height }, false);
            return Road.Heights.ImportMATFile(file);
        }

        [Fact]
        public void TableMapFileLargerThanATableIsRefused()
        {
            // Worked example: S has 101 entries, one more than the 100 in the expected message,
            // and v has two rows for the two D values. The import returns null and traces the size
            // message.
            double[] s = Enumerable.Range(0, 101).Select(i => (double)i).ToArray();
            var map = new MLStructure("map", new[] { 1, 1 });
            map["type", 0] = new MLDouble("", new[] { new[] { 2.0 } });
            map["s", 0] = new MLDouble("", new[] { s });
            map["d", 0] = new MLDouble("", new[] { new[] { -1.0, 1 } });
            map["v", 0] = new MLDouble("", new[] { s, s });
            string file = Path.Combine(m_Dir, "large.mat");
            new MatFileWriter(file, new MLArray[] { map }, false);
            Assert.Contains(string.Format(Resources.ImportTableMapSize, 2, 100), TestSupport.CaptureTrace(() => Assert.Null(TableMap.ImportMATFile(file))));
        }

        [Fact]
        public void TableMapRoundTripsThroughMatFile()
        {
            var map = new HeightMap(3, 3) { StartPoint = new Point(12, 2) };
            Assert.True(map.UpdateMapContent(new double[] { 0, 5, 10 }, new double[] { -1, 0, 3 }, new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } }));
            Assert.True(map.ExportMATFile(Path.Combine(m_Dir, "map")));

            TableMap read = TableMap.ImportMATFile(Path.Combine(m_Dir, "map.mat"));
            // The concrete map class is restored from the file, not just the base type.
            Assert.IsType<HeightMap>(read);
            Assert.Equal(map.DoubleVectorS, read.DoubleVectorS);
            Assert.Equal(map.DoubleVectorD, read.DoubleVectorD);
            Assert.Equal(map.DoubleMap, read.DoubleMap);
            Assert.Equal(new[] { 12.0, 2.0 }, new[] { read.StartPoint.X, read.StartPoint.Y });
        }
    }
}
