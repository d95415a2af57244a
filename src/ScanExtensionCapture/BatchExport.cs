using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.DocumentModel;
using XImaging;
using System.Diagnostics;
using Nordaza.Scan.Extension.Capture.Properties;

namespace Nordaza.Scan.Extension.Capture
{
	/// <summary>
    /// Base class for all batch export types (serialisation of batches in the batch directory).
	/// This class is created for a single export action and contains the common batch handling code.
    /// It maintains also records about the batch export state which is accessed by derived classes.
	/// The derived classes
	///	 - create file-system or client-server specific batch state object(s) and
	///	 - have to call BeginBatch / EndBatch at the right point of time.
	/// </summary>
	internal class BatchExport
	{
		protected internal OccBatch m_OccBatch;
		protected List<IDocument> m_PendingDocuments = new List<IDocument>();
		protected int m_DocumentsToRemove;

		protected bool m_BatchCancelled;
		private EncodeFormat g_EncodeTiff;
		private EncodeFormat g_EncodeJpeg;
		protected bool m_LoosePages;
		public long m_exportedImageSize;
		public string BatchDirectory { get { return m_OccBatch.BatchDirectory; } }

		public BatchExport()
		{
			g_EncodeTiff = new EncodeTiff(EncodeTiff.Compression.Flexible);
			g_EncodeJpeg = new EncodeJpeg(2);
		}
		public virtual void BeginBatch(IDocument document, IIndexingValues indexingValues)
		{
			m_BatchCancelled = false;
			m_PendingDocuments.Clear();
			// Annotations must be written after the batch is begun and before the first document,
			// because they belong to the batch as a whole.
			m_OccBatch.BeginBatch(document.ScanBatch);
			// annotations are available at the first document only
			// at this point of time all annotations have been collected from the send pages
			// and can be written 
			m_OccBatch.WriteAnnotations();
			// The first call writes batch-level fields only (documentMode false); WriteDocument
			// then writes the document itself a second time in document mode.
			WriteDocumentData(document, indexingValues, false);
		}
		/// <summary>
		/// Writes the document to the batch directory.
		/// When the batch name or the dynamic server profile differs from the current batch,
		/// the current batch is exported before the next one is started.
		/// </summary>
		/// <param name="document">
		/// The document
		/// </param>
		public void WriteDocument(IDocument document, IIndexingValues indexingValues, bool loosePages)
		{
			m_LoosePages=loosePages;

            // The profile is resolved before any batch decision so a document whose placeholder
            // has no value throws before the current batch is touched.
            string dynamicServerProfile = GetDynamicServerProfile(ref indexingValues, document);
			if (m_OccBatch.BatchName == null)
			{
                // first document in batch
                SetDynamicServerProfile(dynamicServerProfile);
				BeginBatch(document, indexingValues);
			}
			else if((m_OccBatch.BatchName != document.ScanBatch) || DynamicProfileHasChanged(dynamicServerProfile))
			{
                // export and begin a new batch when (1) the batch name has changed (2) the dynamic profile has changed
				EndBatch();
				try
				{
                    SetDynamicServerProfile(dynamicServerProfile);
				    BeginBatch(document, indexingValues);
				}
				catch(Exception ex)
				{
					// The previous batch has already been exported here, so the failure is
					// reported as partial to let the caller keep the already-sent documents apart
					// from the rest.
					throw new PartialExportException(ex.Message, ex);
				}
			}

			try
			{
			    WriteDocumentData(document, indexingValues, true);
			}
			catch(Exception ex)
			{
				// additional information required to make partial exports recoverable
				if(m_PendingDocuments.Count == 0)
				{
					// write error in first document in batch
					// delete batch
					throw new PartialExportException(ex.Message, ex);
				}
				else
				{
					// set error in this batch export instance
					throw;
				}
			}
			// Only documents written without error become pending, and only pending documents are
			// later counted for removal.
			m_PendingDocuments.Add(document);
		}

		/// <summary>
		/// The caller must guarantee that this function is called before leaving the export command.
		/// </summary>
		public virtual void EndBatch()
		{
			// 	set the list of documents where the loose pages are part of
			//(must be done prior to end batch as in case of client server this must go to server with last chunk)
			if(m_LoosePages)
			    m_OccBatch.AddDocumentSources();
				
			m_OccBatch.Endbatch();
			// Documents are counted for removal only after Endbatch returns; if it throws, the
			// pending list stays and nothing is marked for deletion.
			EndBatchRemoveDocs();
		}

		/// <summary>
		/// At the end of the batch the pending documents are marked for removal.
		/// </summary>
		public virtual void EndBatchRemoveDocs()
		{
			m_DocumentsToRemove = m_PendingDocuments.Count;
			m_PendingDocuments.Clear();
		}

		public virtual void RevokeBatch()
		{
			m_OccBatch.RevokeBatch();
			m_PendingDocuments.Clear();
		}

		/// <summary>
		///	is used by the caller to test wether the export succeeded
		/// </summary>
		/// <returns>true, if the transfer process succeeded. Otherwise false.</returns>
		public bool CanDeleteDocuments()
		{
			// Reading the flag resets it, so a second call without a new EndBatch returns false.
			bool deleteDocuments=(m_DocumentsToRemove > 0);
			m_DocumentsToRemove = 0;
			return deleteDocuments;
		}

		/// <summary>
		/// One-bit images are stored as TIFF and everything else as JPEG; WriteImage uses the same
		/// rule, so extension and encoder always match.
		/// </summary>
		internal static string GetExtension(XImage image)
		{
			if(image.BitsPerSample == 1)
				return ".tif";
			return ".jpg";
		}

		private void WriteImage(XImage image, string fileName)
		{
			EncodeFormat format;
			if(image.BitsPerSample == 1)
				format = g_EncodeTiff;
			else
				format = g_EncodeJpeg;
			// The encoded size is added to a running total kept over the lifetime of this export
			// instance.
			m_exportedImageSize += image.Save(fileName, format);
		}

		private void WritePages(IDocument document)
		{
			foreach(IPage page in document.Pages)
			{
				IAttrImage attrImage = page.Image;
				if(attrImage.ColorDataAvailable)
				{
					// To write a PDF we will check for AttrImage having the ColorDataAvailable flag set to true. If so, we will retrieve the bytes that coorespond to the color pdf (if available).
					// The bytes will then be used to export the pdf. Otherwise they are written as a jpeg.

					// need to check whether the raw image we get from SC point to a PDF
					// the corresponding indication are the first bytes of the raw image (bytes correspond to the PDF file header %PDF).

					string always_returns_JPEG = "%PDF";
					// Raw bytes are written unchanged unless the block below strips a header; a
					// PDF is recognised only when the data is longer than the four-byte marker and
					// starts with it, ignoring case.
					var byteStream = attrImage.GetRawBytes(); // get rawbytes from the AttrImage

					byte[] result = byteStream;
					bool pdf = false;
					if (byteStream.Length > always_returns_JPEG.Length)
					{
						var headerbytes = System.Text.Encoding.ASCII.GetString(byteStream, 0, always_returns_JPEG.Length);
						if (string.Compare(always_returns_JPEG, headerbytes, StringComparison.OrdinalIgnoreCase) == 0)
						{
							pdf = true;
						}
					}
					string filename = string.Empty;
					if (pdf) // Write the PDF file
					{
						filename = m_OccBatch.AddPage(".pdf", attrImage.Marker);
					}
					else // Write the color jpeg, strip away wrong header
					{
						filename = m_OccBatch.AddPage(".jpg", attrImage.Marker);

						byte[] headerKey = { 100, 87, 65, 82 }; // ascii code to identify strange jpeg header
						// The stripped copy keeps the bytes from offset 28 up to the last four
						// bytes, so a stream of 1000 bytes yields 968 bytes of image data; streams
						// of 28 bytes or fewer are written unchanged.
						if (byteStream.Length > 28 && byteStream[0] == headerKey[0] && byteStream[1] == headerKey[1] && byteStream[2] == headerKey[2] && byteStream[3] == headerKey[3])
						{
							// We need to strip away the first 28 bytes since they are the wrong jpeg header

							// 4 first bytes are the header
							// 16 follow containing unknown data
							// 4 bytes specify the length of the data (in int)
							// 4 bytes are unknown
							// Total = 28 bytes that we have to strip
							int newCount = byteStream.Length - 28 - 4; // don't forget the last 4 bytes at the end
							result = new byte[newCount];
							System.Array.Copy(byteStream, 28, result, 0, newCount);

							var mark = new byte[4];
							// The length field sits at offset 20, after the 4-byte header and 16
							// unknown bytes; a mismatch with the computed count is only traced,
							// and the stripped data is still written.
							System.Array.Copy(byteStream, 20, mark, 0, 4);

							int intval = BitConverter.ToInt32(mark, 0);
							if (intval != newCount)
							{
								string msg = string.Format("Unexpected length of image data. raw-info={0}, stream-calculated={1}", intval, newCount);
								Trace.WriteLine(msg, "2.LOGSEV");
							}
							// The check only traces a warning; the file is written either way.
							if (result[0] != 0xff || result[1] != 0xd8 || result[2] != 0xff || result[3] != 0xe0)
							{
								string msg = "Unexpected non standard jpg header";
								Trace.WriteLine(msg, "3.LOGSEV");
							}
						}
					}
					File.WriteAllBytes(filename, result); // write the raw image data
				}
				else // If no color data is available, write the legacy image
				{
					XImage xImage = page.Image.Data;
					string extension = GetExtension(xImage);
					string fileName = m_OccBatch.AddPage(extension, attrImage.Marker);
					WriteImage(xImage, fileName);
				}
			}
		}
		internal static bool TestXmlConformance(string name)
		{
			// The first character must be a letter or underscore; later characters may also be a
			// digit, dot or hyphen. An empty name passes.
			string validChars = "_";	//Legal 1st character
			foreach (char ch in name)
			{
				if (char.IsLetter(ch) == false && validChars.IndexOf(ch) < 0)
					return false;
				validChars = ".-_0123456789";	//Legal other character
			}
			return true;
		}

		private void WriteIndexingFields(IDocument document, IIndexingValues indexingValues, bool documentMode, bool globalFieldsOnly)
		{
			if ( indexingValues == null )
			    return;
			
			foreach ( string ID in indexingValues.FieldIDs )
			{
				if (globalFieldsOnly)
				{
					object dummyValue;
					EIndexingValueType type;
					int fieldindex;
					indexingValues.GetRealValue(ID, out dummyValue, out type, out fieldindex);
					// Fields with a nonzero index are left for the document-level data pool when
					// only batch-wide fields are wanted.
					if (fieldindex != 0)
						continue;	//Write all but not multi-index fields in separate data pool (see doc level below)
				}

				// replace ":"
				string name = ID.Replace(":", "_");
				// Colons are replaced first because the name becomes an XML element name; any
				// other illegal character aborts the whole export.
				if (TestXmlConformance(name) == false)
					throw new Exception("Indexing field name has no XML conformance: " + name);

				int count = indexingValues.GetCount(ID);
				for (int i = 0; i < count; i++)
				{
					string fieldName = name;
					// Multi-value fields get the value index appended, e.g. three values of
					// "Amount" become Amount0, Amount1, Amount2; a single value keeps the plain
					// name.
					if (count > 1)
						fieldName = String.Format("{0}{1}", name, i);
					string value = null;
					EIndexingValueType type = EIndexingValueType.EIVTString;
					indexingValues.GetValueFromDocument(ID, i, document, out value, out type);
				
					if ( type == EIndexingValueType.EIVTDateTime && value.Length > 0 )
					{
						// final format is 'YYYY-mm-dd HH:MM:ss'
						string[] tmp = value.Split(' ');

						// The value is expected as six space-separated numbers: year, month, day,
						// hour, minute, second.
						if (tmp.Length != 6)
						{
							Trace.WriteLine(string.Format("Internal error: Invalid number of elements in date time string '{0}' of field {1}", value, name), "2.LOGSEV");
							throw new Exception(string.Format("Internal error: Invalid number of elements in date time string '{0}'.", value));
						}
						DateTime tmpDateTime = new DateTime(int.Parse(tmp[0]),int.Parse(tmp[1]),int.Parse(tmp[2]),
							int.Parse(tmp[3]),int.Parse(tmp[4]),int.Parse(tmp[5]));

						// convert to UTC an write as "YYYY-mm-dd HH:MM:ssZ"
						// so Capture Center can convert it to client time zone
						value = tmpDateTime.ToUniversalTime().ToString("u");
					}
					if (documentMode)
                        m_OccBatch.WriteField(fieldName, value);		// This is for one data pool per document
					else
					{
						// Batch-level fields with empty values are skipped, while document mode
						// writes every field even when empty.
						if (string.IsNullOrEmpty(value) == false)
						{
							switch (type)
							{
								case EIndexingValueType.EIVTString:
								case EIndexingValueType.Long:	// Ignore type long = is that true?
									m_OccBatch.WriteField(fieldName, value, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
									break;
								case EIndexingValueType.EIVTBool:
									m_OccBatch.WriteField(fieldName, value, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.boolType), null);
									break;
								case EIndexingValueType.EIVTInt:
									m_OccBatch.WriteField(fieldName, value, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.int64Type), null);
									break;
								case EIndexingValueType.EIVTDecimal:
									m_OccBatch.WriteField(fieldName, value, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.decimalType), null);
									break;
								case EIndexingValueType.EIVTDateTime:
									m_OccBatch.WriteField(fieldName, value, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.dateTimeUtcType), Enum.GetName(typeof(DatapoolKinds), DatapoolKinds.Utc));
									break;
								default:
									System.Text.StringBuilder strb = new System.Text.StringBuilder();
									strb.AppendFormat("For this export field {0} has unsupported field type {1}.", name, type.ToString());
									// With loose pages there is no document level to fall back on,
									// so an unsupported type aborts the export.
									if (m_LoosePages)
									{
										Trace.WriteLine(strb.ToString(), "2.LOGSEV");
										throw new Exception(Resources.ErrUnsupportedFieldType);
									}
									strb.Append(" Field will only be exported on document level.");
									Trace.WriteLine(strb.ToString(), "4.LOGSEV");
									break;
							}
						}
					}
				}
			}
		}

        public enum DatapoolTypes { stringType, int64Type, dateTimeUtcType, boolType, decimalType };
        private enum DatapoolKinds { Utc };

        /// <summary>
        /// Returns the profile place holder extracted  from the scanning profile
        /// </summary>
        /// <param name="indexingValues">the indexingValues returns the indexingValues from specified profile minus the profile place holder </param>
        /// <param name="document"></param>
        /// <returns></returns>
        private string GetDynamicServerProfile(ref IIndexingValues indexingValues, IDocument document)
        {
            // Dynamic profiles exist only for client-server export; file-system export always gets
            // null.
            BatchExportClientServer batchExport = this as BatchExportClientServer;
            if (batchExport == null)
                return null;

            if (!DynamicServerProfile.IsPlaceholder(batchExport.ServerProfile))
                return null;

            string profileName = null;
            // Batch and folder placeholders are read from the document itself; any other
            // placeholder must name an indexing field.
            if (DynamicServerProfile.IsDocumentAttribute(batchExport.ServerProfile))
            {
                profileName = DynamicServerProfile.GetDocumentAttribute(batchExport.ServerProfile, document);
            }
            else
            {
                string attribute = DynamicServerProfile.UnmaskAttribute(batchExport.ServerProfile);
                EIndexingValueType type;
                if (!IsValidFieldPlaceholder(ref indexingValues, attribute))
                {
                    string msg = string.Format("Unknown placeholder {0} used for Capture Center export.", batchExport.ServerProfile);
                    Trace.WriteLine(msg, "2.LOGSEV");
                    throw new Exception(string.Format(Resources.UnknownPlaceholder, batchExport.ServerProfile));
                }
                indexingValues.GetValueFromDocument(attribute, 0, document, out profileName, out type);
            }
            
            // A missing or empty profile value aborts the document, because the batch could not be
            // routed to a server profile.
            if (string.IsNullOrEmpty(profileName))
            {
                string msg = string.Format("Capture Center export (dynamic profile): Value is not set for placeholder {0} of document {1}.", batchExport.ServerProfile, document.DocumentIndex);
                Trace.WriteLine(msg, "2.LOGSEV");
                throw new Exception(string.Format(Resources.PlaceholderNotSet, batchExport.ServerProfile, document.DocumentIndex));
            }

            return profileName;
        }

        /// <summary>
        /// Sets the dynamic server profile of the batch.
        /// Throws if the profile is unknown to Capture Center.
        /// </summary>
        /// <param name="dynamicServerProfile"></param>
        private void SetDynamicServerProfile(string dynamicServerProfile)
        {
            BatchExportClientServer batchExport = this as BatchExportClientServer;
            if (batchExport != null)
            {
                batchExport.DynamicServerProfile = dynamicServerProfile;

                // A null profile means the static profile is used and nothing is checked against
                // the server.
                if (dynamicServerProfile != null)
                {
                    if (!batchExport.VerifyProfileName(dynamicServerProfile))
                    {
                        Trace.WriteLine(string.Format("Dynamic profile '{0}' is unknown on Capture Center server.", dynamicServerProfile), "2.LOGSEV");
                        throw new Exception(string.Format(Resources.DynamicProfileUnknown, dynamicServerProfile));
                    }
                }
            }
        }

        private bool DynamicProfileHasChanged(string dynamicServerProfile)
        {
            BatchExportClientServer batchExport = this as BatchExportClientServer;
            if (batchExport == null)
                return false;

            // no dynamic server profile
            if (!DynamicServerProfile.IsPlaceholder(batchExport.ServerProfile))
                return false;

            // profile is unchanged
            if (batchExport.DynamicServerProfile == dynamicServerProfile)
                return false;

            return true;
        }

        private void WriteDocumentData(IDocument document, IIndexingValues indexingValues, bool documentMode)
        {
            
            // collect indexing values and scanner info during page iteration
            DocumentAttributes docAttrs = new DocumentAttributes();
            docAttrs.SetDocumentIndex(document.DocumentIndex);
            int index = 0;
            foreach (IPage page in document.Pages)
            {
                docAttrs.AddPageAttributes(page, index);
                index++;
            }
            // create a xml writer helper
            XmlWriteHelper writeHelper = new XmlWriteHelper(m_OccBatch);

            if (documentMode)
            {
                if (m_LoosePages)
                {
                    WritePages(document);
                }
                else
                {
                    // A group name that is not a valid XML name is replaced with an empty document
                    // name.
                    if (TestXmlConformance(document.Group))
                        m_OccBatch.BeginDocument(document.Group);
                    else
                        m_OccBatch.BeginDocument(string.Empty);
                    WritePages(document);

                    writeHelper.WriteField(document, docAttrs.DocumentIndex);
                    writeHelper.WriteField("_SCAN_BATCH", document.ScanBatch);
                    writeHelper.WriteField("_SCAN_FOLDER", document.ScanFolder);
                    writeHelper.WriteField("_SCAN_GROUP", document.Group);
                    writeHelper.WriteField("_SCAN_HOST", docAttrs.HostName);
                    writeHelper.WriteField("_SCAN_USER", docAttrs.UserName);
                    writeHelper.WriteField("_SCAN_TIME", docAttrs.ScanTime);

                    writeHelper.WriteEndorsers(document, docAttrs.Endorsers);
                    writeHelper.WriteBarcodes(document, docAttrs.Barcodes);
                    writeHelper.WriteBarcodes(document, docAttrs.Barcodes2D);
                    writeHelper.WritePatchcodes(document, docAttrs.Patchcodes);

                    WriteIndexingFields(document, indexingValues, documentMode, false);

                    m_OccBatch.AddDocumentSources();
                    m_OccBatch.EndDocument();
                }
            }
            else
            {
                // fields for batch analysis in capture center

                string profileName = global::Scan.Configuration.OCCRegistrySettings.CurrentProfile;
                if (string.IsNullOrEmpty(profileName))
                    profileName = "<none>";

                string batchName = "<none>";
                if (!string.IsNullOrEmpty(document.ScanBatch))
                    batchName = document.ScanBatch;

                string batchDetails = string.Format("{0}, {1}", profileName, batchName);

                writeHelper.WriteField("cc_BatchDetails", batchDetails, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
                writeHelper.WriteField("cc_ImportChannel", docAttrs.HostName, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
                writeHelper.WriteField("cc_BatchCreationDate", docAttrs.ScanTime, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.dateTimeUtcType), Enum.GetName(typeof(DatapoolKinds), DatapoolKinds.Utc));

                // also write fields for accumulating by splitting plugins
                writeHelper.WriteField("_SCAN_BATCH", document.ScanBatch, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
                writeHelper.WriteField("_SCAN_HOST", docAttrs.HostName, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
                writeHelper.WriteField("_SCAN_USER", docAttrs.UserName, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.stringType), null);
                writeHelper.WriteField("_SCAN_TIME", docAttrs.ScanTime, Enum.GetName(typeof(DatapoolTypes), DatapoolTypes.dateTimeUtcType), Enum.GetName(typeof(DatapoolKinds), DatapoolKinds.Utc));

                if (m_LoosePages)
                {
                    WriteIndexingFields(document, indexingValues, documentMode, false);
                }
                else
                {
                    // Without loose pages, multi-index fields go only into the per-document pools,
                    // so the batch level gets global fields only.
                    WriteIndexingFields(document, indexingValues, documentMode, true);
                }
            }
        }

        private bool IsValidFieldPlaceholder(ref IIndexingValues indexingValues, string attributeName)
        {            
            if( indexingValues != null)
            {
                foreach( string str in indexingValues.FieldIDs )
                {
                    if( str == attributeName)
                        return true;
                }
            }
            return false;
        }
    }

	/// <summary>
	/// File system export
	/// </summary>
	internal class BatchExportFileSystem : BatchExport
	{
		public BatchExportFileSystem(OccPath occPath)
		{
			m_OccBatch = new OccBatch(occPath);
		}
	}

	/// <summary>
	/// Client server export
	/// </summary>
	internal class BatchExportClientServer : BatchExport
	{
		private readonly string m_ServerName;
		private readonly string m_ServerPort;
		private readonly string m_ServerProfile;
		private string m_DynamicServerProfile;
		private string[] m_ProfileNames;
		private TransferProgress transferProgress;

		private readonly DrabeTix.Link.EC.IImportLink m_ImportLink;

		public BatchExportClientServer(OccPath occPath, string serverName, string serverPort, string serverProfile, DrabeTix.Link.EC.IImportLink importLink)
		{
			m_OccBatch = new OccBatch(occPath);
			m_ServerName = serverName;
			m_ServerPort = serverPort;
			m_ServerProfile = serverProfile;
			m_DynamicServerProfile = null;
			m_ImportLink = importLink;

			if (m_ImportLink == null)
			{
				throw new Exception("Link to Capture Center server import is not valid.");
			}
		}
        
		public string ServerProfile
		{
			get
			{
				return m_ServerProfile;
			}
		}

		public string DynamicServerProfile
		{
			get
			{
				return m_DynamicServerProfile;
			}
			set
			{
				m_DynamicServerProfile = value;
			}
		}

		public bool VerifyProfileName(string name)
		{
			if (m_ProfileNames == null)
			{
				GetProfileNames();
			}

			// A null list means the server could not be asked; every name is then rejected.
			if (m_ProfileNames == null)
			{
				return false;
			}

			foreach (string s in m_ProfileNames)
			{
				if (s == name)
				{
					return true;
				}
			}
			return false;
		}

		public override void EndBatch()
		{
			try
			{
				// A cancel from an earlier upload is rethrown so this batch is not sent again.
				if (m_BatchCancelled)
				{
					throw new DrabeTix.Link.EC.CancelRequestException("Batch was cancelled");
				}

				// 	set the list of documents where the loose pages are part of
				//(must be done prior to end batch as this must go to server with last chunk)
			    if(m_LoosePages)
					m_OccBatch.AddDocumentSources();
				
				m_OccBatch.Endbatch(false);
				UploadDataPool();
				EndBatchRemoveDocs();
			}
			catch (Exception ex)
			{
				if (!(ex is DrabeTix.Link.EC.CancelRequestException))
				{
					Trace.WriteLine("Transfer to Capture Center server failed: " + ex.Message, "2.LOGSEV");
				}
				throw;
			}
			finally
			{
				// clean local datapool for sent batch
				m_OccBatch.RemoveAllTraces();
				// also revokes the batch
				m_OccBatch.RevokeBatch();
			}
		}

		private void GetProfileNames()
		{
			try
			{
				if (m_ImportLink != null)
				{
					m_ProfileNames = m_ImportLink.GetProfileNames();
				}
			}
			catch (Exception ex)
			{
				// This should never happen

				Trace.WriteLine("Cannot retrieve profile names from Capture Center server: " + ex.Message, "2.LOGSEV");
				Trace.WriteLine("Error details: " + ex.ToString(), "2.LOGSEV");
				Trace.WriteLine("Error stack trace: " + ex.StackTrace, "2.LOGSEV");
			}
		}

		private void UploadDataPool()
		{
			try
			{
				// Upload the batch
				if (m_OccBatch == null)
				{
					Trace.WriteLine("Datapool is not initialized", "2.LOGSEV");
					throw new Exception("Internal error: datapool is not initialized");
				}
				if (m_OccBatch.BatchDirectory == null)
				{
					Trace.WriteLine("No datapool exists for export", "6.LOGSEV");
					return;
				}
				Trace.WriteLine("Upload datapool " + m_OccBatch.BatchDirectory, "6.LOGSEV");

				// check for existence of datapool
				if (!Directory.Exists(m_OccBatch.BatchDirectory))
				{
					Trace.WriteLine("Datapool does not exist: " + m_OccBatch.BatchDirectory, "2.LOGSEV");
					throw new Exception("Datapool does not exist");
				}
				// Compute the total number of bytes
				long totalBytes = 0;
				string[] files = Directory.GetFiles(m_OccBatch.BatchDirectory, "*.*");
				foreach (string filename in files)
				{
					FileInfo fileInfo = new FileInfo(filename);
					totalBytes += fileInfo.Length;
				}

				// Send the data pool to the server
				string[] fileNames = Directory.GetFiles(m_OccBatch.BatchDirectory, "*.data");
				foreach (string fileName in fileNames)
				{
					// Each data file gets a fresh dialog, but all of them show the size of the
					// whole batch directory.
					transferProgress = new TransferProgress(totalBytes);
					AutoResetEvent actionCompleted = transferProgress.On();

					DrabeTix.Data.Xml.DataPool dataPool = new DrabeTix.Data.Xml.DataPool();
					dataPool.Load(fileName);

					// The transfer starts even if the dialog did not appear within ten seconds.
					if (actionCompleted != null && !actionCompleted.WaitOne(10000, false))
					{
						Trace.WriteLine("Error showing transfer dialog screen. ", "6.LOGSEV");
					}

					TransferProgressDialog dialog = transferProgress.GetDialog();
					transferProgress.SetControlBatchName(dialog, m_OccBatch.BatchName);

					string serverProfile = m_ServerProfile;
					if (!string.IsNullOrEmpty(DynamicServerProfile))
						serverProfile = DynamicServerProfile;

					// divide batch size by kilo byte size and round
					long batchSize = (long)(((double)totalBytes) / 1024 + 0.5);
					Trace.WriteLine(string.Format("Start transfer to Capture Center server. Batch size = {0}kB", batchSize.ToString()), "6.LOGSEV");
					
					// capture start time
					DateTime startTime = DateTime.Now;
					DrabeTix.Link.EC.IJobInfo jobInfo = m_ImportLink.StartNewJob(dataPool, serverProfile, ReportProgress);
					if (jobInfo != null)
					{
						DateTime endTime = DateTime.Now;
						Trace.WriteLine("Id of transferred batch on Capture Center server: " + jobInfo.JobLink.ToString(), "6.LOGSEV");
						TimeSpan span = endTime - startTime;
						// A zero duration is skipped to avoid dividing by zero.
						if (span.TotalSeconds > 0)
						{
							long transferSpeed = (long)(((double)totalBytes) / span.TotalSeconds / 1024);
							Trace.WriteLine(string.Format("Transfer speed = {0} kB/s", transferSpeed), "6.LOGSEV");
						}
					}
				}
			}
			catch (DrabeTix.Link.EC.CancelRequestException ex)
			{
				Trace.WriteLine("Transfer to Capture Center server aborted: " + ex.Message, "6.LOGSEV");
				// The flag makes the following EndBatch call rethrow a cancel instead of uploading
				// again.
				m_BatchCancelled = true;
				throw;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in archiving to Capture Center server: " + ex.Message, "2.LOGSEV");
				Trace.WriteLine("Error details: " + ex.ToString(), "2.LOGSEV");
				Trace.WriteLine("Error stack trace: " + ex.StackTrace, "2.LOGSEV");
				throw;
			}
			finally
			{
				CloseTransferDialog();
			}
		}

	    internal void ReportProgress(DrabeTix.Link.EC.IDataPoolTransferProgress progress)
	    {
	        try
	        {
	            // Required by dialog to display progress: Give GUI time, and check if user requested cancellation

	            Application.DoEvents();

	            TransferProgressDialog dialog = transferProgress.GetDialog();
	            if (dialog == null)
	            {
	                Trace.WriteLine("Capture Center progress dialog does not exist.", "2.LOGSEV");
	                return;
	            }
	            if (dialog.CancelTransfer)
	            {
	                // tell Capture Center to cancel
	                progress.RequestCancel = true;
	                // close transfer dialog
	                CloseTransferDialog();
	                return;
	            }
	            if (progress != null)
	            {
	                // The dialog closes once all resources and all bytes are reported as
	                // transferred.
	                if (progress.CurrentResourceBytes >= progress.TotalResourceBytes
	                    && progress.CurrentResources >= progress.TotalResources)
	                {
	                    // close transfer dialog
	                    CloseTransferDialog();
	                }
	                else
	                {
	                    transferProgress.SetControlProgressData(dialog, progress);
	                }
	            }
	        }
	        catch (Exception ex)
	        {
	            /* This should never happen */

	            /* Try to abort transfer process*/
	            progress.RequestCancel = true;
	            Trace.WriteLine("Abort Capture Center transfer due to error setting transfer progress: " + ex.Message, "2.LOGSEV");
	        }
	    }

	    private void CloseTransferDialog()
	    {
	        try
	        {
	            if (transferProgress != null)
	            {
	                transferProgress.Off();
	                transferProgress.Dispose();
	                transferProgress = null;
	            }
	        }
	        catch (Exception ex)
	        {
	            /* This should never happen */
	            Trace.WriteLine(
	                "Error closing transfer progress dialog: " + ex.Message, "2.LOGSEV");
	        }
	    }
	}
}
