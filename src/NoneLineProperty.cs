using System;
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>LineProperty</c> defines a <c>NoneLineProperty</c>
   /// </summary>
   [Serializable]
   [DataContract(Name = "NoneLineProperty")]
   public class NoneLineProperty : LineProperty {

      /// <summary>
      /// Returns 0 because of missing <c>LineProperty</c>
      /// </summary>
      public override double WidthOfLine {
         // Having no marking, this line takes no width.
         get {
            return 0;
         }
      }

      /// <summary>
      /// Returns a <c>LineTypes.None</c>
      /// </summary>
      public override LineTypes Type {
         get {
            return LineTypes.None;
         }
      }

      /// <summary>
      /// Returns a 0 because of missing <c>LineProperty</c>
      /// </summary>
      public override double TypeNumeric {
         // 0 is the numeric code sent for a missing line.
         get {
            return 0;
         }
      }
   }
}
