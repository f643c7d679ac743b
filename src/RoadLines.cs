using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;





namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Center lane with a left and a right line; each line's type field is kept equal to the Type
    /// of the line object it describes.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(CenterLaneConverter))]
    [DataContractAttribute(Name = "CenterLane")]
    public class CenterLane : BasicLane
    {
        private LineTypes m_LeftLineType;
        private LineTypes m_RightLineType;

        private LineProperty m_LeftLine;
        private LineProperty m_RightLine;


        [LocalizedCategory("LinesCategory")]
        [HelpID(528482398)]
        [SortOrder(20)]
        [XmlIgnore]
        [LocalizedDisplayName("LinesLeftLineType")]
        [LocalizedDescription("LinesLeftLineTypeDescription")]
        public LineTypes LeftLineType
        {
            get
            {
                return m_LeftLineType;
            }
            set
            {
                // Only a real type change swaps the line object, so setting the same type keeps
                // the instance and its listeners.
                if (value != LeftLineType)
                {
                    //create a line of the new type
                    LineProperty newLeftLine = LineProperty.CreateLine(value);
                    // The new line of the chosen type takes over the settings of the old one, so a
                    // type switch keeps what can be carried across.
                    newLeftLine.CopyFrom(LeftLine);

                    //disable change detection mechanism
                    m_LeftLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);                   
                    //use new LeftLine
                    m_LeftLine = newLeftLine;
                    // The type field is set after the object swap so the getter and the stored
                    // line agree before any event fires.
                    m_LeftLineType = value;
                    //enable change detection mechanism
                    m_LeftLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                    //inform everyone that Lane has changed!
                    EmitObjectChanged(this, new EventArgs());
                    //inform property grid and co what happend
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LeftLine"));
                    // Both names are raised because a type change replaces the LeftLine object as
                    // well.
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("LeftLineType"));
                }
            }
        }

        [LocalizedCategory("LinesCategory")]
        [SortOrder(10)]
        [XmlIgnore]
        [LocalizedDisplayName("LinesRightLineType")]
        [LocalizedDescription("LinesRightLineTypeDescription")]
        [HelpID(528482399)]
        public LineTypes RightLineType
        {
            get
            {
                return m_RightLineType;
            }
            set
            {
                // Same swap as for the left line: a new line of the chosen type copies the old
                // settings, then the handler moves to it.
                if (value != RightLineType)
                {
                    //create a line of the new type
                    LineProperty newRightLine = LineProperty.CreateLine(value);
                    newRightLine.CopyFrom(RightLine);

                    //disable change detection mechanism
                    m_RightLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
                    //use new RightLine
                    m_RightLine = newRightLine;
                    m_RightLineType = value;
                    //enable change detection mechanism
                    m_RightLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                    //inform everyone that Lane has changed!
                    EmitObjectChanged(this, new EventArgs());
                    //inform property grid and co what happend
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("RightLine"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("RightLineType"));
                }
            }
        }


        [LocalizedDescription("LinesLeftLineDescription")]
        [HelpID(528482400)]
        [SortOrder(15)]
        [LocalizedDisplayName("LinesLeftLine")]
        [ReadOnly(true)]
        [DataMember(Name = "LeftLineProperty")]
        [LocalizedCategory("LinesCategory")]
        public LineProperty LeftLine
        {
            get
            {
                return m_LeftLine;
            }
            set
            {
                // Null is ignored, so m_LeftLine is never null once constructed and the unhooking
                // below cannot fail on it.
                if (value == null)
                {
                    return;
                }

                //disable change detetcion mechanism
                m_LeftLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
                
                //use new LeftLine
                m_LeftLine = value;
                // The type is taken from the assigned line, so a line of another type also changes
                // LeftLineType.
                m_LeftLineType = value.Type;

                //enable change detetcion mechanism
                m_LeftLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                //inform everyone that Lane has changed!
                EmitObjectChanged(this, new EventArgs());
                //inform property grid and co what happend
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("LeftLine"));
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("LeftLineType"));
            }
        }

        [LocalizedDisplayName("LinesRightLine")]
        [LocalizedDescription("LinesRightLineDescription")]
        [SortOrder(5)]
        [ReadOnly(true)]
        [HelpID(528482401)]
        [DataMember(Name = "RightLineProperty")]
        [LocalizedCategory("LinesCategory")]
        public LineProperty RightLine
        {
            get
            {
                return m_RightLine;
            }
            set
            {
                // Null is ignored, keeping m_RightLine non-null for the handler moves in this
                // setter.
                if (value == null)
                {
                    return;
                }

                //disable change detection mechanism
                m_RightLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                //use new RightLine
                m_RightLine = value;
                // The type follows the assigned line's Type, as for the left line.
                m_RightLineType = value.Type;

                //enable change detection mechanism
                m_RightLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                //inform everyone that Lane has changed!
                EmitObjectChanged(this, new EventArgs());
                //inform property grid and co what happend
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("RightLine"));
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("RightLineType"));
            }
        }

        public CenterLane()
            : base()
        {
            // The constructor runs the same two steps as deserialization, first creating the lines
            // and then reading their types and hooking handlers.
            this.InitCenterLane(new StreamingContext());
            this.PrepareCenterLane(new StreamingContext());
        }

        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            CenterLane lane = Item as CenterLane;
            if (lane != null)
            {
                // The line types are taken over first, then the settings are copied into the
                // line objects of these types.
                LeftLineType = lane.LeftLineType;
                RightLineType = lane.RightLineType;
                LeftLine.CopyFrom(lane.LeftLine);
                RightLine.CopyFrom(lane.RightLine);
            }
        }


        internal override void RefreshInternalEventHandler()
        {
            // Removing before adding leaves exactly one subscription per line, even if the handler
            // was already attached.
            m_LeftLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_RightLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_LeftLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_RightLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
        }

        /// <summary>
        /// The storage for the LeftLine and the RightLine
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing]
        void InitCenterLane(StreamingContext c)
        {
            // Runs before data is read in, so lines absent from the stored data still get a
            // default simple line.
            m_LeftLine = new SimpleLineProperty();
            m_RightLine = new SimpleLineProperty();
        }

        /// <summary>
        /// Prepares the object after being deserialized
        /// </summary>
        /// <param name="c"></param>
        [OnDeserialized]
        void PrepareCenterLane(StreamingContext c)
        {            
            // The type fields are not stored separately; they are rebuilt from the deserialized
            // line objects.
            m_LeftLineType = m_LeftLine.Type;
            m_RightLineType = m_RightLine.Type;

            //enable change detetcion mechanism; on loading, the line setters have already hooked
            //the loaded lines, so they are unhooked first to keep one subscription
            m_LeftLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_RightLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_LeftLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_RightLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
        }
    }

    /// <summary>
    /// Ordinary lane with one outer line; OuterLineType always mirrors the Type of OuterLine.
    /// </summary>
    [Serializable]
    [TableCellDefaultWidthAttribute(10)]
    [DataContractAttribute(Name = "Lane")]
    public class Lane : BasicLane
    {
        private LineTypes m_OuterLineType;
        private LineProperty m_OuterLine;


        [HelpID(528482350)]
        [LocalizedCategory("LinesCategory")]
        [LocalizedDisplayName("LinesOuterLineType")]
        [LocalizedDescription("LinesOuterLineTypeDescription")]
        [SortOrder(50)]
        [TableCellDefaultWidth(100)]
        [XmlIgnore]
        public LineTypes OuterLineType
        {
            get
            {
                return m_OuterLineType;
            }
            set
            {
                if (value != m_OuterLineType)
                {
                    //create a line of the new type
                    LineProperty newOuterLine = LineProperty.CreateLine(value);
                    // The new line of the chosen type takes over the old line's settings before it
                    // replaces it.
                    newOuterLine.CopyFrom(OuterLine);

                    //disable change detection mechanism
                    m_OuterLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
                    //use new OuterLine
                    m_OuterLine = newOuterLine;
                    m_OuterLineType = value;
                    //enable change detection mechanism
                    m_OuterLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                    //inform everyone that Lane has changed!
                    EmitObjectChanged(this, new EventArgs());
                    //inform property grid and co what happend
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("OuterLine"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("OuterLineType"));
                }
            }
        }

        [ReadOnly(true)]
        [HelpID(528482351)]
        [DataMember(Name = "OuterLineProperty")]
        [LocalizedCategory("LinesCategory")]
        [LocalizedDisplayName("LinesOuterLine")]
        [LocalizedDescription("LinesOuterLineDescription")]
        [SortOrder(40)]
        [TableCellDefaultWidth(250)]
        public LineProperty OuterLine
        {
            get
            {
                return m_OuterLine;
            }
            set
            {
                // Null is ignored, so m_OuterLine stays non-null.
                if (value == null)
                {
                    return;
                }

                //disable change detection mechanism
                m_OuterLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
                
                //use new OuterLine
                m_OuterLine = value;
                // Assigning a line of another type also changes OuterLineType.
                m_OuterLineType = value.Type;
                
                //enable change detetcion mechanism
                m_OuterLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);

                //inform everyone that Lane has changed!
                EmitObjectChanged(this, new EventArgs());
                //inform property grid and co what happend
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("OuterLine"));
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("OuterLineType"));
            }
        }


        public Lane()
            : base()
        {
            this.InitLane(new StreamingContext());
            this.PrepareLane(new StreamingContext());
        }

        public override string ToString()
        {
            return string.Empty;
        }
        /// <summary>
        /// Copy the content of the source instance to this instance.
        /// </summary>
        /// <param name="Item">Source item instance.</param>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);
            if (Item is Lane)
            {
                // The line type is taken over first, then the settings are copied into its line.
                OuterLineType = (Item as Lane).OuterLineType;
                OuterLine.CopyFrom((Item as Lane).OuterLine);
            }
        }

        internal override void RefreshInternalEventHandler()
        {
            // Remove then add, so at most one subscription remains.
            m_OuterLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_OuterLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
        }

        /// <summary>
        /// The storage for the OuterLine
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing]
        void InitLane(StreamingContext c)
        {
            // Runs before data is read in, giving a default line if the stored data has none.
            m_OuterLine = new SimpleLineProperty();
        }

        /// <summary>
        /// Prepares the object after being deserialized
        /// </summary>
        /// <param name="c"></param>
        [OnDeserialized]
        void PrepareLane(StreamingContext c)
        {
            // The type is rebuilt from the deserialized line rather than stored.
            m_OuterLineType = m_OuterLine.Type;            

            //enable change detetcion mechanism; on loading, the OuterLine setter has already
            //hooked the loaded line, so it is unhooked first to keep one subscription
            m_OuterLine.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            m_OuterLine.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
        }
    }
}
