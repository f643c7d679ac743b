/*
 * Covers the road's map collection and the table maps in it. Maps are keyed by start point and
 * type, looked up by range or area, retyped and moved. Table maps are resized, copied, and read
 * back from XML and MAT files. TableMapWithD gives each table check a height map over the shared S
 * values with zero entries, so only D varies. Event wiring and the friction map's table mode are
 * checked through PropertyChanged and type descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Shared S values for every map from TableMapWithD; the export check indexes with
        /// S.Length, so changing this moves those offsets.
        /// </summary>
        private static readonly double[] S = { 0, 5 };

        private static HeightMap TableMapWithD(params double[] D)
        {
            var map = new HeightMap();
            Assert.True(map.UpdateMapContent(S, D, new double[S.Length, D.Length]));
            return map;
        }

        [Fact]
        public void MapsAreKeptFoundAndEdited()
        {
            var road = new Road();
            var friction = new FrictionMap();
            // Two maps at the same point (10, 0) are both accepted because the key also names the
            // map type.
            Assert.True(road.Maps.Insert(new MapPoint(10, 0, typeof(FrictionMap)), friction));
            Assert.True(road.Maps.Insert(new MapPoint(10, 0, typeof(TireMap)), new TireMap()));
            Assert.True(road.Maps.Insert(new MapPoint(40, 1, typeof(HeightSineMap)), new HeightSineMap()));
            Assert.True(road.Maps.Insert(new MapPoint(60, 0, typeof(TrapezoidHeightMap)), new TrapezoidHeightMap()));
            Assert.True(road.Maps.Insert(new MapPoint(80, 0, typeof(HeightMap)), new HeightMap()));
            // The search filters by type: only the friction map comes back, although the tire map
            // starts at the same point.
            Assert.Equal(new BaseMap[] { friction }, road.Maps.GetMapsOfCertainTypeInRange<FrictionMap>(new Point(100, 0)));
            // The s range 10 to 12 holds the friction and tire maps at 10; all other maps start at
            // 40 or later.
            Assert.Equal(2, road.Maps.FindMapsInArea<BaseMap>(new Point(10, 12)).Length);

            // After ChangeType the entry is found under a key naming the new type and holds a
            // TrapezoidHeightMap.
            road.Maps.ChangeType(new MapPoint(40, 1, typeof(HeightSineMap)), MapTypes.TrapezoidHeightMap);
            Assert.IsType<TrapezoidHeightMap>(road.Maps[new MapPoint(40, 1, typeof(TrapezoidHeightMap))]);
            // ChangeKey also moves the map's own start point, so X reads 90.
            Assert.True(road.Maps.ChangeKey(new MapPoint(80, 0, typeof(HeightMap)), new MapPoint(90, 0, typeof(HeightMap))));
            Assert.Equal(90, road.Maps[new MapPoint(90, 0, typeof(HeightMap))].StartPoint.X);

            TableMap requested = null;
            // The map is switched to table mode first; the descriptor check below shows the Table
            // property exists only then. Setting it raises this handler with that map.
            road.Maps.EditTableMapRequestHandler += Map => requested = Map;
            friction.FrictionMapTableType = FrictionMapType.Table;
            friction.Table = true;
            Assert.Same(friction, requested);
            friction.AddSColumn(1);
            friction.AddDRow(1);
            friction[1, 1] = 0.3;
            // The value set at [1, 1] after the inserts survives removing index 2 on each axis,
            // and both counts end at 2.
            friction.RemoveSColumn(2);
            friction.RemoveDRow(2);
            Assert.Equal(new[] { 2, 2 }, new[] { friction.VectorS.Column, friction.VectorD.Row });
            Assert.Equal(0.3, friction[1, 1]);
            Assert.True(friction.IsValidEnumValue("TextureType", typeof(TextureType), TextureType.Puddle));
            Assert.False(friction.IsValidEnumValue("TextureType", typeof(TextureType), TextureType.Chuckhole));
            Assert.True(new HeightMap().IsValidEnumValue("TableEntryInterpolation", typeof(InterpolationTypes), InterpolationTypes.Smooth));
        }

        [Fact]
        public void MapMovedOntoAMapOfItsTypeShowsWhereItLands()
        {
            var road = new Road();
            road.Maps.Insert(new MapPoint(10, 0, typeof(TireMap)), new TireMap { Length = 6 });
            var moved = new TireMap { Length = 4 };
            road.Maps.Insert(new MapPoint(25, 0, typeof(TireMap)), moved);

            // Worked example: the map at 10 has length 6 and ends at 16, so the moved map is
            // placed at 16.5 and is stored under that key.
            moved.StartPoint = new Point(10, 0);

            Assert.Same(moved, road.Maps[new MapPoint(16.5, 0, typeof(TireMap))]);
            Assert.Equal(16.5, moved.StartPoint.X);
            Assert.Equal(16.5, moved.StartPointForXGrid.X);
            Assert.Equal(0, moved.StartPointForXGrid.Y);
        }

        /// <summary>
        /// Counts PropertyChanged events raised by editing the existing start point in place rather
        /// than replacing it.
        /// </summary>
        private static int StartPointEditEvents(BaseMap Map)
        {
            int events = 0;
            Map.PropertyChanged += (s, e) => events++;
            Map.StartPoint.X = 30;
            return events;
        }

        [Fact]
        public void LoadedMapHandlesAStartPointEditOnce()
        {
            var serializer = new DataContractSerializer(typeof(BaseMap));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new TireMap());
            stream.Position = 0;
            // A map read back through DataContractSerializer must raise exactly as many events for
            // the same edit as a newly built one.
            Assert.Equal(StartPointEditEvents(new TireMap()), StartPointEditEvents((BaseMap)serializer.ReadObject(stream)));
        }

        [Fact]
        public void MapsInAreaOverlapTheRange()
        {
            var road = new Road();
            var atStart = new HeightSineMap();
            var aside = new HeightSineMap();
            road.Maps.Insert(new MapPoint(0, -1, typeof(HeightSineMap)), atStart);
            road.Maps.Insert(new MapPoint(20, 50, typeof(HeightSineMap)), aside);

            // The points are used as ranges, s first, then d. The map at s 0 overlaps s 2 to 2.
            // The map at d 50 is missed for d -1 to 1 but found for d 50.5 to 60, so it reaches
            // past its start in d.
            Assert.Equal(new BaseMap[] { atStart }, road.Maps.FindMapsInArea<BaseMap>(new Point(2, 2)));
            Assert.Empty(road.Maps.FindMapsInArea<BaseMap>(new Point(19, 30), new Point(-1, 1)));
            Assert.Equal(new BaseMap[] { aside }, road.Maps.FindMapsInArea<BaseMap>(new Point(19, 30), new Point(50.5, 60)));
        }

        [Fact]
        public void TableMapEdgesAndExportFollowD()
        {
            var map = TableMapWithD(-1, 0, 3);
            map.StartPoint = new Point(10, 2);
            // With D = -1, 0, 3 and start Y 2, the right edge is 2 + (-1) = 1 at both ends and the
            // left edge is 2 + 3 = 5.
            Assert.Equal(1, map.StartPointRight.Y);
            Assert.Equal(1, map.EndPointRight.Y);
            Assert.Equal(5, map.StartPointLeft.Y);

            double[] mat = map.WriteMAT();
            for (int i = 0; i < 3; i++)
            {
                // In the exported vector the D entries start at 5 + S.Length. Each one added to
                // entry 2 gives the start Y plus that D value.
                Assert.Equal(2 + map.VectorD[i], mat[2] + mat[5 + S.Length + i]);
            }
        }

        [Fact]
        public void TableEditingKeepsValuesAndLimits()
        {
            var map = TableMapWithD(-1, 1, 2);
            // AddDRow(0) puts a new value below -1 in front and shifts the old values up one
            // place.
            map.AddDRow(0);
            Assert.True(map.VectorD[0] < -1);
            Assert.Equal(new[] { -1.0, 1, 2 }, map.DoubleVectorD.Skip(1));
            Assert.Equal(0, new VectorS(1)[0]);
            var removed = TableMapWithD(-1, 0, 3);
            // Worked example: argument 3 removes the middle value 0 from -1, 0, 3.
            removed.RemoveDRow(3);
            Assert.Equal(new[] { -1.0, 3 }, removed.DoubleVectorD);

            var copy = new FrictionMap();
            copy.CopyFrom(TableMapWithD(-1, 0, 3));
            Assert.Equal(new[] { -1.0, 0, 3 }, copy.DoubleVectorD);

            // A friction value of 1.7 reads back as 1, so friction entries are limited.
            Assert.True(copy.UpdateMapContent(S, new[] { -1.0, 1 }, new[,] { { 1.7, 0.5 }, { 0.5, 0.5 } }));
            Assert.Equal(1, copy[0, 0]);
        }

        [Fact]
        public void TableXmlReadLeavesTheReaderAfterTheTable()
        {
            var table = new Table(2, 3);
            table[1, 2] = 4;
            // The reader must end on the element named after, even when a second ReadXml runs from
            // where the first stopped.
            XmlReader reader = TestSupport.WrappedXml(table.WriteXml);
            var read = new Table();
            read.ReadXml(reader);
            new Table().ReadXml(reader);
            Assert.Equal(4, read[1, 2]);
            Assert.Equal("after", reader.LocalName);
        }

        [Fact]
        public void TableMapMatImportKeepsStartSign()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                var map = new HeightMap { StartPoint = new Point(12, -2) };
                string file = Path.Combine(dir, "map.mat");
                // A negative start Y must come back negative after export and import.
                Assert.True(map.ExportMATFile(file));
                TableMap imported = TableMap.ImportMATFile(file);
                Assert.Equal(12, imported.StartPoint.X);
                Assert.Equal(-2, imported.StartPoint.Y);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FrictionMapCopiesTypeShowsItsButtonAndNamesLength()
        {
            var table = new FrictionMap();
            table.FrictionMapTableType = FrictionMapType.Table;
            var copy = new FrictionMap();
            copy.CopyFrom(table);
            Assert.Equal(FrictionMapType.Table, copy.FrictionMapTableType);

            var constant = new FrictionMap();
            // The Table property is offered only in table mode: it is absent on the new friction
            // map and present on the one switched to Table.
            Assert.Null(TypeDescriptor.GetProperties(constant).Find("Table", false));
            Assert.NotNull(TypeDescriptor.GetProperties(table).Find("Table", false));

            var names = new List<string>();
            constant.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            constant.Length = 8;
            Assert.Contains("Length", names);
        }

        [Fact]
        public void HeightSineMapCopyKeepsProfileCount()
        {
            // Distance and ProfileLength are set before ProfileCount, and the copy must carry the
            // count of 20.
            var source = new HeightSineMap { Distance = 0.05, ProfileLength = 0.2 };
            source.ProfileCount = 20;
            var copy = new HeightSineMap();
            copy.CopyFrom(source);
            Assert.Equal(20, copy.ProfileCount);
        }
    }
}
