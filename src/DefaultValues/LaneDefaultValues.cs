using System;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// Defines a default settings for a lane width and margin
    /// </summary>
    public class LaneDefaultValues
    {
        /// <summary>
        /// When the ModelDeskConfig.xml is configured with GroupedLanes is equal TRUE
        /// it handles not more than 4 lanes;
        /// </summary>
        public const Int32 MaxHandledLanesCount = 4;

        /// <summary>
        /// Width of the lane in m
        /// </summary>
        private double m_Width;

        public double Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                // A width below MinimalDoubleValue, including zero or a negative value, is ignored
                // without any message.
                if ((value != m_Width) && (value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue))
                {
                    m_Width = value;
                }
            }
        }

        /// <summary>
        /// Lane markings
        /// </summary>
        private LineDefaultValues m_Lines;
        /// <summary>
        /// This is read-only: the LineDefaultValues instance is created once in the constructor,
        /// and callers change its contents rather than replace it.
        /// </summary>
        public LineDefaultValues Lines
        {
            get { return m_Lines; }
        }

        public LaneDefaultValues()
        {
            m_Width = 3.5; // 3.5 meters
            m_Lines = new LineDefaultValues();
        }
    }
}
