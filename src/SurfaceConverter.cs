namespace torneTec.ModelDesk.RoadGenerator.Data
{
  using System;
  using System.ComponentModel;

  public class SurfaceConverter : ExpandableObjectConverter 
  {
    public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
    {
      // The converter claims conversion to Surface; ConvertTo returns a Surface as it is, handles
      // strings and passes every other target type to the base class.
      if (DestinationType == typeof(Surface))
      {
        return true;
      }
      return base.CanConvertTo(Context, DestinationType);
    }


    public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, Type DestinationType)
    {
      if (DestinationType == typeof(string) && Value is Surface)
      {
        if (Culture == null)
        {
          Culture = System.Globalization.CultureInfo.CurrentCulture;
        }
        // The culture's list separator is used, e.g. "0.8; " or "0.8, ", so the text follows the
        // user's regional settings.
        var separator = Culture.TextInfo.ListSeparator + " ";

        var surface = Value as Surface;
        // Friction shows at most two decimals, e.g. 0.8 becomes "0.8" and 0.125 becomes "0.13".
        return string.Format(Culture, "{0:0.##}", surface.Friction) + separator + surface.TireParameter;
      }
      if (DestinationType == typeof(Surface) && Value is Surface)
      {
        return Value;
      }
      return base.ConvertTo(Context, Culture, Value, DestinationType);
    }
  }
}
