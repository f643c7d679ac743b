/*
 * A tree object that adds no members and is serialized under the contract name Tree.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Name = "Tree")]
    public class ObjectsTree : Objects
    {
        public ObjectsTree()
            : base()
        {
        }
    }
}
