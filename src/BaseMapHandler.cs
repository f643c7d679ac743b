using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using System.Drawing;
using System.ComponentModel;

using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Handles the lists of maps.
    /// </summary>
    [Serializable()]
    public class BaseMapHandler : ReplaceableItemHandler<MapPoint, BaseMap>, INotifyCollectionChanged
    {

        #region events

        /// <summary>
        /// Represents the event which shal emit if a map editable table wants to be edit.
        /// </summary>
        /// <param name="Map">Map which wants to edit its table.</param>
        public delegate void EditTableMapRequest(TableMap Map);

        /// <summary>
        /// Send by the maps handler if a map request the edit mode.
        /// </summary>
        [field: NonSerialized()]
        public event EditTableMapRequest EditTableMapRequestHandler;

        /// <summary>
        /// Occures when the list of maps changes.
        /// </summary>
        [field: NonSerialized()]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region methods

        /// <summary>
        /// Checks whether a map can be inserted at the given key position.
        /// </summary>
        /// <param name="Key">Key to check.</param>
        /// <returns>True if no map exists at the given key.</returns>
        public override bool CanInsertItem(MapPoint Key)
        {
            return !ContainsKey(Key);
        }

        /// <summary>
        /// Checks whether a map exists at the given key position.
        /// </summary>
        /// <param name="Key">Key to check.</param>
        /// <returns>True if a map exists at the given key.</returns>
        public override bool ContainsKey(MapPoint Key)
        {
            if (GetItem(Key) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the map whose key lies at the given position and has the same map type.
        /// </summary>
        /// <param name="Key">Key of the map to find.</param>
        /// <returns>Found map or null.</returns>
        public override BaseMap GetItem(MapPoint Key)
        {
            foreach (BaseMap ActualMap in GetAllItems())
            {
                // A match needs both positions within MinimalDoubleValue of each other and exactly
                // the same map type. Keys are compared by distance, not by ordering.
                if (Math.Abs(ActualMap.Key.DistanceTo(Key)) <= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && ActualMap.Key.MapType == Key.MapType)
                {
                    return ActualMap;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the position of the map with the given key within the map list.
        /// </summary>
        /// <param name="Key">Key of the map.</param>
        /// <returns>Index of the map or -1 if not found.</returns>
        public int GetIndexOfItem(MapPoint Key)
        {
            int index = 0;
            // This uses exact CompareTo equality, unlike the distance tolerance in GetItem. A key
            // that GetItem finds may therefore return -1 here.
            foreach (BaseMap ActualMap in Items)
            {
                if (ActualMap.Key.CompareTo(Key) == 0)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Inserts a Map of possible given type into the map list at specified key position.
        /// </summary>
        /// <param name="Key">Key coordinates with a reference to a map type, which will be inserted. The reference type ist BaseMap.</param>
        /// <param name="Value"></param>
        public override bool Insert(MapPoint Key, BaseMap Value)
        {
            // The insert may move Key.X to a free position, so the index is looked up afterwards
            // with the changed key.
            bool result = InsertWithoutCollectionChangedEvent(Key, Value);

            if (result)
            {
                // throw back event for add
                EmitCollectionChangedEvent(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, Value, GetIndexOfItem(Key)));
            }
            return result;
        }

        /// <summary>
        /// Removes a given Map from the map list.
        /// </summary>
        /// <param name="Key">Key of the Map to be removed.</param>
        public override BaseMap Remove(MapPoint Key)
        {
            // The index must be read before removal, because the map is no longer listed
            // afterwards.
            int index = GetIndexOfItem(Key);

            BaseMap result = RemoveWithoutCollectionChangedEvent(Key);

            if (result != null)
            {
                EmitCollectionChangedEvent(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, result, index));

            }

            return result;
        }
        
        /// <summary>
        /// Removes all objects in the collection, which are maps. This is needed prior to loading.
        /// Otherwise the loded LaneCollection will miss all the maps.
        /// </summary>
        public void RemoveAllBaseMaps()
        {
            // The maps are copied into an array first, so the list can be changed while looping. A
            // single Reset event replaces one event per map.
            BaseMap[] ExistingEntryList = GetAllItems();
            foreach (BaseMap ActualEntry in ExistingEntryList) 
            {
                RemoveWithoutCollectionChangedEvent(ActualEntry.Key);                
            }
            EmitCollectionChangedEvent(this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset));           
        }

        /// <summary>
        /// Changes the key of the given map.
        /// </summary>
        /// <param name="OldKey">Key of the map, the key has to be changed for.</param>
        /// <param name="NewKey">New key, which is to set.</param>
        public override bool ChangeKey(MapPoint OldKey, MapPoint NewKey)
        {
            BaseMap Map = GetItem(OldKey);
            if (Map != null)
            {
                // If the type differs, the new key takes the actual type of the stored map, so the
                // map and its key type stay consistent.
                if (OldKey.MapType != NewKey.MapType)
                {
                    NewKey.MapType = Map.GetType();
                }
                int oldkeyindex = GetIndexOfItem(OldKey);
                Map = RemoveWithoutCollectionChangedEvent(OldKey);
                // If the new key is occupied, the insert shifts NewKey.X until a free spot is
                // found.
                bool result = InsertWithoutCollectionChangedEvent(NewKey, Map);

                int newkeyindex = GetIndexOfItem(NewKey);
                // No event is raised when the position in the list stays the same.
                if (oldkeyindex != newkeyindex)
                {
                    // send "Move" collection changed event
                    EmitCollectionChangedEvent(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, Map, newkeyindex, oldkeyindex));
                }

                return result;

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces a given map with a new one.
        /// </summary>
        /// <param name="Key">Key of the map to be replaced.</param>
        /// <param name="NewItem">New map, which should replace the one with the given key in the map list.</param>
        /// <returns>Old map instance.</returns>
        public override BaseMap ReplaceItem(MapPoint Key, BaseMap NewItem)
        {
            if (GetItem(Key) != null)
            {
                BaseMap OldItem = RemoveWithoutCollectionChangedEvent(Key);
                // The key's type must follow the new map's type, or GetItem would no longer find
                // the map under this key.
                Key.MapType = NewItem.GetType();
                InsertWithoutCollectionChangedEvent(Key, NewItem);

                EmitItemReplacedEvent(Key, OldItem);

                EmitCollectionChangedEvent(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, NewItem, OldItem, GetIndexOfItem(Key)));

                return OldItem;
            }
            return null;
        }

        /// <summary>
        /// Gets an array of given type of Maps which are in the given range.
        /// </summary>
        /// <typeparam name="V">Type derived from CoomBaseMap class, which should be be member of returning array.</typeparam>
        /// <param name="EndPoint">End point of the range to return map types in.</param>
        /// <returns></returns>
        public BaseMap[] GetMapsOfCertainTypeInRange<V>(Point EndPoint) where V : BaseMap
        {
            if (EndPoint != null)
            {
                // Only maps of exactly type V are returned, not subclasses of it. Maps start at or
                // before EndPoint according to the point ordering.
                return (from Found in GetAllItems() where Found.StartPoint.CompareTo(EndPoint) <= 0 where Found.GetType() == typeof(V) select Found).ToArray();
            }
            else
            {
                return new BaseMap[0];
            }

        }

        /// <summary>
        /// Returns an array of all available maps in the range to the given End point.
        /// </summary>
        /// <typeparam name="V">Type derived - BaseMap - which should be be member of returning array.</typeparam>
        /// <param name="RangeS">X and Y coordinates are evaluated. The Y coordinate of an instance of a longitudinal range.</param>
        /// <param name="RangeD">If not NULL, this instance will be used with its X and Y values as the range in the laterale axis.</param>
        /// <returns></returns>
        public BaseMap[] FindMapsInArea<V>(Point RangeS, Point RangeD = null) where V : BaseMap
        {
            List<BaseMap> MapsInArea = new List<BaseMap>();
            bool IsPositiveLengthRangeCondition;
            bool IsNormalLengthRangeCondition;
            bool IsPositiveWidthEndRangeCondition;
            bool IsPositiveWidthStartRangeCondition;
            bool IsPositiveWidthMapRangeCondition;
            // Collects the maps that start up to X = RangeS.Y, whatever their Y. RangeS.X is the
            // start and RangeS.Y the end of the longitudinal range.
            BaseMap[] CandidateMaps = GetItemsInRange(new MapPoint(0, double.NegativeInfinity, typeof(V)), new MapPoint(RangeS.Y, double.PositiveInfinity, typeof(V)));
            foreach (BaseMap MapInRange in CandidateMaps)
            {
                // The map's end (start + length) lies at or behind the range start, so the map
                // overlaps the range.
                IsPositiveLengthRangeCondition = MapInRange.StartPoint.X + MapInRange.LengthOfMap >= RangeS.X;
                // The map's start lies within the range.
                IsNormalLengthRangeCondition = MapInRange.StartPoint.X >= RangeS.X && MapInRange.StartPoint.X <= RangeS.Y;
                if (RangeD != null)
                {
                    if (IsNormalLengthRangeCondition)
                    {
                        IsPositiveWidthStartRangeCondition = MapInRange.StartPointRight.Y <= RangeD.Y;
                        IsPositiveWidthMapRangeCondition = MapInRange.StartPointLeft.Y >= RangeD.X;
                        // The map's lateral extent between its right and left edges at its start
                        // overlaps the lateral range.
                        if (IsPositiveWidthStartRangeCondition && IsPositiveWidthMapRangeCondition)
                        {
                            MapsInArea.Add(MapInRange);
                        }
                    }
                    else if (IsPositiveLengthRangeCondition)
                    {
                        // If the start is outside the range, the lateral edges are checked at the
                        // map's end instead.
                        IsPositiveWidthEndRangeCondition = MapInRange.EndPointRight.Y <= RangeD.Y;
                        IsPositiveWidthMapRangeCondition = MapInRange.EndPointLeft.Y >= RangeD.X;
                        if (IsPositiveWidthEndRangeCondition && IsPositiveWidthMapRangeCondition)
                        {
                            MapsInArea.Add(MapInRange);
                        }
                    }
                }
                else if (IsPositiveLengthRangeCondition || IsNormalLengthRangeCondition)
                {
                    /** Add the map to the List **/
                    MapsInArea.Add(MapInRange);
                }
            }
            return MapsInArea.ToArray();
        }

        /// <summary>
        /// Creates a new map of a different type as a given one out of the map list.
        /// </summary>
        /// <param name="Key">Key of the map to change the type to.</param>
        /// <param name="NewMapType">Type of the new map instance.</param>
        /// <returns></returns>
        public BaseMap ChangeType(MapPoint Key, MapTypes NewMapType)
        {

            BaseMap OldMap = GetItem(Key);

            if (OldMap != null)
            {
                BaseMap newMap;

                switch (NewMapType)
                {
                    case MapTypes.FrictionMap:
                        newMap = new FrictionMap();
                        break;

                    case MapTypes.HeightMap:
                        newMap = new HeightMap();
                        break;

                    case MapTypes.TireMap:
                        newMap = new TireMap();
                        break;

                    case MapTypes.HeightSineMap:
                        newMap = new HeightSineMap();
                        break;

                    case MapTypes.TrapezoidHeightMap:
                        newMap = new TrapezoidHeightMap();
                        break;

                    default:
                        newMap = new HeightMap();
                        break;
                }

                // copy old values into new map
                newMap.CopyFrom(OldMap);

                // replace
                return ReplaceItem(Key, newMap);
            }
            else
            {
                return OldMap;
            }
        }


        /// <summary>
        /// Inserts a Map of possible given type into the map list at specified key position.
        /// </summary>
        /// <param name="Key">Key coordinates with a reference to a map type, which will be inserted. The reference type ist BaseMap.</param>
        /// <param name="Value"></param>
        protected bool InsertWithoutCollectionChangedEvent(MapPoint Key, BaseMap Value)
        {
            bool result;

            result = base.Insert(Key, Value);

            if (result)
            {
                // attach eventhandling because this "element" has functionalaty to change itself
                if (Value is TableMap)
                {
                    (Value as TableMap).EditTableMapRequestHandler += new TableMap.EditTableMapRequest(EmitEditTableRequest);
                }
            }
            else
            {
                // not inserted yet, so try again at another position
                BaseMap foundMap = GetItem(Key);

                // A map of the same type is already at this key. The key is moved past that map's
                // length plus 0.5 m, and the insert is retried. This recursion changes the
                // caller's Key.
                if (foundMap != null)
                {
                    Key.X += foundMap.LengthOfMap + 0.5;

                    // new position, try again
                    return InsertWithoutCollectionChangedEvent(Key, Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes a given Map from the map list.
        /// </summary>
        /// <param name="Key">Key of the Map to be removed.</param>
        protected BaseMap RemoveWithoutCollectionChangedEvent(MapPoint Key)
        {
            BaseMap result;

            // Whatever the base removes, a removed table map must be detached, or it would keep
            // raising edit requests through this handler.
            result = base.Remove(Key);

            if (result is TableMap)
            {
                (result as TableMap).EditTableMapRequestHandler -= new TableMap.EditTableMapRequest(EmitEditTableRequest);
            }
            return result;
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Emits EditTableMapRequest event with given Map as parameter.
        /// </summary>
        /// <param name="Map">Map which wants to edit its table.</param>
        private void EmitEditTableRequest(TableMap Map)
        {
            if (Map != null)
            {
                if (EditTableMapRequestHandler != null)
                {
                    EditTableMapRequestHandler(Map);
                }
            }
        }

        /// <summary>
        /// Emits CollectionChanged event with given sender as well as NotifyCollectionChangedEventArgs.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Triggered event's arguments.</param>
        protected void EmitCollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(sender, e);
            }
        }
        #endregion

    }
}
