/*
 * Fills a repository document from a DrabeTix XML document. AddGeneralInformations sets the name,
 * type, creation date and state. AddFields copies plain fields and flattens table sample rows into
 * fields whose names join the table, column and sample-row index with a degree sign. GetRepoImages
 * builds images numbered by their position in doc.Sources. GetRepoFulltexts numbers fulltexts by
 * page position across the data pool's image source instances, then pads the array with nulls up
 * to the image count.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Globalization;

using DrabeTix.Data.Xml;

using Document = DrabeTix.Data.Xml.Document;
using Field = DrabeTix.Data.Xml.Field;

namespace DrabeTix.Art.Repository.Engine {
  using Table = DrabeTix.Data.Xml.Table; // inside, so that it wins over the repository's Table enum
  public static class RepositoryWriterHelper {
    #region public static void AddGeneralInformations(Document doc, DocumentV3 repoDoc)        
    /// <summary>
    /// When the document has no name, Name falls back to Sample_ plus DocumentId, so DocumentId
    /// must be set before the call. CreationDate uses the invariant sortable "s" pattern
    /// (year-month-dayThour:minute:second).
    /// </summary>
    public static void AddGeneralInformations(Document doc, DocumentV3 repoDoc) {
      repoDoc.Version = 1;

      string docName = DataHelper.GetDocumentName(doc);
      repoDoc.Name = (docName.Length > 0) ? docName : String.Format("Sample_{0}", repoDoc.DocumentId);
      repoDoc.State = "active";
      repoDoc.CreationDate = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
      repoDoc.DocumentType = doc.Name;

      string description = DataHelper.GetDescription(doc);
      if (!String.IsNullOrEmpty(description)) {
        repoDoc.Description = description;
      }

      // This overwrites the earlier active assignment; an empty or missing document state still
      // ends as active.
      string state = DataHelper.GetState(doc);
      repoDoc.State = (!String.IsNullOrEmpty(state)) ? state : "active";
    }
    #endregion
    #region public static void AddFields(Document doc, DocumentV3 repoDoc)
    public static void AddFields(Document doc, DocumentV3 repoDoc) {
      foreach (Field item in doc.Fields) {
        // A table is not stored as one field but expanded into one field per cell of its sample
        // rows.
        if (item is Table) {
          AddTableToRepoDocument(item as Table, repoDoc);
        } else {
          AddFieldToRepoDocument(item, item.Name, repoDoc);
        }
      }
    }
    #endregion
    #region public static void AddTableToRepoDocument(Table table, DocumentV3 repoDoc)
    public static void AddTableToRepoDocument(Table table, DocumentV3 repoDoc) {
      // rowIndex counts only Sample rows. With rows Verified, Sample, Sample, the two sample rows
      // get indexes 0 and 1, and rows of other types or with no row type are skipped.
      int rowIndex = 0;
      foreach (TableRow row in table.Rows) {
        RowType? rowtype = DataHelper.GetRowType(row);
        if (rowtype == RowType.Sample) {
          foreach (Field field in row.Fields) {
            // For example, table Items, column Price, second sample row gives Items°Price°1.
            string fieldName = String.Format("{0}°{1}°{2}", table.Name, field.Name, rowIndex);
            AddFieldToRepoDocument(field, fieldName, repoDoc);
          }
          rowIndex++;
        }
      }
    }
    #endregion
    #region public static void AddFieldToRepoDocument(Field field, string fieldName, DocumentV3 repoDoc)
    public static void AddFieldToRepoDocument(Field field, string fieldName, DocumentV3 repoDoc) {
      FieldV3_2 repoField = new FieldV3_2();
      repoField.Name = fieldName;
      repoField.RawValue = DataHelper.GetFieldValue(field);
      repoField.RawPosition = DataHelper.GetZoneString(field);
      // Description records the runtime class name of the field.
      repoField.Description = field.GetType().Name;

      // && binds tighter than ||, so the field is stored when it has at least one source or a
      // non-empty value, and dropped otherwise.
      if (field.Sources != null && field.Sources.Count > 0 || field.Value.Length > 0) {
        repoDoc.AddField(repoField);
      }
    }
    #endregion
    #region public static ImageV3[] GetRepoImages(Document doc)
    public static ImageV3[] GetRepoImages(Document doc) {
      ImageV3[] retVal = new ImageV3[doc.Sources.Count];

      for (int i = 0; i < doc.Sources.Count; i++) {
        ImageSource source = (ImageSource)doc.Sources[i];

        // When the source yields no bytes, the image is read from the file at its Url, resolved
        // against the current directory.
        byte[] data = source.ReadBytes();
        if (data == null) {
          data = ReadFileBinary(Path.GetFullPath(source.Url));
        }

        string filenName = System.IO.Path.GetFileNameWithoutExtension(source.Id);
        // Keeps the last 64 characters, so a 70-character name loses its first 6.
        if (filenName.Length > 64) {
          filenName = filenName.Substring(filenName.Length - 64);
        }

        // Every image gets the tif extension and its position in doc.Sources as its index.
        retVal[i] = new ImageV3(0, (short)i, source.Guid, filenName, @"tif", data);
      }

      return retVal;
    }
    #endregion
    #region public static FulltextV3[] GetRepoFulltexts(Document doc, int imageCount)
    public static FulltextV3[] GetRepoFulltexts(Document doc, int imageCount) {
      // Nulls are appended at the end only; a fulltext list longer than imageCount is returned
      // unshortened.
      List<FulltextV3> repoFulltexts = GetCompressedFulltexts(doc);

      while (imageCount > repoFulltexts.Count) {
        repoFulltexts.Add(null);
      }

      return repoFulltexts.ToArray();
    }
    #endregion

    #region private static byte[] ReadFileBinary(string filename)
    private static byte[] ReadFileBinary(string filename) {
      System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
      int fileSize = (int)(fileInfo.Length);

      BinaryReader binReader = new BinaryReader(
                                  File.Open(
                                    filename,
                                    FileMode.Open,
                                    FileAccess.Read ));

      byte[] byteArray = new byte[fileSize];
      byteArray = binReader.ReadBytes(fileSize);
      binReader.Close();

      return byteArray;
    }
    #endregion
    #region private static List<FulltextV3> GetCompressedFulltexts(Document doc)
    private static List<FulltextV3> GetCompressedFulltexts(Document doc) {
      string variant = SourceInstance.DefaultVariantName_FullText;
      List<FulltextV3> repoFulltexts = new List<FulltextV3>();
      short i = 0;

      // i advances for every page of every image source instance, including pages without a
      // fulltext variant. FulltextIndex therefore matches the page position, while the list itself
      // leaves those pages out.
      foreach (SourceInstance si in doc.OwnerDataPool.RootNode.SourceInstances) {
        if (si is ImageSourceInstance) {
          foreach (PageInstance page in (si as ImageSourceInstance).Pages) {
            FullTextVariantInstance fullTextVariant = (FullTextVariantInstance)page.Variants[variant];
            if (null != fullTextVariant) {
              byte[] xmlData = DataHelper.Compress(fullTextVariant.ReadBytes());
              FulltextV3 repoFulltext = new FulltextV3();
              repoFulltext.FulltextIndex = i;
              repoFulltext.FulltextType = 2;
              repoFulltext.Data = xmlData;
              repoFulltexts.Add(repoFulltext);
            }
            i++;
          }
        }
      }
      return repoFulltexts;
    }
    #endregion

  }
}
