using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Describes a circular road segment which describes roads with h and k both unequal to zero.
    /// </summary>
    [Serializable()]
    [DataContract(Name = "Circular")]
    public class Circular : CircleBasedSegment
    {
        #region members

        [NonSerialized()]
        private PropertyChangedEventHandler m_AngleChanged;
        #endregion

        #region events

        /// <summary>
        /// Represents the event occuring on changing Angle property of circular segment.
        /// If Angle changes, so will Length, obviously. Both properties are signed.
        /// Note that the event is fired on direct change of Angle property, however NOT if the property is being changed indirectly, e.g. by changing Radius or EndCurvature (dependant on CurveTypeMember) property.
        /// </summary>
        public event PropertyChangedEventHandler AngleChangedEvent
        {
            add
            {
                PropertyChangedEventHandler LocalEventHandler;
                PropertyChangedEventHandler LocalCompareHandler;

                // This is the same lock-free compare-exchange subscription used for
                // RadiusChangedEvent.
                LocalEventHandler = m_AngleChanged;

                do
                {
                    LocalCompareHandler = LocalEventHandler;
                    LocalEventHandler = System.Threading.Interlocked.CompareExchange(ref m_AngleChanged, LocalCompareHandler + value, LocalCompareHandler);
                }
                while (LocalEventHandler != LocalCompareHandler);
            }
            remove
            {
                PropertyChangedEventHandler LocalEventHandler;
                PropertyChangedEventHandler LocalCompareHandler;

                LocalEventHandler = m_AngleChanged;

                do
                {
                    LocalCompareHandler = LocalEventHandler;
                    LocalEventHandler = System.Threading.Interlocked.CompareExchange(ref m_AngleChanged, LocalCompareHandler - value, LocalCompareHandler);
                }
                while (LocalEventHandler != LocalCompareHandler);
            }
        }


        #endregion
        #region properties

        /// <summary>
        /// Gets the type of segment.
        /// </summary>
        /// <value>The type of segment is represented by a segment type identifier value.</value>
        public override SegmentTypes Type
        {
            get
            {
                return SegmentTypes.Circular;
            }
        }

        /// <summary>
        /// Gets or sets the length in m of a segment. Will change also angle in degrees, therefore sends an additional property changed event.
        /// </summary>
        public override double Length
        {
            get
            {
                return base.Length;
            }
            set
            {
                // Angle is derived from Length and Radius, so bound views are told that it changed
                // too.
                base.Length = value;
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
            }
        }

        /// <summary>
        /// Gets or sets the radius in m of a segments arc.
        /// </summary>
        [HelpID(528482391)] 
        [LocalizedDisplayName("SegmentRadius")]
        [LocalizedDescription("SegmentCircularRadiusDescription")]
        [LocalizedCategory("SegmentCategory")]
        public override double Radius
        {
            get
            {
                return base.Radius;
            }
            set
            {
                // just do this if the segment radius changes
                base.Radius = value;
                // Angle is derived from the radius, so it is reported as well. The radius change
                // itself is reported by the base setter.
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
            }
        }

        /// <summary>
        /// Gets or sets the sectors angle in degrees of the segment.
        /// </summary>
        [LocalizedDisplayName("SegmentCircularAngle")]
        [LocalizedCategory("SegmentCategory")]
        [Unit("°")]
        [LocalizedDescription("SegmentCircularAngleDescription")]
        [StringFormat("{0:0.##}")]
        [RangeCheck(((-1000) * 360), ((1000) * 360))]
        [SortOrder(40)]
        [HelpID(528482392)]
        public double Angle
        {
            get
            {
                // For example, a length of 10*pi and a radius of 10 give 180 degrees. The sign
                // follows both length and radius.
                return (Length * 180) / (Math.PI * Radius);
            }
            set
            {
                // Zero is rejected with a message, and the current geometry is kept.
                if (value != 0)
                {
                    if (Math.Abs(Angle - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                    {
                        // The magnitude of the curvature is kept. Only its sign follows the sign
                        // of the new angle.
                        EndCurvature = Math.Abs(EndCurvature) * Math.Sign(value);

                        // circumfence of circle
                        double newLength = Radius * Math.PI * value / 180.0;

                        // so similar to Length = newLength, but without optimizing values and recalculation
                        double deltaLength = newLength - Length;
                        // Writes the backing field directly. This keeps the Length setter from
                        // emitting its own events and recalculating before the curvature sign is
                        // final.
                        LengthMember = newLength;
                        
                        // The step count depends on the new length, so it must be updated before
                        // the coordinates are recalculated.
                        OptimizeDiscretizationSteps();
                        CalculateRelativeXYCoordinates();

                        if (m_AngleChanged != null)
                        {
                            m_AngleChanged(this, new PropertyChangedEventArgs("Angle"));
                        }

                        // The change in length is passed as the property name string. Listeners
                        // parse it to shift the segments that follow.
                        EmitLengthChangedEvent(new PropertyChangedEventArgs(deltaLength.ToString()));
                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("Radius"));
                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
                        EmitObjectChanged(this, new EventArgs());
                    }
                }
                else
                {
                    Messages.MessageHandling.SubmitValueMustNotBeZero(Resources.SegmentCircularAngle);
                }
            }

        }


        #endregion
    }
}
