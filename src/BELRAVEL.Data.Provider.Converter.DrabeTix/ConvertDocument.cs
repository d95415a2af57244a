namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
  using System;
  using System.IO;
  using System.IO.Compression;
  using System.Xml;
  using Microsoft.Win32;
  using BELRAVEL.Data.Crypt;
  using BELRAVEL.Runtime;
  using BELRAVEL.Security;

  /// <summary>
  /// The implementation of IConvertDocument.
  /// </summary>
  public class ConvertDocument : IConvertDocument, IConfigurable, IDisposable
  {
    /// <summary>
    /// The ExtractionServer.
    /// </summary>
    private ExtractionServer extraction = null;

    /// <summary>
    /// When it is true, Information is transmitted. 
    /// </summary>
    private bool info = false;

    /// <summary>
    /// The project to be converted. When AutoRotate is off, the project is specified and a replacement is performed on the way. 
    /// </summary>
    private string project = null;

    /// <summary>
    /// Project when AutoRotate is off. 
    /// </summary>
    private string projectNoAutoRotate = null;

    /// <summary>
    /// The registry confirming conversion module setting is installed. DrabeTix6. Only 6 . 
    /// </summary>
    private string registry = null;

    /// <summary>
    /// The registry confirming conversion module setting is installed. DrabeTix6 \ OCR. 
    /// </summary>
    private string key = null;

    /// <summary>
    /// Installed path. 
    /// </summary>
    private string binPath = null;

    /// <summary>
    /// Dependency project file. 
    /// </summary>
    private string[] dependencies;

    /// <summary>
    /// If whether it is initialized is true, it is initialized. 
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// The volume acquires XML. 
    /// </summary>
    private IManifest manifest = null;

    /// <summary>
    /// The directory of the volume.
    /// </summary>
    private string folder = string.Empty;

    /// <summary>
    /// Perform conversion. Return value is a byte array. 
    /// </summary>
    /// <param name="imageData">A byte sequence that describes the image. </param>
    /// <param name="dic">Auxiliary information used for conversion. </param>
    /// <returns>The byte sequence describing the conversion result.</returns> 
    /// <exception cref="PluginNotInitializedException">The initialized process was not performed. </exception>
    [ExecutionAccessAttribute]
    public object[] Convert(byte[] imageData, System.Collections.IDictionary dic)
    {
      //If it has not been initialized yet, an exception is reported.
      if (!initialized)
      {
        // Configure(IExtension) is the only place that sets initialized, and it does so only for
        // the "IConvertDocument" extension point, so every other setup leaves Convert unusable.
        throw new PluginNotInitializedException();
      }

      //Here allocate the buffer that stores the result.
      byte[] outputData;

      //When extraction is null, initialize.
      if (extraction == null)
      {
        // These static values are set before the server is constructed, which suggests the server
        // reads them when it is created or run. Because they are shared statics, the last plug-in
        // instance to create its server decides their values.
        ExtractionRegistryKey.Value = this.key;
        ExtractionBinPath.Value = this.binPath;
        ExtractionServer server = new ExtractionServer();
        server.Info = this.info;
        // The server is created once and reused for later calls. A failure in LoadProject leaves
        // extraction null, so the next call builds the server again.
        server.LoadProject(this.project, dependencies);
        extraction = server;
      }

      lock (this)
      {
        //If you use a different project at the time of autorotate by using autorotate off,
        //reset the project for each conversion.
        //However, it is OFF by the argument OFF.
        if (!string.IsNullOrEmpty(projectNoAutoRotate))
        {
          // The default is true, so with no provider, no AutoRotate service, or a non-bool value,
          // the main project is used.
          bool autoRotate = true;

          IProvider provider = dic.Contains(CreateDocument.ProviderEntry) ? dic[CreateDocument.ProviderEntry] as IProvider : null;
          if (provider != null)
          {
            object value = provider.Services.Get("AutoRotate");
            if (value is bool)
            {
              autoRotate = (bool)value;
            }
          }

          // This local hides the project field. The field itself never changes, so every call picks
          // again between the two paths.
          string project = autoRotate ? this.project : this.projectNoAutoRotate;
          // The project is loaded again on every call, even when the choice is the same as last
          // time. This happens inside the same lock as the conversion that uses it.
          extraction.LoadProject(project, dependencies);
        }

        //Create a transformation result.
        outputData = CreateResult(imageData, dic);
      }

      return new object[] { outputData };
    }

    /// <summary>
    /// Gets the value indicating whether it is initialized. 
    /// </summary>
    /// <value>Returns true when it is initialized, when it is not initialized is false. </value>
    public bool Available
    {
      get
      {
        // A registry check needs both the release prefix and the key. If either one is missing,
        // the check falls back to the install directory.
        bool hasRegsitryRelease = !string.IsNullOrEmpty(registry) && !string.IsNullOrEmpty(key);
        bool hasProgramPath = !string.IsNullOrEmpty(binPath);

        // Not initialized, or neither a registry check nor a path is configured, means the engine
        // is unavailable. Here && binds tighter than ||.
        if (!initialized || !hasRegsitryRelease && !hasProgramPath)
        {
          return false;
        }

        // When the registry values are present they take precedence, and the binPath directory is
        // not checked at all.
        if (hasRegsitryRelease)
        {
          using (RegistryKey versions = Registry.LocalMachine.OpenSubKey(key, false))
          {
            if (versions == null)
            {
              return false;
            }

            // A missing value returns string.Empty, which never matches a non-empty prefix. Null
            // only happens when the value exists but is not a string, such as a DWORD.
            string keyDocukorder60Release = versions.GetValue("Release", string.Empty) as string;
            if (keyDocukorder60Release == null)
            {
              return false;
            }

            // This is a prefix match, culture-sensitive because no comparison is given. For
            // example, registry "6." matches the Release value "6.2.1". If Release does not match,
            // the Version value is tried next.
            if (keyDocukorder60Release.StartsWith(registry))
            {
              return true;
            }

            string keyDocukorder60Version = versions.GetValue("Version", string.Empty) as string;
            if (keyDocukorder60Version == null)
            {
              return false;
            }

            return keyDocukorder60Version.StartsWith(registry);
          }
        }

        return hasProgramPath && Directory.Exists(this.binPath);
      }
    }

    /// <summary>
    /// Configure the value acquisition from XML of the volume. 
    /// </summary>
    /// <param name="manifest">XML of the volume. </param>
    public void Configure(IManifest manifest)
    {
      lock (this)
      {
        // This must run before Configure(IExtension), because project paths are combined with
        // folder. Until then folder is string.Empty, and the paths would resolve against the
        // working directory.
        if (!Directory.Exists(manifest.Directory))
        {
          throw new DirectoryNotFoundException(manifest.Directory);
        }

        //Get the folder of the volume.
        folder = manifest.Directory;

        //Store the volume XML.
        this.manifest = manifest;
      }
    }

    /// <summary>
    /// Configure the value acquisition from XML of the product module. 
    /// </summary>
    /// <param name="extension">Product module XML. </param>
    public void Configure(IExtension extension)
    {
      lock (this)
      {
        // Extensions for any other extension point are ignored without error and leave the state
        // unchanged.
        if (extension.ExtensionPoint.Equals("IConvertDocument"))
        {
          ExtractionConfigure configure = new ExtractionConfigure(extension);
          bool info = configure.Info;
          string file = configure.Project;

          // If Project is already rooted, Path.Combine returns it unchanged.
          string filePath = Path.Combine(this.folder, file);
          if (!File.Exists(filePath))
          {
            throw new InvalidManifestException(extension, new FileNotFoundException(filePath));
          }

          string fileNoAutoRotate = configure.NoAutoRotateProject;
          if (!string.IsNullOrEmpty(fileNoAutoRotate))
          {
            string noAutoRotatePath = Path.Combine(this.folder, fileNoAutoRotate);
            if (!File.Exists(noAutoRotatePath))
            {
              throw new InvalidManifestException(extension, new FileNotFoundException(noAutoRotatePath));
            }

            // Once set, a NoAutoRotate path is never cleared, even if a later configuration omits
            // it.
            projectNoAutoRotate = noAutoRotatePath;
          }

          // All fields are assigned only after both project files have been confirmed to exist, so
          // a failed check leaves the previous configuration in place.
          this.info = info;
          project = filePath;
          this.registry = configure.Release;
          this.key = configure.RegistryPath;
          this.binPath = configure.Path;
          if (!string.IsNullOrEmpty(this.binPath))
          {
            // Path has already expanded the variables and rooted the path. This second expansion
            // only matters if the expanded text itself contains variables.
            this.binPath = BELRAVEL.Environment.ExpandEnvironmentVariables(this.binPath);
          }

          this.dependencies = configure.ProjectDependencies;
          this.initialized = true;
        }
      }
    }

    /// <summary>
    /// Returns a dummy DrabeTix result. 
    /// When the paging process is necessary, the conversion process is performed.
    /// </summary>
    /// <param name="imageData">A byte sequence that describes the image. </param>
    /// <param name="dic">Auxiliary information used for conversion. </param>
    /// <returns>A byte array to return. </returns>
    private byte[] CreateResult(byte[] imageData, System.Collections.IDictionary dic)
    {
      // Conversion is serialized per instance, so one extraction server never runs two jobs at
      // once.
      lock (this)
      {
        IProvider provider = dic.Contains(CreateDocument.ProviderEntry) ? dic[CreateDocument.ProviderEntry] as IProvider : null;
        IPageReadRequest pageRequest = provider != null ? provider.Services.Get(typeof(IPageReadRequest).FullName) as IPageReadRequest : null;

        // The value is unboxed straight to int, so a stored value of any other type throws
        // InvalidCastException.
        int currentIndex = dic.Contains(CreateDocument.CurrentIndexEntry) ? (int)dic[CreateDocument.CurrentIndexEntry] : 0;

        //Perform page check tests even if there is no page object.
        //When reading is unnecessary regardless of page, conversion is not performed for efficiency sake.
        //Even if there is no page object, conversion is performed.
        bool isExecuteTempFile = pageRequest == null || pageRequest.ShouldReadPage(currentIndex);
        // With no page request, conversion always runs. Otherwise it runs only when the request
        // asks for this page.
        if (isExecuteTempFile)
        {
          //Path of file containing image data.
          string tempFile = Path.GetTempFileName();
          // The Temporary attribute lets the file system keep the data in cache. The finally block
          // still deletes the file.
          File.SetAttributes(tempFile, FileAttributes.Temporary);
          try
          {
            //Create a temporary file.
            FileInfo info = new FileInfo(tempFile);
            using (FileStream writer = info.OpenWrite())
            {
              // The file is opened with OpenWrite and not truncated. GetTempFileName creates an
              // empty file, so no stale bytes remain after the image.
              writer.Write(imageData, 0, imageData.Length);
            }

            //This creates a crediting result.
            return this.CreateResult(tempFile, imageData);
          }
          finally
          {
            if (File.Exists(tempFile))
            {
              File.Delete(tempFile);
            }
          }
        }
        else
        {
          XmlDocument resultDoc = new XmlDocument();
          // For a skipped page, an empty <drabetix/> result is encrypted in the same form as real
          // engine output, so ImageData.Save and the readers handle both cases the same way.
          resultDoc.InnerXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><drabetix />";
          using (MemoryStream stream = new MemoryStream())
          {
            resultDoc.Save(stream);
            stream.Position = 0;

            {
              // Crypt takes a length by reference. This is the size of the plain XML.
              uint lenght = (uint)stream.Length;
              return ImageData.Save(Crypter.Crypt(stream, ref lenght).ToArray(), imageData).ToArray();
            }
          }
        }
      }
    }

    /// <summary>
    /// Perform conversion and return the byte array. 
    /// </summary>
    /// <param name="imageFile">File path to perform conversion. </param>
    /// <param name="imageData">Originally, image data of tiff. </param>
    /// <returns>A byte array to return. </returns>
    private byte[] CreateResult(string imageFile, byte[] imageData)
    {
      // This is never null in practice: folder starts as string.Empty and Configure only assigns
      // an existing directory to it.
      if (this.folder == null)
      {
        throw new MissingManifestConfigureException("folder");
      }

      if (extraction == null)
      {
        throw new MissingManifestConfigureException("extraction");
      }

      string outputFile = Path.GetTempFileName();
      File.SetAttributes(outputFile, FileAttributes.Temporary);
      try
      {
        // The engine writes its result to outputFile. The engine output is passed to
        // ImageData.Save as its cryptedResult argument.
        extraction.Run(imageFile, outputFile);
        FileInfo infoOut = new FileInfo(outputFile);
        using (FileStream reader = infoOut.OpenRead())
        {
          byte[] outputData = new byte[reader.Length];
          // A single Read is assumed to fill the buffer. Files of 2 GB or more overflow ToInt32.
          reader.Read(outputData, 0, System.Convert.ToInt32(reader.Length));

          return ImageData.Save(outputData, imageData).ToArray();
        }
      }
      finally
      {
        if (File.Exists(outputFile))
        {
          File.Delete(outputFile);
        }
      }
    }

    #region IDisposable Members

    /// <summary>
    /// Cancel.
    /// </summary>
    public void Dispose()
    {
      // Dispose does not set extraction to null, so a later Convert would reuse the disposed
      // server.
      if (this.extraction != null)
      {
        this.extraction.Dispose();
      }
    }

    #endregion

    /// <summary>
    /// Handle the specified MemeoryStream as Base64.
    /// </summary>
    /// <param name="stream">Converted MemeoryStream. </param>
    /// <returns>The byte array described in Base64. </returns>
    private string CryptBase64(MemoryStream stream)
    {
      uint length = (uint)stream.Length;
      return System.Convert.ToBase64String(Crypter.Crypt(stream, ref length).ToArray());
    }
  }
}
