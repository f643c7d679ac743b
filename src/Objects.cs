/*
 * Base for placed scene objects. Position is the requested key, so setting it asks the owner to
 * move the object, and reading it gives the last synchronised coordinates. Position is serialized
 * under that name, and the property grid lists Name in the objects category.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// The known-type and XmlInclude lists let serializers handle the listed object kinds wherever
    /// an Objects is declared.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Object")]
    [KnownType(typeof(ObjectsGuardRail))]

    [KnownType(typeof(ObjectsTree))]
    [KnownType(typeof(ObjectsWall))]
    [KnownType(typeof(ObjectsTrafficLight))]

    [KnownType(typeof(ObjectsRoadSign))]

    [XmlInclude(typeof(ObjectsGuardRail))]

    [XmlInclude(typeof(ObjectsTree))]
    [XmlInclude(typeof(ObjectsWall))]
    [XmlInclude(typeof(ObjectsTrafficLight))]

    [XmlInclude(typeof(ObjectsRoadSign))]
    
    public abstract class Objects : ItemWithPosition<Point>
    {
        [DataMember(Name = "Position")]
        [LocalizedCategory("ObjectsCategory")]
        public Point Position
        {
            get
            {
                return this.RequiredKey;
            }

            // The assignment goes through RequiredKey, so null or the current coordinates change
            // nothing, while other coordinates start a key request.
            set 
            {
                this.RequiredKey = value;
            }
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Objects class.
        /// </summary>
        public Objects()
            : base()
        {
            this.InitObjects(new StreamingContext());
        }

        [OnDeserializing]
        private void InitObjects(StreamingContext c)
        {
            // Key synchronisation reports its changes under the Position property name.
            PropertyName = "Position";
        }
        #endregion Constructor

        #region ElementBase Members

        public override string ToString()
        {
            return base.ToString()
                + "   |   "
                + Properties.Resources.BaseMapStartPoint + ": "
                + Position;
        }
        #endregion

        public override double[] WriteMAT()
        {
            // These objects contribute nothing to WriteMAT and return an empty array.
            return new double[0];
        }

        #region CustomPropertyControlFiltering

        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            if (OriginalPropertydescriptor == null)
            {
                return OriginalPropertydescriptor;
            }

            // Only the Name descriptor is wrapped to add the objects category. Every other
            // descriptor passes through the base filter.
            if (OriginalPropertydescriptor.Name.Equals("Name"))
            {
                AddAttributePropertyDescriptor AdditionalDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                AdditionalDescriptor.AddAttribute(new LocalizedCategoryAttribute("ObjectsCategory"));
                return AdditionalDescriptor;
            }

            return base.FilterModify(OriginalPropertydescriptor);
        }
        #endregion
    }
}
