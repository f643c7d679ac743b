using System;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// Defines a default settings for a single map:
    /// - Global map width/length
    /// - Elevation profile
    /// - surface condition type
    /// - friction value
    /// </summary>
    public class MapDefaultValues
    {
        /// <summary>
        /// Length of the map in m
        /// </summary>
        private double m_Length;
        public double Length
        {
            get { return m_Length; }

            set
            {
                // A new value is ignored unless it differs from the current one by at least
                // MinimalDoubleValue and is itself at least MinimalDoubleValue, so zero, negative
                // and tiny changes are dropped silently. With a threshold of 0.001, setting 5.0005
                // on a length of 5 leaves it at 5.
                if ((Math.Abs(value - Length) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) && (value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue))
                {
                    m_Length = value;
                }
            }
        }

        /// <summary>
        /// Width of the map in m
        /// </summary>
        private double m_Width;
        public double Width
        {
            get { return m_Width; }
            set
            {
                // Uses the same rule as Length: a change smaller than MinimalDoubleValue, or a
                // width below it, is dropped without any message.
                if ((Math.Abs(value - m_Width) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) && (value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue))
                {
                    m_Width = value;
                }
            }
        }

        /// <summary>
        /// Surface condition type 
        /// </summary>
        private SurfaceConditionTypes m_Tireparameter;
        public SurfaceConditionTypes Tireparameter
        {
            get { return m_Tireparameter; }

            set
            {
                if (value != Tireparameter)
                {
                    m_Tireparameter = value;
                }
            }
        }

        /// <summary>
        /// Height of a single profile in m (added to non continuous profiles)
        /// </summary>
        private double m_Height;
        public double Height
        {
            get
            {
                return m_Height;
            }

            set
            {
                if (this.Height != value)
                {
                    m_Height = value;
                }
            }
        }

        /// <summary>
        /// Length of a single profile in m (added to non continuous profiles)
        /// </summary>
        private double m_ProfileLength;
        public double ProfileLength
        {
            get { return m_ProfileLength; }

            set
            {
                if (ProfileLength != value)
                {
                    m_ProfileLength = value;
                }
            }
        }

        /// <summary>
        /// Number of profiles (added to non continuous profiles)
        /// </summary>
        private int m_ProfileCount;
        public int ProfileCount
        {
            get { return m_ProfileCount; }

            set
            {
                if (ProfileCount != value)
                {
                    m_ProfileCount = value;
                }
            }
        }

        ///<summary>
        ///Length between two profiles
        ///</summary>
        private double m_Distance;
        public double Distance
        {
            get { return m_Distance; }
            set
            {
                if (Distance != value)
                {
                    m_Distance = value;
                }
            }
        }


        /// <summary>
        /// Incline angle of a single profile (added to non continuous profiles)
        /// </summary>
        private double m_Angle;
        public double Angle
        {
            get
            {
                return m_Angle;
            }

            set
            {
                if (Angle != value)
                {
                    // Only the magnitude is checked, so -90 and 90 are both accepted. An angle
                    // outside that range is reported through MessageHandling and the old angle is
                    // kept.
                    if (Math.Abs(value) > 90.0)
                    {
                        MessageHandling.SubmitOutOfRange("-90", "90");
                        return;
                    }
                    m_Angle = value;
                }
            }
        }

        /// <summary>
        /// Defines a new friction value
        /// </summary>
        private double m_Friction;
        public double Friction
        {
            get
            {
                return m_Friction;
            }

            set
            {
                if (m_Friction != value)
                {
                    m_Friction = value;
                }
            }
        }

        /// <summary>
        /// Defines a minimum amount of entries within a GetDefault table for ProfileLocations
        /// </summary>
        private int m_MinTableSize;
        public int MinTableSize
        {
            get
            {
                return m_MinTableSize;
            }
            set
            {
                // The minimum must be at least 2 and no greater than MaxTableSize. Raising both
                // limits therefore needs MaxTableSize set first, or the new minimum is rejected.
                if ((value != MinTableSize) && (value >= 2) && (value <= MaxTableSize))
                {
                    m_MinTableSize = value;
                }
            }
        }

        /// <summary>
        /// Defines a maximum amount of entries within a GetDefault table for ProfileLocations
        /// </summary>
        private int m_MaxTableSize;
        public int MaxTableSize
        {
            get
            {
                return m_MaxTableSize;
            }
            set
            {
                // The maximum may not drop below MinTableSize. When lowering both limits, set
                // MinTableSize first.
                if ((value != m_MaxTableSize) && (value >= MinTableSize))
                {
                    m_MaxTableSize = value;
                }
            }
        }

        /// <summary>
        /// The fields are assigned directly rather than through the properties, so these defaults
        /// skip the range checks. The setters above compare against these starting values.
        /// </summary>
        public MapDefaultValues()
        {
            m_Length = 5; // 5 m
            m_Width = 2; // 2 m
            m_Tireparameter = SurfaceConditionTypes.Dry; // dry
            m_Height = 0.25; // 25 cm
            m_ProfileLength = 0.75; // 75 cm
            m_Distance = 0.5; // 50cm
            m_ProfileCount = 3; // 3 profiles
            m_Angle = 30.0; // 30 degree
            m_Friction = 0.7; // 0.7 the friction coefficient. 
            // Min 2 and max 100 satisfy both table-size setter checks, so either limit can be
            // changed afterwards.
            m_MinTableSize = 2; // minimal 2 amount of entries
            m_MaxTableSize = 100; // maximal 100 amount of entries
        }
    }
}
