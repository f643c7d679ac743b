using torneTec.Visualization.PropertyGrid;


namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
    /// <summary>
    /// Allows the setting of a description for the action button using its commandKey.
    /// </summary>
    public class ExtendedActionButtonAttribute : ActionButtonAttribute {
		#region C'tors

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtendedActionButtonAttribute"/> class.
		/// </summary>
		/// <param name="DescriptionKey">The description key.</param>
		/// <param name="ResourceType">Type of the resource.</param>
		/// <param name="type">The type.</param>
		public ExtendedActionButtonAttribute(string DescriptionKey, global::System.Type ResourceType = null, ActionButtonType type = default(ActionButtonType)) : base(DescriptionKey, type) {
            if (ResourceType != null) {
                // DescriptionKey must name a static property of ResourceType; the property value
                // is read as a string, and a value of another type gives a null Description.
                var descriptionProperty = ResourceType.GetProperty(DescriptionKey);
                Description = descriptionProperty.GetValue(descriptionProperty.DeclaringType, null) as string;
            }
        }

		#endregion
   }
}
