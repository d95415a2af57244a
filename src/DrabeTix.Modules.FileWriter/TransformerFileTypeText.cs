/*
 * Writes the pool's documents as delimited text lines, either all into one file or one file per
 * document, using an export data schema loaded from schemaFile. Transform checks the enabled flag
 * and an empty pool, runs the base transform, then dispatches on the configured format. Both store
 * paths load the schema, let it complete each document with empty entries, and build header and
 * value lines through the same field-selection rules so columns line up. Export progress is
 * recorded in fileWriterHistory, per batch for one file and per document index otherwise.
 */
using System;
using System.IO;
using System.Text;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Modules.FileWriter
{
  public class TransformerFileTypeText : TransformerFileType
  {
    #region private and protected members
    private string schemaFile;
    protected SettingsFileTypeText textSettings;
    #endregion

    /// <summary>
    /// Must be set before Transform, because both store paths throw when no file exists at this
    /// path.
    /// </summary>
    public string SchemaFile
    {
      set { schemaFile = value; }
    }

    #region constructors and destructor
    public TransformerFileTypeText( ITrace trace, TransformerCommon transformerCommon, SettingsFileTypeText settingsText )
      : base( trace, transformerCommon )
    {
      this.textSettings = settingsText;
    }

    public TransformerFileTypeText( ITrace trace, TransformerCommon transformerCommon, SettingsFileTypeText settingsText, IFileHandler fileHandler )
      : base( trace, transformerCommon, fileHandler )
    {
      this.textSettings = settingsText;
    }
    #endregion

    #region public properties
    public bool Enabled
    {
      get { return textSettings.Enabled; }
    }
    #endregion

    #region public methods
    public override bool Transform( DataPool pool )
    {
      if ( !textSettings.Enabled )
      {
        // Do not write text
        return true;
      }

      trace.WriteFiner( "Write text file" );

      if ( IsEmptyPool( pool ) )
      {
        return true;
      }

      if ( !base.Transform( pool ) )
      {
        return false;
      }

      // Any format other than the two handled ones makes Transform return false without writing.
      switch ( textSettings.Format )
      {
        case DataFormat.OneFile:
          return StoreOneFile();
        case DataFormat.OneFilePerDoc:
          return StoreOneFilePerDoc();
        default:
          return false;
      }
    }

    /// <summary>
    /// Writes every document of the root node regardless of its per-document export state; the name
    /// is built from the root, the first document (null when there are none) and index 0.
    /// </summary>
    private bool StoreOneFile()
    {
      Document rootDoc = pool.RootNode;
      Document firstDoc = null;
      if ( rootDoc.Documents != null && rootDoc.Documents.Count > 0 )
      {
        firstDoc = rootDoc.Documents[0];
      }

      string fileName = MakeFilename( rootDoc, firstDoc, 0 );
      // An empty name or failed directory creation returns false before the batch is marked
      // started.
      if ( fileName == "" )
      {
        return false;
      }
      if ( !MakeDirectory( fileName ) )
      {
        return false;
      }

      CheckOverwrite( fileName );

      if ( !fileHandler.FileExists( schemaFile ) )
      {
        throw new Exception( "File " + schemaFile + " not found." );
      }

      pool.DataSchema = new DataSchema( schemaFile );

      // The batch is marked started only after the target and schema checks pass, and completed
      // only after the writer is closed.
      fileWriterHistory.SetExportStateStartedForBatch(this.GetType());

      StreamWriter writer = fileHandler.CreateStreamWriter( fileName, Encoding.UTF8 );

      string lastDocType = "";
      foreach ( Document doc in pool.RootNode.Documents )
      {
        SchemaItem schemaDocument = null;
        if ( textSettings.SchemaFieldsOnly )
        {
          schemaDocument = GetSchemaDocument( pool.DataSchema, doc.Name );
          if ( schemaDocument == null )
          {
            throw new Exception( "Doument class '" + doc.Name + "' is not defined in export data schema" );
          }

          // Add any empty lines for schema elements
          pool.DataSchema.CompleteData( doc, schemaDocument.Name );
        }
        else
        {
          // Add any empty lines for all elements in the runtime data
          pool.DataSchema.CompleteData( doc, doc.Name + "Type" );
        }

        // A header is written whenever the document type differs from the previous one, e.g. types
        // A, A, B, A give headers before the first, third and fourth lines.
        if ( textSettings.WriteFieldNames == TextWriterFieldNames.ColumnHeaders && doc.Name != lastDocType )
        {
          lastDocType = doc.Name;
          writer.WriteLine( BuildHeaderLine( doc, schemaDocument ) );
        }

        writer.WriteLine( BuildDocumentLine( doc, schemaDocument ) );
      }

      writer.Close();

      fileWriterHistory.SetExportStateCompletedForBatch(this.GetType());
      return true;
    }

    /// <summary>
    /// Unlike StoreOneFile, each document is gated by its export state at the same index, and gets
    /// its own name and file.
    /// </summary>
    private bool StoreOneFilePerDoc()
    {
      Document rootDoc = pool.RootNode;

      if ( !fileHandler.FileExists( schemaFile ) )
      {
        throw new Exception( "File " + schemaFile + " not found." );
      }

      pool.DataSchema = new DataSchema( schemaFile );

      int i = 0;
      foreach ( Document doc in rootDoc.Documents )
      {
        DrabeTix.Data.Xml.WorkflowExtensions.ExportStateParams param = fileWriterHistory.GetExportStateParams(i);
        if (param.state == DrabeTix.Data.Xml.WorkflowExtensions.ExportState.ToBeProcessed)
        {
          string fileName = MakeFilename( pool.RootNode, doc, i );
          if ( fileName == "" )
          {
            return false;
          }
          if ( !MakeDirectory( fileName ) )
          {
            return false;
          }

          CheckOverwrite( fileName );

          SchemaItem schemaDocument = null;
          if ( textSettings.SchemaFieldsOnly )
          {
            schemaDocument = GetSchemaDocument( pool.DataSchema, doc.Name );
            if ( schemaDocument == null )
            {
              throw new Exception( "Doument class '" + doc.Name + "' is not defined in export data schema" );
            }

            // Add any empty lines for schema elements
            pool.DataSchema.CompleteData( doc, schemaDocument.Name );
          }
          else
          {
            // Add any empty lines for all elements in the runtime data
            pool.DataSchema.CompleteData( doc, doc.Name + "Type" );
          }

          // Marked started just before the file is opened, so a failure while writing leaves the
          // document started but not completed.
          fileWriterHistory.SetExportStateStarted(i, this.GetType());

          StreamWriter writer = fileHandler.CreateStreamWriter( fileName, Encoding.UTF8 );

          // Each file is new, so the header is written unconditionally rather than on a change of
          // document type.
          if ( textSettings.WriteFieldNames == TextWriterFieldNames.ColumnHeaders )
          {
            writer.WriteLine( BuildHeaderLine( doc, schemaDocument ) );
          }
          writer.WriteLine( BuildDocumentLine( doc, schemaDocument ) );

          writer.Close();

          fileWriterHistory.SetExportStateCompleted(i, this.GetType());
        }
        else
        {
          fileWriterHistory.SetExportStateCompleted(i, this.GetType());
        }
        i++; // Next child
      }

      return true;
    }

    private string MakeFilename( Document rootDoc, Document doc, int number )
    {
      string fileSpec = textSettings.FileSpecification;
      if ( fileSpec == "" )
      {
        throw new Exception( "No text file specification given." );
      }

      string fileName = FileSpecToFileName( fileSpec, rootDoc, doc, number );
      fileName = textSettings.AddDefaultExtension( fileName, fileSpec );
      return fileName;
    }

    /// <summary>
    /// Applies the same skips as BuildDocumentLine (tables, fields missing from the schema) so
    /// header columns match value columns; every entry, the last included, is followed by a
    /// separator, e.g. fields A and B with comma and double quotes give "A","B",.
    /// </summary>
    private string BuildHeaderLine( Document firstDoc, SchemaItem schemaDocument )
    {
      string headers = "";

      if ( textSettings.IncludeDocTypes )
      {
        headers += EncloseText( "Documenttype" );
        headers += GetSeparator();
      }

      foreach ( Field field in firstDoc.Fields )
      {
        if ( field is Table )
        {
          // Do not write tables
          continue;
        }

        // Check that the field is in schema
        if ( textSettings.SchemaFieldsOnly )
        {
          SchemaItem schemaField = GetSchemaField( schemaDocument, field.Name );
          if ( schemaField == null )
          {
            // Not in schema
            continue;
          }
        }

        // A lookup list contributes one column per inner field, named after the inner field rather
        // than the list.
        if ( field is LookupList )
        {
          // Fields in lookup list
          foreach ( Field innerField in field.Fields )
          {
            headers += EncloseText( innerField.Name );
            headers += GetSeparator();
          }
          continue;
        }
        else
        {
          // plain field
          headers += EncloseText( field.Name );
          headers += GetSeparator();
        }
      }

      return headers;
    }

    /// <summary>
    /// With InFrontOfValues each value is preceded by its own name column, so a field A with value
    /// 1, comma separator and no enclosure yields A,1,.
    /// </summary>
    private string BuildDocumentLine( Document doc, SchemaItem schemaDocument )
    {
      string values = "";

      if ( textSettings.IncludeDocTypes )
      {
        values += EncloseText( doc.Name );
        values += GetSeparator();
      }

      foreach ( Field field in doc.Fields )
      {
        if ( field is Table )
        {
          // Do not write tables
          continue;
        }

        // Check that the field is in schema
        if ( textSettings.SchemaFieldsOnly )
        {
          SchemaItem schemaField = GetSchemaField( schemaDocument, field.Name );
          if ( schemaField == null )
          {
            // Not in schema
            continue;
          }
        }

        if ( field is LookupList )
        {
          // Fields in the lookup list
          foreach ( Field innerField in field.Fields )
          {
            if ( textSettings.WriteFieldNames == TextWriterFieldNames.InFrontOfValues )
            {
              values += EncloseText( innerField.Name );
              values += GetSeparator();
            }
            values += EncloseText( innerField.Value );
            values += GetSeparator();
          }
          continue;
        }
        else
        {
          // plain field
          if ( textSettings.WriteFieldNames == TextWriterFieldNames.InFrontOfValues )
          {
            values += EncloseText( field.Name );
            values += GetSeparator();
          }
          // Values are enclosed with any enclosure quote inside doubled; without an enclosure a
          // separator inside a value is written as is.
          values += EncloseText( field.Value );
          values += GetSeparator();
        }
      }

      // Remove any newlines
      values = values.Replace( "\n", " " );
      // Together with the line above, this runs on the finished line, so a CRLF inside a value
      // becomes two spaces while separators and quotes stay as they are.
      values = values.Replace( "\r", " " );

      return values;
    }

    /// <summary>
    /// Matches document types by exact, case-sensitive name among the schema root's children and
    /// returns that element's base type; null means the type is not in the schema.
    /// </summary>
    private SchemaItem GetSchemaDocument( DataSchema schema, string docName )
    {
      // RootType has only one child which is a choice with the document types
      foreach ( SchemaItem doc in schema.RootType.Children )
      {
        if ( doc.Name.Equals( docName ) )
        {
          return doc.GetBaseType();
        }
      }

      return null;
    }

    /// <summary>
    /// A field whose base type is empty counts as absent, so it is skipped in both header and value
    /// lines.
    /// </summary>
    private SchemaItem GetSchemaField( SchemaItem schemaDocument, string fieldName )
    {
      // Document type has only one child which is a sequence with all elements
      foreach ( SchemaItem field in schemaDocument.Children )
      {
        if ( field.Name.Equals( fieldName ) )
        {
          // Tables are not supported yet, so check that field has a base type
          if ( !string.IsNullOrEmpty( field.BaseType ) )
          {
            return field;
          }
          return null;
        }
      }

      return null;
    }

    /// <summary>
    /// Doubles the enclosure quote inside the text and turns null into empty quotes, e.g. O'Neil
    /// with single quotes gives 'O''Neil'; with no enclosure the text, or null, is returned as is,
    /// and concatenating null adds nothing.
    /// </summary>
    private string EncloseText( string str )
    {
      switch ( textSettings.TextEnclosure )
      {
        case TextWriterStringEnclosure.SingleQuote:
          return "'" + ( str ?? "" ).Replace( "'", "''" ) + "'";
        case TextWriterStringEnclosure.DoubleQuote:
          return "\"" + ( str ?? "" ).Replace( "\"", "\"\"" ) + "\"";
        default:
          return str;
      }
    }

    /// <summary>
    /// Called for every column, so an unknown separator setting throws the first time a separator
    /// is needed.
    /// </summary>
    private string GetSeparator()
    {
      switch ( textSettings.Separator )
      {
        case TextWriterSeparator.Comma:
          return ",";
        case TextWriterSeparator.Semicolon:
          return ";";
        case TextWriterSeparator.Tab:
          return "\t";
        case TextWriterSeparator.Pipe:
          return "|";
        default:
          throw new Exception( "Unknown separation character" );
      }
    }
    #endregion
  }
}
