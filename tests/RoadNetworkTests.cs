/*
 * Tests that road networks save and load in both formats: as one XML file, or as a network file
 * with each road in its own ".rd" file in a named subfolder. Each test works in a GUID-named
 * temporary path and deletes it in a finally block. The tests cover refusing to overwrite, a road
 * file that cannot be written, a folder path used as the target, and a corrupt road file within
 * the network.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class RoadNetworkTests
    {
        [Fact]
        public void NetworkInOneFileRoundTripsAndRefusesOverwrite()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rdn");
            var network = new RoadNetwork(new Road("First"));
            network.CreateNewRoad(new SplineVector(10, 20, 90)).Name = "Second";
            try
            {
                // As with single roads, false as the last argument makes the second save to the
                // existing file return false.
                Assert.True(RoadNetwork.SerializeRoadNetworkInOneXMLFile(network, file, false));
                Assert.False(RoadNetwork.SerializeRoadNetworkInOneXMLFile(network, file, false));
                RoadNetwork loaded = RoadNetwork.DeSerializeRoadNetworkFromOneXMLFile(file);

                Assert.Equal(2, loaded.Roads.Count);
                Assert.Equal(20, loaded["Second"].StartParameter.Y);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NetworkSaveWritesRoadFilesAndReportsAFailedRoad()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "net.rdn");
            var network = new RoadNetwork(new Road("First"));
            try
            {
                Assert.True(RoadNetwork.SerializeRoadNetwork(network, file, "Roads", false));
                Assert.True(File.Exists(Path.Combine(folder, "Roads", "First.rd")));
                Assert.Equal("First", RoadNetwork.DeSerializeRoadNetwork(file)[0].Name);

                // A folder named "Second.rd" sits where the new road's file must go. The network
                // save then returns false even though overwriting is allowed.
                Directory.CreateDirectory(Path.Combine(folder, "Roads", "Second.rd"));
                network.AddRoad(new Road("Second"));
                Assert.False(RoadNetwork.SerializeRoadNetwork(network, file, "Roads", true));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NetworkSavesToAFolderPathReportTheIOError()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var network = new RoadNetwork(new Road("First"));
            string messages;
            try
            {
                messages = TestSupport.CaptureTrace(() =>
                {
                    // The target is a folder, not a file, so both save formats fail. Each must
                    // trace the read-or-write message exactly once.
                    Assert.False(RoadNetwork.SerializeRoadNetworkInOneXMLFile(network, folder, true));
                    Assert.False(RoadNetwork.SerializeRoadNetwork(network, folder, "roads", true));
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            // Lines are compared whole after splitting on '\n', so each message must stand on its
            // own line with no extra indentation; the count is 2, one for each save format.
            Assert.Equal(2, messages.Split('\n').Count(line => line == "The file '" + folder + "' could not be read or written."));
        }

        [Fact]
        public void NetworkWithAnUnreadableRoadFileRaisesXmlException()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "net.rdn");
            var network = new RoadNetwork(new Road("First"));
            network.AddRoad(new Road("Second"));
            try
            {
                Assert.True(RoadNetwork.SerializeRoadNetwork(network, file, "Roads", false));
                // This replaces a saved road file with XML that is not a road. Loading the network
                // then throws XmlException, unlike Road.DeSerializeRoad, which returns null for
                // such a file.
                File.WriteAllText(Path.Combine(folder, "Roads", "Second.rd"), "<Road>no road</Road>");

                Assert.Throws<XmlException>(() => RoadNetwork.DeSerializeRoadNetwork(file));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
