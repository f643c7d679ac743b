/*
 * Turns line marking settings into a one-line text summary for a property grid, while the base
 * converter keeps the value expandable. ConvertTo picks the fields to print from the line type,
 * formats lengths with the culture's number rules and list separator, and hands every other
 * conversion to the base class.
 */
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

        /// <summary>
        /// A string is only built for LineProperty values; a non-line value asked for as a string,
        /// and any other target, falls through to the base converter at the end.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string))
            {
                if (Value is LineProperty)
                {
                    // Without a culture the current one is used, so the separator and decimal
                    // marks follow the user's locale.
                    if (Culture == null)
                    {
                        Culture = CultureInfo.CurrentCulture;
                    }

                    string separator = Culture.TextInfo.ListSeparator + " ";
                    string unit = "m";

                    string description;

                    description = (Value as LineProperty).Type.ToString() + separator;

                    switch ((Value as LineProperty).Type)
                    {
                        case LineTypes.None:

                            // None prints only the type name, replacing the text built above so no
                            // separator trails it.
                            description = (Value as LineProperty).Type.ToString();

                            break;
                        case LineTypes.Dash:

                            // Each case casts to the subclass that holds the fields for its line
                            // type; widths and lengths use at most two decimals, so 3.456 becomes
                            // 3.46.
                            BrokenLineProperty dashLine = Value as BrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", dashLine.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", dashLine.Length) + unit + separator +
                                dashLine.LineDistanceRatio + separator +
                                dashLine.LineColor;

                            break;
                        case LineTypes.Solid:
                        // Solid and Race lines share one format: width and color only.
                        case LineTypes.Race:

                            SimpleLineProperty simpleLine = Value as SimpleLineProperty;
                            description += String.Format(Culture, "{0:0.##}", simpleLine.Width) + unit + separator +
                                simpleLine.LineColor;

                            break;

                        case LineTypes.DashSolid:

                            ComplexBrokenLineProperty dashSolidLine = Value as ComplexBrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", dashSolidLine.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", dashSolidLine.Length) + unit + separator +
                                dashSolidLine.LineDistanceRatio + separator +
                                dashSolidLine.LineColor;

                            break;

                        case LineTypes.SolidDash:

                            ComplexSolidLineProperty solidDashLine = Value as ComplexSolidLineProperty;
                            // The width and color come from the solid line, while the dash length
                            // and ratio come from its additional outer line.
                            BrokenLineProperty outerDashLine = solidDashLine.AdditionalOuterLine as BrokenLineProperty;

                            description += String.Format(Culture, "{0:0.##}", solidDashLine.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", outerDashLine.Length) + unit + separator +
                                outerDashLine.LineDistanceRatio + separator +
                                solidDashLine.LineColor;

                            break;

                        case LineTypes.DoubleSolid:

                            // A double solid line, like a single one, shows only width and color.
                            ComplexSolidLineProperty doubleSolidLine = Value as ComplexSolidLineProperty;
                            description += String.Format(Culture, "{0:0.##}", doubleSolidLine.Width) + unit + separator +
                                doubleSolidLine.LineColor;

                            break;

                        case LineTypes.DoubleDash:

                            ComplexBrokenLineProperty doubleDashLine = Value as ComplexBrokenLineProperty;
                            description += String.Format(Culture, "{0:0.##}", doubleDashLine.Width) + unit + separator +
                                String.Format(Culture, "{0:0.##}", doubleDashLine.Length) + unit + separator +
                                doubleDashLine.LineDistanceRatio + separator +
                                doubleDashLine.LineColor;

                            break;

                    }

                    return description;
                }
            }
            else if (DestinationType == typeof(LineProperty) && Value is LineProperty)
            {
                // A LineProperty requested as a LineProperty is returned as the same instance.
                return Value;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}
