using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// A list of items, which can be sequential indexed and appended.
    /// </summary>
    /// <typeparam name="V"></typeparam>
    [Serializable]
    public class AppendableItemHandler<V> :
        ReplaceableItemHandler<int, V>
        where V : AppendableItem
    {
        #region Events

        ///<summary>PropertyChanged event for change of length.</summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler AppendableItemListChangedEvent;

        #endregion

        ///<remarks>
        /// Returns the last item on the handler.
        ///</remarks>
        ///<returns>The last item.</returns>
        public V LastItem
        {
            get
            {
                // With an end section present, this is always that end section.
                if (Count >= 1)
                    return Items[Items.Count - 1];

                return null;
            }
        }

        public AppendableItemHandler()
            : base()
        {
            Items = new DSList<V>();
        }

        ///<inheritdoc cref="ItemHandler{I,V}.CopyFrom"/>
        public override void CopyFrom(ItemHandler<int, V> ItemHandlerToCopy)
        {
            // The end sections are left out here and paired with each other below, so the other
            // items are paired by index.
            V SourceEnd = ItemHandlerToCopy[ItemHandlerToCopy.Count - 1];
            int SourceCount = IsEndSection(SourceEnd) ? ItemHandlerToCopy.Count - 1 : ItemHandlerToCopy.Count;
            int TargetCount = IsEndSection(LastItem) ? Items.Count - 1 : Items.Count;

            // Items present on both sides with the same type are updated in place, so existing
            // object identities and their event subscriptions are kept. Others are replaced.
            int Min = Math.Min(SourceCount, TargetCount);
            for (int i = 0; i < Min; i++)
            {
                V Target = this[i];

                if (Target.GetType() == ItemHandlerToCopy[i].GetType())
                    Target.CopyFrom(ItemHandlerToCopy[i]);
                else
                    this.ReplaceItem(i, (V)ItemHandlerToCopy[i].Clone());
            }
            if (TargetCount < SourceCount)
            {
                for (int i = Min; i < SourceCount; i++)
                {
                    this.Append((V)ItemHandlerToCopy[i].Clone());
                }
            }
            else
            {
                // Surplus items are removed from the end backwards. Remove refuses the last
                // remaining item, so that one can stay.
                for (int i = TargetCount; Min < i; i--)
                {
                    this.Remove(i - 1);
                }
            }

            if (IsEndSection(SourceEnd))
            {
                V End = LastItem;
                if (IsEndSection(End) && End.GetType() == SourceEnd.GetType())
                {
                    End.CopyFrom(SourceEnd);
                }
                else
                {
                    // Swapped without events, so that listeners do not rebuild the end section
                    // in between. A clone loses the flags, so they are copied.
                    EmitEvents = false;
                    if (IsEndSection(End))
                    {
                        End.InternalFlags = AdditionalFlags.None;
                        this.Remove(Items.Count - 1);
                    }
                    End = (V)SourceEnd.Clone();
                    End.InternalFlags = SourceEnd.InternalFlags;
                    this.Append(End);
                    EmitEvents = true;
                }
            }
        }

        private static bool IsEndSection(V Item)
        {
            return Item != null && (Item.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection;
        }

        /// <inheritdoc cref="ItemHandler{I,V}.Insert"/>
        public override bool Insert(int Key, V Value)
        {           
            if (Value == null)
            {
                return false;
            }

            // A key beyond Count is clamped, which turns it into an append.
            if (Key > Count)
            {
                Key = Count;
            }
            
            // An end section may only go at the very end. Append is the way to add one while
            // keeping it last.
            if (((Value.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection) &&
                (Key < Items.Count))
            {
                // End section must be appended.
                return false;
            }

            // is previous end section?
            if (Items.Count > 0)
            {
                V LastSection = Items[Items.Count - 1];

                // two end sections in a row are not allowed
                if ((LastSection.InternalFlags & Value.InternalFlags) == AdditionalFlags.EndSection)
                    return false;
            }

            bool Inserted = base.Insert(Key, Value);

            if (Inserted)
            {
                #region Set Previous and Next

                // Only the links next to Key are rewired. Count already includes the new item, so
                // Key >= Count - 1 means it was appended.
                if (Count == 1)
                {
                    this[0].Next = null;
                }
                else if (Key == 0)
                {
                    this[0].Next = this[1];
                }
                else if (Key >= Count - 1)
                {
                    this[Count - 2].Next = this[Count - 1];
                    this[Count - 1].Next = null;
                }
                else
                {
                    this[Key - 1].Next = this[Key];
                    this[Key].Next = this[Key + 1];
                }

                if (Count == 1)
                {
                    this[0].Previous = null;
                }
                else if (Key == 0)
                {
                    this[0].Previous = null;
                    this[1].Previous = this[0];
                }
                else if (Key >= Count - 1)
                {
                    this[Count - 1].Previous = this[Count - 2];
                }
                else
                {
                    this[Key + 1].Previous = this[Key];
                    this[Key].Previous = this[Key - 1];
                }

                #endregion Set Previous and Next

                // S values are recomputed from the new item's predecessor onward, so every later
                // item shifts by the new length.
                UpdateSValues(this[Key], new PropertyChangedEventArgs("Insert"));
                Value.LengthChangedEvent += UpdateSValues;
                Value.GetIndexRequestHandler += SearchS;
            }
            return Inserted;

        }

        /// <inheritdoc cref="ItemHandler{I,V}.Remove"/>
        public override V Remove(int Key)
        {
            // The collection always keeps at least one item.
            if (Items.Count <= 1)
            {
                // remove request for the last section could not be performed.
                RoadGenerator.Messages.MessageManager.Instance.Submit(new RoadGenerator.Messages.DATA_CANNOT_REMOVE_LAST_ITEM());
                return null;
            }

            if (Key < 0)
            {
                RoadGenerator.Messages.MessageManager.Instance.Submit(new RoadGenerator.Messages.DATA_CANNOT_REMOVE_ITEMS_WITH_NEGATIVE_KEYS());
                return null;
            }

            int OldCount = Count;
            // A key past the end is clamped to the last item, and then the end-section check below
            // applies to it.
            if (Key >= Count)
                Key = Count - 1;

            V ItemToRemove = Items[Key];
            if ((ItemToRemove.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
                return null;

            // With two items where the second is an end section, removing the first would leave
            // only the end section, so it is refused.
            if (Items.Count == 2)
            {
                V LastItem = this.LastItem;
                // last section to remove request?
                if (((LastItem.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection) &&
                    (Key == 0))
                {
                    // remove request for the last section could not be performed.
                    RoadGenerator.Messages.MessageManager.Instance.Submit(new RoadGenerator.Messages.DATA_CANNOT_REMOVE_LAST_SECTION());
                    return null;
                }

            }

            V Item = base.Remove(Key);
            if (Item != null)
            {
                #region Set next and previous references
                // The removed item is fully unlinked so that it no longer points into the chain.
                if (Count == 0)
                {
                    Item.Next = null;
                    Item.Previous = null;
                    return Item;
                }
                if (Key == 0)
                {
                    Item.Next = null;
                }
                else if (Key >= OldCount - 1)
                {
                    // Count has already dropped, so this is the new last item.
                    this[Count - 1].Next = null;
                    Item.Next = null;
                }
                else
                {
                    // Key now addresses the former successor, because the base remove shifted the
                    // later items down.
                    this[Key - 1].Next = this[Key];
                    Item.Next = null;
                }

                if (Key == 0)
                {
                    this[0].Previous = null;
                    Item.Previous = null;
                }
                else
                    if (Key >= OldCount - 1)
                    {
                        Item.Previous = null;
                    }
                    else
                    {
                        this[Key].Previous = this[Key - 1];
                        Item.Previous = null;
                    }
                #endregion Set next and previous references

                // The item still holds its old S and Length, but its Previous is now null.
                // UpdateSValues therefore recomputes from index 0.
                UpdateSValues(Item, new PropertyChangedEventArgs("Remove"));
                Item.LengthChangedEvent -= UpdateSValues;
                Item.GetIndexRequestHandler -= SearchS;
            }

            return Item;
        }

        /// <inheritdoc cref="ItemHandler{I,V}.ReplaceItem"/>
        public override V ReplaceItem(int Key, V NewItem)
        {
            V OldItem = GetItem(Key);

            if (OldItem == null)
            {
                return null;
            }

            // An end section cannot be replaced.
            if((Items.Count - 1) == Key)
            {
                V LastItem = this.LastItem;
                if ((LastItem.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
                {
                    return null;
                }
            }

            // In these layouts the base replace would go against the rules that keep at least one
            // item or the end section. The new item is inserted at Key, which pushes the old one
            // to Key + 1, and then the old one is removed.
            if (((Items.Count == 2) && ((this.LastItem.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection) && (Key == 0))
                || (Items.Count <= 1))
            {
                // Last Section is EndSection with only two sections, or only one section: insert then remove
                EmitEvents = false; // prevents events to get emitted. Insert/Remove are used to replace items

                OldItem = Insert(Key, NewItem) ? Remove(Key + 1) : null;

                EmitEvents = true;

                if (OldItem != null)
                    EmitItemReplacedEvent(Key, OldItem);
            }
            else
            {
                // if items contains more than one element, each with constant length

                OldItem = base.ReplaceItem(Key, NewItem);
            }

            // Insert refused the new item (null, or an end section before the end), so nothing was
            // replaced.
            if (OldItem == null)
            {
                return null;
            }

            // Listeners get the length difference as the property name. For example, replacing a
            // 10 m section with a 12.5 m one sends "2.5".
            double LengthDiff = NewItem.Length - OldItem.Length;

            if (LengthDiff != 0)
            {
                LengthChangedEventHandler(NewItem, new PropertyChangedEventArgs(LengthDiff.ToString()));
            }
            return OldItem;
        }

        /// <inheritdoc cref="ItemHandler{I,V}.GetItemByIndex"/>
        public override V GetItemByIndex(int Index)
        {
            return GetItem(Index);
        }

        ///<remarks>This method searches the index of the underlying item, the item with the highest key, which is still less than <e>S</e>.</remarks>
        ///<param name="S">S coordinate</param>
        ///<returns>The index.</returns>
        public int SearchS(double S)
        {
            if (S < 0)
            {
                // returns failure if S < 0
                return -1;
            }

            // Returns -1 for an empty collection and 0 for a single item, whatever S is.
            if (Count <= 1)
            {
                return Count - 1;
            }

            // S at or beyond the start of the last item maps to it. This also bounds the search
            // below.
            if (LastItem.S <= S)
            {
                return Count - 1;
            }

            // Binary search over sections that are contiguous and sorted by S. Min and Max are set
            // to idx, not idx ± 1, so the search relies on S values having no gaps. A gap would
            // keep the loop from ending.
            int Min = 0;
            int Max = Count - 1;

            int idx = (Max + Min) / 2;
            double ItemLength = 0.0;
            V At;

            while (true)
            {
                At = this[idx];
                ItemLength = At.Length;
                if ((At.S <= S) && (S < (At.S + ItemLength)))
                {
                    break;
                }
                else
                {
                    if (S < At.S)
                    {
                        Max = idx;
                    }
                    else
                    {
                        Min = idx;
                    }
                }

                idx = (Max + Min) / 2;
            }

            return idx;
        }

        ///<summary>retrieves all items in a given range (sorted by S).</summary>
        ///<param name="StartKey">lower limit (S).</param>
        ///<param name="EndKey">upper limit (S).</param>
        ///<returns>all items in a given range (sorted by S).</returns>
        public V[] GetItemsInRange(double StartKey, double EndKey)
        {
            List<V> ReturnItems = new List<V>();
            foreach (V Item in Items)
            {
                // This is a half-open range. An item starting exactly at EndKey is excluded.
                if ((StartKey <= Item.S) && (Item.S < EndKey))
                    ReturnItems.Add(Item);
            }
            return ReturnItems.ToArray();
        }

        ///<remarks>
        /// This method finds items in range between given start and end S and, if remove is set, the items after given end S.
        ///</remarks>
        ///<param name="StartS">start S</param>
        ///<param name="EndS">End S</param>
        ///<param name="RemoveItems">true if removing item after end S also.</param>
        ///<param name="ItemBeforeStartS">item before start S (out parameter).</param>
        ///<param name="ItemAfterStartS">item after start S (out parameter).</param>
        ///<param name="ItemsInRange">items within range.</param>
        ///<param name="ItemsAfterEndS">items after end S (if <paramref name="RemoveItems"/> set).</param>
        ///<param name="FirstItemToMove">The first item to move.</param>
        public void FindItemsInRange(double StartS, double EndS, bool RemoveItems, out V ItemBeforeStartS, out V ItemAfterStartS, out V FirstItemToMove, out List<V> ItemsInRange, out List<V> ItemsAfterEndS)
        {
            ItemsInRange = new List<V>();
            ItemsAfterEndS = new List<V>();
            ItemBeforeStartS = null;
            ItemAfterStartS = null;
            FirstItemToMove = null;
            foreach (V Section in Items)
            {
                if ((StartS <= Section.S) && (Section.S < EndS))
                    ItemsInRange.Add(Section);
                if (EndS <= Section.S)
                    ItemsAfterEndS.Add(Section);
                if (Section.S < StartS)
                    ItemBeforeStartS = Section;
                if (StartS <= Section.S)
                {
                    if (ItemAfterStartS == null)
                        ItemAfterStartS = Section;
                }

                // Without removal, items strictly after StartS move. With removal, only items at
                // or beyond EndS move.
                if (((false == RemoveItems) && (StartS < Section.S))
                || ((true == RemoveItems) && (EndS <= Section.S)))
                {

                    if (FirstItemToMove == null)
                    {
                        FirstItemToMove = Section;
                    }
                }
            }
        }

        ///<summary>
        /// appends the given section, which is not equivalent with "Insert(Count , AppendItem)"
        /// because an EndSection has to be the last section of the collection.
        ///</summary>
        ///<param name="AppendItem">section to append</param>
        ///<returns>If appending has been carried of or not.</returns>
        public bool Append(V AppendItem)
        {
            if (AppendItem == null)
            {
                return false;
            }

            // first appending call or last knot yet. 
            if (Items.Count == 0)
            {
                return Insert(Count, AppendItem);
            }

            // If Item to Append is EndSection and last Section is not then appending item is last item of list

            if ((AppendItem.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
            {
                if ((Items[Items.Count - 1].InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
                {
                    return false;
                }
                return Insert(Count, AppendItem);
            }

            // A new normal item goes before an existing end section, so the end section stays
            // last.
            if ((Items[Items.Count - 1].InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
            {
                return Insert(Count - 1, AppendItem);
            }


            return Insert(Count, AppendItem);
        }

        ///<remarks>Wrapper method for Append. Used when inserting a whole ItemHandler into a other one.</remarks>
        ///<inheritdoc cref="ItemHandler{I,V}.InternalInsert"/>
        protected override bool InternalInsert(int Key, V Value)
        {
            return Append(Value);
        }

        /// <summary>
        /// Updates the S of subsequent items.
        /// </summary>
        private void UpdateSValues(object sender, PropertyChangedEventArgs e)
        {
            V Start = sender as V;

            #region Find start
            double StartS;
            if (Count == 0)
            {
                return;
            }
            // changed item not available
            if ((sender == null) || (Start == null) || (Count == 1) || (Start.Previous == null))
            {
                Start = this[0];
                StartS = 0;
            }
            else
            {
                V Prev = Start.Previous as V;
                if (Prev != null)
                {
                    // This item's S is the predecessor's end. For example, a predecessor with S 20
                    // and Length 5 gives StartS 25.
                    StartS = Prev.S + Prev.Length;
                }
                else
                {
                    Start = this[0];
                    StartS = 0;
                    // inconsistency to previous.
                }
            }

            #endregion Find start

            // This walks the Next links rather than Items, so the result depends on the links
            // being consistent.
            do
            {
                Start.S = StartS;
                StartS = Start.S + Start.Length;
                Start = Start.Next as V;
            }
            while ((Start != null));

            LengthChangedEventHandler(sender, e);

        }

        /// <summary>
        /// Emits event "AppendableItemListChangedEvent" with given sender and e.
        /// <remarks>Emits event only if <see cref="ReplaceableItemHandler{I,V}.EmitEvents"/> is true. ("Update suppressing" while replacing items)</remarks>
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Property changed args</param>
        private void LengthChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (EmitEvents  && AppendableItemListChangedEvent != null)
            {
                AppendableItemListChangedEvent(sender, e);
            }
        }
    }
}
