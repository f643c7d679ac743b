namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// Describes an area of a height map with its minimum height.
  /// </summary>
  public class HeightArea
  {
    private double m_End;
    private double m_Start;
    private double m_MinimumHeightValue;
    private double m_MinimumHeightS;

    /// <summary>
    /// End of HeighMap Area. Must be larger than start.
    /// </summary>
    public double End
    {
      // Start < End is not enforced; the setters accept any value.
      get { return m_End; }
      set { m_End = value; }
    }

    /// <summary>
    /// Start of HeighMap Area. Must be smaller than end.
    /// </summary>
    public double Start
    {
      get { return m_Start; }
      set { m_Start = value; }
    }

    /// <summary>
    /// Minimal value of heigh in start/End area.
    /// </summary>
    public double MinimumHeightValue
    {
      get { return m_MinimumHeightValue; }
      set { m_MinimumHeightValue = value; }
    }

    /// <summary>
    /// Position of the minimal height.
    /// </summary>
    public double MinimumHeightS
    {
      get { return m_MinimumHeightS; }
      set { m_MinimumHeightS = value; }
    }

  }
}
