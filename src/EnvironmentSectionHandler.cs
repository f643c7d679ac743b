/*
 * Changes the kind of one environment section by building a new section of the requested type,
 * copying the old section's parameters into it and swapping it in at the same key through the
 * inherited ReplaceItem.
 */
using System;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Manages lists of enviroment sections.
    /// </summary>
    [Serializable]
    public class EnvironmentSectionHandler :
        AppendableItemHandler<EnvironmentSection>
    {
        public EnvironmentSectionHandler()
            : base()
        {
        }

        public EnvironmentSection ChangeType(int Key, EnvironmentSectionTypes NewEnvironmentSectionType)
        {
            EnvironmentSection Old = GetItem(Key);
            
            // we have an end section not delettable.
            if ((Items.Count - 1 == Key) && ((LastItem.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection))
            {
                // A trailing end section keeps its type, and callers get the same null as for any
                // failed change.
                return null;
            }


            if (Old != null)
            {
                EnvironmentSection New;
                // Only Bridge yields an ESLinear; Batter and every other type yield an ESNone.
                switch (NewEnvironmentSectionType)
                {
                    case EnvironmentSectionTypes.Batter:
                        New = new ESNone();
                        break;
                    case EnvironmentSectionTypes.Bridge:
                        New = new ESLinear();
                        break;
                    default:
                        New = new ESNone();
                        break;
                }
                
                // copy all given parameters
                New.CopyFrom(Old);

                // Returns the replaced old section, or null when ReplaceItem refuses the swap.
                return ReplaceItem(Key, New);
            }
            else
                return Old;
        }
    }
}
