/*
 * Keeps two points per item: Key, the position granted, and RequiredKey, the position asked for.
 * Editing RequiredKey's coordinates in place asks the owner for a new key, and a change to Key's
 * coordinates is mirrored into RequiredKey, so after each round both hold the same X and Y.
 * Handlers are detached whenever the code itself writes coordinates, which stops the two points
 * from re-triggering each other.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base object
    /// </summary>
    [Serializable]
    [DataContract(Name = "ItemWithPosition")]
    public abstract class ItemWithPosition<K> : Item<K> where K : Point, ICloneable, new()
    {
        private string m_PropertyName;
        /// <summary>
        /// The name raised in PropertyChanged once the points are synchronised. Subclasses set it
        /// to their position property, and null or an unchanged name is ignored.
        /// </summary>
        protected string PropertyName
        {
            get
            {
                return this.m_PropertyName;
            }

            set
            {
                if (value != null && this.PropertyName != value)
                {
                    this.m_PropertyName = value;
                }
            }
        }

        internal override K Key
        {
            get
            {
                return base.Key;
            }

            set
            {
                // A null key, or one at the same X and Y, is ignored. Handlers leave the old Key
                // before it is replaced and join the new one afterwards. RequiredKey's coordinates
                // are written while detached, so they start no new request.
                if (value != null
                    && (Key.X != value.X || Key.Y != value.Y)
                    && Key != value)
                {
                    this.DisableEventHandlingForAllKeys();
                    base.Key = value;
                    this.m_RequiredKey.X = value.X;
                    this.m_RequiredKey.Y = value.Y;
                    this.EnableEventHandlingForAllKeys();
                }
            }
        }

        private K m_RequiredKey;

        internal K RequiredKey
        {
            get 
            {
                return this.m_RequiredKey;
            }

            set 
            {
                // Only a target at coordinates other than the current Key starts a request. The
                // field itself is set by AskForANewKey when the owner accepts.
                if (value != null
                    && (Key.X != value.X || Key.Y != value.Y) // no change
                    && Key != value
                    && RequiredKey != value)
                {
                    this.AskForANewKey(value);
                }
            }
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ItemWithPosition class.
        /// </summary>
        public ItemWithPosition() : base()
        {
            this.InitItemWithPosition(new StreamingContext());
            this.PrepareItemWithPosition(new StreamingContext());
        }

        [OnDeserializing]
        private void InitItemWithPosition(StreamingContext c)
        {
            // Fresh points are created before serialized members are read, so both keys exist when
            // the handlers are wired after loading.
            base.Key = new K();
            m_RequiredKey = new K();
        }

        [OnDeserialized]
        private void PrepareItemWithPosition(StreamingContext c)
        {
            EnableEventHandlingForAllKeys();
        }

        #endregion Constructor

        private void KeyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.DisableEventHandlingForAllKeys();
            this.m_RequiredKey.X = this.Key.X;
            this.m_RequiredKey.Y = this.Key.Y;

            this.EnableEventHandlingForAllKeys();

            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs(this.PropertyName));
        }

        private void PositionChanged(object sender, PropertyChangedEventArgs e)
        {
            this.AskForANewKey(this.RequiredKey);
        }

        private void AskForANewKey(K NewKey)
        {
            // The owner receives a clone, so the object it stores as Key is separate from NewKey,
            // which may become RequiredKey. Example: asking for (5, 5) when the owner grants (6,
            // 5) leaves both points at (6, 5).
            bool Result = this.EmitChangeKeyRequestEvent(Key, (K)NewKey.Clone());

            this.DisableEventHandlingForAllKeys();
            if (Result)
            {
                this.m_RequiredKey = NewKey;
            }

            // The owner may have placed the item elsewhere than requested, or rejected the move.
            this.m_RequiredKey.X = this.Key.X;
            this.m_RequiredKey.Y = this.Key.Y;

            this.EnableEventHandlingForAllKeys();

            this.EmitPropertyChangedEvent(new PropertyChangedEventArgs(this.PropertyName));
        }

        internal override void RefreshInternalEventHandler()
        {
            this.EnableEventHandlingForAllKeys();
        }

        protected void EnableEventHandlingForAllKeys()
        {
            // Detaching first means repeated calls leave one subscription per point.
            this.DisableEventHandlingForAllKeys();

            Key.PropertyChanged += new PropertyChangedEventHandler(KeyChanged);
            this.m_RequiredKey.PropertyChanged += new PropertyChangedEventHandler(PositionChanged);
        }

        protected void DisableEventHandlingForAllKeys()
        {
            Key.PropertyChanged -= new PropertyChangedEventHandler(KeyChanged);
            this.m_RequiredKey.PropertyChanged -= new PropertyChangedEventHandler(PositionChanged);
        }
    }
}
