/*
 * Defines the data layer's user messages as small BaseMessage subclasses. Each constructor builds
 * the message text from its arguments by string concatenation and passes it to the base
 * constructor. Most carry only text. DATA_APPLY_RULE passes Yes and No, and
 * DATA_RESET_TABLE_MAP_CONTENT passes OK and Cancel, as extra DialogResultCode arguments, so these
 * two put a question with two answers. All arguments arrive as ready-made strings except DeltaS,
 * which is formatted here. A null string argument concatenates as empty text, except in
 * DATA_APPLY_RULE, which reads the Length of its lists.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.RoadGenerator.Messages
{
  public class DATA_START_IMPORT : BaseMessage
  {
    /// <summary>
    /// Obj names what is read and FilePath is quoted as given. For example, ("road network",
    /// "net.xml") gives "Importing road network from 'net.xml'.".
    /// </summary>
    public DATA_START_IMPORT(string Obj, string FilePath) : base("Importing " + Obj + " from '" + FilePath + "'.") { }
  }

  public class DATA_START_EXPORT : BaseMessage
  {
    public DATA_START_EXPORT(string Obj, string FilePath) : base("Exporting " + Obj + " to '" + FilePath + "'.") { }
  }

  public class DATA_IMPORT_UNUSUAL_FORMAT : BaseMessage
  {
    /// <summary>
    /// Violation follows the colon unchanged, so the caller supplies any closing punctuation.
    /// </summary>
    public DATA_IMPORT_UNUSUAL_FORMAT(string Violation) : base("The imported file has an unusual format: " + Violation) { }
  }

  public class DATA_EXPORT_SUCCESS : BaseMessage
  {
    public DATA_EXPORT_SUCCESS() : base("The export succeeded.") { }
  }

  public class DATA_EXPORT_FAILED : BaseMessage
  {
    public DATA_EXPORT_FAILED(string Violation) : base("The export failed: " + Violation) { }
  }

  public class DATA_IMPORT_SUCCESS : BaseMessage
  {
    public DATA_IMPORT_SUCCESS() : base("The import succeeded.") { }
  }

  public class DATA_IMPORT_FAILED : BaseMessage
  {
    public DATA_IMPORT_FAILED(string Violation) : base("The import failed: " + Violation) { }
  }

  public class DATA_APPLY_RULE : BaseMessage
  {
    /// <summary>
    /// DeltaS is shown with at most three decimals in the current culture, so 1.23456 gives "1.235"
    /// and 2 gives "2". A removed or moved block is added only when its string is non-empty. For
    /// example, an empty RemovedItems and a MovedItems of "s=60" gives the question followed by
    /// "\nMoved:\ns=60". Both lists must be non-null, because their Length is read.
    /// </summary>
    public DATA_APPLY_RULE(string CategoryName, string RemovedItems, double DeltaS, string MovedItems)
      : base("The reference line changed by " + DeltaS.ToString("0.###") + " m. Adapt the " + CategoryName + "?"
        + (RemovedItems.Length > 0 ? "\nRemoved:\n" + RemovedItems : string.Empty)
        + (MovedItems.Length > 0 ? "\nMoved:\n" + MovedItems : string.Empty),
        DialogResultCode.Yes, DialogResultCode.No) { }
  }

  public class DATA_INVALID_XML_FORMAT : BaseMessage
  {
    public DATA_INVALID_XML_FORMAT(string FileName, string Violation) : base("The file '" + FileName + "' is not a valid XML file: " + Violation) { }
  }

  public class DATA_IO_ERROR : BaseMessage
  {
    public DATA_IO_ERROR(string FilePath) : base("The file '" + FilePath + "' could not be read or written.") { }
  }

  public class DATA_VALUE_OUT_OF_RANGE : BaseMessage
  {
    /// <summary>
    /// Min and Max are inserted as given, so the caller chooses their number format and any unit.
    /// </summary>
    public DATA_VALUE_OUT_OF_RANGE(string Min, string Max) : base("The value must lie between " + Min + " and " + Max + ".") { }
  }

  public class DATA_VALUE_MUST_NOT_BE_ZERO : BaseMessage
  {
    public DATA_VALUE_MUST_NOT_BE_ZERO(string Value) : base("The value " + Value + " must not be zero.") { }
  }

  public class DATA_TEMPDIR_FULL : BaseMessage
  {
    public DATA_TEMPDIR_FULL(string TempPath) : base("The temporary folder '" + TempPath + "' is full.") { }
  }

  public class DATA_RESET_TABLE_MAP_CONTENT : BaseMessage
  {
    /// <summary>
    /// Unlike the plain notices, this message offers OK and Cancel, so the caller can act on the
    /// user's choice.
    /// </summary>
    public DATA_RESET_TABLE_MAP_CONTENT() : base("The content of the table map will be reset. Continue?", DialogResultCode.OK, DialogResultCode.Cancel) { }
  }

  public class DATA_MOVING_ITEM_FAILED_DUE_TO_EXISTING_ITEM : BaseMessage
  {
    /// <summary>
    /// The keys are shown in whatever text form the caller passes, for example a position written
    /// as a string.
    /// </summary>
    public DATA_MOVING_ITEM_FAILED_DUE_TO_EXISTING_ITEM(string OldKey, string NewKey)
      : base("The item at " + OldKey + " could not be moved to " + NewKey + " because an item already exists there.") { }
  }

  public class DATA_MOVING_ITEM_FAILED_DUE_TO_NOT_FOUNDING_KEY : BaseMessage
  {
    /// <summary>
    /// OldKey appears twice in the text, once as the source and once as the key that was not found.
    /// </summary>
    public DATA_MOVING_ITEM_FAILED_DUE_TO_NOT_FOUNDING_KEY(string OldKey, string NewKey)
      : base("The item at " + OldKey + " could not be moved to " + NewKey + " because no item was found at " + OldKey + ".") { }
  }

  public class DATA_LENGTH_MUST_BE_LARGER_THAN_ZERO : BaseMessage
  {
    public DATA_LENGTH_MUST_BE_LARGER_THAN_ZERO() : base("The length must be larger than zero.") { }
  }

  public class DATA_REFERENCELINE_EXPORT_FAILED : BaseMessage
  {
    public DATA_REFERENCELINE_EXPORT_FAILED() : base("The reference line file could not be written.") { }
  }

  public class DATA_ROADVECTOR_EXPORT_FAILED : BaseMessage
  {
    public DATA_ROADVECTOR_EXPORT_FAILED() : base("The road vector MAT-file could not be written.") { }
  }

  public class DATA_APPLY_RULE_ACCEPTED : BaseMessage
  {
    /// <summary>
    /// CategoryName should be plural to fit "were", for example "heights" gives "The heights were
    /// adapted to the reference line.".
    /// </summary>
    public DATA_APPLY_RULE_ACCEPTED(string CategoryName) : base("The " + CategoryName + " were adapted to the reference line.") { }
  }

  public class DATA_APPLY_RULE_REJECTED : BaseMessage
  {
    /// <summary>
    /// Uses the same plural category name as the accepted message and the question in
    /// DATA_APPLY_RULE.
    /// </summary>
    public DATA_APPLY_RULE_REJECTED(string CategoryName) : base("The " + CategoryName + " were left unchanged.") { }
  }

  public class DATA_MAX_LANE_COUNT_REACHED : BaseMessage
  {
    public DATA_MAX_LANE_COUNT_REACHED() : base("The maximum number of lanes is reached; no lane was added.") { }
  }

  public class DATA_CANNOT_REMOVE_LAST_ITEM : BaseMessage
  {
    public DATA_CANNOT_REMOVE_LAST_ITEM() : base("The last item cannot be removed.") { }
  }

  public class DATA_CANNOT_REMOVE_ITEMS_WITH_NEGATIVE_KEYS : BaseMessage
  {
    public DATA_CANNOT_REMOVE_ITEMS_WITH_NEGATIVE_KEYS() : base("Items with negative keys cannot be removed.") { }
  }

  public class DATA_CANNOT_REMOVE_LAST_SECTION : BaseMessage
  {
    public DATA_CANNOT_REMOVE_LAST_SECTION() : base("The last section cannot be removed.") { }
  }
}
