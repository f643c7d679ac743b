namespace torneTec.ModelDesk.RoadGenerator.Data.Serialization
{
  using System.IO;
  using torneTec.Common.MessageHandler;
  using torneTec.ModelDesk.RoadGenerator.Messages;

  /// <summary>
  /// Helps to determine paths and filenames
  /// </summary>
  public class PathHelper
  {
    /// <summary>
    /// Returns a unique temporary file name. If no temporary file can be created, a random file name in the temp directory is returned.
    /// </summary>
    /// <returns>The path to the temporary file name.</returns>
    public static string GetTempFileName()
    {
      try
      {
        // try standard GetTempFileName; might fail if no standard temp dir exists
        // or if no standard temp dir exists and no privilege to get write access to default temp dir
        return Path.GetTempFileName();
      }
      catch
      {
        // standard GetTempFileName fails;
        // report it and use a random file name in the temp directory
        string tempPath = Path.GetTempPath();
        MessageManager.Instance.Submit(new DATA_TEMPDIR_FULL(tempPath));
        // GetTempPath already ends with a separator, so this result contains a doubled separator,
        // which Windows path handling accepts.
        return tempPath + Path.DirectorySeparatorChar + Path.GetRandomFileName();
      }
    }

  }
}
