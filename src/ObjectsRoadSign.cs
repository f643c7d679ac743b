using System;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// The class ObjectsRoadSign contains all information about road signs.
  /// </summary>        
  [global::System.Serializable]
  [DataContract(Name = "RoadSign")]
  public class ObjectsRoadSign : Objects
  {
     /// <summary>
    /// Create an empty instance of an ObjectsRoadsign.
    /// </summary>    
    public ObjectsRoadSign() : base()
    {
    }
  }
}
