using System;

namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
    /// <summary>
    /// The general settings of the RoadGenerator.
    /// </summary>
    public class GeneralSettings
    {
        #region Public Constants
        /// <summary>
        /// The min maximal number of digits.
        /// </summary>
        public const int MinMaxNrOfDigits = 1;

        /// <summary>
        /// The max maximal number of digits.
        /// </summary>
        public const int MaxMaxNrOfDigits = 14;

        /// <summary>
        /// The min angle in °.
        /// </summary>
        public const double MinAngleValue = -360000.0;

        /// <summary>
        /// The max angle in °.
        /// </summary>
        public const double MaxAngleValue = 360000.0;

        /// <summary>
        /// The min friction value.
        /// </summary>
        public const double MinFrictionValue = 0;

        /// <summary>
        /// The max friction value.
        /// </summary>
        public const double MaxFrictionValue = 1;

        /// <summary>
        /// The min lenght value in m.
        /// </summary>
        public const double MinLengthValue = -1e6;

        /// <summary>
        /// The max length value in m.
        /// </summary>
        public const double MaxLengthValue = 1e+6;

        /// <summary>
        /// The min radius value in 1/m.
        /// </summary>
        public const double MinRadiusValue = -1e+6;

        /// <summary>
        /// The max radius value in 1/m.
        /// </summary>
        public const double MaxRadiusValue = 1e6;

        /// <summary>
        /// The file extention for RoadGenerator data files.
        /// </summary>
        public const string FileExtentionRoad = ".rd";

        /// <summary>
        /// The file extention for RoadGenerator road network files.
        /// </summary>
        public const string FileExtentionRoadNetwork = ".rdn";

        /// <summary>
        /// The file extention for mat-files.
        /// </summary>
        public const string FileExtentionMatfile = ".mat";

        /// <summary>
        /// The file extention for reference line files.
        /// </summary>
        public const string FileExtentionReferenceLine = ".ref";

        /// <summary>
        /// The char for the unit meter.
        /// </summary>
        public const string LengthUnit = "m";

        /// <summary>
        /// The char for the unit degree.
        /// </summary>
        public const string AngleUnit = "°";

        /// <summary>
        /// The char for the unit percentage.
        /// </summary>
        public const string GradientUnit = "%";

        /// <summary>
        /// The format for a floating point number.
        /// </summary>
        public const string MaxNrOfDigitsFormat = "{0:0.##}";

        /// <summary>
        /// Subprofile name in ControlDesk.
        /// </summary>
        public const string UCDSubProfileRG = "RoadGenerator";

        /// <summary>
        /// The rules section in ControlDesk.
        /// </summary>
        public const string UCDRulesSection = "Rules";

        /// <summary>
        /// The lane section in ControlDesk.
        /// </summary>
        public const string UCDRulesLaneSection = "LaneSection";

        /// <summary>
        /// The envrionment section in ControlDesk.
        /// </summary>
        public const string UCDRulesEnvrionmentSection = "ScenerySection";

        /// <summary>
        /// The maps in ControlDesk.
        /// </summary>
        public const string UCDRulesMaps = "Surface";

        /// <summary>
        /// The height in ControlDesk.
        /// </summary>
        public const string UCDRulesHeight = "Height";

        /// <summary>
        /// The lateral slope in ControlDesk.
        /// </summary>
        public const string UCDRulesLateralSlope = "LateralSlope";

        /// <summary>
        /// The download section in ControlDesk.
        /// </summary>
        public const string UCDDownloadSection = "Download";

        /// <summary>
        /// The Simulink element in ControlDesk.
        /// </summary>
        public const string UCDDownloadSimulink = "Simulink";

        /// <summary>
        /// The Sync element in ControlDesk.
        /// </summary>
        public const string UCDDownloadSync = "Synchronize";

        /// <summary>
        /// The options section in ControlDesk.
        /// </summary>
        public const string UCDOptionsSection = "Options";

        /// <summary>
        /// The generateReferenceLine element in ControlDesk.
        /// </summary>
        public const string UCDOptionsGenerateReferenceLine = "GenerateReferenceLine";
        #endregion

        /// <summary>
        /// The text seperator.
        /// </summary>
        internal const string TextSeparator = ": ";

        /// <summary>
        /// The field seperator.
        /// </summary>
        internal const string FieldSeparator = "   |   ";

        #region Private Members
        /// <summary>
        /// The maximal number of digits after the floating point.
        /// </summary>
        private int m_MaxNrOfDigits;

        /// <summary>
        /// The minimal double value. Equals 10^-<see cref="MaxNrOfDigits"/>.
        /// </summary>
        private double m_MinimalDoubleValue;
        #endregion
        #region Properties
        /// <summary>
        /// The maximal number of digits after the floating point. If an ASCII file is written
        /// this is the maximal number of digits used to write the floating point values of
        /// the data description. Must be between <see cref="MinMaxNrOfDigits"/> and <see cref="MaxMaxNrOfDigits"/>.
        /// </summary>
        public int MaxNrOfDigits
        {
            get { return m_MaxNrOfDigits; }
            set
            {
                // Values outside 1..14 or equal to the current value are ignored. The minimal
                // value is recomputed only on an accepted change.
                if (value != m_MaxNrOfDigits && value >= MinMaxNrOfDigits &&
                    value <= MaxMaxNrOfDigits)
                {
                    m_MaxNrOfDigits = value;
                    // For example, 8 digits give 1e-8 and 14 digits give 1e-14.
                    m_MinimalDoubleValue = Math.Pow(10, -value);
                }
            }
        }

        /// <summary>
        /// Gets the minimal double value. Equals 10^-<see cref="MaxNrOfDigits"/>
        /// </summary>
        public double MinimalDoubleValue
        {
            // This minimum is the lower bound that the default-value setters check against.
            get { return m_MinimalDoubleValue; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor. Initializes all values.
        /// </summary>
        public GeneralSettings()
        {
            // call the property since is does checking
            MaxNrOfDigits = 8;
        }
        #endregion
    }
}
