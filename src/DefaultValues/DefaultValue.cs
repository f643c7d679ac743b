using System;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues {
   /// <summary>
   /// Class <c>DefaultValue</c> holds the default values of the road generator
   /// </summary>
   public class DefaultValue {
      private static DefaultValue m_Instance;
      private GeneralSettings m_GeneralSettings;
      private RoadDefaultValues m_Roads;

      /// <summary>
      /// Returns the single instance of the <c>DefaultValue</c>
      /// </summary>
      public static DefaultValue Instance {
         // Created lazily with no locking, so the first call from several threads may create more
         // than one instance.
         get {
            if (m_Instance == null) {
               m_Instance = new DefaultValue();
            }
            return m_Instance;
         }
      }

      /// <summary>
      /// Returns the general settings
      /// </summary>
      public GeneralSettings GeneralSettings {
         get {
            return m_GeneralSettings;
         }
      }

      /// <summary>
      /// Returns the default values of the roads
      /// </summary>
      public RoadDefaultValues Roads {
         get {
            return m_Roads;
         }
      }

      /// <summary>
      /// Rounds a value to the maximal number of digits
      /// </summary>
      /// <param name="ToRound">value to round</param>
      /// <returns>the rounded value</returns>
      public static double Round(double ToRound) {
         // Midpoint values round up in magnitude: with 2 digits, 1.005 becomes 1.01 where the
         // default banker's rounding would go to even.
         return Math.Round(ToRound, Instance.GeneralSettings.MaxNrOfDigits, MidpointRounding.AwayFromZero);
      }

      /// <summary>
      /// Limits a value to the given range
      /// </summary>
      /// <param name="Value">value to check</param>
      /// <param name="MinVale">lower limit</param>
      /// <param name="MaxVaule">upper limit</param>
      /// <returns>the value within the range</returns>
      public static V RangeCheck<V>(V Value, V MinVale, V MaxVaule) where V : IComparable {
         // Bounds given in reverse order are swapped, so RangeCheck(5, 10, 0) still uses 0 to 10.
         if (MinVale.CompareTo(MaxVaule) > 0) {
            V Temp = MaxVaule;
            MaxVaule = MinVale;
            MinVale = Temp;
         }
         // A value equal to a bound returns the bound object itself.
         if (Value.CompareTo(MaxVaule) >= 0) {
            return MaxVaule;
         }
         if (Value.CompareTo(MinVale) <= 0) {
            return MinVale;
         }
         return Value;
      }

      private DefaultValue() {
         m_GeneralSettings = new GeneralSettings();
         m_Roads = new RoadDefaultValues();
      }
   }
}
