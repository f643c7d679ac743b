using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    ///<summary>
    /// Vector Data Type with a monotony restriction and a equidistance methodology.
    ///</summary>
    [Serializable]
    public abstract class TableVector : Table
    {
        ///<summary>updates vector-entries with given values.</summary>
        ///<param name="Values">The vector with new values of the monotonuous table.</param>
        ///<returns>If values have been updated or not.</returns>
        public abstract bool UpdateVector(double[] Values);

        ///<summary>Makes values with intervall given from Length/2 to Length/2 anteroposteriorly symmetric.</summary>
        ///<param name="Length">length to initialize equidistance</param>
        public abstract void MakeEquidistant(double Length);

        ///<summary>default constructor.</summary>
        public TableVector()
            : base()
        {
            
        }

        ///<summary>copy constructor</summary>
        ///<param name="Column">number of columns</param>
        ///<param name="Row">number of rows</param>
        public TableVector(int Column, int Row)
            : base(Column, Row)
        {

        }

        ///<summary>Checks if the vector is monotonous.</summary>
        ///<returns>Returns true if the table has the property of monotony. False otherwise.</returns>
        public bool CheckMonotony()
        {
            // Strictly increasing order is required, so two equal neighbours fail the check.
            double Last = double.NegativeInfinity;
            
            foreach (double Value in this)
            {
                if (Value <= Last)
                {
                    // inconsistency with predecessor => no monotony.
                    return false;
                }
                Last = Value;
            }
            
            // no inconsistencies found.
            return true;
        }

        /// <summary>
        /// Checks if the given value is between predecessor and successor.
        /// </summary>
        /// <param name="Column">Column</param>
        /// <param name="Row">Row</param>
        /// <param name="Value">value</param>
        /// <returns>If value check has been carried or not.</returns>
        protected override bool CheckGivenValue(int Column, int Row, double Value)
        {
            double Previous = GetPreviousValue(Column, Row);
            double Next = GetNextValue(Column, Row);
            // Neighbours at the edges are ±infinity, so the first and last entries are only
            // bounded on one side.
            return (Previous < Value) &&
                    (Value < Next) &&
                    base.CheckGivenValue(Column, Row, Value);
        }

        /// <summary>
        /// Gets the previous value as Column and row are given.
        /// </summary>
        /// <param name="Column">Column</param>
        /// <param name="Row">Row</param>
        /// <returns>predecessor value.</returns>
        private double GetPreviousValue(int Column, int Row)
        {
            if (Row == 0)
            {
                if (Column == 0)
                {
                    return double.NegativeInfinity;
                }
                else
                {
                    // The table is read column by column, so the predecessor of row 0 is the last
                    // row of the previous column.
                    return this[Column - 1, this.Row - 1];
                }
            }
            else
                return this[Column, Row - 1];
        }

        /// <summary>
        /// Returns the next value of the given indexes.
        /// </summary>
        /// <param name="Column">Column</param>
        /// <param name="Row">Row</param>
        /// <returns>The value depending on the passed indexes.</returns>
        private double GetNextValue(int Column, int Row)
        {
            if (Row == this.Row - 1)
            {
                if (Column == this.Column - 1)
                {
                    return double.PositiveInfinity;
                }
                else
                {
                    return this[Column + 1, 0];
                }
            }
            else
                return this[Column, Row + 1];
        }

    }

    ///<summary>vector with a dimension of Lx1 or 1xL</summary>
    [Serializable]
    public class VectorD : TableVector
    {
        #region ItemAccess
        /// <summary>
        /// Gets or sets the Row'th value of the arrays.
        /// </summary>
        /// <param name="Row">The index to access the element</param>
        /// <returns>The Value at this position</returns>
        public double this[int Row]
        {
            get
            {
                return base[0, Row];
            }
            set
            {
                base[0, Row] = value;
            }
        }
        #endregion ItemAccess
        #region constructor
        /// <summary>
        /// constructor with default size.
        /// </summary>
        public VectorD()
            : this(1, DefaultValues.DefaultValue.Instance.Roads.Maps.MinTableSize)
        {
            
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="Column">number of columns (should always be 1)</param>
        /// <param name="Row">number of rows</param>
        public VectorD(int Column, int Row)
            :base(1, Row)
        {
            // New vectors are spread evenly over a width equal to the row count. For example, Row
            // 5 gives -2.5, -1.25, 0, 1.25, 2.5.
            MakeEquidistant(Row);

        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="Row">number of rows</param>
        public VectorD(int Row)
            : this(1, Row)
        {

        }
        #endregion constructor

        ///<inheritdoc cref="Table.CopyFrom"/>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);

            //delete all columns
            while (this.Column != 1)
            {
                // Only the first column is kept. The base DeleteColumn is used because the
                // override here does nothing.
                base.DeleteColumn(1);
            }

            List<double> Copy = new List<double>(Row);

            foreach (double Entry in this)
            {
                Copy.Add(Entry);
            }
            
            Copy.Sort();
            
            // Number concerning the position, such that the vector does not only contain positive or zero numbers
            // (a vector that already holds 0 in its range keeps its position)
            double Update = (Copy[0] <= 0 && Copy[Copy.Count - 1] >= 0) ? 0 : -(Copy[Copy.Count - 1] + Copy[0]) / 2.0;

            // here algorithms removes items which are not strictly increasing

            List<double> Set = new List<double>(Row);

            double Last = Double.NegativeInfinity;

            foreach (double Value in Copy)
            {
                double Shift = Value + Update;
                // Duplicates after sorting are dropped, so the result is strictly increasing and
                // may have fewer rows than the source.
                if (Last < Shift)
                {
                    Set.Add(Shift);
                }
                Last = Shift;
            }

            VectorD Val = new VectorD(Set.Count);

            // UpdateVector rejects the data when it does not hold 0 in its range or is not
            // increasing. It should pass here, because the values are sorted, deduplicated and
            // hold 0.
            Val.UpdateVector(Set.ToArray());

            base.CopyFrom(Val);
        }

        ///<inheritdoc cref="Table.ReadXml"/>
        public override void ReadXml(XmlReader XMLReader)
        {
            base.ReadXml(XMLReader);
            // correct if the xml data is not valid lanes data concerning the ff supplier data restrictions
            if ((this[0] > 0) || (this[Row - 1] < 0) || (this.Column != 1) || (!CheckMonotony()))
            {
                VectorD TempVector = new VectorD();
                TempVector.CopyFrom(this);
                base.CopyFrom(TempVector);
            }

        }
        /// <summary>
        /// Transposing is not allowed.
        /// </summary>
        public override void Transpose()
        {
            return;
        }
        /// <summary>
        /// Adds a row.
        /// </summary>
        /// <param name="Position">Position of the row to add (0..Row-1)</param>
        public override void AddRow(int Position)
        {
            Position = DefaultValues.DefaultValue.RangeCheck(Position, 0, Row);

            // adding a row is possible, because a vector is constantly monotonic
            base.Transpose();
            base.AddColumn(Position);
            base.Transpose();

            if(Row <= 1)
            {
                this[0] = 0;
                return;
            }

            if(Row <=2)
            {
                // Two rows are placed at plus and minus half the default width, so the vector
                // stays centred.
                this[0] = -DefaultValues.DefaultValue.Instance.Roads.Maps.Width / 2;
                this[1] = DefaultValues.DefaultValue.Instance.Roads.Maps.Width / 2;
                return;
            }

            if (Position == Row - 1)
            {
                // A row appended at the end is placed 1 above its predecessor to keep the order
                // strictly increasing.
                this[Row - 1] = this[Row - 2] + 1.0;
                return;
            }
            if (Position == 0)
            {
                // A row inserted at the front is placed 1 below its successor.
                this[0] = this[1] - 1.0;
                return;
            }
            // An interior row gets the midpoint of its neighbours. For example, between -1 and 3
            // it gets 1.
            this[Position] = (this[Position + 1] + this[Position - 1]) / 2;
        }
        /// <summary>
        /// This operation is not allowed.
        /// </summary>
        /// <param name="Position"></param>
        public override void AddColumn(int Position)
        {
        }
        /// <summary>
        /// Deletes a row.
        /// </summary>
        /// <param name="Position"></param>
        public override void DeleteRow(int Position)
        {
            if (Row <= 1)
            {

                return;
            }
            Position = DefaultValues.DefaultValue.RangeCheck(Position, 0, Row - 1);

            // Deleting a Row is possible, because a vector is constantly monotonic.
            double RemovedValue = this[Position];
            base.Transpose();
            base.DeleteColumn(Position);
            base.Transpose();
            // correction of values. move last entry to new endpoint, such that there always has to be one entry.
            if (Position == 0)
            {
                this[0] = RemovedValue;
            }
            // Row has already shrunk here, so Position == Row means the last row was deleted.
            if (Position == Row)
            {
                this[Row - 1] = RemovedValue;
            }
        }
        /// <summary>
        /// This operation is not supported.
        /// </summary>
        /// <param name="Position"></param>
        public override void DeleteColumn(int Position)
        {
        }

        /// <summary>
        /// Updates values of the vector.
        /// </summary>
        /// <param name="Values">Values to update table.</param>
        /// <returns>If update has been carried out.</returns>
        public override bool UpdateVector(double[] Values)
        {
            if (Values == null ||
                Values.Length != Row)
            {
                // This operation cannot be performed.
                return false;
            }

            // Vector not updated, errors detected.
            if (Values[0] > 0 || Values[Values.Length - 1] < 0)
            {
                return false;
            }

            double LastValue = double.NegativeInfinity;
            foreach (double value in Values)
            {
                if (LastValue >= value)
                {
                    return false;
                }
                LastValue = value;
            }
            for (int i = 0; i < Values.Length; i++)
            {
                // Values are written unchecked because the whole array has been validated. A
                // per-entry check would compare against the old neighbours.
                SetUncheckedEntryInTable(0, i, Values[i]);
            }

            return true;
        }

        ///<summary>Makes values with intervall given from -width/2 to width/2 anteroposteriorly symmetric.</summary>
        ///<param name="Width">width to initialize equidistance</param>
        public override void MakeEquidistant(double Width)
        {
            Width = Math.Abs(Width);
            // With a single row, Num is 0, so that entry is set to 0 instead of dividing by it.
            int Num = Row - 1;
            for (int i = Num; 0 <= i; i--)
            {
                this.SetUncheckedEntryInTable(0, i, Num > 0 ? ((i * (Width / Num))) - (Width / 2) : 0);
            }
        }

        /// <summary>
        /// Checks if the first and last value's are positive or negative.
        /// </summary>
        /// <param name="Column">Column (should be 0)</param>
        /// <param name="Row">Row</param>
        /// <param name="Value">value</param>
        /// <returns>If value check has been realized.</returns>
        protected override bool CheckGivenValue(int Column, int Row, double Value)
        {
            // The first entry must be at or below 0 and the last at or above 0, so the range
            // always covers the reference.
            if (Column == 0 && Row == 0)
            {
                if (Value > 0)
                {
                    return false;
                }
            }
            if (Column == this.Column - 1 && Row == this.Row - 1)
            {
                if (Value < 0)
                {
                    return false;
                }
            }

            return base.CheckGivenValue(Column, Row, Value);
        }
    }
}
