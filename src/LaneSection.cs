using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;



namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// Data container class for a section of a lane.
	/// </summary>
	[System.Serializable]
	[DataContract(Name = "LaneSection")]
	public class LaneSection : AppendableItem
    {

        #region members
	    #region serializated members
		/// <summary>
		/// A <see cref="LanesHandler"/> that contains the lanes of the section.
		/// </summary>
		[DataMember(Name = "Lanes")]
		private LanesHandler m_Lanes;

		/// <summary>
		/// The center lane.
		/// </summary>
		private CenterLane m_CenterLane;

		/// <summary>
		/// The width of the lane border in [m].
		/// </summary>
		private double m_BorderWidth;

		/// <summary>
		/// The offset of the reference line;
		/// </summary>
		private double m_OffsetReferenceLine;

		/// <summary>
		/// transition length in [m] ( s-Coordinate of end of transition from section to next section) 
		/// </summary>
		private double m_TransitionLength;
		#endregion

		#region nonserializated members
		/// <summary>
		/// This field is not serialized. It is always rebuilt from m_Lanes, so changes made only to
		/// it are not persisted.
		/// </summary>
		private LanesList m_LanesList;
        #endregion
        #endregion

	  #region public members
		/// <summary>
		/// Gets or sets the name of the LaneSection.
		/// </summary>
		[LocalizedDisplayName("LaneSectionName")]
		[LocalizedDescription("LaneSectionNameDescription")]
		[LocalizedCategory("LaneSectionCategory")]
		[torneTec.Visualization.HelpID(0x1F800023)]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the LaneSection.
		/// </summary>
		[LocalizedCategory("LaneSectionCategory")]
		[LocalizedDisplayName("LaneSectionLength")]
		[LocalizedDescription("LaneSectionLengthDescription")]
		[torneTec.Visualization.HelpID(0x1F800024)]
		public override double Length
		{
			get
			{
				return base.Length;
			}
			set
			{
				base.Length = value;
			}
		}

		/// <summary>
		/// Gets the s coordinate where this LaneSection starts.
		/// </summary>
		[LocalizedDisplayName("LaneSectionStart")]
		[LocalizedDescription("LaneSectionStartDescription")]
		[LocalizedCategory("LaneSectionCategory")]
		[torneTec.Visualization.HelpID(0x1F800025)]
		public override double S
		{
			get
			{
				return base.S;
			}
			internal set
			{
				base.S = value;
			}
		}

		[LocalizedDescription("LaneSectionIndexDescription")]
		[LocalizedCategory("LaneSectionCategory")]
		[LocalizedDisplayName("LaneSectionIndex")]
		[torneTec.Visualization.HelpID(0x1F800026)]
		public override int Index
		{
			get
			{
				return base.Index;
			}
		}

		/// <summary>
		/// Gets the handler of the lanes of this LaneSection.
		/// </summary>
		[Browsable(false)]
		public LanesHandler Lanes
		{
			get
			{
				return m_Lanes;
			}
		}
        
		/// <summary>
		/// Gets or sets the ordered list of lanes of this LaneSection.
		/// </summary>
		[LocalizedCategory("LaneSectionCategory")]
		[LocalizedDisplayName("LaneSectionLanesList")]
		[LocalizedDescription("LaneSectionLanesListDescription")]
		[SortOrder(10)]
		[Expanded(true)]
		[torneTec.Visualization.HelpID(0x1F800027)]
		public LanesList LanesList
		{
			get 
			{
				return m_LanesList;
			}
			set
			{
				// Comparison is by reference. Assigning the same list does nothing, and no change
				// event is raised either way.
				if (value != m_LanesList)
				{
					m_LanesList = value;
				}
			}
		}

		/// <summary>
		/// Gets the center lane of the LaneSection.
		/// </summary>
		[LocalizedCategory("LaneSectionCategory")]
		[SortOrder(15)]
		[ReadOnly(true)]
		[torneTec.Visualization.HelpID(0x1F800028)]
		[LocalizedDescription("LaneSectionCenterLaneDescription")]
		[DataMember(Name = "CenterLane")]
		[LocalizedDisplayName("LaneSectionCenterLane")]
		public CenterLane CenterLane
		{
			get 
			{ 
				return m_CenterLane;
			}
			set
			{
				// Null and the same instance are ignored. The handler is removed from the old lane
				// before the swap, so the old lane no longer forwards its changes to this section.
				if (value != null && !Object.ReferenceEquals(value, CenterLane))
				{
					m_CenterLane.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);
					m_CenterLane = value;
					m_CenterLane.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);

					EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("CenterLane"));
				}
			}
		}

        /// <summary>
		/// Gets or sets the width of the LaneSectionBorder in [m].
		/// </summary>
		/// <value>The border width.</value>
		/// <remarks>If the value set to this property is less than 0 or greater than 1000000 nothing will occure.</remarks>
		[LocalizedDisplayName("LaneSectionBorderWidth")]
		[torneTec.Visualization.HelpID(0x1F800029)]
		[LocalizedCategory("LaneSectionCategory")]
		[DataMember(Name = "BorderWidth")]
		[LocalizedDescription("LaneSectionBorderWidthDescription")]
		[SortOrder(30)]
		[StringFormat("{0:0.##}")]
		[RangeCheck(0, 1000000)] 
		[Unit("m")]
		public double BorderWidth
		{
			get
			{
				return m_BorderWidth;
			}
			set
			{
				// Out-of-range values and changes smaller than MinimalDoubleValue are ignored
				// without any event. Callers cannot tell a rejected value from an accepted one
				// except by reading it back.
				if (Math.Abs(BorderWidth - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue 
                    && value >= 0 
                    && value <= 1000000)
				{
					m_BorderWidth = value;
					EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("BorderWidth"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the OffsetOfReferenceLine in [m] (means the offset of the center lane referenceline from road referenceline)
		/// </summary>
		/// <value>The offset of the reference line.</value>
		[DataMember(Name = "OffsetReferenceLine")]
		[LocalizedDisplayName("LaneSectionOffsetReferenceLine")]
		[SortOrder(50)]
		[torneTec.Visualization.HelpID(0x1F80002A)]
		[RangeCheck(-1000000, 1000000)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[LocalizedDescription("LaneSectionOffsetReferenceLineDescription")]
		[LocalizedCategory("LaneSectionCategory")]
		public double OffsetReferenceLine
		{
			get
			{
				return m_OffsetReferenceLine;
			}
			set
			{
				// Unlike BorderWidth, the setter itself applies no range check. Only the change
				// threshold is applied here.
				if (Math.Abs(OffsetReferenceLine - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
				{
					m_OffsetReferenceLine = value;
					EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("OffsetReferenceLine"));
				}
			}
		}

        /// <summary>
		/// Gets or sets the lenght of the LaneSectionTransition in [m].
		/// </summary>
		/// <value>The length of transition.</value>
		/// <remarks>If the value set to this property is less than 0 or greater than <see cref="Length"/> nothing will occure.</remarks>
		[DataMember(Name = "TransitionLength")]
		[LocalizedCategory("LaneSectionCategory")]
		[StringFormat("{0:0.##}")]
		[LocalizedDisplayName("LaneSectionTransitionLength")]
		[torneTec.Visualization.HelpID(0x1F80002B)]
		[LocalizedDescription("LaneSectionTransitionLengthDescription")]
		[RangeCheck(-1000000, 1000000)]
		[Unit("m")]
		[SortOrder(40)]
		public double TransitionLength
		{
			get
			{
				return m_TransitionLength;
			}
			set
			{
				// The upper bound is the current Length, so a transition longer than the section
				// is silently dropped and no event is raised.
				if (Math.Abs(TransitionLength - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue
                    && value >= 0 
                    && value <= Length)
				{
					m_TransitionLength = value;
					EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("TransitionLength"));
				}
			}
		}
	#endregion

        #region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="LaneSection"/> class.
		/// </summary>
		public LaneSection()
		{
			// The constructor runs the same two steps as deserialization. Data contract
			// deserialization does not call constructors, so both paths end in the same state only
			// through these hooks.
			InitLaneSection(default(StreamingContext));
			PrepareLaneSection(default(StreamingContext));
		}
        #endregion

        /// <summary>
		/// Returns a string that represents the current <see cref="LaneSection"/>.
		/// </summary>
		/// <returns>A string that represents the current <see cref="LaneSection"/>.</returns>
		public override string ToString()
		{
			return
                String.Format("{0}   |   {1}: {2}   |   {3}: {4}   |   {5}: {6:0.##}m   |   {7}: {8:0.##}m   |   {9}: {10:0.##}m",
                    base.ToString(),
					Resources.LanesSectionNrOfLeftLanes,
					Lanes.NrOfLeftLanes,
					Resources.LanesSectionNrOfRightLanes,
					Lanes.NrOfRightLanes,
					Resources.LaneSectionBorderWidth,
					BorderWidth,
					Resources.LaneSectionTransitionLength,
					TransitionLength,
					Resources.LaneSectionOffsetReferenceLine,
					OffsetReferenceLine);
		}

		/// <summary>
		/// Copies the contents of a given <see cref="Element"/> into this Element.
		/// </summary>
		/// <param name="Item">The item.</param>
		/// <remarks>Only the data will be copied using this method. The event handler for this Data (i.e. the other LaneSection)
		/// furthermore the index and the position will not be copied.</remarks>
		public override void CopyFrom(Element Item)
		{
			base.CopyFrom(Item);

			LaneSection SecondLaneSection = Item as LaneSection;
			if (SecondLaneSection != null)
			{
				// These setters keep their range and change checks. A value outside the range, or
				// one within MinimalDoubleValue of the current value, is not copied.
				// TransitionLength is checked against this section's Length as it stands at this
				// point.
				BorderWidth = SecondLaneSection.BorderWidth;
				OffsetReferenceLine = SecondLaneSection.OffsetReferenceLine;
				TransitionLength = SecondLaneSection.TransitionLength;

				// The centre lane and lane handler are filled in place rather than replaced, so
				// the event subscriptions made on them stay attached.
				CenterLane.CopyFrom(SecondLaneSection.CenterLane);
				Lanes.CopyFrom(SecondLaneSection.Lanes);
			}
		}

		/// <summary>
		/// Get the data of this LaneSection as an array with double values.
		/// </summary>
		/// <returns>Array of doubles. Can be used to safe the data this LaneSection to a MAT file.</returns>
		public override double[] WriteMAT()
		{
			return WriteMAT(LineInterpretationTypes.torneTec);
		}

		/// <summary>
		/// Get the data of this LaneSection as an array with double values.
		/// </summary>
		/// <param name="LIT">Line interpretation type.</param>
		/// <returns>Array of doubles. Can be used to safe the data this LaneSection to a MAT file.</returns>
		public double[] WriteMAT(LineInterpretationTypes LIT)
		{
			// Capacity matches the exact count added below: 5 header values, then for each side
			// one width, one line width and one line type for the centre line plus one of each per
			// lane. With 2 left and 1 right lanes that is 5 + 3 * (2 + 1 + 2) = 20.
			List<double> BackArray = new List<double>(5 + 3 * (Lanes.NrOfLeftLanes + Lanes.NrOfRightLanes + 2));

			BackArray.Add(S);
			BackArray.Add(Lanes.NrOfLeftLanes);
			BackArray.Add(Lanes.NrOfRightLanes);
			BackArray.Add(TransitionLength);
			BackArray.Add(BorderWidth);

			double Width = LeftWidth(0, LIT);

			// In ISO mode LeftWidth counts the full width of every line up to the given one, so
			// half of the outermost line is taken off. The exported value then lies on the middle
			// of that line.
			if (LIT == LineInterpretationTypes.ISO)
				Width -= CenterLane.LeftLine.WidthOfLine / 2;

			BackArray.Add(Width);

			for (int i = 1; i <= Lanes.NrOfLeftLanes; i++)
			{
				Width = LeftWidth(i, LIT);

				if (LIT == LineInterpretationTypes.ISO)
					Width -= Lanes[i].OuterLine.WidthOfLine / 2;

				BackArray.Add(Width);
			}

			BackArray.Add(CenterLane.LeftLine.WidthOfLine);

			for (int i = 1; i <= Lanes.NrOfLeftLanes; i++)
				BackArray.Add(Lanes[i].OuterLine.WidthOfLine);

			BackArray.Add(CenterLane.LeftLine.TypeNumeric);

			for (int i = 1; i <= Lanes.NrOfLeftLanes; i++)
				BackArray.Add(Lanes[i].OuterLine.TypeNumeric);

			Width = RightWidth(0, LIT);

			if (LIT == LineInterpretationTypes.ISO)
				Width -= CenterLane.RightLine.WidthOfLine / 2;

			// Right-hand widths are exported negated, so the right side lies at negative lateral
			// offsets from the centre lane reference line.
			BackArray.Add(-Width);

			for (int i = 1; i <= Lanes.NrOfRightLanes; i++)
			{
				Width = RightWidth(-i, LIT);

				if (LIT == LineInterpretationTypes.ISO)
					Width -= Lanes[-i].OuterLine.WidthOfLine / 2;

				BackArray.Add(-Width);
			}

			BackArray.Add(CenterLane.RightLine.WidthOfLine);

			for (int i = 1; i <= Lanes.NrOfRightLanes; i++)
				BackArray.Add(Lanes[-i].OuterLine.WidthOfLine);

			BackArray.Add(CenterLane.RightLine.TypeNumeric);

			for (int i = 1; i <= Lanes.NrOfRightLanes; i++)
				BackArray.Add(Lanes[-i].OuterLine.TypeNumeric);

			return BackArray.ToArray();
		}

		/// <summary>
		/// Calculates the width of the road from the center lanes reference line to the given left lane reference line.
		/// </summary>
		/// <param name="LaneIndex">Index of a left lane.</param>
		/// <param name="LIT">Line interpretation type.</param>
		/// <returns>Distance from the centerlanes reference line to the left border of the specified lane.</returns>
		public double LeftWidth(int LaneIndex, LineInterpretationTypes LIT)
		{
			// The sign of the index is ignored, so -2 and 2 both mean the second left lane.
			// Indices beyond MaxLeftIndex are clamped to it, so the loop never indexes a missing
			// lane.
			LaneIndex = Math.Abs(LaneIndex);

            if (LaneIndex > Lanes.MaxLeftIndex)
                LaneIndex = Lanes.MaxLeftIndex;

			double BackValue = 0;

			// The reference line offset widens the left side and narrows the right side by the
			// same amount. With a centre width of 3 and an offset of 0.5, LeftWidth(0) is 2.0 and
			// RightWidth(0) is 1.0.
			BackValue += CenterLane.Width / 2 + OffsetReferenceLine;

			if (LIT == LineInterpretationTypes.ISO)
				BackValue += CenterLane.LeftLine.WidthOfLine;

			for (int i = 1; i <= LaneIndex; i++)
			{
				Lane ThisLane = Lanes[i];

				BackValue += ThisLane.Width;

				if (LIT == LineInterpretationTypes.ISO)
					BackValue += ThisLane.OuterLine.WidthOfLine;
            }
			
            return BackValue;
		}

		/// <summary>
		/// Calculates the width of the road from the center lanes reference line to the given right lane reference line.
		/// </summary>
		/// <param name="LaneIndex">Index of a right lane.</param>
		/// <param name="LIT">Line interpretation type.</param>
		/// <returns>Distance from the centerlanes reference line to the right border of the specified lane.</returns>
		public double RightWidth(int LaneIndex, LineInterpretationTypes LIT)
		{
			// The index is forced negative, and anything further out than MaxRightIndex is clamped
			// to it. RightWidth(2) and RightWidth(-2) therefore give the same result.
			LaneIndex = -Math.Abs(LaneIndex);

            if (LaneIndex < Lanes.MaxRightIndex)
                LaneIndex = Lanes.MaxRightIndex;

			double BackValue = 0;

            // This is the mirror of the left side: the offset is subtracted here, so the sum of
            // both sides does not depend on the offset.
            BackValue += CenterLane.Width / 2 - OffsetReferenceLine;
			
			if (LIT == LineInterpretationTypes.ISO)
				BackValue += CenterLane.RightLine.WidthOfLine;

			for (int i = -1; i >= LaneIndex; i--)
			{
				Lane ThisLane = Lanes[i];

				BackValue += ThisLane.Width;

				if (LIT == LineInterpretationTypes.ISO)
					BackValue += ThisLane.OuterLine.WidthOfLine;
			}

			return BackValue;
		}

		/// <summary>
		/// Calculates the width of the road of this lane section.
		/// </summary>
		/// <param name="LIT">The LineInterpretationType.</param>
		/// <returns>Width of the lane section in meters.</returns>
		public double Width(LineInterpretationTypes LIT)
		{
			// The total is both sides plus one border on each edge. For example, left 5.0, right
			// 4.0 and a border of 0.5 give 10.0 m.
			return (LeftWidth(Lanes.NrOfLeftLanes, LIT) + RightWidth(Lanes.MaxRightIndex, LIT) + 2 * BorderWidth);
		}

		/// <summary>
		/// Sets the internal event handler.
		/// </summary>
		internal override void RefreshInternalEventHandler()
		{
			// Handlers are removed before they are added again. Removing a handler that was never
			// attached has no effect, and repeated calls do not stack duplicate subscriptions.
			CenterLane.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);
			Lanes.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Lanes_PropertyChanged);

			CenterLane.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);
			Lanes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Lanes_PropertyChanged);

			Lanes.RefreshInternalEventHandler();

			// The list is rebuilt after the handlers are refreshed, so it reflects the current
			// lanes.
			LanesList = new LanesList(Lanes);

			base.RefreshInternalEventHandler();
		}

		#region overrides
		/// <summary>
		/// Reacting to changes to 
		/// <see cref="P:Length"/>
		/// </summary>
		protected override void ReactToChangeOfLength()
		{
			// Shrinking the section pulls the transition down to the new length so it stays within
			// the section. An end section is exempt and may keep a longer transition.
			if (Length <= TransitionLength
                && (InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection)
            {
				TransitionLength = Length;
            }
		}
		#endregion
		

        #region serialization and cloning
		/// <summary>
		/// Initializes a new instance of the <see cref="LaneSection"/> instance when deserializing.
		/// </summary>
		[OnDeserializing]
		private void InitLaneSection(StreamingContext c)
		{
			#region Serialized Members
			// All fields are set before any subscriptions are made. PrepareLaneSection relies on
			// CenterLane and Lanes being non-null.
			m_BorderWidth = DefaultValue.Instance.Roads.LaneSections.BorderWidth;
			m_CenterLane = new CenterLane();
			m_OffsetReferenceLine = DefaultValue.Instance.Roads.LaneSections.OffsetReferenceLine;
			m_TransitionLength = DefaultValue.Instance.Roads.LaneSections.TransitionLength;
			m_Lanes = new LanesHandler();
			#endregion
		}

		/// <summary>
		/// Call this method after a LaneSection Instance has been generated or deserialized to
		/// complete this instance.
		/// </summary>
		[OnDeserialized]
		private void PrepareLaneSection(StreamingContext c)
		{
			// LanesList is built here because it is not serialized and has to be derived from
			// Lanes after loading.
			LanesList = new LanesList(Lanes);

			// On loading, the CenterLane setter has already hooked the loaded lane, so it is
			// unhooked first to keep one subscription.
			CenterLane.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);
			CenterLane.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EmitPropertyChangedEvent);
			Lanes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Lanes_PropertyChanged);
		}
        #endregion

		#region Event Handling
		/// <summary>
		/// Event Handler for the event of the change of
		/// <see cref="LanesHandler"/>.
		/// </summary>
		/// <param name="sender"><see cref="LanesHandler"/> that has been changed.</param>
		/// <param name="e">eventargs forwarded unaltered to <see cref="EmitPropertyChangedEvent"/> for eventreraising</param>
		private void Lanes_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The list is rebuilt on every lanes change so the property grid shows the current
			// lane order and count.
			LanesList = new LanesList(Lanes);

			// The original sender and arguments are passed on, so listeners see which handler
			// changed and not this section.
			EmitObjectChanged(sender, e);
			EmitPropertyChangedEvent(sender, e);
		}
		#endregion
	}
}
