namespace torneTec.ModelDesk.RoadGenerator.Data {

    using System;
    using System.Linq;
	using System.Collections.Generic;

    /// <summary>
    /// Reference/Value Datastructure for the RoadGenerator.
    /// </summary>
    /// <typeparam name="K">Reference</typeparam>
    /// <typeparam name="V">Value</typeparam>
    [Serializable]
    public class DSDictionary<K, V> : IDataStructure<K, V>
        where K : IComparable<K>
        where V : Item<K> {
        /// <summary>
        /// Items of this datastructure.
        /// </summary>
		private SortedDictionary<K, V> m_Items;


        /// <summary>
        /// Initializes a new instance of the DSDictionary class.
        /// </summary>
        public DSDictionary()
            : base() {
            // The sorted dictionary keeps enumeration and GetAllValues in ascending key order
            // through K's IComparable.
            m_Items = new SortedDictionary<K, V>();
        }


        /// <summary>
        /// Returns the number of items.
        /// </summary>
        public int Count {
            get {
                return m_Items.Count;
            }
        }

        /// <summary>
        /// Returns all selected items.
        /// </summary>
        public V[] SelectedItems {
            get {
                // This is a live filter over the items, and ToArray snapshots the current
                // selection.
                var Selected = from Found in m_Items
			                   where Found.Value.IsSelected == true
			                   select Found.Value;

			    return Selected.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the item with the specified key.
        /// </summary>
        /// <param name="Key">Key of the item</param>
        /// <returns>Item</returns>
        public V this[K Key] {
            get {
                return GetValue(Key);
            }
            set {
                // Assigning to an existing key is silently ignored, because Insert refuses used
                // keys and never overwrites.
                Insert(Key, value);
            }
        }


        /// <summary>
		/// Returns true, if a key is used in this handler.
		/// </summary>
		/// <param name="Key">key to check</param>
		/// <returns>True, if key is used by this handler, otherwise false.</returns>
		public bool ContainsKey(K Key) {
			return m_Items.ContainsKey(Key);
		}

		/// <summary>
        /// Checks if placing an item at key will succeed.
		/// </summary>
		/// <param name="Key">Key to check</param>
        /// <returns>True if successful otherwise false.</returns>
        public bool CanInsertItem(K Key) {
			// can't place item, if key is used already
            if(m_Items.ContainsKey(Key))
                return false;
            else
                return true;
		}

        /// <summary>
        /// Inserts a new item into the items.
        /// </summary>
        /// <param name="Key">Key for this item (used as identifier)</param>
        /// <param name="Value">Item to insert</param>
        /// <returns>True, if successful</returns>
        public bool Insert(K Key, V Value) {
            // Can't insert null object
            if(Value == null)
                return false;

			// Check if key is already in use
			if(!m_Items.ContainsKey(Key)) {
				// Add item to the datastructure
				m_Items.Add(Key, Value);

				// success
                return true;
			}

			// failed to add item
			return false;
        }

		/// <summary>
		/// Returns an item.
		/// </summary>
		/// <param name="Key">Key of the item</param>
		/// <returns>Item if found otherwise null</returns>
		public V GetValue(K Key) {
            // If the key is absent, TryGetValue leaves Value at default, which is null for the
            // class-constrained V.
            V Value = null;

		    // Get the item with this key
            m_Items.TryGetValue(Key, out Value);

            return Value;
		}

        /// <summary>
        /// Returns every value within the datastructure.
        /// </summary>
        /// <returns>Values found in this datastructure.</returns>
        public V[] GetAllValues() {
            // Get all values form the dictionary
            return m_Items.Values.ToArray();
        }

        /// <summary>
        /// Removes an item from this handler.
        /// </summary>
        /// <param name="Key">Key</param>
        /// <returns>Item</returns>
        public V Remove(K Key) {
            // A missing key returns null rather than throwing, so callers test for null.
            V Item = null;

			// Check if key is used
			if(ContainsKey(Key)) {
				// remember item
				Item = m_Items[Key];
				
                // Remove item from the handler
				m_Items.Remove(Key);
			}

            return Item;
        }


        /// <summary>
        /// Returns an IEnumerator interface which can be used with the foreach construct.
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<V> GetEnumerator() {
            // The enumerator runs over the live values, so adding or removing items during foreach
            // throws InvalidOperationException.
            return m_Items.Values.GetEnumerator();
        }
    }
}
