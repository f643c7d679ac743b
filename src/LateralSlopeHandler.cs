namespace torneTec.ModelDesk.RoadGenerator.Data {

    using System;

    /// <summary>
    /// Handler to manage lateral slope items.
    /// </summary>
    [Serializable]
    public class LateralSlopeHandler : ValueItemHandler<LateralSlope> {
        /// <summary>
        /// Returns the MAT-File name to this lateral type.
        /// </summary>
        protected override string NameOfStructure {
            // This name must match the MAT struct name exactly for import, and it names the struct
            // on export.
            get { return "lateral_slope"; }
        }
        
        /// <summary>
        /// Returns the name of this category (Localized).
        /// </summary>
        protected override string NameOfCategory {
            get { return Properties.Resources.LateralSlopeCategory; }
        }


        /// <summary>
        /// Initializes a new instance of the LateralSlopeHandler class.
        /// </summary>
        public LateralSlopeHandler()
            : base() {
            // nothing to do here
        }
    }
}
