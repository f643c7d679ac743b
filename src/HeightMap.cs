namespace torneTec.ModelDesk.RoadGenerator.Data
{
  using System;
  using System.ComponentModel;
  using System.Runtime.Serialization;
  using torneTec.ModelDesk.RoadGenerator.Data.Serialization;
  using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
  using torneTec.ModelDesk.RoadGenerator.Data.Properties;

  /// <summary>
  /// A custom height map defined by a table.
  /// </summary>
  [Serializable]
  [DataContract(Name = "HeightMap")]
  public class HeightMap : TableMap
  {

    /// <summary>
    /// Gets the type, used for XGrid Representation.
    /// </summary>
    [LocalizedCategory("CustomHeightMapCategory")]
    public override MapTypes Type
    {
      get
      {
        return MapTypes.HeightMap;
      }
    }

    /// <summary>
    /// Gets type of heightMap in XGrid.
    /// </summary>
    protected override string LocalizedTypeName
    {
      get
      {
        return Resources.CustomHeightMapCategory;
      }
    }

    /// <summary>
    /// Parameterless Construktor. Only for XML-Serialization. Do not use it!
    /// </summary>
    public HeightMap(){}

    /// <param name="Column">Number of columns of the table.</param>
    /// <param name="Row">Number of rows of the table.</param>
    public HeightMap(int Column, int Row) : base(Column, Row) { }

    public override double[] WriteMAT()
    {
      double[] Data = base.WriteMAT();
      // The first entry of the base MAT output is raised by 5 for height maps; the output of other
      // map types is unchanged.
      Data[0] += 5;
      return Data;
    }

    public override bool IsValidEnumValue(string PropertyName, Type EnumType, object EnumValue)
    {
      // Only the texture type is restricted here; other properties and enum types go to the base
      // class before any cast.
      if (PropertyName != "TextureType" || !(EnumValue is TextureType))
      {
        return base.IsValidEnumValue(PropertyName, EnumType, EnumValue);
      }
      if ((TextureType)EnumValue == TextureType.Chuckhole)
      {
        return true;
      }

      if ((TextureType)EnumValue == TextureType.GullyCoverRectangular)
      {
        return true;
      }

      if ((TextureType)EnumValue == TextureType.GullyCoverRound)
      {
        return true;
      }
      return base.IsValidEnumValue(PropertyName, EnumType, EnumValue);
    }

    protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
    {
      if (OriginalPropertydescriptor == null)
      {
        return OriginalPropertydescriptor;
      }

      //Increase the descriptors of given property filter for the following properties
      if (OriginalPropertydescriptor.Name.Equals("Name") ||
      OriginalPropertydescriptor.Name.Equals("StartPointForXGrid") ||
      OriginalPropertydescriptor.Name.Equals("Length") ||
      OriginalPropertydescriptor.Name.Equals("Width") ||
      OriginalPropertydescriptor.Name.Equals("Table") ||
      OriginalPropertydescriptor.Name.Equals("TextureType"))
      {
        // These properties are wrapped so that they appear in the height map category in the grid;
        // all other properties keep the base filtering.
        var NewPropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
        NewPropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("CustomHeightMapCategory"));
        return NewPropertyDescriptor;
      }
      else
      {
        return base.FilterModify(OriginalPropertydescriptor);
      }
    }
  }
}
