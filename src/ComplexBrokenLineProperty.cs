/*
 * Describes a road line whose extra outer line is broken, and keeps that outer line's length and
 * length-to-gap ratio in step with its own. Setting Length or LineDistanceRatio writes the value
 * through to the outer BrokenLineProperty and raises change events for the property and for Gap,
 * which is computed from both. The same initializer sets the defaults for a new object and before
 * deserialization. CopyFrom and FilterModify adapt copying and the property grid view to this line
 * kind.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using torneTec.Visualization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// This class represents a broken line and has all properties (line characteristics type,visibility, width, length,
    /// gap, cross dash length and color) of this line including unit type and templates(solid line,broken line rule)
    /// </summary>
    [DataContract(Name = "ComplexBrokenLineProperty"), Serializable]
    public class ComplexBrokenLineProperty : ComplexSolidLineProperty
    {
        private double m_Length;
        private LineDistanceRatio m_LineDistanceRatio;

        /// <summary>
        /// Line Type of line.
        /// </summary>
        public override LineTypes Type
        {
            get
            {
                // The type depends only on the outer line: a broken outer line gives DoubleDash,
                // any other non-null line gives DashSolid, and no outer line gives None.
                if (AdditionalOuterLine is BrokenLineProperty)
                    return LineTypes.DoubleDash;
                if (AdditionalOuterLine != null)
                    return LineTypes.DashSolid;
                return LineTypes.None;
            }
        }

        /// <summary>
        /// Gets or sets length of line.
        /// </summary>
        [RangeCheck(0, 1000000.0)]
        [SortOrder(40)]
        [Unit("m")]
        [StringFormat("{0:0.##}")]
        [LocalizedDisplayName("LinesLength")]
        [LocalizedDescription("LinesLengthDescription")]
        [LocalizedCategory("LinesCategory")]
        [DataMember(Name = "Length")]
        [HelpID(528482383)]
        public double Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                // A write is ignored if it differs from the current length by less than
                // MinimalDoubleValue, is below MinimalDoubleValue, or is above 1000000. This is
                // stricter than the RangeCheck lower bound of 0.
                if (Math.Abs(Length - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue
                  && value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value <= 1000000.0)
                {
                    m_Length = value;
                    // This copies the length to the outer line only when that line is broken.
                    if (AdditionalOuterLine is BrokenLineProperty)
                        (AdditionalOuterLine as BrokenLineProperty).Length = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
                    // Gap is derived from the length, so listeners are told it changed too.
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gap"));
                }
            }
        }

        /// <summary>
        /// Gets gap length of line.
        /// </summary>
        [SortOrder(20)]
        [Unit("m")]
        [StringFormat("{0:0.##}")]
        [ReadOnly(true)]
        [LocalizedDisplayName("LinesGap")]
        [LocalizedDescription("LinesGapDescription")]
        [LocalizedCategory("LinesCategory")]
        [DataMember(Name = "Gap")]
        [HelpID(528482384)]
        public double Gap
        {
            get
            {
                // Gap is computed as Length * 10 / the ratio's integer value. For example, a
                // length of 3 m and a ratio whose integer value is 20 give 3 * 10 / 20 = 1.5 m.
                // Because the division is done in double arithmetic, a ratio value of 0 gives
                // infinity or NaN rather than throwing.
                return m_Length * 10.0 / (int)this.LineDistanceRatio;
            }
            // Written values are discarded, because Gap always comes from Length and
            // LineDistanceRatio.
            set
            {              
            }
        }



        /// <summary>
        /// Gets or sets the ratio between the length and gap sizes of the gap line.
        /// </summary>
        [SortOrder(30)]
        [LocalizedDisplayName("LinesLineDistanceRatio")]
        [LocalizedDescription("LinesLineDistanceRatioDescription")]
        [LocalizedCategory("LinesCategory")]
        [DataMember(Name = "LineDistanceRatio")]
        [HelpID(528482385)]
        public LineDistanceRatio LineDistanceRatio
        {
            get
            {
                return m_LineDistanceRatio;
            }
            set
            {
                if (value != m_LineDistanceRatio)
                {
                    m_LineDistanceRatio = value;
                    // A DoubleDash type guarantees that the outer line is a BrokenLineProperty, so
                    // the cast cannot yield null here.
                    if (this.Type == LineTypes.DoubleDash)
                        (AdditionalOuterLine as BrokenLineProperty).LineDistanceRatio = value;

                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineDistanceRatio"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gap"));                    
                }
            }
        }

        /// <summary>
        /// Constructor of class ComplexBrokenLineProperty - init common properties like default values.
        /// </summary>
        public ComplexBrokenLineProperty()
        {
            // The constructor reuses the deserialization initializer with an empty context, so new
            // and deserialized objects start from the same defaults.
            InitComplexBrokenLineProperty(new StreamingContext());

        }


        #region IPropertyCloning interface

        /// <summary>
        /// Copy properties from the given object to this one.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            ComplexBrokenLineProperty ComplexBrokenItem = Item as ComplexBrokenLineProperty;
            if (ComplexBrokenItem != null)
            {
                // The backing fields are written directly, so no change events are raised and
                // nothing is pushed to the outer line until the DoubleDash step below. If the
                // source is neither kind of line, the current length and ratio are kept.
                this.m_Length = ComplexBrokenItem.Length;
                this.m_LineDistanceRatio = ComplexBrokenItem.LineDistanceRatio;               
            }
            BrokenLineProperty BrokenItem = Item as BrokenLineProperty;
            if (BrokenItem != null)
            {
                this.m_Length = BrokenItem.Length;
                this.m_LineDistanceRatio = BrokenItem.LineDistanceRatio;             
            }
            // After base.CopyFrom has set the outer line, this step gives it the copied length and
            // ratio.
            if (this.Type == LineTypes.DoubleDash)
            {
                (this.AdditionalOuterLine as BrokenLineProperty).Length = this.Length;
                (this.AdditionalOuterLine as BrokenLineProperty).LineDistanceRatio = this.LineDistanceRatio;              
            }
        }
        #endregion
        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            if (OriginalPropertydescriptor == null)
                return OriginalPropertydescriptor;
            // The per-second-line gap, length and ratio entries are hidden, because Length and
            // LineDistanceRatio already drive the outer line.
            if (OriginalPropertydescriptor.Name.Equals("GapOfSecondLine") ||
              OriginalPropertydescriptor.Name.Equals("LengthOfSecondLine") ||
              OriginalPropertydescriptor.Name.Equals("LineDistanceRatioOfSecondLine"))
                return null;
            // AdditionalOuterLine is shown only when NewLineTypeFound is set.
            if ((OriginalPropertydescriptor.Name.Equals("AdditionalOuterLine")) && (!NewLineTypeFound))
                return null;
            return OriginalPropertydescriptor;
        }


        /// <summary>
        /// Deserialization does not run the constructor, so this sets a fresh outer line and
        /// default length and ratio before stored members are read. Members missing from the stream
        /// keep these defaults.
        /// </summary>
        [OnDeserializing]
        void InitComplexBrokenLineProperty(StreamingContext c)
        {
            AdditionalOuterLine = new BrokenLineProperty();
            this.m_Length = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.Length;
            this.m_LineDistanceRatio = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.LineDistanceRatio;
        }
    }

}
