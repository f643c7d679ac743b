using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization.PropertyGrid;
using System.Windows;
using torneTec.Visualization;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// This abstract class defines a general environment section as a part of a road.
	/// It expands the <code>AppendableItem</code> class by the two important properties
	/// <code>Type</code> and <code>Margin</code> which have to be known by any
	/// environment section both to draw them in the GUI and to write them into a mat file.
	/// </summary>
    [Serializable]
    [DataContract(Name = "EnvironmentSection")]
    [KnownType(typeof(ESNone))]
    [KnownType(typeof(ESLinear))]
	[XmlInclude(typeof(ESNone))]
	[XmlInclude(typeof(ESLinear))]
	public abstract class EnvironmentSection : AppendableItem
	{
		/// <summary>
		/// Derived from the concrete class and never stored, so it is excluded from XML.
		/// </summary>
		[XmlIgnore]
		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionTypeDescription")]
        [SortOrder(90)]
		[LocalizedDisplayName("EnvironmentSectionType")]
		[HelpID(0x1F800004)]
		public abstract EnvironmentSectionTypes Type { get; }

		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionNameDescription")]
		[LocalizedDisplayName("EnvironmentSectionName")]
		[HelpID(0x1F800000)]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionLengthDescription")]
		[LocalizedDisplayName("EnvironmentSectionLength")]
		[HelpID(0x1F800001)]
		public override double Length
		{
			get { return base.Length; }
			set { base.Length = value; }
		}

		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionStartDescription")]
		[LocalizedDisplayName("EnvironmentSectionStart")]
		[HelpID(0x1F800002)]
		public override double S
		{
			get { return base.S; }
			internal set { base.S = value; }
		}

		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionIndexDescription")]
		[LocalizedDisplayName("EnvironmentSectionIndex")]
		[HelpID(0x1F800003)]
		public override int Index
		{
            get { return base.Index; }
		}

        private double m_Margin;
		/// <summary>
		/// Margin of the environment section which means the distance from right side of the curb to the next appearing traffic section or road.
		/// </summary>
        [DataMember(Name = "Margin")]
		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionMarginDescription")]
		[LocalizedDisplayName("EnvironmentSectionMargin")]
		[RangeCheck(0, 1e6)]  // max value defined because of clothoid definition
		[StringFormat("{0:0.##}")]
		[Unit("m")]
        [SortOrder(50)]
		[HelpID(0x1F800005)]
        public double Margin
		{
            get { return this.m_Margin; }
            set
            {
                // Values outside 0 to 1e6, or differing by less than MinimalDoubleValue, are
                // ignored silently, without a message as Length would submit.
                if (Math.Abs(this.Margin - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= 0 && value <= 1e6)
                {
                    this.m_Margin = value;
                    this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("Margin"));
                }
            }
		}

		/// <summary>
		/// The constructor of this abstract class a initializes all environment section members.
		/// </summary>
		public EnvironmentSection()
		{
			// Shares the default with the deserialization callback, so a stored item that lacks a
			// Margin element keeps the default margin.
			this.InitEnvironmentSection(new StreamingContext());
		}

		public override string ToString()
		{
			string EnvironmentSectionToString = (base.ToString() + "   |   " + Resources.ItemType + ": " + Type.ToString() + "   |   " + Resources.EnvironmentSectionMargin + ": " + String.Format("{0:0.##}", Margin) + "m");

			return EnvironmentSectionToString;
		}

		public override void CopyFrom(Element Item)
		{
			base.CopyFrom(Item);

			if (Item is EnvironmentSection)
			{
				this.Margin = (Item as EnvironmentSection).Margin;
			}
		}

		/// <summary>
		/// Call back method that initializes all environment section members before deserialization.
		/// </summary>
		[OnDeserializing]
		private void InitEnvironmentSection(StreamingContext c)
		{
            // Assigns the field directly, so no change event fires while the object is being built
            // or read.
            m_Margin = DefaultValue.Instance.Roads.EnvironmentSections.Margin;
		}

        /// <summary>
        /// Sections hold no per-length data, so a length change needs no further work here.
        /// </summary>
        protected override void ReactToChangeOfLength()
        {
            // nothing to be done because this class has no ragged array
        }
	}
}
