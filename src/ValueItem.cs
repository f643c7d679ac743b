using System;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using System.Runtime.Serialization;
using torneTec.Visualization.PropertyGrid;
using System.ComponentModel;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// The class item describes a value item
  /// </summary>
  [global::System.Serializable]
  [DataContract(Name = "ValueItem")]
  public abstract class ValueItem : Item<double>
  {
    // previous and next value item
    ValueItem m_Previous;
    /// <summary>
    /// Previous and Next link neighbouring items in S order. Height uses Next to compute its slope.
    /// </summary>
    ValueItem m_Next;

    //The y value of the item
    private double m_Value;

    // Reference to the previous predecessor of the item
    [Browsable(false)]
    public ValueItem Previous
    {
      get { return m_Previous; }
      internal set { m_Previous = value; }
    }

    // Reference to the 'next' predecessor of the item
    [Browsable(false)]
    public ValueItem Next
    {
      get { return m_Next; }
      internal set { m_Next = value; }
    }
    /// <summary>
    /// Gets or sets the longitudinal distance along the reference line
    /// </summary>
    /// <value>S.</value>
    /// <remarks>Setting the longitudinal distance may result in a re-ordering
    /// of all value items</remarks>    		
    [SortOrder(70)]
    [Unit("m")]
    [StringFormat("{0:0.##}")]
    [DataMember(Name = "S")]
    public virtual double S
    {
      get { return Key; }
      set
      {
        if (Key != value)
        {
          // The key is not written here. Instead the owner is asked to change it, which may
          // reorder the items.
          EmitChangeKeyRequestEvent(Key, value);
          EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("S"));
        }
      }
    }

    /// <summary>
    /// Retrieves the Value member - may only be used internally. If other
    /// objects need to access this member, wrap it into a public member variable
    /// in derived classes such as LaneWidth.A
    /// </summary>		
    internal double Value
    {
      get { return m_Value; }
      set { m_Value = value; }
    }

    /// <summary>
    /// Create a new instance of a value item and initialize it to default values
    /// </summary>		
    public ValueItem() : base()
    {
      // Value is set before S, because setting S raises key change events and the item should
      // already hold a defined value by then.
      Value = 1;

      S = 1;
      Next = null;
      Previous = null;
    }
    #region Member Functions

    /// <summary>
    /// ToString Method returns text representation of the modell
    /// </summary>
    /// <returns>String containing element information which will be shown in treeview</returns>
    public override string ToString()
    {
      return Resources.ValueItemS + ": " + string.Format("{0:0.##}", S) + "m";
    }

    /// <summary>
    /// Copy all attribute values from an item
    /// </summary>		
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);

      if (Item is ValueItem)
      {
        S = ((Item as ValueItem).S);
        Value = ((Item as ValueItem).Value);
      }
    }

    /// <summary>
    /// Resets this instance. Sets S and the value to 0
    /// </summary>
    public virtual void Reset()
    {
      // Key is written directly, so a reset raises no change request and does not reorder the
      // items.
      Key = 0;
      Value = 0;
    }
    #endregion

    #region Member Functions (Internal)
    /// <summary>
    /// Hook to refresh eventhandler registrations on derived classes
    /// </summary>
    /// <remarks>
    /// We need to refresh the following eventhandler registrations:
    /// DataChanged: DependencyInvoke, DataChanged
    /// </remarks>    
    internal override void RefreshInternalEventHandler()
    {
    }   
    #endregion
  }
}
