using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.Common.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;
using torneTec.ModelDesk.RoadGenerator.Data.Messages;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.ReferenceLineExporter;
using torneTec.ModelDesk.RoadGenerator.Data.Serialization;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
	/// <summary>
	/// Class representing a road including all roadinformation.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Road")]
	public class Road : DetailedElement
	{
		/// <summary>
		/// Hardcoded maximum offset between the XY-coordinates of the start and the end of the road.
		/// </summary>
		private const double MaximumClosedRoadOffset = 0.1;
		#region Fields
		#region Serialized fields
		/// <summary>
		/// Serialized version of the ClosedRoad-property
		/// </summary>
		[DataMember(Name = "RoadClosed")]
		private bool m_RoadClosed;

		/// <summary>
		/// Stores the rule about when changes in the reference line are supposed to be reflected in all other sections.
		/// </summary>
		private ApplyRulesTypes m_ApplyRules;
		#endregion Serialized fields

		/// <summary>
		/// The current surface information assigned to the road.
		/// </summary>
		private Surface m_SurfaceCondition;
		/// <summary>
		/// The vector all other segments are based upon.
		/// </summary>
		private SplineVector m_StartParameter;

		/// <summary>
		/// The current interpretation of all lines
		/// </summary>
		private LineInterpretationTypes m_LineInterpretation;

		#region Serialized fields
		/// <summary>
		/// The list of all userdefined signals.
		/// </summary>
		[DataMember(Name = "UserSignals")]
		private UserSignalList m_UserSignals;

		/// <summary>
		/// Stores all <see cref="LaneSection"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "LaneSections")]
		private AppendableItemHandler<LaneSection> m_LaneSections;
		/// <summary>
		/// Stores all <see cref="Height"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "Heights")]
		private HeightHandler m_Heights;
		/// <summary>
		/// Stores all <see cref="Segment"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "Segments")]
		private SegmentHandler m_Segments;
		/// <summary>
		/// Stores all <see cref="BaseMap"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "Maps")]
		private BaseMapHandler m_Maps;
		/// <summary>
		/// Stores all <see cref="LateralSlope"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "LateralSlopes")]
		private LateralSlopeHandler m_LateralSlopes;
		/// <summary>
		/// Stores all <see cref="Objects"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "Objects")]
		private ReplaceableItemHandler<Point, Objects> m_Objects;
		/// <summary>
		/// Stores all <see cref="EnvironmentSection"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[DataMember(Name = "EnvironmentSection")]
		private EnvironmentSectionHandler m_EnvironmentSections;

		/// <summary>
		/// Serialized version of the Road
		/// </summary>
		private double m_Version;
		#endregion Serialized fields

		/// <summary>
		/// Stores the interpolation type for heights
		/// </summary>
		private InterpolationTypes m_HeightInterpolation;

		/// <summary>
		/// Flag whether the road itself has been changed.
		/// </summary>
		private bool m_IsModified = true;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Constructor of the class <see cref="Road"/> using the default values.
		/// </summary>
		public Road()
		{
			// Not-Serialized parts of the class read from the config
			InitRoad(new StreamingContext());
			// InitRoad has just replaced every collection with an empty one, and PrepareRoad now
			// adds the defaults (one straight segment, a height and a slope at s = 0, a start and
			// an end lane section and environment section, and the default user signals),
			// registers the handlers and clears IsModified. A new road therefore ends in the same
			// state as a loaded one.
			PrepareRoad(new StreamingContext());
		}

		/// <summary>
		/// Constructor of the class <see cref="Road"/>.
		/// </summary>
		/// <param name="NewName">The name of the new road</param>
		public Road(string NewName) : this()
		{
			// With a null name the road keeps the name "New Road" set by InitRoad, and IsModified
			// stays false as PrepareRoad left it.
			if (NewName != null)
			{
				Name = NewName;
				// The flag is cleared after the rename, so a road created with a name starts out
				// unmodified even when the rename raised a change notification, which the
				// EmitPropertyChangedEvent override turns into IsModified = true.
				IsModified = false;
			}
		}
		#endregion Constructors
		#region Properties
		/// <summary>
		/// The name of the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadName")]
		[LocalizedDescription("RoadNameDescription")]
		[HelpID(528482402)]
		[ReadOnly(true)]
		public override string Name
		{
			get
			{
				// Overridden only to attach the road-specific grid attributes; the value itself is
				// kept in the base class. Author, Description and CreationDate below follow the
				// same pattern.
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		/// <summary>
		/// The author of the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadAuthor")]
		[LocalizedDescription("RoadAuthorDescription")]
		[HelpID(528482403)]
		public override string Author
		{
			get
			{
				return base.Author;
			}
			set
			{
				base.Author = value;
			}
		}

		/// <summary>
		/// The description of the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadDescription")]
		[LocalizedDescription("RoadDescriptionDescription")]
		[HelpID(528482404)]
		public override string Description
		{
			get
			{
				return base.Description;
			}
			set
			{
				base.Description = value;
			}
		}

		/// <summary>
		/// The creation date of the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadCreationDate")]
		[LocalizedDescription("RoadCreationDateDescription")]
		[HelpID(528482405)]
		public override DateTime CreationDate
		{
			get
			{
				return base.CreationDate;
			}
			set
			{
				base.CreationDate = value;
			}
		}

		/// <summary>
		/// The version of the file.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[DataMember(Name = "FileVersion")]
		public string FileVersion
		{
			get
			{
				// The getter always returns this fixed string, and the setter below throws away
				// whatever is assigned. A value read from a file therefore never changes what the
				// next save writes.
				return "2.5";
			}
			set
			{
			}
		}

		/// <summary>
		/// True, if the road has been changed, but these modifications are not saved yet.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public bool IsModified
		{
			get
			{
				// The non-short-circuit | reads every flag, and the result is true if the road
				// itself or any of the seven handlers is modified. The user signal list is not
				// part of this expression; its changes reach the road's own flag through
				// UserSignals_PropertyChanged.
				return (m_IsModified | EnvironmentSections.IsModified | Heights.IsModified
					   | LaneSections.IsModified | LateralSlopes.IsModified | Maps.IsModified
					   | Objects.IsModified | Segments.IsModified);
			}
			internal set
			{
				// Setting true marks only the road's own flag and leaves the handler flags as they
				// are. Setting false also clears all seven handler flags, so the getter then
				// returns false.
				m_IsModified = value;
				if (!value)
				{
					EnvironmentSections.IsModified = false;
					Heights.IsModified = false;
					LaneSections.IsModified = false;
					LateralSlopes.IsModified = false;
					Maps.IsModified = false;
					Objects.IsModified = false;
					Segments.IsModified = false;
				}
			}
		}

		/// <summary>
		/// Getter and setter for closed road property.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadRoadClosed")]
		[LocalizedDescription("RoadRoadClosedDescription")]
		[SortOrder(150)]
		[HelpID(528482406)]
		[ReadOnly(true)]
		public bool RoadClosed
		{
			get { return m_RoadClosed; }
			set
			{
				// Only a real change raises an event, and the EmitPropertyChangedEvent override
				// turns that event into IsModified = true. Segment change handlers reset this
				// property to false while MayModifyFlagRoadClosed is true; only CloseRoad sets it
				// to true after loading.
				if (RoadClosed != value)
				{
					m_RoadClosed  = value;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("RoadClosed"));
				}
			}
		}

		/// <summary>
		/// Noneditable property for the subsequent changes in the reference line.
		/// </summary>
		[ReadOnly(false)]
		[Browsable(false)]
		public ApplyRulesTypes ApplyRules
		{
			get { return m_ApplyRules; }
			set
			{
				// InitRoad sets this to Never and PrepareRoad sets it to Always at the very end.
				// While it is Never, SegmentListChangedEventHandler rebuilds the end sections but
				// stops before shifting any heights, slopes, sections, maps or objects.
				if (ApplyRules != value)
				{
					m_ApplyRules = value;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("ApplyRules"));
				}
			}
		}

		/// <summary>
		/// The current surface of the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadSurfaceCondition")]
		[LocalizedDescription("RoadSurfaceConditionDescription")]
		[SortOrder(130)]
		[HelpID(528482407)]
		[DataMember(Name = "SurfaceCondition")]
		public Surface SurfaceCondition
		{
			get
			{
				return m_SurfaceCondition;
			}
			set
			{
				// The value must not be null, because the change handler is attached to the new
				// object. The handler is removed from the old surface first, so later edits to a
				// replaced surface no longer mark this road as modified.
				if (SurfaceCondition != value)
				{
					m_SurfaceCondition.PropertyChanged -= ReactOnSurfaceChanged;
					m_SurfaceCondition = value;
					m_SurfaceCondition.PropertyChanged += ReactOnSurfaceChanged;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("SurfaceCondition"));
				}
			}
		}

		/// <summary>
		/// The initial vector of a road.
		/// </summary>
		[DataMember(Name = "StartParameter")]
		[Browsable(false)]
		public SplineVector StartParameter
		{
			get
			{
				return m_StartParameter;
			}
			set
			{
				// A null vector is ignored without any message, and the current start vector stays
				// in place.
				if (value == null)
				{
					return;
				}
				if (m_StartParameter != value)
				{
					// The handler moves from the old vector to the new one, and then
					// ReactOnStartParameterChanged is called directly with null arguments. This
					// pushes a copy of the new vector into the segment handler and raises the
					// StartParameter and RoadStartParameter change events.
					m_StartParameter.PropertyChanged -= ReactOnStartParameterChanged;
					m_StartParameter = value;
					m_StartParameter.PropertyChanged += ReactOnStartParameterChanged;
					ReactOnStartParameterChanged(null, null);
				}
			}
		}

		/// <summary>
		/// All start parameters which define the start of a road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadRoadStartParameter")]
		[LocalizedDescription("RoadRoadStartParameterDescription")]
		[SortOrder(140)]
		[HelpID(528482408)]
		public RoadStartParameter RoadStartParameter
		{
			get
			{
				// Each read builds a new wrapper from the start vector and the height and slope
				// items at s = 0. The setter below does nothing, so assigning this property has no
				// effect on the road.
				return new RoadStartParameter(m_StartParameter, Heights[0.0], LateralSlopes[0.0]);
			}
			set
			{
			}
		}

		/// <summary>
		/// The current interpretation of all lines
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadLineInterpretation")]
		[LocalizedDescription("RoadLineInterpretationDescription")]
		[SortOrder(160)]
		[HelpID(528482409)]
		[DataMember(Name = "LineInterpretation")]
		public LineInterpretationTypes LineInterpretation
		{
			get { return m_LineInterpretation; }
			set
			{
				// This interpretation is passed to LaneSection.WriteMAT during the MAT export and
				// to LaneSection.Width in CheckRoadHeight, so changing it changes both the
				// exported lane data and the computed widths.
				if (LineInterpretation != value)
				{
					m_LineInterpretation = value;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("LineInterpretation"));
				}
			}
		}

		/// <summary>
		/// List of all signals.
		/// </summary>
		[SortOrder(110)]
		[HelpID(528482410)]
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadUserSignals")]
		[LocalizedDescription("RoadUserSignalsDescription")]
		public UserSignalList UserSignals
		{
			get
			{
				// Read-only: the list object is created only in InitRoad, and both the import
				// below and CopyFrom copy signals into this same instance.
				return m_UserSignals;
			}
		}

		/// <summary>
		/// Gets or sets the import signals property that performs a signal import when accessing it.
		/// </summary>
		[ExtendedActionButton("UserSignalEditButton",typeof(Properties.Resources),ActionButtonType.Button)]
		[LocalizedDisplayName("RoadImportUserSignals")]
		[SortOrder(120)]
		[LocalizedCategory("RoadCategory")]
		[HelpID(528482411)]
		[LocalizedDescription("RoadImportUserSignalsDescription")]
		public bool ImportUserSignals
		{
			get
			{
				// Always returns false; the property only carries the grid action button.
				// Assigning any value, true or false, opens the import dialog in the setter.
				return false;
			}
			set
			{
				OpenFileDialog OpenFileDlg = new OpenFileDialog();

				// Set filter for extensions
				OpenFileDlg.DefaultExt = ".rd";
				// The filter is the road document filter, so the user picks a saved road file and
				// only its user signals are taken from it.
				OpenFileDlg.Filter = Resources.Document_Road_FileFilter;
				OpenFileDlg.Title = Resources.ImportUserSignalDialog;

				// Show dialog
				DialogResult Result = OpenFileDlg.ShowDialog();

				// Did the user choose a file?
				if (Result == DialogResult.OK)
				{
					// The whole road is deserialized just to read its signals. DeSerializeRoad
					// returns null for a missing file or a failed load; it reports the failed load
					// itself but says nothing about a missing file.
					Road DeserializedRoad = DeSerializeRoad(OpenFileDlg.FileName);
					if (DeserializedRoad != null)
					{
						// Copy all signals from the deserialized road
						Element.CopyFrom(UserSignals, DeserializedRoad.UserSignals);

						// Called after the copy, so it works on the signals that were just copied
						// in.
						UserSignals.UpdateUserSignalIndex();
					}
					else
					{
						// Also reached when the chosen file no longer exists, because
						// DeSerializeRoad returns null for that case without submitting a message.
						Messages.MessageHandling.SubmitIOError(OpenFileDlg.FileName);
					}
				}

				// The dialog holds window resources, so it is released after each use.
				OpenFileDlg.Dispose();
			}
		}

		/// <summary>
		/// Stores all <see cref="LaneSection"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public AppendableItemHandler<LaneSection> LaneSections
		{
			// Like the handler accessors below, this returns the instance created in InitRoad.
			// CopyFrom copies into these instances instead of replacing them, so event
			// subscriptions made in RegisterEventHandler stay valid.
			get { return m_LaneSections; }
		}

		/// <summary>
		/// Stores all <see cref="Height"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public HeightHandler Heights
		{
			get { return m_Heights; }
		}

		/// <summary>
		/// Stores all <see cref="Segment"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public SegmentHandler Segments
		{
			get { return m_Segments; }
		}

		/// <summary>
		/// Stores all <see cref="BaseMap"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public BaseMapHandler Maps
		{
			get { return m_Maps; }
		}

		/// <summary>
		/// Stores all <see cref="LateralSlope"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public LateralSlopeHandler LateralSlopes
		{
			get { return m_LateralSlopes; }
		}

		/// <summary>
		/// Stores all <see cref="Objects"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public ReplaceableItemHandler<Point, Objects> Objects
		{
			get { return m_Objects; }
		}

		/// <summary>
		/// Stores all <see cref="EnvironmentSection"/> objects used in the current <see cref="Road"/>.
		/// </summary>
		[Browsable(false)]
		public EnvironmentSectionHandler EnvironmentSections
		{
			get { return m_EnvironmentSections; }
		}

		/// <summary>
		/// The serialized version of the road
		/// </summary>
		[DataMember(Name = "Version")]
		[Browsable(false)]
		[SortOrder(5)]
		public double Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				// A numeric version kept separately from the fixed FileVersion string. InitRoad
				// starts it at 1.0, and CopyFrom takes it over from the source road.
				if (Version != value)
				{
					m_Version = value;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("Version"));
				}
			}
		}

		/// <summary>
		/// Gets the value representing the type of height interpolation being applied in the road.
		/// </summary>
		[LocalizedCategory("RoadCategory")]
		[LocalizedDisplayName("RoadHeightInterpolation")]
		[LocalizedDescription("RoadHeightInterpolationDescription")]
		[SortOrder(170)]
		[HelpID(528482412)]
		[DataMember(Name = "HeightInterpolation")]
		public InterpolationTypes HeightInterpolation
		{
			get
			{
				// Reads the value from the height handler, not from m_HeightInterpolation. That
				// field only caches the last known value so that PrepareRoad and
				// Heights_PropertyChanged can push or detect a change.
				return Heights.HeightInterpolation;
			}
			set
			{
				if (Heights.HeightInterpolation != value)
				{
					// The road stops listening to the height handler while it changes the
					// handler's value. Otherwise Heights_PropertyChanged would also react to this
					// change, and a second HeightInterpolation event would be raised alongside the
					// one below.
					Heights.PropertyChanged -= Heights_PropertyChanged;
					Heights.HeightInterpolation = value;
					m_HeightInterpolation = value;
					Heights.PropertyChanged += Heights_PropertyChanged;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("HeightInterpolation"));
				}
			}
		}

		/// <summary>
		/// The length of the road.
		/// </summary>
		[Browsable(false)]
		public double Length
		{
			get
			{
				// The end of the last segment gives the length. For example, a last segment
				// starting at s = 120 with length 30 gives 150. This relies on at least one
				// segment existing, which PrepareRoad ensures.
				return Segments.LastItem.S + Segments.LastItem.Length;
			}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Method to serialize a road to a file.
		/// </summary>
		/// <param name="RoadToSerialize">The road that is supposed to be serialized.</param>
		/// <param name="RoadPath">The Path of the file the road shall be serialized to.</param>
		/// <param name="AllowOverwrite">Flag if the method is allowed to replace already existing files.</param>
		/// <returns>True if the serialization was successful, false if not.</returns>
		public static bool SerializeRoad(Road RoadToSerialize, string RoadPath, bool AllowOverwrite)
		{
			// Both arguments are checked before the try block, so a null argument reaches the
			// caller as an exception instead of being reported as an I/O error.
			if (RoadToSerialize == null || RoadPath == null)
			{
				throw new ArgumentNullException();
			}

			// Serializing road
			try
			{
				// Check for existence and permission to overwrite
				if (File.Exists(RoadPath) && !AllowOverwrite)
				{
					// An existing file without permission to overwrite returns false without any
					// message, and no companion files are written.
					return false;
				}

				// A road without a name takes the file name without its extension; for example,
				// saving to "track.rd" names the road "track".
				if (RoadToSerialize.Name.Equals(String.Empty))
				{
					RoadToSerialize.Name = Path.GetFileNameWithoutExtension(RoadPath);
				}

				// serialize into memory first and replace the file only then, so a failed serialization keeps it
				MemoryStream RoadXml = new MemoryStream();
				// File.Delete does nothing when the path does not exist, so the first save of a
				// new file passes through this step. The file is written only after the road has
				// been fully serialized into memory.
				SerializeHelper.Serialize(RoadXml, RoadToSerialize);
				File.Delete(RoadPath);
				File.WriteAllBytes(RoadPath, RoadXml.ToArray());

				// now everything has been serialized
				RoadToSerialize.IsModified = false;
			}
			catch
			{
				// Any exception in this block, including a failure inside the serializer, is
				// reported as an I/O error for RoadPath. The method then returns false, and
				// neither the .ref nor the .mat file is written.
				MessageHandling.SubmitIOError(RoadPath);
				return false;
			}

			// Check if file is supposed to be generated
			int ReferenceLineFlag = 0;
			try
			{
				// If the profile service is missing or does not implement IProfile2, the as-cast
				// gives null and the next call throws. The empty catch then leaves
				// ReferenceLineFlag at 0, so the reference-line export is skipped.
				IProfile2 RoadGeneratorProfile = (new torneTec.Common.ServiceProvider.ServiceProviderClass()).
				    GetService(typeof(torneTec.Common.Serialization.IProfile).GUID) as torneTec.Common.Serialization.IProfile2;
				RoadGeneratorProfile = RoadGeneratorProfile.CreateSubProfile("RoadGenerator");
				// The current value 0 is passed as the default, so a missing
				// "GenerateReferenceLine" entry also means no .ref file.
				ReferenceLineFlag = RoadGeneratorProfile.get_ProfileInt("Options", "GenerateReferenceLine", ReferenceLineFlag);
			}
			catch
			{
				// ignore it
			}

			if (0 != ReferenceLineFlag)
			{
				// Serializing reference line
				try
				{
					// The .ref path is derived from RoadPath, and any old file at that path is
					// removed before the exporter writes a new one.
					string FileName = SerializeHelper.FormatFilePath(RoadPath, ".ref");
					File.Delete(FileName);

					ReferenceLineExporter.ReferenceLineExporter Exporter = new ReferenceLineExporter.ReferenceLineExporter(RoadToSerialize);
					SerializeHelper.Serialize(FileName, Exporter);
				}
				catch (Exception E) when (E is IOException || E is UnauthorizedAccessException)
				{
					// Only I/O and access errors are caught here; any other exception from the
					// exporter reaches the caller, even though the road file has already been
					// written.
					MessageManager.Instance.Submit(new DATA_REFERENCELINE_EXPORT_FAILED());
				}
			}

			// Serializing mat-file
			try
			{
				// The .mat export always runs, whatever the profile says about the reference line.
				string FileName = SerializeHelper.FormatFilePath(RoadPath, ".mat");
				File.Delete(FileName);

				// WriteMATFile formats the .mat path again and catches its own write errors,
				// reporting them as I/O errors. The catch below therefore mainly handles a failing
				// delete of the old file.
				RoadToSerialize.WriteMATFile(FileName);
			}
			catch (Exception E) when (E is IOException || E is UnauthorizedAccessException)
			{
				MessageManager.Instance.Submit(new DATA_ROADVECTOR_EXPORT_FAILED());
			}

			// True means the road file was written; a failed .ref or .mat export is only reported
			// and does not change the result.
			return true;
		}

		/// <summary>
		/// Deserializes a Road from an XML-File
		/// </summary>
		/// <param name="FileName">The path to the serialized Road</param>
		/// <returns>A deserialized Road, null if the Road could not be deserialized</returns>
		public static Road DeSerializeRoad(string FileName)
		{
			if (FileName == null)
			{
				// A null path returns null without a message, the same as a missing file below.
				return null;
			}

			Road Rd = null;
			try
			{
				if (!File.Exists(FileName))
				{
					return null;
				}

				// Any parse or content error ends in the generic catch below and is reported with
				// the exception text.
				Rd = SerializeHelper.Deserialize<Road>(FileName);
			}
			catch (IOException)
			{
				// I/O problems get the I/O message; every other exception is treated as an invalid
				// XML format.
				MessageHandling.SubmitIOError(FileName);
				return null;
			}
			catch (Exception E)
			{
				MessageHandling.SubmitInvalidXMLFormat(FileName, E.Message);
				return null;
			}

			return Rd;
		}

		/// <summary>
		/// Checks if the given Road-File is valide and not only parseable.
		/// </summary>
		/// <param name="FileName">File path of the Road-Document.</param>
		/// <returns></returns>
		public static bool IsRoadValid(String FileName)
		{
			try
			{
				// File.Exists returns false for a null path, so a null FileName ends here rather
				// than in the catch.
				if (!File.Exists(FileName))
				{
					return false;
				}

				// Performs a full deserialization, the same as DeSerializeRoad, but reports
				// nothing and keeps only whether it succeeded.
				Road Rd = SerializeHelper.Deserialize<Road>(FileName);
				if (Rd == null)
				{
					return false;
				}
			}
			catch	// serialziation from SerializeHelper.Deserialize<Road>(FileName) lead to a exception, so it is not a valid road-file.
			{
				return false;
			}

			// all tests were ok, so it is a valid road-file
			return true;
		}

		/// <summary>
		/// Copies all information of an IRoadGenElement to the current instance.
		/// </summary>
		/// <param name="Item">The Road the informations are supposed to be copied from.</param>
		public override void CopyFrom(Element Item)
		{
			// Copy local fields
			base.CopyFrom(Item);

			// Type cast
			Road Rd = Item as Road;
			// For an Item that is not a Road, only the fields handled by the base class are
			// copied.
			if (Rd != null)
			{
				// Copy serialized members
				Version = Rd.Version;
				// ApplyRules is copied before the collections, so any segment change events raised
				// while the collections below are copied run under the source road's rule.
				ApplyRules = Rd.ApplyRules;
				HeightInterpolation = Rd.HeightInterpolation;
				// The start vector and the surface are copied, not shared, so edits on one road do
				// not reach the other. The StartParameter setter also pushes the new vector into
				// the segment handler.
				StartParameter = new SplineVector(Rd.StartParameter);
				LineInterpretation = Rd.LineInterpretation;
				// The Clone keeps the source surface's PropertyChanged handler away from this
				// road, because the setter subscribes ReactOnSurfaceChanged only to the clone.
				SurfaceCondition = (Surface)Rd.SurfaceCondition.Clone();

				// Copy members without representation in the xml-document
				RoadStartParameter.CopyFrom(Rd.RoadStartParameter);

				// Copy reference line, lane- and environment sections and attributes
				Segments.CopyFrom(Rd.Segments);
				// RoadClosed is taken over only after the segments, because segment change events
				// reset it to false. Copying it earlier could be undone by Segments.CopyFrom.
				RoadClosed = Rd.RoadClosed;
				Maps.CopyFrom(Rd.Maps);
				LateralSlopes.CopyFrom(Rd.LateralSlopes);
				Heights.CopyFrom(Rd.Heights);
				EnvironmentSections.CopyFrom(Rd.EnvironmentSections);
				LaneSections.CopyFrom(Rd.LaneSections);
				Objects.CopyFrom(Rd.Objects);

				// The user signals go through the static Element.CopyFrom into the existing list
				// instead of a handler CopyFrom.
				Element.CopyFrom(UserSignals, Rd.UserSignals);
			}
		}

		/// <summary>
		/// Gets a <see cref="UserSignal"/> using its index.
		/// </summary>
		/// <param name="Index">The index number of the <see cref="UserSignal"/> to get</param>
		/// <returns></returns>
		public UserSignal GetUserSignal(int Index)
		{
			return UserSignals[Index];
		}

		/// <summary>
		/// Saves a road to a mat-file.
		/// </summary>
		/// <param name="MatPath">The path relating to the mat-file</param>
		public void WriteMATFile(string MatPath)
		{
			// Calculate the length of the whole road
			double RoadLength = Segments.LastItem.S + Segments.LastItem.Length;

			// Find all value items in range
			Height[] HeightsInRange = FindValueItemsForRoadVector<HeightHandler, Height>(Heights);

			// When the road is not closed the value 'HeightInterpolation' of the last value item
			// in HeightsInRange has to be set to zero to avoid interpolation of the height at the end of the road.
			if (!RoadClosed)
			{
				// The change is made on a copy, so the road's own last height keeps its transition
				// length; only the exported array holds the changed item. Lateral slopes get no
				// such treatment.
				Height ValueItemCopy = new Height();
				ValueItemCopy.CopyFrom(HeightsInRange[HeightsInRange.Length - 1]);
				ValueItemCopy.TransitionLength = 0;
				HeightsInRange[HeightsInRange.Length - 1] = ValueItemCopy;
			}

			LateralSlope[] LateralSlopesInRange = FindValueItemsForRoadVector<LateralSlopeHandler, LateralSlope>(LateralSlopes);
			LaneSection[] LaneSectionsInRange = LaneSections.GetItemsInRange(0.0, RoadLength);
			// The width of the last lane section in range is measured with a fixed
			// LineInterpretationTypes value, not with the road's LineInterpretation property, and
			// together with the road length it gives the point that bounds the map searches below.
			double LaneWidth = LaneSectionsInRange[LaneSectionsInRange.Length - 1].Width(LineInterpretationTypes.torneTec);
			Point RefPoint = new Point(RoadLength, LaneWidth);
			// The maps are collected type by type. Their counts are written at indices 7 to 11 and
			// their data blocks later, in this same order: friction, tire, sine height, trapezoid
			// height, table height.
			BaseMap[] FrictionMaps = Maps.GetMapsOfCertainTypeInRange<FrictionMap>(RefPoint);
			BaseMap[] TireMaps = Maps.GetMapsOfCertainTypeInRange<TireMap>(RefPoint);
			BaseMap[] HeightSineMaps = Maps.GetMapsOfCertainTypeInRange<HeightSineMap>(RefPoint);
			BaseMap[] TrapezoidHeightMaps = Maps.GetMapsOfCertainTypeInRange<TrapezoidHeightMap>(RefPoint);
			BaseMap[] HeightMaps = Maps.GetMapsOfCertainTypeInRange<HeightMap>(RefPoint);
			EnvironmentSection[] EnvironmentSectionsInRange = EnvironmentSections.GetItemsInRange(0, RoadLength);

			// If sections exist at the positions that define an end of the mat export (mostly road end),
			// these sections do not have to be exported again,
			// because an artifical end-section is added during the export itself.
			List<LaneSection> LaneSectionsList = new List<LaneSection>(LaneSectionsInRange);
			// Indexing the last element requires at least one lane section in range. PrepareRoad
			// guarantees a start section and an end section.
			if ((LaneSectionsList[LaneSectionsList.Count - 1].InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
			{
				LaneSectionsList.RemoveAt(LaneSectionsList.Count - 1);
			}
			LaneSectionsInRange = LaneSectionsList.ToArray();

			List<EnvironmentSection> EnvironmentSectionsList = new List<EnvironmentSection>(EnvironmentSectionsInRange);
			if ((EnvironmentSectionsList[EnvironmentSectionsList.Count - 1].InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
			{
				EnvironmentSectionsList.RemoveAt(EnvironmentSectionsList.Count - 1);
			}
			EnvironmentSectionsInRange = EnvironmentSectionsList.ToArray();

			// Header layout: [0] format number, [1] the count from the next line, [2] the number
			// of global values, [3..12] ten item counts, [13] checksum slot, [14] theoretical road
			// length. After that come the global values, then the data blocks.
			List<double> OutputList = new List<double>();
			// Output version
			OutputList.Add(6);
			// How many global informations exits in output list?
			OutputList.Add(3);
			// NSegments + NHeights + NLateral + NLane +
			// NFriction + NTire + NHeightSine +  + NHeightTrapez + NHeight + NScenery + state of road (open/closed) + user signals
			// + 1 initial rounding error + TheoreticalRoadLength
			OutputList.Add(9 + UserSignals.Count);
			// Each count tells a reader how many blocks of that kind follow. The segment count
			// covers all segments, while the other counts come from the filtered arrays above.
			OutputList.Add(Segments.Count);
			OutputList.Add(HeightsInRange.Length);
			OutputList.Add(LateralSlopesInRange.Length);
			OutputList.Add(LaneSectionsInRange.Length);
			OutputList.Add(FrictionMaps.Length);
			OutputList.Add(TireMaps.Length);
			OutputList.Add(HeightSineMaps.Length);
			OutputList.Add(TrapezoidHeightMaps.Length);
			OutputList.Add(HeightMaps.Length);
			OutputList.Add(EnvironmentSectionsInRange.Length);
			// Placeholder for the checksum, which is written after all values have been collected
			OutputList.Add(0.0);
			// Pass TheoreticalRoadLength to output. 99999 would be default and means that a closed road shall never be inconsistent
			OutputList.Add(99999.0);

			// Global information about surface, tire and closed/open road
			OutputList.Add(SurfaceCondition.Friction);
			// The global values after the header are friction, tire parameter, closed flag (3),
			// one value per user signal, then start X, Y and angle (3) and end X, Y and angle (3).
			// This gives 9 + UserSignals.Count values, matching the value written at index 2.
			OutputList.Add((int)SurfaceCondition.TireParameter);
			OutputList.Add(RoadClosed ? 1.0 : 0.0);

			// Global information about user signal parameters
			foreach (UserSignal Signal in UserSignals)
			{
				// The signal values follow the list order, so a reader matches them by position.
				OutputList.Add(Signal.Value);
			}

			// Information about start parameters
			OutputList.Add(Segments[0].AbsoluteXYCoordinates[0].X);
			OutputList.Add(Segments[0].AbsoluteXYCoordinates[0].Y);
			OutputList.Add(CircleBasedSegment.RangeRadien(CircleBasedSegment.Degree2Radian(Segments[0].AbsoluteXYCoordinates[0].Tangent)));

			// Information about end parameters
			OutputList.Add(Segments.LastItem.AbsoluteXYCoordinates[Segments.LastItem.AbsoluteXYCoordinates.Length - 1].X);
			// The end point is the last discretized point of the last segment, written the same
			// way as the start point.
			OutputList.Add(Segments.LastItem.AbsoluteXYCoordinates[Segments.LastItem.AbsoluteXYCoordinates.Length - 1].Y);
			OutputList.Add(CircleBasedSegment.RangeRadien(CircleBasedSegment.Degree2Radian(Segments.LastItem.AbsoluteXYCoordinates[Segments.LastItem.AbsoluteXYCoordinates.Length - 1].Tangent)));

			// Convert all segments to double vector and add them to the output vector
			OutputList.AddRange(Segments.WriteMATFile());

			// Write Heights
			double[] HeightsDoubleVector = new double[2 + (HeightInterpolation == InterpolationTypes.Smooth ? 3 : 2) * HeightsInRange.Length];

			// Identifier
			HeightsDoubleVector[0] = 22222;

			// Interpolation Type
			HeightsDoubleVector[1] = (int)HeightInterpolation;

			// Height nodes follow the structure below:
			// s_start s_end
			// h_start h_end
			// [TL_start TL_end]
			for (int i = 0; i < HeightsInRange.Length; ++i)
			{
				// Layout example: three Smooth heights give 2 + 3·3 = 11 entries: [0] identifier,
				// [1] interpolation, [2..4] S values, [5..7] H values, [8..10] transition lengths.
				// With any other interpolation, the same three heights give 2 + 2·3 = 8 entries
				// and no transition lengths.
				HeightsDoubleVector[i + 2] = HeightsInRange[i].S;
				HeightsDoubleVector[HeightsInRange.Length + i + 2] = HeightsInRange[i].H;
				if (HeightInterpolation == InterpolationTypes.Smooth)
				{
					// With Smooth interpolation and an open road, the last transition length is
					// the 0 set on the copy above.
					HeightsDoubleVector[(2 * HeightsInRange.Length) + i + 2] = HeightsInRange[i].TransitionLength;
				}
			}
			OutputList.AddRange(HeightsDoubleVector);

			// Add positions and values of all lateral slopes to the mat output vector
			double[] LateralSlopeDoubleVector = new double[2 * LateralSlopesInRange.Length + 1];
			// The array has length 2n + 1: [0] identifier, [1..n] positions, [n+1..2n] angles
			// converted from degrees to radians. For example, two slopes give 5 entries.
			LateralSlopeDoubleVector[0] = 33333;
			for (int i = 0; i < LateralSlopesInRange.Length; ++i)
			{
				LateralSlopeDoubleVector[i + 1] = LateralSlopesInRange[i].S;
				LateralSlopeDoubleVector[LateralSlopesInRange.Length + i + 1] = LateralSlopesInRange[i].Angle * CircleBasedSegment.DegreeToRad;
			}
			OutputList.AddRange(LateralSlopeDoubleVector);

			// Save all lanesections as well as all maps as doublevectors and add them to the output vector
			List<double> LaneSectionS = new List<double>(LaneSectionsInRange.Length);
			List<double> LaneSectionValues = new List<double>();
			foreach (LaneSection Lane in LaneSectionsInRange)
			{
				// The first value that WriteMAT returns for a section is taken as its position.
				// All positions are written together after the identifier, followed by the
				// remaining values of each section in order.
				List<double> LaneSectionValuesList = new List<double>(Lane.WriteMAT(LineInterpretation));
				LaneSectionS.Add(LaneSectionValuesList[0]);
				LaneSectionValuesList.RemoveAt(0);
				LaneSectionValues.AddRange(LaneSectionValuesList);
			}
			OutputList.Add(44444);
			OutputList.AddRange(LaneSectionS);
			OutputList.AddRange(LaneSectionValues);

			// Save all friction maps as double vector and add them to the output vector
			foreach (BaseMap Map in FrictionMaps)
			{
				// Each map's vector is added unchanged; the map counts in the header tell a reader
				// how many of these blocks of each kind to read.
				OutputList.AddRange(Map.WriteMAT());
			}

			// Save all tire maps as double vector and add them to the output vector
			foreach (BaseMap Map in TireMaps)
			{
				OutputList.AddRange(Map.WriteMAT());
			}

			// Save all height maps as double vector and add them to the output vector
			foreach (BaseMap Map in HeightSineMaps)
			{
				OutputList.AddRange(Map.WriteMAT());
			}

			// Save all trapezoid height maps as double vector and add them to the output vector
			foreach (BaseMap Map in TrapezoidHeightMaps)
			{
				OutputList.AddRange(Map.WriteMAT());
			}

			// Save all table maps as double vector and add them to the output vector
			foreach (BaseMap Map in HeightMaps)
			{
				OutputList.AddRange(Map.WriteMAT());
			}

			// Save all environment sections as double vector and add them to the output vector
			OutputList.Add(66666);
			// Like the lane sections, all environment positions come first and then the
			// concatenated WriteMAT values. Here the position comes from ESection.S instead of
			// from the vector, and the capacity of 3 per section is only a size hint.
			List<double> EnvironmentSectionS = new List<double>(EnvironmentSectionsInRange.Length);
			List<double> EnvironmentSectionValues = new List<double>(3 * EnvironmentSectionsInRange.Length);
			foreach (EnvironmentSection ESection in EnvironmentSectionsInRange)
			{
				EnvironmentSectionS.Add(ESection.S);
				EnvironmentSectionValues.AddRange(ESection.WriteMAT());
			}

			OutputList.AddRange(EnvironmentSectionS);
			OutputList.AddRange(EnvironmentSectionValues);
			// The vector ends with this value after the environment data, so a reader can check
			// that it reached the end.
			OutputList.Add(99999);

			// Calculate the checksum
			double Checksum = 0.0;
			foreach (double Value in OutputList)
			{
				// The checksum adds the integer part of each absolute value. For example, the
				// values 6, 3 and -2.7 add 6 + 3 + 2 = 11. Slot 13 still holds 0.0 at this point
				// and contributes nothing.
				Checksum = Checksum + Math.Floor(Math.Abs(Value));
			}

			// Index 13 is the slot reserved in the header (6, 3, the global count, ten counts,
			// then this slot).
			OutputList[13] = Checksum;

			// The whole list becomes a single MAT variable named "RoadVector", sized by
			// OutputList.Count.
			MLDouble CurrentArray = new MLDouble("RoadVector", OutputList.ToArray(), OutputList.Count);
			List<MLArray> MatFileContent = new List<MLArray>();
			MatFileContent.Add(CurrentArray);

			// file handling thrown exceptions
			try
			{
				string FileName = SerializeHelper.FormatFilePath(MatPath, ".mat");
				// Constructing the writer does the writing; no instance is kept.
				new MatFileWriter(FileName, MatFileContent, true);
			}
			catch
			{
				// Write errors are reported here and not rethrown, so callers such as
				// SerializeRoad see the export as successful.
				MessageHandling.SubmitIOError(MatPath);
			}
		}

		/// <summary>
		/// Closes the current road.
		/// </summary>
		/// <returns>True, if the road could be closed, false otherwise.</returns>
		public bool CloseRoad()
		{
			// Forget about the request, if the road is already closed.
			if (RoadClosed)
			{
				// Returns false for an already closed road, so a second call never appends a
				// second closing spline.
				return false;
			}

			// Get XY-coordinates of start and end.
			Segment First = Segments[0];
			// The gap is measured from the last discretized point of the last segment to the first
			// point of the first segment.
			Segment Last = Segments.LastItem;
			SplineVector EndXY = Last.AbsoluteXYCoordinates[Last.AbsoluteXYCoordinates.Length - 1];
			SplineVector StartXY = First.AbsoluteXYCoordinates[0];

			// Close the road if the offset between XY-coordinates is small.
			if (EndXY.DistanceTo(StartXY) <= MaximumClosedRoadOffset)
			{
				// If the gap is at most 0.1, only the flag is set and no segment is appended. For
				// example, an end at (100.05, 0) and a start at (100, 0) are 0.05 apart, which is
				// enough.
				RoadClosed = true;
				return true;
			}

			// Calculate the tangent of the two XY-coordinates of the reference lines start and end.
			double EndTangent = EndXY.Tangent / 180 * Math.PI;

			// Calculate the global distance between both reference lines.
			double LateralOffset = (StartXY.Y - EndXY.Y) * Math.Cos(EndTangent) + (EndXY.X - StartXY.X) * Math.Sin(EndTangent);

			// Calculate the distance in the local coordinate system of the reference line end.
			double LongitudinalOffset = 0;
			// The lateral offset above is the part of (start − end) along the left normal of the
			// end heading. The longitudinal offset solves the X or Y equation of the end's local
			// frame. The Y form is used when the cosine is nearly zero, which avoids dividing by
			// that value.
			if (Math.Abs(Math.Cos(EndTangent) - 0) < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
			{
				// Example: an end at (0, 10) with heading 180° and a start at (0, 0) give a
				// lateral offset of (0−10)·(−1) + (0−0)·0 = 10. Because the cosine is not near
				// zero, the X form below is used and gives a longitudinal offset of (0 − 0 +
				// 10·0)/(−1) = 0.
				LongitudinalOffset = (StartXY.Y - EndXY.Y - LateralOffset * Math.Cos(EndTangent)) / Math.Sin(EndTangent);
			}
			else
			{
				// The two offsets and the tangent difference wrapped by RangeDegree become the
				// relative end vector of an appended spline named "Close Road". RoadClosed is set
				// first and MayModifyFlagRoadClosed is held false during the append, because
				// otherwise the segment change handlers would reset RoadClosed.
				LongitudinalOffset = (StartXY.X - EndXY.X + LateralOffset * Math.Sin(EndTangent)) / Math.Cos(EndTangent);
			}

			// Calculate the additional angle to align both lines.
			double AdditionalAngle = CircleBasedSegment.RangeDegree(StartXY.Tangent - EndXY.Tangent);

			// Close the road.
			RoadClosed = true;

			// Temporarily deactivate the modification flag of the property 'RoadClosed'.
			MayModifyFlagRoadClosed = false;

			// Append the closing line.
			Segments.Append(new Spline() { Name = "Close Road", RelativeEndVector = new SplineVector() { X = LongitudinalOffset, Y = LateralOffset, Tangent = AdditionalAngle } });

			// Activate the modification flag of the property 'RoadClosed' again.
			MayModifyFlagRoadClosed = true;

			// Road closed.
			return true;
		}

		/// <summary>
		/// Inserts a new height node at a given position calculating the new height using the interpolation according to the current interpolation type (Linear or Smooth).
		/// </summary>
		/// <param name="S">Position at which a new height node shall be generated.</param>
		/// <returns>True, if item gets generated, Otherwise false.</returns>
		public bool InsertHeightNode(double S)
		{
			// The road's current interpolation type is passed along, so the new node's value
			// follows Linear or Smooth interpolation. The result comes from the height handler.
			return Heights.InsertValueItem(S, HeightInterpolation);
		}

		/// <summary>
		/// Collects all points between the given limitations of the road in global coordinates defined through the XZ-plane.
		/// </summary>
		/// <param name="StartS">Start of the road.</param>
		/// <param name="EndS">End of the road.</param>
		/// <returns>SplineVector Array containing all points between StartS and EndS.</returns>
		public SplineVector[] ReferencelineCoordinatesInRange(double StartS, double EndS)
		{
			// Check the inital values.
			if (EndS < StartS || StartS < 0)
			{
				// A reversed range or a negative start gives an empty array. An EndS past the road
				// end simply collects up to the last segment.
				return new SplineVector[0];
			}

			// Local variables.
			List<SplineVector> ReferenceLineInRange = new List<SplineVector>();

			// Walk through each segment until a segment has been found that includes EndS and therefore the declared range.
			foreach (Segment Seg in Segments)
			{
				// End of road has been reached therefore no further segments are included in the range.
				if (EndS < Seg.S)
				{
					// Segments are visited in order of S, so once one starts after EndS, no later
					// segment can lie in the range.
					break;
				}

				// Test if the segment s inside the range.
				if (Seg.S + Seg.Length < StartS)
				{
					// A segment that ends before StartS lies wholly before the range and is
					// skipped.
					continue;
				}

				// Simple case: The complete segment is inside the range.
				if (StartS <= Seg.S && Seg.S + Seg.Length <= EndS)
				{
					// A segment fully inside the range contributes all its discretized points. Its
					// first point repeats the previous segment's last point and is removed at the
					// end.
					ReferenceLineInRange.AddRange(Seg.AbsoluteXYCoordinates);
				}

				// Complicated cases: Either StartS or EndS is included in the current segment.
				// Both are lying inside the current segment.
				else if (Seg.S <= StartS && EndS <= Seg.S + Seg.Length)
				{
					// Search for the first corner after the beginning of the road.
					double CurrentLength = 0;
					bool StartFound = false;

					// Calculate the local offsets to avoid iterations.
					double StartOffset = StartS - Seg.S;
					// Both offsets are measured from the segment start, so they can be compared
					// with the length walked along the discretized points.
					double EndOffset = EndS - Seg.S;

					// Find the segments involved in this range.
					for (int i = 0; i < Seg.DiscretizationSteps; i++)
					{
						// Add this length to the overall segment length counter.
						double Length = Seg.RelativeXYCoordinates[i].DistanceTo(Seg.RelativeXYCoordinates[i + 1]);
						// The walked length is the sum of straight distances between consecutive
						// relative points, so the interpolated positions below follow the
						// polyline.
						CurrentLength += Length;

						// Has the road start been already found?
						if (!StartFound && Seg.S + CurrentLength >= StartS)
						{
							// Scale is the share of this piece that lies beyond StartS, so 1 −
							// Scale measures from point i. Example: pieces of 2, StartOffset 3:
							// after the second piece CurrentLength is 4, Scale = (4−3)/2 = 0.5,
							// and the start lies halfway between points 1 and 2.
							double Scale = (CurrentLength - StartOffset) / Length;
							SplineVector XY = this.CalculateLinearEquation(Seg.AbsoluteXYCoordinates[i], Seg.AbsoluteXYCoordinates[i + 1], 1 - Scale);

							// Add starting vertex of road to XY-list.
							ReferenceLineInRange.Add(XY);
							StartFound = true;
						}

						// Has the end been found?
						if (Seg.S + CurrentLength >= EndS)
						{
							// Calculate the position of the road end.
							double Scale = (CurrentLength - EndOffset) / Length;
							// The same interpolation as for the start, measured against EndOffset.
							SplineVector XY = this.CalculateLinearEquation(Seg.AbsoluteXYCoordinates[i], Seg.AbsoluteXYCoordinates[i + 1], 1 - Scale);

							// Add local position to the XYZ list.
							ReferenceLineInRange.Add(XY);

							// Stop searching for lines here.
							break;
						}

						// Between the start and the end, every corner reached is added as it is.
						if (StartFound)
						{
							// Add a XYZ until the end of the road has been reached.
							ReferenceLineInRange.Add(Seg.AbsoluteXYCoordinates[i + 1]);
						}
					}

					// Found just one segment.
					if (ReferenceLineInRange.Count == 0)
					{
						// Add the end of the current segment.
						ReferenceLineInRange.Add(Seg.AbsoluteXYCoordinates[Seg.DiscretizationSteps]);
					}
					// The end lies in this segment, so no later segment can add points.
					break;
				}
				// The start is included and the end ist not.
				else if (Seg.S < StartS)
				{
					// Search for the first corner after the beginning of the road.
					double CurrentLength = 0;
					// If the loop never finds the start, StartIndex stays at the last index, and
					// only the segment's final point is added below.
					int StartIndex = Seg.DiscretizationSteps;
					double StartOffset = StartS - Seg.S;

					// Find the segments involved in this range.
					for (int i = 0; i < Seg.DiscretizationSteps; i++)
					{
						// Add this length to the overall segment length counter.
						double Length = Seg.RelativeXYCoordinates[i].DistanceTo(Seg.RelativeXYCoordinates[i + 1]);
						CurrentLength += Length;

						// Has the road start been already found?
						if (Seg.S + CurrentLength >= StartS)
						{
							// Calculate the position of the road start.
							double Scale = (CurrentLength - StartOffset) / Length;
							SplineVector XY = this.CalculateLinearEquation(Seg.AbsoluteXYCoordinates[i], Seg.AbsoluteXYCoordinates[i + 1], 1 - Scale);

							// Add starting vertex of road to XY list.
							ReferenceLineInRange.Add(XY);
							// Copying resumes at the first corner after the interpolated start, so
							// that corner is not added twice.
							StartIndex = i + 1;
							break;
						}
					}

					// Add a XY until the end of the road has been reached.
					for (int i = StartIndex; i <= Seg.DiscretizationSteps; i++)
					{
						// The upper bound is inclusive, so the segment's final point, which is the
						// next segment's start, is added.
						ReferenceLineInRange.Add(Seg.AbsoluteXYCoordinates[i]);
					}

				}
				// The end is included and the start ist not.
				else
				{
					// Search for the first corner after the beginning of the road.
					double CurrentLength = 0;
					// Here the segment starts at or after StartS and holds EndS. Its point 0 is
					// not added, because it equals the end point the previous segment already
					// contributed.
					double EndOffset = EndS - Seg.S;

					// Find the segments involved in this range.
					for (int i = 0; i < Seg.DiscretizationSteps; i++)
					{
						// Add this length to the overall segment length counter.
						double Length = Seg.RelativeXYCoordinates[i].DistanceTo(Seg.RelativeXYCoordinates[i + 1]);
						CurrentLength += Length;

						// Has the road start been already found?
						if (Seg.S + CurrentLength >= EndS)
						{
							// Calculate the position of the road start.
							double Scale = (CurrentLength - EndOffset) / Length;
							SplineVector XY = this.CalculateLinearEquation(Seg.AbsoluteXYCoordinates[i], Seg.AbsoluteXYCoordinates[i + 1], 1 - Scale);

							// Add starting vertex of road to XY list.
							ReferenceLineInRange.Add(XY);
							break;
						}
						else
						{
							// Add a XY until the end of the road has been reached.
							ReferenceLineInRange.Add(Seg.AbsoluteXYCoordinates[i + 1]);
						}
					}
				}
			}

			// The end of a segment is the start of the next one: keep each point once.
			for (int i = ReferenceLineInRange.Count - 1; i > 0; i--)
			{
				// Walking backwards keeps the indices still to be visited unchanged after a
				// removal. Consecutive points closer than MinimalDoubleValue are reduced to one.
				if (ReferenceLineInRange[i].DistanceTo(ReferenceLineInRange[i - 1]) < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
				{
					ReferenceLineInRange.RemoveAt(i);
				}
			}
			return ReferenceLineInRange.ToArray();
		}

		/// <summary>
		/// Checks the whole road heights according to the terrain objects.
		/// </summary>
		/// <param name="stepSize">The increment size per roadcheck iteration.</param>
		/// <returns></returns>
		public HeightCheckResult CheckRoadHeight(double stepSize = 1.0)
		{
			// The result records the step size, and every area where the road falls below the
			// terrain is added to it.
			var heightCheckResult = new HeightCheckResult
			{
				StepSize = stepSize
			};

			// index of the heigh-area found under the road.
			HeightArea currentHeightArea = null;

			// calculate as long the end of the road has not been reached
			for (double currPosition = 0.0; currPosition <= Length; currPosition = currPosition + stepSize)
			{
				// the directional height of the road curve.
				double roadHeight = 0.0;

				// calculate the height of the current position
				if (Heights.ContainsKey(currPosition))
				{
					// An existing node at the exact position is used directly; otherwise a height
					// is generated with linear interpolation, whatever the road's own
					// interpolation setting.
					roadHeight = Heights.GetItem(currPosition).H;
				}
				else
				{
					roadHeight = Heights.GenerateValueItem(currPosition, InterpolationTypes.Linear).H;
				}

				// the angle of the directional lateral slope
				double roadAngle = 0.0;

				if (LateralSlopes.ContainsKey(currPosition))
				{
					// Slope angles are stored in degrees; the sine below needs radians.
					roadAngle = LateralSlopes.GetItem(currPosition).Angle * Math.PI / 180;
				}
				else
				{
					roadAngle = LateralSlopes.GenerateValueItem(currPosition, InterpolationTypes.Linear).Angle * Math.PI / 180;
				}

				// width of the roadlane
				double laneWidth = LaneSections[LaneSections.SearchS(currPosition)].Width(LineInterpretation);

				// lane midpoint
				double laneMidPoint = LaneSections[LaneSections.SearchS(currPosition)].OffsetReferenceLine;

				// offset for the height where the road and therefore the maps might vibrate.
				double vibrationOffset = Math.Sin(roadAngle) * -laneMidPoint;

				// minimal height over the lane, where the terrain height is calculated on the right corner of the lane.
				double minHeightLaneRightCorner = -1 * Math.Sin(roadAngle) * (laneWidth / 2) + vibrationOffset;

				// find any terrain.
				BaseMap[] foundBaseMaps = Maps.FindMapsInArea<BaseMap>(new Point(currPosition, currPosition), null);

				// minimal height of the current position
				double minHeight = 0.0;

				// minHeight starts at 0, so only terrain below the road plane lowers it. The lane
				// corner term above is −sin(angle)·width/2 plus the offset term. For example, with
				// 2° (sin ≈ 0.0349), width 7 and a lane midpoint offset of 0, it gives about
				// −0.122.
				foreach (BaseMap baseMap in foundBaseMaps)
				{
					switch (baseMap.Type)
					{
						case MapTypes.FrictionMap:
							// Friction maps have no height and are ignored.
							break;

						case MapTypes.HeightMap:
							var heightMap = baseMap as TableMap;
							if (heightMap != null)
							{
								// one height is taken from the height map to calculate the heigh at the right lane corner.
								// because the roadheight at the specific point is the same for the complete river.
								int indexInHeightMap = 0;

								// find the interested height at the current position from table map
								double tempLength = double.MaxValue;
								// The search assumes the S vector is ascending and stops as soon
								// as the distance grows. Example: offsets 0, 10, 20 with
								// StartPoint.X 100 at position 112 give distances 12, 2, 8; the
								// search stops at i = 2 and keeps index 1.
								for (int i = 0; i < heightMap.DoubleVectorS.Length; i++)
								{
									if (Math.Abs(currPosition - (heightMap.DoubleVectorS[i] + heightMap.StartPoint.X)) >= tempLength)
									{
										break;
									}

									// distance from the current road point to the height point in the height map is smaller
									tempLength = Math.Abs(currPosition - (heightMap.DoubleVectorS[i] + heightMap.StartPoint.X));
									indexInHeightMap = i;
								}

								for (int i = 0; i < heightMap.DoubleVectorD.Length; i++)
								{
									// the height of the tablemap is added to the height of the road background and the vibration of the road.
									double heightAtCurrentPoint = heightMap.DoubleMap[indexInHeightMap, i] + Math.Sin(roadAngle) * (heightMap.DoubleVectorD[i] + heightMap.StartPoint.Y) + vibrationOffset;

									// Every lateral column of the chosen row is checked, so the
									// lowest point across the map counts.
									minHeight = Math.Min(minHeight, heightAtCurrentPoint);
								}
							}

							break;

						case MapTypes.HeightSineMap:
							var heightSineMap = baseMap as HeightSineMap;
							if (heightSineMap != null)
							{
								double heightAtCurrentPoint = 0.0;

								// depending on the road curvature the lane endpoints are different for the height calculation of the terrain.
								if (roadAngle < 0)
								{
									// A negative angle uses the left endpoint and any other angle
									// the right one, because that side's terrain matters for the
									// tilted lane.
									heightAtCurrentPoint = heightSineMap.Height + Math.Sin(roadAngle) * heightSineMap.EndPointLeft.Y + vibrationOffset;
								}
								else
								{
									heightAtCurrentPoint = heightSineMap.Height + Math.Sin(roadAngle) * heightSineMap.EndPointRight.Y + vibrationOffset;
								}

								minHeight = Math.Min(minHeight, heightAtCurrentPoint);
							}
							break;
						case MapTypes.TrapezoidHeightMap:
							// the height is calculated at the endpoint of the lane.
							var trapezoidHeightMap = baseMap as TrapezoidHeightMap;

							if (trapezoidHeightMap != null)
							{
								double heightAtCurrentPoint = 0.0;

								// depending on the road curvature the lane endpoints are different for the height calculation of the terrain.
								if (roadAngle < 0)
								{
									heightAtCurrentPoint = trapezoidHeightMap.Height + Math.Sin(roadAngle) * trapezoidHeightMap.EndPointLeft.Y + vibrationOffset;
								}
								else
								{
									heightAtCurrentPoint = trapezoidHeightMap.Height + Math.Sin(roadAngle) * trapezoidHeightMap.EndPointRight.Y + vibrationOffset;
								}

								minHeight = Math.Min(minHeight, heightAtCurrentPoint);
							}
							break;
					}
				}

				// The road height plus the lower of the lane corner term and the terrain term; a
				// negative sum marks a position below the terrain.
				var minimalDistanceToTerrain = roadHeight + Math.Min(minHeightLaneRightCorner, minHeight);

				// if the minimal distance from the road are smaller then zero it is under the ground.
				if (0 > minimalDistanceToTerrain)
				{
					// The first negative position opens an area, and its start is also its first
					// minimum.
					if (currentHeightArea == null)
					{
						// add a new height area if the road is currently under ground
						currentHeightArea = new HeightArea
						{
							Start = currPosition,
							MinimumHeightS = currPosition,
							MinimumHeightValue = minimalDistanceToTerrain
						};
					}
					else
					{
						// Only a strictly lower value moves the minimum, so among equal minima the
						// first position is kept.
						if (currentHeightArea.MinimumHeightValue > minimalDistanceToTerrain)
						{
							// set the minimal height value if it is smaller then the saved one.
							currentHeightArea.MinimumHeightS = currPosition;
							currentHeightArea.MinimumHeightValue = minimalDistanceToTerrain;
						}
					}
				}
				else
				{
					// if it is currently not under earth save the whole area
					if (currentHeightArea != null)
					{
						// The area ends at the first non-negative position, so End is one step
						// past the last negative sample.
						currentHeightArea.End = currPosition;
						heightCheckResult.AddNegativeHeightArea(currentHeightArea);
						currentHeightArea = null;
					}
				}

			}

			// save the last value when the loop ends and the road has been checked completely
			if (currentHeightArea != null)
			{
				// An area still open after the last step is closed at the road length.
				currentHeightArea.End = Length;
				heightCheckResult.AddNegativeHeightArea(currentHeightArea);
			}

			// A road whose samples are never negative returns a result with no areas.
			return heightCheckResult;
		}
		#endregion Methods

		#region Private methods and eventhandlers
		/// <summary>
		/// This function is being called every time a property is changed.
		/// </summary>
		/// <param name="e">The event argument containing information about the change.</param>
		protected override void EmitPropertyChangedEvent(PropertyChangedEventArgs e)
		{
			// Every change notification routed through here also marks the road as modified. This
			// includes the events raised by InitRoad while it sets defaults, which PrepareRoad
			// clears again.
			base.EmitPropertyChangedEvent(e);
			IsModified = true;
		}

		/// <summary>
		/// Initializes the road by assigning default values to the object fields.
		/// </summary>
		/// <param name="StreamingContext">The additional streaming context, since the method will be invoked by the serializer.</param>
		[OnDeserializing]
		private void InitRoad(StreamingContext StreamingContext)
		{
			// Give road a name
			Name = "New Road";

			// Create all needed object references
			m_SurfaceCondition = new Asphalt();
			// When a serializer honours OnDeserializing, it calls this method before filling in
			// members. The file's values then replace these objects, while members missing from
			// the file keep the empty collections for PrepareRoad to fill.
			m_StartParameter = new SplineVector();
			m_UserSignals = new UserSignalList();
			m_LaneSections = new AppendableItemHandler<LaneSection>();
			m_Heights = new HeightHandler();
			m_Segments = new SegmentHandler();
			m_Maps = new BaseMapHandler();
			m_LateralSlopes = new LateralSlopeHandler();
			m_Objects = new ReplaceableItemHandler<Point, Objects>();
			m_Version = 1.0;
			m_EnvironmentSections = new EnvironmentSectionHandler();

			// Initialize editable variables with default values
			m_HeightInterpolation = DefaultValue.Instance.Roads.HeightInterpolation;
			// The line interpretation is always reset to this fixed value here; the serialized
			// LineInterpretation member can then replace it.
			m_LineInterpretation = LineInterpretationTypes.torneTec;

			// Initialize flags and other data
			ApplyRules = ApplyRulesTypes.Never;
			// Both assignments go through the property setters, so they can raise events and set
			// IsModified; PrepareRoad clears the flag later.
			RoadClosed = false;
		}

		/// <summary>
		/// Assigns default values for the deserialized elements and will be invoked when the deserializing process has been finished.
		/// </summary>
		/// <param name="StreamingContext">Not needed, the method is only being invoked by the serializer.</param>
		[OnDeserialized]
		private void PrepareRoad(StreamingContext StreamingContext)
		{
			// Empty collections get their defaults. Collections loaded from a file are kept, apart
			// from the end-section flags set below.
			if (Segments.Count <= 0)
			{
				Segments.Append(new Straight() { Name = Resources.SegmentsDefaultName + " 1" });
			}
			if (Heights.Count <= 0)
			{
				Heights.Insert(0.0, new Height());
			}
			// Makes the height handler use the cached interpolation, so the handler and
			// m_HeightInterpolation agree before any handler is registered.
			Heights.HeightInterpolation = m_HeightInterpolation;
			if (LateralSlopes.Count <= 0)
			{
				LateralSlopes.Insert(0.0, new LateralSlope());
			}
			if (LaneSections.Count <= 0)
			{
				LaneSection[] Sections = CreateDefaultLaneSections();
				LaneSections.Append(Sections[0]);
				// The pair is a normal first section and a zero-length end section. The
				// consistency handler later requires at least two sections, because it removes the
				// last one and clones the one before it.
				LaneSections.Append(Sections[1]);
			}
			else
			{
				// The last section has to be an end-section
				LaneSection LastLaneSection = LaneSections[LaneSections.Count - 1];
				// The flags are assigned, not combined, so any other flags that the loaded last
				// section carried are replaced.
				LastLaneSection.InternalFlags = AdditionalFlags.EndSection;
				LastLaneSection.CenterLane.InternalFlags = AdditionalFlags.EndSection;
				foreach (Lane Lane in LastLaneSection.Lanes)
				{
					Lane.InternalFlags = AdditionalFlags.EndSection;
				}
			}

			// EnvironmentSection
			if (EnvironmentSections.Count <= 0)
			{
				EnvironmentSection[] Sections = CreateDefaultEnvironmentSections();
				EnvironmentSections.Append(Sections[0]);
				EnvironmentSections.Append(Sections[1]);
			}
			else
			{
				// the last section has to be the end-section
				EnvironmentSections[EnvironmentSections.Count - 1].InternalFlags = AdditionalFlags.EndSection;
			}

			// UserSignal
			int UserSignalCount = UserSignals.Count;
			// Example: with 5 default signals and 3 loaded ones, clones of defaults 3 and 4 are
			// added, and the loaded values are kept.
			if (UserSignalCount < DefaultValue.Instance.Roads.UserSignals.Length)
			{
				UserSignal[] Samples = DefaultValue.Instance.Roads.UserSignals;
				for (int i = UserSignalCount; i < Samples.Length; ++i)
				{
					UserSignals.Add((UserSignal)Samples[i].Clone());
				}
			}
			else if (UserSignals.Count > DefaultValue.Instance.Roads.UserSignals.Length)
			{
				// Remove too much user signals
				for (int i = UserSignalCount; DefaultValue.Instance.Roads.UserSignals.Length < i; --i)
				{
					// Example: 7 loaded signals and 5 defaults: i = 7 removes index 6, i = 6
					// removes index 5, and the loop stops at i = 5.
					UserSignals.RemoveAt(i - 1);
				}
			}

			// Assign default values
			ApplyRules = ApplyRulesTypes.Always;
			// ApplyRules is set to Always just before this, so from now on segment edits shift the
			// dependent items. All flags set while the defaults were filled in are cleared here.
			IsModified = false;

			// Register event handlers; on loading, the SurfaceCondition and StartParameter setters
			// have already hooked the loaded objects, so they are unhooked first.
			m_SurfaceCondition.PropertyChanged -= ReactOnSurfaceChanged;
			// Unhooking first means these two objects keep exactly one subscription each, whether
			// or not a setter already hooked them during loading.
			m_StartParameter.PropertyChanged -= ReactOnStartParameterChanged;
			m_SurfaceCondition.PropertyChanged += ReactOnSurfaceChanged;
			m_StartParameter.PropertyChanged += ReactOnStartParameterChanged;
			m_UserSignals.PropertyChanged += UserSignals_PropertyChanged;
			m_Heights.PropertyChanged += Heights_PropertyChanged;
			// RegisterEventHandler removes the handlers before adding them, so each handler is
			// subscribed once.
			RegisterEventHandler();

			// Road can be created self-sufficiently and closed afterwards without user notification
			MayModifyFlagRoadClosed = true;
			// After all defaults are in place, CheckRoad only reports problems; it changes
			// nothing.
			CheckRoad();
		}

		/// <summary>
		/// True except while CloseRoad appends its closing spline. The segment change handlers
		/// check it before they clear RoadClosed.
		/// </summary>
		private bool MayModifyFlagRoadClosed = true;

		/// <summary>
		/// Run some checks which are nescessary to raise an exception.
		/// </summary>
		private void CheckRoad()
		{
			// PrepareRoad adds nodes at s = 0 only to empty collections, so a loaded road whose
			// first height or slope lies after 0 reaches these messages. The road name stands in
			// for the file name.
			if (LateralSlopes[0.0] == null)
			{
				MessageHandling.SubmitInvalidXMLFormat(Name, Resources.RoadCheckFirstLateralSlopeMissing);
			}

			if (Heights[0.0] == null)
			{
				MessageHandling.SubmitInvalidXMLFormat(Name, Resources.RoadCheckFirstHeightMissing);
			}
		}

		/// <summary>
		/// Creates an array of default lane sections which are ment to be appled to an empty road.
		/// </summary>
		/// <returns>Array of LaneSections containing a starting and an ending section.</returns>
		private LaneSection[] CreateDefaultLaneSections()
		{
			// Create section and clone it to get a second identical one
			LaneSection FirstSection = new LaneSection() { Name = Resources.LaneSectionsDefaultName + " 1" };
			// The end section is a clone of the first, so it has the same lanes; it gets zero
			// length and the end flag on the section, its centre lane and every lane.
			LaneSection LastSection = (LaneSection)FirstSection.Clone();
			LastSection.Name = "EndLaneSection";
			LastSection.InternalFlags = AdditionalFlags.EndSection;
			LastSection.CenterLane.Name = "EndCenterlane";
			LastSection.CenterLane.InternalFlags = AdditionalFlags.EndSection;
			LastSection.Length = 0;
			foreach (Lane Lane in LastSection.Lanes)
			{
				Lane.InternalFlags = AdditionalFlags.EndSection;
			}

			return new LaneSection[] { FirstSection, LastSection };
		}

		/// <summary>
		/// Creates an array of default environment secitons which are meant to be applied to an empty road.
		/// </summary>
		/// <returns>Array of EnviromentSections containing a starting and an ending section.</returns>
		private EnvironmentSection[] CreateDefaultEnvironmentSections()
		{
			// Both default environment sections are of type ESNone; the second is flagged as the
			// end section and has zero length.
			EnvironmentSection FirstSection = new ESNone() { Name = Resources.EnvironmentSectionsDefaultName + " 1" };
			EnvironmentSection LastSection = (EnvironmentSection)FirstSection.Clone();
			LastSection.InternalFlags = AdditionalFlags.EndSection;
			LastSection.Name = "EndEnvironmentSection";
			LastSection.Length = 0;
			return new EnvironmentSection[] { FirstSection, LastSection };
		}

		/// <summary>
		/// Method handling changes in lanelists.
		/// </summary>
		/// <param name="sender">Sender of the message.</param>
		/// <param name="e">Argumention containing modification type.</param>
		private void LaneSectionListChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			// RunConsistencyCheckforSections calls this with null arguments, which get past the
			// SelectedItems check and always rebuild the end section.
			AppendableItemListChangedHandler<AppendableItemHandler<LaneSection>, LaneSection>(LaneSections, sender, e);
		}

		/// <summary>
		/// Method handling changes in surfacelists.
		/// </summary>
		/// <param name="sender">Sender of the Event.</param>
		/// <param name="e">Arguments containing modification type.</param>
		private void EnvironmentSectionListChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			AppendableItemListChangedHandler<AppendableItemHandler<EnvironmentSection>, EnvironmentSection>(EnvironmentSections, sender, e);
		}

		/// <summary>
		/// Method handling replacing items in <see cref="LaneSection"/> lists.
		/// </summary>
		/// <param name="Key">Key for replaced item.</param>
		/// <param name="ReplacedLaneSection">The replaced <see cref="LaneSection"/>.</param>
		private void LaneSectionsItemReplacedEventHandler(int Key, LaneSection ReplacedLaneSection)
		{
			// A replaced item is handled like a list change named "Replaced", so the end section
			// is rebuilt after a replacement as well.
			AppendableItemListChangedHandler<AppendableItemHandler<LaneSection>, LaneSection>(LaneSections, ReplacedLaneSection, new PropertyChangedEventArgs("Replaced"));
		}

		/// <summary>
		/// Method handling replacing items in <see cref="EnvironmentSection"/> lists.
		/// </summary>
		/// <param name="Key">Key for replaced item.</param>
		/// <param name="ReplacedEnvironmentSection">The replaced <see cref="EnvironmentSection"/>.</param>
		private void EnvironmentSectionsItemReplacedEventHandler(int Key, EnvironmentSection ReplacedEnvironmentSection)
		{
			AppendableItemListChangedHandler<AppendableItemHandler<EnvironmentSection>, EnvironmentSection>(EnvironmentSections, ReplacedEnvironmentSection, new PropertyChangedEventArgs("Replaced"));
		}

		/// <summary>
		/// Assign corresponding eventhandler to each list which must be checked prior to manipulations.
		/// </summary>
		private void RegisterEventHandler()
		{
			// Removing a delegate that was never added does nothing in C#, so this call makes
			// RegisterEventHandler safe to repeat without double subscriptions.
			DeRegisterEventHandler();
			Segments.ReferenceLineChangedEvent += Segments_ReferenceLineChangedEvent;
			Segments.AppendableItemListChangedEvent += SegmentListChangedEventHandler<Segment>;
			LaneSections.AppendableItemListChangedEvent += LaneSectionListChangedHandler;
			EnvironmentSections.AppendableItemListChangedEvent += EnvironmentSectionListChangedHandler;
			LaneSections.PropertyChanged += LaneSectionListChangedHandler;
			EnvironmentSections.PropertyChanged += EnvironmentSectionListChangedHandler;
			LaneSections.ItemReplacedEventHandler += LaneSectionsItemReplacedEventHandler;
			EnvironmentSections.ItemReplacedEventHandler += EnvironmentSectionsItemReplacedEventHandler;
		}

		/// <summary>
		/// Application is supposed to run slow therefore unregisters all eventhandlers.
		/// </summary>
		private void DeRegisterEventHandler()
		{
			// The consistency handlers call this before they edit the collections themselves, so
			// their own edits do not start the handlers again.
			Segments.ReferenceLineChangedEvent -= Segments_ReferenceLineChangedEvent;
			Segments.AppendableItemListChangedEvent -= SegmentListChangedEventHandler<Segment>;
			LaneSections.AppendableItemListChangedEvent -= LaneSectionListChangedHandler;
			EnvironmentSections.AppendableItemListChangedEvent -= EnvironmentSectionListChangedHandler;
			LaneSections.PropertyChanged -= LaneSectionListChangedHandler;
			EnvironmentSections.PropertyChanged -= EnvironmentSectionListChangedHandler;
			LaneSections.ItemReplacedEventHandler -= LaneSectionsItemReplacedEventHandler;
			EnvironmentSections.ItemReplacedEventHandler -= EnvironmentSectionsItemReplacedEventHandler;
		}

		/// <summary>
		/// Event handler is called after the reference line has changed.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Additionial event information.</param>
		private void Segments_ReferenceLineChangedEvent(object sender, PropertyChangedEventArgs e)
		{
			// Any change to the reference line reopens the road, except during the closing append
			// in CloseRoad.
			if (MayModifyFlagRoadClosed)
			{
				RoadClosed = false;
			}
		}

		/// <summary>
		/// Change LaneSection and EnvironmentSection consistency.
		/// </summary>
		/// <param name="SectionHandlerObj">Instance of <see cref="SectionHandler"/>.</param>
		/// <param name="sender">Sender of the message</param>
		/// <param name="e">Additional argumentes.</param>
		private void AppendableItemListChangedHandler<G, V>(G SectionHandlerObj, object sender, PropertyChangedEventArgs e)
			where G : AppendableItemHandler<V> where V : AppendableItem
		{
			// cancel event, if item list has not been changed yet
			if (e != null && e.PropertyName.Contains("SelectedItems"))
			{
				// Selection changes do not alter positions or lengths, so they are ignored.
				return;
			}

			// The Remove and Append below raise list events, so the handlers are detached to avoid
			// re-entering this method.
			DeRegisterEventHandler();

			// Adjust last item to reflect road length
			double Length = Segments.ReferenceLineLength;
			// The old end section is unflagged and removed. A clone of the section that is now
			// last becomes the new end section, so the end section always copies the last real
			// section.
			V EndSec = SectionHandlerObj.LastItem;
			EndSec.InternalFlags = AdditionalFlags.None;
			SectionHandlerObj.Remove(SectionHandlerObj.Count - 1);
			V Section = SectionHandlerObj.LastItem;
			EndSec = (V)Section.Clone();
			EndSec.InternalFlags = AdditionalFlags.EndSection;
			EndSec.Name = "EndSection";

			// If the last section is a laneSection the centerlane and the lanes have to be handled separatly.
			if (EndSec is LaneSection)
			{
				LaneSection LaneSec = EndSec as LaneSection;
				// Here the end flag is added with |= to the lanes' existing flags, while
				// PrepareRoad assigns it.
				LaneSec.CenterLane.InternalFlags |= AdditionalFlags.EndSection;
				foreach (var L in LaneSec.Lanes)
				{
					L.InternalFlags |= AdditionalFlags.EndSection;
				}
			}

			SectionHandlerObj.Append(EndSec);
			// Example: with a reference line of 200, an end section appended at s = 180 gets
			// length 20, and one at s = 210 gets length 0.
			if (EndSec.S >= Length)
			{
				EndSec.Length = 0;
			}
			else
			{
				EndSec.Length = Length - EndSec.S;
			}

			RegisterEventHandler();
		}

		/// <summary>
		/// Called after the segment handler has been changed.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Additional event information.</param>
		private void SegmentListChangedEventHandler<V>(object sender, PropertyChangedEventArgs e) where V : AppendableItem
		{
			// Check if the item list has been changed
			if (e != null && e.PropertyName.Contains("SelectedItems"))
			{
				// Selection changes are ignored, just as in the section handler.
				return;
			}

			// Road is no longer closed.
			if (MayModifyFlagRoadClosed)
			{
				// Any structural change to the segment list reopens the road, unless CloseRoad is
				// appending.
				RoadClosed = false;
			}

			// HeightNodes respectively LateralSlopes and LaneSections and EnvironmentSections have to be checked for consistency.
			RunConsistencyCheckforSections();

			// Nothing to adjust if rules are never applied
			if (ApplyRules == ApplyRulesTypes.Never)
			{
				// Under the Never rule the end sections are still rebuilt by the check above, but
				// nothing is shifted.
				return;
			}

			V AppendableItem = sender as V;

			// Only events from a segment item with a property name are processed, and "IsInfinite"
			// changes are skipped.
			if (AppendableItem == null || e == null || e.PropertyName == "IsInfinite")
			{
				return;
			}

			// Deactivate some applications
			DeRegisterEventHandler();

			// Distinguish between different types of events.
			double PositionS = AppendableItem.S;
			double DeltaS;
			string PropertyName = e.PropertyName;
			// The property name tells the kind of change: "Remove" shrinks the road by the item's
			// length, "Insert" grows it, and any other name is parsed as a number giving the
			// length change.
			if (PropertyName.Contains("Remove"))
			{
				// Remove values starting at sender position + length
				DeltaS = -AppendableItem.Length;
			}
			else if (PropertyName.Contains("Insert"))
			{
				// Insert default values to the current element
				DeltaS = AppendableItem.Length;
			}
			else
			{
				// Change length of section
				DeltaS = double.Parse(PropertyName);
				// Example: segment S = 50 with new length 30 after growing by 10 gives PositionS =
				// 50 + 30 − 10 = 70, the old end. Shrinking by 10 to length 20 gives PositionS =
				// 70, the new end. The range therefore always lies between the old end and the new
				// end.
				if (DeltaS < 0)
				{
					PositionS += AppendableItem.Length;
				}
				else
				{
					PositionS = PositionS + AppendableItem.Length - DeltaS;
				}
			}

			// Update all sections
			UpdateValueItems<ValueItemHandler<Height>, Height>(Heights, PositionS, DeltaS, true, Resources.HeightCategory);
			// Heights keep their gradient across the gap (true), while slopes do not (false).
			UpdateValueItems<ValueItemHandler<LateralSlope>, LateralSlope>(LateralSlopes, PositionS, DeltaS, false, Resources.LateralSlopeCategory);
			// The section updates use the reference line length after the change and a fresh pair
			// of default sections for the case where a range leaves no section.
			UpdateSections(LaneSections, PositionS, DeltaS, Segments.ReferenceLineLength, CreateDefaultLaneSections(), Resources.LaneSectionCategory);
			UpdateSections(EnvironmentSections, PositionS, DeltaS, Segments.ReferenceLineLength, CreateDefaultEnvironmentSections(), Resources.EnvironmentSectionCategory);

			// Update the maps and the objects which are placed on the reference point
			this.UpdateItemsWithPointsAsKeys<ReplaceableItemHandler<MapPoint, BaseMap>, MapPoint, BaseMap>(Maps, new MapPoint(PositionS, double.NegativeInfinity, typeof(BaseMap)), new MapPoint(DeltaS, 0, typeof(BaseMap)), Resources.MapCategory);
			// Maps and objects are keyed by points. The start uses negative infinity laterally and
			// the delta has no lateral part, so the shift follows only the s change.
			this.UpdateItemsWithPointsAsKeys<ReplaceableItemHandler<Point, Objects>, Point, Objects>(Objects, new Point(PositionS, double.NegativeInfinity), new Point(DeltaS, 0), Resources.ObjectsCategory);

			// Check every sections because they may have been edited.
			RunConsistencyCheckforSections();

			// Activate event handler again
			RegisterEventHandler();
		}

		/// <summary>
		/// Call event handling methods of <see cref="SectionHandler"/> instances.
		/// </summary>
		private void RunConsistencyCheckforSections()
		{
			// The null arguments pass every guard, so both end sections are always rebuilt.
			LaneSectionListChangedHandler(null, null);
			EnvironmentSectionListChangedHandler(null, null);
		}

		/// <summary>
		/// Checks if a section shall be changed using the predetermined roles or asks the user what to do if the rule is not static.
		/// </summary>
		/// <param name="RuleEntry">The single rule (Fe. Height or Surface)</param>
		/// <returns>ApplyRulesTypes bitfield to represent which actions are allowed and which ones are not.</returns>
		private ApplyRulesTypes CheckForRulesApply(string RuleEntry)
		{
			// The rule is read from the "Rules" section of the RoadGenerator profile, and a
			// missing entry gives the value 0 cast to ApplyRulesTypes.
			if (RuleEntry != null)
			{
				try
				{
					IProfile2 RoadGeneratorProfile = (new torneTec.Common.ServiceProvider.ServiceProviderClass()).
						GetService(typeof(torneTec.Common.Serialization.IProfile).GUID) as torneTec.Common.Serialization.IProfile2;
					RoadGeneratorProfile = RoadGeneratorProfile.CreateSubProfile("RoadGenerator");
					return (ApplyRulesTypes)RoadGeneratorProfile.get_ProfileInt("Rules", RuleEntry, 0);
				}
				catch
				{
					// ignore it
				}
			}

			// A null entry name or a failed profile lookup falls back to Ask, so the user is
			// asked.
			return ApplyRulesTypes.Ask;
		}

		/// <summary>
		///	Opens a message box asking the user if his new section shall be adjusted to the reference line changes.
		/// </summary>
		/// <typeparam name="V">The type of the parameter ItemsInRange.</typeparam>
		/// <param name="ItemsInRange">A list of all items in the range of the reference line changes.</param>
		/// <param name="ItemsAfterEndS">A list of all items after the end of the adapted changes of the reference line.</param>
		/// <param name="DeltaS">The change of the reference line.</param>
		/// <param name="CategoryName">The name of the profile entries that shall be written to correspond to the user decision.</param>
		/// <returns>True, if the adaption shall be executed. Otherwise false.</returns>
		private bool AskForRulesToBeApplied<V, K>(List<V> ItemsInRange, List<V> ItemsAfterEndS, double DeltaS, string CategoryName)
			where V : Item<K> where K : IComparable<K>
		{
			string ItemsAffected = String.Empty;
			string AppliedItems = String.Empty;

			// When shrinking, the items in the range are listed as deleted; when growing, they are
			// listed among the items that will be shifted.
			if (DeltaS < 0)
			{
				foreach (V Item in ItemsInRange)
				{
					if ((Item.InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection)
					{
						ItemsAffected = ItemsAffected + Item.ToString() + "\n";
					}
				}
			}
			else
			{
				foreach (V Item in ItemsInRange)
				{
					if ((Item.InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection)
					{
						AppliedItems = AppliedItems + Item.ToString() + "\n";
					}
				}
			}

			// Items after the range are always shifted, so they are always listed. End sections
			// are left out of both lists.
			foreach (V Item in ItemsAfterEndS)
			{
				if ((Item.InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection)
				{
					AppliedItems = AppliedItems + Item.ToString() + "\n";
				}
			}

			// Don't apply changes because no items are affected.
			if (ItemsAffected == String.Empty && AppliedItems == String.Empty)
			{
				// With nothing to list, no dialog is shown and false is returned, so the caller
				// leaves the items as they are.
				return false;
			}

			var Result = (DialogResult)MessageHandling.AskForApplyingRule(CategoryName, ItemsAffected, DeltaS, AppliedItems);

			// Ask the user whether the rule shall be applied or not.
			if (Result == DialogResult.Yes)
			{
				// The decision is also sent as a message with the category name.
				MessageManager.Instance.Submit(new DATA_APPLY_RULE_ACCEPTED(CategoryName));
				return true;
			}
			else
			{
				MessageManager.Instance.Submit(new DATA_APPLY_RULE_REJECTED(CategoryName));
				return false;
			}
		}

		/// <summary>
		/// Shifts all value items in a given range of some meters.
		/// If the range leads into an area which is empty it will be filled up with the nearest value.
		/// </summary>
		/// <typeparam name="V">Type of item handled.</typeparam>
		/// <param name="ValueItemHandlerObj">The <see cref="ValueItemHandler"/> instance containing all value items.</param>
		/// <param name="StartS">The start of shiting.</param>
		/// <param name="DeltaS">The interval of shiftings.</param>
		/// <param name="KeepGradient">Keep value gradient if a empty zone is found.</param>
		private void UpdateValueItems<G, V>(G ValueItemHandlerObj, double StartS, double DeltaS, bool KeepGradient, string CategoryName)
			where G : ValueItemHandler<V> where V : ValueItem, new()
		{
			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(V) == typeof(Height) && CheckForRulesApply("Height") == ApplyRulesTypes.Never)
			{
				// The profile is queried again for each check, so a rule changed in the profile
				// takes effect on the next segment edit.
				return;
			}

			if (typeof(V) == typeof(LateralSlope) && CheckForRulesApply("LateralSlope") == ApplyRulesTypes.Never)
			{
				return;
			}

			// End of insert.
			double EndS = StartS + Math.Abs(DeltaS);

			// Get items in range.
			V ValueItemBeforeStartS, ValueItemBeforeEndS, ValueItemAfterEndS;
			List<V> ItemsInRange, ItemsAfterEndS;
			// The output parameters follow the handler's order: before start, after end, before
			// end, then the in-range and after-range lists.
			ValueItemHandlerObj.FindItemsInRange(StartS, EndS, DeltaS < 0, out ValueItemBeforeStartS, out ValueItemAfterEndS, out ValueItemBeforeEndS, out ItemsInRange, out ItemsAfterEndS);

			// Break if there are no items to be processed.
			if (ItemsInRange.Count == 0 & ItemsAfterEndS.Count == 0)
			{
				// Nothing lies at or after the change point, so no question is asked and nothing
				// moves.
				return;
			}

			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(V) == typeof(Height) && CheckForRulesApply("Height") == ApplyRulesTypes.Ask)
			{
				if (!AskForRulesToBeApplied<V, double>(ItemsInRange, ItemsAfterEndS, DeltaS, CategoryName))
				{
					return;
				}
			}

			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(V) == typeof(LateralSlope) && CheckForRulesApply("LateralSlope") == ApplyRulesTypes.Ask)
			{
				if (!AskForRulesToBeApplied<V, double>(ItemsInRange, ItemsAfterEndS, DeltaS, CategoryName))
				{
					return;
				}
			}

			// Calculate shifting value.
			double ShiftingValue = 0;
			bool GenerateItem = false;
			// No item lies before StartS, so the change starts at the beginning of the road.
			if (ValueItemBeforeStartS == default(V))
			{
				// Shifting bigger than lane means to just change all sections to the first one
				if (DeltaS < 0)
				{
					if (ValueItemBeforeEndS == default(V) || ItemsAfterEndS.Count == 0)
					{
						// The node at s = 0 is set to 0, and ShiftingValue carries its old value
						// with the opposite sign, so every later item is lowered by that amount.
						ShiftingValue = -ValueItemHandlerObj[0.0].Value;
						ValueItemHandlerObj[0.0].Value = 0;
					}
					else
					{
						// The node at s = 0 takes the value of the last item before the range end.
						// An item exactly at −DeltaS would move onto s = 0, so it is removed
						// instead.
						ValueItemHandlerObj[0.0].Value = ValueItemBeforeEndS.Value;
						if (ValueItemBeforeEndS.S == -DeltaS)
						{
							ValueItemHandlerObj.Remove(ValueItemBeforeEndS.S);
							ItemsAfterEndS.Remove(ValueItemBeforeEndS);
						}
						ShiftingValue = 0;
					}
					// The first item in the range is taken off the deletion list, so it remains as
					// the node whose value was just set.
					ItemsInRange.RemoveAt(0);
				}
				else
				{
					// Get first element into the current range.
					ShiftingValue = 0;
					// When growing from the start, nothing is shifted in value, and a copy of the
					// node at s = 0 is inserted at DeltaS at the very end.
					GenerateItem = true;
				}
			}
			else if (ValueItemBeforeEndS == default(V))
			{
				// Calculate shifting of last element.
				// In this case the last element is the only one not changed.
				if (KeepGradient == false ||
					(ValueItemBeforeStartS == default(V) ||
					 ValueItemAfterEndS == default(V) ||
					 ValueItemBeforeEndS == default(V)))
				{
					// In this branch the values are not shifted; items are only moved.
					ShiftingValue = 0;
				}
				else
				{
					double Slope = (ValueItemAfterEndS.Value - ValueItemBeforeStartS.Value) / (ValueItemAfterEndS.S - ValueItemBeforeStartS.S);
					double LocalOffset = ValueItemBeforeEndS.S - ValueItemBeforeStartS.S + DeltaS;
					double NewValue = Slope * LocalOffset + ValueItemBeforeStartS.Value;
					ShiftingValue = NewValue - ValueItemBeforeEndS.Value;
				}
			}
			else
			{
				// Calculate shifting of last element.
				// In this case the last element is the only one not changed.
				if (KeepGradient == false ||
					(ValueItemBeforeStartS == default(V) ||
					 ValueItemAfterEndS == default(V) ||
					 ValueItemBeforeEndS == default(V)))
				{
					ShiftingValue = 0;
				}
				else
				{
					// Example: before start s = 0 with value 0, after end s = 100 with value 10,
					// before end s = 60 with value 6, DeltaS = −20: slope 0.1, offset 40, new
					// value 4, so every shifted item changes by −2.
					double Slope = (ValueItemAfterEndS.Value - ValueItemBeforeStartS.Value) / (ValueItemAfterEndS.S - ValueItemBeforeStartS.S);
					double LocalOffset = ValueItemBeforeEndS.S - ValueItemBeforeStartS.S + DeltaS;
					double NewValue = Slope * LocalOffset + ValueItemBeforeStartS.Value;
					ShiftingValue = NewValue - ValueItemBeforeEndS.Value;
				}
			}

			if (DeltaS < 0)
			{
				// When shrinking, the items inside the removed stretch are deleted before the
				// remaining keys move down.
				ValueItemHandlerObj.RemoveItems(ItemsInRange);
			}

			// Change each item in range.
			if (DeltaS < 0)
			{
				foreach (V Value in ItemsAfterEndS)
				{
					// The node at s = 0 never moves, so the road always keeps a starting value.
					if (Value.S != 0)
					{
						ValueItemHandlerObj.ChangeKey(Value.S, Value.S + DeltaS);
						Value.Value += ShiftingValue;
					}
				}
			}
			else
			{
				// When growing, keys are moved from the last item to the first, so no key is moved
				// onto one that has not moved yet. For example, with items at 10 and 20, moving 10
				// to 20 first would collide.
				for (int i = ItemsAfterEndS.Count - 1; i >= 0; i--)
				{
					if (ItemsAfterEndS[i].S != 0)
					{
						ValueItemHandlerObj.ChangeKey(ItemsAfterEndS[i].S, ItemsAfterEndS[i].S + DeltaS);
						ItemsAfterEndS[i].Value += ShiftingValue;
					}
				}
				for (int i = ItemsInRange.Count - 1; i >= 0; i--)
				{
					if (ItemsInRange[i].S != 0)
					{
						ValueItemHandlerObj.ChangeKey(ItemsInRange[i].S, ItemsInRange[i].S + DeltaS);
						ItemsInRange[i].Value += ShiftingValue;
					}
				}
			}

			// Insert an element at the current position. It is a copy of the value at the left event position.
			if (GenerateItem)
			{
				// The inserted item copies the node at s = 0 and sits at DeltaS, filling the new
				// stretch at the start.
				ValueItemHandlerObj.Insert(DeltaS, (V)ValueItemHandlerObj[0.0].Clone());
			}
		}

		/// <summary>
		/// Updates every key for items where the key is a point based on the point handling class method <see cref="ReplaceableItemHandler{T, U}.FindItemsInRange"/>.
		/// </summary>
		/// <typeparam name="G">The type the item handler has.</typeparam>
		/// <typeparam name="K">The type of the point the key is based on.</typeparam>
		/// <typeparam name="V">The type of the items stored in the list.</typeparam>
		/// <param name="ItemHandlerObj">The item handler.</param>
		/// <param name="StartKey">The current position (point) of the item.</param>
		/// <param name="DeltaKey">The difference between start and end position)</param>
		/// <param name="CategoryName">The name of the profile entries that shall be written to correspond to the result of the user asking.</param>
		private void UpdateItemsWithPointsAsKeys<G, K, V>(G ItemHandlerObj, K StartKey, K DeltaKey, string CategoryName)
			where G : ReplaceableItemHandler<K, V>
			where K : IMathOperations<K>, IComparable<K>, new()
			where V : Item<K>
		{
			// Check if the maps shall be moved using the predefined rules or not.
			if (typeof(V) == typeof(BaseMap) && CheckForRulesApply("Surface") == ApplyRulesTypes.Never)
			{
				// Only maps follow the "Surface" rule; objects are shifted without a rule check or
				// a question.
				return;
			}

			if (ItemHandlerObj.Count <= 0)
			{
				// An empty handler has nothing to shift.
				return;
			}

			double Diff;
			// A default-constructed key serves as the origin for telling whether the delta moves
			// forward or backward.
			K EndKey = new K();
			K NewPosition = new K();
			if (EndKey.CompareTo(DeltaKey) < 0)
			{
				NewPosition = StartKey.Sum(DeltaKey);
				Diff = EndKey.DistanceTo(DeltaKey);
			}
			else
			{
				// For a negative delta, subtracting it gives the end of the removed stretch,
				// beyond StartKey. Diff is used only in the question shown to the user.
				NewPosition = StartKey.Subtract(DeltaKey);
				Diff = 0 - EndKey.DistanceTo(DeltaKey);
			}

			List<V> ItemsInRange, ItemsAfterEndKey;
			V ItemBeforeStartKey, ItemBeforeEndKey, ItemAfterEndKey;
			// The flag passed is true for a negative delta, the same shrink flag that
			// UpdateValueItems passes.
			ItemHandlerObj.FindItemsInRange(StartKey, NewPosition, DeltaKey.CompareTo(EndKey) < 0, out ItemBeforeStartKey, out ItemAfterEndKey, out ItemBeforeEndKey, out ItemsInRange, out ItemsAfterEndKey);

			// Break if there are no items to be processed.
			if (ItemsInRange.Count == 0 & ItemsAfterEndKey.Count == 0)
			{
				return;
			}

			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(V) == typeof(BaseMap) && CheckForRulesApply("Surface") == ApplyRulesTypes.Ask)
			{
				if (!AskForRulesToBeApplied<V, K>(ItemsInRange, ItemsAfterEndKey, Diff, CategoryName))
				{
					return;
				}
			}

			// When shrinking, maps and objects inside the removed stretch are deleted.
			if (DeltaKey.CompareTo(EndKey) < 0)
			{
				// Remove maps in range.
				ItemHandlerObj.RemoveItems(ItemsInRange);
			}

			// Change each item in range.
			if (DeltaKey.CompareTo(EndKey) < 0)
			{
				// When shrinking, keys move down in list order; when growing, the reverse loops
				// below move them up from the last item first, for the same collision reason as in
				// UpdateValueItems.
				foreach (V Item in ItemsAfterEndKey)
				{
					ItemHandlerObj.ChangeKey(Item.Key, Item.Key.Sum(DeltaKey));
				}
			}
			else
			{
				for (int i = ItemsAfterEndKey.Count - 1; i >= 0; i--)
				{
					ItemHandlerObj.ChangeKey(ItemsAfterEndKey[i].Key, ItemsAfterEndKey[i].Key.Sum(DeltaKey));
				}
				for (int i = ItemsInRange.Count - 1; i >= 0; i--)
				{
					ItemHandlerObj.ChangeKey(ItemsInRange[i].Key, ItemsInRange[i].Key.Sum(DeltaKey));
				}
			}
		}

		/// <summary>
		/// Updates the Omega and additionalVector according to the given values. Uses the AppendableItemHandler.UpdateDependings Function.
		/// </summary>
		/// <typeparam name="G">An appendablehandler Type</typeparam>
		/// <typeparam name="H">An appendableItem-Type</typeparam>
		/// <param name="SectionHandlerObj">The loaded handlerObject which has to be updated.</param>
		/// <param name="StartS">The current value of the Elements Omega</param>
		/// <param name="DeltaS">The value Omega should be changed about.</param>
		/// <param name="ReferenceLineLength">The total length of the reference line</param>
		/// <param name="DefaultSections">Has to be null when deleting the last section and needs a two member array for consequent handling of the last element.</param>
		private void UpdateSections<G, H>(G SectionHandlerObj, double StartS, double DeltaS, double ReferenceLineLength, H[] DefaultSections, string CategoryName)
			where G : AppendableItemHandler<H> where H : AppendableItem
		{
			// There are empty sections to be updated
			if (SectionHandlerObj.Count <= 0)
			{
				// An empty handler is left unchanged; the rest of this method reads and resizes
				// existing sections.
				return;
			}

			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(H) == typeof(LaneSection) && CheckForRulesApply("LaneSection") == ApplyRulesTypes.Never)
			{
				return;
			}

			// Check if the items shall be inserted using the predefined rules or not.
			if (typeof(H) == typeof(EnvironmentSection) && CheckForRulesApply("ScenerySection") == ApplyRulesTypes.Never)
			{
				// Environment sections use the profile entry "ScenerySection".
				return;
			}

			// End of insert.
			double EndS = StartS + Math.Abs(DeltaS);
			// The lists and sections are initialized only because they are also output arguments
			// of FindItemsInRange.
			List<H> oItemsInRange = new List<H>(), oItemsAfterEndS = new List<H>();
			H oLeft = default(H), oBeforeEnd = default(H), oRight = default(H);
			SectionHandlerObj.FindItemsInRange(StartS, EndS, DeltaS < 0, out oLeft, out oRight, out oBeforeEnd, out oItemsInRange,
											   out oItemsAfterEndS);

			// Break if there are no items to be processed.
			if (oItemsInRange.Count == 0 & oItemsAfterEndS.Count == 0)
			{
				// Nothing lies at or after the change point, so the sections stay as they are.
				return;
			}

			// The section holding the change point is resized too, so the question names it.
			List<H> oItemsAdapted = new List<H>(oItemsAfterEndS);
			// The section that holds the change point is resized too, so it is shown at the top of
			// the list of adapted items.
			if (oLeft != default(H))
			{
				oItemsAdapted.Insert(0, oLeft);
			}

			// Check if the items shall be adjusted using the predefined rules or not.
			if (typeof(H) == typeof(LaneSection) && CheckForRulesApply("LaneSection") == ApplyRulesTypes.Ask)
			{
				// Sections are keyed by index, hence the int key type.
				if (!AskForRulesToBeApplied<H, int>(oItemsInRange, oItemsAdapted, DeltaS, CategoryName))
				{
					return;
				}
			}

			if (typeof(H) == typeof(EnvironmentSection) && CheckForRulesApply("ScenerySection") == ApplyRulesTypes.Ask)
			{
				if (!AskForRulesToBeApplied<H, int>(oItemsInRange, oItemsAdapted, DeltaS, CategoryName))
				{
					return;
				}
			}

			// Section which length falls in the range.
			H CorrespondingSection = default(H);

			// Calculate new Length for selected item
			double NewLength = 0D;
			// The last section inside the range, or none if the range holds no section.
			H oLastInRange = oItemsInRange.Count > 0 ? oItemsInRange[oItemsInRange.Count - 1] : default(H);
			if (DeltaS < 0)
			{
				// delete last item if it was empty to get a shorter list
				if (oBeforeEnd != default(H) && (oBeforeEnd.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
				{
					// An end section before the range end is ignored, so the cases below treat the
					// range as reaching the list end.
					oBeforeEnd = default(H);
				}

				if (oLastInRange != default(H) && (oLastInRange.InternalFlags & AdditionalFlags.EndSection) != AdditionalFlags.EndSection && oLastInRange.S + oLastInRange.Length > EndS)
				{
					// A section starting inside the range but ending after it keeps its part after the range.
					CorrespondingSection = oLastInRange;
					// Example: range 70–90 and a section at s = 80 ending at 110 keeps 110 − 90 =
					// 20. The left section is then cut off at StartS further below.
					NewLength = oLastInRange.S + oLastInRange.Length - EndS;
					oItemsInRange.Remove(oLastInRange);
				}
				else if (oLeft != default(H) && oBeforeEnd != default(H))
				{
					// Change an item in the middle of SectionHandler.
					CorrespondingSection = oLeft;
					// The left section keeps its part before StartS and takes over the length that
					// the section before the end had after EndS, so the two pieces become one.
					NewLength = StartS - oLeft.S + (oBeforeEnd.S - EndS);
				}
				else if (oLeft != default(H) && oBeforeEnd == default(H))
				{
					// Change an item at the end of SectionHandler and add an empty section.

					if (oRight == default(H))
					{
						// Change unique item
						CorrespondingSection = SectionHandlerObj[SectionHandlerObj.Count - 1];
						// With no section to the right, the last section shrinks by the removed
						// length.
						NewLength = CorrespondingSection.Length + DeltaS;
					}
					else
					{
						// Change the last item.
						ReferenceLineLength -= DeltaS;
						// Change the left item.
						CorrespondingSection = oLeft;
						// The reference length is raised by the removed length, because the left
						// section must reach the road end as it was before the change.
						NewLength = StartS - oLeft.S + (ReferenceLineLength - EndS);
					}

					if (oItemsInRange.Count > 0 &&
						(oItemsInRange[oItemsInRange.Count - 1].InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
					{
						// A trailing end section is taken off the deletion list, because the
						// end-section handler rebuilds it.
						oItemsInRange.RemoveAt(oItemsInRange.Count - 1);
					}
				}
				else if (oLeft == default(H) && oBeforeEnd != default(H))
				{
					// Change first item and insert an empty section.
					CorrespondingSection = oBeforeEnd;
					// With no left section, the first remaining section is lengthened by the gap
					// between its start and EndS.
					NewLength = CorrespondingSection.Length + (oBeforeEnd.S - EndS);
				}
				else
				{
					// Add a new element to the end of the sectionhandler.
					CorrespondingSection = DefaultSections[0];
					// With no section left, a default section covering the whole reference line is
					// appended.
					NewLength = ReferenceLineLength;

					// Add a new element to the end of the sectionhandler.
					SectionHandlerObj.Append(DefaultSections[0]);

					// Make sure the last element is not longer than its siblings.
					if (oItemsInRange.Count > 0)
					{
						H oLast = oItemsInRange[oItemsInRange.Count - 1];
						if ((oLast.InternalFlags & AdditionalFlags.EndSection) == AdditionalFlags.EndSection)
						{
							oItemsInRange.RemoveAt(oItemsInRange.Count - 1);
						}
					}
				}
			}
			else
			{
				// Change the item containing the maps length.
				if (oLeft != default(H))
				{
					CorrespondingSection = oLeft;
					// When growing, the section holding the change point gets longer; if there is
					// none, the section to the right grows instead.
					NewLength = CorrespondingSection.Length + DeltaS;
				}
				else
				{
					CorrespondingSection = oRight;
					NewLength = CorrespondingSection.Length + DeltaS;
				}
			}

			// Remove enclosed items.
			if (DeltaS < 0 && oItemsInRange.Count > 0)
			{
				// Find index of first item after the current starting item.
				int Index = SectionHandlerObj.SearchS(oItemsInRange[0].S);

				// Delete all items in the found range.
				for (int i = 0; i < oItemsInRange.Count; i++)
				{
					// The same index is removed each time, because the later sections move down
					// after each removal.
					SectionHandlerObj.Remove(Index);
				}
			}

			// Update length of sections; the left item then ends at the start of the range.
			if (CorrespondingSection == oLastInRange && oLeft != default(H))
			{
				// A section cut at the range start now ends exactly at StartS.
				oLeft.Length = StartS - oLeft.S;
			}
			// Finally, the chosen section gets the new length worked out above.
			CorrespondingSection.Length = NewLength;
		}

		/// <summary>
		/// Calculates the coordinates of the point in the middle of both XY-coordinates.
		/// The XY-coordinate before gets the scale factor 1 - scale and the XY-coordinate after gets scale.
		/// </summary>
		/// <param name="CoordinateBefore">SplineVector XY describing the upper level segment point before the given S position</param>
		/// <param name="CoordinateAfter">SplineVector XY describing the upper level segment point after the given S position</param>
		/// <param name="Scale">Scale which calculate between both SplineVector's depending on the distance between both an the current S position. Have to be between 0 and 1 and applies that the closer
		/// the searched S is to the position of coordinateBefore the smaller scale will be. And vice versa.</param>
		/// <returns>Returns a linear extrapolation of the position between both the coordinates.</returns>
		private SplineVector CalculateLinearEquation(SplineVector CoordinateBefore, SplineVector CoordinateAfter, double Scale)
		{
			// Interpolate X, Y and the tangent (across the shorter turn) between both coordinates.
			double x = CoordinateBefore.X + Scale * (CoordinateAfter.X - CoordinateBefore.X);
			// Example: X 0 before and 10 after with Scale 0.3 gives 3. The tangent change is first
			// wrapped by RangeDegree, so the turn between the two headings is taken across the
			// wrapped difference.
			double y = CoordinateBefore.Y + Scale * (CoordinateAfter.Y - CoordinateBefore.Y);
			double tangent = CoordinateBefore.Tangent + Scale * CircleBasedSegment.RangeDegree(CoordinateAfter.Tangent - CoordinateBefore.Tangent);

			// calculate both coordinates of corresponding position:
			return new SplineVector(x, y, tangent);
		}

		/// <summary>
		/// Calculates the argument int the segment.
		/// </summary>
		/// <param name="Seg">Segment in which the argument shall be found.</param>
		/// <param name="S">Current S-Position of the road, For which the argument has to be found.</param>
		/// <returns>Scale between both boundariy rings.</returns>
		private double CalculateScale(Segment Seg, double S)
		{
			if (Seg == null || Seg.Length == 0)
			{
				// A null or zero-length segment gives 0, so the division below never divides by
				// zero. Example: S = 130 in a segment starting at 100 with length 60 gives 0.5.
				return 0;
			}

			// Match the s-position to the segment.
			return (S - Seg.S) / Seg.Length;
		}

		/// <summary>
		/// Calculated the index of the XY-coordinate right before the given S-position.
		/// The maximal possible index is DiscretizationSteps - 1
		/// </summary>
		/// <param name="Seg">Segment that contains all usefull information about the local XY-coordinates.</param>
		/// <param name="Scale">The Scale which represents the distance from the beginning of the segment to the corresponding position of s into the segment.</param>
		/// <returns>The Index of the XY coordinate right in front of the searched S.</returns>
		private int CalculateBoundingCoordinates(Segment Seg, double Scale)
		{
			if (Seg == null)
			{
				// A null segment gives −1, since there is no coordinate to name.
				return -1;
			}

			// Get indices of both boundary rings.
			double ProgressedIndex = (Seg.DiscretizationSteps + 1) * Scale;

			// Ceil the Index to get the index of the coordinate before.
			int Index = (int)Math.Floor(ProgressedIndex);

			// Can't be hihger than DiscretizationSteps.
			if (Index >= Seg.DiscretizationSteps)
			{
				// Example: 9 steps and scale 0.5 give floor(10·0.5) = 5. Scale 1 gives 10, which
				// is clamped to 8, so index + 1 is always a valid point.
				Index = Seg.DiscretizationSteps - 1;
			}

			return Index;
		}

		/// <summary>
		/// Collects all valueitems in the given range starting with the current road
		/// and ending with either the first distinct height found or the end of the road.
		/// </summary>
		/// <typeparam name="G">The type of the ItemHandlerClass derived from ValueItemHandler</typeparam>
		/// <typeparam name="V">The type of the ValueItem derived from ValueItem.</typeparam>
		/// <param name="ItemHandler">The current item handler.</param>
		/// <returns>Height array containing at least one element.</returns>
		private V[] FindValueItemsForRoadVector<G, V>(G ItemHandler) where G : ValueItemHandler<V> where V : ValueItem, new()
		{
			// Items beyond the end of the last segment are left out.
			double Length = Segments.LastItem.S + Segments.LastItem.Length;

			// Find all heights in range
			List<V> ValueItemsInRange = new List<V>(ItemHandler.Count);
			foreach (V ValueItem in ItemHandler)
			{
				if (ValueItem.S <= Length)
				{
					ValueItemsInRange.Add(ValueItem);
				}
			}

			V EndValueItem;
			if (RoadClosed)
			{
				// Copy height value and set s-value to road length
				EndValueItem = (V)ValueItemsInRange[0].Clone();
				// On a closed road the first item is repeated at the road end, so the value at the
				// end equals the one at the start.
				EndValueItem.S = Length;

				// Remove last element, if it is already at the road end.
				if (Math.Abs(ValueItemsInRange[ValueItemsInRange.Count - 1].S - Length) < DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
				{
					// An existing item at the road end is replaced by that copy, so no position
					// appears twice.
					ValueItemsInRange.RemoveAt(ValueItemsInRange.Count - 1);
				}

				// Always add the new first value at the end of the section.
				ValueItemsInRange.Add(EndValueItem);
			}
			else
			{
				// Check if the last element in range matches with the road end
				if (Math.Abs(ValueItemsInRange[ValueItemsInRange.Count - 1].S - Length) >= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
				{
					// There is no height defined in the heights list, so create one
					ValueItemsInRange.Add(ItemHandler.GenerateValueItem(Length, HeightInterpolation));
				}
			}

			// On an open road without an item at the end, one is generated at the road length
			// using the height interpolation, which is also used for slopes. The array therefore
			// always reaches the road end.
			return ValueItemsInRange.ToArray();
		}
		#endregion Private methods and eventhandlers

		#region Eventhandler
		/// <summary>
		/// Called by StartParameter or any member changes and updates the road start parameters accordingly.
		/// </summary>
		/// <param name="Sender">Instance of SplineVector that has changed.</param>
		/// <param name="Args">Information about the change.</param>
		private void ReactOnStartParameterChanged(Object Sender, PropertyChangedEventArgs Args)
		{
			// The segment handler gets its own copy, so later edits of StartParameter reach it
			// only through this handler.
			m_Segments.StartParameter = new SplineVector(StartParameter);
			EmitPropertyChangedEvent(new PropertyChangedEventArgs("StartParameter"));
			EmitPropertyChangedEvent(new PropertyChangedEventArgs("RoadStartParameter"));
		}

		/// <summary>
		/// Called by SurfaceCondition or any member changes and updates the road surface accordingly.
		/// </summary>
		/// <param name="Sender">Instance of Surface that has changed.</param>
		/// <param name="Args">Information about the change.</param>
		private void ReactOnSurfaceChanged(Object Sender, PropertyChangedEventArgs Args)
		{
			// Edits inside the current surface object mark the road modified; IsModified never
			// raises an event of its own.
			IsModified = true;
		}

		/// <summary>
		/// Catches the changes of attributes of the reference line properties.
		/// </summary>
		/// <param name="sender">The action causing instance.</param>
		/// <param name="e">The information about the change.</param>
		private void DefaultOuterLineProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IsModified = true;
		}

		/// <summary>
		/// Catches the changes of attributes of the reference line properties.
		/// </summary>
		/// <param name="sender">The action causing instance.</param>
		/// <param name="e">The information about the change.</param>
		private void UserSignals_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to the user signal list are counted through the road's own flag, because the
			// IsModified getter does not read that list.
			IsModified = true;
		}

		/// <summary>
		/// Catches the changes of the property 'HeightInterpolation' and updates the modification flag.
		/// </summary>
		/// <param name="sender">The action causing instance.</param>
		/// <param name="e">The information about the change.</param>
		private void Heights_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes of the interpolation matter here; all other height changes are seen
			// through the handler's own IsModified flag.
			if (e != null && e.PropertyName == "HeightInterpolation")
			{
				// Comparing with the cache skips changes this road made itself, such as the one in
				// the HeightInterpolation setter, which updates the cache too.
				if (m_Heights.HeightInterpolation != m_HeightInterpolation)
				{
					// The cache is updated before the event is raised, so handlers reading
					// HeightInterpolation see the new value.
					m_HeightInterpolation = Heights.HeightInterpolation;
					EmitPropertyChangedEvent(new PropertyChangedEventArgs("HeightInterpolation"));
					IsModified = true;
				}
			}
		}
		#endregion
	}
}
