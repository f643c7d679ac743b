using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System.Threading.Tasks;


namespace torneTec.ModelDesk.RoadGenerator.Data {
    /// <summary>
    /// Holds all relevant parameters for a spline segment to describe its geometric characteristics.
    /// </summary>
    [Serializable, DataContract(Name = "Spline")]
    public class Spline : Segment {

        #region Event

        /// <summary>
        /// Will be triggered if spline changed event
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler SplineChangedEvent;

        #endregion Event

        #region Fields

        /// <summary>
        /// Specifying wether or not the spline is initialized.
        /// </summary>
        private bool IsSplineInitialized = false;

        /// <summary>
        /// Specifying the coefficient A.
        /// </summary>
        [DataMember(Name = "A")]
        private Point m_A;

        /// <summary>
        /// Specifying the coefficient B.
        /// </summary>
        [DataMember(Name = "B")]
        private Point m_B;

        /// <summary>
        /// Specifying the coefficient C.
        /// </summary>
        [DataMember(Name = "C")]
        private Point m_C;

        /// <summary>
        /// Specifying the coefficient D.
        /// </summary>
        [DataMember(Name = "D")]
        private Point m_D;

        /// <summary>
        /// Specifying the end position and end tangent.
        /// </summary>
        private SplineVector m_RelativeEndVector;

        /// <summary>
        /// Specifying the end position and end tangent.
        /// </summary>
        private SplineVector m_AbsoluteEndVector;

        /// <summary>
        /// Specifying the length of the spline.
        /// </summary>
        private double m_Length;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the length of the segment.
        /// </summary>
        [ReadOnly(true)]
        public override double Length {
            // Length is derived from the coefficients; the empty setter ignores assignments.
            get { return m_Length; }
            set { }
        }

        /// <summary>
        /// Gets the type of ModelDesk segment.
        /// </summary>
        public override SegmentTypes Type { get { return SegmentTypes.Spline; } }

        /// <summary>
        /// Gets the coefficient A.
        /// </summary>
        [Browsable(false)]
        public Point A { get { return m_A; } }

        /// <summary>
        /// Gets the coefficient B.
        /// </summary>
        [Browsable(false)]
        public Point B { get { return m_B; } }

        /// <summary>
        /// Gets the coefficient C.
        /// </summary>
        [Browsable(false)]
        public Point C { get { return m_C; } }

        /// <summary>
        /// Gets the coefficient D.
        /// </summary>
        [Browsable(false)]
        public Point D { get { return m_D; } }

        /// <summary>
        /// Gets or sets the spline's end position and end tangent in respect to the relative coordinate system.
        /// </summary>
        [HelpID(528482359), DataMember(Name = "RelativeEndVector")]
        [LocalizedCategory("SegmentCategory"), LocalizedDisplayName("SegmentRelativeEndVector"),
        LocalizedDescription("SegmentRelativeEndVectorDescription")]
        [SortOrder(40)]
        public SplineVector RelativeEndVector {
            get { return m_RelativeEndVector; }
            set {
                if (value == null) {
                    return;
                }
                // Tangents are degrees; anything beyond ±180 is reported and rejected without
                // changes.
                if (Math.Abs(value.Tangent) > 180.0d) {
                    MessageHandling.SubmitOutOfRange("-180.0", "180.0");
                    return;
                }

                if (m_RelativeEndVector != value) {
                    // The handler is moved from the old vector to the new one so only the current
                    // vector drives recalculation.
                    m_RelativeEndVector.PropertyChanged -= ReactOnChangesOfRelativeEndVector;
                    m_RelativeEndVector = value;
			        // The X value is not allowed to be 0 otherwise there is a NullReferenceException 
			        // if recalculating the relative vectors of the lane model.
                    if ((RelativeEndVector.X == 0) && (RelativeEndVector.Y == 0)) {
                        // This sets X through the vector, which is handled below, because the
                        // handler is attached only after this check.
                        RelativeEndVector.X = DefaultValues.DefaultValue.Instance.Roads.Segments.Length;
                    }
                    m_RelativeEndVector.PropertyChanged += ReactOnChangesOfRelativeEndVector;
                    // The handler is called directly to recompute the coefficients for the new
                    // vector.
                    ReactOnChangesOfRelativeEndVector(null, null);
			    }
            }
        }

        /// <summary>
        /// Gets or sets the spline's end position and end tangent in respect to the absolute coordinate system.
        /// </summary>
        [HelpID(528482360), SortOrder(30)]
        [LocalizedCategory("SegmentCategory"), LocalizedDisplayName("SegmentAbsoluteEndVector"),
        LocalizedDescription("SegmentAbsoluteEndVectorDescription")]
        public SplineVector AbsoluteEndVector {
            get { return m_AbsoluteEndVector; } 
            set {
                if (value == null) {
                    return;
                }
                if (Math.Abs(value.Tangent) > 180.0d) {
                    MessageHandling.SubmitOutOfRange("-180.0", "180.0");
                    return;
                }

                if (m_AbsoluteEndVector != value)
                {
                    // Changing the absolute end recomputes the relative end vector from the first
                    // absolute coordinate.
                    m_AbsoluteEndVector.PropertyChanged -= ReactOnChangesOfAbsoluteEndVector;
                    m_AbsoluteEndVector = value;
                    m_AbsoluteEndVector.PropertyChanged += ReactOnChangesOfAbsoluteEndVector;
                    ReactOnChangesOfAbsoluteEndVector(null, null);
                }
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new Spline instance.
        /// </summary>
        public Spline() {
            InitSpline(new StreamingContext());
        }
        #endregion Constructors

        #region Methods

        #region public Methods

        /// <summary>
        /// Provides a copy constructor for spline segments.
        /// </summary>
        /// <param name="Item">Copied element.</param>
        public override void CopyFrom(Element Item) {
            base.CopyFrom(Item);
            if (Item is Spline) {
                // From another spline only the relative end is copied; any other segment becomes a
                // straight spline of its length.
                this.RelativeEndVector.CopyFrom((Item as Spline).RelativeEndVector);
            } else if (Item is Segment) {
                this.RelativeEndVector.X = (Item as Segment).Length;
                this.RelativeEndVector.Y = 0.0d;
                this.RelativeEndVector.Tangent = 0.0d;
            }
        }

        /// <summary>
        /// Writes the geometry date of the alignment for the MAT-file.
        /// </summary>
        /// <returns>Returns the MAT-file description.</returns>
        public override double[] WriteMAT() {
            // Without a start point or coefficients an empty array is returned.
            if ((AbsoluteXYCoordinates == null) || (AbsoluteXYCoordinates.Length < 1) || (AbsoluteXYCoordinates[0] == null)
                || B == null || C == null || D == null) {
                return new double[0];
            }
            
            double tmpTangentInRadien = CircleBasedSegment.RangeRadien(
                    CircleBasedSegment.Degree2Radian(AbsoluteXYCoordinates[0].Tangent));

            return new double[] {
                11115.0d, 
                    this.Length, 
                    AbsoluteXYCoordinates[0].X, 
                    AbsoluteXYCoordinates[0].Y, 
                    this.S, 
                    tmpTangentInRadien,
                    B.X, 
                    C.X, 
                    D.X,
                    B.Y, 
                    C.Y, 
                    D.Y
            };
        }

        /// <summary>
        /// Calculates the optimal discretization steps for one segement.
        /// </summary>
        /// <returns>Returns the optimal discretization steps of the spline.</returns>
        public override int CalculateOptimalDiscretizationSteps() {
            // One step per 5 m with at least 20; a 300 m spline gets 60 steps.
            return (int)Math.Max(Length / Gradient, MinNrOfDiscretizationSteps);
        }

        /// <summary>
        /// Returns the relative x-coordinate of the spline.
        /// </summary>
        /// <param name="T">Discretization step in m.</param>
        /// <returns>Returns the relative x-coordinate of the spline in m.</returns>
        public double CalculateRelativeX(double T) {
            // Cubic in T from 0 to 1; A is zero, so T = 0 is the origin.
            return T * (B.X + T * (C.X + T * D.X));
        }

        /// <summary>
        /// Returns the relative y-coordinate of the spline.
        /// </summary>
        /// <param name="T">Discretization step in m.</param>
        /// <returns>Returns the relative y-coordinate of the spline in m.</returns>
        public double CalculateRelativeY(double T) {
            // B.Y is always zero, so Y has no linear term and the start tangent points along X.
            return T * T * (C.Y + T * D.Y);
        }
        #endregion public Methods


        #region internal Methods

        /// <summary>
        /// Refreshes all event handling of all internal events after de-serialisation
        /// </summary>
        internal override void RefreshInternalEventHandler() {
            this.EnableEventHandlingForAllEndVectors();
            base.RefreshInternalEventHandler();
        }

        /// <summary>
        /// React on changes of the AbsoluteXYCoordinates after the recalculation.
        /// </summary>
        internal override void AbsoluteCoordinatesReCalculated() {
            // Handlers are detached so writing the absolute end does not trigger a relative
            // recalculation.
            this.DisableEventHandlingForAllEndVectors();
            // The absolute end is taken from the last computed coordinate, with its tangent
            // brought into range.
            m_AbsoluteEndVector = new SplineVector(this.AbsoluteXYCoordinates[this.AbsoluteXYCoordinates.Length - 1]);
            m_AbsoluteEndVector.Tangent = CircleBasedSegment.RangeDegree(m_AbsoluteEndVector.Tangent);
            this.EnableEventHandlingForAllEndVectors();
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("AbsoluteEndVector"));
        }
        #endregion internal Methods


        #region protected Methods

        /// <summary>
        /// Enables the re-calculation of the all internal segment data.
        /// </summary>
        protected override void CalculateRelativeXYCoordinates() {
            // Coordinates are skipped until InitSpline has set the coefficients.
            if (!IsSplineInitialized) {
                return;
            }

            // T runs from 0 to 1 in DiscretizationSteps steps, filling DiscretizationSteps + 1
            // points.
            double tmpDeltaStep = 1.0d / DiscretizationSteps;
            double tmpCurrentStep = 0.0d;

            double tmpDerivationX;
            double tmpDerivationY;
            for (int i = 0; i <= this.DiscretizationSteps; i++) {
                // First derivation of spline-description
                tmpDerivationX = this.CalculateFirstDerivationX(tmpCurrentStep);
                tmpDerivationY = this.CalculateFirstDerivationY(tmpCurrentStep);

                // Calculate relative position
                this.RelativeXYCoordinates[i].X = this.CalculateRelativeX(tmpCurrentStep);
                this.RelativeXYCoordinates[i].Y = this.CalculateRelativeY(tmpCurrentStep);
                // The tangent is the direction of the first derivative in degrees.
                this.RelativeXYCoordinates[i].Tangent = CircleBasedSegment.RangeDegree(Math.Atan2(tmpDerivationY, tmpDerivationX) * 180.0d / Math.PI);
                tmpCurrentStep += tmpDeltaStep;
            }
            // The last point is replaced by the exact end vector to avoid floating drift.
            this.RelativeXYCoordinates[this.RelativeXYCoordinates.Length - 1] = new SplineVector(this.RelativeEndVector);
        }

        #endregion protected Methods
        #region private Methods
        /// <summary>
        /// Initializes an instance of a spline.
        /// </summary>
        /// <param name="Context">The StreamingContext (see span-class) that must be passed when initializing the object.</param>
        [OnDeserializing]
        private void InitSpline(StreamingContext Context) {
            // Also runs before deserialization, because field initializers and constructors are
            // not run then.
            if (!IsSplineInitialized) {
                // The default is straight: default segment length along X, no offset, tangent 0.
                m_RelativeEndVector = new SplineVector(DefaultValues.DefaultValue.Instance.Roads.Segments.Length, 0.0, 0.0);
                m_RelativeEndVector.PropertyChanged += ReactOnChangesOfRelativeEndVector;

                m_AbsoluteEndVector = new SplineVector();
                m_AbsoluteEndVector.PropertyChanged += ReactOnChangesOfAbsoluteEndVector;

                this.EndCurvature = 0.0;
                this.CalculateSplineCoefficients();
                this.CalculateSplineLength();
                // The flag is set before computing coordinates, because they return early while it
                // is false.
                IsSplineInitialized = true;

                this.CalculateRelativeXYCoordinates();
            }
        }

        /// <summary>
        /// Returns the x-value of the first derivation of the spline-description.
        /// </summary>
        /// <param name="T">Location within the range 0.0 ... 1.0.</param>
        /// <returns>Returns the x-value of the first derivation.</returns>
        private double CalculateFirstDerivationX(double T) {
            return B.X + T * (2.0d * C.X + 3.0d * D.X * T);
        }

        /// <summary>
        /// Returns the y-value of the first derivation of the spline-description.
        /// </summary>
        /// <param name="T">Location within the range 0.0 ... 1.0.</param>
        /// <returns>Returns the y-value of the first derivation.</returns>
        private double CalculateFirstDerivationY(double T) {
            return T * (2.0d * C.Y + 3.0d * D.Y * T);
        }

        /// <summary>
        /// Returns the x-value of the second derivation of the spline-description.
        /// </summary>
        /// <param name="T">Location within the range 0.0 ... 1.0.</param>
        /// <returns>Returns the x-value of the second derivation.</returns>
        private double CalculateSecondDerivationX(double T) {
            return 2.0d * C.X + 6.0d * D.X * T;
        }

        /// <summary>
        /// Returns the y-value of the second derivation of the spline-description.
        /// </summary>
        /// <param name="T">Location within the range 0.0 ... 1.0.</param>
        /// <returns>Returns the y-value of the second derivation.</returns>
        private double CalculateSecondDerivationY(double T) {
            return 2.0d * C.Y + 6.0d * D.Y * T;
        }

        /// <summary>
        /// Enables the event handling of the end vectors.
        /// </summary>
        private void EnableEventHandlingForAllEndVectors() {
            // Detaching first stops a handler from being attached twice.
            this.DisableEventHandlingForAllEndVectors();
            m_RelativeEndVector.PropertyChanged += ReactOnChangesOfRelativeEndVector;
            m_AbsoluteEndVector.PropertyChanged += ReactOnChangesOfAbsoluteEndVector;
        }

        /// <summary>
        /// Disables the event handling in order to avoid kind of loops.
        /// </summary>
        private void DisableEventHandlingForAllEndVectors() {
            m_RelativeEndVector.PropertyChanged -= ReactOnChangesOfRelativeEndVector;
            m_AbsoluteEndVector.PropertyChanged -= ReactOnChangesOfAbsoluteEndVector;
        }

        /// <summary>
        /// Reacts on the end vector changes.
        /// </summary>
        /// <param name="Sender">Instance that triggered the event.</param>
        /// <param name="Args">PropertyChangedEventArguments.</param>
        private void ReactOnChangesOfAbsoluteEndVector(object Sender, PropertyChangedEventArgs Args) {
            // Handlers stay detached while the end vectors are rewritten to avoid reentrant
            // recalculation.
            this.DisableEventHandlingForAllEndVectors();

            m_AbsoluteEndVector.Tangent = CircleBasedSegment.RangeDegree(m_AbsoluteEndVector.Tangent);

            SplineVector tmpFirstSplineVector = this.AbsoluteXYCoordinates[0];
            SplineVector tmpLastSplineVector = m_AbsoluteEndVector; 

            // The start tangent in radians is used to rotate the absolute offset into the start
            // frame.
            double tmpStartHeadingRad = tmpFirstSplineVector.Tangent / 180.0d * Math.PI;

            // Lateral offset: component of the absolute end offset perpendicular to the start
            // direction.
            double tmpLateralOffset = ((tmpLastSplineVector.Y - tmpFirstSplineVector.Y) * Math.Cos(tmpStartHeadingRad)
                                    + (tmpFirstSplineVector.X - tmpLastSplineVector.X) * Math.Sin(tmpStartHeadingRad));
            double tmpLongitudinalOffset = 0.0d;
            // When the start direction is near vertical, the Y offset is used instead of X, so no
            // division by a cosine near zero occurs.
            if (Math.Abs(Math.Cos(tmpStartHeadingRad) - 0.0) < DefaultValues.DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) {
                tmpLongitudinalOffset = ((tmpLastSplineVector.Y - tmpFirstSplineVector.Y) - tmpLateralOffset * Math.Cos(tmpStartHeadingRad))
                                                / Math.Sin(tmpStartHeadingRad);
            } else {
                tmpLongitudinalOffset = ((tmpLastSplineVector.X - tmpFirstSplineVector.X) + tmpLateralOffset * Math.Sin(tmpStartHeadingRad))
                                                / Math.Cos(tmpStartHeadingRad);
            }

            // Relative end tangent is the absolute end tangent minus the start tangent, in range.
            double tmpRelativeLastTangent = CircleBasedSegment.RangeDegree(tmpLastSplineVector.Tangent - tmpFirstSplineVector.Tangent);

             // The new vector is built with no handler; EnableEventHandlingForAllEndVectors
             // attaches it.
             m_RelativeEndVector = new SplineVector(tmpLongitudinalOffset, tmpLateralOffset, tmpRelativeLastTangent);

            this.EnableEventHandlingForAllEndVectors();

            this.CalculateSplineParameter();
        }

        /// <summary>
        /// Reacts on the relative end vector changes.
        /// </summary>
        /// <param name="Sender">Instance that triggered the event.</param>
        /// <param name="Args">PropertyChangedEventArguments.</param>
        private void ReactOnChangesOfRelativeEndVector(object Sender, PropertyChangedEventArgs Args) {
            this.DisableEventHandlingForAllEndVectors();

			// The X value is not allowed to be 0 otherwise there is a NullReferenceException 
			// if recalculating the relative vectors of the lane model.
            if ((RelativeEndVector.X == 0) 
                && (RelativeEndVector.Y == 0)) {
                // A zero-offset end is replaced by the default segment length along X.
                RelativeEndVector.X = DefaultValues.DefaultValue.Instance.Roads.Segments.Length;
            }

            m_RelativeEndVector.Tangent = CircleBasedSegment.RangeDegree(m_RelativeEndVector.Tangent);
            this.EnableEventHandlingForAllEndVectors();
            this.CalculateSplineParameter();
        }

        /// <summary>
        /// Executes a re-calculation of the spline description, where the ending of the spline is relative to the beginning.
        /// </summary>
        private void CalculateSplineParameter() {
            // Order matters: length needs coefficients, steps need length, and coordinates need
            // steps.
            this.CalculateSplineCoefficients();
            this.CalculateSplineLength();
            this.OptimizeDiscretizationSteps();
            this.CalculateRelativeXYCoordinates();

            if (SplineChangedEvent != null) {
                SplineChangedEvent(this, new PropertyChangedEventArgs("RelativeEndVector"));
            }

            EmitPropertyChangedEvent(new PropertyChangedEventArgs("RelativeEndVector"));
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("AbsoluteEndVector"));
        }

        /// <summary>
        /// Calculates the coefficients of the spline as a cubic Hermite fit.
        /// </summary>
        private void CalculateSplineCoefficients() {
            // Length of the vector 
            double tmpVectorLengthSquare = RelativeEndVector.X * RelativeEndVector.X;
            double tmpVectorWidthSquare = RelativeEndVector.Y * RelativeEndVector.Y;
            double tmpVectorLength = Math.Sqrt(tmpVectorLengthSquare + tmpVectorWidthSquare);

            // Both values come from the end tangent in degrees; for tangent 0 they are 0 and -1.
            double tmpCosCounterOrthogonal = -Math.Sin(RelativeEndVector.Tangent * CircleBasedSegment.DegreeToRad);
            double tmpCosOrthogonal = -Math.Cos(RelativeEndVector.Tangent * CircleBasedSegment.DegreeToRad);

            // Setting coefficient A
            m_A = new Point(0.0d, 0.0d);

            // Setting coefficient B
            m_B = new Point(tmpVectorLength, 0.0d);

            // Setting coefficient C
            m_C = new Point();
            // For a straight end at X=L, Y=0, tangent 0, C and D are zero and X(T)=L·T.
            m_C.X = -2.0d * tmpVectorLength + 3.0d * RelativeEndVector.X + tmpVectorLength * tmpCosOrthogonal;
            m_C.Y = (3.0d * RelativeEndVector.Y) + tmpVectorLength * tmpCosCounterOrthogonal;

            // Setting coefficient D
            m_D = new Point();
            m_D.X = -2.0 * RelativeEndVector.X + tmpVectorLength - tmpVectorLength * tmpCosOrthogonal;
            m_D.Y = -2.0 * RelativeEndVector.Y - tmpVectorLength * tmpCosCounterOrthogonal;
        }

        /// <summary>
        /// Recalculates the length of the spline.
        /// </summary>
        private void CalculateSplineLength()
        {
            // The length is the sum of 2500 chord lengths along T from 0 to 1.
            int iterations = 2500;
            double oldLength = this.Length;
            m_Length = 0.0;
            double delta = 1.0 / iterations;
            // Each worker sums locally and adds into m_Length under the lock.
            Parallel.For(0,
                             iterations, // from 0 to iterations
                             () => { return 0.0; }, // initalisation
                             (i, pls, tls) => { //body
                                        double deltaX = CalculateRelativeX(i*delta) - CalculateRelativeX((i+1)*delta);
                                        double deltaY = CalculateRelativeY(i*delta) - CalculateRelativeY((i+1)*delta);
                                        tls += Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                                        return tls;
                             },
                             (partSum) => { // finalisation
                                 // The lock is static, so every spline instance shares it.
                                 lock (aggLock) {
                                     this.m_Length += partSum; // update shared variable
                                 }
                             }      
                             );

            double tmpSplineLengthDiff = this.Length - oldLength;
            // The event name carries the length difference as text.
            this.EmitLengthChangedEvent(new PropertyChangedEventArgs(""+tmpSplineLengthDiff));
            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
        }
        /// <summary>
        /// Returns the curvature of the spline according to
        /// http://en.wikipedia.org/wiki/Curvature#Curvature_of_plane_curves.
        /// </summary>
        /// <param name="T">Discretization step in m.</param>
        /// <returns>Returns the curvature of the spline.</returns>
        private double CalculateCurvature(double T) {
            // y'
            double tmpDeltaYRight = CalculateFirstDerivationX(T);

            // z'
            double tmpDeltaXDown = CalculateFirstDerivationY(T);

            // z''
            double tmpDeltaDeltaXDown = CalculateSecondDerivationX(T);

            // y''
            double tmpDeltaDeltaYRight = CalculateSecondDerivationY(T);

            // Calculate the curvature
            return (tmpDeltaDeltaYRight * tmpDeltaYRight 
                - tmpDeltaXDown * tmpDeltaDeltaXDown) / Math.Pow(tmpDeltaYRight * tmpDeltaYRight 
                + tmpDeltaXDown * tmpDeltaXDown, 1.5d);
        }
        #endregion

        /// <summary>
        /// Guards the parallel sum in CalculateSplineLength.
        /// </summary>
        private static object aggLock = new object();
        
		#endregion
        
    }
}
