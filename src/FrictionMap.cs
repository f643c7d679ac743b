using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// The FrictionMap 
  /// </summary>		

  [global::System.Serializable]
  [DataContract(Name="FrictionMap")]
  public class FrictionMap : TableMap
  {
    private FrictionMapType m_FrictionMapTableType;

    /// <summary>
    /// Gets map type.
    /// </summary>
    /// <value>The type.</value>
    [LocalizedCategory("CustomFrictionMapCategory")]
    public override MapTypes Type
    {
      get { return MapTypes.FrictionMap; }
    }

    /// <summary>
    /// Gets or sets the type of the friction map table.
    /// </summary>
    /// <value>The type of the friction map table.</value>
    [LocalizedDescription("CustomFrictionMapFrictionMapTableTypeDescription")]
    [LocalizedDisplayName("CustomFrictionMapFrictionMapTableType")]
    [HelpID(0x1F80001E)]
    [LocalizedCategory("CustomFrictionMapCategory")]
    [SortOrder(0)]
    [DataMember(Name="FrictionMapTableType")]
    public FrictionMapType FrictionMapTableType
    {
        get { return m_FrictionMapTableType; }
        set
        {
          if (value != m_FrictionMapTableType)
          {
            // Switching to a constant friction overwrites every table cell, so the user is asked
            // first. If the user declines, the map stays a table.
            if (value == FrictionMapType.Constant)
            {
              DialogResultCode OverwriteDecision = (DialogResultCode)(MessageManager.Instance.Submit(new DATA_RESET_TABLE_MAP_CONTENT()));
              if (OverwriteDecision == DialogResultCode.OK)
              {
                // Friction is reset before the type changes, so the property grid never shows a
                // constant map that still holds table values.
                this.Friction = DefaultValues.DefaultValue.Instance.Roads.Maps.Friction;
                m_FrictionMapTableType = FrictionMapType.Constant;
              }
              else
              {                
                m_FrictionMapTableType = FrictionMapType.Table; 
              }
            }
            else
            {
              m_FrictionMapTableType = FrictionMapType.Table;
            }

            EmitPropertyChangedEvent(new PropertyChangedEventArgs("FrictionMapTableType"));
            // Both events are raised even when the user declined, because the grid has already
            // shown the requested value and must fall back to Table.
            EmitObjectChanged(this, new System.EventArgs());
          }
        }
    }

    /// <summary>
    /// Gets or sets the friction.
    /// </summary>
    /// <value>The friction.</value>
    [LocalizedCategory("CustomFrictionMapCategory")]
    [StringFormat("{0:0.##}")]
    [LocalizedDisplayName("CustomFrictionMapFriction")]
    [LocalizedDescription("CustomFrictionMapFrictionDescription")]
    [SortOrder(3)]
    [HelpID(0x1F80001F)]
    [DependencyInvokeBinding("FrictionMapTableType", FrictionMapType.Constant)]
    [RangeCheck(0, 1)]
    public double Friction
    {
        // For a constant map every cell holds the same value, so the first cell stands for the
        // whole map.
        get { return Map[0, 0]; }
        set
        {
          // The setter writes every cell without checking the range here; the range check
          // attribute limits grid input to 0 to 1.
          for (int x = 0; x < VectorS.Column; x++)
            for (int y = 0; y < VectorD.Row; y++)
              Map[x, y] = value;

          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Friction"));
        }
    }

    /// <summary>
    /// Sets or gets the height of a map.
    /// </summary>
    /// <value>Height of the map in meter.</value>
		[DependencyInvokeBinding("FrictionMapTableType", FrictionMapType.Constant)]
    [ReadOnly(false)]
    public override double Length
    {
      get
      {
        return base.Length;
      }
      set
      {
        if (value != Length)
        {
            // Lengths at or below the minimal double value are ignored, so neither axis can
            // collapse to zero.
            if (value > DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
            {
              // Redistributes the S axis evenly over the new length while keeping the number of
              // columns.
              VectorS.MakeEquidistant(value);
              EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
            }
        }         
      }
    }

    /// <summary>
    /// Sets or gets the width of a map.
    /// </summary>
    /// <value>Width of the map in meter.</value>
    [ReadOnly(false)]
    [DependencyInvokeBinding("FrictionMapTableType", FrictionMapType.Constant)]
    public override double Width
    {
      get
      {
        return base.Width;
      }
      set
      {
        if (value != Width)
        {
            if (value > DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
            {
              VectorD.MakeEquidistant(value);
              EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
            }
        }         
      }
    }

    /// <summary>
    /// Sets or gets whether the map is editable and visible in a TabbedMap node or not.
    /// </summary>
    /// <value><c>true</c> if [table]; otherwise, <c>false</c>.</value>
		[DependencyInvokeBinding("FrictionMapTableType", FrictionMapType.Table)]
    public override bool Table
    {
      get
      {
        return base.Table;
      }
      set
      {
        base.Table = value;
      }
    }

    /// <summary>
    /// Get the ToString Method for localized type names
    /// </summary>
    /// <returns>A string containing the name of the element type; this name will be shown in treeviews</returns>
    protected override string LocalizedTypeName
    {
      get { return Resources.CustomFrictionMapCategory; }
    }

    /// <summary>
    /// Create a new instance of a friction map object and initialize it with default values.
    /// </summary>
    public FrictionMap()
      : this(DefaultValues.DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValues.DefaultValue.Instance.Roads.Maps.MinTableSize)
    { }

    /// <summary>
    /// Create a new instance of a friction map object and initialize it with default values
    /// </summary>
    /// <param name="Column">The number of columns.</param>
    /// <param name="Row">The number of rows.</param>
    public FrictionMap(int Column, int Row)
      : base(Column, Row)
    {
      // Both deserialization hooks run here as well, so a newly built map gets the same defaults
      // and limits as a loaded one.
      InitFrictionMap(default(StreamingContext));
      PrepareFrictionMap(default(StreamingContext));
    }
    #region Member Functions
    /// <summary>
    /// Copy all attribute values from an element to this element
    /// </summary>
    /// <param name="Item">The element values should copy from.</param>
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);

      if (Item is FrictionMap)
      {
        TextureType = ((Item as FrictionMap).TextureType);
        // The field is set, as the table values are copied already and no question is put.
        m_FrictionMapTableType = (Item as FrictionMap).FrictionMapTableType;
      }
    }

    /// <summary>
    /// Write the element in a format suitable for the RTP (Road generation toolbox
    /// for pBAG).
    /// </summary>
    /// <returns>The element in a format suitable for the RTP.</returns>
		public override double[] WriteMAT()
		{
			double[] Data = base.WriteMAT();
			// The first entry of the base record is increased by one, so the toolbox can tell a
			// friction map apart from a plain table map.
			Data[0] += 1;

			return Data;
		}

		/// <summary>
		/// Checks if the enumeration being set is valid.
		/// </summary>
		/// <param name="PropertyName">Name of the property beeing set.</param>
		/// <param name="EnumType">The enumeration type of the property.</param>
		/// <param name="EnumValue">The enumeration value.</param>
		/// <returns><c>true</c> if the given enumeration value is a valid value; otherwise, <c>false</c>.</returns>
		public override bool IsValidEnumValue(string PropertyName, System.Type EnumType, object EnumValue)
		{
			// Only the texture type is restricted here; other properties and enum types go to the
			// base class before any cast.
			if (PropertyName != "TextureType" || !(EnumValue is TextureType))
			{
				return base.IsValidEnumValue(PropertyName, EnumType, EnumValue);
			}
			// map with friction and texture
			if ((TextureType)EnumValue == Data.TextureType.Leaves)
			{
				return true;
			}
			if ((TextureType)EnumValue == Data.TextureType.OilPatch)
			{
				return true;
			}
			if ((TextureType)EnumValue == Data.TextureType.Puddle)
			{
				return true;
			}
			if ((TextureType)EnumValue == Data.TextureType.Standard)
			{
				return true;
			}

			// The four texture types above are always accepted for friction maps; any other value
			// is decided by the base class.
			return base.IsValidEnumValue(PropertyName, EnumType, EnumValue);
		}

    /// <summary>
    /// Filters the modified property descriptor.
    /// </summary>
    /// <param name="OriginalPropertydescriptor">The property descriptor.</param>
    /// <returns>The filtered property descriptor.</returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
    {
      if (OriginalPropertydescriptor == null)
      {
        return OriginalPropertydescriptor;
      }
      else
      {
        // These common properties are moved into the friction map category, so they appear next to
        // the friction settings in the grid.
        if (OriginalPropertydescriptor.Name.Equals("Name") ||
            OriginalPropertydescriptor.Name.Equals("StartPointForXGrid") ||
            OriginalPropertydescriptor.Name.Equals("Length") ||
            OriginalPropertydescriptor.Name.Equals("Width") ||
            (OriginalPropertydescriptor.Name.Equals("Table") && this.FrictionMapTableType == FrictionMapType.Table) ||
            OriginalPropertydescriptor.Name.Equals("TextureType"))
        {
          AddAttributePropertyDescriptor NewPropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
          NewPropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("CustomFrictionMapCategory"));
          return NewPropertyDescriptor;
        }

        //Only one state can be shown in the subcategorie friction!
        if (OriginalPropertydescriptor.Name.Equals("Friction") && this.FrictionMapTableType == FrictionMapType.Table)
        {
          // Returning null hides the property, so only one of Friction and Table is shown at a
          // time.
          return null;
        }

       // Table should not be visable for a constant friction
       if (OriginalPropertydescriptor.Name.Equals("Table") && this.FrictionMapTableType == FrictionMapType.Constant)
        {
          return null;
        }
      }

      // Properties that need no special handling here are passed on to the base filter.
      return base.FilterModify(OriginalPropertydescriptor);
		}
		#endregion

		#region Member Functions (Internal)

		/// <summary>
    /// Init FrictionMap Attributes before deserialization takes place
    /// </summary>
    [OnDeserializing]
    void InitFrictionMap(StreamingContext c)
    {
      // Every cell is filled with the default friction and the type is set to Constant before
      // deserialization. Any member found in the stream then overwrites these defaults, and
      // members missing from the stream keep them.
      for (int column = 0; column < VectorS.Column; column++)
        for (int row = 0; row < VectorD.Row; row++)
          Map[column, row] = DefaultValues.DefaultValue.Instance.Roads.Maps.Friction;

      m_FrictionMapTableType = FrictionMapType.Constant;
    }		

    /// <summary>
    /// Call this method after the constructor and before any other initialization
    /// has taken place (i.e. before loading a document). The method will do all
    /// the pre-initialization.
    /// </summary>
    /// <param name="c">A streaming context object providing information about the streaming source.</param>		
    [OnDeserialized]
    private void PrepareFrictionMap(StreamingContext c)
    {
      // Friction is a coefficient between 0 and 1, and the map enforces this range for every cell.
      Map.MinimalAllowedValue = DefaultValues.GeneralSettings.MinFrictionValue;
      Map.MaximalAllowedValue = DefaultValues.GeneralSettings.MaxFrictionValue;
    }
    #endregion
  }
}


//////////////////////////////////////////////////////////////////////// END OF FILE
