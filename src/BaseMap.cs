/*
 * Describes a rectangular map region whose position is the key managed by ItemWithPosition, with
 * length and width supplied by subclasses. The start point is a separate Point object kept in step
 * with the key. Editing it requests a new key through RequiredKey, and key changes write the
 * granted coordinates back into it. Its handler is removed and re-added around every code-driven
 * write, so those writes do not re-enter StartPoint_PropertyChanged.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// The KnownType and XmlInclude lists let the data contract and XML serializers handle the
    /// listed subclasses wherever a BaseMap is declared.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Map")]
    [KnownType(typeof(FrictionMap))]
    [KnownType(typeof(HeightMap))]
    [KnownType(typeof(HeightSineMap))]
    [KnownType(typeof(TrapezoidHeightMap))]
    [KnownType(typeof(TireMap))]
    [XmlInclude(typeof(FrictionMap))]
    [XmlInclude(typeof(HeightMap))]
    [XmlInclude(typeof(HeightSineMap))]
    [XmlInclude(typeof(TrapezoidHeightMap))]
    [XmlInclude(typeof(TireMap))]
    public abstract class BaseMap : ItemWithPosition<MapPoint>
    {
        [HelpID(528482311)]
        [LocalizedDisplayName("BaseMapName")]
        [LocalizedDescription("BaseMapNameDescription")]
        public override string Name { get => base.Name; set => base.Name = value; }

        /// <summary>
        /// A null or unchanged key is skipped. A new key instance passes through the base setter,
        /// then the start point is moved in place to the key's coordinates and change events are
        /// raised.
        /// </summary>
        internal override MapPoint Key
        {
            get
            {
                return base.Key;
            }

            set
            {
                if (value != null && value != base.Key)
                {
                    base.Key = value;

                    this.UpdateStartPoint(this.Key.X, this.Key.Y);
                }
            }
        }

        [LocalizedDisplayName("BaseMapType")]
        [SortOrder(90)]
        [HelpID(528482313)]
        [LocalizedDescription("BaseMapTypeDescription")]
        [XmlIgnore]
        public abstract MapTypes Type { get; }

        /// <summary>
        /// StartPoint lies on the centre line at the start edge, and the corners add LengthOfMap
        /// along X and half of WidthOfMap either way along Y, left being +Y. Example: start (10,
        /// 0), length 100 and width 4 give StartPointLeft (10, 2), StartPointRight (10, -2),
        /// EndPointLeft (110, 2) and EndPointRight (110, -2).
        /// </summary>
        [Browsable(false)]
        public virtual Point EndPointLeft
        {
            get
            {
                return new Point(this.StartPoint.X + this.LengthOfMap, this.StartPoint.Y + (this.WidthOfMap / 2));
            }
        }

        [Browsable(false)]
        public virtual Point EndPointRight
        {
            get
            {
                return new Point(this.StartPoint.X + this.LengthOfMap, this.StartPoint.Y - (this.WidthOfMap / 2));
            }
        }

        [Browsable(false)]
        public virtual Point StartPointLeft
        {
            get
            {
                return new Point(this.StartPoint.X, this.StartPoint.Y + (this.WidthOfMap / 2));
            }
        }

        [Browsable(false)]
        public virtual Point StartPointRight
        {
            get
            {
                return new Point(this.StartPoint.X, this.StartPoint.Y - (this.WidthOfMap / 2));
            }
        }

        private Point m_StartPoint;
        [DataMember(Name = "StartPoint")]
        [Browsable(false)]
        public Point StartPoint
        {
            get
            {
                return this.m_StartPoint;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // A MapPoint tagged with the runtime type is requested. If the value already has
                // the key's coordinates, RequiredKey ignores it, the check below passes and the
                // value object itself becomes the start point. If the granted key ends up
                // elsewhere, the value is not adopted.
                this.RequiredKey = new MapPoint(value, this.GetType());
                if (this.Key.X != value.X || this.Key.Y != value.Y)
                {
                    // wait for event
                    return;
                }

                this.UpdateStartPoint(value);
            }
        }

        /// <summary>
        /// Exposes the requested key to the property grid. Editing its X or Y in place fires
        /// ItemWithPosition's position handler, which asks for a new key.
        /// </summary>
        [HelpID(528482312)]
        [LocalizedDisplayName("BaseMapStartPoint")]
        [LocalizedDescription("BaseMapStartPointDescription")]
        [SortOrder(70)]
        public MapPoint StartPointForXGrid
        {
            get
            {
                return this.RequiredKey;
            }
        }

        private string m_Texture;
        [DataMember(Name = "Texture")]
        [Browsable(false)]
        public string Texture
        {
            get
            {
                return this.m_Texture;
            }

            set
            {
                if (value != null && this.Texture != value)
                {
                    this.m_Texture = value;
                    this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("Texture"));
                }
            }
        }        
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the BaseMap class.
        /// </summary>
        public BaseMap()
            : base()
        {
            // Constructors do not run during data contract deserialization, so the setup lives in
            // the two serialization callbacks and is called here by hand in the same order.
            this.InitBaseMap(new StreamingContext());
            this.PrepareBaseMap(new StreamingContext());
        }
        #endregion Constructor

        [OnDeserializing]
        private void InitBaseMap(StreamingContext c)
        {
            // for backward compatibility:
            this.Texture = String.Empty;

            // The start point is built from the key the base class has already created.
            // PropertyName makes key synchronisation report its changes as StartPoint.
            m_StartPoint = new Point(this.Key);
            PropertyName = "StartPoint";
        }

        [OnDeserialized]
        private void PrepareBaseMap(StreamingContext c)
        {
            // for backward compatibility:
            Key.MapType = GetType();
            // Both the granted and the requested key are tagged with the runtime subclass type.
            this.RequiredKey.MapType = GetType();

            // On loading, the key or start point setter may have subscribed already, so the
            // handler is removed first to keep one subscription; UpdateStartPoint and
            // RefreshInternalEventHandler keep it attached to the current instance.
            this.m_StartPoint.PropertyChanged -= new PropertyChangedEventHandler(StartPoint_PropertyChanged);
            this.m_StartPoint.PropertyChanged += new PropertyChangedEventHandler(StartPoint_PropertyChanged);
        }

        internal abstract double LengthOfMap { get; }

        internal abstract double WidthOfMap { get; }

        /// <summary>
        /// Runs when X or Y of the current start point object is changed directly. The new
        /// coordinates are requested as a key, then the start point is reset to whatever key was
        /// granted, so a rejected move restores the old coordinates.
        /// </summary>
        private void StartPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RequiredKey = new MapPoint(this.m_StartPoint, this.GetType());

            this.UpdateStartPoint(Key.X, Key.Y);

            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("StartPointForXGrid"));
            this.EmitObjectChanged(this, new EventArgs());
        }

        /// <summary>
        /// Moves the existing start point object in place. The handler is detached while X and Y
        /// are written, so each write does not trigger another key request.
        /// </summary>
        private void UpdateStartPoint(double X, double Y)
        {
            this.m_StartPoint.PropertyChanged -= new PropertyChangedEventHandler(StartPoint_PropertyChanged);
            this.m_StartPoint.X = X;
            this.m_StartPoint.Y = Y;
            this.m_StartPoint.PropertyChanged += new PropertyChangedEventHandler(StartPoint_PropertyChanged);

            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("StartPointForXGrid"));
            this.EmitObjectChanged(this, new EventArgs());
        }

        /// <summary>
        /// Replaces the start point object itself and moves the subscription from the old instance
        /// to the new one, so the old point no longer drives this map.
        /// </summary>
        private void UpdateStartPoint(Point P)
        {
            this.m_StartPoint.PropertyChanged -= new PropertyChangedEventHandler(StartPoint_PropertyChanged);
            this.m_StartPoint = P;
            this.m_StartPoint.PropertyChanged += new PropertyChangedEventHandler(StartPoint_PropertyChanged);

            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("StartPointForXGrid"));
            this.EmitObjectChanged(this, new EventArgs());
        }

        #region for inherited classes

        /// <summary>
        /// Reattaches the start point handler, then the key handlers in the base. Removing before
        /// adding keeps a single subscription even when this is called repeatedly.
        /// </summary>
        internal override void RefreshInternalEventHandler()
        {
            this.m_StartPoint.PropertyChanged -= new PropertyChangedEventHandler(StartPoint_PropertyChanged);
            this.m_StartPoint.PropertyChanged += new PropertyChangedEventHandler(StartPoint_PropertyChanged);
            base.RefreshInternalEventHandler();
        }

        #endregion

        #region ElementBase Members

        public override string ToString()
        {
            // Lengths use the "0.##" format, so 12.345 shows as 12.35 and 12 as 12 before the m
            // suffix.
            return base.ToString()
                + "   |   "
                + Properties.Resources.BaseMapStartPoint + ": "
                + StartPoint
                + "   |   "
                + Properties.Resources.Length + ": "
                + string.Format("{0:0.##}", this.LengthOfMap) + "m"
                + "   |   "
                + Properties.Resources.Width + ": "
                + string.Format("{0:0.##}", this.WidthOfMap) + "m"
                + "   |   "
                + Properties.Resources.ItemType + ": "
                + this.Type;
        }

        public override void CopyFrom(Element Item)
        {
            // The base copy transfers the name. The texture is copied only from another BaseMap,
            // and the start point and key stay as they are.
            base.CopyFrom(Item);
            if (Item is BaseMap)
            {
                this.Texture = (Item as BaseMap).Texture;
            }
        }

        #endregion ElementBase Members
    }
}
