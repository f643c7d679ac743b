namespace torneTec.ModelDesk.RoadGenerator.Data {
    using System;
    using System.Runtime.Serialization;


    /// <summary>
    /// Type to manage walls inside a road.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Wall")]
    public class ObjectsWall : Objects {
        /// <summary>
        /// Initializes a new instance of the ObjectsWall class.
        /// </summary>
        public ObjectsWall()
            : base() {
            // nothing to do here
        }
    }
}
