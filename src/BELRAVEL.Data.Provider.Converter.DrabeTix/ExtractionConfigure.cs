namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;
  using BELRAVEL.Data.Xml;
  using BELRAVEL.Runtime;

  /// <summary>
  /// Retrieve the value from the XML configured in the product module. 
  /// </summary>
  public class ExtractionConfigure
  {
    /// <summary>
    /// Attribute name to return information. 
    /// </summary>
    public const string ConfigureNameInfo = "info";

    /// <summary>
    /// Attribute name to determine if information is passed through ocr connect. 
    /// </summary>
    public const string ConfigureNameInfoConnect = "connect";

    /// <summary>
    /// Tag name for setting conversion project. 
    /// </summary>
    public const string ConfigureNameProject = "project";

    /// <summary>
    /// Element name specifying project to be converted in conversion process. 
    /// </summary>
    public const string ConfigureNameProjectSrc = "src";

    /// <summary>
    /// Tag name for setting the conversion project if AutoRotate is off. 
    /// </summary>
    public const string ConfigureNameProjectSrcNoAutoRotate = "src.noautorotate";

    /// <summary>
    /// A node indicating whether the installation confirming conversion module is installed. 
    /// Install the confirmation process of the conversion module by determining the value of release node 
    /// whether it is necessary to check the registry. 
    /// </summary>
    public const string ConfigureNameRelease = "release";

    /// <summary>
    /// Attribute name specifying registry confirming installation of release check. 
    /// </summary>
    public const string ConfigureNameReleaseRegistry = "registry";

    /// <summary>
    /// Attribute name specifying registry key confirming installation of release check. 
    /// </summary>
    public const string ConfigureNameKeyRegistry = "key";

    /// <summary>
    /// Attribute name specifying the storage path where the conversion engine of the product is installed. 
    /// </summary>
    public const string ConfigureNamePath = "path";

    /// <summary>
    /// Tag name for dependency project directory specification. 
    /// </summary>
    public const string ConfigureNameDependencies = "dependencies";

    /// <summary>
    /// Attribute name for specifying directory with dependency project file. 
    /// </summary>
    public const string ConfigureNameDependency = "dependency";

    /// <summary>
    /// The product module information. 
    /// </summary>
    private IExtension extension = null;

    /// <summary>
    /// Generate a ExtractionConfigure class. 
    /// </summary>
    /// <param name="extension">The product module information to retrieve the configuration value. 
    /// </param>
    public ExtractionConfigure(IExtension extension)
    {
      // Every property reads the XML again on each access, so edits made through the setters are
      // seen straight away.
      this.extension = extension;
    }

    /// <summary>
    /// Gets the product configuration node. 
    /// </summary>
    /// <value>The product's settings elements. </value>
    public XmlNode Configure
    {
      get
      {
        return extension.Configuration;
      }
    }

    /// <summary>
    /// Gets the configuration node as a string. 
    /// </summary>
    /// <value>The product's settings node. </value>
    public string ConfigureXml
    {
      get
      {
        return Configure.OuterXml;
      }
    }

    /// <summary>
    /// Gets the value indicating whether the execution result is returned or not as an information node. 
    /// This is specified by either true or false as the value of the connect attribute. 
    /// If there is no information node then it will return false. 
    /// </summary>
    /// <value>Value to pass Information Boolean. </value>
    public bool Info
    {
      get
      {
        // These are relative XPath lookups: "info" selects the first child element with that name
        // under the configuration node.
        XmlNode node = Configure.SelectSingleNode(ConfigureNameInfo);
        if (node == null)
        {
          return false;
        }

        if (node.Attributes.GetNamedItem(ConfigureNameInfoConnect) == null)
        {
          throw new MissingAttributeException(extension, ConfigureNameInfo, ConfigureNameInfoConnect);
        }

        string statusText = node.Attributes.GetNamedItem(ConfigureNameInfoConnect).Value;
        // The match ignores case, so "TRUE" and "False" are accepted. Any other text, including an
        // empty string, throws.
        bool status = string.Compare(statusText, "true", true) == 0;
        bool isStatusFalse = string.Compare(statusText, "false", true) == 0;
        if (!status && !isStatusFalse)
        {
          throw new InvalidAttributeValueException(extension, ConfigureNameInfo, ConfigureNameInfoConnect);
        }

        return status;
      }

      set
      {
        // Elements.Add is called on each set, and may append another <info> element. The getter
        // reads only the first one.
        IXmlElement info = new BELRAVEL.Data.Xml.XmlElement((System.Xml.XmlElement)this.Configure).Elements.Add(ConfigureNameInfo);
        if (value)
        {
          info.Attributes.SetValue(ConfigureNameInfoConnect, "true");
        }
        else
        {
          info.Attributes.SetValue(ConfigureNameInfoConnect, "false");
        }
      }
    }

    /// <summary>
    /// Gets the value of the key of the registry to check whether the conversion module is installed. 
    /// Get in the value of the registry attribute of the culprit product setting file. 
    /// </summary>
    /// <value>The key of the registry to check whether the conversion module is installed. </value>
    public string Release
    {
      get
      {
        XmlNode node = Configure.SelectSingleNode(ConfigureNameRelease);
        if (node == null)
        {
          // The release element is required even when none of its attributes are used. Release,
          // RegistryPath and Path all throw if it is missing.
          throw new MissingElementException(extension, ConfigureNameRelease, extension.Manifest.PluginFileName);
        }

        if (node.Attributes.GetNamedItem(ConfigureNameReleaseRegistry) == null)
        {
          // A null return turns the registry check off, and Available then relies on Path alone.
          return null;
        }

        return node.Attributes.GetNamedItem(ConfigureNameReleaseRegistry).Value;
      }
    }

    /// <summary>
    /// Gets the value of the key of the registry to check whether the conversion module is installed. 
    /// It is acquired from the value of "key" attribute of product setting file. 
    /// </summary>
    /// <value>The key of the registry to check whether the conversion module is installed. </value>
    public string RegistryPath
    {
      get
      {
        XmlNode node = Configure.SelectSingleNode(ConfigureNameRelease);
        if (node == null)
        {
          throw new MissingElementException(extension, ConfigureNameRelease, extension.Manifest.PluginFileName);
        }

        if (node.Attributes.GetNamedItem(ConfigureNameKeyRegistry) == null)
        {
          return null;
        }

        return node.Attributes.GetNamedItem(ConfigureNameKeyRegistry).Value;
      }
    }

    /// <summary>
    /// Gets the directory path of the conversion module and the value of the key. 
    /// Get in the value of the path attribute of the culprit product setting file. 
    /// </summary>
    /// <value>The conversion module of the product is installed directory path. </value>
    public string Path
    {
      get
      {
        XmlNode node = Configure.SelectSingleNode(ConfigureNameRelease);
        if (node == null)
        {
          throw new MissingElementException(extension, ConfigureNameRelease, extension.Manifest.PluginFileName);
        }

        if (node.Attributes.GetNamedItem(ConfigureNamePath) == null)
        {
          return null;
        }

        string path = node.Attributes.GetNamedItem(ConfigureNamePath).Value;
        if (string.IsNullOrEmpty(path))
        {
          // An empty attribute is returned as empty and treated like an absent one: hasProgramPath
          // is false.
          return path;
        }

        path = BELRAVEL.Environment.ExpandEnvironmentVariables(path);
        // For example, "bin\\engine" in the volume folder C:\\vol becomes "C:\\vol\\bin\\engine".
        return this.MakeRootedPath(path);
      }
    }

    /// <summary>
    /// Gets or sets the conversion directory path and the value of the key. 
    /// Get it from the value of the src element of the product configuration file. 
    /// </summary>
    /// <value>Project File Directory Setting. </value>
    public string Project
    {
      get
      {
        XmlNode node = Configure.SelectSingleNode(ConfigureNameProject);
        if (node == null)
        {
          throw new MissingElementException(this.extension, ConfigureNameProject, this.extension.Manifest.PluginFileName);
        }

        if (node.Attributes.GetNamedItem(ConfigureNameProjectSrc) == null)
        {
          throw new MissingAttributeException(this.extension, ConfigureNameProject, ConfigureNameProjectSrc);
        }

        // The raw attribute is returned without rooting. ConvertDocument combines it with the
        // volume folder.
        return node.Attributes.GetNamedItem(ConfigureNameProjectSrc).Value;
      }

      set
      {
        IXmlElement element = new BELRAVEL.Data.Xml.XmlElement((System.Xml.XmlElement)this.Configure).Elements.Add(ConfigureNameProject);
        element.Attributes.SetValue(ConfigureNameProjectSrc, value);
      }
    }

    /// <summary>
    /// Gets the conversion directory path and the value of the key when automatic rotation is off. 
    /// </summary>
    /// <value>Project File Directory Setting. </value>
    public string NoAutoRotateProject
    {
      get
      {
        XmlNode node = Configure.SelectSingleNode(ConfigureNameProject);
        if (node == null)
        {
          throw new MissingElementException(this.extension, ConfigureNameProject, this.extension.Manifest.PluginFileName);
        }

        if (node.Attributes.GetNamedItem(ConfigureNameProjectSrcNoAutoRotate) == null)
        {
          return null;
        }

        // The caller treats an empty attribute the same as a missing one.
        return node.Attributes.GetNamedItem(ConfigureNameProjectSrcNoAutoRotate).Value;
      }
    }

    /// <summary>
    /// Gets the path where the project file of dependency is stored. 
    /// path, directory, 
    /// /configure /project /dependencies /dependency [@ path], the value of /configure /project /dependencies /dependency [@ directory]
    /// from. 
    /// </summary>
    /// <value>Project dependencies configuration. </value>
    public string[] ProjectDependencies
    {
      get
      {
        // If there is no dependencies element, the result is an empty array rather than null.
        XmlNode node = Configure.SelectSingleNode(@"project/dependencies");
        if (node == null)
        {
          return new string[] { };
        }

        List<string> list = new List<string>();
        // Project is relative, so baseProject is its relative directory, or empty when Project is
        // a bare file name.
        string baseProject = System.IO.Path.GetDirectoryName(this.Project);

        //Associate depenedency nodes that make up dependencies one to one.
        foreach (XmlNode pathData in node.SelectNodes(ConfigureNameDependency))
        {
          //Aquire a path.
          XmlNode pathAttribute = pathData.Attributes.GetNamedItem(ConfigureNamePath);
          // An empty path throws the same exception as a missing one.
          if (pathAttribute == null || string.IsNullOrEmpty(pathAttribute.Value))
          {
            throw new MissingAttributeException(this.extension, ConfigureNameDependency, ConfigureNamePath);
          }

          string pathValue = pathAttribute.Value;

          //When relative path is specified, the project file to be converted containing the directory and
          //If there is no problem, combine in the form directory + relative pass.
          if (!System.IO.Path.IsPathRooted(pathValue))
          {
            if (!string.IsNullOrEmpty(baseProject))
            {
              // For example, Project "proj\\a.prj" with dependency "lib\\b.prj" gives
              // "proj\\lib\\b.prj". That is still relative, so the volume directory is prepended
              // next.
              pathValue = System.IO.Path.Combine(baseProject, pathValue);
            }

            //After the second combination it is not an absolute path yet.
            if (!System.IO.Path.IsPathRooted(pathValue))
            {
              // This Directory is the volume-directory property, not System.IO.Directory.
              pathValue = System.IO.Path.Combine(Directory, pathValue);
            }
          }

          list.Add(pathValue);
        }

        return list.ToArray();
      }
    }

    /// <summary>
    /// Gets the directory path of the volume. 
    /// </summary>
    /// <value>Ghost directory directory. </value>
    public string Directory
    {
      get
      {
        return extension.Manifest.Directory;
      }
    }

    /// <summary>
    /// If file name is relevant path, directory XML of the volume returns the path of the combination. 
    /// </summary>
    /// <param name="fileName">File name. </param>
    /// <returns>The path where relatives name file and the volume directory are combined. </returns>
    private string MakeRootedPath(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        return fileName;
      }

      string file = fileName;
      if (!System.IO.Path.IsPathRooted(file))
      {
        file = System.IO.Path.Combine(this.Directory, file);
      }

      return file;
    }
  }
}
