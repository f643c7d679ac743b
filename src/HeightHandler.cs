using System;
using System.ComponentModel;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// HeightHandler holds height objects in a list and provides access to data/list operations.
    /// </summary>
    [Serializable]
    public class HeightHandler : ValueItemHandler<Height>
    {
        /// <summary>
        /// The name of the structure.
        /// </summary>
        protected override string NameOfStructure { get { return "height"; } }

        /// <summary>
        /// The name of the category.
        /// </summary>
        protected override string NameOfCategory { get { return Properties.Resources.HeightCategory; } }

        /// <summary>
        /// Holds the interpolation type for the height profile. It is written as "type" on export
        /// and set from "type" on import.
        /// </summary>
        private InterpolationTypes m_HeightInterpolation;

        /// <summary>
        /// Sets or returns the interpolation type on height.
        /// </summary>
        public InterpolationTypes HeightInterpolation
        {
            get { return m_HeightInterpolation; }
            set
            {
                // The change event is raised only on a real change, so assigning the same value
                // again stays silent.
                if (m_HeightInterpolation != value)
                {
                    m_HeightInterpolation = value;
                    EmitPropertyChangedEvent(this, new PropertyChangedEventArgs("HeightInterpolation"));
                }
            }
        }

        /// <summary>
        /// Constructs an instance of HeightHandler.
        /// </summary>
        public HeightHandler()
        {
            // New handlers start with the road default rather than the enum default.
            m_HeightInterpolation = DefaultValues.DefaultValue.Instance.Roads.HeightInterpolation;
        }

        /// <summary>
        /// Exports road height objects to the given structure instance.
        /// </summary>
        /// <returns>Data as structure instance.</returns>
        protected override CSMatIO.Types.MLStructure Export()
        {
            CSMatIO.Types.MLStructure retVal = base.Export();

            // A null result from the base export means there is nothing to write, and it is passed
            // through unchanged.
            if (retVal == null)
            {
                return null;
            }
            else
            {
                Height[] allHeights = GetAllItems();
                if (allHeights.Length > 0)
                {
                    // The height data
                    double[][] DSArray = new double[1][];
                    // The transition lengths are written as a 1xN row with one entry per height
                    // item. For example, three heights give a 1x3 "ds" row.
                    DSArray[0] = new double[allHeights.Length];
                    for (int i = 0; i < allHeights.Length; i++)
                    {
                        DSArray[0][i] = allHeights[i].TransitionLength;
                    }

                    retVal["ds", 0] = new CSMatIO.Types.MLDouble("ds", DSArray);

                    // The interpolation type
                    retVal["type", 0] = new CSMatIO.Types.MLDouble("type", new double[][] { new double[] { (int)HeightInterpolation } });
                    return retVal;
                }
                // With no height items, null is returned even though the base structure exists, so
                // nothing is exported.
                return null;
            }
        }

        /// <summary>
        /// Imports the road height object from the given structure instance.
        /// </summary>
        /// <param name="CurrentStructure">Structure to import from.</param>
        /// <returns>List of new (not added) height object. In contrast to the other elements,
        /// the list contains as many elements as there are in the mat file.</returns>
        protected override Height[] Import(CSMatIO.Types.MLStructure CurrentStructure)
        {
            Height[] retVal = base.Import(CurrentStructure);
            if (retVal == null || CurrentStructure == null)
            {
                return null;
            }

            double[] TransitionLength = null;
            int type = -1;
            // Retrieve the type and transition length data
            CSMatIO.Types.MLDouble typeArray = CurrentStructure["type"] as CSMatIO.Types.MLDouble;
            CSMatIO.Types.MLDouble DSArray = CurrentStructure["ds"] as CSMatIO.Types.MLDouble;

            if (typeArray != null)
            {
                double[][] typeOneDim = typeArray.GetArray();
                // Only a 1x1 "type" array is read. Any other shape leaves type at -1, and the
                // switch below then rejects it.
                if (typeOneDim.Length == 1 && typeOneDim[0].Length == 1)
                {
                    type = (int)typeOneDim[0][0];
                }
            }
            else
            {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingType);
                return null;
            }
            // A missing "ds" is only reported as an unusual format. The items keep their own
            // transition lengths unless the type needs them.
            if (DSArray == null)
            {
                Messages.MessageHandling.SubmitImportOfUnusualFormat(Properties.Resources.ImportValueItemsMissingTransitionLength);
            }
            else
            {
                double[][] ValueOneDim = DSArray.GetArray();
                // An empty "ds" row is ignored here, as if it were missing.
                if (ValueOneDim.Length == 1 && ValueOneDim[0].Length > 0)
                {
                    TransitionLength = ValueOneDim[0];
                }
            }
            // Type 1 (Smooth) cannot import without transition lengths.
            if (type == (int)InterpolationTypes.Smooth && TransitionLength == null)
            {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsMissingRequiredTransitionLength);
                return null;
            }

            // The transition lengths map to the imported items by index, so both counts must
            // match. For example, 4 start values with 3 "ds" entries fail.
            if (TransitionLength != null && retVal.Length != TransitionLength.Length)
            {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsDifferentStartValueTransitionLength);
                return null;
            }
            if (TransitionLength != null)
            {
                for (int i = 0; i < TransitionLength.Length; i++)
                {
                    retVal[i].TransitionLength = TransitionLength[i];
                }
            }

            // HeightInterpolation is set only after all the checks above pass. An unknown type
            // still returns null after any transition lengths have been written into the returned
            // items.
            switch (type)
            {
                case (int)InterpolationTypes.Linear:
                    HeightInterpolation = InterpolationTypes.Linear;
                    break;
                case (int)InterpolationTypes.Smooth:
                    HeightInterpolation = InterpolationTypes.Smooth;
                    break;
                case (int)InterpolationTypes.Cubic:
                    HeightInterpolation = InterpolationTypes.Cubic;
                    break;
                default:
                    Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportHeightUnkownType);
                    return null;
            }
            return retVal;

        }
    }
}
