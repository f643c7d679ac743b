using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Lane Objects are store in a "Lane - list". this list is the repository for all lanes information.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [LocalizedDisplayName("LaneCategory")]
    [DataContract(Name = "LanesList")]
    public class LanesList : Element, IPropertyGridBaseList
    {
    #region Properties

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>The content.</value>
        [Browsable(false)]
        public List<Lane> Content
        {
            get { return m_Content; }
        }

        /// <summary>
        /// Gets the number of lanes in the list.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return Content.Count;
            }
        }        

    #endregion

    #region IPropertyGridBaseList Members

        /// <summary>
        /// Gets the type of the list items.
        /// </summary>
        /// <value>The type of the list item.</value>
        [Browsable(false)]
        public System.Type ListItemType
        {
            get
            {
                return typeof(Lane);
            }
        }
        #endregion

    #region Attributes

        /// <summary>
        /// holds all lane objects as a list
        /// </summary>
        [DataMember(Name = "Content")]
        private List<Lane> m_Content=null;
    #endregion

    #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanesList"/> class.
        /// </summary>
        /// <param name="LH"></param>
        public LanesList(LanesHandler LH)
        {
            m_Content = new List<Lane>();
            if (LH != null)
            {
                m_Content.AddRange(LH.GetAllItems());
            }
        }
    #endregion


    #region Public Methods

        /// <summary>
        /// Replaces the content with a new list. The lane objects themselves are shared with the
        /// source, not copied. A single Lane becomes a one-element list. Any other element type
        /// leaves the content unchanged.
        /// </summary>
        public override void CopyFrom(Element Item)
        {
            if (Item is LanesList)
            {
                m_Content = new List<Lane>((Item as LanesList).Content);
            }
            else if (Item is Lane)
            {
                m_Content = new List<Lane>();
                m_Content.Add(Item as Lane);
            }
        }
        /// <summary>
        /// Returns the Item in the given index.
        /// </summary>
        public object Item(int index)
        {
            return Content[index];
        }

        #endregion
    }
}
