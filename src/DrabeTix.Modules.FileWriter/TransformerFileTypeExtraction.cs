namespace DrabeTix.Modules.FileWriter
{
  using System;
  using System.Collections.Generic;
  using Data.Xml;
  using Data.Xml.WorkflowExtensions;
  using Diagnostics.Tracing;
  using Runtime;

  /// <summary>
  /// Writes the recognised full text of each page image to files named from the extraction file
  /// specification and records a per-document export state so that an interrupted export can be
  /// resumed.
  /// </summary>
  public class TransformerFileTypeExtraction: TransformerFileType
  {
  /// <summary>
    /// File type extraction settings.
    /// </summary>
    protected SettingsFileTypeExtraction extractionSettings;

    /// <summary>
    /// File type data settings.
    /// </summary>
    protected SettingsFileTypeData dataSettings;

    /// <summary>
    /// File type wiring settings.
    /// </summary>
    protected SettingsFileTypeWiring wiringSettings;

    /// <summary>
    /// Initializes a new instance of the TransformerFileTypeExtraction class.
    /// </summary>
    /// <param name="trace">Trace object.</param>
    /// <param name="transformerCommon">The transformerCommon.</param>
    /// <param name="extractionSettings">
    /// File type extraction settings.
    /// </param>
    /// <param name="settingsData">File type data settings.</param>
    /// <param name="settingsWiring">File type wiring settings.</param>
    public TransformerFileTypeExtraction(ITrace trace,
                                       TransformerCommon transformerCommon,
                                       SettingsFileTypeExtraction extractionSettings,
                                       SettingsFileTypeData settingsData,
                                       SettingsFileTypeWiring settingsWiring)
      : base(trace, transformerCommon)
    {
      this.extractionSettings = extractionSettings;
      this.dataSettings = settingsData;
      this.wiringSettings = settingsWiring;
    }

    /// <summary>
    /// Initializes a new instance of the TransformerFileTypeExtraction class.
    /// </summary>
    /// <param name="trace">Trace object.</param>
    /// <param name="transformerCommon">The transformerCommon.</param>
    /// <param name="extractionSettings">
    /// File type extraction settings.
    /// </param>
    /// <param name="settingsData">File type data settings.</param>
    /// <param name="settingsWiring">File type wiring settings.</param>
    /// <param name="fileHandler">The file writer client.</param>
    public TransformerFileTypeExtraction(
      ITrace trace, 
      TransformerCommon transformerCommon, 
      SettingsFileTypeExtraction extractionSettings,
      SettingsFileTypeData settingsData, 
      SettingsFileTypeWiring settingsWiring,
      IFileHandler fileHandler)
      : base(trace, transformerCommon, fileHandler)
    {
      this.extractionSettings = extractionSettings;
      this.dataSettings = settingsData;
      this.wiringSettings = settingsWiring;
    }

    /// <summary>
    /// Gets a value indicating whether extraction option is enabled.
    /// </summary>
    public bool Enabled
    {
      get { return this.extractionSettings.Enabled; }
    }

    /// <summary>
    /// Write the pool data into configurated files.
    /// </summary>
    /// <param name="pool">Data pool.</param>
    public override bool Transform(DataPool pool)
    {
      if (!this.extractionSettings.Enabled)
      {
        return true;
      }

      if (this.IsEmptyPool(pool))
      {
        return true;
      }
      // Disabled extraction and an empty pool both count as success and write nothing.
      trace.WriteFiner("Write Capture Document Extraction result");

      // Transform the documents.
      if (!base.Transform(pool))
      {
        return false;
      }
     
      return this.StoreExtractionFiles();
    }

    private bool StoreExtractionFiles()
    {
      Document extractionFolderDocument = this.pool.RootNode;
      int docNumber = 0;
      List<System.Guid> imgGuidList = CreateImageSourceGuidList(this.pool);
      foreach (Document doc in this.pool.RootNode.Documents)
      {
        // The export state is looked up by the document's position in the pool, so docNumber must
        // advance for every document, including skipped ones.
        var docState = this.fileWriterHistory;
        ExportStateParams state = docState.GetExportStateParams(docNumber);
        // Only documents still marked Started are written. Any other state is treated as already
        // done and is marked completed again without writing.
        if (state.state == ExportState.ToBeProcessed)
        {
          if (this.dataSettings.Format == DataFormat.OneFilePerDoc)
          {
            // With one file per document, file names are built from the current document.
            // Otherwise every document keeps using the root node, giving one file per batch.
            extractionFolderDocument = doc;
          }
          // A document without sources has nothing to write, so it is completed right away. The
          // loop below then does nothing and leaves copyingStarted false.
          if (doc.Sources.Count == 0)
          {
            docState.SetExportStateCompleted(docNumber, this.GetType());
          }
          bool copyingStarted = false;
          foreach (Source src in doc.Sources)
          {
            if (src is ImageSource)
            {
              // This is the page index across the whole pool, not within the document. It is -1 if
              // the source's guid is not in the list.
              int globalPageNumber = imgGuidList.IndexOf(src.Guid);
              PageInstance pageInstance = src.Instance as PageInstance;
              if (pageInstance != null)
              {
                bool ret = true;

                // An empty wiring input falls back to the default full-text variant name.
                string inputText = string.IsNullOrEmpty(this.wiringSettings.InputText) ? 
                  FullTextVariantInstance.DefaultVariantName : this.wiringSettings.InputText;
                FullTextVariantInstance ftvi = pageInstance.SelectInstance(inputText) as FullTextVariantInstance;
                if (ftvi == null)
                {
                  // A missing variant aborts the whole export, and this document keeps its current
                  // export state.
                  throw new Exception(
                              string.Format("Error in FileWriterTransformer:extractionTransformer, input fulltext variant '{0}' not found.", inputText));
                }

                try
                {
                  ret = StoreExtractionFile(this.pool.RootNode, extractionFolderDocument, src, ftvi, docNumber, globalPageNumber,
                    out copyingStarted);
                }
                finally
                {
                  // In case of an error/exception that leaves the copying in an unclear state,
                  // the export state is set back to started.
                  if (copyingStarted)
                  {
                    docState.SetExportStateStarted(docNumber, this.GetType());
                  }
                }

                // Stops at the first failed page. Later documents keep their state, so a rerun
                // resumes from here.
                if (!ret)
                {
                  return false;
                }
              }
            }
          }
          // copyingStarted holds only the result of the last image page's call, so that page alone
          // decides whether the document is marked completed.
          if (copyingStarted)
            docState.SetExportStateCompleted(docNumber, this.GetType());
        }
        else
          docState.SetExportStateCompleted(docNumber, this.GetType());
        docNumber++;
      }
      return true;
    }

    /// <summary>
    /// Stores a extraction document file.
    /// </summary>
    /// <param name="rootDoc">The root document node.</param>
    /// <param name="doc">The folder document node.</param>
    /// <param name="src">The image source.</param>
    /// <param name="copyingStarted">
    /// only relevant when ret == true, will be false if this invocation did not copy a file
    /// </param>
    /// <returns>True on success.</returns>
    private bool StoreExtractionFile(
      Document rootDoc, 
      Document doc, 
      Source src, 
      FullTextVariantInstance fullTextVariant,
      int docNumber, 
      int pageNumber,
      out bool copyingStarted)
    {
      copyingStarted = false;
      ImageSource imgSrc = (ImageSource)src;
      if (imgSrc == null)
      {
        throw new Exception("Source is not an image source.");
      }
      string sourceFileName = imgSrc.Url;
      if (string.IsNullOrEmpty(sourceFileName))
      {
        throw new Exception("Image source has not got a filename ");
      }

      string fileSpec = this.extractionSettings.FileSpecification;
      // Only an empty string is rejected here. The pattern is expanded per page, so each page may
      // get its own file name.
      if (fileSpec == string.Empty)
      {
        throw new Exception("No extraction file specification given.");
      }

      string fileName = FileSpecToFileName(fileSpec, rootDoc, doc, src, pageNumber);
      // Adds the configured default extension, based on the specification, to the expanded name.
      fileName = this.extractionSettings.AddDefaultExtension(fileName, fileSpec);

      bool ret = this.StoreFile(fullTextVariant, fileName, out copyingStarted, false);
      if (!ret)
        return false;

      return true;
    }
  }
}
