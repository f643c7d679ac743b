/*
 * Holds default values for road value items: a non-negative H, a transition length, an angle, a
 * maximum item count of at least 1, and a lower/upper bound pair kept both as angles in degrees
 * and as gradients in percent. Setting either form of a bound recomputes the other form, and a
 * bound is accepted only if it stays on its side of the opposite bound. Rejected values are
 * silently ignored.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data.DefaultValues
{
  using System;
  using torneTec.Visualization;

  public class ValueItemDefaults
  {
    private double m_H;
    private double m_TransitionLength;
    private double m_Angle;
    private double m_MinAngle;
    private double m_MaxAngle;
    private double m_MinGradient;
    private double m_MaxGradient;
    private double m_MaxNrOfValueItems;

    public double H
    {
      get
      {
        return m_H;
      }
      set
      {
        // Negative values are ignored, so H stays at or above 0.
        if (value != m_H & value >= 0)
        {
          m_H = value;
        }
      }
    }

    public double TransitionLength
    {
      get
      {
        return m_TransitionLength;
      }
      set
      {
        if (m_TransitionLength != value)
        {
          m_TransitionLength = value;
        }
      }
    }

    public double Angle
    {
      get
      {
        return m_Angle;
      }
      set
      {
        if (m_Angle != value)
        {
          m_Angle = value;
        }
      }
    }

    public double MinAngle
    {
      get
      {
        return m_MinAngle;
      }
      set
      {
        if (m_MinAngle != value && value < m_MaxAngle)
        {
          m_MinAngle = value;
          // The gradient in percent is 100 times the tangent of the angle, e.g. 45° gives 100,
          // which keeps the gradient pair in step with the angle pair.
          m_MinGradient = Math.Tan(value * CircleBasedSegment.DegreeToRad) * 100;
        }
      }
    }

    public double MaxAngle
    {
      get
      {
        return m_MaxAngle;
      }
      set
      {
        if (value != m_MaxAngle && value > m_MinAngle)
        {
          m_MaxAngle = value;
          m_MaxGradient = Math.Tan(value * CircleBasedSegment.DegreeToRad) * 100;
        }
      }
    }

    public double MinGradient
    {
      get
      {
        return m_MinGradient;
      }
      set
      {
        if (value != m_MinGradient && value < m_MaxGradient)
        {
          m_MinGradient = value;
          // This is the inverse of the angle setters: a gradient of 100 gives atan2(100, 100) =
          // 45°.
          m_MinAngle = Math.Atan2(value, 100) * (180 / Math.PI);
        }
      }
    }

    public double MaxGradient
    {
      get
      {
        return m_MaxGradient;
      }
      set
      {
        if (value != m_MaxGradient && m_MinGradient < value)
        {
          m_MaxGradient = value;
          m_MaxAngle = Math.Atan2(value, 100) * (180 / Math.PI);
        }
      }
    }

    public double MaxNrOfValueItems
    {
      get { return m_MaxNrOfValueItems; }
      set
      {
        // Values below 1 are ignored.
        if (value != m_MaxNrOfValueItems && value >= 1)
        {
          m_MaxNrOfValueItems = value;
        }
      }
    }
    public ValueItemDefaults()
    {
      this.m_H = 0;
      this.m_TransitionLength = 0;
      this.m_Angle = 0;
      // The bounds are set through the properties so the gradients are filled in too (about -100
      // and 100). -45 passes because MaxAngle is still 0, and 45 then passes because it exceeds
      // -45.
      this.MinAngle = -45;
      this.MaxAngle = 45;
      this.MaxNrOfValueItems = 10000;
    }
  }
}
