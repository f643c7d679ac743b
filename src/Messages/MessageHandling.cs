/*
 * Each helper turns one data event into a message and hands it to the shared MessageManager
 * instance. Import and export form a bracketed pair: the Started helper opens a message group, and
 * the matching Succeed or Failed helper submits its result and then closes the last open group. A
 * start call should therefore precede its end call so that the groups stay nested. The remaining
 * helpers only submit a message and return the manager's answer unchanged. FrictionMap, for
 * example, casts such an answer to DialogResultCode.
 */
using torneTec.ModelDesk.RoadGenerator.Messages;

namespace torneTec.ModelDesk.RoadGenerator.Data.Messages
{
  internal class MessageHandling
  {
    public static void SubmitImportStarted(string Obj, string FilePath)
    {
      MessageManager.Instance.OpenMessageGroup(new DATA_START_IMPORT(Obj, FilePath));
    }

    public static void SubmitExportStarted(string Obj, string FilePath)
    {
      MessageManager.Instance.OpenMessageGroup(new DATA_START_EXPORT(Obj, FilePath));
    }

    public static object SubmitImportOfUnusualFormat(string Violation)
    {
      return Submit(new DATA_IMPORT_UNUSUAL_FORMAT(Violation));
    }

    public static void SubmitExportSucceed()
    {
      // The result is submitted before the group is closed, so it lands inside the group opened by
      // SubmitExportStarted.
      Submit(new DATA_EXPORT_SUCCESS());
      MessageManager.Instance.CloseLastMessageGroup();
    }

    public static void SubmitExportFailed(string Violation)
    {
      Submit(new DATA_EXPORT_FAILED(Violation));
      MessageManager.Instance.CloseLastMessageGroup();
    }

    public static void SubmitImportSucceed()
    {
      // Same order as the export path: the result is submitted first, then CloseLastMessageGroup
      // ends the import group.
      Submit(new DATA_IMPORT_SUCCESS());
      MessageManager.Instance.CloseLastMessageGroup();
    }

    public static void SubmitImportFailed(string Violation)
    {
      Submit(new DATA_IMPORT_FAILED(Violation));
      MessageManager.Instance.CloseLastMessageGroup();
    }

    public static object AskForApplyingRule(string CategoryName, string RemovedItems, double DeltaS, string MovedItems)
    {
      return Submit(new DATA_APPLY_RULE(CategoryName, RemovedItems, DeltaS, MovedItems));
    }

    public static object SubmitInvalidXMLFormat(string FileName, string Violation)
    {
      return Submit(new DATA_INVALID_XML_FORMAT(FileName, Violation));
    }

    public static object SubmitIOError(string FilePath)
    {
      return Submit(new DATA_IO_ERROR(FilePath));
    }

    public static object SubmitOutOfRange(string Min, string Max)
    {
      return Submit(new DATA_VALUE_OUT_OF_RANGE(Min, Max));
    }

    public static object SubmitValueMustNotBeZero(string Value)
    {
      return Submit(new DATA_VALUE_MUST_NOT_BE_ZERO(Value));
    }

    /// <summary>
    /// Every returning helper ends up here, so callers get the manager's Submit result as is.
    /// </summary>
    private static object Submit(torneTec.Common.MessageHandler.BaseMessage msg)
    {
      return MessageManager.Instance.Submit(msg);
    }
  }
}
