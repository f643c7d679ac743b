/*
 * Defines editable road map elements shown in a property grid: a map of repeated height profiles,
 * a trapezoid variant that adds a slope angle, an abstract road surface with friction, tire
 * condition and texture, and a base element carrying author, description and creation date.
 * Setters ignore values they reject without throwing, and raise a property-changed event only when
 * they store a value. In the profile map, Length, ProfileLength and Distance together fix
 * MaxProfileCount, and each of their setters re-clamps ProfileCount through CheckProfileCount.
 * WriteMAT flattens a map into a numeric array, which the trapezoid class extends by one entry.
 */
using System;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;


namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// A region map holding ProfileCount profiles of length ProfileLength and height Height,
  /// separated by Distance, with the count kept no larger than what fits into Length.
  /// </summary>
  [Serializable]
  [DataContract(Name = "HeightSineMap")]
  public class HeightSineMap : RegionMap
  {
    /// <summary>
    /// The constructor assigns these fields directly from defaults, so those first values skip the
    /// setters' checks and raise no events.
    /// </summary>
    private double m_Height;
    private double m_ProfileLength;
    private int m_ProfileCount;
    private double m_Distance;

    /// <summary>
    /// Storage and validation stay in RegionMap; this override then re-clamps ProfileCount, because
    /// MaxProfileCount depends on Length. RegionMap's constructor sets Length through this override
    /// before this class's constructor body runs. At that point ProfileLength and Distance are
    /// still zero, so MaxProfileCount is int.MaxValue and no clamping happens.
    /// </summary>
    [LocalizedDisplayName("HeightSineMapLength")]
    public override double Length
    {
      get
      {
        return base.Length;
      }
      set
      {
        base.Length = value;
        EmitPropertyChangedEvent(new PropertyChangedEventArgs("MaxProfileCount"));
        CheckProfileCount();
      }
    }

    /// <summary>
    /// Returns a fixed enumerator for this map kind; TrapezoidHeightMap overrides it with its own.
    /// </summary>
    [LocalizedCategory("HeightSineMapCategory")]
    public override MapTypes Type
    {
      get
      {
        return MapTypes.HeightSineMap;
      }
    }

    /// <summary>
    /// The height of the road.
    /// </summary>
    [DataMember(Name = "Height")]
    [SortOrder(40)]
    [UnitAttribute("m")]
    [LocalizedDescription("HeightSineMapHeightDescription")]
    [LocalizedDisplayName("HeightSineMapHeight")]
    [HelpIDAttribute(528482316)]
    [StringFormat("{0:0.##}")]
    public double Height
    {
      get
      {
        return m_Height;
      }
      set
      {
        // Changes smaller than MinimalDoubleValue are ignored. No lower bound is enforced, and
        // since Height does not enter MaxProfileCount, the profile count is not re-checked here.
        if (Math.Abs(Height - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          m_Height = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Height"));
          EmitObjectChanged(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// The length of one profile.
    /// </summary>
    [DataMember(Name = "ProfileLength")]
    [SortOrder(30)]
    [UnitAttribute("m")]
    [LocalizedDescription("HeightSineMapProfileLengthDescription")]
    [LocalizedDisplayName("HeightSineMapProfileLength")]
    [HelpIDAttribute(528482317)]
    [StringFormat("{0:0.##}")]
    public double ProfileLength
    {
      get
      {
        return m_ProfileLength;
      }
      set
      {
        if (Math.Abs(ProfileLength - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          // A profile length below MinimalDoubleValue, zero and negatives included, is dropped
          // silently and the old value kept.
          if (value < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
          {
            return;
          }
          m_ProfileLength = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("ProfileLength"));
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("MaxProfileCount"));
          // A longer profile lowers MaxProfileCount, so the current count may now need clamping.
          CheckProfileCount();
        }
      }
    }

    /// <summary>
    /// How many profiles the map has.
    /// </summary>
    [DataMember(Name = "ProfileCount")]
    [SortOrder(20)]
    [LocalizedDescription("HeightSineMapProfileCountDescription")]
    [LocalizedDisplayName("HeightSineMapProfileCount")]
    [HelpIDAttribute(528482318)]
    [StringFormat("{0:0.##}")]
    public int ProfileCount
    {
      get
      {
        return m_ProfileCount;
      }
      set 
      {
        // Negative values and values above MaxProfileCount are dropped rather than clamped;
        // clamping happens in CheckProfileCount.
        if (ProfileCount != value && value <= MaxProfileCount && value >= 0)
        {
          m_ProfileCount = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("ProfileCount"));
          EmitObjectChanged(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// The distance between the profiles.
    /// </summary>
    [DataMember(Name = "Distance")]
    [SortOrder(15)]
    [UnitAttribute("m")]
    [LocalizedDescription("HeightSineMapDistanceDescription")]
    [LocalizedDisplayName("HeightSineMapDistance")]
    [HelpIDAttribute(528482319)]
    [StringFormat("{0:0.##}")]
    public double Distance
    {
      get
      {
        return m_Distance;
      }
      set
      {
        if (Math.Abs(Distance - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
        {
          // Negative distances are rejected; zero is accepted and leaves no gap between profiles.
          if (value < 0.0)
          {
            return;
          }
          m_Distance = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Distance"));
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("MaxProfileCount"));
          CheckProfileCount();
        }
      }
    }

    /// <summary>
    /// Maximal count of profiles.
    /// </summary>
    [SortOrder(10)]
    [LocalizedDescription("HeightSineMapMaxProfileCountDescription")]
    [LocalizedDisplayName("HeightSineMapMaxProfileCount")]
    [HelpIDAttribute(528482320)]
    [StringFormat("{0:0.##}")]
    public int MaxProfileCount
    {
      get
      {
        // Counts how many profiles fit into Length when each one but the last is followed by a gap
        // of Distance. Adding one Distance to Length covers the missing final gap, and the int
        // cast truncates. Example: Length 100, ProfileLength 10, Distance 5 gives 105 / 15 = 7,
        // and 7 profiles with 6 gaps take 70 + 30 = 100. A non-positive denominator returns
        // int.MaxValue, leaving ProfileCount unbounded.
        if (ProfileLength + Distance > 0.0) 
          return ((int)((Length + Distance) / (ProfileLength + Distance)));
        else
          return int.MaxValue;
      }
    }

    /// <summary>
    /// Displays information about this height sine map.
    /// </summary>
    [SortOrder(5)]
    [LocalizedDescription("HeightSineMapShowInformationDescription")]
    [LocalizedDisplayName("HeightSineMapShowInformation")]
    [HelpIDAttribute(528482321)]
    public virtual InformationImage ShowInformation
    {
      get
      {
        // A new InformationImage is built from Resources.Bumps_Sinus on each read; the trapezoid
        // class supplies its own image.
        return new InformationImage(Resources.Bumps_Sinus);
      }
    }
    /// <summary>
    /// Creates a height sine map with default settings
    /// </summary>
    public HeightSineMap()
    {
      // Length and Width were already set by RegionMap's constructor before these direct field
      // assignments run.
      m_Height = DefaultValue.Instance.Roads.Maps.Height;
      m_ProfileLength = DefaultValue.Instance.Roads.Maps.ProfileLength;
      m_Distance = DefaultValue.Instance.Roads.Maps.Distance;
      m_ProfileCount = DefaultValue.Instance.Roads.Maps.ProfileCount;
    }
    public override string ToString()
    {
      // Appends height, profile length and profile count to the base text, with two decimals at
      // most; Distance is not included.
      return base.ToString() + "   |   " + Resources.HeightSineMapHeight + ": " + string.Format("{0:0.##}", Height) + "m   |   " + Resources.HeightSineMapProfileLength + ": " + string.Format("{0:0.##}", ProfileLength) + "m   |   " + Resources.HeightSineMapProfileCount + ": " + ProfileCount;
    }
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);
      HeightSineMap HSM = Item as HeightSineMap;
      if (HSM != null)
      {
        // base.CopyFrom has already copied Length and Width through RegionMap.CopyFrom, so the
        // MaxProfileCount checks run by these setters use the source's Length.
        Distance = HSM.Distance;
        Height = HSM.Height;
        // ProfileLength goes first, so ProfileCount is checked against the new maximum.
        ProfileLength = HSM.ProfileLength;
        ProfileCount = HSM.ProfileCount;
      }
    }
    public override double[] WriteMAT()
    {
      // Layout: a fixed leading value, StartPoint.X, the smaller y edge of a strip centred on
      // StartPoint.Y (Y 3 with Width 4 gives 1), Width, ProfileLength, Height, Distance and
      // ProfileCount. TrapezoidHeightMap.WriteMAT relies on this order and length.
      return new double[] { 55558.0, StartPoint.X, StartPoint.Y - Width / 2, Width, ProfileLength, Height, Distance, ProfileCount };
    }
    protected override System.ComponentModel.PropertyDescriptor FilterModify(System.ComponentModel.PropertyDescriptor OriginalPropertydescriptor)
    {
      // Each listed property is moved under the HeightSineMapCategory heading of the property grid
      // by wrapping its descriptor with an added category attribute; any other property goes to
      // the base filter.
      if (OriginalPropertydescriptor.Name.Equals("Name")
            || OriginalPropertydescriptor.Name.Equals("StartPointForXGrid")
            || OriginalPropertydescriptor.Name.Equals("Length")
            || OriginalPropertydescriptor.Name.Equals("Width")
            || OriginalPropertydescriptor.Name.Equals("Height")
            || OriginalPropertydescriptor.Name.Equals("ProfileLength")
            || OriginalPropertydescriptor.Name.Equals("ProfileCount")
            || OriginalPropertydescriptor.Name.Equals("Distance")
            || OriginalPropertydescriptor.Name.Equals("MaxProfileCount")
            || OriginalPropertydescriptor.Name.Equals("ShowInformation"))
      {
        AddAttributePropertyDescriptor addAttributePropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
        addAttributePropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("HeightSineMapCategory"));//Kategorie von HeightSineMap
        return addAttributePropertyDescriptor;
      }
      else
      {
        return base.FilterModify(OriginalPropertydescriptor);
      }
     
    }
    /// <summary>
    /// Checks that ProfileCount is &lt;= MaxProfileCount. If not so it changes ProfileCount.
    /// </summary>
    private void CheckProfileCount()
    {
      // Clamping goes through the ProfileCount setter, which raises its own events. The trailing
      // events fire whether or not a clamp happened, so views refresh MaxProfileCount after any
      // Length, ProfileLength or Distance change.
      if (ProfileCount > MaxProfileCount)
      {
        ProfileCount = MaxProfileCount;
      }
      EmitPropertyChangedEvent(new PropertyChangedEventArgs("MaxProfileCount"));
      EmitObjectChanged(this, new EventArgs());
    }
  }

    /// <summary>
    /// TrapezoidHeightMap with a angle at the beginning, maximal height and trapezoidal shape 
    /// </summary>
    [Serializable]
    [DataContract(Name = "TrapezoidHeightMap")]
    public class TrapezoidHeightMap : HeightSineMap
    {
        private double m_Angle;

        /// <summary>
        /// The angle of the trapezoidal shape of the map
        /// </summary>
        [DataMember(Name = "Angle")]
        [SortOrder(7)]
        [LocalizedDisplayName("TrapezoidHeightMapAngle")]
        [LocalizedDescription("TrapezoidHeightMapAngleDescription")]
        [HelpIDAttribute(528482322)]
        [LocalizedCategory("TrapezoidHeightMapCategory")]
        [UnitAttribute("°")]
        [StringFormat("{0:0.##}")]
        public double Angle
        {
            get
            {
                return m_Angle;
            }
            set
            {
                if (Math.Abs(m_Angle - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    // Angles beyond ±90 degrees are reported through SubmitOutOfRange and the old
                    // angle is kept; ±90 itself is accepted.
                    if (Math.Abs(value) > 90)
                    {
                        Messages.MessageHandling.SubmitOutOfRange("-90", "90");
                        return;
                    }
                    m_Angle = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
                    // HeightReached is derived from Angle, so its change is announced too; the
                    // ProfileLength and Height setters do not raise it.
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("HeightReached"));
                }
            }
        }

        /// <summary>
        /// The height traveled on the map.
        /// </summary>
        [SortOrder(9)]
        [LocalizedDisplayName("TrapezoidHeightMapHeightReached")]
        [LocalizedDescription("TrapezoidHeightMapHeightReachedDescription")]
        [LocalizedCategory("TrapezoidHeightMapCategory")]
        [HelpIDAttribute(528482323)]
        [UnitAttribute("m")]
        [StringFormat("{0:0.##}")]
        public double HeightReached
        {
            get
            {
                // h is the rise of a slope at Angle over half the profile length, and the smaller
                // of h and Height is returned. Example: Angle 45° with ProfileLength 2 gives h =
                // 1, so Height 0.5 returns 0.5 and Height 2 returns 1.
                double h = Math.Tan(Angle * CircleBasedSegment.DegreeToRad) * ProfileLength / 2;
                if (Height > h)
                {
                    return h;
                }
                return Height;
            }
        }

        [LocalizedCategory("TrapezoidHeightMapCategory")]
        public override MapTypes Type
        {
            get
            {
                return MapTypes.TrapezoidHeightMap;
            }
        }
        [SortOrder(5)]
        [LocalizedDisplayName("TrapezoidHeightMapShowInformation")]
        [LocalizedDescription("TrapezoidHeightMapShowInformationDescription")]
        [HelpIDAttribute(528482324)]
        public override InformationImage ShowInformation
        {
            get
            {
                return new InformationImage(Properties.Resources.Bumps_Trapez);
            }
        }
        public TrapezoidHeightMap() : base()
        {
            // Goes through the setter, so an out-of-range default would be reported and leave
            // Angle at zero.
            Angle = DefaultValue.Instance.Roads.Maps.Angle;
        }
        public override string ToString()
        {
            return base.ToString() + "   |   " + Resources.TrapezoidHeightMapAngle + ": " + string.Format("{0:0.##}", Angle) + "°";
        }
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            if (Item is TrapezoidHeightMap)
            {
                // The angle is copied only from another trapezoid map; a plain HeightSineMap
                // source leaves Angle unchanged.
                Angle = (Item as TrapezoidHeightMap).Angle;
            }
        }
        public override double[] WriteMAT()
        {
            double[] SineMapData = base.WriteMAT();
            // Reuses the sine layout, raises its leading value by one, and appends Angle converted
            // to radians as a ninth entry.
            SineMapData[0]++;
            double[] Data = new double[SineMapData.Length + 1];
            SineMapData.CopyTo(Data, 0);
            Data[Data.Length - 1] = Angle * CircleBasedSegment.DegreeToRad;
            return Data;
        }
        protected override System.ComponentModel.PropertyDescriptor FilterModify(System.ComponentModel.PropertyDescriptor OriginalPropertydescriptor)
        {

            // A null descriptor is handed back before any access to its Name.
            if (OriginalPropertydescriptor == null)
            {
                return OriginalPropertydescriptor;
            }
            // Same list as the base class, but grouped under TrapezoidHeightMapCategory. Angle and
            // HeightReached are not in the list; they carry that category through their own
            // attributes.
            if (OriginalPropertydescriptor.Name.Equals("Name")
                || OriginalPropertydescriptor.Name.Equals("StartPointForXGrid")
                || OriginalPropertydescriptor.Name.Equals("Length")
                || OriginalPropertydescriptor.Name.Equals("Width")
                || OriginalPropertydescriptor.Name.Equals("Height")
                || OriginalPropertydescriptor.Name.Equals("ProfileLength")
                || OriginalPropertydescriptor.Name.Equals("ProfileCount")
                || OriginalPropertydescriptor.Name.Equals("Distance")
                || OriginalPropertydescriptor.Name.Equals("MaxProfileCount")
                || OriginalPropertydescriptor.Name.Equals("ShowInformation"))
            {
                AddAttributePropertyDescriptor addAttributePropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                addAttributePropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("TrapezoidHeightMapCategory"));
                return addAttributePropertyDescriptor;
            }
            else
            {
                return base.FilterModify(OriginalPropertydescriptor);
            }
          
        }
    }



    /// <summary>
    /// Abstract road surface; the KnownType and XmlInclude attributes register the three derived
    /// surface classes for data-contract and XML serialization.
    /// </summary>
    [Serializable]
    [KnownType(typeof(Asphalt))]
    [KnownType(typeof(CobbleStone))]
    [KnownType(typeof(CustomSurface))]
    [TypeConverter(typeof(SurfaceConverter))]
    [XmlInclude(typeof(CobbleStone))]
    [XmlInclude(typeof(CustomSurface))]
    [XmlInclude(typeof(Asphalt))]
    [DataContract(Name = "Surface")]
    public abstract class Surface : Element
    {
        private double m_Friction;
        private SurfaceConditionTypes m_TireParameter;       
        private string m_TexturPath;
            
        /// <summary>///gets or sets the value of the friction///</summary>
        [DataMember(Name = "Friction")]
        [LocalizedDescription("SurfaceFrictionDescription")]
        [LocalizedDisplayName("SurfaceFriction")]
        [LocalizedCategory("SurfaceCategory")]
        [HelpIDAttribute(528482381)]
        [SortOrder(50)]
        [RangeCheckAttribute(GeneralSettings.MinFrictionValue, GeneralSettings.MaxFrictionValue)]
        [StringFormat("{0:0.##}")]
        public double Friction
        {
            get
            {
                return m_Friction;
            }

            set
            {
                // Values outside MinFrictionValue to MaxFrictionValue are ignored without any
                // message, as are changes smaller than MinimalDoubleValue.
                if (Math.Abs(Friction - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && GeneralSettings.MinFrictionValue <= value && GeneralSettings.MaxFrictionValue >= value)
                {
                    m_Friction = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Friction"));
                }
            }
        }

        /// <summary>///Gets or sets the condition of the the surface///</summary>
         [DataMember(Name = "TireParameter")]
         [LocalizedDescription("SurfaceTireParameterDescription")]
         [LocalizedDisplayName("SurfaceTireParameter")]
         [LocalizedCategory("SurfaceCategory")]
         [HelpIDAttribute(528482382)]
         [SortOrder(40)]
         public SurfaceConditionTypes TireParameter
         {
            get
            {
                return m_TireParameter;
            }

            set
            {
                if (TireParameter != value)
                {
                    m_TireParameter = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("TireParameter"));
                }
            }
        }

        /// <summary>///The texture of the surface///</summary>
        [Browsable(false)]
        [DataMember(Name = "TexturPath")]
        public string TexturPath
        {
            get
            {
                return m_TexturPath;
            }

            set
            {
                // Null is ignored, so the setter cannot clear TexturPath back to null.
                if (value != null && value != TexturPath)
                {
                    m_TexturPath = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("TexturPath"));
                }
            }
        }
        public Surface()
        {
            Friction = 1.0;
            TireParameter = SurfaceConditionTypes.Dry;
            // m_TexturPath starts as null, so the empty string passes the change check and is
            // stored.
            TexturPath = string.Empty;
        }
        public override void CopyFrom(Element Item)
        {
            // Copies only from another Surface. Each value goes through its setter, so a source
            // friction outside the allowed range is not taken over.
            Surface surface = Item as Surface;
            if (surface != null)
            {
                Friction = surface.Friction;
                TexturPath = surface.TexturPath;
                TireParameter = surface.TireParameter;
            }
        }
    }

  /// <summary>
  /// Adds author, description and creation date to a named element. Because the string setters drop
  /// null, they stay non-null once set through those setters.
  /// </summary>
  [Serializable]
  [DataContract(Name = "DetailedElement")]
  public abstract class DetailedElement : NamedElement
  {
    private string m_Author;
    private string m_Description;
    private DateTime m_CreationDate;

    /// <summary>///Gets or Sets the creator of the Roads object///</summary>
    [DataMember(Name = "Author")]
    public virtual string Author
    {
      get
      {
        return m_Author;
      }
      set
      {
        if (value != null && value != Author)
        {
          m_Author = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Author"));
        }
      }
    }

    /// <summary>///gets or sets the description of the Roads object///</summary>
    [DataMember(Name = "Description")]
    public virtual string Description
    {
      get
      {
        return m_Description;
      }
      set
      {
        if (value != null && value != Description)
        {
          m_Description = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Description"));
        }
      }
    }

    /// <summary>
    /// ReadOnly only affects the property grid; code and CopyFrom can still assign it.
    /// </summary>
    [DataMember(Name = "CreationDate")]
    [TypeConverter(typeof(DateTimeConverter))]
    [ReadOnly(true)]
    public virtual DateTime CreationDate
    {
      get
      {
        return m_CreationDate;
      }
      set
      {
        if (value != CreationDate)
        {
          m_CreationDate = value;
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("CreationDate"));
        }
      }
    }

    public DetailedElement()
    {
      Author = string.Empty;
      Description = string.Empty;
      // Each new element is stamped with the local time at construction.
      CreationDate = DateTime.Now;
    }
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);
      DetailedElement detailElement = Item as DetailedElement;
      if (detailElement != null)
      {
        Author = detailElement.Author;
        // Rebuilt from Ticks, so the copy keeps the tick count, but its Kind becomes Unspecified.
        CreationDate = new DateTime(detailElement.CreationDate.Ticks);
        Description = detailElement.Description;
      }
    }

  }
}
