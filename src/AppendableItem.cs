using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// This abstract class contains common properties of appendable items such as environment sections, traffic sections, and region sections.
	/// In this context the expression "appendable" indicates that such items can be aligned sequentially.
	/// </summary>
	[Serializable]
	[DataContract(Name = "AppendableItem")]
	public abstract class AppendableItem : Item<int>
	{
		/// <summary>
		/// Delegate used to define the delegate type for requesting the current index of this item.
		/// </summary>
		internal delegate int GetIndexRequest(double S);

		/// <summary>
		/// Finds the index of the section that contains the longitudinal coordinate S.
		/// The longitudinal coordinate system of the road is introduced by a clothoid with A=1 and where the origin represents the point where A=0.
		/// S represents the distance between the origin of this longitudinal coordinate system and a given point on the arc length of this coordinate.
		/// To prevent ambiguities at the starting and ending points of sections the ending point of a section is always assigned to its subsequent section.
		/// Only the ending point of the last section is assigned to itself. It means that if the ending point of a section being traversed is equal to reached point,
		/// further searching is canceled and the index of the current section is returned.
		/// </summary>
		[NonSerialized]
		private GetIndexRequest m_GetIndexRequestHandlerMember;
		[NonSerialized]
		private PropertyChangedEventHandler m_LengthChangedEventHandlerMember;

		private bool LengthMayBeZero = false;

		/// <summary>
		/// Occurs if the getter of the index property is called.
		/// </summary>
		internal event GetIndexRequest GetIndexRequestHandler
		{
			add
			{
				// Lock-free subscribe: build a new combined list and publish it only if no other
				// thread has replaced the field meanwhile, otherwise retry with the list that was
				// found.
				GetIndexRequest HandlerInList = m_GetIndexRequestHandlerMember;
				GetIndexRequest ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					GetIndexRequest NewHandlerList = (GetIndexRequest)Delegate.Combine(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_GetIndexRequestHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}

			remove
			{
				// Same compare-and-retry loop as add, so concurrent subscribe and unsubscribe
				// calls cannot lose each other's changes.
				GetIndexRequest HandlerInList = m_GetIndexRequestHandlerMember;
				GetIndexRequest ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					GetIndexRequest NewHandlerList = (GetIndexRequest)Delegate.Remove(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_GetIndexRequestHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}
		}

		private AppendableItem m_Previous;
		/// <summary>
		/// Reference on the appendable item that is located anterior to this instance.
		/// </summary>
		[Browsable(false)]
		public AppendableItem Previous
		{
			get { return m_Previous; }
			internal set { m_Previous = value; }
		}

		private AppendableItem m_Next;
		/// <summary>
		/// Reference on the appendable item that is located posterior to this instance.
		/// </summary>
		[Browsable(false)]
		public AppendableItem Next
		{
			get { return m_Next; }
			internal set { m_Next = value; }
		}

		/// <summary>
		/// Occurs whenever the length of this instance has changed with this instance as sender and a property change event argument as arguments.
		/// </summary>
		public event PropertyChangedEventHandler LengthChangedEvent
		{
			add
			{
				// Same compare-and-retry pattern as the index request event.
				PropertyChangedEventHandler HandlerInList = m_LengthChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Combine(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_LengthChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}

			remove
			{
				PropertyChangedEventHandler HandlerInList = m_LengthChangedEventHandlerMember;
				PropertyChangedEventHandler ExpectedHandlerList;
				do
				{
					ExpectedHandlerList = HandlerInList;
					PropertyChangedEventHandler NewHandlerList = (PropertyChangedEventHandler)Delegate.Remove(ExpectedHandlerList, value);
					HandlerInList = System.Threading.Interlocked.CompareExchange(ref m_LengthChangedEventHandlerMember, NewHandlerList, ExpectedHandlerList);
				}
				while (!ReferenceEquals(HandlerInList, ExpectedHandlerList));
			}
		}

		private double m_Length;
		/// <summary>
		/// Length of the instance.
		/// </summary>
        [DataMember(Name = "Length")]
		[RangeCheck(GeneralSettings.MinLengthValue, GeneralSettings.MaxLengthValue)]  // maximal values defined because of clothoid definition
		[StringFormat("{0:0.##}")]
		[Unit("m")]
        [SortOrder(60)]
		public virtual double Length
		{
			get { return m_Length; }
			set
			{
                // new value must be larger than zero except for EndSection
				if (value < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue & (this.InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection & !this.LengthMayBeZero)
				{
					MessageManager.Instance.Submit(new DATA_LENGTH_MUST_BE_LARGER_THAN_ZERO());
					return;
				}

				// Differences smaller than MinimalDoubleValue count as no change and raise no
				// events.
				if (Math.Abs(m_Length - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
				{
					// The signed difference is passed as the event's property name, e.g. a change
					// from 10 to 12.5 sends "2.5", formatted with the current culture.
					double ChangedValue = value - m_Length;
					m_Length = value;

					// the next two statements are necessary to notify appendable items to change quantity elements
					this.ReactToChangeOfLength();

					this.EmitLengthChangedEvent(new PropertyChangedEventArgs(ChangedValue.ToString()));
					this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
					this.EmitObjectChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Position of the starting point of this section on the road. S relates to a longitudinal coordinate system of the road.
		/// </summary>
		[StringFormat("{0:0.##}")]
		[Unit("m")]
        [SortOrder(70)]
		public virtual double S
		{
            get { return m_S; }
            internal set { m_S = value; }
		}
        private double m_S;

		/// <summary>
		/// Index of the section that contains the longitudinal position S.
		/// </summary>
		[SortOrder(80)]
		[XmlIgnore]
		public virtual int Index
		{
			get
			{
				if (m_GetIndexRequestHandlerMember != null)
				{
					// The handler yields a zero-based index; a non-negative result is shifted to
					// the one-based user index, e.g. 0 becomes 1, and negative results pass
					// through unchanged.
					int Index = m_GetIndexRequestHandlerMember(this.S);
					// avoids the first index to be set to zero since index means user index and begins at 1
					if (Index >= 0)
					{
						Index++;
					}
					return Index;
				}
				else
				{
					// -2 marks an item that no handler has been attached to yet.
					return -2;
				}
			}
		}

		/// <summary>
		/// The constructor of this abstract class sets the length to its default value.
		/// The position relative to the beginning of the entire infinite road element is set to zero.
		/// </summary>
		public AppendableItem()
		{
			// The constructor runs the same pair of steps as deserialization, so both paths start
			// from the same defaults and end with the length constraint active.
			this.InitAppendableItem(new StreamingContext());
			this.PrepareLengthConstraint(new StreamingContext());
		}

		public override string ToString()
		{
			return base.ToString() + "   |   " + Resources.S + ": " + String.Format("{0:0.##}", S) + "m" + "   |   " + Resources.Length + ": " + String.Format("{0:0.##}", Length) + "m";
		}

		public override void CopyFrom(Element Item)
		{
			base.CopyFrom(Item);

			if (Item is AppendableItem)
			{
				// Goes through the Length setter, so the copied length is validated and raises the
				// length events.
				this.Length = (Item as AppendableItem).Length;
			}
		}

		/// <summary>
		/// Emits the length changed event such as the length getter is called.
		/// </summary>
		/// <param name="e">Any argument.</param>
		protected void EmitLengthChangedEvent(PropertyChangedEventArgs e)
		{
			if (m_LengthChangedEventHandlerMember != null)
			{
				m_LengthChangedEventHandlerMember(this, e);
			}
		}

		/// <summary>
		/// Call back method that sets the position and length to their default values.
		/// </summary>
		[OnDeserializing]
		private void InitAppendableItem(StreamingContext c)
		{
			this.S = 0;
			this.Previous = null;
			this.Next = null;
			// Goes through the setter while LengthMayBeZero is true, so the minimum-length check
			// cannot reject the default, but change events can still fire.
			this.Length = DefaultValue.Instance.Roads.Segments.Length;
			this.LengthMayBeZero = true;
		}

		[OnDeserialized]
		private void PrepareLengthConstraint(StreamingContext c)
		{
			// From here on, lengths below the minimum are rejected again except for end sections.
			this.LengthMayBeZero = false;
		}

		/// <summary>
		/// Handles the change of length.
		/// </summary>
		protected abstract void ReactToChangeOfLength();

		/// <summary>
		/// Refreshes the internal event handler.
		/// </summary>
		internal override void RefreshInternalEventHandler()
		{
			// nothing to be done
		}

		/// <summary>
		/// Read and write access to the <code>m_Length</code> member variable.
		/// </summary>
		protected double LengthMember
		{
			// Bypasses validation and all change events; callers must keep dependent data
			// consistent themselves.
			get { return m_Length; }
			set { m_Length = value; }
		}
	}
}
