using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    #region CrossSection

    /// <summary>
    /// Section type of environment
    /// </summary>
    [DataContract(Name = "EnvironmentSectionTypes")]
    [Serializable]
    public enum EnvironmentSectionTypes
    {
        /// <summary>
        /// Batter
        /// </summary>
        [EnumMember(Value = "None")]
        Batter,
        /// <summary>
        /// Bridge
        /// </summary>
        [EnumMember(Value = "Linear")]
        Bridge
    }

    /// <summary>
    /// Additional flags
    /// </summary>
    [Flags()]
    public enum AdditionalFlags
    {        
        /// <summary>
        /// No flags are set
        /// </summary>
        None = 0,
        /// <summary>
        /// Element is start or end of cross section
        /// </summary>
        EndSection = 1,
        /// <summary>
        /// Reserved for future extensions
        /// </summary>
        Reserved = 2
    }

    #endregion CrossSection

    #region Road

    /// <summary>
    /// Help ids of the segment properties
    /// </summary>
    public enum HelpId
    {
        SegmentType = 0x1F800015,
        SegmentName = 0x1F800016,
        SegmentLength = 0x1F800017,
        SegmentStart = 0x1F800018,
        SegmentIndex = 0x1F800019
    }

    /// <summary>
    /// Record markers of the segments in the MAT road vector
    /// </summary>
    public enum ElementType
    {
        Circular = 11113
    }

    /// <summary>
    /// Types of segments
    /// </summary>
    public enum SegmentTypes
    {
        /// <summary>
        /// Straigth segment
        /// </summary>
        Straight,
        /// <summary>
        /// Circular segment
        /// </summary>
        Circular,
        /// <summary>
        /// Clothoid segment
        /// </summary>
        Clothoid,
        /// <summary>
        /// Spline segment
        /// </summary>
        Spline
    }

    /// <summary>
    /// Set of different interpolation types.
    /// </summary>
    [DataContract(Name = "InterpolationTypes")]
    [Editor(typeof(InterpolationTypesEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public enum InterpolationTypes
    {
        /// <summary>
        /// Linear interpolation type.
        /// </summary>
        [LocalizedEnumDescription("InterpolationTypeLinear")]
        [EnumMember]
        Linear,

        /// <summary>
        /// Smooth interpolation type.
        /// </summary>
        [LocalizedEnumDescription("InterpolationTypeSmooth")]
        [EnumMember]
        Smooth,

        /// <summary>
        /// Cubic interpolation type.
        /// </summary>
        [LocalizedEnumDescription("InterpolationTypeCubic")]
        [EnumMember]
        Cubic
    }

    /// <summary>
    /// Type of interpretation used.
    /// </summary>
    [DataContract(Name = "LineInterpretationTypes")]
    [Editor(typeof(LineInterpretationTypesEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public enum LineInterpretationTypes
    {
        /// <summary>
        /// Describes the relation between roads and lines via torneTec Standard.
        /// </summary>
        [LocalizedEnumDescription("LineInterpretationTypedSPACE")]
        [EnumMember]
        torneTec,

        /// <summary>
        /// Describes the relation between road and lines via ISO Standard.
        /// </summary>
        [LocalizedEnumDescription("LineInterpretationTypeISO")]
        [EnumMember]
        ISO
    }
    #endregion Road

    #region RoadMarking

    /// <summary>
    /// Different types of lines
    /// </summary>
    [Serializable]
    [DataContract(Name = "LineTypes")]
    public enum LineTypes
    {
        /// <summary>
        /// No Line
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Dashed line
        /// </summary>
        [EnumMember]
        Dash,
                
        /// <summary>
        /// Solid line
        /// </summary>
        [EnumMember]
        Solid,

        /// <summary>
        /// Combination of a dashed and a solid line.
        /// </summary>
        [EnumMember]
        DashSolid,
        
        /// <summary>
        /// Combination of a solid and a dashed line.
        /// </summary>
        [EnumMember]
        SolidDash,

        /// <summary>
        /// Race line
        /// </summary>
        [EnumMember]
        Race,

        /// <summary>
        /// Double solid line
        /// </summary>
        [EnumMember]
        DoubleSolid,

        /// <summary>
        /// Double dashed line
        /// </summary>
        [EnumMember]
        DoubleDash
    }

    /// <summary>
    /// Distance ratio between a dashed line and the interstices.
    /// </summary>
    [Serializable]
    [DataContract(Name = "LineDistanceRatio")]
    public enum LineDistanceRatio
    {
        /// <summary>
        /// Equidistant, when line and interstice have the same length.
        /// </summary>
        [EnumMember(Value = "1:1")]
        Equidistant = 10,

        /// <summary>
        /// Half, when the ratio between line and interstice is 1:2.
        /// </summary>
        [EnumMember(Value = "1:2")]
        Half = 5,

        /// <summary>
        /// Double, when the ratio between line and interstice is 2:1.
        /// </summary>
        [EnumMember(Value = "2:1")]
        Double = 20,

        /// <summary>
        /// Tenth, when the ratio between line and interstice is 1:10.
        /// </summary>
        [EnumMember(Value = "1:10")]
        Tenth = 1
    }
    
    /// <summary>
    /// Different colors for a line.
    /// </summary>
    [Serializable]
    [DataContract(Name = "LineColors")]
    public enum LineColors
    {
        /// <summary>
        /// White coloured line.
        /// </summary>
        [EnumMember]
        White,

        /// <summary>
        /// Yellow coloured line.
        /// </summary>
        [EnumMember]
        Yellow = 20
    }

    #endregion RoadMarking

    #region SlopeProfile

    /// <summary>
    /// Apply rules types
    /// </summary>
    public enum ApplyRulesTypes
    {
        /// <summary>
        /// Always apply rules
        /// </summary>
        Always,
        /// <summary>
        /// Never apply rules
        /// </summary>
        Never,
        /// <summary>
        /// Ask to apply rules
        /// </summary>
        Ask
    }

    #endregion SlopeProfile

    #region Signals

    /// <summary>
    /// Surface condition types
    /// </summary>
    [Serializable]
    [DataContract(Name = "SurfaceConditionTypes")]
    public enum SurfaceConditionTypes
    {
        /// <summary>
        /// Dry surface
        /// </summary>
        [EnumMember]
        Dry = 1,
        /// <summary>
        /// Damp surface
        /// </summary>
        [EnumMember]
        Damp = 2,
        /// <summary>
        /// Wet surface
        /// </summary>
        [EnumMember]
        Wet = 3,
        /// <summary>
        /// Icy surface
        /// </summary>
        [EnumMember]
        Icy = 4
    }

    /// <summary>
    /// Signal selftypes
    /// </summary>
    [Flags]
    [Serializable]
    [DataContract(Name = "UserSignalTypes")]
    public enum UserSignalTypes
    {
        /// <summary>
        /// Signal has alias name
        /// </summary>
        [EnumMember]
        Alias = 1,
        /// <summary>
        /// Signal has value
        /// </summary>
        [EnumMember]
        Value = 2,
        /// <summary>
        /// Signal has comment
        /// </summary>
        [EnumMember]
        Comment = 4
    }

    #endregion Signals

    #region Maps

    /// <summary>
    /// Different maptypes
    /// </summary>
    public enum MapTypes
    {
        /// <summary>
        /// Friction map
        /// </summary>
        FrictionMap = 1,
        /// <summary>
        /// Height map
        /// </summary>
        HeightMap = 2,
        /// <summary>
        /// Tire map
        /// </summary>
        TireMap = 3,
        /// <summary>
        /// Sine height map
        /// </summary>
        HeightSineMap = 4,
        /// <summary>
        /// Trapezoid height map
        /// </summary>
        TrapezoidHeightMap = 5
    }

    /// <summary>
    /// Friction map types
    /// </summary>
    [Serializable]
    [DataContract(Name = "FrictionMapType")]
    public enum FrictionMapType
    {
        /// <summary>
        /// Constant friction map
        /// </summary>
        [EnumMember]
        [LocalizedEnumDescription("FrictionMapTypeConstant")]
        Constant = 0,
        /// <summary>
        /// Friction map with friction on same table
        /// </summary>
        [EnumMember]
        [LocalizedEnumDescription("FrictionMapTypeTable")]
        Table = 1
    }

    /// <summary>
    /// Texture type
    /// </summary>
    [DataContract(Name = "TextureType")]
    public enum TextureType
    {
        /// <summary>
        /// No texture defined
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// Leaves
        /// </summary>
        [EnumMember]
        Leaves,
        /// <summary>
        /// Round gully cover
        /// </summary>
        [EnumMember]
        GullyCoverRound,
        /// <summary>
        /// Rectangular gully cover
        /// </summary>
        [EnumMember]
        GullyCoverRectangular,
        /// <summary>
        /// Oil patch
        /// </summary>
        [EnumMember]
        OilPatch,
        /// <summary>
        /// Chuckhole
        /// </summary>
        [EnumMember]
        Chuckhole,
        /// <summary>
        /// Puddle
        /// </summary>
        [EnumMember]
        Puddle,
        /// <summary>
        /// Standard texture
        /// </summary>
        [EnumMember]
        Standard
    }

    #endregion Maps
}
