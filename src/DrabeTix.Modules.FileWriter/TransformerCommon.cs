using System;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// A class for transforming data from the runtime documents to the output format.
	/// </summary>
	public class TransformerCommon : TransformerBase
	{
		#region Properties

		public SettingsCommon CommonSettings
		{
			get { return commonSettings; }
		}

		public string OutputPath
		{
			get { return outputPath; }
		}

		/// <summary>
		/// Gets or sets the sitemap path.
		/// </summary>
		/// <value>The sitemap path.</value>
		public string SitemapPath
		{
			get { return sitemapPath; }
			set { sitemapPath = value; }
		}

		#endregion

		#region Class Variables

		protected SettingsCommon commonSettings;
		private string outputPath;
		private string sitemapPath;

		// name of the annotation at the data pool used to store and transport the output path
		// from the input modules to the file writer module.
		private static string outputPathAnnotationName = "FileOutputPath";

		#endregion

		#region Initialization

		/// <summary>
		/// Constructor of the class.
		/// </summary>
		public TransformerCommon(ITrace trace, SettingsCommon settingsCommon)
			: base(trace)
		{
			commonSettings = settingsCommon;
		}

		public TransformerCommon(ITrace trace, SettingsCommon settingsCommon, IFileHandler fileHandler)
		: base(trace, fileHandler)
		{
			commonSettings = settingsCommon;
		}

		#endregion Initialization

		#region Output Path Methods

		/// <summary>
		/// Creates the output directory if it doesn't exist yet.
		/// </summary>
		/// <returns></returns>
		public bool SetOutputPath(DataPool pool)
		{
			this.pool = pool;

			// get document annotation (if set)
			IDataNode annOutputpath = null;
			// An output path annotation on the first document takes precedence; the configured
			// path is then not used or expanded.
			if (pool.RootNode.Documents.Count > 0)
			{
				annOutputpath = pool.RootNode.Documents[0].Annotations[outputPathAnnotationName];
			}

			// calc and add output path annotation
			if (annOutputpath == null)
			{
				// get the base directory
				outputPath = commonSettings.OutputPath;
				// With no configured output path nothing is created and true is returned.
				if (outputPath == null || outputPath == "")
				{
					return true;
				}

				// replace 'special' strings
				outputPath = ReplaceInputpath(outputPath);
				if (outputPath == "") // error handling in called function
					return false;
				outputPath = ReplaceDate(outputPath);
				if (outputPath == "") // error handling in called function
					return false;
				outputPath = ReplaceTime(outputPath);
				if (outputPath == "") // error handling in called function
					return false;

				// correct path directory separator
				if (!outputPath.EndsWith("\\"))
					outputPath = outputPath + "\\";

				// handle relative paths
				outputPath = ChangeRelativePath(outputPath);

				// create output annotation
				foreach (Document aDoc in pool.RootNode.Documents)
				{
					// create annotation
					IDataNode annOutputDir = new Annotation(pool, outputPathAnnotationName, outputPath);
					// Every document gets the same computed path, so <DATE> and <TIME> are
					// expanded only once per batch.
					aDoc.Annotations.Add(annOutputDir);
				}
			}
			else // take from existing annotation
			{
				outputPath = annOutputpath.Value;
			}

			
			return CreateOutputPath();
		}

		/// <summary>
		/// Changes relative paths to be relative of the sitemap path.
		/// </summary>
		/// <returns></returns>
		string ChangeRelativePath(string inputPath)
		{
			// change only relative paths
			if (Path.IsPathRooted(inputPath))
				return inputPath;

			// combine base path (=sitemap path) with relative path
			return Path.Combine(sitemapPath, inputPath);
		}

		/// <summary>
		/// Creates the output directory if it doesn't exist yet.
		/// </summary>
		/// <returns></returns>
		bool CreateOutputPath()
		{
			try
			{
				// A failing existence check is reported as an invalid directory specification.
				if (fileHandler.DirectoryExists(outputPath))
					return true;
			}
			catch (Exception)
			{
				throw new Exception("Invalid directory specification: " + outputPath);
			}

			try
			{
				fileHandler.CreateDirectory(outputPath);
				return true;
			}
			catch (Exception x)
			{
				throw new Exception("Unable to create directory '" + outputPath + "': " + x.Message);
			}
		}


		#endregion

		#region File methods

		/// <summary>
		/// Writes an empty file for use as signal file.
		/// </summary>
		/// <param name="pool"></param>
		/// <returns></returns>
		public bool WriteSignalFile(DataPool pool)
		{
			if (!commonSettings.WriteSignalFile)
				return true;

			// do nothing if no images/documents were specified in the input
			if (IsEmptyPool(pool))
				return true;

			// get the filename base
			string filename = commonSettings.SignalFilename;
			if (filename == null || filename == "")
			{
				throw new Exception("No signal file specified in file writer settings.");
			}

			// replace 'special' strings
			string fn = filename;
			// Only <NAME> is expanded in the signal file name; other tags stay literal.
			fn = ReplaceName(fn);
			if (fn == "") // error handling in called function
				return false;

			// create the full filename
			fn = Path.Combine(outputPath, fn);

			// create directories if non-existent
			if (!MakeDirectory(fn))
				return false;

			// existing file shall be overwritten?
			if (fileHandler.FileExists(fn) && !CommonSettings.OverrideExistingFiles)
			{
				throw new Exception("Cannot write file '" + fn + "': File already exists.");
			}

			// create the file
			Stream stream;
			try
			{
				// FileMode.Create truncates an existing file; the stream is closed at once,
				// leaving a zero-byte file.
				stream = fileHandler.CreateFileStream(fn, System.IO.FileMode.Create);
			}
			catch (Exception x)
			{
				throw new Exception("Cannot create signalfile '" + fn + "': " + x.Message);
			}
			if (stream == null)
			{
				throw new Exception("Cannot create signalfile '" + fn + "'");
			}

			// close the file
			stream.Close();

			return true;
		}

		#endregion
	}
}
