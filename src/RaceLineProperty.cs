using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>LineProperty</c> describes a <c>RaceLineProperty</c>
   /// </summary>
   [Serializable]
   [DataContract(Name = "RaceLineProperty")]
   public class RaceLineProperty : SimpleLineProperty {

      /// <summary>
      /// Returns the type of the <c>LineProperty</c>
      /// </summary>      
      public override LineTypes Type {
         get {
            return LineTypes.Race;
         }
      }

      /// <summary>
      /// Property to save the color of the <c>RaceLineProperty</c>
      /// </summary> 
      [Browsable(false)]
      public override LineColors LineColor {
         get {
            return base.LineColor;
         }
         set {
            base.LineColor = value;
         }
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public RaceLineProperty() {
      }
   }
}
