using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class<c>SplineVector</c> describes a vector for the splines
   /// </summary>
   [Serializable]
   [DataContract(Name = "SplineVector")]
   [TypeConverter(typeof(XGrid.SplineVectorConverter))]
   public class SplineVector : Point {
      private double m_Tangent;

      /// <summary>
      /// Property to save the tangent of the <c>SplineVector</c> as <c>double</c>
      /// </summary>      
      [SortOrder(1)]
      [HelpID(528482338)]
      [LocalizedDescription("SplineVectorTangentDescription")]
      [DataMember(Name = "Tangent")]
      [Unit("°")]
      [StringFormat("{0:0.##}")]
      [LocalizedDisplayName("SplineVectorTangent")]
      public double Tangent {
         get {
            return m_Tangent;
         }
         set {
            // Accepts only values from -180 to 180 inclusive that differ from the current one by
            // at least MinimalDoubleValue.
            if (Math.Abs(m_Tangent - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && (-180 <= value && value <= 180)) {
               m_Tangent = value;
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("Tangent"));
            } else if (value < -180 || 180 < value) {
               MessageHandling.SubmitOutOfRange((-180.0).ToString(), (180.0).ToString());
            }
         }
      }
      /// <summary>
      /// Constructor
      /// </summary>
      public SplineVector()
         : base() {
         m_Tangent = 0;         
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="SV">Other <c>SplineVector</c></param>
      public SplineVector(SplineVector SV) {
         if (SV != null) {
            X = SV.X;
            Y = SV.Y;            
            // Normalized first so that a stored tangent outside ±180 is not rejected by the
            // setter.
            Tangent = CircleBasedSegment.RangeDegree(SV.Tangent);            
         } else {
            X = 0;
            Y = 0;
            Tangent = 0;
         }
      }

      /// <summary>
      /// Constructor     
      /// </summary> 
      /// <param name="X">x-coordinate of the point</param>
      /// <param name="Y">y-coordinate of the point</param>
      /// <param name="Tangent">tangent of the point</param>
      public SplineVector(double X, double Y, double Tangent)
         : base(X, Y) {
         this.Tangent = CircleBasedSegment.RangeDegree(Tangent);
      }

      /// <summary>
      /// Copies another <c>SplineVector</c>
      /// </summary>
      /// <param name="Item">Other SplineVector</param>      
      public override void CopyFrom(Element Item) {
         base.CopyFrom(Item);
         if (Item is SplineVector) {
            SplineVector SV = Item as SplineVector;            
            Tangent = CircleBasedSegment.RangeDegree(SV.Tangent);
         }
      }
      /// <summary>
      /// Returns the <c>Point</c> as a printable <c>string</c>
      /// </summary>      
      public override string ToString() {
         // Uses the culture list separator so that the separator cannot clash with a comma used as
         // the decimal mark.
         string Separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
         return "(" + String.Format("{0:0.##}", X) + "m" + Separator + String.Format("{0:0.##}", Y) + "m" + Separator + String.Format("{0:0.##}", Tangent) + "°)";
      }

      public double DistanceTo(SplineVector Reference) {
         return base.DistanceTo(Reference);
      }
   }
}
