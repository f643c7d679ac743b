using System;
using torneTec.Visualization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;

using System.Runtime.Serialization;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// This class represents an asphalt road surface.
    /// </summary>
    [DataContract(Name = "Asphalt"), Serializable]
    public class Asphalt : Surface
    {
        /// <summary>
        /// Constructor of class Asphalt.
        /// </summary> 
        public Asphalt()
            : base()
        {
        }
    }
}
