/*
 * Tests the generic item handlers through SegmentHandler and Road's section and object handlers.
 * The tests cover selection events, keys that follow list positions after insert and remove, where
 * the XML reader stops after a handler, refusal of a null replacement, and CopyFrom, which copies
 * types, names, order and the end section.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    // Job 18 (clipboard) has no test: every clipboard call goes through WPF, which Mono lacks.
    public class ItemHandlerTests
    {
        /// <summary>
        /// Keys follow append order, so names ("A", "B", "C") lie at keys 0, 1 and 2.
        /// </summary>
        private static SegmentHandler Straights(params string[] names)
        {
            var handler = new SegmentHandler();
            foreach (string name in names)
                handler.Append(new Straight { Name = name });
            return handler;
        }

        /// <summary>
        /// Returns names in GetAllItems order, which the assertions below use as key order.
        /// </summary>
        private static string[] Names<V>(ItemHandler<int, V> handler) where V : AppendableItem
        {
            return handler.GetAllItems().Select(i => i.Name).ToArray();
        }

        [Fact]
        public void SelectionAndItsEvents()
        {
            var handler = Straights("A", "B", "C");
            int events = 0;
            handler.SelectedItemsChangedEvent += (s, e) => events++;

            handler.Select(1);
            Assert.Equal(new[] { "B" }, handler.SelectedItems.Select(i => i.Name));
            handler.SelectAll();
            handler.Deselect(0);
            Assert.Equal(new[] { "B", "C" }, handler.SelectedItems.Select(i => i.Name));
            handler.DeselectAll();
            Assert.Empty(handler.SelectedItems);
            // Select, SelectAll, Deselect and DeselectAll each raise the event once, giving 4.
            Assert.Equal(4, events);
        }

        [Fact]
        public void KeysFollowPositionsAfterInsertAndRemove()
        {
            var handler = Straights("A", "B", "C", "D");
            // Inserting at 1 shifts B, C and D to keys 2, 3 and 4, so handler[4] is D, and
            // removing it leaves A, X, B, C.
            handler.Insert(1, new Straight { Name = "X" });
            handler.RemoveItems(new List<Segment> { handler[4] });
            Assert.Equal(new[] { "A", "X", "B", "C" }, Names(handler));

            // Removing key 1 drops X and moves B back to key 1. Removing handler[1] then takes B,
            // which leaves A and C.
            handler.Remove(1);
            handler.RemoveItems(new List<Segment> { handler[1] });
            Assert.Equal(new[] { "A", "C" }, Names(handler));
        }

        [Fact]
        public void HandlerXmlReadLeavesTheReaderAfterTheHandler()
        {
            XmlReader reader = TestSupport.WrappedXml(Straights("A", "B").WriteXml);
            var read = new SegmentHandler();
            read.ReadXml(reader);
            // The first read must stop on the following element named "after". A second read from
            // there must leave the reader in place.
            new SegmentHandler().ReadXml(reader);
            Assert.Equal(new[] { "A", "B" }, Names(read));
            Assert.Equal("after", reader.LocalName);
        }

        [Fact]
        public void ReplacingWithARefusedItemKeepsTheItems()
        {
            var sections = new Road().EnvironmentSections;
            EnvironmentSection first = sections[0];
            // A null replacement is refused both for the default two sections and after B is
            // appended. The first item stays, and the count is 2 plus 1.
            Assert.Null(sections.ReplaceItem(0, null));
            sections.Append(new ESNone { Name = "B", Length = 20 });
            Assert.Null(sections.ReplaceItem(0, null));
            Assert.Same(first, sections[0]);
            Assert.Equal(3, sections.Count);
        }

        [Fact]
        public void CopyFromReplacesOtherTypesAndRemovesSurplusItems()
        {
            var target = new ReplaceableItemHandler<Point, Objects>();
            target.Insert(new Point(10, 2), new ObjectsTree());
            target.Insert(new Point(20, 2), new ObjectsTree());
            var source = new ReplaceableItemHandler<Point, Objects>();
            source.Insert(new Point(10, 2), new ObjectsWall());

            // The target's two trees give way to one copy of the source wall, and the extra key
            // (20, 2) is dropped.
            target.CopyFrom(source);

            Assert.IsType<ObjectsWall>(Assert.Single(target.GetAllItems()));
            Assert.NotSame(source.GetAllItems()[0], target.GetAllItems()[0]);
        }

        [Fact]
        public void AppendableCopyFromGivesSourceOrderTypesAndEndSection()
        {
            var target = new Road();
            var circle = new Road();
            circle.Segments.ChangeType(0, SegmentTypes.Circular);
            // A single-segment target takes the source's Circular type instead of keeping its own
            // segment.
            target.Segments.CopyFrom(circle.Segments);
            Assert.IsType<Circular>(target.Segments[0]);

            var source = new Road();
            source.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);
            source.EnvironmentSections[0].Length = 40;
            source.EnvironmentSections.Append(new ESNone { Name = "B", Length = 20 });
            source.EnvironmentSections.Append(new ESNone { Name = "C", Length = 20 });
            var sections = target.EnvironmentSections;
            // The Bridge copies as ESLinear, then B and C, then a fresh ESNone end section. Only
            // the end section is inactive.
            sections.CopyFrom(source.EnvironmentSections);
            Assert.Equal(Names(source.EnvironmentSections), Names(sections));
            Assert.Equal(new[] { typeof(ESLinear), typeof(ESNone), typeof(ESNone), typeof(ESNone) }, sections.GetAllItems().Select(i => i.GetType()));
            Assert.Equal(new[] { true, true, true, false }, sections.GetAllItems().Select(i => i.IsActive));

            // Copying a default road's two sections shrinks the four to two, again with only the
            // end section inactive.
            sections.CopyFrom(new Road().EnvironmentSections);
            Assert.Equal(new[] { true, false }, sections.GetAllItems().Select(i => i.IsActive));
        }
    }
}
