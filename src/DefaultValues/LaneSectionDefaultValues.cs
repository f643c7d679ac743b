namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// The default values for <see cref="LaneSection"/>.
    /// </summary>
    public class LaneSectionDefaultValues
    {
        #region Private Members
        /// <summary>
        /// The default border width.
        /// </summary>
        private double m_BorderWidth;

        /// <summary>
        /// The default offset reference line.
        /// </summary>
        private double m_OffsetReferenceLine;

        /// <summary>
        /// The default transition length.
        /// </summary>
        private double m_TransitionLength;

        /// <summary>
        /// The default values for <see cref="RoadLane"/>.
        /// </summary>
        private LaneDefaultValues m_Lanes;
        #endregion
        #region Properties
        #region Own Properties
        /// <summary>
        /// Gets or sets the default border width. Must be equal or greater <see cref="GeneralSettings.MinimalDoubleValue"/>.
        /// </summary>
        /// <value>The default border width.</value>
        public double BorderWidth
        {
            get { return m_BorderWidth; }
            set
            {
                // The minimum is read from the shared settings at the moment of the call. Changing
                // MaxNrOfDigits later does not recheck values that are already stored.
                if (value != m_BorderWidth &&
                    value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_BorderWidth = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default offset reference line.
        /// </summary>
        /// <value>The default offset reference line.</value>
        public double OffsetReferenceLine
        {
            get { return m_OffsetReferenceLine; }
            set
            {
                // Any value is accepted here, including negative ones.
                if (value != m_OffsetReferenceLine)
                {
                    m_OffsetReferenceLine = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default transition length. Must be equal or greater zero.
        /// </summary>
        /// <value>The default transition length.</value>
        public double TransitionLength
        {
            get { return m_TransitionLength; }
            set
            {
                // Zero is allowed here, unlike the width properties, which need at least the
                // minimal double value.
                if (TransitionLength != value && value >= 0)
                {
                    m_TransitionLength = value;
                }
            }
        }

        /// <summary>
        /// Gets the default values for <see cref="RoadLane"/>.
        /// </summary>
        /// <value>The default values for <see cref="RoadLane"/>.</value>
        public LaneDefaultValues Lanes
        {
            // Read-only, so the lane defaults are changed only through the instance created in the
            // constructor.
            get { return m_Lanes; }
        }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor. Initializes all values.
        /// </summary>
        public LaneSectionDefaultValues()
        {
            m_BorderWidth = 0.2;
            m_OffsetReferenceLine = 0;
            m_TransitionLength = 5;
            m_Lanes = new LaneDefaultValues();
        }
        #endregion
    }
}
