using System;
using System.ComponentModel;
using System.Globalization;

using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    /// <summary>
    /// A type converter to convert type of RoadStartParameter object to string for
    /// property grid view.
    /// </summary>
    public class RoadStartParameterConverter : ExpandableObjectConverter
    {

        /// <summary>
        /// CanConvertTo method of type converter.
        /// </summary>

        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // Claims conversion to RoadStartParameter itself; ConvertTo returns such a value as it
            // is, handles strings and passes other targets to the base converter.
            if (DestinationType == typeof(RoadStartParameter))
            {
                return true;
            }
            return base.CanConvertTo(Context, DestinationType);
        }
        /// <summary>
        /// ConvertTo method of type converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {

            if (DestinationType == typeof(string) && Value is RoadStartParameter)
            {
                // A null culture falls back to the current culture so the list separator can still
                // be looked up.
                if (Culture == null)
                {
                    Culture = CultureInfo.CurrentCulture;
                }
                String localizedListSep = Culture.TextInfo.ListSeparator + " ";
                // convert the RoadStartParameter object to the comma separated string
                RoadStartParameter roadStart = Value as RoadStartParameter;
                // The numbers and the separator follow the given culture, e.g. "1.5m, 2m, 0m, 90°, 0°"
                // under an English culture.
                return String.Format(Culture, "{0:0.##}", roadStart.X)+"m" + localizedListSep +
                 String.Format(Culture, "{0:0.##}", roadStart.Y) + "m" + localizedListSep +
                 String.Format(Culture, "{0:0.##}", roadStart.Z) + "m" + localizedListSep +
                 String.Format(Culture, "{0:0.##}", roadStart.Angle) + "°" + localizedListSep +
                 String.Format(Culture, "{0:0.##}", roadStart.Q) + "°";
            }
            if (DestinationType == typeof(RoadStartParameter) && Value is RoadStartParameter)
            {
                return Value;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
  
}
