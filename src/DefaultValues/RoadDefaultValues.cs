/*
 * Gathers the defaults a new road starts from: three enumeration settings, ten preset user signals
 * and one object per group of default values, all created in the constructor. The enumeration
 * settings can be changed through their setters. The user signals and the nested default objects
 * are only handed out by reference, so callers adjust them in place rather than replacing them. No
 * change events are raised here when a value changes.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    public class RoadDefaultValues
    {
        private ApplyRulesTypes m_ApplyRules;
        private LineInterpretationTypes m_LineInterpretation;
        /// <summary>
        /// Always holds the ten signals from CreateDefaultUserSignals; the getter returns this same
        /// array, so a caller that replaces an element changes the stored defaults.
        /// </summary>
        private UserSignal[] m_UserSignals;
        private InterpolationTypes m_HeightInterpolation;
        private SegmentDefaultValues m_Segments;
        private ValueItemDefaults m_ValueItems;
        private LaneSectionDefaultValues m_LaneSections;
        private EnvironmentSectionDefaultValues m_EnvironmentSections;
        private MapDefaultValues m_Maps;
        private ObjectsDefaultValues m_Objects;

        public ApplyRulesTypes ApplyRules
        {
            get { return m_ApplyRules; }
            // Assigns only when the value differs; no notification follows, so the comparison only
            // skips a redundant write.
            set
            {
                if (ApplyRules != value)
                {
                    m_ApplyRules = value;
                }
            }
        }
        public LineInterpretationTypes LineInterpretation
        {
            get { return m_LineInterpretation; }
            set
            {
                if (LineInterpretation != value)
                {
                    m_LineInterpretation = value;
                }
            }
        }
        public UserSignal[] UserSignals
        {
            get { return m_UserSignals; }            
        }
        public InterpolationTypes HeightInterpolation
        {
            get { return m_HeightInterpolation; }
            set
            {
                if (HeightInterpolation != value)
                {
                    m_HeightInterpolation = value;
                }
            }
        }
        /// <summary>
        /// The nested default groups are created once in the constructor and never replaced, so
        /// every read returns the same instance.
        /// </summary>
        public SegmentDefaultValues Segments
        {
            get { return m_Segments; }            
        }
        public ValueItemDefaults ValueItems
        {
            get { return m_ValueItems; }
        }
        public LaneSectionDefaultValues LaneSections
        {
            get { return m_LaneSections; }
        }
        public EnvironmentSectionDefaultValues EnvironmentSections
        {
            get { return m_EnvironmentSections; }
        }
        public MapDefaultValues Maps
        {
            get { return m_Maps; }
        }
        public ObjectsDefaultValues Objects
        {
            get { return m_Objects; }
        }



        /// <summary>
        /// Fills every field, so no getter returns null on a freshly built instance.
        /// </summary>
        public RoadDefaultValues()
        {
            m_ApplyRules = ApplyRulesTypes.Always;
            m_HeightInterpolation = InterpolationTypes.Linear;
            m_LineInterpretation = LineInterpretationTypes.torneTec;

            m_UserSignals = CreateDefaultUserSignals();
            m_Segments = new SegmentDefaultValues();
            m_ValueItems = new ValueItemDefaults();
            m_LaneSections = new LaneSectionDefaultValues();
            m_EnvironmentSections = new EnvironmentSectionDefaultValues();
            m_Maps = new MapDefaultValues();
            m_Objects = new ObjectsDefaultValues();
        }


        /// <summary>
        /// Builds ten signals in fixed order: the first three carry descriptive aliases and the
        /// remaining seven carry placeholder names numbered 4 to 10. All of them start at value 0
        /// with an empty comment, and their Index stays at its default because nothing here sets
        /// it.
        /// </summary>
        private UserSignal[] CreateDefaultUserSignals()
        {
            // Each entry first gets the empty defaults from the UserSignal constructor; the
            // initializer then sets its alias, while Comment and Value repeat those defaults and,
            // being unchanged, raise no further change event.
            return new UserSignal[]
            {
                new UserSignal()
                {
                    Alias = "GPS method[0xy|1GPS]",
                    Comment = string.Empty,
                    Value = 0
                },
                new UserSignal()
                {
                    Alias = "start coordinate latitude[deg]",
                    Comment = string.Empty,
                    Value = 0
                },
                new UserSignal()
                {
                    Alias = "start coordinate longitude[deg]",
                    Comment = string.Empty,
                    Value = 0
                },
                 new UserSignal()
                {
                    Alias = "Road user signal 4",
                    Comment = string.Empty,
                    Value = 0
                },
                  new UserSignal()
                {
                    Alias = "Road user signal 5",
                    Comment = string.Empty,
                    Value = 0
                },
                   new UserSignal()
                {
                    Alias = "Road user signal 6",
                    Comment = string.Empty,
                    Value = 0
                },
                    new UserSignal()
                {
                    Alias = "Road user signal 7",
                    Comment = string.Empty,
                    Value = 0
                },
                    new UserSignal()
                {
                    Alias = "Road user signal 8",
                    Comment = string.Empty,
                    Value = 0
                },
                    new UserSignal()
                {
                    Alias = "Road user signal 9",
                    Comment = string.Empty,
                    Value = 0
                },
                    new UserSignal()
                {
                    Alias = "Road user signal 10",
                    Comment = string.Empty,
                    Value = 0
                }
            };
        }
    }
}
