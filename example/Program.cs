// Example of the library's use by its host program: builds a road network of two roads, saves
// and loads it both ways, prints the loaded roads and lists the written files; with --grid it
// shows the first loaded road in a property grid, as the host shows its data objects.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.ModelDesk.RoadGenerator.Data;

namespace RoadExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] Args)
        {
            // "--grid" may stand anywhere among the arguments. Exactly one other argument must
            // remain, so no folder or two folders print the usage text and return exit code 2.
            string[] Folders = Args.Where(Arg => Arg != "--grid").ToArray();
            if (Folders.Length != 1)
            {
                Console.Error.WriteLine("Usage: RoadExample.exe <output folder> [--grid]");
                return 2;
            }
            // A relative folder is resolved against the current directory, so all paths printed
            // below are absolute.
            string Folder = Path.GetFullPath(Folders[0]);

            RoadNetwork Network = new RoadNetwork { Name = "Example network" };
            Road First = Network.CreateNewRoad(new SplineVector(0, 0, 0));
            First.Name = "First";
            First.Segments.Append(new Circular { Radius = 50, Angle = 90 });
            First.Segments.Append(new Clothoid { Length = 40, Radius = 80 });
            First.Segments.Append(new Spline { RelativeEndVector = new SplineVector(40, 10, 0) });
            First.Heights.Insert(60, new Height { H = 2 });
            First.LateralSlopes.Insert(30, new LateralSlope { Angle = 2 });
            First.LaneSections[0].Lanes.Insert(1, new Lane());
            First.EnvironmentSections.ChangeType(0, EnvironmentSectionTypes.Bridge);
            ((ESLinear)First.EnvironmentSections[0]).Height = 5;
            First.Maps.Insert(new MapPoint(20, 0, typeof(FrictionMap)), new FrictionMap { Friction = 0.5 });
            First.Objects.Insert(new Point(10, 6), new ObjectsTree());

            Road Second = Network.AddRoad(new Road("Second") { StartParameter = new SplineVector(0, 50, 90) });
            Second.Segments.Append(new Circular { Radius = 30, Angle = -45 });

            // Save as one XML file, and as a network file with one road file each in "roads".
            string XmlFile = Path.Combine(Folder, "network.xml");
            string NetworkFile = Path.Combine(Folder, "network.rdn");
            // The folder must exist before either save runs. CreateDirectory does nothing if it
            // already exists.
            Directory.CreateDirectory(Folder);
            // Because || short-circuits, a failed one-file save skips the network save. Either
            // failure returns exit code 1.
            if (!RoadNetwork.SerializeRoadNetworkInOneXMLFile(Network, XmlFile, true) || !RoadNetwork.SerializeRoadNetwork(Network, NetworkFile, "roads", true))
            {
                Console.Error.WriteLine("Saving the road network failed.");
                return 1;
            }

            Print(XmlFile, RoadNetwork.DeSerializeRoadNetworkFromOneXMLFile(XmlFile));
            // Only this second load is kept, since the grid shows its first road.
            RoadNetwork Loaded = RoadNetwork.DeSerializeRoadNetwork(NetworkFile);
            Print(NetworkFile, Loaded);

            Console.WriteLine("Files written:");
            // Lists the two network files, then roads/<name>.rd and .mat for each road of the
            // in-memory network. For example: network.xml, network.rdn, roads/First.rd,
            // roads/First.mat, roads/Second.rd, roads/Second.mat. These are expected names only,
            // and any that does not exist is printed as missing.
            foreach (string File in new[] { XmlFile, NetworkFile }.Concat(Network.Roads.SelectMany(Rd => new[] { ".rd", ".mat" }.Select(Ext => Path.Combine(Folder, "roads", Rd.Name + Ext)))))
            {
                // The class is fully qualified because the loop variable File hides System.IO.File
                // here.
                Console.WriteLine("  {0} ({1})", File, System.IO.File.Exists(File) ? new FileInfo(File).Length + " bytes" : "missing");
            }

            if (Args.Contains("--grid"))
            {
                // Trace output is echoed to the console while the window is open.
                Trace.Listeners.Add(new ConsoleTraceListener());
                // Loaded[0] requires the loaded network to hold at least one road.
                Form Window = new Form { Text = Loaded[0].Name, Width = 500, Height = 700 };
                Window.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Loaded[0] });
                // Blocks until the window is closed. Windows Forms needs the STAThread attribute
                // on Main.
                Application.Run(Window);
            }
            return 0;
        }

        private static void Print(string File, RoadNetwork Network)
        {
            Console.WriteLine("Loaded from {0}:", File);
            foreach (Road Rd in Network.Roads)
            {
                // The end point is the last absolute coordinate of the last segment, so each road
                // needs at least one segment with a non-empty coordinate array.
                SplineVector[] Points = Rd.Segments.LastItem.AbsoluteXYCoordinates;
                SplineVector End = Points[Points.Length - 1];
                Console.WriteLine("  {0}: {1} segments, length {2:0.###} m, end point ({3:0.###}, {4:0.###}), heading {5:0.###}°",
                    Rd.Name, Rd.Segments.Count, Rd.Length, End.X, End.Y, End.Tangent);
            }
        }
    }
}
