using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using System.Drawing;

namespace DrabeTix.Art.Repository.Engine
{
  using Table = DrabeTix.Data.Xml.Table; // inside, so that it wins over the repository's Table enum
  /// <summary>
  /// Helper class to write a repository document in a datapool document.
  /// </summary>
  public class RepositoryReaderHelper
  {
    /// <summary>
    /// Gets the general informations.
    /// </summary>
    /// <param name="repoDoc">The repo doc.</param>
    /// <param name="doc">The doc.</param>
    public static void GetGeneralInformations(DocumentV3 repoDoc, Document doc)
    {
      // The ART node must exist first, because the setters below do not create it.
      DataHelper.CreateArtNode(doc);
      DataHelper.SetDocumentId(doc, repoDoc.DocumentId);
      DataHelper.SetDescription(doc, repoDoc.Description);
      DataHelper.SetState(doc, repoDoc.State);
    }

    /// <summary>
    /// Gets the fields.
    /// </summary>
    /// <param name="repoDoc">The repo doc.</param>
    /// <param name="doc">The doc.</param>
    public static void GetFields(DocumentV3 repoDoc, Document doc)
    {
      List<TableCell> repoTableRows = new List<TableCell>();
      foreach (FieldV3_2 repoField in repoDoc.Fields)
      {
        // Field names are split on '°': one part is a plain field, three parts are
        // Table°Column°RowIndex, and any other count is rejected.
        string[] fieldNameParts = repoField.Name.Split('°');
        if (fieldNameParts.Length == 1)
        {
          AppendField(repoField, doc);
        }
        else if (fieldNameParts.Length == 3) // Table°Column°RowIndex
        {
          // Throws when the row index part is not a number.
          int rowIndex = int.Parse(fieldNameParts[2]);
          repoTableRows.Add(new TableCell(fieldNameParts[0], rowIndex, fieldNameParts[1], repoField));
        }
        else
        {
          throw new Exception(string.Format("Illegal field name '{0}' found in Repository for document {1}.", repoField, repoDoc.DocumentId));
        }
      }

      if (repoTableRows.Count > 0)
      {
        string currTableName = string.Empty;
        Table currentTable = null;
        int currentRowIndex = -1;
        TableRow currentRow = null;

        // The cells are sorted so that cells of the same table and row are next to each other; the
        // loop relies on this and opens a new table or row whenever the name or index changes.
        repoTableRows.Sort();
        foreach (TableCell tableCell in repoTableRows)
        {
          if (tableCell.TableName != currTableName) // Table
          {
            currentTable = AppendTable(doc, tableCell.TableName);
            currTableName = tableCell.TableName;
            // A new table always starts with a fresh row, whatever its first row index is.
            currentRow = AppendSampleRow(currentTable);
            currentRowIndex = tableCell.RowIndex;
          }
          else if (tableCell.RowIndex != currentRowIndex) // Row
          {
            currentRow = AppendSampleRow(currentTable);
            currentRowIndex = tableCell.RowIndex;
          }
          AppendTableCell(tableCell.RepoField, currentRow, tableCell.ColumnName, doc); // Column
        }
      }
    }

    /// <summary>
    /// Adds the images and fulltexts.
    /// </summary>
    /// <param name="repoDoc">The repo doc.</param>
    /// <param name="dataAccess">The data access.</param>
    /// <param name="doc">The doc.</param>
    public static void AddImagesAndFulltexts(DocumentV3 repoDoc, IDataAccessV3_3 dataAccess, Document doc)
    {
      int docId = repoDoc.DocumentId;
      int imageCount = dataAccess.GetImageCount(docId);
      if (imageCount > 0)
      {
        for (int imageIndex = 0; imageIndex < imageCount; imageIndex++)
        {
          ImageV3 repoImage = dataAccess.GetImage(docId, imageIndex);
          // Images must come back in index order, because fields later find their page by its
          // position in doc.Sources.
          if (repoImage.ImageIndex != imageIndex)
          {
            throw new Exception(string.Format("Document {0} has inconsistent image order in Repository.", docId));
          }

          // Missing guids and names are filled in so that every page gets an identity and a file
          // name.
          if (repoImage.Guid == Guid.Empty)
          {
            repoImage.Guid = Guid.NewGuid();
          }
          if (repoImage.Name.Length == 0)
          {
            repoImage.Name = string.Format("Sample_{0}", repoDoc.DocumentId);
          }
          ImageSource source = AppendImage(doc, repoImage.Name, string.Empty, repoImage.ImageType, repoImage.Data);

          FulltextV3 repoFulltext = dataAccess.GetFulltext(docId, imageIndex);
          if (repoFulltext != null)
          {
            if (repoFulltext.FulltextIndex != imageIndex)
            {
              throw new Exception(string.Format("Document {0} has inconsistent fulltext order in Repository.", docId));
            }

            // Fulltexts are stored compressed by DataHelper.Compress and must be decompressed
            // before being attached.
            byte[] fulltextBuffer = DataHelper.Decompress(repoFulltext.Data);
            string fullTextName = repoImage.Name + ".xml";
            FullTextVariantInstance fulltext = new FullTextVariantInstance(doc.OwnerDataPool, fullTextName, fulltextBuffer, false);
            // The fulltext is added as a variant of the same page as its image.
            source.PageInstance.Variants.Add(fulltext);
          }
        }
      }
      else // add dummy image
      {
        // A document without images still gets one empty "dummy" page, so it always has at least
        // one source.
        byte[] dummyBuffer = new byte[0];
        AppendImage(doc, "dummy", string.Empty, "tif", dummyBuffer);
      }
    }

    /// <summary>
    /// Creates an image source and appends it in the source collection of the sample document.
    /// </summary>
    /// <param name="doc">The sample document.</param>
    /// <param name="name">The image name.</param>
    /// <param name="path">The path to the image. Empty if in memory.</param>
    /// <param name="type">The type of the image (e.g. tif).</param>
    /// <param name="data">The raw image data. Not used if a path is given.</param>
    /// <returns>The created ImageSource.</returns>
    private static ImageSource AppendImage(Document doc, string name, string path, string type, byte[] data)
    {
      DataPool pool = doc.OwnerDataPool;
      ImageSourceInstance sourceInstance = null;
      if (string.IsNullOrEmpty(name))
      {
        name = "dummy";
      }

      // The first image creates the source instance; every later image becomes another page of
      // that same source.
      if (doc.Sources.Count == 0)
        // no source already existing
      {
        sourceInstance = new ImageSourceInstance(pool, RemovePageKey(name));
        pool.RootNode.SourceInstances.Add(sourceInstance);
      }
      else
        // source already existing (e.g. for fulltexts)
      {
        sourceInstance = doc.Sources[0].PageInstance.Origin;
      }

      // Page numbers start at 1 and follow the pages that already exist.
      PageInstance pageInstance = sourceInstance.CreatePageInstance(sourceInstance.Pages.Count + 1);

      ImageVariantInstance imageVariant;
      if (path.Length > 0)
      {
        imageVariant = new ImageVariantInstance(pool, path);
      }
      else
      {
        imageVariant = new ImageVariantInstance(pool, name + ".tif", data, false);
      }

      pageInstance.Variants.Add(imageVariant);

      ImageSource source = (ImageSource)pageInstance.GetSource();
      doc.Sources.Add(source);

      return source;
    }

    /// <summary>
    /// Creates a table node and appends it to the fields of the sample document.
    /// </summary>
    /// <param name="doc">The sample document.</param>
    /// <param name="tableName">The table name.</param>
    private static Table AppendTable(Document doc, string tableName)
    {
      Table table = new Table(doc.OwnerDataPool, tableName);
      doc.Fields.Add(table);
      return table;
    }

    /// <summary>
    /// Appends the sample row.
    /// </summary>
    /// <param name="table">The table.</param>
    private static TableRow AppendSampleRow(Table table)
    {
      TableRow row = AppendRow(table);
      DataHelper.SetRowType(row, RowType.Sample, true);
      return row;
    }

    /// <summary>
    /// Appends the row.
    /// </summary>
    /// <param name="table">The table.</param>
    private static TableRow AppendRow(Table table)
    {
      TableRow row = new TableRow(table.OwnerDataPool);
      table.Rows.Add(row);
      return row;
    }

    /// <summary>
    /// Appends field to the sample document.
    /// </summary>
    /// <param name="repoField">A repository field.</param>
    /// <param name="doc">The document.</param>
    private static void AppendField(FieldV3_2 repoField, Document doc)
    {
      if (!FieldIsValid(repoField))
      {
        return;
      }

      int pageNumber;
      Rectangle zone = TransformPositionStringToZone(repoField, out pageNumber);

      string fieldType = GetFieldType(repoField);
      Field field = AppendField(doc, repoField.Name, repoField.RawValue, zone, fieldType);

      SetImageDataSource(repoField, pageNumber, field);
    }

    /// <summary>
    /// Appends a cell in a row of a sample document. Table and row must be existing.
    /// </summary>
    /// <param name="repoField">A repository field.</param>
    /// <param name="row">Table row of sample document.</param>
    /// <param name="cellName">Name of the cell.</param>
    /// <param name="doc">The document.</param>
    private static void AppendTableCell(FieldV3_2 repoField, TableRow row, string cellName, Document doc)
    {
      if (!FieldIsValid(repoField))
      {
        return;
      }

      int pageNumber;
      Rectangle zone = TransformPositionStringToZone(repoField, out pageNumber);

      string fieldType = GetFieldType(repoField);
      Field cell = AppendCell(row, cellName, repoField.RawValue, zone, fieldType);

      SetImageDataSource(repoField, pageNumber, cell);
    }

    /// <summary>
    /// Creates a cell and appends it in a table row.
    /// </summary>
    /// <param name="row">The table row.</param>
    /// <param name="name">Name of the cell.</param>
    /// <param name="value">The value.</param>
    /// <param name="zone">The zone.</param>
    /// <param name="typeName">The type of the cell.</param>
    private static Field AppendCell(TableRow row, string name, string value, Rectangle zone, string typeName)
    {
      // The cell type comes from the stored description and is looked up in the DrabeTix.Data.Xml
      // assembly; an unknown name makes Type.GetType return null and the creation fails.
      Field cell = (Field)Activator.CreateInstance(Type.GetType(string.Format("{0}.{1},{0}", "DrabeTix.Data.Xml", typeName)), new object[] { row.OwnerDataPool, name, value, zone });
      row.Fields.Add(cell);
      return cell;
    }

    /// <summary>
    /// Creates a cell and appends it to the fields of the given sample document.
    /// </summary>
    /// <param name="doc">The sample document.</param>
    /// <param name="fieldName">The field name.</param>
    /// <param name="value">The field value.</param>
    /// <param name="zone">The field zone.</param>
    /// <param name="fieldType">Type of the field.</param>
    private static Field AppendField(Document doc, string fieldName, string value, Rectangle zone, string fieldType)
    {
      // Same type lookup as AppendCell, but the field is added to the document itself.
      Field field = (Field)Activator.CreateInstance(Type.GetType(string.Format("{0}.{1},{0}", "DrabeTix.Data.Xml", fieldType)), new object[] { doc.OwnerDataPool, fieldName, value, zone });
      doc.Fields.Add(field);
      return field;
    }

    /// <summary>
    /// Checks whether this repository field should be considered or discarded because of wrong zone and no value.
    /// </summary>
    /// <returns>True if the field should be considered, False otherwise.</returns>
    private static bool FieldIsValid(FieldV3_2 repoField)
    {
      // A field is kept when it has a value or a zone with positive width and height; empty fields
      // without a usable zone are dropped.
      if (repoField.RawValue.Length > 0)
      {
        return true;
      }

      string[] zoneParts = repoField.RawPosition.Split(' ');
      int width = int.Parse(zoneParts[1]);
      int height = int.Parse(zoneParts[3]);
      if (width > 0 && height > 0)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Transforms the Repository position string to a normal zone string.
    /// </summary>
    private static Rectangle TransformPositionStringToZone(FieldV3_2 dbField, out int pageNumber)
    {
      Rectangle zone;
      string[] zoneParts = dbField.RawPosition.Split(' ');
      try
      {
        int x = int.Parse(zoneParts[0]);
        int width = int.Parse(zoneParts[1]);
        int y = int.Parse(zoneParts[2]);
        int height = int.Parse(zoneParts[3]);
        pageNumber = int.Parse(zoneParts[4]);
        // When width and height are both 0, x and y are also reset to 0.
        if (width == 0 && height == 0) // repoDoc not converted from a pdf-document (x and y are incorrect)
        {
          x = 0;
          y = 0;
        }
        zone = new Rectangle(x, y, width, height);
      }
      catch
      {
        // Any parse failure, including fewer than five parts, is reported together with the field
        // name and the raw position.
        throw new Exception(string.Format("Field {0} has no valid position string: [{1}].", dbField.Name, dbField.RawPosition));
      }
      return zone;
    }

    /// <summary>
    /// Sets the image data source to the provided sample field.
    /// </summary>
    /// <param name="dbField">The repo field.</param>
    /// <param name="pageNumber">The page number.</param>
    /// <param name="field">The sample field.</param>
    private static void SetImageDataSource(FieldV3_2 dbField, int pageNumber, Field field)
    {
      // A negative page number means the field has no page, so no image is attached.
      if (pageNumber >= 0)
      {
        Document doc = field.ParentDocument;
        SourceCollection images = doc.Sources;

        if (pageNumber >= images.Count)
        {
          int? docId = DataHelper.GetDocumentId(doc);
          throw new Exception(string.Format("Document {0} has only {1} images but field {2} is on page {3}.", docId, images.Count, dbField.Name, pageNumber));
        }

        ImportImage((ImageSource)images[pageNumber], field);
      }
    }

    /// <summary>
    /// Gets the type of the field.
    /// </summary>
    /// <param name="dbField">The repo field.</param>
    private static string GetFieldType(FieldV3_2 dbField)
    {
      if (dbField.Description.Length > 0)
      {
        return dbField.Description;
      }
      else
      {
        return "Field";
      }
    }

    /// <summary>
    /// Imports an image into the pool where the field resides and connects the provided image with the given data field.
    /// </summary>
    /// <param name="image">The existing image.</param>
    /// <param name="field">The sample field.</param>
    private static ImageSource ImportImage(ImageSource image, Field field)
    {
      // Inside the same pool the image is cloned; from another pool it has to be imported before
      // it can be linked.
      if (field.OwnerDataPool == image.OwnerDataPool)
      {
        ImageSource clone = (ImageSource)image.Clone();
        CreateImage(clone, field);
        return clone;
      }
      else
      {
        ImageSource importedImageSource = (ImageSource)field.OwnerDataPool.ImportNode(image);
        CreateImage(importedImageSource, field);
        return importedImageSource;
      }
    }

    /// <summary>
    /// Connect the provided image with given field.
    /// </summary>
    /// <param name="imageSource">The image source.</param>
    /// <param name="field">The field.</param>
    /// <exception cref="System.InvalidOperationException">Thrown if image already exists</exception>
    private static void CreateImage(ImageSource imageSource, Field field)
    {
      if (field.Sources != null && field.Sources.Count > 0)
      {
        throw new InvalidOperationException("Image already exists");
      }

      field.Sources.Add(imageSource);
    }

    /// <summary>
    /// Removes the page key from image name. Some PCRs provide image names with page key.
    /// </summary>
    private static string RemovePageKey(string imageName)
    {
      // A page key is a five-digit part after '_' or '.', e.g. "scan_00001.tif" becomes
      // "scan.tif"; only the first such part is removed.
      string[] nameParts = imageName.Split(new char[] { '_', '.' });
      for (int i = 1; i < nameParts.Length; i++)
      {
        string part = nameParts[i];
        int dummy;
        if (part.Length == 5 && int.TryParse(part, out dummy))
        {
          string pageKey = "_" + part;
          return imageName.Replace(pageKey, "");
        }
      }
      return imageName;
    }
  }
}
