using System;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// Map with data for simulating surface changes while driving.
  /// </summary>
  /// <remarks>
  /// It is used for simulating patches of leaves (adhesion-coefficient-problems)
  /// or gas station routes.
  /// </remarks>
  [global::System.Serializable]
  [DataContract(Name="TireMap")]
  public class TireMap : RegionMap
  {
    /// <summary>
    /// WriteMAT writes the tire parameter into the MAT record as an int.
    /// </summary>
    private SurfaceConditionTypes m_Tireparameter;


		/// <summary>
		/// Get map type.
		/// </summary>
		/// <value>The type.</value>
		[LocalizedCategory("TireMapCategory")]
		public override MapTypes Type
		{
			get { return MapTypes.TireMap; }
		}

		/// <summary>
		/// Gets or sets the kind of tire parameter that is changed.
		/// </summary>
		/// <value>An enum value.</value>
    [LocalizedCategory("TireMapCategory")]
		[DataMember(Name="Tireparameter")]
		[Editor(typeof(torneTec.Visualization.PropertyGrid.RestrictedEnumUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]		
    [LocalizedDescription("TireMapTireParameterDescription")]
    [LocalizedDisplayName("TireMapTireParameter")]
    [SortOrder(30)]
    [HelpID(0x1F80005B)]
    public SurfaceConditionTypes Tireparameter
		{
			get { return m_Tireparameter; }
			set
			{
				if (value != this.Tireparameter)
				{
					m_Tireparameter = value;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("Tireparameter"));
				}
			}
		} // Tireparameter


		/// <summary>
		/// Create an new instance of a tire map object and initialize it with standard values
		/// </summary>		
		public TireMap()
			: base()
		{
			this.Tireparameter = DefaultValues.DefaultValue.Instance.Roads.Maps.Tireparameter;
		}

		#region Member Functions

		/// <summary>
		/// ToString Method returns text representation of the modell
		/// </summary>
		/// <returns>String containing element information which will be shown in treeview</returns>
		public override string ToString()
		{
            return base.ToString() +
            "   |   " + Resources.TireMapTireParameter + ": " + Tireparameter.ToString();   
		}

		/// <summary>
		/// Copy all attribute values from an element to this element
		/// </summary>		
    /// <param name="Item">Element from which the attribute values will be copied</param>
		public override void CopyFrom(Element Item)
		{
			base.CopyFrom(Item);

			if (Item is TireMap)
			{
				Tireparameter = (Item as TireMap).Tireparameter;
			}
		} 

		/// <summary>
		/// MAT-File serialization Method
		/// </summary>
		/// <returns>array containing all attributes fill with values</returns>
		public override double[] WriteMAT()
		{
      // Record layout: marker 55557, start X, lower edge Y, length, width, and the tire parameter
      // as an integer. StartPoint.Y lies on the map's centre line, so half the width is
      // subtracted. For example, Y = 5 and width 4 give 3.
      return new double[] {
	      55557,
        StartPoint.X,
        StartPoint.Y - Width/2,
        Length,
        Width,
        (int)Tireparameter };  		
		} // WriteMat

        /// <summary>
        /// Filters the property grid item;
        /// </summary>
        /// <param name="OriginalPropertydescriptor">The property descriptor.</param>
        /// <returns>The filtered property descriptor.</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            if (OriginalPropertydescriptor == null)
            {
                return OriginalPropertydescriptor;
            }

            // The shared map properties are moved into the tire map category so they show up in
            // one group in the grid.
            if (OriginalPropertydescriptor.Name.Equals("Name") ||
                OriginalPropertydescriptor.Name.Equals("StartPointForXGrid") ||
                OriginalPropertydescriptor.Name.Equals("Length") ||
                OriginalPropertydescriptor.Name.Equals("Width"))
            {
                AddAttributePropertyDescriptor NewPropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                NewPropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("TireMapCategory"));
                return NewPropertyDescriptor;
            }

            return base.FilterModify(OriginalPropertydescriptor);
        }      
		#endregion
	} 
} // torneTec.ModelDesk.RoadGenerator.Data


//////////////////////////////////////////////////////////////////////// END OF FILE
