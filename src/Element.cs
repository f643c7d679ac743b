namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// Base class for all data elements. Provides change notification, cloning and filtering of the shown properties.
    /// </summary>
    [DataContract(Name = "Element")]
    [Serializable]
    public abstract class Element : INotifyPropertyChanged, ICloneable, INotifyObjectChanged, ICustomTypeDescriptor
    {

        /// <summary>
        /// Copies the state of another element into this instance in place, so existing references
        /// and event subscribers stay valid.
        /// </summary>
        public abstract void CopyFrom(Element Item);

        /// <summary>
        /// Event for identifying a change in a property
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event is emited when an object changed
        /// </summary>
        [field: NonSerialized]
        public event ObjectChangedEventHandler ObjectChanged;

        /// <summary>
        /// Initializes a new instance of the Element class.
        /// </summary>
        public Element()
        {
        }

        #region helper

        /// <summary>
        /// Syncs Destination to Source in place: shared indices are copied, extra source items are
        /// cloned and appended, surplus destination items are removed. For example, Destination 5
        /// and Source 3 copies 3 items and removes indices 4 and 3.
        /// </summary>
        public static void CopyFrom<V>(IList<V> Destination, IList<V> Source) where V : Element
        {
            int count = Math.Min(Source.Count, Destination.Count);
            for (int i = 0; i < count; i++)
            {
                V Item = Destination[i];
                Item.CopyFrom(Source[i]);
            }

            if (Destination.Count < Source.Count)
            {
                for (int i = count; i < Source.Count; i++)
                {
                    // New entries are clones, so Destination never shares item instances with
                    // Source.
                    Destination.Add((V)Source[i].Clone());
                }
            }
            else
            {
                // Removes from the end backwards so that the remaining indices do not shift during
                // removal.
                for (int i = Destination.Count; i > count; i--)
                {
                    Destination.RemoveAt(i - 1);
                }
            }
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Method for clone an object
        /// </summary>
        /// <returns>Cloned object</returns>
        public virtual object Clone()
        {
            // Deep copy by a DataContract round trip. Only [DataMember] state survives, and
            // [NonSerialized] events start empty on the copy.
            using (MemoryStream MStream = new MemoryStream())
            {
                DataContractSerializer Serializer = new DataContractSerializer(this.GetType());

                using (XmlWriter Writer = XmlWriter.Create(MStream))
                {
                    Serializer.WriteObject(Writer, this);
                }

                // The stream must be rewound after writing or ReadObject would start at the end.
                MStream.Position = 0;
                return Serializer.ReadObject(MStream);
            }
        }

        #endregion ICloneable

        #region ICustomTypeDescriptor

        /// <summary>
        /// Get the name of this class
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Get the attributes
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Get the name of the omponent (This class)
        /// </summary>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Get the type converter
        /// </summary>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Get the default event
        /// </summary>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Get the default property
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// Get the editor
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Get a collection for all events
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Get the default eventcollection
        /// </summary>
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Get the object which owns the property
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Get all properties with attributes
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored; the same filtered set is returned whatever
            // attributes are passed.
            return GetProperties();
        }

        /// <summary>
        /// Get all properties
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            // Passing true (noCustomTypeDesc) reads the plain reflected properties and avoids
            // recursing back into this descriptor.
            PropertyDescriptorCollection SourceCollection = TypeDescriptor.GetProperties(this, true);

            PropertyDescriptorCollection FilteredCollection = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor Item in SourceCollection)
            {
                PropertyDescriptor MyProperty = this.FilterModify(Item);
                // A subclass hides a property from the grid by returning null from FilterModify.
                if (MyProperty != null)
                {
                    FilteredCollection.Add(MyProperty);
                }
            }

            return FilteredCollection;
        }

        /// <summary>
        /// Hook for subclasses to replace, decorate or hide (return null) a property descriptor
        /// shown in the grid.
        /// </summary>
        protected virtual PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            // Default implementation - overwrite on demand
            return OriginalPropertydescriptor;
        }

        #endregion ICustomTypeDescriptor

        #region Event Handling

        /// <summary>
        /// for inheriting classes to emit the event
        /// </summary>
        protected virtual void EmitPropertyChangedEvent(PropertyChangedEventArgs e)
        {
            // The element itself is passed as sender.
            this.EmitPropertyChangedEvent(this, e);
        }

        /// <summary>
        /// for internal usage
        /// </summary>
        protected void EmitPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            // The handler count is checked first because raising an event with no subscribers
            // would throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// for inheriting classes to emit the event
        /// </summary>
        protected void EmitObjectChanged(object sender, EventArgs e)
        {
            if (this.ObjectChanged != null)
            {
                this.ObjectChanged(sender, e);
            }
        }

        #endregion Event Handling
    }
}
