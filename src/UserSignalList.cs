/*
 * Keeps an ordered list of user signals capped at a maximum count taken from the road defaults,
 * and relays each member's property changes through its own PropertyChanged. Paths that add or
 * replace an item subscribe the list to it, and paths that remove items unsubscribe. After adds,
 * removals and replacements every signal's 1-based Index is renumbered, and a CollectionChanged
 * event describes the change. XML serialization writes each signal with a DataContractSerializer
 * and reads them back from inside one wrapper element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>UserSignalList</c> describes a list of <c>UserSignal</c>
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   [LocalizedDisplayName("UserSignalCategory")]
   public class UserSignalList : INotifyPropertyChanged, IList<UserSignal>, IXmlSerializable, IPropertyGridBaseList, INotifyCollectionChanged {

      /// <summary>
      /// NonSerialized on the backing fields keeps subscribers out of binary serialization.
      /// </summary>
      [field: NonSerialized]
      public event PropertyChangedEventHandler PropertyChanged;

      [field: NonSerialized]
      public event NotifyCollectionChangedEventHandler CollectionChanged;

      /// <summary>
      /// Read once in the constructor; a later change to the default leaves an existing list's cap
      /// unchanged.
      /// </summary>
      private int m_MaxUserSignals;

      private List<UserSignal> USList;

      [Browsable(false)]
      public int Count {
         get {
            return USList.Count;
         }
      }

      [Browsable(false)]
      public int MaxUserSignals {
         get {
            return m_MaxUserSignals;
         }
      }

      [Browsable(false)]
      public bool IsReadOnly {
         get {
            return false;
         }
      }


      public UserSignalList() {
         USList = new List<UserSignal>();
         m_MaxUserSignals = DefaultValue.Instance.Roads.UserSignals.Length;
         UpdateUserSignalIndex();
      }

      public int IndexOf(UserSignal item) {
         return USList.IndexOf(item);
      }

      public void Insert(int index, UserSignal item) {
         // A null item, or any item once Count has reached MaxUserSignals, is dropped silently
         // with no event.
         if (item != null && Count < MaxUserSignals) {
            item.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            USList.Insert(index, item);
            UpdateUserSignalIndex();
            EmitNotifyCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
         }
      }

      public void RemoveAt(int index) {
         // An out-of-range index is ignored instead of throwing; Remove relies on this path for
         // its unsubscribe and event.
         if (index >= 0 && index < Count) {
            UserSignal Item = USList[index];
            // A new delegate can unsubscribe because delegates to the same method on the same
            // target compare equal.
            USList[index].PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            USList.RemoveAt(index);
            UpdateUserSignalIndex();
            EmitNotifyCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, Item, index));
         }
      }

      public void Add(UserSignal item) {
         if (item != null && Count < MaxUserSignals) {
            USList.Add(item);
            UpdateUserSignalIndex();
            item.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            // After the append, the new item's index is Count − 1.
            EmitNotifyCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, USList.Count - 1));
         }
      }

      /// <summary>
      /// No renumbering is needed because the list is empty afterwards; the Reset event carries no
      /// items.
      /// </summary>
      public void Clear() {
         foreach (UserSignal Item in USList) {
            Item.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
         }
         USList.Clear();
         EmitNotifyCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }

      public bool Contains(UserSignal item) {
         return USList.Contains(item);
      }

      public void CopyTo(UserSignal[] array, int arrayIndex) {
         USList.CopyTo(array, arrayIndex);
         UpdateUserSignalIndex();
      }

      public bool Remove(UserSignal item) {
         // Only the first occurrence found by IndexOf is removed; an absent item returns false.
         int Index = IndexOf(item);
         if (Index < 0) {
            return false;
         }
         RemoveAt(Index);
         return true;
      }

      public IEnumerator<UserSignal> GetEnumerator() {
         return USList.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator() {
         return USList.GetEnumerator();
      }

      public UserSignal this[int index] {
         get {
            return USList[index];
         }
         set {
            // The setter clamps into 0..Count−1 while the getter throws; e.g. writing index 7 in a
            // list of 3 replaces the item at 2, and −1 replaces the item at 0.
            index = DefaultValues.DefaultValue.RangeCheck(index, 0, Count - 1);
            UserSignal OldItem = USList[index];
            OldItem.PropertyChanged -= new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            // A null value throws a NullReferenceException here.
            value.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            USList[index] = value;
            UpdateUserSignalIndex();
            EmitNotifyCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, OldItem, index));
         }
      }      

      public void WriteXml(XmlWriter XMLWriter) {
         if (XMLWriter == null) {
            throw new ArgumentNullException("XMLWriter must not be null");
         }
         // Each signal becomes its own element inside the wrapper that the caller writes.
         DataContractSerializer Ser = new DataContractSerializer(typeof(UserSignal));
         foreach (UserSignal Item in USList) {
            Ser.WriteObject(XMLWriter, Item);
         }
      }

      public void ReadXml(XmlReader XMLReader) {
         if (XMLReader == null) {
            throw new ArgumentNullException("XMLReader must not be null");
         }
         // An empty wrapper element has no end tag, so one read moves past it.
         bool WasEmpty = XMLReader.IsEmptyElement;
         if (WasEmpty) {
            XMLReader.Read();
            return;
         }
         XMLReader.Read();
         DataContractSerializer Ser = new DataContractSerializer(typeof(UserSignal));
         // Reads signals until the wrapper's end tag; items are added without the cap of Add.
         while (XMLReader.NodeType != XmlNodeType.EndElement) {
            // ReadObject needs the reader on a signal's start element; MoveToContent then skips
            // whitespace so the loop test sees the next element or the end tag.
            UserSignal Item = (UserSignal)Ser.ReadObject(XMLReader);
            XMLReader.MoveToContent();
            Item.PropertyChanged += new PropertyChangedEventHandler(EmitPropertyChangedEvent);
            USList.Add(Item);
         }
         // Consumes the wrapper's end tag, so the caller's reader stands on what follows it.
         XMLReader.ReadEndElement();
         // Renumbering runs once after all items are read; no CollectionChanged is raised for
         // them.
         UpdateUserSignalIndex();
      }

      public XmlSchema GetSchema() {
         return null;
      }

      object IPropertyGridBaseList.Item(int index) {
         return USList[index];
      }

      Type IPropertyGridBaseList.ListItemType {
         get {
            return typeof(UserSignal);
         }
      }

      internal void UpdateUserSignalIndex() {
         for (int x = 0; x < Count; x++) {
            // Indices are 1-based; e.g. three signals get 1, 2 and 3, and removing the first
            // renumbers the rest to 1 and 2.
            this[x].Index = x + 1;
         }
      }

      /// <summary>
      /// The item is passed on as sender, not the list, so listeners can tell which signal changed.
      /// </summary>
      protected void EmitPropertyChangedEvent(object sender, PropertyChangedEventArgs e) {
         if (PropertyChanged != null) {
            PropertyChanged(sender, e);
         }
      }

      protected void EmitNotifyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
         if (CollectionChanged != null) {
            CollectionChanged(sender, e);
         }
      }
   }
}
