/*
 * Tests the road's user signal list: its fixed size, numbering from 1, marking the road as
 * modified, default signals kept apart per road, and XML reading. SaveAndLoad round-trips a road
 * through a file in a temporary folder that is deleted again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using torneTec.ModelDesk.RoadGenerator.Data;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class UserSignalTests
    {
        private static Road SaveAndLoad(Road Road)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                Assert.True(Road.SerializeRoad(Road, Path.Combine(folder, "road.rd"), false));
                return Road.DeSerializeRoad(Path.Combine(folder, "road.rd"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UserSignalsAreCappedRenumberedAndMarkTheRoadModified()
        {
            var road = new Road("Signals");
            int count = road.UserSignals.Count;
            road.UserSignals[2].Value = 5;
            Assert.True(road.IsModified);

            // Removing one signal, inserting one and adding one would leave one signal more than
            // at the start. The list stays at its original count, the signals are renumbered 1 to
            // count, and the inserted signal stays at index 2.
            road.UserSignals.RemoveAt(0);
            road.UserSignals.Insert(2, new UserSignal { Alias = "inserted" });
            road.UserSignals.Add(new UserSignal());

            Assert.Equal(count, road.UserSignals.Count);
            Assert.Equal(Enumerable.Range(1, count), road.UserSignals.Select(s => s.Index));
            Assert.Equal("inserted", road.UserSignals[2].Alias);
        }

        [Fact]
        public void EachRoadGetsItsOwnDefaultSignalsInTheMissingSlots()
        {
            UserSignal[] defaults = DefaultValue.Instance.Roads.UserSignals;
            var first = new Road();
            var second = new Road();
            first.UserSignals[1].Value = 7;
            Assert.NotEqual(7, second.UserSignals[1].Value);
            Assert.NotEqual(7, defaults[1].Value);

            // After the list is cut down to three signals, loading fills slots 3 and up with the
            // default aliases. The DoesNotContain check requires that none of the loaded signals
            // is one of the shared default objects.
            while (first.UserSignals.Count > 3)
            {
                first.UserSignals.RemoveAt(3);
            }
            Road loaded = SaveAndLoad(first);

            Assert.Equal(7, loaded.UserSignals[1].Value);
            Assert.Equal(defaults.Select(s => s.Alias).Skip(3), loaded.UserSignals.Skip(3).Select(s => s.Alias));
            Assert.DoesNotContain(loaded.UserSignals, s => defaults.Contains(s));
        }

        [Fact]
        public void ReadingASignalListLeavesTheReaderAfterIt()
        {
            // Two ReadXml calls on the same reader must leave it on the element named "after", so
            // reading must not move past the element that follows the list.
            XmlReader reader = TestSupport.WrappedXml(new Road().UserSignals.WriteXml);
            new UserSignalList().ReadXml(reader);
            new UserSignalList().ReadXml(reader);
            Assert.Equal("after", reader.LocalName);
        }

        [Fact]
        public void LoadedAndReplacedSignalsMarkTheRoadModified()
        {
            Road loaded = SaveAndLoad(new Road());
            var road = new Road("Replaced");
            UserSignal old = road.UserSignals[1];
            var replacement = new UserSignal();

            // Once replaced, the old signal no longer marks the road as modified, and the new one
            // does. A loaded road starts unmodified, and its signals are already wired to it.
            road.UserSignals[1] = replacement;
            old.Value = 5;
            Assert.False(road.IsModified);
            replacement.Value = 3;
            Assert.True(road.IsModified);

            Assert.False(loaded.IsModified);
            loaded.UserSignals[0].Value = 9;
            Assert.True(loaded.IsModified);
        }
    }
}
