/*
 * Exports the page images of a data pool to files, using one of six storage layouts chosen in the
 * image settings. Transform runs the base step and then hands off to one storage method. Four of
 * these methods read a per-document export state from fileWriterHistory by document index. They
 * write only documents marked ToBeProcessed, and they mark documents in any other state completed
 * without writing. The input image variant for each page is named by the wiring settings, with the
 * default variant as fallback. After writing, source or variant URLs are redirected to the new
 * files.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml.ETextExtensions;
using RecoStar;
using RecoStar.Parameter.Imaging;
using System.IO;
using DrabeTix.Splitter;
using System.Linq;
using DrabeTix.ApplicationEnvironment;
using WorkflowExtensions = DrabeTix.Data.Xml.WorkflowExtensions;

namespace DrabeTix.Modules.FileWriter
{
	public class TransformerFileTypeImage : TransformerFileType
	{
		/// <summary>
		/// Supplies the enabled flag, the storage mode and the file specification that every
		/// storage method turns into output filenames.
		/// </summary>
		protected SettingsFileTypeImage imagesSettings;
		protected SettingsFileTypeData dataSettings;
		/// <summary>
		/// Only its InputImage name is read here, to pick which image variant of a page is
		/// exported.
		/// </summary>
		protected SettingsFileTypeWiring wiringSettings;

		/// <summary>
		/// Keeps the three settings objects; trace and transformerCommon go to the base
		/// transformer.
		/// </summary>
		public TransformerFileTypeImage(ITrace trace, TransformerCommon transformerCommon,
			SettingsFileTypeImage settingsImages, SettingsFileTypeData settingsData, SettingsFileTypeWiring settingsWiring)
			: base(trace, transformerCommon)
		{
			imagesSettings = settingsImages;
			dataSettings = settingsData;
			wiringSettings = settingsWiring;
		}

		/// <summary>
		/// Same as the other constructor, but also passes an IFileHandler to the base. The file
		/// existence checks, copies and deletes below go through it.
		/// </summary>
		public TransformerFileTypeImage(ITrace trace, TransformerCommon transformerCommon, SettingsFileTypeImage settingsImages,
			SettingsFileTypeData settingsData, SettingsFileTypeWiring settingsWiring, IFileHandler fileHandler)
			: base(trace, transformerCommon, fileHandler)
		{
			imagesSettings = settingsImages;
			dataSettings = settingsData;
			wiringSettings = settingsWiring;
		}

		/// <summary>
		/// Mirrors imagesSettings.Enabled, which Transform also checks first.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return imagesSettings.Enabled;
			}
		}

		/// <summary>
		/// Returns true without writing anything when images are disabled or the pool is empty, and
		/// returns false if the base step fails or the storage mode is not one of the six handled.
		/// The storage methods take no arguments and work on the inherited pool and
		/// fileWriterHistory members, so they are reached only after base.Transform succeeds.
		/// </summary>
		public override bool Transform(DataPool pool)
		{
			if (!imagesSettings.Enabled)
			{
				return true;
			}

			trace.WriteFiner("Write images");

            if (IsEmptyPool(pool))
            {
                return true;
            }

			if (!base.Transform(pool))
			{
				return false;
			}

			switch (imagesSettings.StorageMode)
			{
				case ImageFileStorageMode.Embedded:
					return StoreEmbedded();

				case ImageFileStorageMode.SingleTiff:
					return StoreSingleTiff();

				case ImageFileStorageMode.MultiTiffDocument:
					return StoreMultiTiffDocument();

				case ImageFileStorageMode.MultiTiff:
					return StoreMultiTiffBatch();

				case ImageFileStorageMode.InputFiles:
					return StoreInputFilesPerDocument();

				case ImageFileStorageMode.ZipInputFiles:
					return StoreZippedInputFilesPerDocument();

				default:
					return false;
			}
		}

		/// <summary>
		/// Writes no files. The whole batch is marked started, its images are embedded into the
		/// pool with e-text removed, and the batch is then marked completed.
		/// </summary>
		private bool StoreEmbedded()
		{
			fileWriterHistory.SetExportStateStartedForBatch(this.GetType());
			pool.MakeAllEmbeddedAndRemoveEText();
			fileWriterHistory.SetExportStateCompletedForBatch(this.GetType());
			return true;
		}

		/// <summary>
		/// Writes one file per page. pageNo is the source's position in a Guid list built once for
		/// the whole pool, so numbering is not restarted per document; a source missing from the
		/// list gets -1 from IndexOf.
		/// </summary>
		private bool StoreSingleTiff()
		{
			Document basDoc = pool.RootNode;
			int docCount = 0;
			List<Guid> imageSourceGuidList = CreateImageSourceGuidList(pool);
			foreach (Document doc in pool.RootNode.Documents)
			{
				WorkflowExtensions.ExportStateParams exportStatePara = fileWriterHistory.GetExportStateParams(docCount);
				if (exportStatePara.state == WorkflowExtensions.ExportState.ToBeProcessed)
				{
					basDoc = doc;
					int noOfImages = 0;
                    bool copyingStarted = false;

					foreach (Source src in doc.Sources)
					{
						if (src is ImageSource)
						{
							int pageNo = imageSourceGuidList.IndexOf(src.Guid);
							PageInstance page = src.Instance as PageInstance;
							if (page != null)
							{
								bool rc = true;
								// An empty or null InputImage setting falls back to the default
								// variant name.
								string variantName = !string.IsNullOrEmpty(wiringSettings.InputImage) ? wiringSettings.InputImage : ImageVariantInstance.DefaultVariantName;

								ImageVariantInstance imageVariantInstance = page.SelectInstance(variantName) as ImageVariantInstance;

								// A page without the requested variant throws, which aborts the
								// export of all remaining documents.
								if (imageVariantInstance == null)
								{
									throw new Exception(string.Format("Error in FileWriterTransformer:imagesTransformer, input image variant '{0}' not found.", variantName));
								}

								string ext = Path.GetExtension(imageVariantInstance.Url).ToLower();
								//JPEG
								if (imageVariantInstance.SourceType == "jpg")
								{
									if (ext != ".jpg" || ext != ".jpeg")
									{
                                        // JPEG variants are re-encoded by StoreSingleJpg. The
                                        // continue then skips the TIFF branch, so these pages do
                                        // not count in noOfImages.
                                        copyingStarted = true;
										rc = StoreSingleJpg(pool.RootNode, basDoc, src, imageVariantInstance, pageNo);

										if (!rc)
										{
											return false;
										}
										continue;
									}
								}


								//TIFF
								if (src.SourceType == "tif" || ext == ".tif")
								{
									// The finally records the document as started whenever
									// StoreFile reported that copying began, even if it then
									// threw. This way a partly written document is visible in the
									// history.
									try
									{
										++noOfImages;
										rc = StoreSingleTiffFile(pool.RootNode, basDoc, src, imageVariantInstance, pageNo, out copyingStarted);
									}
									finally
									{
										if (copyingStarted)
										{
											fileWriterHistory.SetExportStateStarted(docCount, this.GetType());
										}
									}

									if (!rc)
									{
										return false;
									}
								}
							}
						}
					}

                    // copyingStarted holds the value from the most recently stored page. A
                    // document with no counted TIFF pages is also marked completed, since there
                    // was nothing to copy.
                    if (copyingStarted || noOfImages == 0)
                    {
                        fileWriterHistory.SetExportStateCompleted(docCount, this.GetType());
                    }
				}
				else
				{
                    // Documents not in the ToBeProcessed state are marked completed without being
                    // written again.
                    fileWriterHistory.SetExportStateCompleted(docCount, this.GetType()); 
				}

				++docCount;
			}
			return true;
		}

		/// <summary>
		/// Schreibt eine einzelne TIFF-Datei
		/// </summary>
		private bool StoreSingleTiffFile(Document rootDoc, Document baseDoc, Source src, ImageVariantInstance imageVariant, int pageNumber, out bool copyingStarted)
		{
            // Builds the target name from the file specification, the root and current document,
            // the source and the page number, then adds the default extension. The variant's Url
            // is redirected to the new file only after StoreFile succeeds.
            copyingStarted = false;

			ImageSource imageSrc = src as ImageSource;

			if (imageSrc == null)
			{
				throw new Exception("Source is not an image source.");
			}

			string fileSpec = imagesSettings.FileSpecification;

			if (fileSpec == string.Empty)
			{
				throw new Exception("No image file specification given.");
			}

			// FileSpecToFileName is given the source and the page number here, unlike the
			// per-document overload used by the multi-TIFF and zip modes.
			string filename = FileSpecToFileName(fileSpec, rootDoc, baseDoc, src, pageNumber);
			filename = imagesSettings.AddDefaultExtension(filename, fileSpec);

            bool rc = StoreFile(imageVariant, filename, out copyingStarted, ignoreETextImages: true);

			if (!rc)
			{
				return false;
			}

			imageVariant.Url = filename;

			return true;
		}

		/// <summary>
		/// Schreibt eine einzelne JPEG-Datei
		/// </summary>
		private bool StoreSingleJpg(Document rootDoc, Document baseDoc, Source src, ImageVariantInstance imageVariant, int pageNumber)
		{
			// Reads the image from the ImageSource's own Url rather than from the selected
			// variant's Url, and writes it through ImageFileWriter to the generated name. On
			// success the ImageSource Url is redirected to the new file.
			ImageSource imageSrc = (ImageSource)src;

			if (imageSrc == null)
			{
				throw new Exception("Source is not an image source.");
			}

			string from = imageSrc.Url;
			if (from == null || from == "")
			{
				throw new Exception("Image source has not got a filename ");
			}

			string fileSpec = imagesSettings.FileSpecification;
			if (fileSpec == "")
			{
				throw new Exception("No image file specification given.");
			}

			string filename = FileSpecToFileName(fileSpec, rootDoc, baseDoc, src, pageNumber);
			filename = imagesSettings.AddDefaultExtension(filename, fileSpec);

			// MakeDirectory failing makes the method return false, which StoreSingleTiff passes up
			// as a failed Transform.
			if (!MakeDirectory(filename))
			{
				return false;
			}

			ImageFileWriter writer = new ImageFileWriter();

			try
			{
				CheckOverwrite(filename);
				writer.Open(filename);
			}
			catch (Exception ex)
			{
				throw new Exception("Cannot open file '" + filename + "' for writing: " + ex.Message);
			}

			// Any failure of the existence check, including a missing file, surfaces as an invalid
			// file specification error.
			try
			{
				if (File.Exists(from) == false)
				{
					throw new Exception("Image file '" + from + "' does not exist.");
				}
			}
			catch (Exception)
			{
				throw new Exception("Invalid file specificaton: " + from);
			}

			// The reader is disposed when the using block ends, and the image is disposed in the
			// finally whether or not the write succeeds.
			using (ImageFileReader reader = new ImageFileReader())
			{
				try
				{
					reader.Open(from);
				}
				catch (Exception ex)
				{
					throw new Exception("Cannot open image file '" + from + "': " + ex.Message);
				}

				PImageWorkItem image = null;

				try
				{
					image = reader.Read();
				}
				catch (Exception ex)
				{
					if (image != null)
					{
						image.Dispose();
					}
					image = null;
					throw new Exception("Cannot read images from file '" + from + "': " + ex.Message);
				}

				try
				{
					writer.Write(image);
				}
				catch (Exception ex)
				{
					throw new Exception("Cannot write image to file '" + filename + "': " + ex.Message);
				}
				finally
				{
					image.Dispose();
					image = null;
				}
			}

			// The writer is closed only after the reader has been released.
			writer.Close();

			// modify source
			imageSrc.Url = filename;

			return true;
		}

		/// <summary>
		/// Writes one multi-page TIFF per document, reusing one writer that is opened and closed
		/// for each document. pageNumber is reset for every document, so Page attributes start at 0
		/// per file; for example, three TIFF pages become pages 0, 1 and 2.
		/// </summary>
		private bool StoreMultiTiffDocument()
		{
			int docCount = 0;
			int pageNumber = 0;
			string filename = "";

			string fileSpec = imagesSettings.FileSpecification;

			if (fileSpec == "")
			{
				throw new Exception("No image file specification given.");
			}

			using (RecoMessageHandler messageHandler = new RecoMessageHandler(trace))
			{
				using (ImageFileWriter writer = new ImageFileWriter())
				{
					foreach (Document doc in pool.RootNode.Documents)
					{
						WorkflowExtensions.ExportStateParams exportStatePara = fileWriterHistory.GetExportStateParams(docCount);
						if (exportStatePara.state == WorkflowExtensions.ExportState.ToBeProcessed)
						{
							// Documents without sources produce no file but are still marked
							// completed.
							if (doc.Sources.Count > 0)
							{
								filename = FileSpecToFileName(fileSpec, pool.RootNode, doc, docCount);
								filename = imagesSettings.AddDefaultExtension(filename, fileSpec);

								if (!MakeDirectory(filename))
								{
									return false;
								}

								try
								{
									CheckOverwrite(filename);
									writer.Open(filename);
								}
								catch (Exception ex)
								{
									throw new Exception("Cannot open file '" + filename + "' for writing: " + ex.Message);
								}

                                try
								{
									pageNumber = 0;
									AddDocToMultiTiff(doc, writer, filename, ref pageNumber);
								}
								catch
								{
									writer.Close();
									if (fileHandler.FileExists(filename))
									{
										fileHandler.FileDelete(filename);
									}
									throw;
								}


								writer.Close();
							}
							fileWriterHistory.SetExportStateCompleted(docCount, this.GetType());
						}
						else
						{
							fileWriterHistory.SetExportStateCompleted(docCount, this.GetType());
						}


						docCount++;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes every document's pages into a single TIFF. Its name comes from the first
		/// document, or from the root when there are no documents, with index 0. pageNumber carries
		/// across documents, so documents with 2 and 3 pages give Page values 0 to 4.
		/// </summary>
		private bool StoreMultiTiffBatch()
		{
			int pageNumber = 0;
			string filename = "";

			string fileSpec = imagesSettings.FileSpecification;

			if (fileSpec == "")
			{
				throw new Exception("No image file specification given.");
			}

			try
			{
				using (ImageFileWriter writer = new ImageFileWriter())
				{
					Document doc = pool.RootNode;
					if (pool.RootNode.Documents.Count > 0)
					{
						doc = pool.RootNode.Documents[0];
					}
					filename = FileSpecToFileName(fileSpec, pool.RootNode, doc, 0);
					filename = imagesSettings.AddDefaultExtension(filename, fileSpec);

					if (!MakeDirectory(filename))
					{
						return false;
					}

					try
					{
						CheckOverwrite(filename);
						writer.Open(filename);
					}
					catch (Exception ex)
					{
						throw new Exception("Cannot open file '" + filename + "' for writing: " + ex.Message);
					}

					foreach (Document doc1 in pool.RootNode.Documents)
                    {
						if (doc1.Sources.Count > 0)
						{                            
							AddDocToMultiTiff(doc1, writer, filename, ref pageNumber);
						}
					}

					writer.Close();
				}
			}
			catch
			{
				if (fileHandler.FileExists(filename))
				{
					fileHandler.FileDelete(filename);
				}
				throw;
			}
			fileWriterHistory.SetExportStateCompletedForBatch(this.GetType());

			return true;
		}

		/// <summary>
		/// Maps each document index to the page numbers of its input files. The input files are
		/// ordered by Guid within each document, and numbering continues across documents: two
		/// input files in document 0 and one in document 1 give {0: {g1:0, g2:1}, 1: {g3:2}}.
		/// </summary>
		private Dictionary<int, Dictionary<Guid, int>> CreateDocInputSourceInstancesGuidListDict(DataPool pool)
		{
			Dictionary<int, Dictionary<Guid, int>> dict = new Dictionary<int, Dictionary<Guid, int>>();

			int pageNo = 0;
			int docIndex = 0;

			foreach (Document doc in pool.RootNode.Documents)
			{
				var inputFilesDict = GetInputFilesDict(doc);

				Dictionary<Guid, int> inputSources = new Dictionary<Guid, int>();
				var orderedInputSources = inputFilesDict.Keys.OrderBy(key => key.Guid);

				foreach (var inputSrc in orderedInputSources)
				{
					inputSources.Add(inputSrc.Guid, pageNo);
					++pageNo;
				}
				dict.Add(docIndex, inputSources);
				++docIndex;
			}

			return dict;
		}

		/// <summary>
		/// Copies each original input file of a document unchanged. The target name comes from the
		/// file specification plus the input file's own extension; no default extension is added.
		/// </summary>
		private bool StoreInputFilesPerDocument()
		{
			string fileSpec = imagesSettings.FileSpecification;

			if (fileSpec == "")
			{
				throw new Exception("No image file specification given.");
			}

			int docNumber = 0;

			Dictionary<int, Dictionary<Guid, int>> docInputGuidDict = CreateDocInputSourceInstancesGuidListDict(pool);

			foreach (Document doc in pool.RootNode.Documents)
			{
				WorkflowExtensions.ExportStateParams exportStatePara = fileWriterHistory.GetExportStateParams(docNumber);
				if (exportStatePara.state == WorkflowExtensions.ExportState.ToBeProcessed)
				{
					bool copyingStarted = false;
					bool rc = true;
					var inputFilesDict = GetInputFilesDict(doc);
					// The same GetInputFilesDict result and the same Guid ordering are used as
					// when the page-number map was built, so the lookup below finds every key.
					var orderedInputSources = inputFilesDict.Keys.OrderBy(key => key.Guid);
					foreach (var inputSrc in orderedInputSources)
					{
						int pageNumber = docInputGuidDict[docNumber][inputSrc.Guid];
						Source source = inputSrc.GetSource();
						Source docSrc = inputFilesDict[inputSrc];
						string filename = FileSpecToFileName(fileSpec, pool.RootNode, doc, source, docSrc, pageNumber);
						filename = filename + System.IO.Path.GetExtension(inputSrc.Url);
						try
						{
							rc = StoreFile(inputSrc, filename, out copyingStarted, ignoreETextImages: true);
						}
						finally
						{
							if (copyingStarted)
							{
								fileWriterHistory.SetExportStateStarted(docNumber, this.GetType());
							}
						}
						if (!rc)
						{
							return false;
						}
					}
					// Reached only when every input file of the document has been stored.
					fileWriterHistory.SetExportStateCompleted(docNumber, this.GetType());
				}
				else
				{
					fileWriterHistory.SetExportStateCompleted(docNumber, this.GetType());
				}

				++docNumber;
			}

			return true;
		}

		/// <summary>
		/// For each document, copies its input files into a fresh temporary folder and zips that
		/// folder to the document's file specification name plus ".zip".
		/// </summary>
		private bool StoreZippedInputFilesPerDocument()
		{
			string fileSpec = imagesSettings.FileSpecification;

			if (fileSpec == "")
			{
				throw new Exception("No image file specification given.");
			}

			int docNumber = 0;

			Dictionary<int, Dictionary<Guid, int>> docInputGuidDict = CreateDocInputSourceInstancesGuidListDict(pool);

			foreach (Document doc in pool.RootNode.Documents)
			{
				WorkflowExtensions.ExportStateParams exportStatePara = fileWriterHistory.GetExportStateParams(docNumber);
				
				if (exportStatePara.state == WorkflowExtensions.ExportState.ToBeProcessed)
				{
					string zipFilename = FileSpecToFileName(fileSpec, pool.RootNode, doc, docNumber) + ".zip";
					// The random Guid segment keeps concurrent or repeated runs apart. The last
					// segment, named after the zip's base name, becomes the top folder inside the
					// archive because zipping includes the base directory.
					string tmpZipPath = Path.Combine(SpecialFolders.GetTempPath(), "DrabeTixFileWriter", Guid.NewGuid().ToString(), Path.GetFileNameWithoutExtension(zipFilename));
					var inputFilesDict = GetInputFilesDict(doc);
					var orderedInputSources = inputFilesDict.Keys.OrderBy(key => key.Guid);

					foreach (var inputSrc in orderedInputSources)
					{
						int pageNumber = docInputGuidDict[docNumber][inputSrc.Guid];
						Source src = inputSrc.GetSource();
						Source docSrc = inputFilesDict[inputSrc];
						string filename = FileSpecToFileName(fileSpec, pool.RootNode, doc, src, docSrc, pageNumber);
						filename += System.IO.Path.GetExtension(inputSrc.Url);
						// Only the file name part of each generated name is kept, so every file
						// lands directly in the temporary folder.
						filename = System.IO.Path.Combine(tmpZipPath, System.IO.Path.GetFileName(filename));
						if (!CopyFile(inputSrc.Url, filename))
						{
							return false;
						}
					}

					ZipDirectoryToDest(tmpZipPath, zipFilename);
					// The temporary folder is removed once the archive has been created.
					Directory.Delete(tmpZipPath, true);
					fileWriterHistory.SetExportStateCompleted(docNumber, this.GetType());
				}
				else
				{
					fileWriterHistory.SetExportStateCompleted(docNumber, this.GetType());
				}

				++docNumber;
			}

			return true;
		}

		/// <summary>
		/// Returns false only when the target directory cannot be made. CheckOverwrite runs before
		/// the copy, which itself overwrites. Any exception from either step is rethrown with the
		/// target name.
		/// </summary>
		private bool CopyFile(string srcFilename, string destFilename)
		{
			if (!MakeDirectory(destFilename))
			{
				return false;
			}

			try
			{
				CheckOverwrite(destFilename);
				fileHandler.FileCopy(srcFilename, destFilename, overwrite: true);
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception("Cannot open file '" + destFilename + "' for writing: " + ex.Message);
			}
		}

		/// <summary>
		/// Keeps only sources whose instance is a PageInstance with a SourceInstance parent. Each
		/// SourceInstance is mapped to the first such source met in document order, so a three-page
		/// input file with sources S1, S2 and S3 yields one entry pointing at S1.
		/// </summary>
		private static Dictionary<SourceInstance, Source> GetInputFilesDict(Document doc)
		{
			var item = doc.Sources.Cast<Source>()
							.Select(src => new { Source = src, PageInstance = src.Instance as PageInstance })
							.Where(piItem => piItem.PageInstance != null)
							.Select(piItem => new { Source = piItem.Source, SourceInstance = piItem.PageInstance.ParentInstance as SourceInstance})
							.Where(siItem => siItem.SourceInstance != null).ToArray();


            Dictionary<SourceInstance, Source> dict = new Dictionary<SourceInstance, Source>();

            foreach (var i in item)
            {
                if (!dict.ContainsKey(i.SourceInstance))
                {
                    dict[i.SourceInstance] = i.Source;
                }
            }

			return dict;
		}

		/// <summary>
		/// Creates the destination folder first when the path has one, because the zip is written
		/// straight to destinationFile.
		/// </summary>
		private void ZipDirectoryToDest(string sourceDirectory, string destinationFile)
		{
			string directory = Path.GetDirectoryName(destinationFile);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}

			Diagnostics.Tracing.Zip.ZipFile.CreateFromDirectory(sourceDirectory, destinationFile, includeBaseDirectory: true);
		}

		/// <summary>
		/// Appends the document's pages to an already opened multi-page writer. Only variants of
		/// type tif or jpg are written, and other pages leave pageNumber unchanged. pageNumber is
		/// passed by ref so the caller decides whether numbering continues across documents.
		/// </summary>
		private void AddDocToMultiTiff(Document doc, ImageFileWriter writer, string filename, ref int pageNumber)
		{
			foreach (Source src in doc.Sources)
			{
				if (src is ImageSource)
				{
					ImageSource imageSrc = (ImageSource)src;
					PageInstance page = src.Instance as PageInstance;
					if (page != null)
					{
						string variantName = !string.IsNullOrEmpty(wiringSettings.InputImage) ? wiringSettings.InputImage : ImageVariantInstance.DefaultVariantName;

						ImageVariantInstance imageVariantInstance = page.SelectInstance(variantName) as ImageVariantInstance;

						if (imageVariantInstance == null)
						{
							throw new Exception(string.Format("Error in FileWriterTransformer:imagesTransformer, input image variant '{0}' not found.", variantName));
						}

						if (imageVariantInstance.SourceType == "tif" || imageVariantInstance.SourceType == "jpg")
						{
							string from = imageVariantInstance.Url;
							if (string.IsNullOrEmpty(from))
							{
								throw new Exception("No image file assigned to data source.");
							}

							try
							{
								// The existence check goes through fileHandler, unlike
								// StoreSingleJpg, which calls File.Exists directly.
								if (!fileHandler.FileExists(from))
								{
									throw new Exception("Image file '" + from + "' does not exist.");
								}
							}
							catch (Exception)
							{
								throw new Exception("Invalid file specificaton: " + from);
							}

							using (ImageFileReader reader = new ImageFileReader())
							{
								try
								{
									reader.Open(from);
								}
								catch (Exception ex)
								{
									throw new Exception("Cannot open image file '" + from + "': " + ex.Message);
								}

								PImageWorkItem image = null;

								try
								{
									image = reader.Read();
								}
								catch (Exception ex)
								{
									if (image != null)
									{
										image.Dispose();
									}
									image = null;
									throw new Exception("Cannot read images from file '" + from + "': " + ex.Message);
								}

								try
								{
									// A failure to strip e-text is only traced as a warning, and
									// the image is still written.
									image.RemoveEText();
								}
								catch (Exception ex)
								{
									trace.WriteWarning(string.Format("Cannot remove e-text images from file '{0}'", from), ex);
								}

								try
								{
									writer.Write(image);
								}
								catch (Exception ex)
								{
									throw new Exception("Cannot write image to file '" + filename + "': " + ex.Message);
								}
								finally
								{
									image.Dispose();
									image = null;
								}
							}

                            // The ImageSource, not the variant, is pointed at the multi-page file,
                            // and the Page attribute records where in that file this page sits.
                            ReplaceFileNames(pool, pageNumber, filename, imageSrc);

							++pageNumber;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the source Url to the output file and stores the page index as a decimal string
		/// attribute named "Page".
		/// </summary>
		public static void ReplaceFileNames(DataPool pool, int pageNumber, string filename, ImageSource imgSrc)
		{
            // modify source
            imgSrc.Url = filename;
            imgSrc.SetAttribute("Page", pageNumber.ToString());
 		}
	}
}
