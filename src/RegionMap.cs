/*
 * Abstract base for maps covering a rectangle of Length by Width, handed to the map base class
 * through LengthOfMap and WidthOfMap. Both setters ignore changes smaller than MinimalDoubleValue
 * and reject values below it, keeping the old value. Length is virtual so a subclass can recompute
 * dependent values when it changes.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  [Serializable]
  [DataContract(Name = "RegionMap")]
  public abstract class RegionMap : BaseMap
  {
    private double m_Length;
    private double m_Width;

    [DataMember(Name = "Length")]
    [SortOrder(60)]
    [UnitAttribute("m")]
    [LocalizedDescription("RegionMapLengthDescription")]
    [LocalizedDisplayName("RegionMapLength")]
    [StringFormat("{0:0.##}")]
    [HelpIDAttribute(528482314)]
    public virtual double Length
    {
      get
      {
        return m_Length;
      }
      set
      {
        // Unlike Width, a Length change raises no ObjectChanged here; HeightSineMap's override
        // raises it through CheckProfileCount.
        if (Math.Abs(value - Length) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          if (value < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
          {
            return;
          }

          m_Length = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
        }
      }
    }


    [DataMember(Name = "Width")]
    [SortOrder(50)]
    [UnitAttribute("m")]
    [LocalizedDescription("RegionMapWidthDescription")]
    [LocalizedDisplayName("RegionMapWidth")]
    [StringFormat("{0:0.##}")]
    [HelpIDAttribute(528482315)]
    public double Width
    {
      get
      {
        return m_Width;
      }
      set
      {
        if (Math.Abs(value - m_Width) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          if (value < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
          {
            return;
          }
          m_Width = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
          EmitObjectChanged(this, new EventArgs());
        }
      }
    }
    internal override double LengthOfMap
    {
      get
      {
        return Length;
      }
    }

    internal override double WidthOfMap
    {
      get
      {
        return Width;
      }
    }

    public RegionMap()
    {
      // Length is set through the virtual setter, so a subclass override such as HeightSineMap's
      // runs before that subclass's constructor body.
      Length = DefaultValue.Instance.Roads.Maps.Length;
      Width = DefaultValue.Instance.Roads.Maps.Width;
    }


    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);
      if (Item is RegionMap)
      {
        Length = (Item as RegionMap).Length;
        Width = (Item as RegionMap).Width;
        return;
      }
      // A TableMap source also supplies Length and Width; the earlier return keeps a RegionMap
      // source from reaching this check.
      if (Item is TableMap)
      {
        Length = (Item as TableMap).Length;
        Width = (Item as TableMap).Width;
      }
    }
  }

}
