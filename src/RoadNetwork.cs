namespace torneTec.ModelDesk.RoadGenerator.Data
{
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;
  using System.Xml;
  using System.Runtime.Serialization;
  using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
  using torneTec.ModelDesk.RoadGenerator.Data.Serialization;
  using torneTec.Visualization;
  using torneTec.ModelDesk.RoadGenerator.Data.Messages;

  /// <summary>
  /// Class to represent a network of roads. 
  /// In ModelDesk RoadGenerator this class is used to save a whole network of roads to file or to load it from there.
  /// </summary>
  [Serializable]
  [DataContract(Name = "RoadNetwork")]
  public class RoadNetwork : DetailedElement
  {
    /// <summary>
    /// Stored version of the network's own content, distinct from FileVersion; the constructor
    /// starts it at 1.
    /// </summary>
    private double m_Version;

    /// <summary>
    /// Order 2 places the roads after Version (Order 1) in the data contract XML, so readers of
    /// older files depend on this order.
    /// </summary>
    [DataMember(Name = "Roads", Order = 2)]
    private ObservableCollection<Road> m_Roads;
    
    #region Xml-Serialization

    /// <summary>
    /// Serialize the given network in a single XML file. This means that road datas (e.g. test run in build in test toll), road background images stored in each road will be
    /// embedded into the single XML file.
    /// </summary>
    /// <param name="NetworkToSerialize">The Network that should be serialized.</param>
    /// <param name="FileName">The full pathname of the target file.</param>
    /// <param name="AllowOverwrite">true, if existing file may be overwritten; false otherwise.</param>
    /// <returns>true, if successful; false otherwise.</returns>
    /// <exception cref="System.ArgumentNullException">Raised, if NetworkToSerialize is null.</exception>
    public static bool SerializeRoadNetworkInOneXMLFile(RoadNetwork NetworkToSerialize, string FileName, bool AllowOverwrite)
    {
      if (NetworkToSerialize == null)
      {
        throw new ArgumentNullException();
      }

      try
      {
        // The existing file is deleted before writing, so overwrite is decided here and not by the
        // serializer.
        if (System.IO.File.Exists(FileName))
        {
          if (!AllowOverwrite)
          {
            return false;
          }

          File.Delete(FileName);
        }

        SerializeHelper.Serialize<RoadNetwork>(FileName, NetworkToSerialize);
        
        // Roads are marked unmodified only after the whole network was written; an IOException
        // leaves their flags untouched.
        foreach (Road roadToSerialize in NetworkToSerialize.Roads)
        {
          roadToSerialize.IsModified = false;
        }

        return true;
      }
      // Will be raised if writeing is impossible (e.g. no write access for target path/file).
      catch (Exception E) when (E is IOException || E is UnauthorizedAccessException)
      {
        MessageHandling.SubmitIOError(FileName);
        return false;
      }
    }

    /// <summary>
    /// Deserialize the given Roadnetwork file. This works only if the information are embedded into a single xml file (as written by
    /// SerializeRoadNetworkInOneXMLFile). Otherwise call DeserializeRoadNetwork to read referred information stored in separate file(s).
    /// </summary>
    /// <param name="FileName">The name of the file that should be deserialized.</param>
    /// <returns>The deserialized network. If the RoadNetwork ould not loaded null will returned.</returns>
    /// <seealso cref="RoadNetwork.DeSerializeRoadNetwork"/>
    public static RoadNetwork DeSerializeRoadNetworkFromOneXMLFile(string FileName)
    {
      try
      {
        // A missing file yields null without a message, unlike a read error, which is reported.
        if (!File.Exists(FileName))
        {
          return null;
        }

        return SerializeHelper.Deserialize<RoadNetwork>(FileName);
      }
      // Will be raised if reading is impossible (e.g. no read access for the file).
      catch (IOException)
      {
        MessageHandling.SubmitIOError(FileName);
        return null;
      }
      // Raised if file format is wrong.
      catch (Exception ex)
      {
        MessageHandling.SubmitInvalidXMLFormat(FileName, ex.Message);
        return null;
      }
    }
    
    /// <summary>
    /// Serialize the given network's structure into the file. Use this method if the files referenced by the road network
    /// should be stored as seperate files. For each roadnetwork's sub-roads a new file will be serialized in the given roads directory
    /// below the directory where the roadnetwork file is located. If no embedded images are desired the data instances have to be set to null for all roads before calling the serialization!
    /// </summary>
    /// <param name="NetworkToSerialize">The Network that should be serialized.</param>
    /// <param name="RoadNetworkPath">The full pathname of the roadnetwork file.</param>
    /// <param name="RoadsDirectory">The directory relative to the roadnetwork file in which each sub-road should be stored as a separate file.
    /// The last character must not be a backslash!</param>
    /// <param name="AllowOverwrite">true, if existing file should be overwritten; false otherwise.</param>
    /// <returns>true, if serialization was successful; otherwise false.</returns>
    /// <exception cref="System.ArgumentNullException">Raised, if NetworkToSerialize is null.</exception>
    public static bool SerializeRoadNetwork(RoadNetwork NetworkToSerialize, string RoadNetworkPath, string RoadsDirectory, bool AllowOverwrite)
    {

      if (NetworkToSerialize == null)
      {
        throw new ArgumentNullException();
      }

      try
      {
        // All target files are checked before anything is deleted or written, so a refused
        // overwrite leaves every existing file unchanged.
        if (System.IO.File.Exists(RoadNetworkPath))
        {
          if (!AllowOverwrite)
          {
            return false;
          }
        }

        string roadnetworkDirectory = Path.GetDirectoryName(RoadNetworkPath);
        foreach (var item in NetworkToSerialize.Roads)
        {
          // This path must be built the same way as the one used when the roads are written below,
          // or the overwrite check tests a different file.
          if (System.IO.File.Exists(roadnetworkDirectory + @"\" + RoadsDirectory + @"\" + item.Name + ".rd"))
          {
            if (!AllowOverwrite)
            {
              return false;
            }
          }
        }

        // File.Delete does nothing if the file is absent; an IOException here is reported like a
        // write failure.
        File.Delete(RoadNetworkPath);

        #region Roadnetwork

        // The XMLSettings describe the format of the road network xml file.
        XmlWriterSettings XMLSettings = new XmlWriterSettings();
        XMLSettings.Indent = true;
        XMLSettings.Encoding = System.Text.Encoding.UTF8;

        // Create the road network file and serialize the roadnetwork.
        using (XmlWriter writer = XmlWriter.Create(RoadNetworkPath, XMLSettings))
        {
          // <docType>
          writer.WriteStartDocument();

          // <RoadNetwork>
          writer.WriteStartElement("RoadNetwork");

          // <Name>
          writer.WriteStartElement("Name");
          // WriteValue with a null Name, Author or Description throws ArgumentNullException, which
          // the IOException handler does not catch.
          writer.WriteValue(NetworkToSerialize.Name);
          writer.WriteEndElement();

          // <Autor>
          writer.WriteStartElement("Author");
          writer.WriteValue(NetworkToSerialize.Author);
          writer.WriteEndElement();

          // <Description>
          writer.WriteStartElement("Description");
          writer.WriteValue(NetworkToSerialize.Description);
          writer.WriteEndElement();

          // <Version>
          writer.WriteStartElement("Version");
          writer.WriteValue(NetworkToSerialize.Version);
          writer.WriteEndElement();

          // <Roads>
          writer.WriteStartElement("Roads");

          // <Road>
          foreach (Road road in NetworkToSerialize.Roads)
          {
            writer.WriteStartElement("Road");
            // The stored road path is relative to the network file's directory; the reader prefixes
            // that directory again when loading.
            writer.WriteValue(RoadsDirectory + "\\" + road.Name + ".rd");
            writer.WriteEndElement();
          }
          writer.WriteEndElement();

          // </RoadNetwork>
          writer.WriteEndElement();

          // </docType>
          writer.WriteEndDocument();
          // The using block closes the writer before the roads are written, also when a write
          // above fails, so the file is not left locked.
        }

        #endregion

        // Serialize the roads.
        Directory.CreateDirectory(roadnetworkDirectory + "\\" + RoadsDirectory);
        foreach (Road road in NetworkToSerialize.Roads)
        {
          // Road files are written in the order of the network; if one cannot be written, the
          // earlier roads are already written and the network file already exists.
          if (!Road.SerializeRoad(road, roadnetworkDirectory + "\\" + RoadsDirectory + "\\" + road.Name + ".rd", AllowOverwrite))
          {
            return false;
          }
        }
        return true;
      }

      // Will be raised if writeing is impossible (e.g. no write access for target path/file).
      catch (Exception E) when (E is IOException || E is UnauthorizedAccessException)
      {
        MessageHandling.SubmitIOError(RoadNetworkPath);
        return false;
      }
    }

    /// <summary>
    /// Deserializes the road network from the given file. If the file doesn't exist null will be returned. 
    /// </summary>
    /// <param name="RoadNetworkPath">The path of the road network file.</param>
    /// <returns>Returns the deserialized road network or null if the file does not exist.</returns>
    /// <exception cref="System.IO.FileNotFoundException">Raised, if a referenced road file does not exist.</exception>
    /// <exception cref="System.Xml.XmlException">Raised, if xml syntax of specified filename is wrong.</exception>
    public static RoadNetwork DeSerializeRoadNetwork(string RoadNetworkPath)
    {
       
      if (RoadNetworkPath == null)
      {
        return null;
      }

      // Unlike the one-file reader, this method reports nothing; it returns null for a missing
      // file and lets XML and road errors reach the caller.
      if (!File.Exists(RoadNetworkPath))
      {
        return null;
      }

      string roadnetworkDirectory = System.IO.Path.GetDirectoryName(RoadNetworkPath);

      RoadNetwork network = new RoadNetwork();

      string roadFileName = string.Empty;

      // Open roadnetwork-file.
      using (XmlReader reader = XmlReader.Create(RoadNetworkPath))
      {
        // Iterate thru the xml file.
        while (reader.Read())
        {
          // Look node-type for element.
          if (reader.NodeType == XmlNodeType.Element)
          {
            // Look for a road.
            switch (reader.Name)
            {
              case "RoadNetwork":
                break;
              // Read the anem of the road.
              case "Name":
                network.Name = reader.ReadString();
                break;
              // Read the author of the road.
              case "Author":
                network.Author = reader.ReadString();
                break;
              // Read the description of the road.
              case "Description":
                network.Description = reader.ReadString();
                break;
              // Read the version of the road.
              case "Version":
                // ReadElementContentAsDouble moves past the end tag, while ReadString stays inside
                // the element; the outer Read loop copes with both positions.
                network.Version = reader.ReadElementContentAsDouble();
                break;
              // Look for a road.
              case "Roads":
                // This inner loop consumes every Road element; the first element with another name
                // ends the road list.
                while (reader.Read())
                {
                  // Search for the element <Road>
                  if (reader.NodeType == XmlNodeType.Element)
                  {
                    if (reader.Name != "Road")
                    {
                      break;
                    }

                    // ReadElementString moves the reader past the Road end tag, so the next Read
                    // continues with the following sibling.
                    roadFileName = roadnetworkDirectory + @"\" + reader.ReadElementString("Road");

                    if (!File.Exists(roadFileName))
                    {
                      throw new FileNotFoundException(roadFileName);
                    }

                    try
                    {
                      Road road = Road.DeSerializeRoad(roadFileName);
                      if (road == null)
                      {
                        throw new XmlException(roadFileName);
                      }
                      network.Roads.Add(road);

                    }
                    catch (SystemException ex)
                    {
                      reader.Close();
                      throw new XmlException(ex.Message, ex);
                    }
                  }
                }
                break;
            }
          }
        }
      }

      return network;
    }

    #endregion

    #region ModelDesk Properties

    /// <summary>
    /// Gets or sets the name of the network.
    /// </summary>
    /// <value>The name of the network.</value>
    [HelpID(528482369)]
    [LocalizedCategory("RoadNetworkCategory")]
    [LocalizedDisplayName("RoadNetworkName")]
    [LocalizedDescription("RoadNetworkNameDescription")]
    [ReadOnly(true)]
    public override string Name
    {
      get
      {
        return base.Name;
      }

      set
      {
        base.Name = value;
      }
    }

    /// <summary>
    /// Gets or sets the autor of the network.
    /// </summary>
    /// <value>The author of the network-</value>
    [LocalizedCategory("RoadNetworkCategory")]
    [LocalizedDisplayName("RoadNetworkAuthor")]
    [LocalizedDescription("RoadNetworkAuthorDescription")]
    [HelpID(528482370)]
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
    /// Gets or sets the description of the network.
    /// </summary>
    /// <value>The description of the network.</value>
    [LocalizedCategory("RoadNetworkCategory")]
    [HelpID(528482371)]
    [LocalizedDisplayName("RoadNetworkDescription")]
    [LocalizedDescription("RoadNetworkDescriptionDescription")]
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
    /// Gets or sets the creation time of the network.
    /// </summary>
    /// <value>The creation date of the network.</value>
    [LocalizedDisplayName("RoadNetworkCreationDate")]
    [HelpID(528482372)]
    [LocalizedDescription("RoadNetworkCreationDateDescription")]
    [LocalizedCategory("RoadNetworkCategory")]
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
    /// Gets the file format version of RoadGenerator.
    /// </summary>
    /// <value>The road version.</value>
    [DataMember(Name = "FileVersion")]
    [Browsable(false)]
    [ReadOnly(true)]
    public string FileVersion
    {
      // The file format version is fixed; the empty setter only exists so the data contract
      // serializer can read the member back.
      get { return "2.5"; }
      set { }
    }

    /// <summary>
    /// Gets or Sets the roads version.
    /// </summary>
    /// <value>The road version.</value>
    [DataMember(Name = "Version", Order = 1)]
    [Browsable(false)]
    public double Version
    {
      get
      {
        return m_Version;
      }

      set
      {
        // The change event fires only when the value actually differs.
        if (Version != value)
        {
          m_Version = value;
          EmitPropertyChangedEvent(new System.ComponentModel.PropertyChangedEventArgs("Version"));
        }
      }
    }
    
    /// <summary>
    /// Gets the roads of the network.
    /// </summary>
    /// <value>The roads of the network.</value>
    [Browsable(false)]
    public ObservableCollection<Road> Roads
    {
      get
      {
        return m_Roads;
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RoadNetwork"/> class. A constructor only to be serialized.
    /// </summary>
    public RoadNetwork()
    {
      Version = 1;
      // The roads collection is created after Version is set; Roads is never null on an instance
      // built by these constructors.
      m_Roads = new ObservableCollection<Road>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RoadNetwork"/> class and add some roadfeatures.
    /// </summary>
    /// <param name="Road">The road should be added to the roadnetwork.</param>
    public RoadNetwork(Road Road)
      : this()
    {
      // A null road is ignored and gives an empty network.
      if (Road != null)
      {
        this.Roads.Add(Road);
      }
    }

    #endregion

    #region ModelDesk Functions


    /// <summary>
    /// Copies the values of the the given RoadNetwork to this RoadNetwork
    /// </summary>
    /// <param name="Item">The source road-network.</param>
    public override void CopyFrom(Element Item)
    {
      base.CopyFrom(Item);
      RoadNetwork roadnetwork = Item as RoadNetwork;
      if (roadnetwork != null)
      {
        Version = roadnetwork.Version;
        // Roads are copied element-wise through Element.CopyFrom, so this network keeps its own
        // collection instance.
        Element.CopyFrom<Road>(this.Roads, roadnetwork.Roads);
      }
    }

    /// <summary>
    /// Saving is not supported here; always returns false.
    /// </summary>
    public bool Save()
    {
      return false;
    }

    /// <summary>
    /// Saving to a new data file is not supported here; always returns false.
    /// </summary>
    /// <param name="OverwriteExisting">indicates whether an existing data file should be overwritten or not.</param>
    /// <param name="FileName">The filename of the target file.</param>
    public bool SaveAs(bool OverwriteExisting, string FileName)
    {
      return false;
    }

    /// <summary>
    /// Downloading is not supported here; always returns false.
    /// </summary>
    /// <returns>Always false.</returns>
    public bool Download()
    {
      return false;
    }

    /// <summary>
    /// Adds an existing road to the network
    /// </summary>
    /// <param name="RoadToAdd">The road to be added.</param>
    /// <returns>The added road.</returns>
    public Road AddRoad (Road RoadToAdd)
    {
      this.Roads.Add(RoadToAdd);
      return RoadToAdd;
    }

    /// <summary>
    /// Creates a new road
    /// </summary>
    /// <param name="StartVector">the start vector of the new road.</param>
    /// <returns>The newly created road.</returns>
    public Road CreateNewRoad(SplineVector StartVector)
    {
      Road roadToAdd = new Road();
      roadToAdd.StartParameter = StartVector;
      this.Roads.Add(roadToAdd);
      return roadToAdd;
    }

    /// <summary>
    /// Returns the road which was add in the given index.
    /// </summary>
    /// <param name="Index">The index of the searched road.</param>
    /// <returns>The desired road.</returns>
    public Road GetRoad(int Index)
    {
      return this.Roads[Index];
    }

    /// <summary>
    /// Indexer returns the road which was added to position given by index
    /// </summary>
    /// <value>The indexer value.</value>
    public Road this[int Index]
    {
      get
      {
        return this.Roads[Index];
      }
    }

    /// <summary>
    /// Searches for a road with given name.
    /// </summary>
    /// <param name="Name">Searching name.</param>
    /// <returns>If a road with given name is found the road will be returned, otherwise null.</returns>
    /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if the given name is null.</exception>
    public Road this[string Name]
    {
      get
      {
        // Matching is by exact, case-sensitive name and returns the first hit; duplicate names
        // hide every later road.
        if (Name == null)
        {
          throw new ArgumentNullException();
        }

        foreach (Road road in this.Roads)
        {
          if (road.Name == Name)
          {
            return road;
          }
        }

        return null;
      }
    }

    #endregion

  }
}
