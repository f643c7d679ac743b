/*
 * Category attribute that takes only a resource key and supplies the fixed resource base name and
 * assembly name to its base class.
 */
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class LocalizedCategoryAttribute : LocalizableCategoryAttribute
    {
        public LocalizedCategoryAttribute(string CategoryNameKey)
            : base(CategoryNameKey, "torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources", "RoadGeneratorData")
        {
        }
    }
}
