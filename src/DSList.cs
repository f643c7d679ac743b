/*
 * A list-backed key/value store in which every key equals the item's position: inserting or
 * removing shifts the later items and rewrites their Key to match their new index. Lookups outside
 * 0..Count-1 report the key as absent or return the default value instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [System.Serializable]
    public class DSList<V> : IDataStructure<int, V> where V:Item<int>
    {
        private List<V> m_Items;
        #region Properties
        public int Count
        {
            get
            {
                return m_Items.Count;
            }
        }

        public V[] SelectedItems
        {
            get
            {
                // Selection is read from each item's IsSelected flag and returned in list order as
                // a new array.
                var CheckedItems = from Found in m_Items where Found.IsSelected==true select Found;
                return CheckedItems.ToArray();
            }
        }

        #endregion

        #region Constructors
        public DSList()
        {
            m_Items = new List<V>();
        }
        #endregion

        #region Public Methods
        public bool ContainsKey(int Key)
        {
            if (Key < 0 || Key >= m_Items.Count)
            {
                return false;
            }
            return true;
        }

        public bool CanInsertItem(int Key)
        {
            return true;
        }

        public bool Insert(int Key, V Value)
        {
            // Null items and negative keys are rejected, and a key past the end is clamped so the
            // item is appended. Example with keys 0, 1, 2: Insert(1, X) puts X at 1 and renumbers
            // the former 1 and 2 to 2 and 3; Insert(7, X) appends X with key 3.
            if (Value == default(V) || Key < 0)
            {
                return false;
            }
            // Position is defined by newly set key values. Appending at the end is allowed.
            if (Key > m_Items.Count)
            {
                Key = m_Items.Count;
            }
            m_Items.Insert(Key, Value);
            // Keys are positions, so the new item and those behind it get their new keys.
            for (int i = Key; i < m_Items.Count; i++)
                m_Items[i].Key = i;
            return true;
        }

        public V GetValue(int Key)
        {
            if (Key < 0 || Key >= m_Items.Count)
            {
                return default(V);
            }
            return m_Items[Key];
        }

        public V[] GetAllValues()
        {
            return m_Items.ToArray();
        }

        public V Remove(int Key)
        {
            V Result = default(V);
            if (ContainsKey(Key))
            {
                Result = m_Items[Key];
                // Only items behind the removed position are renumbered; a key outside the range
                // returns the default value and changes nothing.
                m_Items.RemoveAt(Key);
                // Keys are positions, so the items behind the removed one move down one key.
                for (int i = Key; i < m_Items.Count; i++)
                    m_Items[i].Key = i;
            }
            return Result;
        }

        public IEnumerator<V> GetEnumerator()
        {
            for (int Index = 0; Index < m_Items.Count; Index++)
            {
                yield return m_Items[Index];
            }
        }
        #endregion

        #region Operators
        public V this[int Key]
        {
            get
            {
                return GetValue(Key);
            }
            set
            {
                // Assignment inserts rather than replaces, so setting this[k] grows Count by one
                // and shifts the item previously at k to k+1.
                Insert(Key, value);
            }
        }
        #endregion
    }
}
