using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System;


namespace torneTec.ModelDesk.RoadGenerator.Data {
    /// <summary>
    /// General table for ModelDesk.
    /// </summary>
    [Serializable()]
    public class Table : Element, IXmlSerializable, System.Collections.IEnumerable {
		#region Fields

		private int m_Column = 0;
        private int m_Row = 0;

        private double m_MinimalAllowedValue;
        private double m_MaximalAllowedValue;
		
		private double[,] m_Table;

		#endregion

		#region Properties

		/// <summary>
		/// Number of Columns.
		/// </summary>
		public int Column { get { return m_Column; } }

        /// <summary>
        /// Number of Rows.
        /// </summary>
        public int Row { get { return m_Row; } }

        /// <summary>
        /// Minimal allowed value to add in Table.
        /// </summary>
        public double MinimalAllowedValue {
            get { return m_MinimalAllowedValue; }
            internal set {
                if (value != MinimalAllowedValue) {
                    // A minimum at or above the current maximum is silently ignored.
                    if (value < MaximalAllowedValue) {
                        m_MinimalAllowedValue = value;
                    }
                }
            } 
        }

        /// <summary>
        /// Maximal allowed value to add in Table.
        /// </summary>
        public double MaximalAllowedValue {
            get { return m_MaximalAllowedValue; }
            internal set {
                if (value != MaximalAllowedValue) {
                    // A maximum at or below the current minimum is silently ignored.
                    if (value > MinimalAllowedValue) {
                        m_MaximalAllowedValue = value;
                    }
                }
            } 
        }

        #endregion

		#region C'tors

		/// <summary>
		/// Creates a new table item with minimum rows and columns.
		/// </summary>
		public Table() : this(DefaultValues.DefaultValue.Instance.Roads.Maps.MinTableSize, 
                              DefaultValues.DefaultValue.Instance.Roads.Maps.MinTableSize) { 
        
        
        }

		/// <summary>
		/// Creates a new Table item.
		/// </summary>
		public Table(int Column, int Row) {
            // The absolute value is taken, then clamped to 1..MaxTableSize, so a table never has
            // zero rows or columns.
            m_Column = DefaultValues.DefaultValue.RangeCheck(Math.Abs(Column), 1, 
                                                       DefaultValues.DefaultValue.Instance.Roads.Maps.MaxTableSize);
            m_Row = DefaultValues.DefaultValue.RangeCheck(Math.Abs(Row), 1,  
                                                      DefaultValues.DefaultValue.Instance.Roads.Maps.MaxTableSize);
			m_Table = new double[m_Column, m_Row];

            // The default bounds are wide, and each setter only accepts a value that keeps minimum
            // below maximum.
            m_MinimalAllowedValue = -1000000;
            m_MaximalAllowedValue = 1000000;
        }

		#endregion

		#region Methods

		/// <summary>
		/// Copyconstructor for Tables.
		/// </summary>
		/// <param name="Item">Copied Element.</param>
		public override void CopyFrom(Element Item) {
			Table TableItem = Item as Table;

            if (TableItem != null) {
                m_Column = TableItem.Column;
                m_Row = TableItem.Row;

                // A fresh array is allocated, so the two tables share no storage afterwards.
                m_Table = new double[Column, Row];

                // FillUp new Table.
                for (int i = 0; i < m_Column; i++) {
                    for (int j = 0; j < m_Row; j++) {
                        // Values are read through the source indexer; all indices here are in
                        // range, so they come back unchanged.
                        m_Table[i, j] = TableItem[i, j];
                    }
                }
            }
		}

        /// <summary>
        /// Converts an Table to an XML Version.
        /// </summary>
        /// <param name="XMLWriter">XmlWriter.</param>
        public void WriteXml(XmlWriter XMLWriter) {
            if (XMLWriter == null) {
                throw new ArgumentNullException();
            }

            XmlSerializer DoubleSerializer = new XmlSerializer(typeof(Double));
            XmlSerializer IntSerializer = new XmlSerializer(typeof(Int32));

            // Write the number of elements
            XMLWriter.WriteStartElement("ColumnCount");
            IntSerializer.Serialize(XMLWriter, m_Column);
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement("RowCount");
            IntSerializer.Serialize(XMLWriter, m_Row);
            XMLWriter.WriteEndElement();

            for (int i = 0; i < m_Column; i++) {
                XMLWriter.WriteStartElement("Column");
                for (int j = 0; j < m_Row; j++) {
                    XMLWriter.WriteStartElement("Row");
                    DoubleSerializer.Serialize(XMLWriter, m_Table[i,j]);
                    XMLWriter.WriteEndElement();
                }
                XMLWriter.WriteEndElement();
            }

        }

		/// <summary>
		/// Converts a XML representation to an internal representation.
		/// </summary>
		/// <param name="XMLReader">XmlReader.</param>
		public virtual void ReadXml(XmlReader XMLReader) {
			if (XMLReader == null) {
				throw new ArgumentNullException();
			}

            XmlSerializer DoubleSerializer = new XmlSerializer(typeof(Double));
            XmlSerializer IntSerializer = new XmlSerializer(typeof(int));

            // An empty element leaves the current size and values untouched; the reader moves past it.
            if (XMLReader.IsEmptyElement) {
                XMLReader.Read();
                return;
            }

            // This steps past the wrapping start element so the reader is on ColumnCount.
            XMLReader.Read();

            // Read the number of elements
            XMLReader.ReadStartElement("ColumnCount");
            // Counts are taken from the file without the range check the constructor applies.
            m_Column = (int)IntSerializer.Deserialize(XMLReader);
            XMLReader.ReadEndElement();

            XMLReader.ReadStartElement("RowCount");
            m_Row = (int)IntSerializer.Deserialize(XMLReader);
            XMLReader.ReadEndElement();

            m_Table = new double[Column, Row];

            // Read the array.
            for (int i = 0; i < m_Column; i++) {
                XMLReader.ReadStartElement("Column");
                for (int j = 0; j < m_Row; j++) {
                    XMLReader.ReadStartElement("Row");
                    m_Table[i,j] = (double)DoubleSerializer.Deserialize(XMLReader);
                    XMLReader.ReadEndElement();
                }
                XMLReader.ReadEndElement();
            }
            // The wrapping end element is consumed, so the reader stands on what follows the table.
            XMLReader.ReadEndElement();
		}

		/// <summary>
		/// Returns a null reference.
		/// </summary>
		/// <returns>Returns always null.</returns>
		public XmlSchema GetSchema() {
			// IXmlSerializable allows a null schema here.
			return null;
		}

		/// <summary>
		/// Allows access to the table items.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() {
			// Values are yielded column by column; a 2x3 table yields [0,0],[0,1],[0,2],[1,0]...
			for (int i = 0; i < m_Column; i++) {
				for (int j = 0; j < m_Row; j++) {
					yield return m_Table[i, j];
				}
			}
		}

        /// <summary>
        /// Transposse the table
        /// </summary>
        public virtual void Transpose() {
            // The counts are swapped first so the new array gets the transposed shape; a 2x3 table
            // becomes 3x2 with new[i,j] = old[j,i].
            int OldRow = Row;
            m_Row = Column;
            m_Column = OldRow;

            double[,] TransposedTable = new double[Column, Row];
            for (int i = 0; i < m_Column; i++) {
                for (int j = 0; j < m_Row; j++) {
                    TransposedTable[i, j] = m_Table[j, i];
                }
            }
            m_Table = TransposedTable;
        }

        /// <summary>
        /// Adds a new Row at the given position.
        /// </summary>
        /// <param name="Position">Position to add Row.</param>
		public virtual void AddRow(int Position) {
            // A row is added by transposing, adding a column and transposing back, so only the
            // column code shifts data.
            this.Transpose();
            this.AddColumn(Position);
            this.Transpose();
        }

        /// <summary>
        /// Adds a new Column at the given position.
        /// </summary>
        /// <param name="Position">Position to add Column.</param>
        public virtual void AddColumn(int Position) {
            // Position is clamped to 0..Column; Column itself appends at the end. For Position 1
            // in a 3-column table, old columns 1 and 2 move to 2 and 3 and column 1 is zero.
            Position = DefaultValues.DefaultValue.RangeCheck(Position, 0, Column);
            double[,] NewTable = new double[Column+1, Row];

            for (int i=0; i<Column; i++) {
                for (int j=0; j<Row; j++) {
					NewTable[i >= Position ? i + 1 : i, j] = m_Table[i, j];
                }
            }
            m_Table = NewTable;
            m_Column += 1;
        }

        /// <summary>
        /// Deletes the Row at the given position.
        /// </summary>
        /// <param name="Position">Position to delete Row.</param>
        public virtual void DeleteRow(int Position) {
            // At least one row always remains; deleting the last one is ignored.
            if (Row <= 1) {
                return;
            }
            this.Transpose();
            this.DeleteColumn(Position);
            this.Transpose();
        }

        /// <summary>
        /// Deletes the Column at the given position.
        /// </summary>
        /// <param name="Position">Position to delete Column.</param>
        public virtual void DeleteColumn(int Position) {
            // At least one column always remains.
            if (Column <= 1) {
                return;
            }
            // The upper bound is Column, so a position past the end is clamped to Column; no index
            // reaches it, and no column is removed but the last one is dropped.
            Position = DefaultValues.DefaultValue.RangeCheck(Position, 0, Column);
            double[,] NewTable = new double[Column-1, Row];

            for (int i = 0; i < Column - 1; i++) {
                for (int j = 0; j < Row; j++) {
					// Columns at or after Position are read from one further right, which closes
					// the gap.
					NewTable[i, j] = m_Table[i >= Position ? i+1 : i, j];
                }
            }
            m_Table = NewTable;
            m_Column -= 1;
        }

        /// <summary>
        /// Is called before a value is added or modified. It checks whether the new value meets the conditions.
        /// </summary>
        /// <param name="Column">First Index.</param>
        /// <param name="Row">Second Index.</param>
        /// <param name="Value">Action to Add.</param>
        /// <returns>True if the value is to add.</returns>
        protected virtual bool CheckGivenValue(int Column, int Row, double Value) {
            // The base class accepts every value; derived tables can reject one to leave the cell
            // unchanged.
            return true;
        }

        /// <summary>
        /// Is called before a value is modified. It checks whether the new value 
        /// meets the conditions and the current value.
        /// </summary>
        /// <param name="Column">First Index.</param>
        /// <param name="Row">Second Index.</param>
        /// <param name="Value">Action to Add.</param>
        protected void SetUncheckedEntryInTable(int Column, int Row, double Value) {
            // No index, value or range check and no change event here.
            m_Table[Column, Row] = Value;
        }

        /// <summary>
        /// Returns true if the given indices are within the table bounds.
        /// </summary>
        /// <param name="Column">First Index.</param>
        /// <param name="Row">Second Index.</param>
        /// <returns>True if indices are within the table bounds.</returns>
        private bool CheckGivenIndices(int Column, int Row) {
            if (Column < 0 || m_Column <= Column || Row < 0 || m_Row <= Row) {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Returns the entry in table.
		/// </summary>
		/// <param name="Column">First Index.</param>
		/// <param name="Row">Second Index.</param>
		/// <returns>Return a double value.</returns>
        private double GetEntryInTable(int Column, int Row) {
            if (!CheckGivenIndices(Column, Row)) {
                // Out-of-range reads give 0.0 instead of throwing.
                return 0.0d;
            }

            return m_Table[Column, Row];
        }

		/// <summary>
		/// Is called before a value is added or modified. It checks whether the new value meets the conditions and the current value.
		/// </summary>
		/// <param name="Column">First Index.</param>
		/// <param name="Row">Second Index.</param>
		/// <param name="Value">Value to add.</param>
		private void SetEntryInTable(int Column, int Row, double Value) {
            if (!CheckGivenIndices(Column, Row)) {
                return;
            }
            if (!CheckGivenValue(Column, Row, Value)) {
                return;
            }

            // The comparison is made before clamping, so an out-of-range value equal to nothing
            // stored still raises the event even if the clamped result is unchanged.
            if (m_Table[Column, Row] != Value) {
                // Ensure min, max count.
                m_Table[Column, Row] = DefaultValues.DefaultValue.RangeCheck(
                    Value, MinimalAllowedValue, MaximalAllowedValue);

                // The event is raised only when a value was actually written.
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("Table"));
            }
		}

		/// <summary>
		/// Allows access to the table entries.
		/// </summary>
		public double this[int Column, int Row] {
			get { return GetEntryInTable(Column, Row); }
            set { SetEntryInTable(Column, Row, value); }
		}

		#endregion
	}
}
