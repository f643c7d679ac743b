/*
 * Declares the guard-rail object type as a serializable Objects subtype, stored under contract
 * name GuardRail, with only a parameterless constructor and no members.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;


namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [DataContractAttribute(Name = "GuardRail")]
    [System.Serializable]
    public class ObjectsGuardRail : Objects
    {        
        public ObjectsGuardRail() { }
    }   
}
