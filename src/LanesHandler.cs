using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// LanesHandler.
    /// </summary>
    [Serializable]
    public class LanesHandler :
        ItemHandler<int, Lane>
    {
        #region Private

        /// <summary>
        /// Left lanes use positive keys and right lanes use negative keys, with the reference lane
        /// at key 0. Both bounds start at 0, so an empty handler reports no side lanes.
        /// </summary>
        private int m_MaxLeftIndex;
        private int m_MaxRightIndex;

        #endregion Private

        #region public properties

        public int MaxLeftIndex
        {
            get
            {
                return m_MaxLeftIndex;
            }
            protected set
            {
                m_MaxLeftIndex = value;
            }
        }

        public int MaxRightIndex
        {
            get
            {
                return m_MaxRightIndex;
            }
            protected set
            {
                m_MaxRightIndex = value;
            }
        }

        /// <summary>
        /// MaxLeftIndex is never negative under Insert/Remove, so this equals it. For example,
        /// MaxLeftIndex 2 means lanes 1 and 2.
        /// </summary>
        public int NrOfLeftLanes
        {
            get
            {
                return Math.Abs(MaxLeftIndex);
            }
        }

        /// <summary>
        /// MaxRightIndex is never positive, so the absolute value is the count. For example, -3
        /// means lanes -1, -2 and -3.
        /// </summary>
        public int NrOfRightLanes
        {
            get
            {
                return Math.Abs(MaxRightIndex);
            }
        }

        #endregion public properties

        public LanesHandler()
        {
            m_MaxRightIndex = 0;
            m_MaxLeftIndex = 0;
        }

        ///<inheritdoc cref="ItemHandler{I,V}.Insert"/>
        public override bool Insert(int Key, Lane Value)
        {
            // The limit counts every stored lane, including the reference lane, and it is checked
            // before the key is validated.
            if (Count >= 4)
            {
                // maximum lane count reached, operation not possible
                RoadGenerator.Messages.MessageManager.Instance.Submit(new RoadGenerator.Messages.DATA_MAX_LANE_COUNT_REACHED());
                return false;
            }

            // Left/Right lane alteration without reference lane insertion is not allowed.
            if (Key == 0)
                return false;

            // Expand towards right side
            if (Key == (MaxRightIndex - 1))
            {
                // The bound moves before the base insert and is not rolled back if that insert
                // fails.
                MaxRightIndex--;
                return base.Insert(Key, Value);
            }

            // Expand towards left side
            if (Key == (MaxLeftIndex + 1))
            {
                MaxLeftIndex++;
                return base.Insert(Key, Value);
            }

            return false;
        }

        ///<inheritdoc cref="ItemHandler{I,V}.Remove"/>
        public override Lane Remove(int Key)
        {
            // Remove of reference lane is not allowed.
            if (Key == 0)
                return null;

            // Only the outermost lane on a side can be removed, so no gap is left. The bound moves
            // back toward 0 before the base remove.
            if (Key == MaxRightIndex)
            {
                MaxRightIndex++;
                return base.Remove(Key);
            }

            if (Key == MaxLeftIndex)
            {
                MaxLeftIndex--;
                return base.Remove(Key);
            }

            return null;
        }

        ///<remarks>Insert and Remove take only the outermost lane of a side, so lanes missing in the source
        /// are removed from the outside in and the source's lanes are copied from the centre outwards.</remarks>
        ///<inheritdoc cref="ItemHandler{I,V}.CopyFrom"/>
        public override void CopyFrom(ItemHandler<int, Lane> ItemHandlerToCopy)
        {
            if (ItemHandlerToCopy == null)
                return;

            foreach (Lane ItemInCopyHandler in GetAllItems().OrderByDescending(L => Math.Abs(L.Key)))
            {
                if (ItemHandlerToCopy.GetItem(ItemInCopyHandler.Key) == null)
                    Remove(ItemInCopyHandler.Key);
            }

            foreach (Lane ItemToCopy in ItemHandlerToCopy.GetAllItems().OrderBy(L => Math.Abs(L.Key)))
            {
                Lane Item = GetItem(ItemToCopy.Key);
                if (Item != null)
                    Item.CopyFrom(ItemToCopy);
                else
                    Insert(ItemToCopy.Key, (Lane)ItemToCopy.Clone());
            }
        }

        ///<inheritdoc cref="ItemHandler{I,V}.ReplaceItem"/>
        public Lane ReplaceItem(int Key, Lane NewItem)
        {
            // This goes around the overridden Insert/Remove, so the bounds and the lane count
            // limit stay as they are. The key already exists, so the bounds are still valid.
            if (GetItem(Key) != null)
            {
                Lane Item = base.Remove(Key);
                base.Insert(Key, NewItem);
                return Item;
            }
            else
                return null;
        }

        /// <summary>
        /// Refreshes the data connection after stream import.
        /// </summary>
        internal void RefreshInternalEventHandler()
        {

            foreach (Lane lane in GetAllItems())
            {
                // Unsubscribing first keeps the handlers from being attached twice when this runs
                // more than once. Removing a handler that is not attached does nothing.
                lane.PropertyChanged -= EmitPropertyChangedEvent;
                lane.ChangeKeyRequestHandler -= ChangeKey;

                lane.PropertyChanged += EmitPropertyChangedEvent;
                lane.ChangeKeyRequestHandler += ChangeKey;
            }
        }

        ///<remarks>This method is internally called to guarantee the border indexes of the lanes.</remarks>
        ///<inheritdoc cref="ItemHandler{I,V}.InternalInsert"/>
        protected override bool InternalInsert(int Key, Lane Value)
        {
            // Unlike Insert, this accepts any key and widens the bounds to fit it, so bulk loads
            // can come in any order.
            bool Return = base.Insert(Key, Value);
            if (Return)
            {
                if (Key < MaxRightIndex)
                    MaxRightIndex = Key;
                if (Key > MaxLeftIndex)
                    MaxLeftIndex = Key;
            }

            return Return;
        }

    }
}
