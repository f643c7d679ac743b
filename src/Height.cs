using System;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter;
using System.ComponentModel;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// The heigt item describes one 'height' around the reference line.
  /// </summary>
  [global::System.Serializable]
  [DataContract(Name="Height")]
  public class Height : ValueItem
  {
    private double m_TransitionLength;

    /// <summary>
    /// Gets or sets the name of the height
    /// </summary>
    /// <value>The name.</value>
    [HelpID(0x1F800045)]
    [Browsable(false)]
    [LocalizedCategory("HeightCategory")]
    [LocalizedDisplayName("HeightName")]
    [LocalizedDescription("HeightNameDescription")]
    public override string Name
    {
      set { base.Name = value; }
      get { return base.Name; }
    }

    /// <summary>
    /// Gets or sets the longitudinal distance from the border line start    
    /// </summary>
    /// <value>S</value>
    [HelpID(0x1F800046)]
    [LocalizedCategory("HeightCategory")]
    [LocalizedDisplayName("HeightS")]
    [LocalizedDescription("HeightSDescription")]
    public override double S
    {
      set { base.S = value; }
      get { return base.S; }
    }

    /// <summary>
    /// Gets if the property dependend of a following value item are visible or not.
    /// </summary>
    [Browsable(false)]
    public bool SlopePropertyActive
    {
      get
      {
        if (Next == null)
        {
          // Slope properties are shown only when a following height exists, because the slope is
          // measured towards that point.
          return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Gets or sets the slope angle in relation to the next height point
    /// </summary>
    /// <value>The angle of the slope</value>
    /// <remarks>The allowed range is -90° and +90°. The slope is calculated 
    /// by s(n+1) - s(n). The angle is calculated by atan(s)</remarks>
    [DependencyInvokeBinding("SlopePropertyActive", true)]
    [Unit("°")]
    [StringFormat("{0:0.##}")]
    [LocalizedCategory("HeightCategory")]
    [LocalizedDisplayName("HeightSlopeAngle")]
    [LocalizedDescription("HeightSlopeAngleDescription")]
    [SortOrder(40)]
    [RangeCheck((double)-90, (double)90)]
    [HelpID(0x1F800047)]
    public double SlopeAngle
    {
      get
      {
        if (this.Next != null)
        {
          // Angle = atan((H_next - H) / (S_next - S)) converted to degrees. For example, a rise of
          // 1 m over 10 m gives about 5.71°. Points with the same S divide by zero.
          return (Math.Atan((this.Next.Value - Value) / (this.Next.S - this.S)) * 180 / Math.PI);
        }
        else
        {
          return 0;
        }
      }
      set
      {
        // Values of exactly ±90° are rejected because tan grows without bound there. Changes
        // smaller than the minimal double value are ignored.
        if (value > -90 && value < 90)
        {
          if ((Math.Abs(this.SlopeAngle - value) >= DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) && this.Next != null)
          {
            double TanValue = value / 180 * Math.PI;            
            TanValue = Math.Tan(TanValue) * (this.Next.S - this.S);
            // Setting the slope moves the next point's height while this point stays fixed. For
            // example, 45° over 10 m raises the next point to H + 10.
            this.Next.Value = this.Value + TanValue;

            EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeAngle"));
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeGradient"));
          }
        }
        else
        {
          MessageHandling.SubmitOutOfRange("-90.0°", "+90.0°");
        }
      }
    }

    /// <summary>
    /// Gets or sets the slope gradient in relation to the next height point
    /// </summary>
    /// <value>The gradient of the slope</value>
    /// <remarks>The gradient of the slope is calculated by (s(n+1) - s(n))/k
    /// where k is the distance to the next height in longitudinal direction</remarks>
    [LocalizedCategory("HeightCategory")]
    [Unit("%")]
    [StringFormat("{0:0.##}")]
    [HelpID(0x1F800048)]
    [LocalizedDisplayName("HeightSlopeGradient")]
    [LocalizedDescription("HeightSlopeGradientDescription")]
    [SortOrder(30)]
    [DependencyInvokeBinding("SlopePropertyActive", true)]
    public double SlopeGradient
    {
      get
      {
        if (this.Next != null)
        {
          // Gradient in percent. For example, a rise of 1 m over 10 m gives 10%.
          return ((Next.Value - Value) / (Next.S - S)) * 100;
        }
        else
        {
          return 0;
        }
      }
      set
      {
        if (Math.Abs(this.SlopeGradient - value) >= DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && this.Next != null)
        {
          // The inverse of the getter: 10% over 10 m sets the next height to H + 1.
          double TanValue = value * (this.Next.S - this.S) / 100;     
          this.Next.Value = this.Value + TanValue;

          EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeAngle"));
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeGradient"));
        }
      }
    }

    /// <summary>
    /// Gets or sets the height in relation to the reference line
    /// </summary>
    /// <value>H</value>
    [HelpID(0x1F800049)]
    [DataMember(Name="H")]
    [Unit("m")]
    [StringFormat("{0:0.##}")]
    [LocalizedCategory("HeightCategory")]
    [LocalizedDisplayName("HeightH")]
    [LocalizedDescription("HeightHDescription")]
    [SortOrder(60)]
    public double H
    {
      get { return Value; }
      set
      {
        // Changes below the minimal double value are ignored, so floating point noise raises no
        // events.
        if (Math.Abs(this.Value - value) >= DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          Value = value;

          EmitPropertyChangedEvent(new PropertyChangedEventArgs("H"));
          // A new height changes this point's slope as well, so the slope rows in the grid are
          // refreshed too.
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeAngle"));
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("SlopeGradient"));
        }
      }
    }

    /// <summary>
    /// Gets or sets the transition length
    /// </summary>
    /// <value>Length of the transition between two bordersets</value>
    [LocalizedCategory("HeightCategory")]
    [Unit("m")]
    [LocalizedDisplayName("HeightTransitionLength")]
    [LocalizedDescription("HeightTransitionLengthDescription")]
    [RangeCheck((double)-1000000, (double)1000000)]
    [SortOrder(50)]
    [StringFormat("{0:0.##}")]
    [HelpID(0x1F80004A)]
    [DataMember(Name="TransitionLength")]
    public double TransitionLength
    {
      get { return m_TransitionLength; }
      set
      {
        // Negative lengths are silently ignored, although the range check attribute allows values
        // down to -1000000.
        if (Math.Abs(m_TransitionLength - value) >= DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= 0)
        {
          m_TransitionLength = value;  
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("TransitionLength"));
        }
      }
    }

    /// <summary>
    /// Creates a new instance of a height
    /// </summary>
    public Height()
      : base()
    {
      // Height starts at S = 0 instead of the base default of 1.
      this.S = 0;
      this.H = DefaultValues.DefaultValue.Instance.Roads.ValueItems.H;
      this.TransitionLength = DefaultValues.DefaultValue.Instance.Roads.ValueItems.TransitionLength;
    }

    #region Member Functions

    /// <summary>
    /// ToString Method returns text representation of the modell
    /// </summary>
    /// <returns>String containing element information which will be shown in treeview</returns>
    public override string ToString()
    {
      return base.ToString()
        + "   |   " + Resources.HeightH + ": " + string.Format("{0:0.##}", H) + "m"
        + "   |   " + Resources.LaneSectionTransitionLength + ": " + string.Format("{0:0.##}", TransitionLength) + "m";
    }

    /// <summary>
    /// WriteMAT
    /// </summary>
    /// <returns>array containing all element information</returns>
    public override double[] WriteMAT()
    {
      double[] Data;
      Data = new double[3];
      // Record layout for the toolbox: S, H, transition length.
      Data[0] = S;
      Data[1] = H;
      Data[2] = TransitionLength;

      return Data;
    }      

    /// <summary>
    /// CopyFrom
    /// </summary>    
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);

      if (Item is Height)
      {
        TransitionLength = ((Item as Height).TransitionLength);
      }
    }

    /// <summary>
    /// Resets this instance. Sets S and the value to 0 as well as the transitionLength
    /// </summary>
    public override void Reset()
    {
      base.Reset();
      TransitionLength = DefaultValues.DefaultValue.Instance.Roads.ValueItems.TransitionLength;
    }
    #endregion
  }
}

//////////////////////////////////////////////////////////////////////// END OF FILE
