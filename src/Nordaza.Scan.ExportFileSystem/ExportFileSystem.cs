/*
 * Writes a scanned document to a folder on disk, either as one image file or as one numbered file
 * per page, and reports the outcome as an FSArchivalResult instead of throwing. Archive holds a
 * read lock on the transaction and validates the config. It expands placeholders in the sub-folder
 * and document name through ReplacePlaceholders, which first rejects unknown tokens and then
 * substitutes document, machine and indexing values, and then checks the results for forbidden
 * characters. It gets an IImageExport from the factory and writes the pages, deleting already
 * written page files if a per-page export fails. The registry-backed DateTimeFormatCulture flag
 * chooses which formatting the indexing values use.
 */
using System;
using System.Linq;
using System.Text;
using Nordaza.Scan.DocumentModel;
using System.Text.RegularExpressions;
using System.IO;
using Nordaza.Scan.ScanProcessing;
using System.Windows.Forms;
using System.Diagnostics;
using Nordaza.Scan.Export;
using System.Runtime.InteropServices;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.App;

namespace Nordaza.Scan.ExportFileSystem
{
    [ComVisible(true)]
    [Guid("d1f236bc-f457-419d-98fc-61aeb0673d7f")]
    public class ExportFileSystem : IExportFileSystem
    {
        #region IExportFileSystem Members
        /// <summary>
        /// Cached result of the registry lookup: null until DateTimeFormatCulture is first read,
        /// then fixed for the life of the instance.
        /// </summary>
        private bool? m_bDateTimeFormatCulture;        
        public bool DateTimeFormatCulture
        {
            get
            {
                // determine B:RetainDateTimeFormatCulture setting
                if (!m_bDateTimeFormatCulture.HasValue)
                {
                    // Setting false before the read means any failure below, such as a missing key
                    // or a value bool.Parse rejects like "yes", leaves the flag false and cached,
                    // so the registry is read only once per instance.
                    m_bDateTimeFormatCulture = false;
                    try
                    {
                        // OpenSubKey returns null when the key is absent, so GetValue then throws
                        // and control lands in the outer catch; a value that is not a string fails
                        // the cast the same way.
                        string strVal = (string)Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings").GetValue("B:RetainDateTimeFormatCulture");
                        if (!string.IsNullOrEmpty(strVal))
                        {
                            try
                            {
                                // bool.Parse accepts "True" or "False" in any letter case, with
                                // surrounding white space allowed.
                                m_bDateTimeFormatCulture = bool.Parse(strVal);
                            }
                            catch (FormatException)
                            {
                                Trace.WriteLine("Parsing value of 'B:RetainDateTimeFormatCulture' failed. Value = '" + strVal + "'", "2.LOGSEV");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A missing registry key is traced with a low severity
                        // so the entry does not appear in the trace but in the logfile.
                        Trace.WriteLine("Reading registry key 'B:RetainDateTimeFormatCulture' failed.", "7.LOGSEV");
                    }
                }
                return m_bDateTimeFormatCulture.Value;
            }
        }

        /// <summary>
        /// Returns OK on success and otherwise maps the exception to a result code; errMessage
        /// carries the exception message, and exportedBytes stays 0 unless the exporter's Done ran.
        /// </summary>
        public FSArchivalResult Archive(IExportFileSystemConfig exportFileSystemConfig, Nordaza.Scan.DocumentModel.IDocument document, Nordaza.Scan.DocumentModel.ITransaction transaction, Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues, out int exportedBytes, out string errMessage)
        {
            FSArchivalResult archResult = FSArchivalResult.OK;
            exportedBytes = 0;
            errMessage = string.Empty;
            
            // The read lock is taken inside the try so the finally releases it whether the export
            // succeeds, is aborted or fails.
            try
            {
                // Lock the transaction.
                transaction.ReadLock();

                // validate the configuration
                if (string.IsNullOrWhiteSpace(exportFileSystemConfig.DocumentName))
                    throw new InvalidConfigException(StringTable.GetString("Msg_Invalid_EmptyDocName"));

                // The base folder must already exist; only the dynamic part below it is built from
                // the document.
                if (!Directory.Exists(exportFileSystemConfig.BaseFolder))
                    throw new InvalidConfigException(StringTable.GetString("Msg_Invalid_InvalidBaseFolder"));

                // replace the place holders in dynamic folder and document name with their corresponding values
                string dynamicFolderName = this.ReplacePlaceholders(document, indexingValues, exportFileSystemConfig.DynamicSubFolder);
                Trace.WriteLine("Dynamic Folder Name after replacing place holders: " + dynamicFolderName, "7.LOGSEV");

                // Expanded in a separate call from the folder, so a <GUID> used in both gets two
                // different values.
                string documentName = this.ReplacePlaceholders(document, indexingValues, exportFileSystemConfig.DocumentName);
                Trace.WriteLine("Document Name after replacing place holders: " + documentName, "7.LOGSEV");

                // validate the input values
                string errMsg;
                // Runs on the expanded strings, so a name template such as "<BARCODE>" on a
                // document with no barcode expands to "" and is rejected here; it is thrown as a
                // plain Exception and so yields DOCUMENT_FAIL.
                if (!this.CheckInputValidity(documentName, dynamicFolderName, exportFileSystemConfig, out errMsg))
                    throw new Exception(errMsg);

                // Get the exporter.
                IImageExportFactory expFactory = new ImageExportFactory();
                // The exporter is disposed when the using block ends, after Done or while an
                // exception propagates.
                using (IImageExport export = expFactory.GetImageExport(null, document, exportFileSystemConfig.FSConfig))
                {
                    // Figure out if multi page export is setup it the config is correct.
                    // If the exporter do not support multipage and there are more than 1 page
                    // then create one file for each page.
                    bool isSinglePageExport = (!export.IsMultipageAvailable && (document.PageCount > 1));

                    // create the directory path where the document should be stored
                    string directory = string.IsNullOrWhiteSpace(dynamicFolderName)? exportFileSystemConfig.BaseFolder : Path.Combine(exportFileSystemConfig.BaseFolder, dynamicFolderName);
                    // Example: a three-page document named "Invoice" with sub-folder "North" gets
                    // a folder BaseFolder\North\Invoice holding files built from Invoice_001,
                    // Invoice_002 and Invoice_003 plus the exporter's extension.
                    if (isSinglePageExport)
                    {
                        Trace.WriteLine("Archiving as single page files.", "6.LOGSEV");
                        // a directory will be created for each document and the single page images will be stored in it
                        directory = Path.Combine(directory, documentName);
                        // Without overwrite, an existing non-empty page folder fails the document;
                        // a missing folder counts as empty.
                        if (!exportFileSystemConfig.OverWriteExistingFiles && !this.IsEmptyDirectory(directory))
                            throw new Exception(string.Format(StringTable.GetString("Msg_Error_FolderIsNotEmpty"), directory));
                        // With overwrite, the whole page folder tree is removed first, so page
                        // files from an earlier, longer document do not stay beside the new ones.
                        if (exportFileSystemConfig.OverWriteExistingFiles && !DeleteDirectory(directory))
                            throw new Exception(string.Format(StringTable.GetString("Msg_Error_UnableToDeleteFiles"), directory));
                    }

                    if (isSinglePageExport)
                    {
                        // the number of archived pages
                        int archivedPagesCount = 0;
                        try
                        {
                            export.OverwriteAll = exportFileSystemConfig.OverWriteExistingFiles;

                            // Each page gets its own file name generator and a fresh Init because
                            // every page is a separate file; Done runs once after the loop and its
                            // byte count is cast to int.
                            for (int i = 0; i < document.PageCount; ++i)
                            {
                                // file name generator
                                IFilenameGenerator filenameGen = this.GeneratorFSSaveDocForSinglePage(directory, documentName, export, i);

                                // set the filename generator for the exporter
                                export.FilenameGenerator = filenameGen;

                                // Init the exporter.
                                export.Init();

                                // Export current page.
                                this.ExportPage(document, i, export);

                                // Counts pages whose export returned; the rollback regenerates
                                // their file names from this count.
                                archivedPagesCount += 1;
                            }

                            // Finish exporting.
                            exportedBytes = (int)export.Done();
                            Trace.WriteLine(string.Format("Exported Bites: {0}", exportedBytes), "6.LOGSEV");
                        }
                        catch (Exception ex)
                        {
                            // Roll back, delete any created archived doc.
                            if (archivedPagesCount > 0)
                            {
                                // If the rollback itself throws, that exception replaces the
                                // export error, so errMessage then describes the rollback failure.
                                this.RollbackArchivedDocuments(export, directory, documentName, archivedPagesCount);
                            }

                            // throw ex
                            throw ex;
                        }
                    }
                    else
                    {
                        // generate the filename
                        GeneratorFSSaveDoc filenameGen = new GeneratorFSSaveDoc();
                        // Also used for a one-page document with a single-page exporter, which is
                        // written as documentName without the _001 suffix and without a page
                        // folder.
                        filenameGen.Directory = directory;
                        filenameGen.File = documentName;
                        filenameGen.Extension = export.FileExtension;
                        string outputPath = ((IFilenameGenerator)filenameGen).FileName;
                        Trace.WriteLine("Document Archival Path: " + outputPath, "7.LOGSEV");

                        // check if the file with same name already exist
                        if (!exportFileSystemConfig.OverWriteExistingFiles && File.Exists(outputPath))
                            throw new Exception(string.Format(StringTable.GetString("Msg_Error_File_Exists"), Path.GetFileName(outputPath)));

                        // set the filename generator for the exporter
                        export.FilenameGenerator = filenameGen;

                        // PDF documents bypass the image exporter: ExportUtil writes the file
                        // directly, so OverwriteAll, Init and Done are not used and exportedBytes
                        // stays 0.
                        if (ExportUtil.IsPdfExport(document))
                        {
                            // export to pdf
                            ExportUtil.ExportPdf(document, outputPath);
                        }
                        else
                        {
                            // set the page count (used by some exporters)
                            if (export is IExportPageCount)
                                (export as IExportPageCount).PageCount = document.PageCount;

                            export.OverwriteAll = exportFileSystemConfig.OverWriteExistingFiles;

                            // Init the exporter.
                            export.Init();

                            // Unlike the per-page branch, Init runs once and every page goes
                            // through the same initialized exporter before Done.
                            for (int i = 0; i < document.PageCount; ++i)
                            {
                                // Export current page.
                                this.ExportPage(document, i, export);
                            }

                            // Finish exporting.
                            exportedBytes = (int)export.Done();
                            Trace.WriteLine(string.Format("Exported Bites: {0}", exportedBytes), "6.LOGSEV");
                        }

                    }
                }
            }
            catch (InvalidConfigException ex)
            {
                // Only the two configuration checks at the top of the try throw
                // InvalidConfigException, so ARCHIVE_ABORT is returned only for a blank document
                // name template or a missing base folder.
                archResult = FSArchivalResult.ARCHIVE_ABORT;
                errMessage = ex.Message;
                Trace.WriteLine("Error occured during file system archival. " + ex.Message, "2.LOGSEV");
            }
            catch (Exception ex)
            {
                // Every other failure, including placeholder, name, existing-file, exporter and
                // rollback errors, yields DOCUMENT_FAIL.
                archResult = FSArchivalResult.DOCUMENT_FAIL;
                errMessage = ex.Message;
                Trace.WriteLine("Error occured during file system archival. " + ex.Message, "2.LOGSEV");
            }
            finally
            {
                transaction.ReadUnlock();
            }

            return archResult;
        }

        /// <summary>
        /// The checks run in order and only the first failure is reported: blank name, then
        /// forbidden characters in the name, then in the sub-folder. dynamicFolderName is never
        /// null here because ReplaceWithValues turns null into "".
        /// </summary>
        private bool CheckInputValidity(string documentName, string dynamicFolderName, IExportFileSystemConfig exportFileSystemConfig, out string validationMessage)
        {
            bool isValid = false;

            validationMessage = string.Empty;
            // Both slashes are forbidden, so a dynamic sub-folder such as "North/Second" is
            // rejected and can add only one folder level below the base folder.
            char[] invalidChars = @"\/:*?""<>|".ToCharArray();

            // check for empty document name
            if (string.IsNullOrWhiteSpace(documentName))
                validationMessage = string.Format(StringTable.GetString("Msg_Invalid_InvalidDocName"), exportFileSystemConfig.DocumentName);

            // check for invalid chars in the document name
            else if (invalidChars.Any(x => documentName.Contains(x)))
                validationMessage = StringTable.GetString("Msg_Invalid_DocNameWithInvalidChar");

            // check for invalid chars in the dynamic folder, if provided
            else if (invalidChars.Any(x => dynamicFolderName.Contains(x)))
                validationMessage = StringTable.GetString("Msg_Invalid_DynamicSubFolderWithInvalidChar");

            else
                isValid = true;

            return isValid;
        }

        /// <summary>
        /// Empties and removes path depth first. It stops at the first failure and returns false,
        /// which can leave the tree partly deleted; a missing path counts as success.
        /// </summary>
        private bool DeleteDirectory(string path)
        {
            if (!Directory.Exists(path))

                return true;

            // Indicates that the given path is fixed to a particular drive or UNC path.
            if (!Path.IsPathRooted(path))

                return false;

            // GetFileName is empty when the path ends in a separator or is a drive root such as
            // "C:\", so such paths are refused instead of deleted.
            string rootPath = Path.GetFileName(path);
            // Gets the name of the last directory that will be deleted. Check out that this is not empty.
            if (String.IsNullOrEmpty(rootPath))
                return false;

            string[] directories = Directory.GetDirectories(path);
            foreach (string strDir in directories)
            {
                if (!DeleteDirectory(strDir))
                    return false;
            }

            string[] files = Directory.GetFiles(path);
            foreach (string strFile in files)
            {
                if (!DeleteFile(strFile))
                    return false;
            }

            try
            {
                // Directory.Delete without recursion succeeds only on an empty folder, which the
                // two loops above make sure of.
                Directory.Delete(path);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false instead of throwing, so DeleteDirectory can stop and report failure; the
        /// exception is only traced.
        /// </summary>
        private bool DeleteFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
                return false;
            }
        }

        /// <summary>
        /// A folder that does not exist counts as empty, so a first export into a new page folder
        /// passes the overwrite check.
        /// </summary>
        private bool IsEmptyDirectory(string directory)
        {
            return (!Directory.Exists(directory) || (Directory.GetFiles(directory).Length + Directory.GetDirectories(directory).Length == 0)) ;
        }

        /// <summary>
        /// Rebuilds the names of pages 0 to archivedPagesCnt-1 with the same generator used during
        /// export, so it deletes exactly those files; the page folder itself is left in place.
        /// </summary>
        private void RollbackArchivedDocuments(IImageExport export, string directory, string documentName, int archivedPagesCnt)
        {
            try
            {
                for (int i = 0; i < archivedPagesCnt; i++)
                {
                    // file name generator
                    IFilenameGenerator filenameGen = this.GeneratorFSSaveDocForSinglePage(directory, documentName, export, i);
                    export.FilenameGenerator = filenameGen;

                    if (File.Exists(filenameGen.FileName))
                        File.Delete(filenameGen.FileName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error occured while rolling back changes.", "2.LOGSEV");
                throw ex;
            }
        }

        /// <summary>
        /// Page numbers are one-based and zero-padded to at least three digits: index 0 gives
        /// "Invoice_001", index 41 gives "Invoice_042" and index 999 gives "Invoice_1000".
        /// </summary>
        private IFilenameGenerator GeneratorFSSaveDocForSinglePage(string directory, string documentName, IImageExport export, int pageIndex)
        {
            // generate the filename
            GeneratorFSSaveDoc filenameGen = new GeneratorFSSaveDoc();
            filenameGen.Directory = directory;
            filenameGen.File = documentName + "_" + (pageIndex + 1).ToString("000");
            filenameGen.Extension = export.FileExtension;

            return filenameGen;
        }

        /// <summary>
        /// Pages with colour data are exported from Data_Raw; all other pages are exported from
        /// Data.
        /// </summary>
        private void ExportPage(Nordaza.Scan.DocumentModel.IDocument document, int PageIndex, IImageExport export)
        {
            // Check if the page is color
            if (document.PageAt(PageIndex).Image.ColorDataAvailable)
            {
                //Export Color OriginalData
                export.Export(document.PageAt(PageIndex).Image.Data_Raw);
            }
            else
            {
                //Export Data
                export.Export(document.PageAt(PageIndex).Image.Data);
            }
        }

        /// <summary>
        /// Works in two passes: ReplacePlaceholdersTest strips every known token and the regex
        /// flags anything still in angle brackets, then ReplaceWithValues substitutes the real
        /// values. A null template becomes "".
        /// </summary>
        private string ReplacePlaceholders(Nordaza.Scan.DocumentModel.IDocument document, Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues, string foldername)
        {
            try
            {
                string workingFoldername = foldername ?? string.Empty;
                #region Test Subfolder Name for Placeholders
                workingFoldername = this.ReplacePlaceholdersTest(document, indexingValues, workingFoldername);
   
                // Match is case-insensitive
                Regex rx = new Regex("<.*?>(?=(<)|([^>])|($))", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                // find match
                Match m = rx.Match(workingFoldername);
                if (m.Success)
                {
                    // We are only testing.
                    Trace.WriteLine(string.Format("Placeholder error. First unrecognized: {0}", m.Value));
                    // Only the first unrecognized token is named; the plain Exception makes
                    // Archive return DOCUMENT_FAIL.
                    throw new Exception(string.Format(StringTable.GetString("Msg_Error_PlaceHolder"), m.Value));
                }
                #endregion Test Subfolder Name for Placeholders

                // Substitution runs on the original foldername, not on the stripped test string.
                foldername = this.ReplaceWithValues(document, indexingValues, foldername);
            }
            catch (Exception)
            {
                throw;
            }

            return foldername;
        }

        /// <summary>
        /// Tokens are matched with string.Replace, which is case-sensitive, so "&lt;index&gt;" is
        /// left in place and then reported by the regex as unrecognized.
        /// </summary>
        private string ReplacePlaceholdersTest(Nordaza.Scan.DocumentModel.IDocument document, Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues, string foldername)
        {
            #region Test Subfolder Name for Placeholders
            // foldername is the string we are about to test.
            string workingFoldername = foldername ?? string.Empty;
            // Test for 'legal' placeholders.
            // Replace with nothing.
            workingFoldername = workingFoldername.Replace("<INDEX>", "");
            workingFoldername = workingFoldername.Replace("<GROUP>", "");
            workingFoldername = workingFoldername.Replace("<BARCODE>", "");
            workingFoldername = workingFoldername.Replace("<PATCHCODE>", "");
            workingFoldername = workingFoldername.Replace("<ENDORSER>", "");
            workingFoldername = workingFoldername.Replace("<USER>", "");
            workingFoldername = workingFoldername.Replace("<COMPUTER>", "");
            workingFoldername = workingFoldername.Replace("<GUID>", "");
            workingFoldername = workingFoldername.Replace("<BATCH>", "");
            workingFoldername = workingFoldername.Replace("<FOLDER>", "");

            if (indexingValues != null)
            {
                // Loop all fields of Index Snap FieldIds and test if it is used in placeholder.
                // At the time we don't know how it will be used so replace empty value.
                foreach (string _id in indexingValues.FieldIDs)
                {
                    string fieldValue;
                    EIndexingValueType nFieldValueType;
                    if (this.DateTimeFormatCulture)
                    {
                        indexingValues.GetCurrentCultureValue(_id, document, out fieldValue, out nFieldValueType);
                    }
                    else
                    {
                        indexingValues.GetValueFromDocument(_id, document, out fieldValue, out nFieldValueType);
                    }
                    workingFoldername = workingFoldername.Replace(@"<" + _id + @">", "");
                }
            }
            return workingFoldername;
            #endregion Test Subfolder Name for Placeholders
        }

        /// <summary>
        /// Built-in tokens are replaced before indexing fields, so a field whose ID equals a
        /// built-in name such as USER never gets its own value into the string.
        /// </summary>
        private string ReplaceWithValues(Nordaza.Scan.DocumentModel.IDocument document, Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues, string foldername)
        {
            string workingFoldername = foldername ?? string.Empty; 
            workingFoldername = workingFoldername.Replace("<INDEX>", document.DocumentIndex.Index);
            workingFoldername = workingFoldername.Replace("<GROUP>", document.Group);
            // GetAttribute returns "" when no page carries the attribute, so the token then simply
            // disappears.
            workingFoldername = workingFoldername.Replace("<BARCODE>", GetAttribute(AttributesWrapper.Barcode, document).ToString());
            workingFoldername = workingFoldername.Replace("<PATCHCODE>", GetAttribute(AttributesWrapper.Patchcode, document).ToString());
            workingFoldername = workingFoldername.Replace("<ENDORSER>", GetAttribute(AttributesWrapper.Endorser, document).ToString());
            workingFoldername = workingFoldername.Replace("<USER>", System.Environment.UserName);
            workingFoldername = workingFoldername.Replace("<COMPUTER>", System.Environment.MachineName);
            // A new GUID is created on every call.
            workingFoldername = workingFoldername.Replace("<GUID>", System.Guid.NewGuid().ToString());
            workingFoldername = workingFoldername.Replace("<BATCH>", document.ScanBatch.ToString());
            workingFoldername = workingFoldername.Replace("<FOLDER>", document.ScanFolder.ToString());
            if (indexingValues != null)
            {
                foreach (string _id in indexingValues.FieldIDs)
                {
                    string fieldValue;
                    EIndexingValueType nFieldValueType;
                    if (this.DateTimeFormatCulture)
                    {
                        indexingValues.GetCurrentCultureValue(_id, document, out fieldValue, out nFieldValueType);
                    }
                    else
                    {
                        indexingValues.GetValueFromDocument(_id, document, out fieldValue, out nFieldValueType);
                    }
                    if (nFieldValueType == EIndexingValueType.EIVTStringTableKeyLookup)
                    {
                        // Dropdown values carry a "|ID=" suffix that is cut off here. For
                        // "Red|ID=4" the result is "Red". An index of 0 leaves the value
                        // whole, so "|ID=" at the very start is kept.
                        int idx = fieldValue.IndexOf("|ID=");
                        if (idx > 0)
                            // Handle Dropdown, remove trailing
                            fieldValue = fieldValue.Substring(0, idx);
                    }
                    // Every field ID is tried; an ID with no matching token in the template
                    // changes nothing.
                    workingFoldername = workingFoldername.Replace(@"<" + _id + @">", fieldValue);
                }
            }
            string workingFoldername1 = workingFoldername;
            if(workingFoldername1.Length != workingFoldername1.Trim().Length)
                Trace.WriteLine(string.Format("Removing leading/trailing white spaces from Document Name '{0}'", workingFoldername1), "3.LOGSEV");

            // Trimming happens after substitution, so for "<BARCODE> Scan" with no barcode the
            // result is "Scan", not " Scan".
            return workingFoldername.Trim(); 
        }

        /// <summary>
        /// Walks the pages in order and returns the first non-empty string value of the named
        /// attribute. Null and non-string values are skipped, and the search ends with "" at the
        /// first page that has no ATTRIBUTES binary.
        /// </summary>
        private object GetAttribute(string name, Nordaza.Scan.DocumentModel.IDocument document)
        {
            for (int i = 0; i < document.PageCount; i++)
            {
                AttrBinary objAttrBinary = document.PageAt(i)["ATTRIBUTES"] as AttrBinary;
                if (objAttrBinary == null)
                    return "";
                object value = AttributesWrapper.GetAttribute(objAttrBinary.Data, name);
                if (value == null)
                    continue;
                if (value is string && ((string)value).Length != 0)
                    return value;
            }
            return "";
        }


        #endregion
    }
}
