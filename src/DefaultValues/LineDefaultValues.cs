namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// The default values for <see cref="Line"/>.
    /// </summary>
    public class LineDefaultValues
    {
        #region Private Members
        /// <summary>
        /// The default length.
        /// </summary>
        private double m_Length;

        /// <summary>
        /// The default line distance.
        /// </summary>
        private double m_LineDistance;

        /// <summary>
        /// The default line width.
        /// </summary>
        private double m_Width;

        /// <summary>
        /// The default line distance ratio.
        /// </summary>
        private LineDistanceRatio m_LineDistanceRatio;

        /// <summary>
        /// The default line color.
        /// </summary>
        private LineColors m_LineColor;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the default length. Must be equal or greater <see cref="GeneralSettings.MinimalDoubleValue"/>.
        /// </summary>
        /// <value>The default length.</value>
        public double Length
        {
            get { return m_Length; }
            set
            {
                // A value below the minimal double value is ignored silently. No exception is
                // thrown, and the old value stays.
                if (value != m_Length &&
                    value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_Length = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default line distance. Must be equal or greater <see cref="GeneralSettings.MinimalDoubleValue"/>.
        /// </summary>
        /// <value>The default line distance.</value>
        public double LineDistance
        {
            get { return m_LineDistance; }
            set
            {
                // With the default of 8 digits, the smallest accepted value is 1e-8.
                if (LineDistance != value &&
                    value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_LineDistance = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default line width. Must be equal or greater <see cref="GeneralSettings.MinimalDoubleValue"/>.
        /// </summary>
        /// <value>The default line width.</value>
        public double Width
        {
            get { return m_Width; }
            set
            {
                if (value != m_Width &&
                    value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_Width = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default line distance ratio.
        /// </summary>
        /// <value>The default line distance ratio.</value>
        public LineDistanceRatio LineDistanceRatio
        {
            get { return m_LineDistanceRatio; }
            set
            {
                // Enum values are not range checked.
                if (value != m_LineDistanceRatio)
                {
                    m_LineDistanceRatio = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default line color.
        /// </summary>
        /// <value>The default line color.</value>
        public LineColors LineColor
        {
            get { return m_LineColor; }
            set
            {
                if (value != LineColor)
                {
                    m_LineColor = value;
                }
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor. Initializes all values.
        /// </summary>
        public LineDefaultValues()
        {
            // Width starts equal to the line distance, 0.25.
            m_Length = 1;
            m_LineDistance = 0.25;
            m_Width = m_LineDistance;
            m_LineDistanceRatio = LineDistanceRatio.Equidistant;
            m_LineColor = LineColors.White;
        }
        #endregion
    }
}
