/*
 * Describes a dashed line mark whose dash length and length-to-gap ratio are edited in the
 * property grid, while the gap is derived from them. Gap is computed from both values on every
 * read and never stored, so Length and LineDistanceRatio each raise a change for Gap as well as
 * for themselves. Both fields take their road defaults from the DefaultValue singleton on
 * construction and before deserialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>LineProperty</c> describes a <c>BrokenLineProperty</c>
   /// </summary>
   [Serializable]
   [DataContract(Name = "BrokenLineProperty")]
   public class BrokenLineProperty : SimpleLineProperty {
      private double m_Length;
      private LineDistanceRatio m_LineDistanceRatio;

      /// <summary>
      /// Returns the type of the <c>LineProperty</c>
      /// </summary>      
      public override LineTypes Type {
         get {
            return LineTypes.Dash;
         }
      }

      /// <summary>
      /// Property for the length of the <c>BrokenLineProperty</c>
      /// </summary> 
      [StringFormat("{0:0.##}")]
      [LocalizedDescription("LinesLengthDescription")]
      [LocalizedDisplayName("LinesLength")]
      [DataMember(Name = "Length")]
      [Unit("m")]
      [LocalizedCategory("LinesCategory")]
      [SortOrder(40)]
      [HelpID(528482361)]
      public double Length {
         get {
            return m_Length;
         }
         set {
            // A value is accepted only if it differs from the current length by at least the
            // minimal double value and is itself at least that value, so zero, negative and
            // near-equal inputs are dropped without an event.
            if (Math.Abs(Length - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) {
               m_Length = value;
               // Gap is raised too because its value is derived from m_Length.
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gap"));
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
            }
         }
      }

      /// <summary>
      /// Property for the gap of the <c>BrokenLineProperty</c>
      /// </summary>      
      [ReadOnly(true)]
      [LocalizedDisplayName("LinesGap")]
      [LocalizedDescription("LinesGapDescription")]
      [HelpID(528482362)]
      [Unit("m")]
      [StringFormat("{0:0.##}")]
      [LocalizedCategory("LinesCategory")]
      [DataMember(Name = "Gap")]
      [SortOrder(20)]
      public double Gap {
         get {
            // Gap is length × 10 divided by the ratio's integer value; e.g. a length of 3 with a
            // ratio whose integer value is 20 gives 3 × 10 / 20 = 1.5. The division is in double,
            // so an integer value of 0 yields infinity rather than an exception.
            return m_Length * 10d / (int)LineDistanceRatio;
         }
         // Any written value is ignored, so Gap always follows Length and LineDistanceRatio, even
         // when it is read from a stream.
         set {
         }
      }
      /// <summary>
      /// Property for the relation between a mark and a gap of the <c>BrokenLineProperty</c>
      /// </summary>      
      [DataMember(Name = "LineDistanceRatio")]
      [LocalizedCategory("LinesCategory")]
      [LocalizedDisplayName("LinesLineDistanceRatio")]
      [LocalizedDescription("LinesLineDistanceRatioDescription")]
      [HelpID(528482363)]
      [SortOrder(30)]
      public LineDistanceRatio LineDistanceRatio {
         get {
            return m_LineDistanceRatio;
         }
         set {
            // Only a real change writes the field and raises events, including one for the
            // dependent Gap.
            if (value != m_LineDistanceRatio) {
               m_LineDistanceRatio = value;
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gap"));
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineDistanceRatio"));
            }
         }
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public BrokenLineProperty() {
         InitBrokenLineProperty(default(StreamingContext));
      }

      /// <summary>
      /// Copies another <c>LineProperty</c>
      /// </summary>
      /// <param name="Item">Other <c>LineProperty</c></param>      
      public override void CopyFrom(Element Item) {
         // The base copies the common line data first; the matching branch then writes the fields
         // directly, which skips the setters' checks and raises no change events.
         base.CopyFrom(Item);
         if (Item is BrokenLineProperty) {
            BrokenLineProperty BrokenItem = Item as BrokenLineProperty;
            m_Length = BrokenItem.Length;
            m_LineDistanceRatio = BrokenItem.LineDistanceRatio;
         }
         // A ComplexBrokenLineProperty source supplies the same two values; for any other source
         // type both fields keep their current values.
         if (Item is ComplexBrokenLineProperty) {
            ComplexBrokenLineProperty BrokenItem = Item as ComplexBrokenLineProperty;
            m_Length = BrokenItem.Length;
            m_LineDistanceRatio = BrokenItem.LineDistanceRatio;
         }
      }

      /// <summary>
      /// Runs before the serializer fills members, so a member missing from the stream keeps the
      /// road default instead of zero, since data-contract deserialization does not call the
      /// constructor.
      /// </summary>
      [OnDeserializing]
      private void InitBrokenLineProperty(StreamingContext C) {
         m_Length = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.Length;
         m_LineDistanceRatio = DefaultValue.Instance.Roads.LaneSections.Lanes.Lines.LineDistanceRatio;
      }
   }
}
