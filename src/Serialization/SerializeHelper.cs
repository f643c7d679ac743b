namespace torneTec.ModelDesk.RoadGenerator.Data.Serialization
{
  using System;
  using System.IO;
  using System.Xml;
  using System.Runtime.Serialization;
  using torneTec.Visualization;
  using System.Text;

  /// <summary>
  /// This class consists of methods to serialize and deserialize road elements
  /// </summary>
  public class SerializeHelper
  {
    /// <summary>
    /// FileMode.Create truncates an existing file, so callers decide about overwriting before
    /// calling.
    /// </summary>
    public static void Serialize<V>(string FilePath, V ObjectToSerialize)
    {
      using (FileStream OutputFile = new FileStream(FilePath, FileMode.Create))
      {
        Serialize(OutputFile, ObjectToSerialize);
      }
    }

    /// <summary>
    /// Writes the object as XML to the stream, which stays open.
    /// </summary>
    public static void Serialize<V>(Stream OutputStream, V ObjectToSerialize)
    {
      // The XMLSettings describe the format of the rd3-file.
      XmlWriterSettings XMLSettings = new XmlWriterSettings();
      XMLSettings.Indent = true;
      XMLSettings.Encoding = Encoding.UTF8;

      using (XmlWriter writer = XmlWriter.Create(OutputStream, XMLSettings))
      {
        DataContractSerializer serializer = new DataContractSerializer(typeof(V));
        serializer.WriteObject(writer, ObjectToSerialize);
      }
    }


    /// <summary>
    /// The stream is read as XML by DataContractSerializer; a type mismatch or malformed content
    /// throws SerializationException or XmlException to the caller.
    /// </summary>
    public static V Deserialize<V>(string FileName)
    {
      using (FileStream InputFile = new FileStream(FileName, FileMode.Open, FileAccess.Read))
      {
        DataContractSerializer serializer = new DataContractSerializer(typeof(V));
        return (V)serializer.ReadObject(InputFile);
      }
    }


    /// <summary>
    /// This method adds the correct file extension, if it is missing. If it is already correct then nothing will be changed.
    /// Example: File: DCL\Steuerung\Profiled_Roads\Test1 --> DCL\Steuerung\Profiled_Roads\Test1.rd3
    /// </summary>
    /// <param name="FilePath">FilePath to format.</param>
    /// <param name="DefaultFileExtension">The file extension to ensure.</param>
    /// <returns>Formated file path.</returns>
    /// <exception cref="System.NullReferenceException">Raised if file path is null.</exception>
    public static string FormatFilePath(string FilePath, string DefaultFileExtension)
    {
      // The comparison is culture-sensitive and case-sensitive, so "Test.RD3" gets a second
      // extension.
      if (FilePath.EndsWith(DefaultFileExtension))
        return FilePath;

      string DirectoryPath = Path.GetDirectoryName(FilePath);
      // File keeps its leading separator, e.g. "dir\a.b" gives "\a.b", so concatenating with
      // DirectoryPath restores the separator.
      string File = FilePath.Substring(DirectoryPath.Length);

      //Remove ending of a wrong ending.
      string FileNameWithoutExtension = string.Empty;
      if (File.Contains("."))
      {
        string[] parts = File.Split('.');
        // Only the last dot part is dropped: "\a.b.c" becomes "\a.b." and then "\a.b" plus the new
        // extension.
        for (int i = 0; i < parts.Length - 1; i++)
        {
          FileNameWithoutExtension += parts[i] + ".";
        }
      }
      else
      {
        FileNameWithoutExtension = File + ".";
      }

      //remove the "." at the end.
      FileNameWithoutExtension = FileNameWithoutExtension.Substring(0, FileNameWithoutExtension.Length - 1);

      //add the good ending
      FileNameWithoutExtension += DefaultFileExtension;

      return DirectoryPath + FileNameWithoutExtension;
    }
  }
}
