namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
    using System;
    using System.Globalization;
    using System.ComponentModel;


    /// <summary>
    /// Class to convert a splinevector to a human readable form.
    /// </summary>
    public class SplineVectorConverter : ExpandableObjectConverter {
        /// <summary>
        /// Determines whether this converter can convert an object in the given source type to the native type of the converter
        /// using the context.
        /// </summary>
        /// <param name="Context">Style</param>
        /// <param name="DestinationType">Type</param>
        /// <returns>True if successful convertable, otherwise false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType) {
            // This tells the grid the converter targets SplineVector; ConvertTo returns such a value
            // as it is. String output itself is handled by the base check and ConvertTo.
            if(DestinationType == typeof(SplineVector)) {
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
            if((DestinationType == typeof(string)) && (Value is SplineVector)) {
                if(Culture == null) {
                    Culture = CultureInfo.CurrentCulture; // set culture
                }

                // The list separator and the numbers both follow the given culture.
                string ListSeparator = (Culture.TextInfo.ListSeparator + " ");
                SplineVector Vec = (Value as SplineVector);

                // "0.##" rounds to at most two decimals and drops trailing zeros. For example, X
                // 12.345, Y 3.1 and tangent 90 give "12.35m, 3.1m, 90°".
                return string.Format(Culture, "{0:0.##}", Vec.X) + "m" + ListSeparator + string.Format(Culture, "{0:0.##}", Vec.Y) + "m" + ListSeparator + string.Format(Culture, "{0:0.##}", Vec.Tangent) + "°";
            }
            if((DestinationType == typeof(SplineVector)) && (Value is SplineVector)) {
                return Value;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
}
