/*
 * Binds the localizable enum description base to this assembly's resource table, passing the given
 * category key and a fixed resource name.
 */
using System.Resources;
using torneTec.Common.PropertyGrid;


namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class LocalizedEnumDescription : LocalizableEnumDescription
    {
        public LocalizedEnumDescription(string CategoryNameKey) :
            base(CategoryNameKey, "torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources", "RoadGeneratorData")
        {
        }
    }
}
