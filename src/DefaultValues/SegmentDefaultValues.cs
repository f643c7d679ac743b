using System;
using System.ComponentModel;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// This structure holds default segment values
    /// </summary>
    public class SegmentDefaultValues
    {
        #region Attributes

        /// <summary>
        /// Segment Length
        /// </summary>
        private double m_Length;

        /// <summary>
        /// Segment Radius
        /// </summary>
        private double m_Radius;

        /// <summary>
        /// determines, whether Radius is treated as finite value or as infinite
        /// </summary>
        private bool m_IsInfinite;

        #endregion

        #region Properties

        /// <summary>
        /// Segment Length accessor.
        /// </summary>
        /// <value>Segment Length.</value>
        public double Length
        {
            get
            {
                return m_Length;
            }
            set
            {

                // Ignores changes smaller than MinimalDoubleValue, and also values below it. That
                // excludes zero and negative lengths.
                if (Math.Abs(m_Length - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_Length = value;
                }
            }
        }

        /// <summary>
        /// Segment Radius accessor
        /// </summary>
        public virtual double Radius
        {
            get
            {
                return m_Radius;
            }
            set
            {
                // A zero radius is reported to the user and leaves the stored radius unchanged.
                // Negative values are accepted.
                if (value == 0)
                {
                    MessageHandling.SubmitValueMustNotBeZero(Resources.SegmentRadius);
                    return;
                }
                if (Radius != value && value != 0)
                {
                    m_Radius = value;
                }
            }
        }

        /// <summary>
        /// determines whether Radius is treated as finite value or as infinite radius
        /// </summary>
        public bool IsInfinite
        {
            get
            {
                return m_IsInfinite;
            }
            set
            {
                if (m_IsInfinite != value)
                {
                    m_IsInfinite = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SegmentDefaultValues()
        {
            m_Length = 100.0;
            m_Radius = 50.0;
            m_IsInfinite = false;
        }
    }
}
