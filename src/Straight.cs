using System;
using torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.RoadGenerator.Messages;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
  /// <summary>
  /// The class Straight specializes the Segment.
  /// It handles the attributes and the serialization for a straight segment.
  /// </summary>  
  [global::System.Serializable]
  [DataContract(Name="Straight")]
  public class Straight : Segment
  {
		public override SegmentTypes Type
		{
			get { return SegmentTypes.Straight; }
		} // Type

    #region Member Functions

    /// <summary>
    /// Create an instance of a straight segment
    /// </summary>    
    public Straight() : base()
    {
    }

    /// <summary>
    /// convert the serializable dataclass to an atainline mtlb compatible array of doubles
    /// </summary>
    /// <returns>An array of doubles which can be written into a MAT-File.</returns>
    public override double[] WriteMAT()
    {
      // Without a first coordinate no heading exists, so an empty array is returned instead of a
      // record.
      if ((this.AbsoluteXYCoordinates == null) || (this.AbsoluteXYCoordinates.Length < 1) || (this.AbsoluteXYCoordinates[0] == null))
      {
        return new double[] { }; 
      }

      // The tangent is stored in degrees; it is converted to radians and passed through
      // RangeRadien before being written.
      double Heading = CircleBasedSegment.RangeRadien(CircleBasedSegment.Degree2Radian(this.AbsoluteXYCoordinates[0].Tangent));      
      // Record layout: marker 11112, length, start X, start Y, S, heading in radians.
      return new double[] {
          11112,
          this.Length,
          this.AbsoluteXYCoordinates[0].X,
          this.AbsoluteXYCoordinates[0].Y, 
          this.S,
          Heading};    
    }

    /// <summary>
    /// Calculates the optimal discretization steps.
    /// </summary>
    /// <returns>Returns 2 discretization steps.</returns>
    /// <remarks>This is because a straight has always the same curvature and thus
    /// discretization steps calculation and optimizing is not necessary.</remarks>
    public override int CalculateOptimalDiscretizationSteps()
    {
      // Two steps are enough because a straight line is fully described by its end points.
      return 2;
    }

    /// <summary>
    /// Callback after recalculation of AbsoluteCoordinates
    /// </summary>
    /// <remarks>For straights there is nothing we have to do, but it's a must to implement
    /// that method</remarks>    
    internal override void AbsoluteCoordinatesReCalculated()
    {      
    }

    /// <summary>
    /// Calculate the relative coordinates of the segment
    /// </summary>    
    /// <remarks>Calculate the relative coordinates of the straight. Since the straight is
    /// only calculated as a one piece entity, we can increase the speed of the relative calculation
    /// by skipping unnecessary function calls</remarks>
    protected override void CalculateRelativeXYCoordinates()
    {      
      // The loop runs from 0 to DiscretizationSteps inclusive, so RelativeXYCoordinates must hold
      // DiscretizationSteps + 1 points. For example, a length of 10 with 2 steps gives X values of
      // 0, 5 and 10.
      double StepWidth = Length / DiscretizationSteps;      
      double LocalTempX = 0;

      for (int Index = 0; Index <= DiscretizationSteps; Index++)
      {
        RelativeXYCoordinates[Index].X = LocalTempX;
        RelativeXYCoordinates[Index].Y = 0;
        RelativeXYCoordinates[Index].Tangent = 0;
        LocalTempX += StepWidth;
      }
    }
    #endregion
  }
}
