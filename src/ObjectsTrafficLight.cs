using System;
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>ObjectsTrafficLight</c> describes a traffic light
   /// </summary>
   [Serializable]
   [DataContract(Name = "TrafficLight")]
   public class ObjectsTrafficLight : Objects {
   }
}
