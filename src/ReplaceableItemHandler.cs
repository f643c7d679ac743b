namespace torneTec.ModelDesk.RoadGenerator.Data {

    using System;
    using System.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Item handler which can replace items internally and fires appropriate events.
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <typeparam name="V"></typeparam>
    [Serializable]
    public class ReplaceableItemHandler<K, V> : ItemHandler<K, V>
        where K : System.IComparable<K>
        where V : Item<K> {
        /// <summary>
        /// This delegate receives events if an item has been replaced.
        /// </summary>
        /// <param name="Key">Key of the item</param>
        /// <param name="ReplacedItem">Old item</param>
        public delegate void ItemReplacedEvent(K Key, V ReplacedItem);

        /// <summary>
        /// Eventhandler which is fired if an item has been replaced.
        /// </summary>
        [field: NonSerialized]
        public event ItemReplacedEvent ItemReplacedEventHandler;


        /// <summary>
        /// Initializes a new instance of the ReplaceableItemHandler<K,V> class.
        /// </summary>
        public ReplaceableItemHandler()
            : base() {
            // nothing to do here
        }


        /// <summary>
        /// Inserts a new item.
        /// </summary>
        /// <param name="Key">Key of the item</param>
        /// <param name="Value">Item</param>
        /// <returns>True, if item added, otherwise false</returns>
        public override bool Insert(K Key, V Value) {
            // add item
            bool Return = base.Insert(Key, Value);

            // subscribe to item replaced requests
            if(Return)
                Value.ReplaceItemRequestHandler += new Item<K>.ReplaceItemRequest(Value_ReplaceItemRequestHandler);

            // Only a successful insert subscribes, so an item rejected for a used key never gets
            // this handler's replace-request callback.
            return Return;
        }

        /// <summary>
        /// Removes the item with the specified key.
        /// </summary>
        /// <param name="Key">Key</param>
        /// <returns>Item</returns>
        public override V Remove(K Key) {
            // remove item
            V Value = base.Remove(Key);

            // Unsubscribing keeps a removed item from routing later replace requests into this
            // handler, which would otherwise swap whatever now sits at the key.
            if(Value != null)
                // unsubscribe from items own events
                Value.ReplaceItemRequestHandler -= Value_ReplaceItemRequestHandler;

            return Value;
        }

        /// <summary>
        /// Replaces an item.
        /// </summary>
        /// <param name="Key">Key of the item</param>
        /// <param name="NewItem">New item</param>
        /// <returns>Old item</returns>
        public virtual V ReplaceItem(K Key, V NewItem) {
            // Get the two items
            V Old = GetItem(Key);

            // With no item at the key nothing is inserted and null is returned, so a replace
            // request can never add a new key.
            if(Old != null) {
                // Disable event emitting during replacement
                EmitEvents = false;

                // old item is removed, new item is added
                Old = Remove(Key);
                // Remove and Insert run with EmitEvents off, so listeners see one replaced event
                // instead of a removed/inserted pair. A new item that Insert refuses gives the old
                // one its place back, and nothing is replaced.
                if(!Insert(Key, NewItem)) {
                    Insert(Key, Old);
                    Old = null;
                }

                // Enable event emitting
                EmitEvents = true;

                // raise event
                if(Old != null)
                    EmitItemReplacedEvent(Key, Old);
            }

            // This is the removed item, not NewItem, so a replace-request caller gets true exactly
            // when an old item was replaced.
            return Old;
        }

        /// <summary>
        /// Returns all items of a specified type.
        /// </summary>
        /// <param name="VType">Item type</param>
        /// <returns>Items of this type found</returns>
        public V[] GetAllItemOfType(V VType) {
            List<V> Results = new List<V>();

            // find all items of this type
            foreach(V Item in Items) {
                // This compares exact runtime types, so subclasses of VType's type are not
                // included. VType acts only as a type sample, and a null VType throws.
                if(Item.GetType() == VType.GetType())
                    Results.Add(Item);
            }

            return Results.ToArray();
        }


        /// <summary>
        /// Emits ItemReplaced Event
        /// </summary>
        /// <param name="Key">Key of replaced item</param>
        /// <param name="ReplacedItem">Replaced item</param>
        protected void EmitItemReplacedEvent(K Key, V ReplacedItem) {
            // The handler is NonSerialized, so after deserialization it is null until someone
            // subscribes again.
            if(ItemReplacedEventHandler != null)
                ItemReplacedEventHandler(Key, ReplacedItem);
        }


        /// <summary>
        /// Handles the request of an item to be replaced.
        /// </summary>
        /// <param name="Key">Key of the item</param>
        /// <param name="Value">Item</param>
        /// <returns>True if ok otherwise false</returns>
        private bool Value_ReplaceItemRequestHandler(K Key, Item<K> Value) {
            // replace item
            V Replaced = ReplaceItem(Key, (V)Value);

            // submit true if item was found
            if(Replaced != null)
                return true;
            else
                return false;
        }
    }
}
