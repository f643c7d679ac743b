namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// This class help to define the name of properties that are shown in the PropertyViewer
    /// </summary>
    public class LocalizedDisplayNameAttribute : LocalizableDisplayNameAttribute
    {
        /// <summary>
        /// Initializes a new instance of the LocalizedDisplayNameAttribute class.
        /// </summary>
        public LocalizedDisplayNameAttribute(string DisplayNameKey)
            : base(DisplayNameKey, "torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources", "RoadGeneratorData")
        {
        }
    }
}
