using System;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.WorkflowExtensions;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// A class for transforming and writing the runtime data.
	/// </summary>
	public class TransformerFileTypeData : TransformerFileType
	{
		#region Class Variables

		protected SettingsFileTypeData dataSettings;

		#endregion

		#region Properties

		/// <summary>
		/// Hides the base Enabled; callers see this value only through this type.
		/// </summary>
		public new bool Enabled
		{
			get { return dataSettings.Enabled; }
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Constructor of the class.
		/// </summary>
		public TransformerFileTypeData(ITrace trace, TransformerCommon transformerCommon,
			SettingsFileTypeData settingsData)
			: base(trace, transformerCommon)
		{
			dataSettings = settingsData;
		}

		public TransformerFileTypeData(ITrace trace, TransformerCommon transformerCommon,
			SettingsFileTypeData settingsData, IFileHandler fileHandler)
			: base(trace, transformerCommon, fileHandler)
		{
			dataSettings = settingsData;
		}

		#endregion Initialization

		#region Transformation methods

		public override bool Transform(DataPool pool)
		{
			if (!dataSettings.Enabled)
				return true;

			trace.WriteFiner("Write Data");

			// An empty pool writes nothing, returns true and leaves the history untouched.
			if (IsEmptyPool(pool))
				return true;

			// do general transformation
			if (!base.Transform(pool))
				return false;

			// prepare for output
			if (!PrepareForOutput())
				return false;

			// do output of this file
			switch (dataSettings.Format)
			{
				case DataFormat.OneFile:
					return StoreOneFile();
				case DataFormat.OneFilePerDoc:
					return StoreOneFilePerDoc();
				default:
					// An unknown format writes nothing and reports failure.
					return false;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Does some preparations before writing the runtime data to files,
		/// like removing references to images.
		/// </summary>
		/// <returns></returns>
		private bool PrepareForOutput()
		{
			// remove image references if wanted
			if (!dataSettings.IncludeImageReferences && !RemoveImageReferences())
				return false;

			// remove pdf references if wanted
			if (!dataSettings.IncludePdfReferences && !RemovePdfReferences())
				return false;

			return true;
		}

		/// <summary>
		/// Clear references to image files.
		/// </summary>
		/// <returns></returns>
		private bool RemoveImageReferences()
		{           
			// remove references to image sources of classifier created document types
			DataNodeCollection docs = pool.SelectNodes("//*[@baseType='documentType']");
			foreach (Document doc in docs)
			{
				foreach (Source s in doc.Sources)
				{
					// Only sources of type "tif" lose their URL.
					if (s.SourceType == "tif")
					{
						ImageSource src = (ImageSource)s;
						src.Url = "";
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Removes the pdfReferences annotation
		/// </summary>
		/// <returns></returns>
		private bool RemovePdfReferences()
		{
			// remove references to pdf files of classifier created document types
			DataNodeCollection docs = pool.SelectNodes("//*[@baseType='documentType']");
			foreach (Document doc in docs)
			{
				Annotation pdfRef = doc.Annotations["pdfFileName"];
				if (pdfRef != null)
				{
					doc.Annotations.Remove(pdfRef);

				}
			}
			return true;
		}

		/// <summary>
		/// Stores runtime data in one file.
		/// </summary>
		/// <returns></returns>
		private bool StoreOneFile()
		{
			Document rootDoc = pool.RootNode;
			Document doc = null;
			// In one-file mode the first document supplies the document-dependent parts of the
			// file name.
			if (rootDoc.Documents != null && rootDoc.Documents.Count > 0)
				doc = rootDoc.Documents[0];
			string filename = MakeFilename(rootDoc, doc, 0);
			if (filename == "")
				return false;
			// create output directory if non-existent
			if (!MakeDirectory(filename))
				return false;

			// Removes an existing file up front; WriteFile checks again before writing.
			CheckOverwrite(filename);

			try
			{
				if (!WriteFile(pool, filename))
					return false;
			}
			catch (Exception)
			{
				// On failure the batch stays marked as started, and the exception is rethrown with
				// its stack intact.
				fileWriterHistory.SetExportStateStartedForBatch(GetType());
				throw;
			}

			fileWriterHistory.SetExportStateCompletedForBatch(GetType());

			return true;
		}

		/// <summary>
		/// Stores runtime data in one file per document.
		/// </summary>
		/// <returns></returns>
		private bool StoreOneFilePerDoc()
		{
			int number = 0;

			// generate output file for each image
			Document rootDoc = pool.RootNode;
			foreach (Document doc in rootDoc.Documents)
			{
				// History is indexed by document position. Documents already exported are skipped
				// but marked completed, which lets a batch resume. The index also feeds <NUMBER>,
				// so the first document gives "0000".
				ExportStateParams pars = fileWriterHistory.GetExportStateParams(number);
				if (pars.state == ExportState.ToBeProcessed)
				{
					string filename = MakeFilename(rootDoc, doc, number);
					if (filename == "")
						return false;

					// create new datapool with root node and only one document
					DataPool newPool = new DataPool();
					Document newRootDoc = newPool.RootNode;
					// The new pool holds only this document plus the root annotations and fields
					// copied below.
					Document newDoc = (Document)newPool.ImportNode(doc);
					newRootDoc.Documents.Add(newDoc);

					// create output directory if non-existent
					if (!MakeDirectory(filename))
						return false;

					// check allowance
					CheckOverwrite(filename);

					// Marked started before writing, so a write that throws leaves this document
					// in the started state.
					fileWriterHistory.SetExportStateStarted(number, GetType());

					CopyAnnotations(newPool);
					CopyRootFields(newPool);

					if (!WriteFile(newPool, filename))
						return false;

					fileWriterHistory.SetExportStateCompleted(number, GetType());
				}
				else
				{
					fileWriterHistory.SetExportStateCompleted(number, GetType());
				}
				++number;
			}

			return true;
		}

		/// <summary>
		/// Saves the runtime document in a file.
		/// </summary>
		/// <param name="pool">Data pool to save</param>
		/// <param name="filename">Filename for the resulting file</param>
		/// <returns></returns>
		private bool WriteFile(DataPool pool, string filename)
		{
			// overwrite file if allowance specified
			CheckOverwrite(filename);

			if (dataSettings.ApplyXslTransformation)
			{
				XmlDocument xmlDoc = pool.XmlDocument;
				if (!ApplyXslTransformation(xmlDoc, filename))
					return false;
			}
			else
			{
				if (!WritePool(pool, filename))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Creates a filename for a runtime data output file.
		/// </summary>
		/// <param name="doc">Document</param>
		/// <param name="number">Number for output file name</param>
		/// <returns></returns>
		private string MakeFilename(Document rootDoc, Document doc, int number)
		{
			// get the filename base
			string filename = dataSettings.FileSpecification;
			if (filename == "")
				throw new Exception("No data file specification given.");

			// filename manipulation
			string fn = FileSpecToFileName(filename, rootDoc, doc, number);

			// check for default file extension
			fn = dataSettings.AddDefaultExtension(fn, filename);

			return fn;
		}

		private void CopyAnnotations(DataPool newPool)
		{
			foreach (Annotation annotation in pool.RootNode.Annotations)
			{
				Annotation newAnno = (Annotation)newPool.ImportNode(annotation);
				newPool.RootNode.Annotations.Add(newAnno);
			}
		}

		private void CopyRootFields(DataPool newPool)
		{
			foreach (Field field in pool.RootNode.Fields)
			{
				// Each field is cloned before it is imported into the new pool.
				Field newField = (Field)field.Clone();
				newPool.RootNode.Fields.Add(newPool.ImportNode(newField));
			}
		}

		#region XSLT methods

		/// <summary>
		/// Saves the runtime document in a file with an xsl transformation.
		/// </summary>
		/// <param name="xmlDoc">Xml document of the runtime document</param>
		/// <param name="filename">File name of the source file; might
		/// be a defined relative path to the sitemap dir</param>
		/// <returns></returns>
		private bool ApplyXslTransformation(XmlDocument xmlDoc, string filename)
		{
			// get xsl file name
			string xslFilename = dataSettings.XslTransformationFile;
			if (xslFilename == null || xslFilename == "")
				throw new Exception("No xsl file name specified.");

			// handle relative paths
			if (commonTransformer.CommonSettings.OccEnvironment && !Path.IsPathRooted(xslFilename))
			{
				xslFilename = Path.Combine(commonTransformer.SitemapPath, xslFilename);
			}

			// check if file exists
			try
			{
				if (!fileHandler.FileExists(xslFilename))
					throw new Exception("Xsl file '" + xslFilename + "' does not exist.");
			}
			catch (Exception x)
			{
				throw new Exception("Cannot access xsl file '" + xslFilename + "': " + x.Message);
			}

			// create XSL transformer object
			System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
			try
			{
				// XslCompiledTransform supports only XSLT 1.0, hence the hint in the message.
				transform.Load(xslFilename);
			}
			catch (Exception x)
			{
				string msg = "Cannot load xsl file '" + xslFilename + "' (Is it XSLT 1.0?): " + x.Message + " ";
				if (x.InnerException != null)
				{
					msg += x.InnerException.ToString();
				}
				throw new Exception(msg);
			}

			// create xml writer object
			XmlWriter xWriter;
			try
			{
				// The writer takes the encoding and output method from the stylesheet's output
				// settings.
				xWriter = XmlWriter.Create(filename, transform.OutputSettings);
			}
			catch (Exception x)
			{               
				string msg = "Cannot create xml writer for file '" + filename + "': " + x.Message + " ";
				if (x.InnerException != null)
				{
					msg += x.InnerException.ToString();
				}
				throw new Exception(msg);
			}

			// do the file transformation
			try
			{
				transform.Transform(xmlDoc, xWriter);
			}
			catch (Exception x)
			{
				throw new Exception("Cannot execute the xsl transformation '" +
					xslFilename + "' on file '" + filename + "': " + x.Message + " " +
					x.InnerException);
			}
			finally
			{
				xWriter.Close();
			}

			return true;
		}
		#endregion

		#endregion
	}
}
