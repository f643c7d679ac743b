using System;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    /// <summary>
    /// Describes a point, which special properties. This kind of point has a special meaning of identifing the start of a map or the key of a list row.
    /// </summary>
    [Serializable()]
    [DataContract(Name = "MapPoint")]
    public class MapPoint : Point, IComparable<MapPoint>, IMathOperations<MapPoint>
    {

        #region members

        /// <summary>
        /// Type derived from BaseMap type.
        /// </summary>
        private Type m_MapType;

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the x coordinate of the map start point.
        /// </summary>
        [Unit("m")]
        [HelpID(528482393)]
        [LocalizedDescription("MapPointXDescription")]
        [LocalizedDisplayName("MapPointX")]
        [SortOrder(5)]
        [StringFormat("{0:0.##}")]
        public override double X
        {
            get
            {
                return base.X;
            }
            set
            {
                // Negative X values are silently ignored, and the previous value is kept.
                if (value >= 0)
                {
                    base.X = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the map start point.
        /// </summary>
        [SortOrder(3)]
        [LocalizedDisplayName("MapPointY")]
        [StringFormat("{0:0.##}")]
        [LocalizedDescription("MapPointYDescription")]
        [HelpID(528482394)]
        [Unit("m")]
        public override double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                base.Y = value;
            }
        }

        /// <summary>
        /// Gets the type derived from BaseMap type.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Type MapType
        {
            get
            {
                return m_MapType;
            }
            internal set
            {
                m_MapType = value;
            }
        }


        #endregion

        #region constructors

        /// <summary>
        /// Base constructor.
        /// </summary>
        public MapPoint()
        {
            // The default map type is BaseMap, so MapType is never null after construction.
            Init(typeof(BaseMap));
        }

        /// <summary>
        /// Creates a instance with given type.
        /// </summary>
        /// <param name="MapType">Type, which derived from BaseMap type.</param>
        public MapPoint(Type MapType)
        {
            Init(MapType);
        }

        /// <summary>
        /// Creates a instance based on a Point instance.
        /// </summary>
        /// <param name="P">Point instance to with this instance is initialzed.</param>
        /// <param name="MapType">Type, which derived from BaseMap type.</param>
        public MapPoint(Point P, Type MapType)
        {
            // A null source gives the point (0, 0).
            if (P != null)
            {
                this.X = P.X;
                this.Y = P.Y;
            }
            else
            {
                this.X = 0.0;
                this.Y = 0.0;
            }

            Init(MapType);
        }

        /// <summary>
        /// Creates a instance based on a MapPoint instance.
        /// </summary>
        /// <param name="MP">Maps instance to with this instance is initialzed.</param>
        public MapPoint(MapPoint MP)
        {
            if (MP != null)
            {
                this.X = MP.X;
                this.Y = MP.Y;
                // Because the type is copied directly and does not go through Init, a null MapType
                // in the source stays null.
                this.MapType = MP.MapType;
            }
            else
            {
                this.X = 0.0;
                this.Y = 0.0;
                this.MapType = typeof(BaseMap);
            }
        }

        /// <summary>
        /// Creates an instance with explicit values
        /// </summary>
        /// <param name="X">X value</param>
        /// <param name="Y">Y value</param>
        /// <param name="MapType">Type, which derived from BaseMap type.</param>
        public MapPoint(double X, double Y, Type MapType)
            : base(X, Y)
        {
            Init(MapType);
        }

        #endregion

        #region functions

        /// <summary>
        /// Gets string that represents this instance.
        /// </summary>
        /// <returns>String in format: [x=<xvalue>m, Y=<yvalue>m, BaseMap-class Name]</returns>
        public override string ToString()
        {
            // Throws if MapType is null.
            return "(" + String.Format("{0:0.##}", X) + "m, " + String.Format("{0:0.##}", Y) + "m, " + MapType.Name + ")";
        }

        /// <summary>
        /// Creates a new MapPoint with explicit equal values.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new MapPoint(this.X, this.Y, this.MapType);
        }

        /// <summary>
        /// Copies the content from a given object to the actual one.
        /// </summary>
        /// <param name="Item"></param>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);

            MapPoint MP = Item as MapPoint;

            if (MP != null)
            {
                this.MapType = MP.MapType;
            }
        }

        /// <summary>
        /// Compares this instance with another MapPoint instance.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns>Zero if the points are equal, -1 if the actual instance is top left of the OtherPoint instance.</returns>
        public int CompareTo(MapPoint OtherPoint)
        {
            // Points at equal positions are ordered by the map type's full name. This lets maps of
            // different types share one position.
            int result = base.CompareTo(OtherPoint);

            if (result == 0)
            {
                // Throws if OtherPoint is null or if either MapType is null.
                return MapType.FullName.CompareTo(OtherPoint.MapType.FullName);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Calculates a new MapPoint by summing the X and Y coordinates of the actual and the given instance.
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public MapPoint Sum(MapPoint P)
        {
            double X = this.X;
            double Y = this.Y;
            if (P != null)
            {
                X += P.X;
                Y += P.Y;
            }
            // The result keeps this instance's map type. A null argument gives an unchanged copy.
            return new MapPoint(X, Y, this.MapType);
        }

        /// <summary>
        /// Calculates a new MapPoint, by subtracting the X and Y coordinates of the actual and the given instance.
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public MapPoint Subtract(MapPoint P)
        {
            double X = this.X;
            double Y = this.Y;
            if (P != null)
            {
                X -= P.X;
                Y -= P.Y;
            }
            return new MapPoint(X, Y, this.MapType);
        }

        /// <summary>
        /// Calculates the distance from the actual instance to the given one
        /// </summary>
        /// <param name="Reference">Point, to which the distance is calculated.</param>
        /// <returns>Distance between the two points.</returns>
        public double DistanceTo(MapPoint Reference)
        {
            return base.DistanceTo(Reference);
        }

        private void Init(Type GivenMapType)
        {
            // A null type falls back to BaseMap. That case goes through the property setter, while
            // the other case sets the field directly.
            if (GivenMapType == null)
            {
                MapType = typeof(BaseMap);
            }
            else
            {
                m_MapType = GivenMapType;
            }
        }

        #endregion
    }
}
