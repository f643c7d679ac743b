/*
 * Declares the cobblestone surface as a serializable Surface subtype, stored under contract name
 * CobbleStone, that adds no members of its own.
 */
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;


namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [DataContractAttribute(Name = "CobbleStone")]
    [System.Serializable]
    public class CobbleStone : Surface
    {        
        public CobbleStone()
            : base()
        {
        }      
    }   
}
