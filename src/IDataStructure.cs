using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Common data type for all data structures.
    /// </summary>
    /// <typeparam name="K">
    /// Key of data structure.
    /// </typeparam>
    /// <typeparam name="V">
    /// Value of data structure.
    /// </typeparam>
    public interface IDataStructure<K, V> 
        where K : IComparable<K> 
        where V : Item<K>
    {
        /// <summary>
        /// Gets or sets the value at the specific key.
        /// </summary>
        /// <returns>
        /// The value at the specific key.
        /// </returns>
        /// <param name="Key">
        /// Key to return.
        /// </param>
        V this[K Key]
        {
            // Implementations decide how a missing key or an existing key is handled on get and
            // set. Callers can use ContainsKey and CanInsertItem to check first.
            set;
            get;
        }

        //Attributes
        /// <summary>
        /// Gets the number of types of objects.
        /// </summary>
        /// <returns>
        /// Number of types of objects.
        /// </returns>
        int Count { get; }

        /// <summary>
        /// Gets a list with selected objects.
        /// </summary>
        /// <returns>
        /// List vwith selected objects.
        /// </returns>
        V[] SelectedItems { get; }

        //Methodes
        /// <summary>
        /// Checks if at a specific key there is an object.
        /// </summary>
        /// <param name="Key">
        /// Key to check.
        /// </param>
        /// <returns>
        /// True if there is an object at key, else false.
        /// </returns>
        bool ContainsKey(K Key);

        /// <summary>
        /// Checks if the given key is not below/bigger than the range.
        /// </summary>
        /// <param name="Key">
        /// Key to check.
        /// </param>
        /// <returns>
        /// True if the key can be inserted.
        /// </returns>
        bool CanInsertItem(K Key);

        /// <summary>
        /// Inserts an object at the given key.
        /// </summary>
        /// <param name="Key">
        /// Key of the object.
        /// </param>
        /// <param name="Value">
        /// Object to insert.
        /// </param>
        /// <returns>
        /// True if inserted, else false.
        /// </returns>
        bool Insert(K Key, V Value);

        /// <summary>
        /// Returns the object to a given key.
        /// </summary>
        /// <param name="Key">
        /// Key of the object.
        /// </param>
        /// <returns>
        /// Object to a given key.
        /// </returns>
        V GetValue(K Key);

        /// <summary>
        /// Returns the stored objects as an array.
        /// </summary>
        /// <returns>
        /// Stored objects as an array.
        /// </returns>
        V[] GetAllValues();

        /// <summary>
        /// Removes an object from the data structur with the proper key.
        /// </summary>
        /// <param name="Key">
        /// Key of the object.
        /// </param>
        /// <returns>
        /// Removed object.
        /// </returns>
        V Remove(K Key);

        /// <summary>
        /// Returns an enumerator to iterate over a collection.
        /// </summary>
        /// <returns>
        /// Enumerator to iterate all available objects.
        /// </returns>
        IEnumerator<V> GetEnumerator();
    }
}
