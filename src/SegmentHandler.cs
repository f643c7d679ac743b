/*
 * Keeps an ordered chain of road segments and derives each segment's absolute coordinates from its
 * relative ones by rotating and shifting them onto the end pose of the segment before it. The
 * first segment starts at StartParameter with zero curvature. Inserting a segment subscribes the
 * recalculation to that segment's change events and removing it unsubscribes. Later edits,
 * insertions, removals and a new start pose each recompute from the affected segment to the end of
 * the chain and then raise ReferenceLineChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [System.Serializable]
    public class SegmentHandler : AppendableItemHandler<Segment>
    {
    #region Events
        [field: NonSerialized]
        public event PropertyChangedEventHandler ReferenceLineChangedEvent;
    #endregion
    #region Attributes
        private SplineVector m_StartParameter;
        #endregion

        #region Properties
        public SplineVector StartParameter
        {
            get
            {
                return m_StartParameter;
            }
            set
            {
                // A null start pose is ignored; a different one recomputes the whole chain,
                // because a null sender makes UpdateCoordinates begin at the first segment.
                if (value == null) return;
                if (m_StartParameter != value)
                {
                    m_StartParameter = value;
                    UpdateCoordinates(null, null);
                }
            }
        }
        public double ReferenceLineLength
        {
            get
            {
                // Requires at least one segment: the length is the end position of the last
                // segment, its start S plus its length.
                return this.Items[this.Items.Count - 1].S + this.Items[this.Items.Count - 1].Length;
            }
        }
        #endregion          

        #region Constructors and Destructors

        public SegmentHandler()
        {
            m_StartParameter = new SplineVector();
        }
        #endregion

        #region Public Methods
        public override bool Insert(int Key, Segment Value)
        {
            bool Result = base.Insert(Key, Value);
            if (Result)
            {
                // Coordinates are recomputed from the inserted segment onward before its handlers
                // are attached.
                UpdateCoordinates(Value, new PropertyChangedEventArgs("Key"));
                RegisterEventHandler(Value);
            }
            return Result;
        }
        public override Segment Remove(int Key)
        {
            Segment Result = base.Remove(Key);
            if (Result != null)
            {
                // Recalculation restarts at the segment SearchS finds for the removed segment's
                // start position, and the removed segment then stops triggering updates.
                UpdateCoordinates(SearchS(Result.S), new PropertyChangedEventArgs("Key"));
                DeRegisterEventHandler(Result);
            }
            return Result;
        }
        public override Segment ReplaceItem(int Key, Segment NewItem)
        {
            Segment OldSegment = base.ReplaceItem(Key, NewItem);
            EmitReferenceLineChangedEvent(NewItem, new PropertyChangedEventArgs("Replace"));
            return OldSegment;
        }
        public override bool ChangeKey(int OldKey, int NewKey)
        {
            // Reordering is refused while the chain holds one segment or none.
            if (Items.Count <= 1)
            {
                return false;
            }
            return base.ChangeKey(OldKey, NewKey);
        }
        public Segment ChangeType(int Key, SegmentTypes NewSegmentType)
        {
            Segment Old = GetItem(Key);
            if (Old != null)
            {
                Segment New;
                // Any type not listed becomes a Straight; CopyFrom carries the shared data over
                // from the old segment before it is replaced.
                switch (NewSegmentType)
                {
                    case SegmentTypes.Straight:
                        New = new Straight();
                        break;
                    case SegmentTypes.Circular:
                        New = new Circular();
                        break;
                    case SegmentTypes.Clothoid:
                        New = new Clothoid();
                        break;
                    case SegmentTypes.Spline:
                        New = new Spline();
                        break;
                    default:
                        New = new Straight();
                        break;
                }
                New.CopyFrom(Old);
                return ReplaceItem(Key, New);
            }
            // No segment under this key: the null lookup result is returned and nothing changes.
            return Old;
        }
        #endregion

        private void RegisterEventHandler(Segment Value)
        {
            Value.DiscretizationStepsChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            Value.LengthChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            // The type checks are independent, so a segment that matches more than one type gets
            // each matching subscription.
            if (Value is CircleBasedSegment)
            {
                (Value as CircleBasedSegment).RadiusChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Circular)
            {
                (Value as Circular).AngleChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Clothoid)
            {
                (Value as Clothoid).IsInfiniteRadiusChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Spline)
            {
                (Value as Spline).SplineChangedEvent += new PropertyChangedEventHandler(UpdateCoordinates);
            }
        }

        private void DeRegisterEventHandler(Segment Value)
        {
            // Unsubscribing with a new delegate works because delegates compare equal when they
            // wrap the same target and method.
            Value.DiscretizationStepsChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            Value.LengthChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            if (Value is CircleBasedSegment)
            {
                (Value as CircleBasedSegment).RadiusChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Circular)
            {
                (Value as Circular).AngleChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Clothoid)
            {
                (Value as Clothoid).IsInfiniteRadiusChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            }
            if (Value is Spline)
            {
                (Value as Spline).SplineChangedEvent -= new PropertyChangedEventHandler(UpdateCoordinates);
            }
        }

        private void UpdateCoordinates(object sender, PropertyChangedEventArgs e)
        {
            Segment Current = sender as Segment;
            if (Count == 0)
            {
                return;
            }

            SplineVector StartCoordinates;
            double StartCurvature;

            // Recalculation starts from the first segment when the sender is not a segment, the
            // chain has one segment, or the sender has no predecessor; otherwise only the sender
            // and its successors are recomputed, starting from the predecessor's last absolute
            // point and end curvature.
            if (sender == null || Current == null || Count == 1 || Current.Previous == null)
            {
                Current = this[0];
                StartCoordinates = StartParameter;
                StartCurvature = 0;
            }
            else
            {
                Segment Previous = Current.Previous as Segment;
                StartCoordinates = new SplineVector(Previous.AbsoluteXYCoordinates[Previous.AbsoluteXYCoordinates.Length - 1]);
                StartCurvature = Previous.EndCurvature;
            }

            do
            {
                Current.StartCurvature = StartCurvature;
                // Tangents are in degrees. Each relative point is rotated by the start tangent and
                // shifted by the start point; e.g. start (5, 0) with tangent 90° maps relative
                // (10, 0) to (5, 10), and 90° is added to the point's tangent and wrapped by
                // RangeDegree.
                double cos = Math.Cos(StartCoordinates.Tangent * CircleBasedSegment.DegreeToRad);
                double sin = Math.Sin(StartCoordinates.Tangent * CircleBasedSegment.DegreeToRad);

                // Points 0 to DiscretizationSteps are written, so both coordinate arrays must hold
                // at least DiscretizationSteps + 1 entries.
                for (int i = 0; i <= Current.DiscretizationSteps; i++)
                {
                    Current.AbsoluteXYCoordinates[i].X = StartCoordinates.X + cos * Current.RelativeXYCoordinates[i].X
                                                     - sin * Current.RelativeXYCoordinates[i].Y;
                    Current.AbsoluteXYCoordinates[i].Y = StartCoordinates.Y + sin * Current.RelativeXYCoordinates[i].X
                                                     + cos * Current.RelativeXYCoordinates[i].Y;              
                    Current.AbsoluteXYCoordinates[i].Tangent = CircleBasedSegment.RangeDegree(StartCoordinates.Tangent + Current.RelativeXYCoordinates[i].Tangent);
                }

                // The next segment starts at this segment's last absolute point, taken from the
                // end of the array rather than from index DiscretizationSteps.
                StartCoordinates = Current.AbsoluteXYCoordinates[Current.AbsoluteXYCoordinates.Length - 1];
                Current.AbsoluteCoordinatesReCalculated();
                StartCurvature = Current.EndCurvature;

                Current = Current.Next as Segment;
            }
            while (Current != null);
            EmitReferenceLineChangedEvent(sender, e);
        }

        private void EmitReferenceLineChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            // No event is raised while EmitEvents is off or nothing is subscribed; the original
            // sender and arguments are passed on unchanged.
            if (EmitEvents && ReferenceLineChangedEvent != null)
            {
                ReferenceLineChangedEvent(sender, e);
            }
        }
    }
}
