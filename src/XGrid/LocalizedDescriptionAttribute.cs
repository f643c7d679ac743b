using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    /// <summary>
    /// Default description attribute 
    /// </summary>
    public class LocalizedDescriptionAttribute : LocalizableDescriptionAttribute
    {
        /// <summary>
        /// Instantiates an description only with an "description key" attribute
        /// </summary>
        /// <param name="DescriptionKey">An entry within the resource (*.resx) of this project</param>
        public LocalizedDescriptionAttribute(string DescriptionKey)
            : base(DescriptionKey, typeof(Resources).FullName, "RoadGeneratorData")
        {
        }
    }
}
