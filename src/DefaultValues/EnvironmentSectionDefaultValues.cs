/*
 * Holds the default margin and height for environment sections, starting at 2 and 0.5;
 * ObjectsDefaultValues declares no members.
 */
using System;
using System.ComponentModel;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues {
   public class ObjectsDefaultValues {
   }

   public class EnvironmentSectionDefaultValues {      
      private double m_Margin;
      
      private double m_Height;

      /// <summary>
      /// Property to save the margin of the <c>EnvironmentSection</c>
      /// </summary>      
      public double Margin {
         get {
            return m_Margin;
         }
         set {
            // A margin within the minimal double value of the current one, or smaller than that
            // value, is dropped, so zero or negative margins are never stored.
            if (Math.Abs(Margin - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue && value >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) {
               m_Margin = value;               
            }            
         }
      }

      /// <summary>
      /// Property to save the height of the <c>EnvironmentSection</c>
      /// </summary>      
      public double Height {
         get {
            return m_Height;
         }
         set {
            // Unlike Margin, any different height is accepted, including zero and negative values.
            if (Height != value) {
               m_Height = value;               
            }      
         }
      }

      public EnvironmentSectionDefaultValues() {
         m_Height = 0.5;
         m_Margin = 2;         
      }
   }
}
