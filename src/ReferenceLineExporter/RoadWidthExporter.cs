/*
 * Serializable data-contract record of one lane section's widths for reference-line export, with
 * private fields written under the names S, LeftWidth, RightWidth and TransitionLength.
 */
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter
{
  [System.Serializable]
  [DataContract(Name = "RoadWidth")]
  public class RoadWidthExporter
  {
    [DataMember(Name = "S")]
    private double ReferenceLineS;
    [DataMember(Name = "LeftWidth")]
    private double LeftWidth;
    [DataMember(Name = "RightWidth")]
    private double RightWidth;
    [DataMember(Name = "TransitionLength")]
    private double TransitionLength;

    /// <summary>
    /// Each side's width runs out to the outermost lane index and adds the border width once. A
    /// null section yields S = 0, one default lane width plus the default border on each side, and
    /// the default transition length.
    /// </summary>
    public RoadWidthExporter(LaneSection LaneSectionObj, LineInterpretationTypes LIT)
    {
      if (LaneSectionObj != null)
      {
        this.ReferenceLineS = LaneSectionObj.S;
        this.LeftWidth = LaneSectionObj.LeftWidth(LaneSectionObj.Lanes.MaxLeftIndex, LIT) + LaneSectionObj.BorderWidth;
        this.RightWidth = LaneSectionObj.RightWidth(LaneSectionObj.Lanes.MaxRightIndex, LIT) + LaneSectionObj.BorderWidth;
        this.TransitionLength = LaneSectionObj.TransitionLength;
      }
      else
      {
        this.ReferenceLineS = 0.0;
        this.LeftWidth = torneTec.ModelDesk.RoadGenerator.Data.DefaultValues.DefaultValue.Instance.Roads.LaneSections.Lanes.Width + torneTec.ModelDesk.RoadGenerator.Data.DefaultValues.DefaultValue.Instance.Roads.LaneSections.BorderWidth;
        this.RightWidth = torneTec.ModelDesk.RoadGenerator.Data.DefaultValues.DefaultValue.Instance.Roads.LaneSections.Lanes.Width + torneTec.ModelDesk.RoadGenerator.Data.DefaultValues.DefaultValue.Instance.Roads.LaneSections.BorderWidth;
        this.TransitionLength = torneTec.ModelDesk.RoadGenerator.Data.DefaultValues.DefaultValue.Instance.Roads.LaneSections.TransitionLength;
      }
    }
  }
}
