namespace torneTec.ModelDesk.RoadGenerator.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;
  using global::torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
  using global::torneTec.ModelDesk.RoadGenerator.Messages;

  [Serializable]
  public class VectorS : TableVector
  {

    public double this[int Column]
    {
      // The vector has a single row, so an index selects a column in row 0.
      get { return this[Column, 0]; }
      set { this[Column, 0] = value; }
    }


    #region Construktoren


    /// <summary>
    /// Constructor.
    /// </summary>
    public VectorS()
      : this(DefaultValue.Instance.Roads.Maps.MinTableSize, 1)
    {
    }


    /// <summary>
    /// Constructor
    /// </summary>
    public VectorS(int Column, int Row)
      : base(Column, 1)
    {
      // The constructor's Column count is passed as the length, so n entries run evenly from 0 to
      // n, e.g. 3 entries give 0, 1.5, 3. The Row argument is ignored.
      this.MakeEquidistant(Column);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public VectorS(int Column)
      : this(Column, 1)
    {
    }

    #endregion


    /// <summary>
    /// Copies the values of the the given SVector to this SVector
    /// </summary>
    /// <param name="Item">The source SVector.</param>
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);
      // Extra rows of the source are deleted one at a time by transposing so the row becomes a
      // column; this calls base.Transpose directly because the override does nothing.
      while (Row != 1)
      {
        base.Transpose();
        base.DeleteColumn(1);
        base.Transpose();
      }

      // Sort the entries.
      List<double> sortedVector = new List<double>(Column);
      foreach (double value in this)
      {
        sortedVector.Add(value);
      }
      sortedVector.Sort();

      // Shift the sorted entries so that the first one becomes 0.
      var Shift = -sortedVector[0];

      // Delete double entries.
      List<double> reducedVector = new List<double>(Column);
      var former = double.NegativeInfinity;

      foreach (double value in sortedVector)
      {
        var ShiftedValue = value + Shift;
        // Equal values after sorting are kept only once, so the result is strictly ascending, as
        // UpdateVector requires.
        if (former < ShiftedValue)
        {
          reducedVector.Add(ShiftedValue);
        }
        former = ShiftedValue;
      }

      //Calc a new SVector from the respect to the other entries..
      VectorS sVectorToCopy = new VectorS(reducedVector.Count);
      sVectorToCopy.UpdateVector(reducedVector.ToArray());
      base.CopyFrom(sVectorToCopy);
    }

    public override void ReadXml(XmlReader XMLReader)
    {
      base.ReadXml(XMLReader);
      // A loaded vector that does not start at 0, has more than one row or is not monotonic is
      // normalized through CopyFrom instead of being rejected.
      if (this[0] != 0 || Row!=1 || !CheckMonotony())
      {
        VectorS TempVector = new VectorS();
        TempVector.CopyFrom(this);
        base.CopyFrom(TempVector);
      }
    }



    #region Überschriebene Methoden

    /// <summary>
    /// This method can't be used for SVector because it can only have one row
    /// </summary>
    public override void Transpose()
    {
    }

    /// <summary>
    /// This method can't be used for SVector because it can only have one row
    /// </summary>
    public override void AddRow(int Position)
    {
    }

    /// <summary>
    /// This wraps the table method to allow only valid calls
    /// </summary>
    /// <param name="Position">position where the new column should be filled in</param>
    public override void AddColumn(int Position)
    {
      // A position past the end is clamped to the valid range, so the column is appended.
      Position = DefaultValue.RangeCheck(Position, 0, Column);
      base.AddColumn(Position);

      //The first entry must be 0
      if (Column <= 1)
      {
        this[0] = 0;
      }
      else if (Column <= 2)
      {
        this[0] = 0;
        this[1] = DefaultValue.Instance.Roads.Maps.Length;
      }
      else if (Position == Column - 1)
      {
        // An appended last entry continues one unit past the previous one, e.g. 0, 10 gives 0, 10,
        // 11.
        this[Column - 1] = this[Column - 2] + 1;
      }
      else if (Position == 0)
      {
        this[0] = 0;
        // Inserting at the front keeps 0 first and puts the new second entry halfway to the old
        // one that follows it.
        this[1] = this[2] / 2;
      }
      else
      {
        // An inserted middle entry takes the mean of its neighbours, which keeps the vector
        // strictly ascending.
        this[Position] = (this[Position + 1] + this[Position - 1]) / 2;
      }
    }

    /// <summary>
    /// This method can't be used for SVector because it can only have one row
    /// </summary>
    public override void DeleteRow(int Position)
    {
    }

    /// <summary>
    /// Deletes the column at the given position; the first entry keeps its value.
    /// </summary>
    public override void DeleteColumn(int Position)
    {
      if (Column <= 1)
      {
        return;
      }
      Position = DefaultValue.RangeCheck(Position, 0, Column - 1);
      // When the first column is deleted, its value 0 is moved into the new first entry so the
      // vector still starts at 0.
      double RemovedValue = this[Position];
      base.DeleteColumn(Position);
      if (Position == 0)
      {
        this[0] = RemovedValue;
      }
    }

    /// <summary>
    /// Checks wether the given parameter have the correct dimensions, start with 0
    /// and are in strictly ascending order.
    /// </summary>
    /// <param name="Values">array of double values used for setting the table"/></param>
    /// <returns>true if a new table was set, false otherwise</returns>
    public override bool UpdateVector(double[] Values)
    {
        // The length must match the current column count; this method never resizes the vector.
        if (Values == null || Values.Length != Column)
        {
            return false;
        }

        //check if the first element is 0
        if (Values[0] != 0)
        {
            return false;
        }

        //check if all entries are in ascending order
        double last = double.NegativeInfinity;

        foreach (double value in Values)
        {
            if (last >= value)
            {
                return false;
            }
            last = value;
        }

        for (int i = 0; i < Values.Length; i++)
        {
            // The entries are written unchecked because the whole array was already validated;
            // writing them one by one through checked setters would fail on intermediate orders.
            SetUncheckedEntryInTable(i, 0, Values[i]);
        }
        return true;
    }



    /// <summary>
    /// Distributes the entries equidistantly from 0 to the given length.
    /// </summary>
    /// <param name="Length">The value of the last entry.</param>
    public override void MakeEquidistant(double Length)
    {
      Length = Math.Abs(Length);
      int size = Column - 1;
      for (int i = size; i>=0; i--)
      {
        // With a single column, size is 0, so that entry is set to 0 instead of dividing by it.
        SetUncheckedEntryInTable(i, 0, size > 0 ? i * (Length / size) : 0);
      }
    }

    /// <summary>
    /// This wraps the table method to ensure that no incorrect entries are set
    /// </summary>
    /// <param name="Column">column of the entry</param>
    /// <param name="Row">row of the entry (should be 0)</param>
    /// <param name="Value">new value of the entry</param>
    /// <returns>true if value is allowed to be integrated, false otherwise</returns>
    protected override bool CheckGivenValue(int Column, int Row, double Value)
    {
      // The first entry is pinned to 0; any other value there is rejected.
      if (Column == 0 && Row == 0 && Value != 0)
      {
        return false;
      }
      return base.CheckGivenValue (Column, Row, Value);
    }

    #endregion


  }
}
