using System.Diagnostics;
using System.Windows.Forms;
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.RoadGenerator.Messages
{
  /// <summary>
  /// Hands the messages of the road generator to the user: each text as one line to the trace
  /// listeners, indented while a message group is open; questions are put in a message box.
  /// </summary>
  public class MessageManager
  {
    private static readonly MessageManager s_Instance = new MessageManager();

    private MessageManager()
    {
    }

    public static MessageManager Instance
    {
      get { return s_Instance; }
    }

    /// <summary>
    /// Submits a message. Returns the user's answer (a DialogResult) for a question, otherwise null.
    /// </summary>
    public object Submit(BaseMessage Message)
    {
      Trace.WriteLine(Message.Text);
      if (!Message.IsQuestion)
      {
        return null;
      }

      MessageBoxButtons Buttons = Message.Answers[0] == DialogResultCode.Yes ? MessageBoxButtons.YesNo : MessageBoxButtons.OKCancel;
      DialogResult Answer = MessageBox.Show(Message.Text, "Road generator", Buttons, MessageBoxIcon.Question);
      Trace.WriteLine(Answer.ToString());
      return Answer;
    }

    /// <summary>
    /// Submits the group message; the following messages are indented until the group is closed.
    /// </summary>
    public void OpenMessageGroup(BaseMessage GroupMessage)
    {
      Submit(GroupMessage);
      Trace.Indent();
    }

    public void CloseLastMessageGroup()
    {
      Trace.Unindent();
    }
  }
}
