/*
 * A two-coordinate point in metres, used as a base for other point kinds. It raises change events
 * only when a coordinate moves by at least MinimalDoubleValue. It also sorts by X then Y, adds and
 * subtracts without changing either operand, measures straight-line distance, and formats itself
 * with the current culture.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using System.Globalization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [Serializable, DataContract(Name = "Point")]
    [TypeConverter(typeof(torneTec.ModelDesk.RoadGenerator.Data.XGrid.PointConverter))]
    [XmlInclude(typeof(RoadGenerator.Data.SplineVector))]
    [XmlInclude(typeof(RoadGenerator.Data.MapPoint))]
    [KnownType(typeof(RoadGenerator.Data.SplineVector))]
    [KnownType(typeof(RoadGenerator.Data.MapPoint))]
    public class Point : Element, IComparable<Point>, IMathOperations<Point>
    {
        #region Attributes

        private double m_X;
        private double m_Y;

        #endregion Attributes

        #region Properties

        [HelpIDAttribute(528482336),
        LocalizedDisplayName("PointX"),
        LocalizedDescription("PointXDescription"),
        StringFormat("{0:0.##}"),
        SortOrder(3),
        Unit("m")
        ]
        [DataMember(Name="X")]
        public virtual double X
        {
            get { return m_X; }
            set
            {
                // Changes smaller than MinimalDoubleValue are ignored and raise no event; the
                // constructors write the fields directly, so they skip this tolerance and fire
                // nothing.
                if (Math.Abs(m_X - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                {
                    m_X = value; EmitPropertyChangedEvent(new PropertyChangedEventArgs("X"));
                }
            }
        }
        [HelpIDAttribute(528482337),
        LocalizedDisplayName("PointY"),
        LocalizedDescription("PointYDescription"),
        StringFormat("{0:0.##}"),
        SortOrder(2),
        Unit("m")
        ]
        [DataMember(Name="Y")]
        public virtual double Y
        {
            get { return m_Y; }
            set
            {
                // The Y setter uses the same tolerance as X, so a tiny nudge leaves the stored
                // coordinate untouched.
                if (Math.Abs(m_Y - value) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                { 
                    m_Y = value; EmitPropertyChangedEvent(new PropertyChangedEventArgs("Y")); 
                }
            }
        }

        #endregion Properties

        #region Methods

        public Point()
        {
            m_X = 0;
            m_Y = 0;
        }
        public Point(double X, double Y)
        {
            m_X = X;
            m_Y = Y;
        }
        public Point(Point P)
        {
            // A null source gives the origin instead of throwing.
            if (P == null)
            {
                m_X = 0;
                m_Y = 0;

            }
            else
            {
                m_X = P.X;
                m_Y = P.Y;
            }
        }

        public override string ToString()
        {
            // Uses the current culture for the decimal and list separators and rounds to two
            // places, so X = 1.257 and Y = 2 with a comma separator give "(1.26m, 2m)".
            return "(" + X.ToString("0.##") + "m" + CultureInfo.CurrentCulture.TextInfo.ListSeparator + " " + Y.ToString("0.##") + "m)";
        }
        public override void CopyFrom(Element Item)
        {
            // Goes through the setters, so the tolerance applies and change events fire; a
            // non-Point argument is ignored.
            Point P = Item as Point;
            if (P != null)
            {
                X = P.X;
                Y = P.Y;
            }
        }

        /// <summary>
        /// Compares the current point with the OtherPoint and returns an integer that indicates 
        /// whether the current point precedes, follows, or occurs in the same position in 
        /// the sort order as the OtherPoint.
        /// </summary>
        /// <param name="OtherPoint">Point object to compare to this point.</param>
        /// <returns>A signed number indicating the relative values of this instance and value.</returns>
        public int CompareTo(Point OtherPoint)
        {
            // Orders by X and then Y with exact double comparison and no tolerance; a null
            // OtherPoint makes the property access throw a NullReferenceException.
            if (((this.X == OtherPoint.X) && (this.Y == OtherPoint.Y)))
            {
                return 0;
            }
            else
            {
                if (this.X < OtherPoint.X)
                {
                    return -1;
                }
                else
                {
                    if (this.X > OtherPoint.X)
                    {
                        return 1;
                    }
                    else
                    {
                        if (this.Y < OtherPoint.Y)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                }
            }

        } 

        #region IMathOperations<Point> Members

        public Point Sum(Point P)
        {
            // A null argument counts as the origin, and the result is always a new base Point,
            // even when this is a subclass.
            double ResultX = this.X, ResultY = this.Y;
            if (P != null)
            {
                ResultX += P.X;
                ResultY += P.Y;
            }
            return new Point(ResultX, ResultY);
        }

        public Point Subtract(Point P)
        {
            double ResultX = this.X, ResultY = this.Y;
            if (P != null)
            {
                ResultX -= P.X;
                ResultY -= P.Y;
            }
            return new Point(ResultX, ResultY);
        }

        #endregion

        #endregion Methods

        public double DistanceTo(Point Reference)
        {
            // Returns the Euclidean distance, so (0, 0) to (3, 4) gives sqrt(9 + 16) = 5; a null
            // reference gives 0.
            if (Reference != null)
            {
                double DeltaX = Math.Abs(X - Reference.X);
                double DeltaY = Math.Abs(Y - Reference.Y);
                return Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY);
            }
            return 0;
        }

        

       
    }

    

}
