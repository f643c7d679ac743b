namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
    using System;
    using System.Globalization;
    using System.ComponentModel;


    /// <summary>
    /// Class to convert a center lane to a human readable form.
    /// </summary>
    public class CenterLaneConverter : ExpandableObjectConverter {
        /// <summary>
        /// Determines whether this converter can convert an object in the given source type to the native type of the converter
        /// using the context.
        /// </summary>
        /// <param name="Context">Style</param>
        /// <param name="DestinationType">Type</param>
        /// <returns>True if successful convertable, otherwise false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType) {
            // This tells the grid the converter targets CenterLane; ConvertTo returns such a value as
            // it is. String output itself is handled by the base check and ConvertTo.
            if(DestinationType == typeof(CenterLane)) {
                return true;
            }

            return base.CanConvertTo(Context, DestinationType);
        }

        /// <summary>
        /// Converts the given value to the converter's native type.
        /// </summary>
        /// <param name="Context">Style</param>
        /// <param name="Culture">Culture info</param>
        /// <param name="Value">Value to convert</param>
        /// <param name="DestinationType">Destination type</param>
        /// <returns>Converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType) {
            if((DestinationType == typeof(string)) && (Value is CenterLane)) {
                if(Culture == null) {
                    Culture = CultureInfo.CurrentCulture; // set culture
                }

                CenterLane Lane = (Value as CenterLane);

                // The culture's list separator keeps the fields readable in the local convention,
                // for example "; " under German and ", " under English.
                string ListSeparator = (Culture.TextInfo.ListSeparator + " ");
                string Unit = "m";

                // The text is width, left line type and width, then right line type and width,
                // each followed by the separator, trailing one included. For example: "3.5m,
                // Solid, 0.12m, Dashed, 0.12m, ". Null lines throw.
                return
                    Lane.Width.ToString(Culture) + Unit + ListSeparator + 
                    Lane.LeftLine.LineType.ToString() + ListSeparator + Lane.LeftLine.WidthOfLine.ToString(Culture) + Unit + ListSeparator +
                    Lane.RightLine.LineType.ToString() + ListSeparator + Lane.RightLine.WidthOfLine.ToString(Culture) + Unit + ListSeparator;
            }
            if((DestinationType == typeof(CenterLane)) && (Value is CenterLane)) {
                return Value;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
}
