using System;
using System.ComponentModel;
using System.Globalization;

using torneTec.ModelDesk.RoadGenerator.Data;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{
    public class LinePropertyConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // This reports that LineProperty can be a target; ConvertTo returns such a value as it is,
            // handles string as a target and passes everything else to the base.
            if (DestinationType == typeof(LineProperty))
            {
                return true;
            }
            else
            {
                return base.CanConvertTo(Context, DestinationType);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string))
            {
                if (Value is LineProperty)
                {
                    if (Culture == null)
                    {
                        Culture = CultureInfo.CurrentCulture;
                    }

                    // Uses the culture's list separator, so the parts are separated by "; " in
                    // some locales and ", " in others.
                    string separator = Culture.TextInfo.ListSeparator + " ";
                    string unit = "m";

                    string description;

                    // Every description starts with the type name. None replaces this with the
                    // bare type name, with no trailing separator.
                    description = (Value as LineProperty).Type.ToString() + separator;

                    // The casts depend on each line type having its matching property class. A
                    // mismatch leaves the variable null and throws when it is used.
                    switch ((Value as LineProperty).Type)
                    {
                        case LineTypes.None:

                            description = (Value as LineProperty).Type.ToString();

                            break;
                        case LineTypes.Dash:

                            BrokenLineProperty MP4 = Value as BrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", MP4.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", MP4.Length) + unit + separator +
                                MP4.LineDistanceRatio + separator +
                                MP4.LineColor;

                            break;
                        case LineTypes.Solid:
                        case LineTypes.Race:

                            SimpleLineProperty MP1 = Value as SimpleLineProperty;
                            description += String.Format(Culture, "{0:0.##}", MP1.Width) + unit + separator +
                                MP1.LineColor;

                            break;

                        case LineTypes.DashSolid:

                            ComplexBrokenLineProperty MP7 = Value as ComplexBrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", MP7.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", MP7.Length) + unit + separator +
                                MP7.LineDistanceRatio + separator +
                                MP7.LineColor;

                            break;

                        case LineTypes.SolidDash:

                            ComplexSolidLineProperty MP5 = Value as ComplexSolidLineProperty;
                            // For SolidDash, the dash length and ratio come from the additional
                            // outer broken line. The width and color come from the solid line.
                            BrokenLineProperty innerProperty3 = MP5.AdditionalOuterLine as BrokenLineProperty;

                            description += String.Format(Culture, "{0:0.##}", MP5.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", innerProperty3.Length) + unit + separator +
                                innerProperty3.LineDistanceRatio + separator +
                                MP5.LineColor;

                            break;

                        case LineTypes.DoubleSolid:

                            ComplexSolidLineProperty MP6 = Value as ComplexSolidLineProperty;
                            description += String.Format(Culture, "{0:0.##}", MP6.Width) + unit + separator +
                                MP6.LineColor;

                            break;

                        case LineTypes.DoubleDash:

                            ComplexBrokenLineProperty MP8 = Value as ComplexBrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", MP8.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", MP8.Length) + unit + separator +
                                MP8.LineDistanceRatio + separator +
                                MP8.LineColor;

                            break;

                    }

                    return description;
                }
            }
            else if (DestinationType == typeof(LineProperty) && Value is LineProperty)
            {
                return Value;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}
