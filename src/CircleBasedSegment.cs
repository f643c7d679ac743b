using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.Visualization.PropertyGrid;


namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Any segment which has a radius as one of its characteristic related values.
    /// </summary>
    [Serializable()]
    [DataContract(Name = "CircleBasedSegment")]
    public abstract class CircleBasedSegment : Straight
    {

        #region members

        [NonSerialized()]
        private PropertyChangedEventHandler m_RadiusChangedEvent;

        /// <summary>
        /// Maximum radius in m which is needed for calculations
        /// </summary>
        protected const double MaxRadius = 10E15;

        private bool IsCircleBasedSegmentInitialized;

        #endregion

        #region methods

        /// <summary>
        /// Trimms a given angle inbetween the bounds 180stand -180 degree.
        /// </summary>
        /// <param name="Angle">Angle in degree</param>
        /// <returns>Angle within the bounds -180deg <= Angle(deg) <= +180deg</returns>
        public static double RangeDegree(double Angle)
        {
            // Loops rather than using a modulo, so values far outside the range take many
            // iterations. Exactly +180 and -180 are kept as they are, so both ends of the range
            // can be returned.
            while (Math.Abs(Angle) > 180)
            {
                if (Angle < 0)
                {
                    Angle += 360;
                }
                else
                {
                    Angle -= 360;
                }
            }

            return Angle;
        }

        /// <summary>
        /// Trimms a given angle inbetween the bounds 0 and 2*pi
        /// </summary>
        /// <param name="Angle">Angle in radien</param>
        /// <returns>Angle within the bounds 0 <= Angle(rad) <= 2*pi</returns>
        public static double RangeRadien(double Angle)
        {
            // The C# % operator keeps the sign of the dividend, so -pi/2 gives -pi/2 here and
            // becomes 3*pi/2 below. The result therefore lies in [0, 2*pi).
            Angle = Angle % (2 * Math.PI);
            if (Angle < 0)
            {
                Angle += 2 * Math.PI;
            }

            return Angle;
        }

        /// <summary>
        /// Factor converting degree into radien
        /// </summary>
        public const double DegreeToRad = Math.PI / 180.0;

        /// <summary>
        /// Conversion of radien into degree
        /// </summary>
        /// <param name="Radian">Angle in radien</param>
        /// <returns>Angle in degree</returns>
        public static double Radian2Degree(double Radian)
        {
            // For example, pi gives pi / (2*pi) * 360 = 180.
            return Radian / (2 * Math.PI) * 360.0;
        }

        /// <summary>
        /// Conversion of degree into radien
        /// </summary>
        /// <param name="Degree">Angle in degree</param>
        /// <returns>Angle in radien</returns>
        public static double Degree2Radian(double Degree)
        {
            return Degree / 360.0 * (2 * Math.PI);
        }

        /// <summary>
        /// Represents the event occurring on changing Radius property.
        /// Note that the event is fired on direct change of Radius property, however not if the property is being changed indirectly, e.g. by changing EndCurvature (Radius is being inverse of EndCurvature) property.
        /// </summary>
        public event PropertyChangedEventHandler RadiusChangedEvent
        {
            add
            {
                PropertyChangedEventHandler LocalEventHandler;
                PropertyChangedEventHandler LocalCompareHandler;

                // The lock-free add swaps in the combined delegate only if the field is unchanged
                // since it was read, and otherwise retries with the newer value.
                LocalEventHandler = m_RadiusChangedEvent;

                do
                {
                    LocalCompareHandler = LocalEventHandler;
                    LocalEventHandler = System.Threading.Interlocked.CompareExchange(ref m_RadiusChangedEvent, LocalCompareHandler + value, LocalCompareHandler);
                }
                while (LocalEventHandler != LocalCompareHandler);
            }
            remove
            {
                PropertyChangedEventHandler LocalEventHandler;
                PropertyChangedEventHandler LocalCompareHandler;

                // This mirrors the add accessor. Removing a handler that is not subscribed leaves
                // the delegate unchanged.
                LocalEventHandler = m_RadiusChangedEvent;

                do
                {
                    LocalCompareHandler = LocalEventHandler;
                    LocalEventHandler = System.Threading.Interlocked.CompareExchange(ref m_RadiusChangedEvent, LocalCompareHandler - value, LocalCompareHandler);
                }
                while (LocalEventHandler != LocalCompareHandler);
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the radius in m of a segments arc.
        /// </summary>
        [RangeCheck(-1000000, 1000000)]
        [Unit("m")]
        [StringFormat("{0:0.##}")]
        [SortOrder(50)]
        [DataMember(Name = "Radius")]
        public virtual double Radius
        {
            get
            {
                // Radius is stored only as EndCurvature. A curvature of 0 gives an infinite
                // radius, which the MaxRadius checks treat as a straight.
                return 1 / EndCurvature;
            }
            set
            {
                // Zero is rejected with a message instead of an exception, and the old radius is
                // kept.
                if (value != 0)
                {
                    // Changes smaller than MinimalDoubleValue are ignored, so no geometry update
                    // or events happen for them.
                    if (Math.Abs(Radius - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                    {

                        // The sign carries over, so a negative radius gives a negative curvature
                        // (curving the other way).
                        EndCurvature = 1 / value;

                        // calulate relative x/y coordinates for Circle and Sine segment
                        CalculateRelativeXYCoordinates();

                        // The dedicated event is raised only for direct sets. A change made
                        // through EndCurvature does not raise it.
                        PropertyChangedEventHandler RadiusChanged = m_RadiusChangedEvent;
                        if (RadiusChanged != null)
                        {
                            RadiusChanged(this, new PropertyChangedEventArgs("Radius"));
                        }

                        EmitPropertyChangedEvent(new PropertyChangedEventArgs("Radius"));
                    }
                }
                else
                {
                    Messages.MessageHandling.SubmitValueMustNotBeZero(Resources.SegmentRadius);
                }
            }
        }


        #endregion

        #region constructors

        /// <summary>
        /// Creates a new empty instance of the CircleBasedSegment class.
        /// </summary>
        public CircleBasedSegment()
        {
            // Runs the same one-time setup as deserialization. The flag keeps the default radius
            // from being applied twice.
            InitCircleBasedSegment(new StreamingContext());
        }
        #endregion

        #region functions

        /// <summary>
        /// Returns MAT representation of the parameters of this segment.
        /// </summary>
        /// <returns></returns> 
        public override double[] WriteMAT()
        {
            // test if there are valid segment start coordinates
            if (AbsoluteXYCoordinates == null || AbsoluteXYCoordinates.Length < 1 || (AbsoluteXYCoordinates[0] == null))
            {
                // Without a start point there is nothing to export, so an empty row is returned.
                return new double[0];
            }
            // A nearly infinite radius, on either side, is exported by the straight logic instead
            // of as an arc.
            if (Math.Abs(Radius) > MaxRadius)
            {
                return base.WriteMAT();
            }

            // calculate OpenDrive h value from start point tangent
            double headingRad = RangeRadien(Degree2Radian(AbsoluteXYCoordinates[0].Tangent));

            double[] values;

            // Row layout: type, length, start x, start y, start s, heading, curvature.
            values = new double[]
                {
                   (double) ElementType.Circular,
                                Length,                                         // l
                                AbsoluteXYCoordinates[0].X,         // start x
                                AbsoluteXYCoordinates[0].Y,         // start y
                                S,                                  // start s
                                headingRad,                         // start h
                                EndCurvature,                       // end curvature is $1/R$
                };

            return values;
        }

        /// <summary>
        /// Copies all known members from the given element com instance.
        /// </summary>
        /// <param name="Item"></param>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);

            // do only if the item can be casted to this type
            if (Item is CircleBasedSegment)
            {
                // just copy the value
                this.Radius = (Item as CircleBasedSegment).Radius;
            }
        }

        public override int CalculateOptimalDiscretizationSteps()
        {
            // One step per 5 m with at least 20 steps. For example, 200 m gives 40 steps and 50 m
            // gives 20.
            return ((int)(Math.Max(Length / Gradient, MinNrOfDiscretizationSteps)));
        }


        #endregion

        #region event handling


        /// <summary>
        /// Called during the process of instance initialization.
        /// </summary>
        /// <param name="c">Streaming context describing destination stream</param>
        [OnDeserializing()]
        private void InitCircleBasedSegment(StreamingContext c)
        {
            // The OnDeserializing attribute runs this before members are restored, so deserialized
            // values overwrite this default.
            if (!IsCircleBasedSegmentInitialized)
            {
                // set radius member to default value
                Radius = DefaultValue.Instance.Roads.Segments.Radius;

                IsCircleBasedSegmentInitialized = true;
            }
        }

        /// <summary>
        /// Calculates connection table due to given segment properties.
        /// </summary>
        protected override void CalculateRelativeXYCoordinates()
        {
            // A nearly infinite radius, on either side, would produce sin/cos results that lose
            // precision, so the straight calculation is used instead.
            if (Math.Abs(Radius) > MaxRadius)
            {
                base.CalculateRelativeXYCoordinates();
                return;
            }

            double h;
            double hRad;
            // The loop runs DiscretizationSteps + 1 times so that both the start and end points
            // are filled. RelativeXYCoordinates must have at least that many entries.
            double s = Length / DiscretizationSteps;
            double d = 0;

            // run discretization steps
            for (int i = 0; i <= DiscretizationSteps; ++i)
            {
                // Arc angle = arc length / radius. A negative radius mirrors the Y values and the
                // tangents.
                hRad = d / Radius;

                // This is a local frame where the segment starts at the origin heading along +X.
                // For example, R=10 and d=10*pi/2 give (10, 10) with a tangent of 90 degrees.
                RelativeXYCoordinates[i].X = Radius * Math.Sin(hRad);
                RelativeXYCoordinates[i].Y = Radius * (1 - Math.Cos(hRad));
                h = hRad * 180 / Math.PI;
                RelativeXYCoordinates[i].Tangent = RangeDegree(h);
                d += s;
            }
        }

        #endregion
    }
}
