using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Messages;
using System.Windows;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// This is the base class of all item handler classes such as road handler or traffic section handler.
	/// </summary>
	/// <typeparam name="K">Key type of the item.</typeparam>
	/// <typeparam name="V">Value type of the item.</typeparam>
    [Serializable]
	public class ItemHandler<K, V> : IXmlSerializable, INotifyPropertyChanged
		where K : IComparable<K>
		where V : Item<K>
	{
		[NonSerialized]
		private PropertyChangedEventHandler m_PropertyChangedEventHandlerMember;
		[NonSerialized]
		private PropertyChangedEventHandler m_SelectedItemsChangedEventHandlerMember;

		/// <summary>
		/// Occurs if read or write access to this item handler is requested.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler HandlerInList = m_PropertyChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Combine(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}

			remove
			{
				PropertyChangedEventHandler HandlerInList = m_PropertyChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Remove(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}
		}

		/// <summary>
		/// Occurs whenever selection property of any items has been changed.
		/// </summary>
		public event PropertyChangedEventHandler SelectedItemsChangedEvent
		{
			add
			{
				PropertyChangedEventHandler HandlerInList = m_SelectedItemsChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Combine(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_SelectedItemsChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}

			remove
			{
				PropertyChangedEventHandler HandlerInList = m_SelectedItemsChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Remove(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_SelectedItemsChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}
		}

		private IDataStructure<K, V> m_Items;
		/// <summary>
		/// Items managed by the item handler (any organizational structure that supports ordered structed or equal). It always has to be set.
		/// </summary>
		protected IDataStructure<K, V> Items
		{
			get { return m_Items; }
			set
			{
				// Null is ignored, so m_Items keeps its previous value and is never null.
				if (value != null)
				{
					m_Items = value;
				}
			}
		}

		/// <summary>
		/// In sub classes selected items have to be revealed for a certain item type. Moreover, a new instance has to be returned each time this getter is called.
		/// </summary>
		public V[] SelectedItems
		{
			get { return m_Items.SelectedItems; }
		}

		/// <summary>
		/// Returns the count of all items.
		/// </summary>
		public int Count
		{
			get { return m_Items.Count; }
		}

		/// <summary>
		/// The constructor resets this to false; every emitted change event sets it back to true.
		/// </summary>
		private bool m_IsModified = true;
		/// <summary>
		/// If the road gets modified this flag has to be reset to false. It has to be set to true after loading or generating an article.
		/// </summary>
		internal bool IsModified
		{
			get { return m_IsModified; }
			set { m_IsModified = value; }
		}

		private bool m_EmitEvents = true;
		/// <summary>
		/// Defines whether to emit events or not.
		/// </summary>
		protected bool EmitEvents
		{
			get { return m_EmitEvents; }
			set { m_EmitEvents = value; }
		}

		/// <summary>
		/// This constructor initializes the items memebr.
		/// </summary>
		public ItemHandler()
		{
			m_Items = new DSDictionary<K, V>();
			this.IsModified = false;
		}

		/// <summary>
		/// Function to write the content of the item handler into a XMLwriter object.
        /// It is not allowed to use a child element because this method is also used for reading objects from binary files.
		/// </summary>
		/// <param name="XMLWriter">The XML writer which should contain the information of the road and the data.</param>
		public void WriteXml(XmlWriter XMLWriter)
		{
			if (XMLWriter == null)
			{
				throw new ArgumentNullException("XMLWriter must not be null");
			}

			// Items are written as sibling elements with no wrapper, which is the layout ReadXml
			// expects.
			DataContractSerializer ser = new DataContractSerializer(typeof(V));
			foreach (V Item in m_Items)
			{
                ser.WriteObject(XMLWriter, Item);
            }
		}

        /// <summary>
        /// Function to read the xml attributes of the item handler. 
        /// It is not allowed to use a child element because this method is also used for reading objects from binary files.
        /// </summary>
		/// <param name="XMLReader">The XML reader which should contain the information of the road and the data.</param>
		public void ReadXml(XmlReader XMLReader)
		{
			if (XMLReader == null)
			{
				throw new ArgumentNullException("XMLReader must not be null");
			}

			// An empty container element holds no items, so the reader only moves past it.
			if (XMLReader.IsEmptyElement)
			{
				XMLReader.Read();
				return;
			}

            // Step into the container's first child; the loop then runs until the container's end
            // element.
            XMLReader.Read();

			DataContractSerializer ser = new DataContractSerializer(typeof(V));
            while (XMLReader.NodeType != XmlNodeType.EndElement)
			{
                // the readers translate the articles so that every xml file consists loadable xml fragments
				V Item = (V)ser.ReadObject(XMLReader);

                // translates the reader to the next element
                XMLReader.MoveToContent(); 

				// Goes through the virtual hook so subclasses can set position data while loading.
				InternalInsert(Item.Key, Item);
			}
			// The container's end element is consumed, so the reader stands on what follows it.
			XMLReader.ReadEndElement();
			// Insert marks the handler as modified, so the flag is cleared only after all items
			// are in.
			this.IsModified = false;
		}

		/// <summary>
		/// Function for <see cref="IXmlSerializable"/> interface.
		/// </summary>
		/// <returns>null.</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Copies all items received by the item handler to copy.
		/// </summary>
		/// <param name="ItemHandlerToCopy">Road handler to be copied.</param>
		public virtual void CopyFrom(ItemHandler<K, V> ItemHandlerToCopy)
		{
			if (ItemHandlerToCopy == null)
			{
				return;
			}

			V Item;

			// copy or insert the items of the handler to copy
			foreach (V ItemToCopy in ItemHandlerToCopy)
			{
				// Items with a matching key and type are updated in place; missing ones are cloned
				// and inserted, and one of another type is replaced by such a clone.
				Item = GetItem(ItemToCopy.Key);

				if (Item != null && Item.GetType() == ItemToCopy.GetType())
				{
					Item.CopyFrom(ItemToCopy);
				}
				else
				{
					if (Item != null)
					{
						Remove(Item.Key);
					}
					// road has to be cloned since the paste command caches this reference and the user then is able to paste road more than once
					Item = (V)ItemToCopy.Clone();
					Insert(Item.Key, Item);
				}
			}

			// remove items that are not present in the handler to copy
			foreach (V ItemInCopyHandler in GetAllItems())
			{
				// Afterwards this handler holds exactly the keys of the source handler.
				Item = ItemHandlerToCopy.GetItem(ItemInCopyHandler.Key);
				if (Item == null)
				{
					Remove(ItemInCopyHandler.Key);
				}
			}
		}

		/// <summary>
		/// Search for an item in item handler.
		/// </summary>
		/// <param name="Key">The key of the item searched for.</param>
		/// <returns>True if key is present in item handler otherwise false.</returns>
		public virtual bool ContainsKey(K Key)
		{
			return this.Items.ContainsKey(Key);
		}

		/// <summary>
		/// Checks whether it is allowed to insert a new item with the given key.
		/// </summary>
		/// <param name="Key">The key of the item to be checked.</param>
		/// <returns>True if the key can provide a new insertion, otherwise false.</returns>
		public virtual bool CanInsertItem(K Key)
		{
			return this.Items.CanInsertItem(Key);
		}

		/// <summary>
		/// Inserts a new item into the item handler, if there is not already an item with the given key present.
		/// </summary>
		/// <param name="Key">Key of item to insert.</param>
		/// <param name="Value">Item to insert.</param>
		/// <returns>True if item could be inserted successfully, otherwise false.</returns>
		public virtual bool Insert(K Key, V Value)
		{
			if (this.CanInsertItem(Key))
			{
				// The handler subscribes before the item is stored, so the item's own changes and
				// key-change requests reach this handler.
				Value.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
				Value.ChangeKeyRequestHandler += new Item<K>.ChangeKeyRequest(ChangeKey);
				// Forces the item's key to match the key under which it is stored.
				Value.Key = Key;
				Value.IsValid = true;
				bool Inserted = m_Items.Insert(Key, Value);
				if (Inserted)
				{
					Value.RefreshInternalEventHandler();
				}
				this.EmitPropertyChangedEvent(this, new PropertyChangedEventArgs("Insert"));
				return Inserted;
			}
			return false;
		}

		/// <summary>
		/// This function is called whenever an item has to be moved. Move operation is performed by removing an item and inserting it with a different key.
		/// </summary>
		/// <param name="OldKey">Old key of item to move.</param>
		/// <param name="NewKey">New key of item to move.</param>
		/// <returns>True if item was moved successfully, otherwise false.</returns>
		public virtual bool ChangeKey(K OldKey, K NewKey)
		{
			V Value = default(V);

			if (this.ContainsKey(OldKey) && this.CanInsertItem(NewKey))
			{
				// A move is a remove followed by an insert, so the item is unsubscribed, marked
				// invalid, then re-subscribed and marked valid, raising a Remove and an Insert
				// event.
				V ItemToMove = Remove(OldKey);
				return Insert(NewKey, ItemToMove);
			}
			else
			{
				// The message distinguishes an occupied target key from a missing source key.
				Value = GetItem(OldKey);

				if (Value != null)
				{
					MessageManager.Instance.Submit(new DATA_MOVING_ITEM_FAILED_DUE_TO_EXISTING_ITEM(OldKey.ToString(), NewKey.ToString()));
				}
				else
				{
					MessageManager.Instance.Submit(new DATA_MOVING_ITEM_FAILED_DUE_TO_NOT_FOUNDING_KEY(OldKey.ToString(), NewKey.ToString()));
				}
				return false;
			}
		}

		/// <summary>
		/// Removes and item from item handler by key.
		/// </summary>
		/// <param name="Key">Key of item which has to be removed.</param>
		/// <returns>Returns the item which has been removed successfully. It returns null if the item hasn't been found.</returns>
		public virtual V Remove(K Key)
		{
			V Value = GetItem(Key);

			if (Value != null)
			{
				Value.PropertyChanged -= new PropertyChangedEventHandler(this.EmitPropertyChangedEvent);
				Value.ChangeKeyRequestHandler -= new Item<K>.ChangeKeyRequest(ChangeKey);
				// IsValid false marks the item as detached from any handler.
				Value.IsValid = false;
				m_Items.Remove(Value.Key);
				this.EmitPropertyChangedEvent(this, new PropertyChangedEventArgs("Remove"));
			}
			return Value;
		}

		/// <summary>
		/// Removes all items in list from item handler by using remove method.
		/// </summary>
		/// <param name="ItemsToRemoveList">List of items to remove.</param>
		public void RemoveItems(List<V> ItemsToRemoveList)
		{
			if (ItemsToRemoveList == null)
			{
				return;
			}

			foreach (V Item in ItemsToRemoveList)
			{
				Remove(Item.Key);
			}
		}

		/// <summary>
		/// Sets the selected attribute of the given item to true.
		/// </summary>
		/// <param name="Key">Key for item to select.</param>
		/// <returns>Selected item.</returns>
		public V Select(K Key)
		{
			V Value = GetItem(Key);
			if (Value != null)
			{
				Value.IsSelected = true;
				EmitSelectedItemsChangedEvent();
			}
			return Value;
		}

		/// <summary>
		/// Sets the selected attribute of all items to true.
		/// </summary>
		/// <returns>When all items hase been selected successfully, it returns true.</returns>
		public bool SelectAll()
		{
			foreach (V Item in m_Items)
			{
				Item.IsSelected = true;
			}
			EmitSelectedItemsChangedEvent();
			return true;
		}

		/// <summary>
		/// Sets the selected attribute of the given item to false.
		/// </summary>
		/// <param name="Key">Key for item to deselect.</param>
		/// <returns>Deselected item.</returns>
		public V Deselect(K Key)
		{
			V Value = GetItem(Key);
			if (Value != null)
			{
				Value.IsSelected = false;
				EmitSelectedItemsChangedEvent();
			}
			return Value;
		}

		/// <summary>
		/// Sets the selected attribute of all items to false.
		/// </summary>
		/// <returns>When all items hase been deselected successfully, it returns true.</returns>
		public bool DeselectAll()
		{
			foreach (V Item in m_Items)
			{
				Item.IsSelected = false;
			}
			EmitSelectedItemsChangedEvent();
			return true;
		}

		/// <summary>
		/// Copies an item from ScenarioDescribtion into clipboard.
		/// </summary>
		/// <param name="Key">Key for item to copy.</param>
		/// <returns>Item cut to clipboard.</returns>
		public V CopyToClipboard(K Key)
		{
			// get item
			V Value = GetItem(Key);

			// copy the item
			if (Value != null)
			{
                // generate DataObject explicitly in that way the clipboard supports .Net version 3.0 and higher versions otherwise this exception will be thrown: Requested Clipboard operation did not succeed because of the existing OLE version
                DataObject Data = new DataObject();
                // A single item is stored under typeof(V), which is the first format
                // InsertFromClipBoard probes.
                Data.SetData(typeof(V), Value);
                Clipboard.SetDataObject(Data, true);
            }
			return Value;
		}

		/// <summary>
		/// Copies all selected items from ScenarioDescribtion into clipboard.
		/// </summary>
		/// <returns>Items copied to clipboard.</returns>
		public bool CopySelectedItemsToClipboard()
		{
			// The array from SelectedItems is a fresh instance, so later selection changes do not
			// alter the clipboard content.
			Clipboard.SetDataObject(this.SelectedItems, true);

			return true;
		}

		/// <summary>
		/// Cuts an item from ScenarioDescribtion into clipboard.
		/// </summary>
		/// <param name="Key">Key for item to cut.</param>
		/// <returns>Item cut to clipboard.</returns>
		public V CutToClipboard(K Key)
		{
			// copy the item
			V Value = CopyToClipboard(Key);

			// cut the item
			if (Value != null)
			{
				Remove(Key);
			}

			if (Value != null && Value.IsSelected)
			{
				EmitSelectedItemsChangedEvent();
			}

			return Value;
		}

		/// <summary>
		/// Cuts all selected items from ScenarioDescribtion into clipboard.
		/// </summary>
		/// <returns>Items cut to clipboard.</returns>
		public V[] CutSelectedItemsToClipboard()
		{
			// Snapshot taken before removing, because removal changes what SelectedItems would
			// return.
			V[] SelectedItems = this.SelectedItems;

			if (SelectedItems.Length > 0)
			{
                Clipboard.SetDataObject(SelectedItems, true);

				foreach (V Item in SelectedItems)
				{
					Remove(Item.Key);
				}
                EmitSelectedItemsChangedEvent();
            }

			return SelectedItems;
		}

		/// <summary>
		/// Insert items into ScenarioDescribtion from clipboard.
		/// </summary>
		/// <returns>Items inserted from clipboard.</returns>
		public virtual V[] InsertFromClipBoard()
		{
			V[] Data = null;
			bool NotifyChanges = false;

			IDataObject ClipBoard = Clipboard.GetDataObject();
			// A single item takes precedence; an array is only read when no single item is
			// present.
			if (Clipboard.GetDataObject().GetDataPresent(typeof(V)))
			{
                Data = new V[] { (V)ClipBoard.GetData(typeof(V)) };
			}
			else if (Clipboard.GetDataObject().GetDataPresent(typeof(V[])))
			{
				Data = (V[])ClipBoard.GetData(typeof(V[]));
			}

			if (Data != null)
			{
				foreach (V Item in Data)
				{
					if (Item != null)
					{
						// Items are inserted under a copy of their own keys, so a key that Insert
						// moves is handed to the item as a new key; Insert rejects any whose key
						// cannot be inserted.
						Insert(Item.Key is ICloneable ? (K)((ICloneable)Item.Key).Clone() : Item.Key, Item);
						// The selection event fires once after the loop, and only if any pasted
						// item was selected.
						NotifyChanges |= Item.IsSelected;
					}
				}
			}

			if (NotifyChanges)
			{
				EmitSelectedItemsChangedEvent();
			}

			return Data;
		}

		/// <summary>
		/// Search for an item in item handler.
		/// </summary>
		/// <param name="Key">The key of the item searched for.</param>
		/// <returns>Item if key is present in item handler otherwise null.</returns>
		public virtual V GetItem(K Key)
		{
			return m_Items.GetValue(Key);
		}

		/// <summary>
		/// Search for an item in item handler.
		/// </summary>
		/// <param name="Index">The index position of the item searched for.</param>
		/// <returns>Item if key is present in item handler otherwise null.</returns>
		public virtual V GetItemByIndex(int Index)
		{
			// Out-of-range indexes return null; otherwise this walks the enumeration order, taking
			// time linear in the index.
			if (Index < 0 || Index >= this.Count)
			{
				return null;
			}

			int i = 0;
			V Item = null;
			foreach (V Value in this.Items)
			{
				Item = Value;
				if (i == Index)
				{
					break;
				}
				i++;
			}
			return Item;
		}

		/// <summary>
		/// Searches for an item that covers a certain key that represents for example a S coordinate.
		/// </summary>
		/// <param name="Key">Key to be searched for.</param>
		/// <returns>Returns the successor if there is no item containing the given key.
		/// If there is no item being responsible returns null.
		/// If the internal container is empty returns null.
		/// If Key is last element of an appendable sequence returns appendable item.</returns>
		public V SearchForKey(K Key)
		{
			// this is required because of the "foreach" structure below because these kind of structures do not consider empty containers
			if (m_Items.Count == 0)
			{
				return null;
			}

			V Value = GetItem(Key);
			if (Value != null)
			{
				return Value;
			}

			// The checks and the bisection below require GetAllItems to return keys in ascending
			// order.
			V[] AscendingList = GetAllItems();
			// Any key at or beyond the last item's key maps to the last item, which is how the end
			// point of the final section stays with that section.
			if (Key.CompareTo(AscendingList[AscendingList.Length - 1].Key) >= 0)
			{
				return AscendingList[AscendingList.Length - 1];
			}

			if (Key.CompareTo(AscendingList[0].Key) < 0)
			{
				return null;
			}
			// else: From this point we have items

			// We found no item directly so we implement a binary search:
			int StartIndex = 0;
			// Invariant: the key of StartIndex is at most Key and the key of EndIndex is greater,
			// so CurrentSearchIndex + 1 stays in range. Example: keys 0, 10, 25 and Key 12 return
			// the item at 10.
			int EndIndex = AscendingList.Length - 1;
			int CurrentSearchIndex = (EndIndex + StartIndex) / 2;
			V SearchedItem;
			while (true)
			{
				SearchedItem = AscendingList[CurrentSearchIndex];

				if ((Key.CompareTo(SearchedItem.Key) >= 0) && (Key.CompareTo(AscendingList[CurrentSearchIndex + 1].Key) < 0))
				{
					break;
				}
				// bisect search range
				if (Key.CompareTo(SearchedItem.Key) < 0)
				{
					EndIndex = CurrentSearchIndex;
				}
				else
				{
					StartIndex = CurrentSearchIndex;
				}

				// re-calculate index
				CurrentSearchIndex = (EndIndex + StartIndex) / 2;
			}
			return SearchedItem;
		}


		/// <summary>
		/// Searches for all items that are positioned between the given keys.
		/// </summary>
		/// <param name="StartKey">Lower bound.</param>
		/// <param name="EndKey">Upper bound.</param>
		/// <returns>Returns the all items positioned between the keys.
		/// If the internal container is empty returns an array of length zero.</returns>
		public V[] GetItemsInRange(K StartKey, K EndKey)
		{
			List<V> ResultList = new List<V>();

			// Any exception from a comparison ends the scan, and the items gathered so far are
			// returned.
			try
			{
				foreach (V Item in Items)
				{
					if (StartKey.CompareTo(Item.Key) <= 0 && Item.Key.CompareTo(EndKey) <= 0)
					{
						ResultList.Add(Item);
					}
				}
			}
			catch
			{
				//if key is not sortable then return the items found so far, but do not log this information to logfile
			}
			return ResultList.ToArray();
		}

		/// <summary>
		/// Searches for all items that have keys before the given key.
		/// </summary>
		/// <param name="Key">Upper bound.</param>
		/// <returns>Returns the all items positioned before the key.
		/// If no item is available returns an array of length zero.</returns>
		public V[] PredecessorsOfItem(K Key)
		{
			List<V> ResultList = new List<V>();

			foreach (V Item in Items)
			{
				// Strict comparison: the item with exactly this key is not a predecessor.
				if (Key.CompareTo(Item.Key) > 0)
				{
					ResultList.Add(Item);
				}
			}
			return ResultList.ToArray();
		}

		/// <summary>
		/// Searches for all items that have keys after the given key.
		/// </summary>
		/// <param name="Key">Upper bound.</param>
		/// <returns>Returns the all items positioned after the key.
		/// If no item is available returns an array of length zero.</returns>
		public V[] SuccessorsOfItem(K Key)
		{
			List<V> ResultList = new List<V>();

			foreach (V Item in Items)
			{
				// Strict comparison: the item with exactly this key is not a successor.
				if (Key.CompareTo(Item.Key) < 0)
				{
					ResultList.Add(Item);
				}
			}
			return ResultList.ToArray();
		}

		/// <summary>
		/// Returns an enumerator over all items.
		/// </summary>
		/// <returns>Return an enumerator over items.</returns>
		public IEnumerator<V> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		/// <summary>
		/// Gets all items.
		/// </summary>
		/// <returns>The whole road which contains either no items or all items.</returns>
		public V[] GetAllItems()
		{
			return m_Items.GetAllValues();
		}

		/// <summary>
		/// Create a ragged array.
		/// </summary>
		/// <returns>1d array including a ragged array.</returns>
		public double[] WriteMATFile()
		{
			// Each item's values are concatenated in enumeration order, e.g. two bridge sections
			// give 6 values.
			List<double> MATList = new List<double>();
            foreach (V Item in m_Items)
            {
                MATList.AddRange(Item.WriteMAT());
            }
			return MATList.ToArray();
		}

		/// <summary>
		/// Sets all three items before, at, and after the start key and all items beginning with start key until and not including the end key.
		/// </summary>
		/// <param name="StartKey">Position to start search.</param>
		/// <param name="EndKey">Position to stop search.</param>
        /// <param name="RemoveItems">Flag whether this search method is used for removing or inserting items.</param>
        /// <param name="ItemBeforeStartKey">Anterior item of start key.</param>
        /// <param name="ItemAfterStartKey">Item at start key.</param>
        /// <param name="FirstItemToMove">First item beginning at start key or end key depending on RemoveItems flag.</param>
		/// <param name="ItemsInRange">Items from start key until but not including end key. The sum of S and Length of the item that covers the StartKey can vary from the start key if Splitting is used.</param>
        /// <param name="ItemsAfterEndKey">Items beginning with end key.</param>
		public void FindItemsInRange(K StartKey, K EndKey, bool RemoveItems, out V ItemBeforeStartKey, out V ItemAfterStartKey, out V FirstItemToMove, out List<V> ItemsInRange, out List<V> ItemsAfterEndKey)
		{
			ItemsInRange = new List<V>();
			ItemsAfterEndKey = new List<V>();

			ItemBeforeStartKey = null;
			ItemAfterStartKey = null;
			FirstItemToMove = null;

			// get items in range
			foreach (V Item in Items)
			{
				// Range is half-open: StartKey included, EndKey excluded. Example with keys 0, 10,
				// 20, 30, start 10 and end 30: the range holds 10 and 20, the items after the end
				// hold 30, the item before the start is 0, and the item after the start is 10.
				if (StartKey.CompareTo(Item.Key) <= 0 && Item.Key.CompareTo(EndKey) < 0)
				{
					ItemsInRange.Add(Item);
				}

				if (EndKey.CompareTo(Item.Key) <= 0)
				{
					ItemsAfterEndKey.Add(Item);
				}

				// cache description before item to set 'S' and 'Length'
				if (Item.Key.CompareTo(StartKey) < 0)
				{
					// Overwritten on every earlier item, so it ends as the last item before
					// StartKey only when enumeration is ascending.
					ItemBeforeStartKey = Item;
				}

				// cache description after item to set 'S' and 'Length'
				if (StartKey.CompareTo(Item.Key) <= 0)
				{
					if (ItemAfterStartKey == null)
					{
						ItemAfterStartKey = Item;
					}
				}

				// find first item of lower index to move
				if ((!RemoveItems && StartKey.CompareTo(Item.Key) <= 0) || (RemoveItems && EndKey.CompareTo(Item.Key) <= 0))
				{
					if (FirstItemToMove == null)
					{
						FirstItemToMove = Item;
					}
				}
			}
		}

		/// <summary>
		/// Gets an item by key (invokes Get) or sets/inserts a key-item-pair into item handler (invokes Insert).
		/// </summary>
		/// <param name="Key">Key of item or of item to insert.</param>
		/// <returns>Item with key from item handler.</returns>
		public V this[K Key]
		{
			get
			{
				return GetItem(Key);
			}
			set
			{
				// Assignment goes through Insert, so an existing key is not replaced and the call
				// has no effect.
				this.Insert(Key, value);
			}
		}

		/// <summary>
		/// It just calls the <code>Insert</code> function. It has to be overridden if you want to use a different function to set the S and Length
		/// coordinate of the inserted item. This function for example has to be overridden for you want to insert a road object by using the reader.
		/// </summary>
		/// <param name="Key">Key of the item to insert.</param>
		/// <param name="Value">Item to insert.</param>
		/// <returns>True if inserted.</returns>
		protected virtual bool InternalInsert(K Key, V Value)
		{
			return this.Insert(Key, Value);
		}

		/// <summary>
		/// Emits property changed event to update module when any changes are applied to road or data.
		/// </summary>
		/// <param name="sender">Object invoking the eventhandler.</param>
		/// <param name="e">Argument Changed value.</param>
		protected void EmitPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
		{
			// The handler is marked modified even while EmitEvents suppresses notifications.
			this.IsModified = true;
			if (EmitEvents && m_PropertyChangedEventHandlerMember != null)
			{
				m_PropertyChangedEventHandlerMember(sender, e);
			}
		}

		/// <summary>
		/// Emits the event if selected items of road changed.
		/// </summary>
		private void EmitSelectedItemsChangedEvent()
		{
			// A selection change raises both the general and the selection event, and so also
			// marks the handler modified.
			this.EmitPropertyChangedEvent(this, new PropertyChangedEventArgs("SelectedItems"));
			if (EmitEvents && m_SelectedItemsChangedEventHandlerMember != null)
			{
				m_SelectedItemsChangedEventHandlerMember(this, new PropertyChangedEventArgs("SelectedItems"));
			}
		}
	}
}
