namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ComponentModel;

  /// <summary>
  /// This class extends a descriptor with an already existing attributs.
  /// </summary>
  public class AddAttributePropertyDescriptor : PropertyDescriptor
  {
    private PropertyDescriptor m_OriginalPropertyDescriptor;

    /// <summary>
    /// Gets where the property descriptor comes.
    /// </summary>
    /// <value>The type of the component this property is bound to.</value>
    public override Type ComponentType
    {
      // Every member except the attributes delegates to the wrapped descriptor, so reads and
      // writes act on the original property.
      get { return this.m_OriginalPropertyDescriptor.ComponentType; }
    }

    /// <summary>
    /// Gets a value that indicates whether the property is read-only.
    /// </summary>
    /// <value>true, if the original property is read-only or this descriptor has a ReadOnly-Attribute; false otherwise.</value>
    public override bool IsReadOnly
    {
      get
      {
        // Adding ReadOnlyAttribute.Yes through AddAttribute makes the property read-only even if
        // the original is writable; it can never make a read-only property writable.
        return this.m_OriginalPropertyDescriptor.IsReadOnly | Attributes.Contains(ReadOnlyAttribute.Yes);
      }
    }

    /// <summary>
    /// Gets the type of property.
    /// </summary>
    /// <value>The type of the property.</value>
    public override Type PropertyType
    {
      get { return m_OriginalPropertyDescriptor.PropertyType; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AddAttributePropertyDescriptor"/> class.
    /// </summary>
    /// <param name="OriginalPropertyDescriptor">The original descriptor.</param>
    public AddAttributePropertyDescriptor(PropertyDescriptor OriginalPropertyDescriptor) : base(OriginalPropertyDescriptor)
    {
      if (OriginalPropertyDescriptor == null)
      {
        throw new ArgumentNullException(OriginalPropertyDescriptor.ToString());
      }

      this.m_OriginalPropertyDescriptor = OriginalPropertyDescriptor;
    }

    /// <summary>
    /// Gets the current value of the property on a component.
    /// </summary>
    /// <param name="component">The component with the property for which to retrieve the value.</param>
    /// <returns>
    /// The value of a property for a given component.
    /// </returns>
    /// <exception cref="T:System.ArgumentException">
    /// <paramref name="component"/> is null.
    ///   </exception>
    public override object GetValue(object component)
    {
      return this.m_OriginalPropertyDescriptor.GetValue(component);
    }
    
    /// <summary>
    /// Returns whether resetting an object changes its value.
    /// </summary>
    /// <param name="component">The component to test for reset capability.</param>
    /// <returns>
    /// true if resetting the component changes its value; otherwise, false.
    /// </returns>
    /// <exception cref="T:System.ArgumentException">
    /// <paramref name="component"/> is null.
    ///   </exception>
    public override bool CanResetValue(object component)
    {
      return this.m_OriginalPropertyDescriptor.CanResetValue(component);
    }

    /// <summary>
    /// Determines a value indicating whether the value of this property needs to be persisted.
    /// </summary>
    /// <param name="component">The component with the property to be examined for persistence.</param>
    /// <returns>
    /// true if the property should be persisted; otherwise, false.
    /// </returns>
    /// <exception cref="T:System.ArgumentException">
    /// <paramref name="component"/> is null.
    ///   </exception>
    public override bool ShouldSerializeValue(object component)
    {
      return this.m_OriginalPropertyDescriptor.ShouldSerializeValue(component);
    }
    
    /// <summary>
    /// Sets the value of the component to a different value.
    /// </summary>
    /// <param name="component">The component with the property value that is to be set.</param>
    /// <param name="value">The new value.</param>
    /// <exception cref="T:System.ArgumentException">
    /// <paramref name="component"/> is null.
    ///   </exception>
    public override void SetValue(object component, object value)
    {
      this.m_OriginalPropertyDescriptor.SetValue(component, value);
    }
    
    /// <summary>
    /// Resets the value for this property of the component.
    /// </summary>
    /// <param name="component">The component with the property value to be reset.</param>
    /// <exception cref="T:System.ArgumentException">
    /// <paramref name="component"/> is null.
    ///   </exception>
    public override void ResetValue(object component)
    {
      this.m_OriginalPropertyDescriptor.ResetValue(component);
    }

    /// <summary>
    /// Adds an Attribute to a property-descriptor
    /// </summary>
    /// <param name="NewAttribute">The new attribute.</param>
    public void AddAttribute(Attribute NewAttribute)
    {
      // AttributeArray is replaced instead of edited in place, so the base class rebuilds its
      // attribute collection from the new array. Duplicates are not filtered.
      var tmpAttributes = new List<Attribute>(AttributeArray);
      tmpAttributes.Add(NewAttribute);
      AttributeArray = tmpAttributes.ToArray();
    }
  }
}
