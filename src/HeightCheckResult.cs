/*
 * Collects the areas where a checked road drops below zero height, together with a step size that
 * defaults to 1.0. Areas can only be added from inside the assembly, and every query derives its
 * answer from that one list.
 */
using System.Collections.Generic;
using System.Windows;


namespace torneTec.ModelDesk.RoadGenerator.Data
{
    public class HeightCheckResult
    {
        public double StepSize
        {
            get { return m_StepSize; }
            set { m_StepSize = value; }
        }
        private double m_StepSize = 1.0;

        public bool RoadIsBelowZero
        {
            get { return m_NegativeHeightAreas.Count > 0; }
        }

        public HeightArea MinimumHeightArea
        {
            get
            {
                // Linear scan that keeps the area with the lowest MinimumHeightValue; the strict
                // comparison means a tie keeps the earlier area, and an empty list yields null.
                HeightArea minimum = null;
                foreach (var area in m_NegativeHeightAreas)
                {
                    if (minimum == null)
                    {
                        minimum = area;
                    }
                    else
                    {
                        if (area.MinimumHeightValue < minimum.MinimumHeightValue)
                        {
                            minimum = area;
                        }
                    }
                }

                return minimum;
            }
        }

        public HeightArea[] NegativeHeightAreas
        {
            get
            {
                // Returns a copy, so callers cannot change the stored list.
                return m_NegativeHeightAreas.ToArray();
            }
        }

        private List<HeightArea> m_NegativeHeightAreas = new List<HeightArea>();
        

        internal void AddNegativeHeightArea(HeightArea newHeightArea)
        {
            m_NegativeHeightAreas.Add(newHeightArea);
        }
    }

}
