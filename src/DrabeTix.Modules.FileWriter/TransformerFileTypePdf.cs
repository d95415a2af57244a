/*
 * Copies each pending document's PDF source to a destination path built from the PDF settings,
 * records per-document export state in fileWriterHistory, and then points the source's Url at the
 * copy. Transform checks the enabled flag and an empty pool, runs the base transform, and then
 * StoreFile walks the root node's documents by position; that index is what both the history and
 * the file naming key on.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.FileWriter
{
  public class TransformerFileTypePdf : TransformerFileType
  {
    #region private and protected members
    protected SettingsFileTypePdf pdfSettings;
    /// <summary>
    /// Supplies the source variant name to read; an empty InputPdf falls back to the default PDF
    /// variant name.
    /// </summary>
    protected SettingsFileTypeWiring wiringSettings;
    #endregion

    #region constructors and destructor
    public TransformerFileTypePdf( ITrace trace, TransformerCommon transformerCommon, SettingsFileTypePdf settingsPdf, SettingsFileTypeWiring settingsWiring )
      : base( trace, transformerCommon )
    {
      this.pdfSettings = settingsPdf;
      this.wiringSettings = settingsWiring;
    }

    public TransformerFileTypePdf( ITrace trace, TransformerCommon transformerCommon, SettingsFileTypePdf settingsPdf, SettingsFileTypeWiring settingsWiring, IFileHandler fileHandler )
      : base( trace, transformerCommon, fileHandler )
    {
      this.pdfSettings = settingsPdf;
      this.wiringSettings = settingsWiring;
    }
    #endregion

    #region public properties
    public bool Enabled
    {
      get { return pdfSettings.Enabled; }
    }
    #endregion

    #region public methods
    /// <summary>
    /// Returns true without writing when disabled or when the pool is empty, and false when the
    /// base transform or storing fails.
    /// </summary>
    public override bool Transform( DataPool pool )
    {
      if ( !pdfSettings.Enabled )
      {
        // Do not write pdf
        return true;
      }

      trace.WriteFiner( "Write PDF" );

      if ( IsEmptyPool( pool ) )
      {
        return true;
      }

      if ( !base.Transform( pool ) )
      {
        return false;
      }

      bool result = StoreFile();
      return result;
    }

    /// <summary>
    /// Reads the pool member rather than a parameter, and is only called from Transform after
    /// base.Transform succeeded.
    /// </summary>
    private bool StoreFile()
    {
      int i = 0;
      foreach ( Document doc in pool.RootNode.Documents )
      {
        // The counter i must stay in step with document order, since export state is read and set
        // by position.
        DrabeTix.Data.Xml.WorkflowExtensions.ExportStateParams param = fileWriterHistory.GetExportStateParams(i);
        if (param.state == DrabeTix.Data.Xml.WorkflowExtensions.ExportState.ToBeProcessed)
        {
          // get pdf source and filename
          string variant = string.IsNullOrEmpty(wiringSettings.InputPdf) ? SourceInstance.DefaultVariantName_Pdf : wiringSettings.InputPdf;
          Source pdfSource = doc.NamedSources[variant];
          if (pdfSource == null)
          {
            // No pdf
            fileWriterHistory.SetExportStateCompleted(i, this.GetType());
            // Needed here because continue skips the increment at the bottom of the loop.
            i++; // Next child
            continue;
          }
          string sourceFileName = pdfSource.Url;
          if (string.IsNullOrEmpty(sourceFileName))
          {
            throw new Exception("Pdf file name missing in runtime document.");
          }
          // An empty name aborts the whole run with false, leaving this and all later documents
          // unmarked.
          string destFileName = MakeFilename(pool.RootNode, doc, i);
          if (string.IsNullOrEmpty(destFileName))
          {
            return false;
          }
          bool transfered = false;
          bool result = true;
          try
          {
            // The finally block marks the document started whenever transfered was set, even if
            // this call throws; a false result then returns without marking it completed.
            result = StoreFile(pdfSource, destFileName, out transfered, false);
          }
          finally
          {
            if (transfered)
            {
              fileWriterHistory.SetExportStateStarted(i, this.GetType());
            }
          }
          if (!result)
          {
            // the fileExportFinished was not performed
            return false;
          }
          fileWriterHistory.SetExportStateCompleted(i, this.GetType());

          // URL will be changed
          pdfSource.Url = destFileName;
        }
        else
        {
          // Documents in any other export state are marked completed without copying.
          fileWriterHistory.SetExportStateCompleted(i, this.GetType());
        }
        i++; // Next child
      }

      return true;
    }

    /// <summary>
    /// Throws when the specification is null or empty; otherwise expands it for this document and
    /// index, then lets the settings append a default extension.
    /// </summary>
    private string MakeFilename( Document rootDoc, Document doc, int number )
    {
      string fileSpec = pdfSettings.FileSpecification;
      if ( string.IsNullOrEmpty(fileSpec) )
      {
        throw new Exception( "No pdf file specification given." );
      }

      // Makes sure that the pdf file has the correct extension
      string fileName = FileSpecToFileName( fileSpec, rootDoc, doc, number );
      fileName = pdfSettings.AddDefaultExtension( fileName, fileSpec );

      return fileName;
    }
    #endregion
  }
}
