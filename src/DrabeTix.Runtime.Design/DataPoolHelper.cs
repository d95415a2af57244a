/*
 * Inspects and rewrites data pools. It detects the Exception node under the root, points image
 * URLs at files in a local folder, and exports a pool's input sources together with a copy of the
 * pool into a directory. The export loads the pool from file and writes each source into the
 * target directory. It then reduces every source URL to a bare file name and saves the pool beside
 * the sources, so the copy refers to its neighbours. Problems are collected as messages rather
 * than thrown, and the path helpers keep each target name short and inside the target directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace DrabeTix.Runtime.Design
{
	#region using
	using DrabeTix.Data.Xml;
	#endregion

	public static class DataPoolHelper
	{
		/// <summary>
		/// Checks whether exception node is contained in <paramref name="data"/>.
		/// </summary>
		/// <param name="data">Datapool.</param>
		/// <returns><c>true</c> if contained, else <c>false</c>.</returns>
		public static bool ContainsException(DataPool data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			return (((DataNode)data.RootNode).SelectSingleNode("Exception") != null);
		}

		public static IDataNode GetExceptionXmlNode(DataPool data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			IDataNode exNode = ((DataNode)data.RootNode).SelectSingleNode("Exception");
			return exNode;
		}

		public static void AdaptImageReferences(DataPool data, string folder)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			if (!Directory.Exists(folder))
				throw new Exception("folder not found");

			// The "//image" query searches the whole pool and skips nodes that are not
			// ImageSource. A URL is replaced only when a file of the same name exists in folder,
			// so missing images keep their old reference.
			DataNodeCollection imgCol = ((DataNode)data).SelectNodes("//image");
			foreach (Source source in imgCol)
			{
				ImageSource img = source as ImageSource;
				if (img == null)
					continue;
				// A paged image carries one URL per file variant, and each is redirected
				// separately. A plain image has a single URL.
				if (img.PageInstance != null)
				{
					foreach (VariantSourceInstance variant in img.PageInstance.Variants)
					{
						if (variant.IsFile)
						{
							string fileName = Path.Combine(folder, Path.GetFileName(variant.Url));
							if (File.Exists(fileName))
							{
								variant.Url = fileName;
							}
						}
					}
				}
				else
				{
					string fileName = Path.Combine(folder, Path.GetFileName(img.Url));
					if (File.Exists(fileName))
					{
						img.Url = fileName;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when everything succeeded, or when the directory is missing after creation.
		/// Otherwise it returns one message per failed source or final step, and a failing source
		/// does not stop the others.
		/// </summary>
		public static string[] SaveInputSourcesToDirectory(string dataPoolFile, string targetDirectory)
		{
			List<string> exceptions = new List<string>();
			Directory.CreateDirectory(targetDirectory);
			if (!Directory.Exists(targetDirectory))
				return null;
			XmlDocument xDoc = new XmlDocument();
			xDoc.Load(dataPoolFile);
			DataPool data = new DataPool(xDoc);
			string dir = Path.GetDirectoryName(dataPoolFile);

			SourceInstanceCollection inputSources = data.RootNode.SourceInstances;
			foreach (SourceInstance si in inputSources)
			{
				try
				{
					string fileName = string.Empty;
					if (si.IsEmbedded)
					{
						// The Id is cut before the file is named, and the shortened Id stays in
						// the saved pool.
						si.Id = shortPath(si.Id);
						string embeddedFileName = si.Id + "." + si.SourceType;
						if (!isInsideDirectory(targetDirectory, Path.Combine(targetDirectory, embeddedFileName)))
						{
							exceptions.Add("Target file " + embeddedFileName + " is not located within the target directory.");
							continue;
						}
						si.MakeDeembedded(targetDirectory, embeddedFileName);
					}
					else
					{
						string targetFileName = Path.Combine(targetDirectory, si.Id + "." + si.SourceType);
						if (!isInsideDirectory(targetDirectory, targetFileName))
						{
							exceptions.Add("Target file " + targetFileName + " is not located within the target directory.");
							continue;
						}
						fileName = si.Url;
						// A URL that is not an existing path is tried again relative to the data
						// pool file's folder.
						if (!File.Exists(fileName))
						{
							string testFile = Path.Combine(dir, fileName);
							if (!File.Exists(testFile))
							{
								exceptions.Add("Neither source file " + fileName + " nor source file " + testFile + " doesn't exist.");
								continue;
							}
							else
								fileName = testFile;
						}
						// An existing target is reported and never overwritten.
						if (File.Exists(targetFileName))
						{
							exceptions.Add("Target file " + targetFileName + " already exists, overwrite is not allowed. Select any other directory.");
						}
						else
							File.Copy(fileName, targetFileName);
					}
				}
				catch (Exception ex)
				{
					exceptions.Add(ex.Message);
					continue;
				}
			}
			try
			{
				// This runs even if some sources failed, so their URLs are also reduced to file
				// names.
				foreach (SourceInstance input in inputSources)
					input.Url = Path.GetFileName(input.Url);
				data.Save(Path.Combine(targetDirectory, Path.GetFileName(dataPoolFile)));
				AnnotationCollection coll = ((Field)data.RootNode).Annotations;
				if (coll != null)
				{
					Annotation ann = coll["MailSubject"];
					if (ann != null)
					{
						// The mail subject becomes an .html file name, cut by shortPath and
						// stripped of invalid file name characters. The file is written only when
						// MailText is not empty.
						string subject = cleanFileName(shortPath(ann.Value)) + ".html";
						Annotation ann1 = coll["MailText"];
						if ((ann1 != null) && subject != string.Empty)
						{
							if (ann1.Value.Length > 0)
								File.WriteAllText(Path.Combine(targetDirectory, subject), ann1.Value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				exceptions.Add(ex.Message);
			}

			if (exceptions.Count > 0)
				return exceptions.ToArray();
			else
				return null;
		}

		private static bool isInsideDirectory(string directory, string path)
		{
			// Both paths are made absolute, so ".." segments are resolved before the prefix test,
			// which ignores case. The trailing separator keeps a sibling such as "C:\out2" from
			// matching the base "C:\out".
			string baseDir = Path.GetFullPath(directory);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		static string shortPath(string input)
		{
			// Strings of 82 or more characters are cut to their first 80, so a 100-character Id
			// becomes 80 characters.
			if (input.Length > 81)
				return input.Substring(0, 80);
			else
				return input;
		}

		private static string cleanFileName(string input)
		{
			string result = string.Empty;

			char[] invalidChars = Path.GetInvalidFileNameChars();

			foreach (char c in input)
			{
				if (!invalidChars.Contains(c))
				{
					result += c.ToString();
				}
			}

			return result;
		}
	}
}
