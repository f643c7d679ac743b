/*
 * Models a clothoid segment whose curvature changes linearly from StartCurvature to EndCurvature
 * over its length, and samples its relative points with Fresnel integrals. IsInfinite forces the
 * end curvature to zero and parks the old value in PreviousEndCurvature so it can be restored when
 * the flag is cleared. Changes to the start curvature or to IsInfinite recompute the points. A
 * start curvature exactly equal to 1/Radius hands both point calculation and WriteMAT to the base
 * circle logic; otherwise WriteMAT writes a clothoid record built from the first absolute point.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data {
   /// <summary>
   /// Class <c>Clothoid</c> describes a clothoid segment
   /// </summary>
   [Serializable]
   [DataContract(Name = "Clothoid")]
   public class Clothoid : CircleBasedSegment {
      #region events
      /// <summary>
      /// Raised in addition to the normal property-changed event when IsInfinite flips;
      /// NonSerialized keeps subscribers out of binary serialization.
      /// </summary>
      [field: NonSerialized]
      public event PropertyChangedEventHandler IsInfiniteRadiusChangedEvent;
      #endregion

      private bool m_IsInfinite;

      /// <summary>
      /// Holds the end curvature saved when IsInfinite was set; it is serialized so that curvature
      /// can still be restored after loading.
      /// </summary>
      [DataMember(Name = "PreviousEndCurvature")]
      private double PreviousEndCurvature;

      /// <summary>
      /// Returns a <c>SegmentTypes.Clothoid</c>
      /// </summary>      
      public override SegmentTypes Type {
         get {
            return SegmentTypes.Clothoid;
         }
      }

      /// <summary>
      /// Property to save if the radius of the clothoid or not
      /// </summary>      
      [SortOrder(40)]
      [HelpID(528482396)]
      [DataMember(Name = "IsInfinite")]
      [LocalizedCategory("SegmentCategory")]
      [LocalizedDisplayName("SegmentIsInfinite")]
      [LocalizedDescription("SegmentIsInfiniteDescription")]
      public bool IsInfinite {
         get {
            return m_IsInfinite;
         }
         set {
            // Without this guard, setting true twice would overwrite PreviousEndCurvature with the
            // already zeroed end curvature.
            if (m_IsInfinite != value) {
               m_IsInfinite = value;
               if (value) {
                  // e.g. an end curvature of 0.02 is saved and EndCurvature becomes 0; clearing
                  // the flag later puts 0.02 back.
                  PreviousEndCurvature = EndCurvature;
                  EndCurvature = 0d;
               } else {
                  EndCurvature = PreviousEndCurvature;
               }
               CalculateRelativeXYCoordinates();
               if (IsInfiniteRadiusChangedEvent != null) {
                  IsInfiniteRadiusChangedEvent(this, new PropertyChangedEventArgs("IsInfinite"));
               }
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("IsInfinite"));
               // Radius is announced too because its getter returns positive infinity while
               // IsInfinite is set.
               EmitPropertyChangedEvent(new PropertyChangedEventArgs("Radius"));
            }
         }
      }

      /// <summary>
      /// Property to save curvature of the start of the <c>Clothoid</c> as <c>double</c>      
      /// </summary>
      public override double StartCurvature {
         get {
            return base.StartCurvature;
         }
         internal set {
            // A straight segment only reoptimizes when its step count is not the optimal 2; a zero
            // start with a non-zero end always reoptimizes and recomputes; any other value is
            // stored only if it differs by at least the minimal double value, else nothing
            // happens.
            if (StartCurvature == 0d && EndCurvature == 0d && value == 0d && DiscretizationSteps != CalculateOptimalDiscretizationSteps()) {
               OptimizeDiscretizationSteps();
               CalculateRelativeXYCoordinates();
            } else if (StartCurvature == 0d && value == 0d && EndCurvature != 0d) {
               OptimizeDiscretizationSteps();
               CalculateRelativeXYCoordinates();
            } else if (Math.Abs(base.StartCurvature - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue) {
               base.StartCurvature = value;
               OptimizeDiscretizationSteps();
               CalculateRelativeXYCoordinates();
            
            }
         }
      }

      /// <summary>
      /// Property to save radius of the <c>Clothoid</c> as <c>double</c>      
      /// </summary>      
      [DependencyInvokeBinding("IsInfinite", false)]
      [LocalizedDescription("SegmentRadiusClothoidDescription")]
      [LocalizedCategory("SegmentCategory")]
      [LocalizedDisplayName("SegmentRadius")]
      [HelpID(528482397)]
      public override double Radius {
         get {
            if (IsInfinite) {
               return double.PositiveInfinity;
            } else {
               return base.Radius;
            }
         }
         set {
            // Values at or above MaxRadius, and any value while IsInfinite is set, are dropped
            // silently.
            if (value < MaxRadius && !IsInfinite) {
               base.Radius = value;
            }
         }
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public Clothoid() : base() {
         // The field starts false, so only a default of true changes anything: it zeroes
         // EndCurvature and computes points during construction.
         IsInfinite = DefaultValue.Instance.Roads.Segments.IsInfinite;
      }
      
      /// <summary>
      /// Writes this <c>Clothoid</c> to a <c>double[]</c> for the transfer to the backend
      /// </summary>
      /// <returns><c>double[]</c> with all attributes</returns>      
      public override double[] WriteMAT() {
         // An empty record is returned until absolute points exist, because the record needs the
         // first point.
         if (AbsoluteXYCoordinates == null || AbsoluteXYCoordinates.Length < 1 || AbsoluteXYCoordinates[0] == null) {
            return new double[] { };
         }
         // An exact floating-point test; with IsInfinite set, Radius is infinite and 1/Radius is
         // 0.
         if (StartCurvature == 1.0 / Radius) {
            return base.WriteMAT();
         } else {
            double Angle = RangeRadien(Degree2Radian(AbsoluteXYCoordinates[0].Tangent));
            return new double[] { 11114, Length, AbsoluteXYCoordinates[0].X, AbsoluteXYCoordinates[0].Y, S, Angle, StartCurvature, EndCurvature };
         }
      }

      /// <summary>
      /// Copies another <c>Clothoid</c>
      /// </summary>
      /// <param name="Item">Other Clothoid</param>      
      public override void CopyFrom(Element Item) {
         if (Item is Clothoid) {
            // The flag goes through its setter, which can change EndCurvature and recompute points
            // before base.CopyFrom runs.
            IsInfinite = (Item as Clothoid).IsInfinite;
            // Copied after the flag so the setter's save of this object's end curvature does not
            // replace the copied value.
            PreviousEndCurvature = (Item as Clothoid).PreviousEndCurvature;
         }            
         base.CopyFrom(Item);
      }

      /// <summary>
      /// Calculates the optimal number of discretization steps for this <c>Clothoid</c>
      /// </summary>
      /// <returns>the optimal number of discretization steps for this <c>Clothoid</c></returns>
      public override int CalculateOptimalDiscretizationSteps() {
         // Zero curvature at both ends is a straight line, so two steps suffice.
         if (StartCurvature == 0.0 && EndCurvature == 0.0) {
            return 2;
         } else {
            return base.CalculateOptimalDiscretizationSteps();
         }
      }

      /// <summary>
      /// Calculates the relative x and y coordinates
      /// </summary>
      protected override void CalculateRelativeXYCoordinates() {
         if (StartCurvature == 1.0 / Radius) {
            base.CalculateRelativeXYCoordinates();
         } else {
            double StepLength = Length / DiscretizationSteps;
            double Theta = 0;
            double X;
            double Y = 0.0;
            // The curvature rate per unit length; e.g. start 0 and end 0.02 over a length of 100
            // give A = 0.0002.
            double A = (EndCurvature - StartCurvature) / Length;
            double sqrtA = Math.Sqrt(Math.Abs(A) / Math.PI);
            double sqrtpiover2A = Math.Sqrt(Math.PI / Math.Abs(A));
            // beta0 is the arc length from the standard clothoid's zero-curvature origin to this
            // segment's start, and sqrtA scales arc length to the Fresnel argument.
            double beta0 = (StartCurvature / A);
            // beta is the standard clothoid's tangent angle at beta0; the rotation by −beta below
            // makes the segment start with tangent zero.
            double beta = 0.5 * A * beta0 * beta0;
            double cosbeta = Math.Cos(beta);
            double sinbeta = Math.Sin(beta);
            double x0;
            double yCos0;
            // The start values are subtracted from every sample so the first point lands on the
            // origin.
            Fresnel.FresnelIntegral(beta0 * sqrtA, out x0, out yCos0);
            double x;
            double yCos;
            // Fills indices 0 through DiscretizationSteps; Theta is the arc length from the
            // segment start.
            for (int i = 0; i <= DiscretizationSteps; i++) {
               Fresnel.FresnelIntegral((beta0 + Theta) * sqrtA, out x, out yCos);
               X = x - x0;
               Y = (yCos - yCos0);                  
               Y = Y * sqrtpiover2A;
               X = X * sqrtpiover2A;
               // Mirrors the curve for a negative rate, since the scaling used the absolute value
               // of A.
               if (A < 0) {
                  Y = -Y;
               }
               RelativeXYCoordinates[i].X = cosbeta * X + sinbeta * Y;
               RelativeXYCoordinates[i].Y = -sinbeta * X + cosbeta * Y;
               // The tangent is the integral of curvature, k0·θ + A·θ²/2, in degrees; e.g. k0 = 0,
               // A = 0.0002 and θ = 100 give 1 rad, about 57.3°.
               RelativeXYCoordinates[i].Tangent = RangeDegree((StartCurvature * Theta + 0.5 * A * Theta * Theta) * 180.0 / Math.PI % 360.0);
               Theta += StepLength;
            }
            // The last tangent is taken at the length floored to 0.01 minus 0.01; e.g. a length of
            // 100.004 gives (10000 − 1) × 0.01 = 99.99.
            double T = (Math.Floor(Length / 0.01) - 1) * 0.01;
            RelativeXYCoordinates[DiscretizationSteps].Tangent = RangeDegree((StartCurvature * T + 0.5 * A * T * T) * 180.0 / Math.PI % 360.0);
         }
         
      }

   }
}
