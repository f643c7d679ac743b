using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// Class to handle with lateral slope of a road segment.
	/// </summary>
    [DataContract(Name = "LateralSlope")]
    [Serializable]
    public class LateralSlope : ValueItem
    {
        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        /// <value>
        /// The name of the object.
        /// </value>
        [LocalizedDescription("LateralSlopeNameDescription")]
        [LocalizedDisplayName("LateralSlopeName")]
        [HelpIDAttribute(528482386)]
        [Browsable(false)]
        [LocalizedCategory("LateralSlopeCategory")]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Gets or sets the s-position of object at the reference line.
        /// </summary>
        /// <value>
        /// S-position of object
        /// </value>
        [LocalizedDisplayName("LateralSlopeS")]
        [HelpIDAttribute(528482387)]
        [LocalizedDescription("LateralSlopeSDescription")]
        [LocalizedCategory("LateralSlopeCategory")]
        public override double S
        {
            get
            {
                return base.S;
            }
            set
            {
                base.S = value;
            }
        }

        /// <summary>
        /// Gets or sets the gradient of the lateral slope.
        /// </summary>
        /// <value>
        /// Gradient of the lateral slope.
        /// </value>
        [HelpIDAttribute(528482388)]
        [XmlIgnore]
        [StringFormat("{0:0.##}")]
        [Unit("%")]
        [LocalizedCategory("LateralSlopeCategory")]
        [LocalizedDisplayName("LateralSlopeGradient")]
        [LocalizedDescription("LateralSlopeGradientDescription")]
        [SortOrder(40)]
        public double Gradient
        {
            // Derived from the angle in degrees kept in the base Value, so both always describe
            // the same slope. Degrees to percent: tan(5.71°) * 100 ≈ 10 %.
            get { return (Math.Tan(Value * CircleBasedSegment.DegreeToRad)) * 100; }
            set
            {
                // A change smaller than MinimalDoubleValue, or one outside the gradient limits,
                // leaves the slope untouched and raises no change events.
                if (Math.Abs(value - Gradient) > DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                    DefaultValue.Instance.Roads.ValueItems.MinGradient <= value &&
                    value <= DefaultValue.Instance.Roads.ValueItems.MaxGradient)
                {
                    // Percent to degrees: the slope rises value units over 100 units of width, so
                    // 10 % gives atan2(10, 100) ≈ 5.71°. Value is written before the events are
                    // raised, so Angle already reads the new degrees when listeners react.
                    Value = Math.Atan2(value, 100) * (180/Math.PI);
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gradient"));
                }
                else if (value < DefaultValue.Instance.Roads.ValueItems.MinGradient || 
                         DefaultValue.Instance.Roads.ValueItems.MaxGradient < value)
                {
                    MessageHandling.SubmitOutOfRange(Convert.ToString(DefaultValue.Instance.Roads.ValueItems.MinGradient),
                        Convert.ToString(DefaultValue.Instance.Roads.ValueItems.MaxGradient));
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the lateral slope.
        /// </summary>
        /// <value>
        /// Angle of the lateral slope.
        /// </value>
        [LocalizedDescription("LateralSlopeAngleDescription")]
        [Unit("°")]
        [LocalizedDisplayName("LateralSlopeAngle")]
        [LocalizedCategory("LateralSlopeCategory")]
        [SortOrder(50)]
        [HelpIDAttribute(528482389)]
        [StringFormat("{0:0.##}")]
        [DataMember(Name="Angle")]
        public double Angle
        {
            get
            {
                return Value;
            }
            set
            {
                // This check uses >= while the Gradient setter uses >, so a difference exactly
                // equal to MinimalDoubleValue is accepted here but rejected there.
                if (Math.Abs(Value - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue &&
                    value <= DefaultValue.Instance.Roads.ValueItems.MaxAngle &&
                    DefaultValue.Instance.Roads.ValueItems.MinAngle <= value)
                {
                    Value = value;
                    // The angle limits have to stay well inside ±90°, because the gradient
                    // (its tangent) grows without bound as it nears them.
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Angle"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Gradient"));
                }
                else if(DefaultValue.Instance.Roads.ValueItems.MaxAngle < value ||
                        value < DefaultValue.Instance.Roads.ValueItems.MinAngle)
                {
                    MessageHandling.SubmitOutOfRange(Convert.ToString(DefaultValue.Instance.Roads.ValueItems.MinAngle),
                        Convert.ToString(DefaultValue.Instance.Roads.ValueItems.MaxAngle));
                }
            }
        }

        /// <summary>
        /// Gets the information image of the object, whereby this points guides the user via a quick tips.
        /// </summary>
        /// <value>
        /// Information image
        /// </value>
        [LocalizedDescription("LateralSlopeShowInformationDescription")]
        [LocalizedDisplayName("LateralSlopeShowInformation")]
        [SortOrder(10)]
        [HelpIDAttribute(528482390)]
        [LocalizedCategory("LateralSlopeCategory")]
        public InformationImage ShowInformation
        {
            // A new InformationImage is built every time this property is read.
            get { return new InformationImage(Properties.Resources.LateralSlope); }
        }

        /// <summary>
		/// Initializes a new instance of the <b>LateralSlope</b> class.
		/// </summary>
        public LateralSlope()
        {
            this.S = 0;
            // This goes through the Angle setter, so it checks the default against the angle
            // limits.
            this.Angle = DefaultValue.Instance.Roads.ValueItems.Angle;
        }
        
        /// <summary>
        /// The string representation of the lateral slope. 
        /// </summary>
        /// <returns>
        /// Concatenation of name, s-position, the angle and the gradient.
        /// </returns>
        public override string ToString()
        {
            return base.ToString() + "   |   " +
                Properties.Resources.LateralSlopeAngle + ": " + Angle.ToString("0.##") + "°" + 
                "   |   " + Properties.Resources.LateralSlopeGradient + ": " + Gradient.ToString("0.##") + "%";
        }

        /// <summary>
		/// Copies the data of another lateral slope to that object.
		/// </summary>
		/// <param name="Item">Object to copy</param>
		public override void CopyFrom(Element Item)
		{
			base.CopyFrom(Item);
            
			if(Item is LateralSlope)
			{
				// Only Angle is copied. The Angle setter derives the gradient, so both values stay
				// in step. A difference below the threshold keeps the current values.
				this.Angle = (Item as LateralSlope).Angle;
			}
		}

        /// <summary>
        /// Converts the data of the object to an array to write into an .mat file.
        /// </summary>
        /// <returns>
        /// Array, which contains the necessary data of the object.
        /// </returns>
        public override double[] WriteMAT()
        {
            // The .mat row holds the s-position and the angle in radians, not degrees and not
            // percent. Readers of the file expect this order and unit.
            return new double[2] { S, Angle * CircleBasedSegment.DegreeToRad };
        }
    }
}
