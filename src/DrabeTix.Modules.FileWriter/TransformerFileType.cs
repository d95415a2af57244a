using System;
using System.Collections.Generic;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.ETextExtensions;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// A class for transforming data from the runtime documents to the output format.
	/// </summary>
	public class TransformerFileType : TransformerBase
	{
		#region Properties

		/// <summary>
		/// Collects only the direct image sources of top-level documents, in document order.
		/// </summary>
		public static List<Guid> CreateImageSourceGuidList(DataPool pool)
		{
			var l = new List<Guid>();
			foreach (Document doc in pool.RootNode.Documents)
			{
				foreach (Source s in doc.Sources)
				{
					if (s is ImageSource)
						l.Add(s.Guid);
				}
			}
			return l;
		}

		public bool Enabled
		{
			// Always false here; derived classes hide it with "new", so a call through a
			// base-typed reference still sees false.
			get { return false; }
		}

		/// <summary>
		/// Sets the job's processing history data in case backup is configured.
		/// </summary>
		public FileWriterHistory FileWriterHistory
		{
			set { fileWriterHistory = value; }
		}

		#endregion

		#region Class Variables

		protected TransformerCommon commonTransformer;
		protected FileWriterHistory fileWriterHistory;

		#endregion

		#region Constructor

		public TransformerFileType(ITrace trace, TransformerCommon transformerCommon)
			: base(trace)
		{
			commonTransformer = transformerCommon;
		}

		public TransformerFileType(ITrace trace, TransformerCommon transformerCommon, IFileHandler fileHandler)
			: base(trace, fileHandler)
		{
			commonTransformer = transformerCommon;
		}

		#endregion

		#region General methods

		/// <summary>
		/// Copies a file from a source to a destination. Every change is checked if it is allowed,
		/// like overwriting, directory or file access.
		/// </summary>
		/// <param name="source">Reference to the data source</param>
		/// <param name="destFile">Destination file name</param>
		/// <param name="copyingStarted">Has copying process been started?</param>
		/// <returns></returns>
		protected bool StoreFile(ISource source, string destFile, out bool copyingStarted, bool ignoreETextImages)
		{
			// copyingStarted tells the caller whether the destination may have been touched; every
			// early return leaves it false.
			copyingStarted = false;

			// create output directory if non-existent
			if (!MakeDirectory(destFile))
				return false;

			if (!source.IsEmbedded)
			{
				string srcFile = source.Url;

				// ignore identical source and destination
				if (srcFile == destFile)
					return true;

				// check existence of the source
				try
				{
					if (!fileHandler.FileExists(srcFile))
						throw new Exception("File '" + srcFile + "' does not exist.");
				}
				catch (Exception x)
				{
					throw new Exception("Invalid file specification: " + srcFile + ": 1 InnerException: " + x.Message);
				}
			}

			// check existence of the output file (and possibly delete it
			// if overwriting files is allowed)
			CheckOverwrite(destFile);

			// mark copy process as started when this point is reached
			copyingStarted = true;

			// copy file
			if (source.IsEmbedded || ignoreETextImages)
			{
				// Embedded content and EText removal need the whole file in memory; otherwise the
				// file is copied directly.
				var fileContent = source.ReadBytes();
				if (ignoreETextImages)
				{
					byte[] cleanedContent;
					ETextRemover.RemoveEText(fileContent, out cleanedContent);
					fileHandler.WriteAllBytes(destFile, cleanedContent);
				}
				else
				{
					fileHandler.WriteAllBytes(destFile, fileContent);
				}
			}
			else // external source
			{
				fileHandler.FileCopy(source.Url, destFile, true);
			}

			return true;
		}

		/// <summary>
		/// Stores the given runtime document in the destination file.
		/// </summary>
		/// <param name="aPool">runtime document</param>
		/// <param name="filename">destination file name</param>
		/// <returns></returns>
		protected bool WritePool(DataPool aPool, string filename)
		{
			// save runtime document
			try
			{
				aPool.Save(filename);
			}
			catch (Exception x)
			{
				throw new Exception("Cannot save runtime document '" + filename + "': " + x.Message);
			}

			return true;
		}

		/// <summary>
		/// Checks if overwriting files is allowed and delete the potentially existing file.
		/// </summary>
		/// <param name="filename"></param>
		protected void CheckOverwrite(string filename)
		{
			if (fileHandler.FileExists(filename))
			{
				if (!commonTransformer.CommonSettings.OverrideExistingFiles)
				{
					throw new Exception("Cannot write file '" + filename + "': File already exists.");

				}
				fileHandler.FileDelete(filename);
			}
		}
		#endregion

		#region File specification to file name methods

		protected string FileSpecToFileName(string fileSpec, Document rootDoc, Document doc, int number)
		{
			// filename manipulation
			string fn = fileSpec;
			// Image name and document type come first, then NAME, NUMBER, DATE and TIME, and XPath
			// values last.
			fn = ReplaceImagename(fn, doc);
			if (fn == "")  // error handling in called function
				return "";
			fn = ReplaceDocumentType(fn, doc);
			if (fn == "")  // error handling in called function
				return "";
			fn = FileSpecToFileNameCommonTags(fn, number);
			if (fn == "")
				return "";
			fn = ReplaceXML(fn, rootDoc, doc);
			if (fn == "")
				return "";

			try
			{
				// A rooted file specification is returned unchanged by Path.Combine, which ignores
				// the output path.
				fn = Path.Combine(commonTransformer.OutputPath, fn);
			}
			catch (Exception)
			{
				throw new Exception("Cannot build filename from base path '" + commonTransformer.OutputPath + "' and filename '" + fn + "'");
			}

			// A result that is still relative is resolved against the sitemap path.
			fn = ChangeRelativePath(fn);

			return fn;
		}

		protected string FileSpecToFileName(string fileSpec,
			Document rootDoc, Document baseDoc, Source src, int number)
		{
			// The same source supplies both the image name and the document type.
			return FileSpecToFileName(fileSpec, rootDoc, baseDoc, src, src, number);
		}

		protected string FileSpecToFileName(string fileSpec,
			Document rootDoc, Document baseDoc, Source srcImage, Source srcDocument, int number)
		{
			// filename manipulation
			string fn = fileSpec;
			fn = ReplaceImagename(fn, srcImage);
			if (fn == "")  // error handling in called function
				return "";
			fn = ReplaceDocumentType(fn, srcDocument);
			if (fn == "")  // error handling in called function
				return "";
			fn = FileSpecToFileNameCommonTags(fn, number);
			if (fn == "")
				return "";
			fn = ReplaceXML(fn, rootDoc, baseDoc);
			if (fn == "")
				return "";
			// Unlike the other overload, an exception from Path.Combine is not wrapped here.
			fn = Path.Combine(commonTransformer.OutputPath, fn);
			fn = ChangeRelativePath(fn);

			return fn;
		}

		string FileSpecToFileNameCommonTags(string inputFilename, int number)
		{
			string fn = inputFilename;

			fn = ReplaceName(fn);
			if (fn == "")  // error handling in called function
				return "";
			fn = ReplaceNumber(fn, number);
			if (fn == "")  // error handling in called function
				return "";
			fn = ReplaceDate(fn);
			if (fn == "")  // error handling in called function
				return "";
			fn = ReplaceTime(fn);
			if (fn == "")  // error handling in called function
				return "";

			return fn;
		}

		/// <summary>
		/// Changes relative paths to be relative of the sitemap path.
		/// </summary>
		/// <returns></returns>
		private string ChangeRelativePath(string inputFilename)
		{
			// change only relative paths
			if (Path.IsPathRooted(inputFilename))
				return inputFilename;

			// combine base path (=sitemap path) with relative path
			return Path.Combine(commonTransformer.SitemapPath, inputFilename);
		}

		#endregion
	}
}
