/*
 * Drives the scan host's export of one block of documents to a Capture Center target, and leaves
 * connection settings, checks and the concrete batch writer to derived classes. StartBlock runs
 * the derived IsConfigured, IsCorrect and PingServer checks in that order, then validates the
 * indexing values, then asks CreateBatchExport for the writer. ArchiveDocument and EndBlock use
 * that writer afterwards. An exception in any of the three block calls goes through ExportFailed,
 * which turns it into a negative status code and tries to revoke the batch. ErrorDescription keeps
 * the last message so the host can show it.
 */
namespace Nordaza.Scan.Extension.Capture
{
    using System;
    using System.Diagnostics;
    using System.Resources;
    using System.Windows.Forms;
    
    using Nordaza.Scan.DocumentModel;
    using Nordaza.Scan.ScanProcessing;
    using Properties;

    public class ExportCaptureConfig : IExportCaptureConfig
    {
        /// <summary>
        /// Status codes returned to the scan host; ExportFailed chooses among the failure codes by
        /// the type of exception it receives.
        /// </summary>
        protected const int S_OK = 0;
        protected const int E_EXPORT_SKIPDOCUMENT     = -32768;
        protected const int E_EXPORT_DOCUMENTFAIL     = -32767;
        protected const int E_EXPORT_FAIL             = -32766;
        protected const int E_EXPORT_STOP             = -32765;
        protected const int E_EXPORT_PARTIALBATCH     = -32763;

        /// <summary>
        /// Display name of the extension; derived constructors fill it from resources, or with the
        /// exception message if that lookup throws.
        /// </summary>
        protected string m_Name = String.Empty;
        protected string m_ErrorDescription = String.Empty;
        /// <summary>
        /// Writer for the current block. Only StartBlock assigns it, after every check has passed,
        /// so ArchiveDocument depends on a successful StartBlock. A failed StartBlock leaves the
        /// previous value, or null, in place.
        /// </summary>
        private BatchExport m_BatchExport;
        private bool m_LoosePages;

        #region [IExportCaptureConfig Members]

        public virtual DialogResult ConfigureWithParent(IntPtr parent, string[] attributeIDs)
        {
            return DialogResult.Cancel;
        }

        public virtual int StartBlock(Object indexingValues)
        {
            try
            {
                // The base versions of these three checks return false, so only a derived class
                // that overrides them gets past here. Each failing check leaves its reason in
                // ErrorDescription.
                if (!IsConfigured()) return E_EXPORT_FAIL;
                if (!IsCorrect()) return E_EXPORT_FAIL;
                if (!PingServer(false)) return E_EXPORT_FAIL;

                IIndexingValues values = indexingValues as IIndexingValues;
                // Loose-page export needs the indexing values and rejects any configuration that
                // has document-level fields.
                if (LoosePages)
                {
                    if (values == null)
                    {
                        Trace.WriteLine("IIndexingValues not available", "2.LOGSEV");
                        return E_EXPORT_FAIL;
                    }
                    if (values.HasDocumentFields)
                    {
                        SetErrorDescription("ErrDocumentFieldsNotAllowedForLoosePages");
                        return E_EXPORT_FAIL;
                    }
                }
                // log warning about not supported field types
                if (values != null && !CheckGlobalFieldTypes(values)) return E_EXPORT_FAIL;
                
                // Reached only when every check above has passed; the base CreateBatchExport
                // returns null, so a derived class supplies the real writer.
                m_BatchExport = CreateBatchExport();
                return S_OK;
            }
            catch (Exception e)
            {
                return ExportFailed(e);
            }
        }

        public virtual int ArchiveDocument(
            IDocument document,
            Object exportContext,
            out IntPtr archivedKB)
        {
            IIndexingValues indexingValues = exportContext as IIndexingValues;

            // The out value starts at zero, so the host receives zero when writing fails.
            long archivedLong = 0;
            archivedKB = new IntPtr(archivedLong);
            try
            {
                long requiredBytes = 0;
                // The writer records the size of what it exported in m_exportedImageSize, which
                // becomes the out value after an int conversion.
                m_BatchExport.WriteDocument(document, indexingValues, LoosePages);
                requiredBytes = m_BatchExport.m_exportedImageSize;

                archivedLong = (int)requiredBytes;
                archivedKB = new IntPtr(archivedLong);
                return S_OK;
            }
            catch (Exception e)
            {
                return ExportFailed(e);
            }
        }

        public virtual int EndBlock()
        {
            try
            {
                // The null check lets EndBlock succeed even when StartBlock never created a
                // writer.
                if (m_BatchExport != null)
                    m_BatchExport.EndBatch();
                return S_OK;
            }
            catch(Exception e)
            {
                return ExportFailed(e);
            }
        }

        public virtual bool IsConfigured()
        {
            return false;
        }

        public virtual bool IsCorrect()
        {
            return false;
        }

        public virtual bool PingServer(bool autoClose)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// False until StartBlock has created a writer; after that the writer decides.
        /// </summary>
        public bool CanDeleteDocuments()
        {
            return (m_BatchExport != null && m_BatchExport.CanDeleteDocuments());
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string ErrorDescription
        {
            get { return m_ErrorDescription; }
        }

        /// <summary>
        /// Constant -1; no document count is tracked here.
        /// </summary>
        public int DocumentCount
        {
            get { return -1; }
        }

        public virtual string ConnectionString
        {
            // Dynamic access to current connectionstring value to be implemented
            // by derived 
            get { return String.Empty; }
            set { }
        }

        public bool LoosePages
        {
            get { return m_LoosePages; }
            set { m_LoosePages = value; }
        }

        public virtual string ServerProtocol
        {
            get { return String.Empty; }
            set { }
        }

        protected bool ClearErrorDescription()
        {
            m_ErrorDescription = String.Empty;
            return true;
        }

        /// <summary>
        /// Looks the message up by resource name, stores it as the current error and logs it at
        /// severity 2.
        /// </summary>
        protected bool SetErrorDescription(string name)
        {
            ResourceManager resources = new ResourceManager(typeof(Resources));
            m_ErrorDescription = resources.GetString(name);
            Trace.WriteLine(m_ErrorDescription, "2.LOGSEV");
            return false; // return false so that you can use this in 'if' statements
        }

        /// <summary>
        /// Records the exception message as the error, then tries to revoke the current batch. A
        /// failing revoke is only logged, so the mapped code is still returned. A cancel request
        /// maps to E_EXPORT_STOP, a PartialExportException to E_EXPORT_PARTIALBATCH, and anything
        /// else to E_EXPORT_FAIL.
        /// </summary>
        protected int ExportFailed(Exception e)
        {
            m_ErrorDescription = e.Message;
            Trace.WriteLine("Error on export to OCC: " + e.Message, "2.LOGSEV");
            try
            {
                m_BatchExport.RevokeBatch();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to clean up: " + ex.Message, "2.LOGSEV");
            }
            // We must return the correct error value, so that scan
            // can handle 'cancel' and stop-export-behaviours.
            if (e is DrabeTix.Link.EC.CancelRequestException)
                return unchecked((int)E_EXPORT_STOP);
            if (e is PartialExportException)
                // Return special value to mimic behavior of DocObjAttr spool
                // export.
                return unchecked((int)E_EXPORT_PARTIALBATCH);
            return unchecked((int)E_EXPORT_FAIL);
        }

        /// <summary>
        /// Checks each global field type against the switch. Types whose case says continue are
        /// accepted. ScanDate, ImageOperation, Barcode2D, OCR and any type not listed reach the
        /// code below the switch. For loose pages the first such type fails the whole check;
        /// otherwise each one only logs a severity 4 warning and the check still returns true.
        /// Example: types {Barcode1D, OCR} with LoosePages false log one warning for OCR and return
        /// true.
        /// </summary>
        protected bool CheckGlobalFieldTypes(IIndexingValues indexingValues)
        {
            EIndexingValueType[] types = indexingValues.GetGlobalUsedValueTypes();
            foreach (EIndexingValueType type in types)
            {
                switch (type)
                {
                    case EIndexingValueType.IVT_CallBack:
                        continue;
                    case EIndexingValueType.IVT_RFID:
                        continue;
                    case EIndexingValueType.IVT_Statistics:
                        continue;
                    case EIndexingValueType.IVT_ScanTime:
                        continue;
                    case EIndexingValueType.IVT_ScanDate:
                        break;
                    case EIndexingValueType.IVT_ImageOperation:
                        break;
                    case EIndexingValueType.IVT_Barcode1D:
                        continue;
                    case EIndexingValueType.IVT_Barcode2D:
                        break;
                    case EIndexingValueType.IVT_OCR:
                        break;
                    case EIndexingValueType.IVT_RegionOCR:
                        continue;
                }
                    // Reached through a break in the switch or through a type that has no case.
                    if (LoosePages)
                    {
                        Trace.WriteLine(
                            String.Format("Scan configuration has global field with field type {0} that is not supported when exporting loose pages to Capture Center.", type.ToString()),
                            "2.LOGSEV");
                        return SetErrorDescription("ErrUnsupportedFieldType");
                    }
                    Trace.WriteLine(
                        String.Format("Scan configuration has global field with unsupported field type {0}. Field will only be exported on document level.", type.ToString()), 
                        "4.LOGSEV");
            }
            return true;
        }
        #region [overridable members]
        /// <summary>
        /// The base returns null; derived classes return the writer for their own transport.
        /// </summary>
        internal virtual BatchExport CreateBatchExport()
        {
            return null;
        }
        #endregion
    }
}
