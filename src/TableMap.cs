using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    [Serializable]
    [DataContract(Name = "TableMap")]
    [KnownType(typeof(HeightMap))]
    [XmlInclude(typeof(HeightMap))]
    [KnownType(typeof(FrictionMap))]
    [XmlInclude(typeof(FrictionMap))]
    public abstract class TableMap : BaseMap, IRestrictEnumeration
    {
        #region Private Member Variables

        /// <summary>
        /// we use this function to return a map we want to edit. The caller decides what to do with it.
        /// </summary>
        [NonSerialized]
        private EditTableMapRequest editTableMapRequestHandler;

        [DataMember(Name = "D")]
        private VectorD m_VectorD;

        [DataMember(Name = "S")]
        private VectorS m_VectorS;

        private InterpolationTypes m_TableEntryInterpolation;

        [DataMember(Name = "Table")]
        private Table m_Map;

        private TextureType m_TextureType;
       
        #endregion

        #region Internal and protected member variables/delegates/events

        /// <summary>
        /// Delegate to start the table map editor gui
        /// </summary>
        /// <param name="Map"></param>
        internal delegate void EditTableMapRequest(TableMap Map);

        /// <summary>
        /// string name for table map in xgrid must/should be overwritten
        /// </summary>
        protected abstract string LocalizedTypeName
        {
            get;
        }
        #endregion

        #region Internal Events
        /// <summary>
        /// event which can be invoked by the xgrid or in general to show the table editor via external gui
        /// </summary>
        internal event EditTableMapRequest EditTableMapRequestHandler
        {
            add { editTableMapRequestHandler += value; }
            remove { editTableMapRequestHandler -= value; }
        }
        #endregion

        /// <summary>
        /// texture type of the map
        /// </summary>
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [HelpID(528482330)]
        [DataMember(Name = "TextureType")]
        [LocalizedDisplayName("TableMapTextureType")]
        [LocalizedDescription("TableMapTextureTypeDescription")]
        [SortOrder(30)]
        public TextureType TextureType
        {
            get
            {
                return (m_TextureType);
            }
            set
            {
               
                // Events are raised only on a real change, so setting the same value is silent.
                if (value != TextureType)
                {
                    m_TextureType = value;
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("TextureType"));
                    EmitObjectChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// VectorD of the table. This vector has on entry for every row of the TableMap
        /// </summary>
        [Browsable(false)]
        public VectorD VectorD
        {
            get
            {
                return (m_VectorD);
            }
        }

        /// <summary>
        /// VektorS of the table. This vector has on entry for every column of the TableMap
        /// </summary>
        [Browsable(false)]
        public VectorS VectorS
        {
            get
            {
                return (m_VectorS);
            }
        }

        [Browsable(false)]
        public double[] DoubleVectorS
        {
            get
            {
                double[] ret = new double[VectorS.Column];
                for (int i = 0; i < VectorS.Column; i++)
                {
                    ret[i] = VectorS[i];
                }
                return (ret);
            }
        }

        [Browsable(false)]
        public double[] DoubleVectorD
        {
            get
            {
                double[] ret = new double[VectorD.Row];
                for (int i = 0; i < VectorD.Row; i++)
                {
                    ret[i] = VectorD[i];
                }
                return (ret);
            }
        }

        /// <summary>
        /// type of table Interpolation.
        /// </summary>
        [DataMember(Name = "TableEntryInterpolation")]
        [Browsable(false)]
        public InterpolationTypes TableEntryInterpolation
        {
            get
            {
                return (m_TableEntryInterpolation);
            }
            set
            {
                if (TableEntryInterpolation != value)
                {
                    m_TableEntryInterpolation = value;

                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("TableEntryInterpolation"));
                }
            }
        }

        /// <summary>
        /// the actual map
        /// </summary>
        [Browsable(false)]
        public Table Map
        {
            get
            {
                return (m_Map);
            }
        }
        /// <summary>
        /// double[,] version of the table
        /// </summary>
        [Browsable(false)]
        public double[,] DoubleMap
        {
            get
            {
                // The returned array is indexed [s, d], the same order as Map.
                double[,] ret = new double[Map.Column, Map.Row];
                for (int s = 0; s < Map.Column; s++)
                {
                    for (int d = 0; d < Map.Row; d++)
                    {
                        ret[s, d] = Map[s, d];
                    }
                }
                return (ret);
            }
        }

        #region Properties to access Xgrid
        /// <summary>
        /// Length of the TableMap.
        /// </summary>
        [ReadOnly(true)]
        [Unit("m")]
        [LocalizedDisplayName("TableMapLength")]
        [LocalizedDescription("TableMapLengthDescription")]
        [StringFormat("{0:0.##}")] 
        [SortOrder(60)]
        [HelpID(528482331)]
        public virtual double Length
        {
            get
            {
                // Length is the span from the first to the last S entry, for example S = {0, 10,
                // 25} gives 25.
                return (m_VectorS[(m_VectorS.Column - 1)] - m_VectorS[0]);
            }
            // Writes are ignored; the value is always derived from VectorS.
            set
            {

            }
        }

        /// <summary>
        /// Width of the TableMap.
        /// </summary>
        [SortOrder(50)]
        [LocalizedDisplayName("TableMapWidth")]
        [LocalizedDescription("TableMapWidthDescription")]
        [StringFormat("{0:0.##}")]
        [Unit("m")] 
        [ReadOnly(true)]
        [HelpID(528482332)]
        public virtual double Width
        {
            get
            {
                // Width is the span of D, for example D = {-2, 0, 3} gives 5.
                return (m_VectorD[(m_VectorD.Row - 1)] - m_VectorD[0]);
            }
            // Writes are ignored; the value is always derived from VectorD.
            set
            {

            }
        }

        /// <summary>
        /// button to invoke external function to edit the TableMap
        /// </summary>
        [ExtendedActionButton("TableMapEditButton", typeof(Properties.Resources))]
        [LocalizedDisplayName("TableMapEdit")]
        [LocalizedDescription("TableMapEditDescription")]
        [SortOrder(40)]
        [HelpID(528482333)]
        public virtual bool Table
        {
            get
            {
                // Always false; the property only serves as an edit button, and setting it opens
                // the editor.
                return (false);

            }
            set
            {
                // Nothing happens and no change is reported if no one has subscribed to the edit
                // request.
                if (editTableMapRequestHandler != null)
                {
                    editTableMapRequestHandler(this);
                    
                    //update own properties
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
                    EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
                    EmitObjectChanged(this, new EventArgs());
                }
            }
        }

        #endregion

        #region Overwrite these empty properties from BaseMap
        /// <summary>
        /// Right corner End Point
        /// </summary>
        [Browsable(false)]
        public override Point EndPointLeft
        {
            get
            {
                // The left edge lies at the start point plus the last D entry, and the length is
                // added along X.
                return (new Point(StartPoint.X + LengthOfMap, StartPoint.Y + DoubleVectorD[(DoubleVectorD.Length - 1)]));
            }
        }
        /// <summary>
        /// Left corner End Point
        /// </summary>
        [Browsable(false)]
        public override Point EndPointRight
        {
            get
            {
                // The right edge lies at the start point plus the first D entry, which is at most 0.
                return (new Point(StartPoint.X + LengthOfMap, StartPoint.Y + DoubleVectorD[0]));
            }
        }
        /// <summary>
        /// Right corner of Starting Point
        /// </summary>
        [Browsable(false)]
        public override Point StartPointLeft
        {
            get
            {
                return (new Point(StartPoint.X, StartPoint.Y + DoubleVectorD[(DoubleVectorD.Length - 1)]));
            }
        }
        /// <summary>
        /// Left corner of Starting Point
        /// </summary>
        [Browsable(false)]
        public override Point StartPointRight
        {
            get
            {
                return (new Point(StartPoint.X, StartPoint.Y + DoubleVectorD[0]));
            }
        }
        #endregion

        #region Overwrite these empty variables from the BaseMap

        /// <summary>
        /// Length of the Map internaly in the same unit as the Start Point
        /// </summary>
        internal override double LengthOfMap
        {
            get
            {
                return (Length);
            }
        }

        /// <summary>
        /// Width of the Map internaly in the same unit as the Start Point
        /// </summary>
        internal override double WidthOfMap
        {
            get
            {
                return (Width);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// default constructur - taking the minimum table sizes
        /// </summary>
        public TableMap()
            : this(DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValue.Instance.Roads.Maps.MinTableSize)
        {
        }

        /// <summary>
        /// generate TableMap by passing the Size for VectorS and for Table D
        /// </summary>
        /// <param name="S"></param>
        /// <param name="D"></param>
        public TableMap(int S, int D)
        {
            //do range checks for S and D
            S = DefaultValue.RangeCheck<Int32>(S, DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValue.Instance.Roads.Maps.MaxTableSize);
            D = DefaultValue.RangeCheck<Int32>(D, DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValue.Instance.Roads.Maps.MaxTableSize);
            // Init must run before PrepareTableMap, because registering events needs the vectors
            // and table to exist.
            InitTableMap(S, D);
            // Registers this object to the change events of the new vectors and table, the same
            // step that runs after deserialization.
            PrepareTableMap(new StreamingContext());
        }
        #endregion


        /// <summary>
        /// Imports a MAT file containing a table map elements.
        /// </summary>
        /// <param name="FileName">The file name.</param>
        /// <returns>A \ref torneTec::ModelDesk::RoadGenerator::Data::TableMap "TableMap" element containing the data from the MAT file or <c>null</c> if an error occured.</returns>
        public static TableMap ImportMATFile(string FileName)
        {
            const string MATLAB_MAP_STRUCTURE_NAME = "map";

            TableMap ret = null;        // dynamic return value
            int type = -1;              // temporary variable for map type
            double[] S = null;          // temporary variable for real-valued nonnegative numbers for strictly increasing longitudinal vector
            double[] D = null;          // temporary variable for strictly increasing transversal vector
            Point start = new Point(-1, double.NegativeInfinity);// temporary variable for section start-point (-1 and -infinity: s0 and d0 not read)
            double[][] map = null;      // temporary variable for height / friction map

            MessageHandling.SubmitImportStarted("\'" + Properties.Resources.CustomHeightMapCategory + "\' or \'" + Properties.Resources.CustomFrictionMapCategory + "\'", FileName);

            try
            {
                torneTec.CSMatIO.Io.MatFileReader reader = new torneTec.CSMatIO.Io.MatFileReader(FileName);

                // Every struct named "map" in the file is read; if several are present, the values
                // from the last one overwrite earlier ones.
                foreach (torneTec.CSMatIO.Types.MLArray elemGen in reader.Data)
                {
                    if (elemGen.IsStruct)
                    {
                        torneTec.CSMatIO.Types.MLStructure elem = elemGen as torneTec.CSMatIO.Types.MLStructure;

                        if ((elem != null) && (elem.Name.Equals(MATLAB_MAP_STRUCTURE_NAME)))
                        {
                            torneTec.CSMatIO.Types.MLDouble typeBase = elem["type"] as torneTec.CSMatIO.Types.MLDouble;
                            torneTec.CSMatIO.Types.MLDouble sBase = elem["s"] as torneTec.CSMatIO.Types.MLDouble;
                            torneTec.CSMatIO.Types.MLDouble dBase = elem["d"] as torneTec.CSMatIO.Types.MLDouble;
                            torneTec.CSMatIO.Types.MLDouble vBase = elem["v"] as torneTec.CSMatIO.Types.MLDouble;
                            torneTec.CSMatIO.Types.MLDouble s0Base = elem["s0"] as torneTec.CSMatIO.Types.MLDouble;
                            torneTec.CSMatIO.Types.MLDouble d0Base = elem["d0"] as torneTec.CSMatIO.Types.MLDouble;

                            if (typeBase != null)
                            {
                                double[][] typeVal = typeBase.GetArray();
                                // The type is accepted only as a 1x1 array; any other shape leaves
                                // type at -1, which later fails as an undefined type.
                                if ((typeVal.Length == 1) && (typeVal[0].Length == 1))
                                {
                                    type = (int)typeVal[0][0];
                                }
                            }
                            else
                            {
                                MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingType);
                                return (null);
                            }

                            if (sBase != null)
                            {
                                double[][] sVal = sBase.GetArray();
                                if ((sVal.Length == 1) && (sVal[0].Length > 1))
                                {
                                    S = sVal[0];
                                }
                            }
                            else
                            {
                                MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingS);
                                return (null);
                            }

                            if (dBase != null)
                            {
                                double[][] dVal = dBase.GetArray();
                                if ((dVal.Length == 1) && (dVal[0].Length > 1))
                                {
                                    D = dVal[0];
                                }
                            }
                            else
                            {
                                MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapMissingD);
                                return (null);
                            }

                            if (vBase != null)
                            {
                                map = vBase.GetArray();
                            }
                            else
                            {
                                MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingV);
                                return (null);
                            }


                            if (s0Base != null)
                            {
                                double[][] sVal = s0Base.GetArray();
                                if ((sVal.Length == 1) && (sVal[0].Length == 1))
                                {
                                    start.X = sVal[0][0];
                                }
                            }
                            if (d0Base != null)
                            {
                                double[][] dVal = d0Base.GetArray();
                                if ((dVal.Length == 1) && (dVal[0].Length == 1))
                                {
                                    start.Y = dVal[0][0];
                                }
                            }
                        }
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                MessageHandling.SubmitIOError(FileName);
                MessageHandling.SubmitImportFailed(ex.Message);
                return (null);
            }

            catch (Exception ex)
            {
                MessageHandling.SubmitImportFailed(ex.Message);
                return (null);
            }

            // Reaching here with null vectors means no structure named "map" supplied usable s, d
            // and v fields; a missing field inside a found structure has already returned.
            if ((S == null) || (D == null) || (map == null))
            {
                MessageHandling.SubmitImportFailed(Properties.Resources.ImportStructureNotFound + ": \'" + MATLAB_MAP_STRUCTURE_NAME + "\'.");
                return (null);
            }

            // D and S are only assigned when they hold more than one element, so a one-element
            // vector leaves them null and fails the earlier null check instead of reaching the
            // short-vector branches.
            if (D.Length > 1)
            {
                // map.Length is the number of rows in v, which must equal the number of D entries.
                if (D.Length != map.Length)
                {
                    MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapsDifferentStartDTableWidth);
                    return (null);
                }
            }
            else
            {
                MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapShortD);
                return (null);
            }

            if (S.Length > 1)
            {
                // Only the first row of v is compared with the S length, so a later row that is
                // shorter or longer is not caught here.
                if (S.Length != map[0].Length)
                {
                    MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapsDifferentStartSTableLength);
                    return (null);
                }
            }
            else
            {
                MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapShortS);
                return (null);
            }

            // The longitudinal vector must start exactly at zero; an exact floating-point
            // comparison is used, so a value like 1e-12 is rejected.
            if (S[0] != 0.0)
            {
                MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapMissingS0);
                return(null);
            }

            // The lateral vector must contain zero somewhere between its first and last entry; the
            // first entry may be zero or negative and the last zero or positive.
            if (D[0] > 0.0 || D[D.Length - 1] < 0.0)
            {
                MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapRangeDExcludes0);
                return (null);
            }

            // Exactly one of s0 and d0 was read (a negative s0 counts as not read). This only
            // reports an unusual format and the import goes on.
            if ((start.X >= 0) == double.IsNegativeInfinity(start.Y))
            {
                MessageHandling.SubmitImportOfUnusualFormat(Properties.Resources.ImportTableMapIncompleteStartPoint);
            }

            // Each entry must be strictly greater than the previous one; starting from negative
            // infinity lets the first entry always pass, and an equal neighbour fails.
            double PreviousEntry = double.NegativeInfinity;
            for (int s = 0; s < S.Length; s++)
            {
                if (PreviousEntry >= S[s])
                {
                    MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapNonMonotonS);
                    return (null);
                }
                PreviousEntry = S[s];
            }

            PreviousEntry = double.NegativeInfinity;
            for (int d = 0; d < D.Length; d++)
            {
                if (PreviousEntry >= D[d])
                {
                    MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapNonMonotonD);
                    return (null);
                }
                PreviousEntry = D[d];
            }

            // The constructor clamps the sizes to the allowed table size, so a file with more or
            // fewer positions than a table holds is refused.
            if (!IsAllowedTableSize(S.Length, D.Length))
            {
                MessageHandling.SubmitImportFailed(string.Format(Properties.Resources.ImportTableMapSize, DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValue.Instance.Roads.Maps.MaxTableSize));
                return (null);
            }

            // Type 1 creates a friction map and type 2 a height map.
            switch (type)
            {
                case (int)MapTypes.FrictionMap:
                {
                    ret = new FrictionMap(S.Length, D.Length);
                    (ret as FrictionMap).FrictionMapTableType = FrictionMapType.Table;
                    break;
                }
                case (int)MapTypes.HeightMap:
                {
                    ret = new HeightMap(S.Length, D.Length);
                    break;
                }
                default:
                {
                    MessageHandling.SubmitImportFailed(Properties.Resources.ImportTableMapUndefinedType);
                    return (null);
                }
            }

            // A start point is applied only when both s0 and d0 were read; otherwise the new map
            // keeps the default start point from its constructor.
            if (start.X >= 0 && !double.IsNegativeInfinity(start.Y))
            {
                ret.StartPoint = new Point(start);
            }
            ret.VectorS.UpdateVector(S);
            ret.VectorD.UpdateVector(D);
            for (int s = 0; s < S.Length; s++)
            {
                for (int d = 0; d < D.Length; d++)
                {
                    // The MAT layout stores v as one row per D entry with one column per S entry,
                    // so the indices are swapped when copying into Map, which is indexed [s, d].
                    ret.Map[s, d] = map[d][s];
                }
            }
            ret.Name = System.IO.Path.GetFileNameWithoutExtension(FileName); // file name without directory and extension

            MessageHandling.SubmitImportSucceed();
            return (ret);
        }

        /// <summary>
        /// Both vector lengths lie within the allowed table sizes, inclusive.
        /// </summary>
        private static bool IsAllowedTableSize(int SLength, int DLength)
        {
            return (SLength >= DefaultValue.Instance.Roads.Maps.MinTableSize) && (SLength <= DefaultValue.Instance.Roads.Maps.MaxTableSize) &&
                   (DLength >= DefaultValue.Instance.Roads.Maps.MinTableSize) && (DLength <= DefaultValue.Instance.Roads.Maps.MaxTableSize);
        }

        #region factor methods that are used by the Table-Framework
        /// <summary>
        /// tablemap factor to what extend the type should be restricted to an enum.
        /// </summary>
        /// <param name="PropertyName"></param>
        /// <param name="EnumType"></param>
        /// <param name="EnumValue"></param>
        /// <returns></returns>
        public virtual bool IsValidEnumValue(string PropertyName, System.Type EnumType, object EnumValue)
        {
            // Only the texture type is restricted; other enum properties keep all their values.
            if (PropertyName != "TextureType" || !(EnumValue is TextureType))
            {
                return (true);
            }
            // Only TextureType.None is offered in the editor; all other texture values are hidden.
            if ((TextureType)EnumValue == TextureType.None)
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }
        #endregion

        #region Public member functions

        /// <summary>
        /// this function adds a default format string - overwrite this function to add some own format here
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return (base.ToString() + "   |   " + Resources.TableMapTextureType + ": " + TextureType);
        }

        /// <summary>
        /// copy all content from the passed Item into this one - it is ass also the types are the same
        /// </summary>
        /// <param name="Item"></param>
        public override void CopyFrom(Element Item)
        {
            base.CopyFrom(Item);

            // The vectors, table and interpolation are copied only when the source is also a
            // TableMap; other elements copy only the base data.
            if (Item is TableMap)
            {
                this.VectorD.CopyFrom(((TableMap)Item).VectorD);
                this.VectorS.CopyFrom(((TableMap)Item).VectorS);
                this.Map.CopyFrom(((TableMap)Item).Map);
                this.TableEntryInterpolation = ((TableMap)Item).TableEntryInterpolation;
            }
        }

        /// <summary>
        /// implementation of the Matfile writing
        /// </summary>
        /// <returns>the Matfile as double vector with data</returns>
        public override double[] WriteMAT()
        {
            // Layout: five header values, then the S vector, the D vector, and the values written
            // S-major. Example: 3 S entries and 2 D entries give 5 + 2 + 3 + 6 = 16 values.
            double[] ret = new double[(5 + VectorD.Row + VectorS.Column + (VectorS.Column * VectorD.Row))];

            Table verticalWriteVector = new Table();
            verticalWriteVector.CopyFrom(VectorS);
            // The S vector is shifted so it starts at zero, and the start point moves by the same
            // amount.
            double SShift = -VectorS[0,0];
            for (int s = 0; s < verticalWriteVector.Column; s++)
            {
                verticalWriteVector[s, 0] = verticalWriteVector[s, 0] + SShift;
            }
            Table horizontalWriteVector = new Table();
            horizontalWriteVector.CopyFrom(VectorD);

            double DShift = -VectorD[0,0];
            for (int d = 0; d < horizontalWriteVector.Row; d++)
            {
                horizontalWriteVector[0, d] = horizontalWriteVector[0, d] + DShift;
            }
            // The Y start moves to the first D entry, so each row keeps its lateral position.
            Point NewStart = new Point(StartPoint.X + SShift, StartPoint.Y - DShift);

            ret[0] = 55555.0;
            ret[1] = NewStart.X;
            ret[2] = NewStart.Y;
            ret[3] = verticalWriteVector.Column;                                //S Size
            ret[4] = horizontalWriteVector.Row;                                //D Size

            int offset = 5;
            for (int i = 0; i < verticalWriteVector.Column; i++)          //. (S)
            {
                ret[i + offset] = verticalWriteVector[i, 0];
            }
            offset += verticalWriteVector.Column;
            for (int i = 0; i < horizontalWriteVector.Row; i++)           //. (D)
            {
                ret[i + offset] = horizontalWriteVector[0, i];
            }
            offset += VectorD.Row;
            for (int i = 0; i < VectorS.Column; i++)                     //. Values
            {
                for (int j = 0; j < VectorD.Row; j++)
                {
                    // Values are stored S-major: all D entries for the first S entry come first,
                    // then those for the next one.
                    ret[i * VectorD.Row + j + offset] = Map[i, j];
                }
            }

            return (ret);
        }

        public bool ReadMATFile(string FilePath)
        {
            TableMap ImportedMap = ImportMATFile(FilePath);

            if (ImportedMap == null)
            {
                return (false);
            }
            else
            {
                // Only the vectors and values are taken from the imported map; its name, start
                // point and type are not copied here.
                return (UpdateMapContent(ImportedMap.DoubleVectorS, ImportedMap.DoubleVectorD, ImportedMap.DoubleMap));
            }
        }

        /// <summary>
        /// Exports a TableMap to a matlab file that holds a struct with 6 arrays inside.
        /// </summary>
        /// <param name="FilePath">The file name of the *mat-file</param>
        /// <returns>true if export successful</returns>
        public bool ExportMATFile(string FilePath)
        {
            MessageHandling.SubmitExportStarted(LocalizedTypeName, FilePath);

            // s and d are written as 1xN row vectors, the shape ImportMATFile requires when
            // reading them back.
            double[][] correctS = new double[1][];
            correctS[0] = new double[VectorS.Column];
            for(int i = 0; i < VectorS.Column; i++)
            {
                correctS[0][i] = VectorS[i, 0];
            }
            double[][] correctD = new double[1][];
            correctD[0] = new double[VectorD.Row];
            for(int i = 0; i < VectorD.Row; i++)
            {
                correctD[0][i] = VectorD[0, i];
            }
            // v is written with one row per D entry and one column per S entry, matching what
            // ImportMATFile expects.
            double[][] correctVD = new double[VectorD.Row][];
            for(int i = 0; i < VectorD.Row; i++)
            {
                correctVD[i] = new double[VectorS.Column];
                for(int j = 0; j < VectorS.Column; j++)
                {
                    correctVD[i][j] = this[j,i];
                }
            }

            torneTec.CSMatIO.Types.MLStructure MapStructure = new torneTec.CSMatIO.Types.MLStructure("map", new int[] { 1, 1 });
            MapStructure["type", 0] = new torneTec.CSMatIO.Types.MLDouble("type", new double[1][] { new double[] { (int)Type } });
            MapStructure["v", 0] = new torneTec.CSMatIO.Types.MLDouble("v", correctVD);
            MapStructure["s", 0] = new torneTec.CSMatIO.Types.MLDouble("s", correctS);
            MapStructure["d", 0] = new torneTec.CSMatIO.Types.MLDouble("d", correctD);
            MapStructure["s0", 0] = new torneTec.CSMatIO.Types.MLDouble("s0", new double[1][] { new double[] { StartPoint.X } });
            MapStructure["d0", 0] = new torneTec.CSMatIO.Types.MLDouble("d0", new double[1][] { new double[] { StartPoint.Y } });
            
            List<torneTec.CSMatIO.Types.MLArray> MATOutput = new List<torneTec.CSMatIO.Types.MLArray>();
            MATOutput.Add(MapStructure);
            
            try
            {
                string FilenameWithExtension = SerializeHelper.FormatFilePath(FilePath, GeneralSettings.FileExtentionMatfile); 
                torneTec.CSMatIO.Io.MatFileWriter writer = new torneTec.CSMatIO.Io.MatFileWriter(FilenameWithExtension, MATOutput, true);
                MessageHandling.SubmitExportSucceed();
                return (true);
            }
            catch (System.IO.IOException ex)
            {
                MessageHandling.SubmitIOError(FilePath);
                MessageHandling.SubmitExportFailed(ex.Message);
                return (false);
            }
            catch (Exception ex)
            {
                MessageHandling.SubmitExportFailed(ex.Message);
                return (false);
            }
        }

        public void AddSColumn(int Position)
        {
            // A request that would exceed the maximum table size is ignored without any message.
            if ((VectorS.Column + 1) > DefaultValue.Instance.Roads.Maps.MaxTableSize)
            {
                return;
            }
            else
            {
                // The position is clamped to 0..Column, so an insertion at Column appends at the
                // end.
                Position = DefaultValue.RangeCheck<int>(Position, 0, VectorS.Column);

                // The vector and the table are changed at the same position so their sizes stay
                // equal.
                m_VectorS.AddColumn(Position);
                m_Map.AddColumn(Position);
            }
        }

        public void RemoveSColumn(int Position)
        {
            // A map is never shrunk below the minimum table size; the request is ignored silently.
            if (VectorS.Column <= DefaultValue.Instance.Roads.Maps.MinTableSize)
            {
                return;
            }
            else
            {
                // A position past the end is clamped to the last column.
                Position = DefaultValue.RangeCheck<int>(Position, 0, VectorS.Column - 1);

                m_VectorS.DeleteColumn(Position);
                m_Map.DeleteColumn(Position);
            }
        }

        public void AddDRow(int Position)
        {
            if ((VectorD.Row + 1) > DefaultValue.Instance.Roads.Maps.MaxTableSize)
            {
                return;
            }
            else
            {
                Position = DefaultValue.RangeCheck<int>(Position, 0, VectorD.Row);
                
                // The D vector and the table rows are kept in step so that each D entry keeps one
                // table row.
                m_VectorD.AddRow(Position);
                m_Map.AddRow(Position);

            }
        }

        public void RemoveDRow(int Position)
        {
            if (VectorD.Row <= DefaultValue.Instance.Roads.Maps.MinTableSize)
            {
                return;
            }
            else
            {
                Position = DefaultValue.RangeCheck<int>(Position, 0, VectorD.Row - 1);
                // The D vector and the table rows are removed together so their sizes stay equal.
                m_VectorD.DeleteRow(Position);
                m_Map.DeleteRow(Position);
            }
        }

        public bool UpdateMapContent(double[] S, double[] D, double[,] Map)
        {
            // The Map array must hold exactly S.Length * D.Length values; its shape is checked
            // further down.
            if ((S == null) || (D == null) || (Map == null) || ((S.Length * D.Length) != Map.Length))
            {
                return (false);
            }
            else
            {
                // Both vector lengths must lie within the allowed table sizes, inclusive.
                if (!IsAllowedTableSize(S.Length, D.Length))
                {
                    return (false);
                }
                try
                {
                    //need to check like that. If given matrix is smaller in some dimension we will just get
                    //first exception if we do not check this this way.
                    // e.g. S.Length == 4 and D.Length == 33 and Map.Length is 132 (fine) but would cause an exception  -> undesered behavior
                    if (((S.Length - 1) != Map.GetUpperBound(0)) || ((D.Length - 1) != Map.GetUpperBound(1)))
                    {
                        return (false);
                    }
                }
                catch
                {
                    return (false);
                }
                // Everything is built into new objects first, so the current map stays unchanged
                // when any check or vector update fails.
                VectorS newS = new VectorS(S.Length);
                VectorD newD = new VectorD(D.Length);
                Table newMap = new Table(S.Length, D.Length);
                newMap.MinimalAllowedValue = m_Map.MinimalAllowedValue;
                newMap.MaximalAllowedValue = m_Map.MaximalAllowedValue;

                if (newS.UpdateVector(S) == false)
                {
                    return (false);
                }
                if (newD.UpdateVector(D) == false)
                {
                    return (false);
                }

                //all values should now be okay
                for (int i = 0; i < S.Length; i++)
                {
                    for (int j = 0; j < D.Length; j++)
                    {
                        newMap[i, j] = Map[i, j];
                    }
                }

                //now write back all
                DeregisterFromEvents();
                
                m_VectorS = newS;
                m_VectorD = newD;
                m_Map = newMap;

                RegisterToEvents();

                EmitPropertyChangedEvent(new PropertyChangedEventArgs("Width"));
                EmitPropertyChangedEvent(new PropertyChangedEventArgs("Length"));
                EmitObjectChanged(this, new EventArgs());

                return (true);
            }
        }

        public double this[int S, int D]
        {
            get
            {
                return (m_Map[S,D]);
            }
            set
            {
                m_Map[S, D] = value;
            }
        }

        /// <summary>
        /// indexer access to the vector - use either S or D as vector[0] 
        /// </summary>
        /// <param name="VectorName">"S" or "D"</param>
        /// <returns></returns>
        public double this[String VectorName, int Index]
        {
            get
            {
                // Any name other than "S", in any letter case, selects the D vector.
                if (VectorName.ToUpper() == "S")
                {
                    return (this.VectorS[Index]);
                }
                else
                {
                    return (this.VectorD[Index]);
                }
            }
            set
            {
                if (VectorName.ToUpper() == "S")
                {
                    this.VectorS[Index] = value;
                }
                else
                {
                    this.VectorD[Index] = value;
                }
            }
        }


        #endregion

        /// <summary>
        /// refresh internal event handler - called after serializer and deserializer. Should be overwritten to create new internal variables
        /// </summary>
        internal override void RefreshInternalEventHandler()
        {
            RegisterToEvents();
            base.RefreshInternalEventHandler();
        }

        /// <summary>
        /// initialize everything before its read from a serialized frame
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing]
        private void InitTableMap(StreamingContext c)
        {
            InitTableMap(DefaultValue.Instance.Roads.Maps.MinTableSize, DefaultValue.Instance.Roads.Maps.MinTableSize);
        }

        /// <summary>
        /// after serialization actually call all needed child-events
        /// </summary>
        /// <param name="c"></param>
        [OnDeserialized]
        private void PrepareTableMap(StreamingContext c)
        {
            // After deserialization the vectors and table are new instances, so their change
            // events must be hooked again.
            RegisterToEvents();

        }

        private void InitTableMap(int S, int D)
        {
            m_VectorS = new VectorS(S);
            m_VectorD = new VectorD(D);
            m_Map = new Table(S, D);

            VectorS.MakeEquidistant(DefaultValue.Instance.Roads.Maps.Length);
            VectorD.MakeEquidistant(DefaultValue.Instance.Roads.Maps.Width);

            m_TableEntryInterpolation = InterpolationTypes.Linear;
            
            m_TextureType = TextureType.None;
        }

        /// <summary>
        /// detach all child-events from all members
        /// </summary>
        private void DeregisterFromEvents()
        {
            m_VectorS.PropertyChanged -= new PropertyChangedEventHandler(VectorS_PropertyChanged);
            m_VectorD.PropertyChanged -= new PropertyChangedEventHandler(VectorD_PropertyChanged);
            m_Map.PropertyChanged -= new PropertyChangedEventHandler(Map_PropertyChanged);
        }

        private void RegisterToEvents()
        {
            // Removing the handlers first keeps each handler attached only once even if this
            // method is called repeatedly.
            DeregisterFromEvents();    //kind of a failover if someone registers twice

            m_VectorS.PropertyChanged += new PropertyChangedEventHandler(VectorS_PropertyChanged);
            m_VectorD.PropertyChanged += new PropertyChangedEventHandler(VectorD_PropertyChanged);
            m_Map.PropertyChanged += new PropertyChangedEventHandler(Map_PropertyChanged);
        }

        private void VectorS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("VectorS"));
        }

        private void VectorD_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("VectorD"));
        }

        private void Map_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EmitPropertyChangedEvent(new PropertyChangedEventArgs("Map"));
        }
    }
}
