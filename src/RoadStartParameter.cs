using System;
using torneTec.Visualization.PropertyGrid;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Representation of the start parameters of the XML-Description of a road.
    /// </summary>
    [TypeConverter(typeof(RoadStartParameterConverter))]
    [DataContract(Name = "RoadStartParameter")]
    [Serializable]
    public class RoadStartParameter : Element
    {
        /// <summary>
        /// The three parts are always non-null after construction. This holds only while this
        /// constructor is used, because DataContract deserialization does not run it.
        /// </summary>
        [DataMember(Name = "StartParameter")]
        SplineVector m_StartParameter;

        [DataMember(Name = "Height")]
        Height m_H;

        [DataMember(Name = "LateralSlope")]
        LateralSlope m_Q;

        /// <summary>
        /// Gets or sets the x-coordinate of the start parameters.
        /// </summary>
        /// <value>
        /// X-coordinate of the start parameters.
        /// </value>
        [HelpIDAttribute(528482364)]
        [SortOrder(10)]
        [Unit("m")]
        [LocalizedCategory("RoadStartParameterCategory")]
        [LocalizedDisplayName("PointX")]
        [LocalizedDescription("PointXDescription")]
        [StringFormat("{0:0.##}")]
        public double X
        {
            get
            {
                // X, Y and Angle read and write the shared SplineVector directly. Any other holder
                // of the same instance sees these changes.
                return m_StartParameter.X;
            }
            set
            {
                // Changes smaller than MinimalDoubleValue are ignored. This avoids rewriting the
                // vector because of float noise from the property grid.
                if (Math.Abs(value - m_StartParameter.X) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_StartParameter.X = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the start parameters.
        /// </summary>
        /// <value>
        /// Y-coordinate of the start parameters.
        /// </value>
        [HelpIDAttribute(528482365)]
        [SortOrder(9)]
        [Unit("m")]
        [LocalizedCategory("RoadStartParameterCategory")]
        [LocalizedDisplayName("PointY")]
        [LocalizedDescription("PointYDescription")]
        [StringFormat("{0:0.##}")]
        public double Y
        {
            get
            {
                return m_StartParameter.Y;
            }
            set
            {
                if (Math.Abs(value - m_StartParameter.Y) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_StartParameter.Y = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the start parameters.
        /// </summary>
        /// <value>
        /// Angle of the start parameters.
        /// </value>
        [LocalizedCategory("RoadStartParameterCategory")]
        [Unit("°")]
        [StringFormat("{0:0.##}")]
        [HelpIDAttribute(528482366)]
        [SortOrder(7)]
        [LocalizedDisplayName("RoadStartParameterTangent")]
        [LocalizedDescription("RoadStartParameterTangentDescription")]
        public double Angle
        {
            get
            {
                return m_StartParameter.Tangent;
            }
            set
            {
                // The heading is normalized by RangeDegree before the comparison. An input that
                // normalizes to the current tangent therefore counts as no change.
                double NormalizedAngle = CircleBasedSegment.RangeDegree(value);
                if(Math.Abs(NormalizedAngle - m_StartParameter.Tangent) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_StartParameter.Tangent = NormalizedAngle;
                }
            }
        }

        /// <summary>
        /// Gets or sets the z-coordinate of the start parameters.
        /// </summary>
        /// <value>
        /// Z-coordinate of the start parameters.
        /// </value>
        [HelpIDAttribute(528482367)]
        [SortOrder(8)]
        [Unit("m")]
        [LocalizedDescription("PointZDescription")]
        [LocalizedDisplayName("PointZ")]
        [LocalizedCategory("RoadStartParameterCategory")]
        [StringFormat("{0:0.##}")]
        public double Z
        {
            get
            {
                return m_H.H;
            }
            set
            {
                // Z writes straight into the shared Height object.
                if (Math.Abs(value - m_H.H) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_H.H = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the lateral slope angle of the start parameters.
        /// </summary>
        /// <value>
        /// Lateral slope angle of the start parameters.
        /// </value>
        [LocalizedCategory("RoadStartParameterCategory")]
        [Unit("°")]
        [StringFormat("{0:0.##}")]
        [HelpIDAttribute(528482368)]
        [SortOrder(6)]
        [LocalizedDisplayName("RoadStartParameterLateralSlopeAngle")]
        [LocalizedDescription("RoadStartParameterLateralSlopeAngleDescription")]
        public double Q
        {
            get
            {
                return m_Q.Angle;
            }
            set
            {
                if (Math.Abs(value - m_Q.Angle) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    // The LateralSlope setter applies its own range check. A value outside the
                    // limits reports a message, leaves the angle unchanged, and is not signalled
                    // here.
                    m_Q.Angle = value;
                }
            }
        }

        /// <summary>
		/// Initializes a new instance of the <b>RoadStartParameter</b> class.
		/// </summary>
		/// <param name="StartParameter">Start parameters of a road</param>
		/// <param name="H">Height parameter</param>
		/// <param name="Q">Lateral slope</param>
        public RoadStartParameter(SplineVector StartParameter, Height H, LateralSlope Q)
        {
            // A passed object is stored by reference, not copied, so the caller and this instance
            // share it. Null is replaced with a fresh default object.
            if(StartParameter != null)
            {
                m_StartParameter = StartParameter;
            }
            else
            {
                m_StartParameter = new SplineVector();
            }

            if(H != null)
            {
                m_H = H;
            }
            else
            {
                m_H = new Height();
            }

            if(Q != null)
            {
                m_Q = Q;
            }
            else
            {
                m_Q = new LateralSlope();
            }
        }

        /// <summary>
        /// Copies the data of the given start parameters into this object.
        /// </summary>
        /// <param name="Item">
        /// Object to copy the data of the start parameters from.
        /// </param>
        public override void CopyFrom(Element Item)
        {
            // An item of any other type, or null, is ignored without notice.
            RoadStartParameter Source = Item as RoadStartParameter;

            if(Source != null)
            {
                // Values go through the setters, so normalization, the change threshold and the
                // slope limits all apply during the copy.
                this.X = Source.X;
                this.Y = Source.Y;
                this.Z = Source.Z;
                this.Angle = Source.Angle;
                this.Q = Source.Q;
            }
        }
    }
}
