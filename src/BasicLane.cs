/*
 * Abstract base for lane objects (Lane and CenterLane, both registered for XML and data-contract
 * serialization) that exposes the item key as a read-only lane index and holds a lane width in
 * metres. Width starts from the global default lane width and accepts only changes that pass
 * threshold and range checks, raising a property-changed event. Index changes are passed on as
 * key-change requests rather than written here.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// This class represents one lane. A number of Lane
    /// objects build one Lane - list.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Lane))]
    [XmlInclude(typeof(CenterLane))]
    [KnownType(typeof(Lane))]
    [KnownType(typeof(CenterLane))]
    [DataContract(Name = "BasicLane")]
    public abstract class BasicLane : Item<int>
    {
        private double m_Width;

        /// <summary>
        /// Index accessor.
        /// </summary>
        /// <value>Lane Index.</value>
        [LocalizedDisplayName("LaneIndex")]
        [DataMember(Name = "LaneIndex")]
        [LocalizedCategory("LaneCategory")]
        [LocalizedDescription("LaneIndexDescription")]
        [SortOrder(40)]
        [ReadOnly(true)]
        [Visualization.HelpID(528482348)]
        public int LaneIndex
        {
            get
            {
                return Key;
            }
            set
            {
                // The setter never writes Key itself: it raises a key-change request carrying the
                // old and new key, then a property-changed event, and does nothing when the value
                // equals the current key.
                if (Key != value)
                {
                    EmitChangeKeyRequestEvent(Key, value);
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LaneIndex"));
                }
            }
        }

        /// <summary>
        /// Width accessor.
        /// </summary>
        [StringFormat("{0:0.##}")]
        [RangeCheck(0, 1e6)]
        [LocalizedCategory("LaneCategory")]
        [DataMember(Name = "Width")]
        [Unit("m")]
        [LocalizedDescription("LaneWidthDescription")]
        [Visualization.HelpID(528482349)]
        [LocalizedDisplayName("LaneWidth")]
        [SortOrder(30)]
        public double Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                // A new width is ignored silently, with no event, when it differs from the current
                // one by less than MinimalDoubleValue, is below MinimalDoubleValue, or exceeds 1e6
                // (the same limit as the RangeCheck attribute); e.g. setting 2e6 leaves the width
                // unchanged.
                if (Math.Abs(Width - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value <= 1e6)
                {
                    m_Width = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
                }
            }
        }

        /// <summary>
        /// Accessor for name. Names are currently not supported in a Lane, so they are not shown.
        /// </summary>
        [Browsable(false)]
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
        /// Constructor.
        /// </summary>
        public BasicLane()
        {
            // Seeds the width from the global default lane width; this bypasses the setter, so no
            // event is raised.
            m_Width = DefaultValue.Instance.Roads.LaneSections.Lanes.Width;
        }

        public override double[] WriteMAT()
        {
            return new double[0];
        }

        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            if (Item is BasicLane)
            {
                 // Copies through the Width setter, so the source width passes the same checks and
                 // raises the changed event; a source of another type leaves this lane's width as
                 // it was.
                 Width = (Item as BasicLane).Width;
            }
        }
    }
}
