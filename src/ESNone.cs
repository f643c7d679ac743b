/*
 * Defines the environment section serialized as None; its Type reports Batter, and the property
 * grid shows the batter image under the section category.
 */
using System;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;





namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [DataContractAttribute(Name = "None")]
    [Serializable]
    public class ESNone : EnvironmentSection
    {
        public override EnvironmentSectionTypes Type
        {
            get
            {
                return EnvironmentSectionTypes.Batter;
            }
        }

        [LocalizedCategory("EnvironmentSectionCategory")]
        [LocalizedDisplayName("EnvironmentSectionShowInformation")]
        [SortOrder(10)]
        [LocalizedDescription("EnvironmentSectionShowInformationDescription")]
        [HelpID(528482310)]
        public InformationImage ShowInformation
        {
            get
            {
                // Creates a new InformationImage on every read rather than caching one.
                return new InformationImage(Properties.Resources.Batter);
            }
        }

        public ESNone() : base() { }

        /// <summary>
        /// Returns a two-element array holding a leading 1 followed by the section's Margin, so a
        /// margin of 2.5 yields [1, 2.5].
        /// </summary>
        public override double[] WriteMAT()
        {
            double[] retVal = new double[2];
            retVal[0] = 1;
            retVal[1] = this.Margin;
            return retVal;
        }              
    }
}
