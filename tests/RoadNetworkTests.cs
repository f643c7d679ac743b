using System;
using System.IO;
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

                Directory.CreateDirectory(Path.Combine(folder, "Roads", "Second.rd"));
                network.AddRoad(new Road("Second"));
                Assert.False(RoadNetwork.SerializeRoadNetwork(network, file, "Roads", true));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
