/*
 * Models one named signal value with an alias and a comment. Each setter raises a property-changed
 * event only when the stored value actually changes. The three data members are serialized, while
 * Index is kept out of both serialization and the property grid and can only be set within the
 * assembly. The constructor and CopyFrom both go through the setters, so they fire the same
 * notifications.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using RM = torneTec.ModelDesk.RoadGenerator.Data.Properties.Resources;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [TableCellDefaultWidthAttribute(40)]
    [DataContractAttribute(Name = "UserSignal")]
    [System.Serializable]
    public class UserSignal : Element
    {
        private string m_Alias;
        private double m_Value;
        private string m_Comment;

        /// <summary>
        /// Not a DataMember, so it is not stored on serialization and stays 0 until assigned
        /// internally.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        [Browsable(false)]
        public int Index
        {
            get;
            internal set;
        }

        [LocalizedDisplayName("UserSignalAlias")]
        [LocalizedDescription("UserSignalAliasDescription")]
        [HelpID(528482413)]
        [DataMember(Name = "Alias")]
        [SortOrder(12)]
        [LocalizedCategory("UserSignalCategory")]
        [TableCellDefaultWidth(250)]
        public string Alias
        {
            get
            {
                return m_Alias;
            }
            set
            {
                // Null is silently ignored, so after construction Alias is never null; Comment, by
                // contrast, accepts null.
                if (value != null && value != m_Alias)
                {
                    m_Alias = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Alias"));
                }
            }
        }

        [DataMember(Name = "Value")]
        [HelpID(528482414)]
        [SortOrder(10)]
        [LocalizedCategory("UserSignalCategory")]
        [LocalizedDisplayName("UserSignalValue")]
        [LocalizedDescription("UserSignalValueDescription")]
        [TableCellDefaultWidth(100)]
        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // With NaN the inequality is always true, so assigning NaN raises the event every
                // time.
                if (value != m_Value)
                {
                    m_Value = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Value"));
                }
            }
        }

        [HelpID(528482415)]
        [LocalizedDisplayName("UserSignalComment")]
        [LocalizedCategory("UserSignalCategory")]
        [LocalizedDescription("UserSignalCommentDescription")]
        [TableCellDefaultWidth(100)]
        [DataMember(Name = "Comment")]
        [SortOrder(8)]
        public string Comment
        {
            get
            {
                return m_Comment;
            }
            set
            {
                if (value != m_Comment)
                {
                    m_Comment = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Comment"));
                }
            }
        }


        public UserSignal()
            : base()
        {
            // Starting from null fields, Alias and Comment change and raise events, while Value
            // already equals 0 and raises none.
            this.Alias = string.Empty;
            this.Value = 0;
            this.Comment = string.Empty;
        }

        public override string ToString()
        {
            // Displays the Index number, not the alias.
            return this.Index.ToString();
        }

        /// <summary>
        /// Copies only Alias, Comment and Value and leaves Index untouched; a source of any other
        /// type is ignored.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            UserSignal userSignal = Item as UserSignal;
            if (userSignal != null)
            {
                Alias = userSignal.Alias;
                Comment = userSignal.Comment;
                Value = userSignal.Value;
            }
        }
    }
}
