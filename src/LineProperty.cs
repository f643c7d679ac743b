/*
 * Models the lane-marking line kinds of a road and lets a property grid edit them. The abstract
 * base hands every new instance an ID from a counter shared by all line kinds. CreateLine turns a
 * LineTypes value into a concrete object, and for combined kinds it attaches a second, outer line.
 * SimpleLineProperty holds the width, colour and texture of one painted line.
 * ComplexSolidLineProperty wraps a SimpleLineProperty as its outer line, pushes width, colour,
 * length and ratio changes down to it, and forwards the outer line's change events. After
 * construction, deserialization or CopyFrom it rebuilds the forwarding and the fields that are not
 * serialized.
 */
using System;
using System.Xml.Serialization;
using torneTec.Visualization;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using System.Security;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Abstract base of all line kinds; the XmlInclude and KnownType lists let the XML and data
    /// contract serializers write and read the concrete subclasses through a LineProperty
    /// reference.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(torneTec.ModelDesk.RoadGenerator.Data.XGrid.LinePropertyConverter))]
    [XmlInclude(typeof(RoadGenerator.Data.NoneLineProperty))]
    [XmlInclude(typeof(RoadGenerator.Data.SimpleLineProperty))]
    [XmlInclude(typeof(RoadGenerator.Data.BrokenLineProperty))]
    [XmlInclude(typeof(RoadGenerator.Data.ComplexBrokenLineProperty))]
    [XmlInclude(typeof(RoadGenerator.Data.ComplexSolidLineProperty))]
    [XmlInclude(typeof(RoadGenerator.Data.RaceLineProperty))]
    [DataContract(Name="LineProperty")]
    [KnownType(typeof(RoadGenerator.Data.NoneLineProperty))]
    [KnownType(typeof(RoadGenerator.Data.SimpleLineProperty))]
    [KnownType(typeof(RoadGenerator.Data.BrokenLineProperty))]
    [KnownType(typeof(RoadGenerator.Data.ComplexBrokenLineProperty))]
    [KnownType(typeof(RoadGenerator.Data.ComplexSolidLineProperty))]
    [KnownType(typeof(RoadGenerator.Data.RaceLineProperty))]
    public abstract class LineProperty : Element
    {
        /// <summary>
        /// A single counter shared by every LineProperty subclass for the life of the process; only
        /// the ID setter advances it, and nothing here resets it.
        /// </summary>
        static long m_MaxID = 0;
        public static long MaxID { get { return m_MaxID; } protected set { m_MaxID = value; } }
        /// <summary>
        /// Because the DataMember sits on the field, data contract loading writes the ID straight
        /// into it, bypasses the setter and does not advance m_MaxID.
        /// </summary>
        [DataMember(Name="ID")] private long m_ID;
        [XmlIgnore]
        [HelpIDAttribute(528482352), LocalizedCategory("LinesCategory"), 
        LocalizedDisplayName("LinesWidthOfLine"), LocalizedDescription("LinesWidthOfLineDescription"), 
        SortOrder(50), StringFormat("{0:0.##}"),
        Unit("m")
        ]
        public abstract double WidthOfLine{ get;}
        [Browsable(false)]
        public abstract LineTypes Type { get; }

        /// <summary>
        /// The getter reports the derived Type and the setter discards its value, so a serialized
        /// LineType is written out but has no effect on load; the kind comes from the concrete
        /// class and, for complex lines, from the outer line.
        /// </summary>
        [Browsable(false)]
        [DataMember(Name="LineType")]
        public LineTypes LineType
        {
            get { return Type; }
            set {  }
        }
        [Browsable(false)]
        [XmlIgnore]
        public abstract double TypeNumeric { get; }


        [Browsable(false)]
        public long ID
        {
            get { return m_ID; }
            // Only the next free number is accepted: with MaxID at 7, setting 8 stores it and
            // moves MaxID to 8, while setting 5 or 12 is silently ignored and raises no event.
            set
            {
                if (value != m_ID)
                {
                    if (value == (m_MaxID + 1))
                    {
                        m_ID = value;
                        m_MaxID++;
                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("ID"));
                    }
                }
            }
        }

        /// <summary>
        /// True only when Type is none of the eight listed kinds. The complex classes use it to
        /// decide whether to keep the outer line in sync and whether to show or hide some grid
        /// properties.
        /// </summary>
        internal bool NewLineTypeFound
        {
            get
            {
                switch (Type)
                {
                    case LineTypes.None:
                    case LineTypes.Dash:
                    case LineTypes.Solid:
                    case LineTypes.DashSolid:
                    case LineTypes.SolidDash:
                    case LineTypes.Race:
                    case LineTypes.DoubleSolid:
                    case LineTypes.DoubleDash:
                        return false;

                }
                return true;
            }
        }
        /// <summary>
        /// Takes the next number from the shared counter, so every constructed line, including an
        /// outer line created inside a complex line, uses up one ID.
        /// </summary>
        public LineProperty()
        {
            ID = MaxID + 1;
        }

        

        /// <summary>
        /// Maps a line kind to a fresh object. The combined kinds get a replacement outer line:
        /// DashSolid uses a complex broken line with a simple outer line, SolidDash a complex solid
        /// line with a broken outer line, DoubleSolid and DoubleDash pair like classes, and any
        /// unlisted value falls back to the SolidDash layout.
        /// </summary>
        public static LineProperty CreateLine(LineTypes NewLineType)
        {
            LineProperty LP;
            switch (NewLineType)
            {
                case LineTypes.None:
                    LP = new NoneLineProperty();
                    break;
                case LineTypes.Dash:
                    LP = new BrokenLineProperty();                    
                    break;
                case LineTypes.Solid:
                    LP = new SimpleLineProperty();
                    break;
                
                case LineTypes.DashSolid:
                    LP = new ComplexBrokenLineProperty();
                    ((ComplexBrokenLineProperty)LP).AdditionalOuterLine = new SimpleLineProperty();
                    break;
                case LineTypes.SolidDash:
                    LP = new ComplexSolidLineProperty();
                    ((ComplexSolidLineProperty)LP).AdditionalOuterLine = new BrokenLineProperty();
                    break;

                case LineTypes.Race:
                    LP = new RaceLineProperty();
                    break;

                case LineTypes.DoubleSolid:
                    LP = new ComplexSolidLineProperty();
                    ((ComplexSolidLineProperty)LP).AdditionalOuterLine = new SimpleLineProperty();
                    break;
                           

                case LineTypes.DoubleDash:
                    LP = new ComplexBrokenLineProperty();
                    ((ComplexBrokenLineProperty)LP).AdditionalOuterLine = new BrokenLineProperty();
                    break;

                default :
                    LP = new ComplexSolidLineProperty();
                    ((ComplexSolidLineProperty)LP).AdditionalOuterLine = new BrokenLineProperty();

                    break;

            }

            return LP;

        }

        /// <summary>
        /// Copies nothing here, so subclasses calling base.CopyFrom never take over the source's
        /// ID.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            
        }

        
    }

    /// <summary>
    /// A single solid line; its Type is always Solid, and its width and colour are the values the
    /// complex lines mirror into their outer lines.
    /// </summary>
    [Serializable]
    [DataContract(Name="SimpleLineProperty")]
    public class SimpleLineProperty : LineProperty
    {
        private double m_Width;
        private string m_Texture;
        private LineColors m_LineColor;
        /// <summary>
        /// Not serialized. The OnDeserializing step resets it to true, and ComplexSolidLineProperty
        /// sets it to false on a broken outer line so the grid binding on Width and LineColor locks
        /// those fields.
        /// </summary>
        private bool m_IsWidthAndLineColorEditable;

        

        [Browsable(false)]
        public bool IsWidthAndLineColorEditable
        {
            get
            {
                return m_IsWidthAndLineColorEditable;
            }
            internal set
            {
                if (m_IsWidthAndLineColorEditable != value)
                {
                    m_IsWidthAndLineColorEditable = value;
                }
            }
        }

        /// <summary>
        /// Runs the same default setup that deserialization runs, so a constructed line and a
        /// freshly loaded one start from identical values.
        /// </summary>
        public SimpleLineProperty():base()
        {
            InitSimpleLineProperty(new StreamingContext());
        }
        /// <summary>
        /// The data contract serializer does not run constructors, so this OnDeserializing callback
        /// fills in defaults before the stored members are written over them.
        /// </summary>
        [OnDeserializing]
        void InitSimpleLineProperty(StreamingContext c)
        {
            m_Width = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.Width;
            m_Texture = String.Empty;
            m_LineColor = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.LineColor;
            m_IsWidthAndLineColorEditable = true;
        }

        /// <summary>
        /// Copies the fields directly rather than through the setters, so no change events fire and
        /// the Width range check is skipped; a source that is not a SimpleLineProperty leaves
        /// everything unchanged.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            SimpleLineProperty SimpleLineProp = Item as SimpleLineProperty;
            if (SimpleLineProp != null)
            {
                m_Texture = SimpleLineProp.Texture;
                m_Width = SimpleLineProp.Width;
                m_LineColor = SimpleLineProp.LineColor;
            }

        }


        public override double WidthOfLine
        {
            get { return Width; }
        }
        public override LineTypes Type
        {
            get { return LineTypes.Solid; }
        }
        /// <summary>
        /// Adds the underlying numbers of the kind and the colour; if they were 1 and 2 the result
        /// would be 3. The None branch matters only for overrides of Type, such as a complex line
        /// with no outer line.
        /// </summary>
        public override double TypeNumeric
        {
            get { return (Type == LineTypes.None) ? 0 : (double)Type + (double)LineColor; }
        }
        [LocalizedCategory("LinesCategory"),
        LocalizedDisplayName("LinesWidth"),
         LocalizedDescription("LinesWidthDescription"), SortOrder(60),
        DependencyInvokeBinding("IsWidthAndLineColorEditable",true),
        StringFormat("{0:0.##}"),
        Unit("m"),
        RangeCheck(0, 1000000)        
        ]
        [HelpIDAttribute(528482353)]
        [DataMember(Name="Width")]
        public virtual double Width
        {
            get { return m_Width; }
            set
            {
                // Rejects a value that differs from the current width by less than
                // MinimalDoubleValue, or lies outside MinimalDoubleValue to 1000000. When
                // MinimalDoubleValue is positive, zero and negative widths are dropped without
                // notice.
                if (Math.Abs(Width - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                     value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                    value <= 1000000)
                {
                    m_Width = value; EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
                }
            }
        }
        [Browsable(false)]
        [DataMember(Name="Texture")]
        public virtual string Texture
        {
            get { return m_Texture; }
            // Null and unchanged values are ignored, so the texture never becomes null through
            // this setter.
            set { if (value != null && value != Texture) { m_Texture = value; EmitPropertyChangedEvent(new PropertyChangedEventArgs("Texture")); } }
        }

        

        [HelpIDAttribute(528482354),
        LocalizedCategory("LinesCategory"), DependencyInvokeBinding("IsWidthAndLineColorEditable",true),
        LocalizedDisplayName("LinesLineColor"), LocalizedDescription("LinesLineColorDescription"), SortOrder(10)]  
        [DataMember(Name="LineColor")]
        public virtual LineColors LineColor
        {
            get { return m_LineColor; }
            set
            {
                if (value != LineColor) { m_LineColor = value; EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineColor")); }
            }
        }
    }
    /// <summary>
    /// A solid line paired with an outer line. Its Type is inferred from the class of that outer
    /// line, and length and ratio settings for a dashed second line are kept both here and on the
    /// outer line.
    /// </summary>
    [Serializable]
    [DataContract(Name="ComplexSolidLineProperty")]
    public class ComplexSolidLineProperty : SimpleLineProperty
    {
        private double m_LineDistance;
        private SimpleLineProperty m_AdditionalOuterLine;
        private double m_LengthOfSecondLine;
        private LineDistanceRatio m_LineDistanceRatioOfSecondLine;
        
        /// <summary>
        /// For a simple outer line and a known kind, LineDistance equals Width, so a width of 0.12
        /// gives 0.12 + 0.12 + 0.12 = 0.36.
        /// </summary>
        public override double WidthOfLine
        {
            get { return base.WidthOfLine + LineDistance + AdditionalOuterLine.WidthOfLine;}
        }
        public override double Width
        {
            get
            {
                return base.Width;
            }
            // Writes the same value to the outer line so both lines stay equally wide. For known
            // kinds LineDistance reads back as Width, so a LineDistance change is raised as well.
            set
            {
                base.Width = value;
                AdditionalOuterLine.Width = value;
                if (!NewLineTypeFound)
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineDistance"));
                
            }
        }
        public override LineColors LineColor
        {
            
            get
            {
                return base.LineColor;
            }
            // The outer line is recoloured only for the eight known kinds. Its locked editing flag
            // for SolidDash affects only the grid, not this setter.
            set
            {
                base.LineColor = value;
                if (!NewLineTypeFound)
                    AdditionalOuterLine.LineColor = value;
            }
        }

        /// <summary>
        /// SolidDash when the outer line is a BrokenLineProperty, DoubleSolid for any other outer
        /// line, and None only when there is no outer line.
        /// </summary>
        public override LineTypes Type
        {
            get
            {
                if (AdditionalOuterLine is BrokenLineProperty)
                    return LineTypes.SolidDash;
                if (AdditionalOuterLine != null)
                    return LineTypes.DoubleSolid;
                return LineTypes.None;
            }
        }
        

        [HelpIDAttribute(528482355),
        LocalizedDescription("LinesLineDistanceDescription"),
        LocalizedCategory("LinesCategory"),
        LocalizedDisplayName("LinesLineDistance"), SortOrder(15),
        StringFormat("{0:0.##}"),
        Unit("m"), DependencyInvokeBinding("IsLineDistanceRatioEditable",true)]
        [DataMember(Name="LineDistance")]
        public double LineDistance
        {
            get
            {
                // For every known kind the distance between the lines equals the line width, so
                // the stored m_LineDistance is returned only for kinds outside the eight listed.
                switch (this.Type)
                {
                    case LineTypes.None:
                    case LineTypes.Dash:
                    case LineTypes.Solid:
                    case LineTypes.DashSolid:
                    case LineTypes.SolidDash:
                    case LineTypes.Race:
                    case LineTypes.DoubleSolid:
                    case LineTypes.DoubleDash:
                        return Width;

                    default:
                        return m_LineDistance;
                }
            }
            set
            {
                // Compares with the stored field, not the getter, and ignores negative values. A
                // stored value changes what is read back only for unknown kinds.
                if (Math.Abs(m_LineDistance - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                    value >= 0)
                {
                    m_LineDistance = value;  EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineDistance"));
                }
            }
        }
        [DependencyInvokeBinding("IsAdditionalOuterLineEditable", true)]        
        [DataMember(Name="AdditionalOuterLine")]
        public SimpleLineProperty AdditionalOuterLine
        {
            
            get { return m_AdditionalOuterLine; }
            set
            {
                // Null and the same instance are ignored, so there is always an outer line once
                // the constructor or deserializing setup has run.
                if (value != null)
                {
                    if (value != m_AdditionalOuterLine)
                    {
                        // The old line is unhooked before replacement so it no longer forwards its
                        // changes into this object after it is dropped.
                        m_AdditionalOuterLine.PropertyChanged -= EmitPropertyChangedEvent;
                        m_AdditionalOuterLine = value;
                        // Type is evaluated after the assignment, so this locks width and colour
                        // editing exactly when the new outer line is broken.
                        if (this.Type == LineTypes.SolidDash)
                            this.AdditionalOuterLine.IsWidthAndLineColorEditable = false;
                        m_AdditionalOuterLine.PropertyChanged += EmitPropertyChangedEvent;
                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("AdditionalOuterLine"));
                    }
                }
            }
        }

        /// <summary>
        /// Derived and read-only: if the ratio's underlying value were 20, a length of 3 would give
        /// 3 * 10 / 20 = 1.5. The empty setter discards input, and an underlying ratio of 0 yields
        /// an infinite or NaN double instead of throwing.
        /// </summary>
        [HelpIDAttribute(528482356),
        LocalizedDisplayName("LinesGap"), LocalizedDescription("LinesGapDescription"),
        LocalizedCategory("LinesCategory"),
        StringFormat("{0:0.##}"), SortOrder(20), Unit("m"), ReadOnly(true)]
        public double GapOfSecondLine { get { return LengthOfSecondLine * 10 / (int)LineDistanceRatioOfSecondLine; } set { } }



        [HelpIDAttribute(528482357),
        LocalizedDescription("LinesLengthDescription"),
        LocalizedCategory("LinesCategory"),
        StringFormat("{0:0.##}"),
        LocalizedDisplayName("LinesLength"), 
        SortOrder(40), Unit("m")]
        public double LengthOfSecondLine
        {
            get { return m_LengthOfSecondLine; }
            set {
                // Ignores negative values and changes smaller than MinimalDoubleValue. It also
                // pushes the length to a broken outer line and raises GapOfSecondLine, because the
                // gap is computed from the length.
                if (Math.Abs(m_LengthOfSecondLine - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                    value >= 0)
                {
                    this.m_LengthOfSecondLine = value;
                    if (this.AdditionalOuterLine is BrokenLineProperty)
                        (this.AdditionalOuterLine as BrokenLineProperty).Length = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LengthOfSecondLine"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("GapOfSecondLine"));
                }
            }
        }
        [HelpIDAttribute(528482358),
        LocalizedDisplayName("LinesLineDistanceRatio"), LocalizedCategory("LinesCategory"),
        LocalizedDescription("LinesLineDistanceRatioDescription")
        , SortOrder(30)]
        public LineDistanceRatio LineDistanceRatioOfSecondLine
        {
            get { return m_LineDistanceRatioOfSecondLine; }
            // Unlike the other setters there is no change check, so events fire even when the same
            // ratio is assigned again.
            set { m_LineDistanceRatioOfSecondLine = value;
                if (this.AdditionalOuterLine is BrokenLineProperty)
                    (this.AdditionalOuterLine as BrokenLineProperty).LineDistanceRatio = value;
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineDistanceRatioOfSecondLine"));
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("GapOfSecondLine")); }
        }
        

        [Browsable(false)]
        public bool IsAdditionalOuterLineEditable
        {
            get
            {
                // SolidDash is left out of the list, so the outer line is editable for SolidDash
                // and for any unknown kind. FilterModify separately hides the outer line for every
                // known kind.
                switch (this.Type)
                {
                    case LineTypes.None:
                    case LineTypes.Dash:
                    case LineTypes.Solid:
                    case LineTypes.DashSolid:
                    case LineTypes.Race:
                    case LineTypes.DoubleSolid:
                    case LineTypes.DoubleDash:
                        return false;
                    default:
                        return true;
                }
            }
        }

        [Browsable(false)]
        public bool IsLineDistanceRatioEditable
        {
            get
            {
                // Governs LineDistance through its grid binding; all eight known kinds return
                // false, so LineDistance is editable only for unknown kinds.
                switch (this.Type)
                {
                    case LineTypes.None:
                    case LineTypes.Dash:
                    case LineTypes.Solid:
                    case LineTypes.DashSolid:
                    case LineTypes.SolidDash:
                    case LineTypes.Race:
                    case LineTypes.DoubleSolid:
                    case LineTypes.DoubleDash:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Runs the deserializing setup and then the deserialized fix-up in the same order the
        /// serializer would, after the base constructor has assigned the ID and the simple-line
        /// defaults.
        /// </summary>
        public ComplexSolidLineProperty() :base()
        {
            InitComplexSolidLineProperty(new StreamingContext());
            PrepareComplexSolidLineProperty(new StreamingContext());
        }
        [OnDeserializing]
        void InitComplexSolidLineProperty(StreamingContext c)
        {
            m_AdditionalOuterLine = new SimpleLineProperty();
            m_LineDistance = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.LineDistance;
            // Starts from a field value of zero, so a default length within MinimalDoubleValue of
            // zero is not stored.
            this.LengthOfSecondLine = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.Length;
            LineDistanceRatioOfSecondLine = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.LineDistanceRatio;
            
            
        }
        /// <summary>
        /// Rewires event forwarding after deserialization, because events are not serialized; the
        /// AdditionalOuterLine setter may already have hooked the loaded line, so it is unhooked
        /// first. For SolidDash the length and ratio fields are read back from the broken outer
        /// line, which holds the deserialized values.
        /// </summary>
        [OnDeserialized]
        void PrepareComplexSolidLineProperty(StreamingContext c)
        {
            m_AdditionalOuterLine.PropertyChanged -= EmitPropertyChangedEvent;
            m_AdditionalOuterLine.PropertyChanged += EmitPropertyChangedEvent;

            if(this.Type == LineTypes.SolidDash )
            {
                m_LengthOfSecondLine = (m_AdditionalOuterLine as BrokenLineProperty).Length;
                m_LineDistanceRatioOfSecondLine = (m_AdditionalOuterLine as BrokenLineProperty).LineDistanceRatio;
            }
        }
        /// <summary>
        /// After the base copy of width, colour and texture, the source's outer line is copied into
        /// this object's existing outer line. This keeps this object's outer line class and
        /// therefore its Type.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            ComplexSolidLineProperty ComplexSolidLineProp = Item as ComplexSolidLineProperty;
            if (ComplexSolidLineProp != null)
            {
                m_AdditionalOuterLine.CopyFrom(ComplexSolidLineProp.AdditionalOuterLine);
                // The source getter returns its Width for known kinds, so the copied distance is
                // often the width rather than the source's stored field.
                m_LineDistance = ComplexSolidLineProp.LineDistance;
                


            }
            // Uses the setters, so the outer line gets the same width and colour and raises change
            // events that are forwarded through this object.
            if (this.Type == LineTypes.SolidDash || this.Type == LineTypes.DoubleSolid ||
                this.Type == LineTypes.DashSolid || this.Type == LineTypes.DoubleDash)
            {
                m_AdditionalOuterLine.Width = this.Width;
                m_AdditionalOuterLine.LineColor = this.LineColor;
            }
            // As after loading, SolidDash reads its second line's length and ratio from the broken outer line.
            if (this.Type == LineTypes.SolidDash)
            {
                m_LengthOfSecondLine = (m_AdditionalOuterLine as BrokenLineProperty).Length;
                m_LineDistanceRatioOfSecondLine = (m_AdditionalOuterLine as BrokenLineProperty).LineDistanceRatio;
            }
        }
        /// <summary>
        /// Property grid filter in which returning null hides a property. The three second-line
        /// properties are shown only for SolidDash, and every other property passes through
        /// unchanged.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            if (OriginalPropertydescriptor == null)
                return OriginalPropertydescriptor;
                      
        

            if (OriginalPropertydescriptor.Name.Equals("GapOfSecondLine") || 
                OriginalPropertydescriptor.Name.Equals("LengthOfSecondLine") ||
                OriginalPropertydescriptor.Name.Equals("LineDistanceRatioOfSecondLine"))
                if (this.Type == LineTypes.SolidDash)
                    return OriginalPropertydescriptor;
                else
                    return null;

            // The outer line is hidden for every known kind; for other kinds the descriptor is
            // returned as is.
            if (OriginalPropertydescriptor.Name.Equals("AdditionalOuterLine"))
                if (!NewLineTypeFound)
                    return null;



            return OriginalPropertydescriptor;
        }
        
    }
}
