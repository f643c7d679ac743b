/*
 * Lets a Point appear as an expandable entry in a property grid and formats it as text, with up to
 * two decimals and a metre suffix per coordinate, separated by the culture's list separator.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class PointConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            if (DestinationType == typeof(Point))
                return true;
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is Point)
            {
                //use current culture if not set
                if (Culture == null)
                {
                    // Without a culture, the separator and decimal symbol come from the current
                    // thread's culture.
                    Culture = CultureInfo.CurrentCulture;
                }

                string separator = Culture.TextInfo.ListSeparator + " ";


                Point p = (Point)Value;

                // Example: X 3.456 and Y 2 under a culture whose list separator is a comma give
                // "3.46m, 2m", since the format rounds to two places and drops trailing zeros.
                return string.Format(Culture, "{0:0.##}",p.X) + "m" + separator + string.Format(Culture, "{0:0.##}",p.Y) + "m";
            }
            else if (DestinationType == typeof(Point) && Value is Point)
                return Value;
            else
                return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
}
