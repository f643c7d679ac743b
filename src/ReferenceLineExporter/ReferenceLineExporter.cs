/*
 * Builds a data-contract export of a road: one SegmentExporter per road segment and one
 * RoadWidthExporter per lane section, in the order the road lists them. Each width exporter also
 * receives the road's line interpretation.
 */
namespace torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [Serializable]
  [DataContract(Name="ReferenceLineExporter")]
  public class ReferenceLineExporter
  {
    [DataMember(Name="ReferenceLine")]
    List<SegmentExporter> SegmentList;
    [DataMember(Name = "RoadWidthList")]
    List<RoadWidthExporter> WidthList;

    public ReferenceLineExporter(Road RoadObj)
    {
      if (RoadObj != null)
      {
        SegmentList = new List<SegmentExporter>();
        foreach (Segment segment in RoadObj.Segments)
        {
          SegmentList.Add(new SegmentExporter(segment));
        }

        WidthList = new List<RoadWidthExporter>();
        foreach (LaneSection section in RoadObj.LaneSections )
        {
          WidthList.Add(new RoadWidthExporter(section, RoadObj.LineInterpretation));
        }
      }
      else
      {
        // A null road yields two empty lists instead of null ones, so serialization still writes
        // both members.
        SegmentList = new List<SegmentExporter>();
        WidthList = new List<RoadWidthExporter>();
      }
    }

  }
}
