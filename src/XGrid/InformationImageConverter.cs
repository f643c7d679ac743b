using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid {
   /// <summary>
   /// Class <c>InformationImageConverter</c> converts an <c>InformationImage</c> for the property grid
   /// </summary>
   public class InformationImageConverter : TypeConverter {
      public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType) {
         // Also claims conversion to InformationImage, which ConvertTo returns as it is.
         if (DestinationType == typeof(InformationImage)) {
            return true;
         }
         return base.CanConvertTo(Context, DestinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType) {
         if (DestinationType == typeof(string) && Value is InformationImage) {
            // Every image shows the same localized text in the grid instead of its own contents.
            return Properties.Resources.InformationImageDropDownText;
         }
         if (DestinationType == typeof(InformationImage) && Value is InformationImage) {
            return Value;
         }
         return base.ConvertTo(Context, Culture, Value, DestinationType);
      }
   }
}
