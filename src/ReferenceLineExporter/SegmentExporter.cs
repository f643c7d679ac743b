/*
 * Copies a segment's S, length, concrete type name and absolute XY points into data-contract
 * fields for export. A null segment gives default values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter
{
  [Serializable]
  [DataContract(Name="Segment")]
  public class SegmentExporter
  {
    [DataMember(Name="S")]
    private double ReferenceLineS;

    [DataMember(Name="Length")]
    private double Length;

    [DataMember(Name="AbsoluteXYCoordinates")]
    private List<Point> Coordinates;

    [DataMember(Name = "Type")]
    private string SegmentType;

    public SegmentExporter(Segment SegmentObj)
    {
      if (SegmentObj != null)
      {
        this.ReferenceLineS = SegmentObj.S;
        this.Length = SegmentObj.Length;
        // GetType().Name records the subclass name, such as "Straight", and not "Segment".
        this.SegmentType = SegmentObj.GetType().Name;
        this.Coordinates = new List<Point>(SegmentObj.AbsoluteXYCoordinates);
      }
      else
      {
        // With no segment, the type falls back to the base name and the coordinate list is empty
        // rather than null.
        this.ReferenceLineS = 0;
        this.Length = DefaultValues.DefaultValue.Instance.Roads.Segments.Length;
        this.SegmentType = typeof(Segment).Name;
        this.Coordinates = new List<Point>();
      }
    }
  }
}
