namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.Runtime.Serialization;
    using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// Class for defining a name for an object
    /// </summary>
    [Serializable]
    [DataContract(Name = "NamedElement")]
    public abstract class NamedElement : Element
    {
        private string m_Name;

        /// <summary>
        /// Gets or sets the name of the object
        /// </summary>
        [SortOrder(100)]
        [DataMember(Name = "Name")]
        public virtual string Name
        {
            get
            {
                return this.m_Name;
            }

            set
            {
                // Null is ignored and an unchanged value raises no events, so listeners only see
                // real changes.
                if (value != null && value != this.m_Name)
                {
                    this.m_Name = value;

                    this.EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("Name"));
                    this.EmitObjectChanged(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the NamedElement class.
        /// </summary>
        public NamedElement()
        {
            // Starts as an empty string so that Name is never null.
            this.Name = System.String.Empty;
        }

        /// <summary>
        /// Returns a string that represents this class.
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            return Properties.Resources.Name + ": " + this.Name;
        }

        public override void CopyFrom(Element Item)
        {
            // A source that is not a NamedElement leaves the name unchanged.
            if (Item is NamedElement)
            {
                this.Name = (Item as NamedElement).Name;
            }
        }
    }
}
