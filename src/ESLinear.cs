/*
 * Models a bridge environment section that adds a non-negative height to the length and margin it
 * inherits. The height is set by the constructor, edited through the property grid, carried over
 * by CopyFrom, and written out by WriteMAT as a fixed three-value record.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// This class represents a bridge section which has a height.
	/// </summary>
    [Serializable]
    [DataContract(Name = "Linear")]
	public class ESLinear : EnvironmentSection
	{
        public override EnvironmentSectionTypes Type
        {
			get { return EnvironmentSectionTypes.Bridge; }
        }

		// this is for invisible property to show an information image
		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionShowInformationDescription")]
		[SortOrder(10)]
		[LocalizedDisplayName("EnvironmentSectionShowInformation")]
		[HelpID(0x1F80004B)]
		public InformationImage ShowInformation
		{
			get { return new InformationImage(Resources.Bridge); }
		}

        private double m_Height;
		/// <summary>
		/// Height of the bridge.
		/// </summary>
        [DataMember(Name = "Height")]
		[LocalizedCategory("EnvironmentSectionCategory")]
		[LocalizedDescription("EnvironmentSectionHeightDescription")]
		[LocalizedDisplayName("EnvironmentSectionHeight")]
		[StringFormat("{0:0.##}")]
		[SortOrder(40)]
		[Unit("m")]
		[HelpID(0x1F80004C)]
        public double Height
        {
            get { return this.m_Height; }
            set
            {
                // Changes smaller than MinimalDoubleValue and negative values are dropped without
                // a message and without an event. For example, setting -1 leaves the height
                // unchanged.
                if (Math.Abs(this.m_Height - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= 0)
                {
                    this.m_Height = value;
                    this.EmitPropertyChangedEvent(new PropertyChangedEventArgs("Height"));
                }
            }
        }

		/// <summary>
		/// Constructs a linear environment section.
		/// </summary>
        public ESLinear()
		{
            // The field is assigned directly, bypassing the setter, so construction raises no
            // PropertyChanged event.
            m_Height = DefaultValue.Instance.Roads.EnvironmentSections.Height;
		}

		public override string ToString()
		{
			string BridgeSectionToString = (base.ToString() + "   |   " + Resources.EnvironmentSectionHeight + ": " + String.Format("{0:0.##}", this.Height) + "m");

			return BridgeSectionToString;
		}

		public override void CopyFrom(Element Item)
		{
			// The base chain copies Length and Margin. Height is copied only when the source is
			// also an ESLinear; otherwise the current height stays.
			base.CopyFrom(Item);

			if (Item is ESLinear)
			{
				this.Height = (Item as ESLinear).Height;
			}
		}

        /// <summary>
        /// Writes the bridge section into a mat file.
        /// </summary>
        /// <returns>The bridge section values.</returns> 
        public override double[] WriteMAT()
        {
            // The record holds the fixed value 2, then Margin, then Height.
            // ItemHandler.WriteMATFile appends each item's array end to end, so this order and
            // length define the layout.
            double[] ReturnValues = new double[3];
            ReturnValues[0] = 2;
            ReturnValues[1] = this.Margin;
            ReturnValues[2] = this.Height;

            return ReturnValues;
        }
	}
}
