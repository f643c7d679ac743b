using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// The abstract base class for segments. Holds common properties and methods.
    /// </summary>
    [KnownType(typeof(Straight))]
    [KnownType(typeof(Circular))]
    [KnownType(typeof(Clothoid))]
    [KnownType(typeof(Spline))]
    [DataContract(Name="Segment")]
    [XmlInclude(typeof(Spline))]
    [XmlInclude(typeof(Straight))]
    [XmlInclude(typeof(Clothoid))]
    [Serializable()]
    [XmlInclude(typeof(Circular))]
    public abstract class Segment : AppendableItem
    {
        #region Variables
        /// <summary>
        /// Smallest number of discretization steps.
        /// </summary>
        protected const int MinNrOfDiscretizationSteps = 20;

        /// <summary>
        /// the gradient used for calculating the number of discretization steps.
        /// </summary>
        protected const double Gradient = 5;

        /// <summary>
        /// The event is NonSerialized, so subscribers are not stored with the segment and must
        /// subscribe again after deserialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler DiscretizationStepsChangedPrivateEvent;

        /// <summary>
        /// This holds the number of intervals. The coordinate arrays hold DiscretizationSteps + 1
        /// points.
        /// </summary>
        private int m_DiscretizationSteps;

        private SplineVector[] m_RelativeXYCoordinates;

        private SplineVector[] m_AbsoluteXYCoordinates;

        private double m_StartCurvature;

        private double m_EndCurvature;
        #endregion

        #region Properties
        #region Overriden, final properties
        /// <summary>
        /// The type of the segment.
        /// </summary>
        [LocalizedCategory("SegmentCategory")]
        [SortOrder(90)]
        [XmlIgnore()]
        [LocalizedDisplayName("SegmentType")]
        [LocalizedDescription("SegmentTypeDescription")]
        [HelpID((int)HelpId.SegmentType)]
        public abstract SegmentTypes Type { get;}
        #endregion

        #region Properties with Events
        /// <summary>
        /// Event is raised if DiscretizationSteps property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler DiscretizationStepsChangedEvent
        {
            // A lock-free compare-and-swap loop that repeats until the delegate field has not
            // changed between the read and the write, so a concurrent add is not lost.
            add
            {
                PropertyChangedEventHandler ExpectedHandler;
                PropertyChangedEventHandler CurrentHandler = DiscretizationStepsChangedPrivateEvent;
                do
                {
                    ExpectedHandler = CurrentHandler;
                    PropertyChangedEventHandler NewHandler;
                    NewHandler = (PropertyChangedEventHandler)System.Delegate.Combine(ExpectedHandler, value);
                    CurrentHandler = System.Threading.Interlocked.CompareExchange(ref DiscretizationStepsChangedPrivateEvent, NewHandler, ExpectedHandler);
                } while (CurrentHandler != ExpectedHandler);
            }
            // The same compare-and-swap loop as add, used for removal.
            remove
            {
                PropertyChangedEventHandler ExpectedHandler;
                PropertyChangedEventHandler CurrentHandler = DiscretizationStepsChangedPrivateEvent;
                do
                {
                    ExpectedHandler = CurrentHandler;
                    PropertyChangedEventHandler NewHandler;
                    NewHandler = (PropertyChangedEventHandler)System.Delegate.Remove(ExpectedHandler, value);
                    CurrentHandler = System.Threading.Interlocked.CompareExchange(ref DiscretizationStepsChangedPrivateEvent, NewHandler, ExpectedHandler);
                } while (CurrentHandler != ExpectedHandler);
            }
        }
        #endregion

        #region Properties overriden from Element
        /// <summary>
        /// Sets or gets the name of the element.
        /// </summary>
        [LocalizedCategory("SegmentCategory")]
        [LocalizedDisplayName("SegmentName")]
        [LocalizedDescription("SegmentNameDescription")]
        [HelpID((int)HelpId.SegmentName)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // calls element implementation
                base.Name = value;
            }
        }

        /// <summary>
        /// Sets or gets the length of the element.
        /// </summary>
        [LocalizedCategory("SegmentCategory")]
        [LocalizedDisplayName("SegmentLength")]
        [LocalizedDescription("SegmentLengthDescription")]
        [HelpID((int)HelpId.SegmentLength)]
        public override double Length
        {
            get 
            {
                 return base.Length;
            }
            set
            {
                // calls element implementation
                base.Length = value;
            }
        }

        /// <summary>
        /// Sets or gets the s position of the element.
        /// </summary>
        [LocalizedCategory("SegmentCategory")]
        [LocalizedDisplayName("SegmentStart")]
        [LocalizedDescription("SegmentStartDescription")]
        [HelpID((int)HelpId.SegmentStart)]
        public override double S
        {
            get
            {
                return base.S;
            }
            internal set
            {
                // calls element implementation
                base.S = value;
            }
        }

        /// <summary>
        /// Sets or gets the index of the element.
        /// </summary>
        [LocalizedCategory("SegmentCategory")]
        [LocalizedDisplayName("SegmentIndex")]
        [LocalizedDescription("SegmentIndexDescription")]
        [HelpID((int)HelpId.SegmentIndex)]
        public override int Index
        {
            get
            {
                return base.Index;
            }
        }
        #endregion
        #region Properties with internal visibility
        #region Properties visibility changed
        /// <summary>
        /// Sets or gets all x and y values of each discretization step in relative coordinates.
        /// </summary>
        [Browsable(false)]
        public SplineVector[] RelativeXYCoordinates
        {
            get
            {
                return m_RelativeXYCoordinates;
            }
            protected set
            {
                m_RelativeXYCoordinates = value;
            }
        }

        /// <summary>
        /// Sets or gets all x and y values of each discretization step in absolute coordinates.
        /// </summary>
        [Browsable(false)]
        public SplineVector[] AbsoluteXYCoordinates
        {
            get
            {
                return m_AbsoluteXYCoordinates;
            }
            internal set
            {
                m_AbsoluteXYCoordinates = value;
            }
        }

        /// <summary>
        /// Gets the first discretization step in absolute coordinates. Equals AbsoluteXYCoordinates[0].
        /// </summary>
        [Browsable(false)]
        public SplineVector FirstAbsoluteCoordinate
        {
            get
            {
                // This throws if the arrays have not been allocated, that is if no accepted step
                // count has been set yet.
                return AbsoluteXYCoordinates[0];
            }
        }

        /// <summary>
        /// Gets the last discretization step in absolute coordinates. Equals AbsoluteXYCoordinates[AbsoluteXYCoordinates.Length - 1].
        /// </summary>
        [Browsable(false)]
        public SplineVector LastAbsoluteCoordinate
        {
            get
            {
                return AbsoluteXYCoordinates[AbsoluteXYCoordinates.Length - 1];
            }
        }

        /// <summary>
        /// Sets or gets the number of discretization steps. Must be equal or greater 2.
        /// </summary>
        [Browsable(false)]
        public virtual int DiscretizationSteps
        {
            get
            {
                return m_DiscretizationSteps;
            }
            set
            {
                // Values below 2 are ignored silently, since a segment needs at least two
                // intervals.
                if (value < 2)
                {
                    return;
                }
               
                if (m_DiscretizationSteps != value)
                {
                    m_DiscretizationSteps = value;
                    // The arrays are reallocated before the recalculation, because the calculation
                    // fills arrays of DiscretizationSteps + 1 points.
                    NewMemoryForXYCoordinates();
                    CalculateRelativeXYCoordinates();

                    //Need to throw the event so that the noise values get changed accordingly
                    // The field is read once, so a handler removed meanwhile cannot leave a null call.
                    PropertyChangedEventHandler StepsChanged = DiscretizationStepsChangedPrivateEvent;
                    if (StepsChanged != null)
                    {
                        // The private event is raised before the general property change event.
                        StepsChanged(this, new PropertyChangedEventArgs("DiscretizationSteps"));
                    }

                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("DiscretizationSteps"));

                }
            }
        }

        /// <summary>
        /// Sets or gets the start curvature of the segment. Might be changed be the road.
        /// </summary>
        [Browsable(false)]
        public virtual double StartCurvature
        {
            get
            {
                return m_StartCurvature;
            }
            internal set
            {
                m_StartCurvature = value;
            }
        }

        /// <summary>
        /// Sets or gets the end curvature of the segment. Might be changed be the road.
        /// </summary>
        [Browsable(false)]
        public double EndCurvature
        {
            get
            {
                return m_EndCurvature;
            }
            internal set
            {
                m_EndCurvature = value;
            }
        }
        #endregion
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs an instance of Segment.
        /// </summary>
        public Segment()
            : base()
        {
            // A default StreamingContext is passed, so construction runs the same initialization
            // as deserialization.
            InitSegment(new StreamingContext());
        }
        #endregion

        #region Functions
        #region Overriden, final functions
        /// <summary>
        /// Copies the member values from the argument to this object. Also tries to optimize
        /// the number of discretization steps and calculate relative coordinates.
        /// </summary>
        /// <param name="Item">Item reference containing data to copy in this instance.</param>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            Segment SegItem = Item as Segment;
            // check for successful cast
            if (SegItem != null)
            {
                // The step count and relative coordinates are recomputed only when the copied item
                // is a Segment.
                OptimizeDiscretizationSteps();
                CalculateRelativeXYCoordinates();
            }
        }

        /// <summary>
        /// Optimnizes the number of discretization steps. Tries to optimize the number
        /// of required discretization steps by calling the abstract
        /// function <see cref="CalculateOptimalDiscretizationSteps"/>. The result will be
        /// equal or greater than two and a memory allocation will be performed.
        /// </summary>
        public void OptimizeDiscretizationSteps()
        {
            int DiscretizationStepsCalc = CalculateOptimalDiscretizationSteps();

            // Unlike the property setter, this writes the field directly, so no change events are
            // raised and no relative coordinates are computed here. Callers must call
            // CalculateRelativeXYCoordinates themselves.
            if ((DiscretizationStepsCalc != DiscretizationSteps) &&
                (DiscretizationStepsCalc >= 2))
            {
                m_DiscretizationSteps = DiscretizationStepsCalc;
                NewMemoryForXYCoordinates();
            }
        }

        /// <summary>
        /// Tries to optimize the number of discretization steps and calculate relative coordinates.
        /// </summary>
        protected override void ReactToChangeOfLength()
        {
            OptimizeDiscretizationSteps();
            CalculateRelativeXYCoordinates();
        }
        #endregion

        #region Abstract functions
        /// <summary>
        /// Calculates the number of discretization steps for this segment.
        /// </summary>
        /// <returns>Number of discretization steps.</returns>
        public abstract int CalculateOptimalDiscretizationSteps();

        /// <summary>
        /// Notification function if absolute coordinates have been recalculated. Is used e.g. to
        /// update derived (absolute) values like height, lateral slope ect.
        /// </summary>
        internal abstract void AbsoluteCoordinatesReCalculated();

        /// <summary>
        /// Calculates the relative coordinates. Sets the <see cref="RelativeXYCoordinates"/>.
        /// </summary>
        protected abstract void CalculateRelativeXYCoordinates();
        #endregion

        #region Own Functions
        /// <summary>
        /// Allocates new memory for both arrays of <see cref="AbsoluteXYCoordinates"/> and
        /// <see cref="RelativeXYCoordinates"/> and constructs elements in these arrays.
        /// </summary>
        protected void NewMemoryForXYCoordinates()
        {
            // One more point than intervals is needed. For example, 20 steps give 21 points.
            RelativeXYCoordinates = new SplineVector[DiscretizationSteps + 1];
            AbsoluteXYCoordinates = new SplineVector[DiscretizationSteps + 1];
            for (int i = 0; i <= DiscretizationSteps; i++)
            {
                RelativeXYCoordinates[i] = new SplineVector();
                AbsoluteXYCoordinates[i] = new SplineVector();
            }
        }

        /// <summary>
        /// Called on deserialisation to initialize members. Also tryes to optimize
        /// the number of discretization steps.
        /// </summary>
        /// <param name="c">The streaming context.</param>
        [OnDeserializing]
        private void InitSegment(StreamingContext c)
        {
            // Curvatures are reset to zero before the step count is optimized.
            m_StartCurvature = 0;
            m_EndCurvature = 0;
            // This calls abstract members from the base constructor and during deserialization,
            // before the fields of the derived class are set, so their overrides must cope with
            // default field values.
            OptimizeDiscretizationSteps();
            CalculateRelativeXYCoordinates();
        }
        #endregion
        #endregion
    }
}
