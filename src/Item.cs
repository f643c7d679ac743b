/*
 * Base for keyed items whose key is changed through a change-key request that a subscriber can
 * accept, reject or redirect. When no one listens, the key is set directly and the request
 * succeeds. Replacement requests are forwarded the same way, but with no fallback. The active
 * state is derived from the EndSection flag, and setting it only notifies listeners.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// Base object for all items. Each item has a key which identifies this item
    /// </summary>
    [Serializable]
    [DataContract(Name = "Item")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class Item<K> : NamedElement, IActivatable where K : IComparable<K>
    {
        internal delegate bool ChangeKeyRequest(K OldKey, K NewKey);
        internal delegate bool ReplaceItemRequest(K Key, Item<K> Value);

        /// <summary>
        /// NonSerialized keeps subscribers out of serialized data. A deserialized instance starts
        /// with no handler, so EmitChangeKeyRequestEvent falls back to setting the key itself.
        /// </summary>
        [NonSerialized]
        private ChangeKeyRequest ChangeKeyRequestEvent;

        internal event ChangeKeyRequest ChangeKeyRequestHandler
        {
            add { this.ChangeKeyRequestEvent += value; }
            remove { this.ChangeKeyRequestEvent -= value; }
        }

        [NonSerialized]
        private ReplaceItemRequest ReplaceItemRequestEvent;

        internal event ReplaceItemRequest ReplaceItemRequestHandler
        {
            add { this.ReplaceItemRequestEvent += value; }
            remove { this.ReplaceItemRequestEvent -= value; }
        }

        [NonSerialized]
        private ActiveStateChangedEventHandler activeStateChanged;

        public event ActiveStateChangedEventHandler ActiveStateChanged
        {
            add { this.activeStateChanged += value; }
            remove { this.activeStateChanged -= value; }
        }

        private AdditionalFlags m_InternalFlags;
        [Browsable(false)]
        [XmlIgnore]
        public virtual AdditionalFlags InternalFlags
        {
            get
            {
                return this.m_InternalFlags;
            }

            internal set
            {
                this.m_InternalFlags = value;
            }
        }

        private K m_Key;
        [Browsable(false)]
        [XmlIgnore]
        internal virtual K Key
        {
            get
            {
                return this.m_Key;
            }

            set
            {
                this.m_Key = value;
            }
        }

        public abstract double[] WriteMAT();

        private bool m_IsSelected;
        [Browsable(false)]
        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return this.m_IsSelected;
            }

            internal set
            {
                this.m_IsSelected = value;
            }
        }

        private bool m_IsValid;
        [Browsable(false)]
        [XmlIgnore]
        public bool IsValid
        {
            get
            {
                return this.m_IsValid;
            }

            internal set
            {
                this.m_IsValid = value;
            }
        }

        /// <summary>
        /// IsActive is false only when the EndSection flag is set. The setter never changes
        /// InternalFlags. It raises ActiveStateChanged with the requested value only when that
        /// value differs from the current state and a listener exists.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual bool IsActive
        {
            get
            {
                if ((InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
                {
                    return false;
                }
                return true;
            }
            set
            {
                if (IsActive != value && activeStateChanged != null)
                {
                    activeStateChanged(this, new ActiveStateChangedEventArgs(value));
                }
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool IsActiveStateAccessible
        {
            // Returns false for every item.
            get
            {
                return false;
            }
        }

        public Item()
            : base()
        {
            // Defaults are no flags, not selected and valid. The key is default(K), which is null
            // for a reference type until a subclass supplies one.
            this.InternalFlags = AdditionalFlags.None;
            this.m_IsSelected = false;
            this.m_IsValid = true;
            this.Key = default(K);
        }

        /// <summary>
        /// With no subscriber, the key is taken as requested and true is returned. With several
        /// subscribers, the multicast call returns only the last handler's result.
        /// </summary>
        protected bool EmitChangeKeyRequestEvent(K OldKey, K NewKey)
        {
            if (this.ChangeKeyRequestEvent != null)
            {
                return this.ChangeKeyRequestEvent(OldKey, NewKey);
            }
            this.Key = NewKey;
            return true;
        }

        /// <summary>
        /// Without a subscriber nothing happens, and the handler's boolean result is discarded.
        /// </summary>
        protected void EmitReplaceItemRequest(K Key, Item<K> NewItem)
        {
            if (this.ReplaceItemRequestEvent != null)
            {
                this.ReplaceItemRequestEvent(Key, NewItem);
            }
        }

        internal abstract void RefreshInternalEventHandler();
    }
}
