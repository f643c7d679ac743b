/*
 * Declares a serializable Surface subtype, stored under the contract name Custom, that adds
 * nothing beyond the base constructor.
 */
using System;
using System.Runtime.Serialization;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;



namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [Serializable]
    [DataContractAttribute(Name = "Custom")]
    public class CustomSurface : Surface
    {
        public CustomSurface()
            : base()
        {
        }
    }
}
