/*
 * Helpers for the recognition module that find engine assemblies, copy a default recognition
 * project into a working folder, build per-page and per-variant file names from an image path,
 * sort field names into internal and regular ones, turn engine confidences into percentages and
 * merge rectangles. Most folder lookups start from GetAssemblyDir, the folder of the loaded module
 * DLL, so results depend on where the module is deployed. Only CopyDefaultProjectAndGetPath and
 * CopyRecoStarProject create folders or copy files. The other path helpers only build strings.
 */
using System;
using System.Drawing;
using System.Reflection; // assembly resolving of RecoStar
using System.Text.RegularExpressions; // regular expression stuff / fieldname pattern recognition
using System.IO;
using System.Runtime.InteropServices;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Contains all non engine-specific methods
	/// Mostly static
	/// </summary>
	public static class RecognitionHelper
	{
		/// <summary>
		/// IsFullPageFieldName compares a name against both of these names exactly, with case
		/// counting.
		/// </summary>
		public static string FullPageFieldNameForms = "FullPageField";
		public static string FullPageFieldNameFpr = "TextField";

		/// <summary>
		/// Assembly resolver for RecoStar
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <returns></returns>
		public static Assembly ResolveAssembly(string assemblyName)
		{
			// The module's own folder is searched first, then its PELRETO\bin subfolder. Null is
			// returned when neither holds the DLL.
			string binDir = GetAssemblyDir();
			string assemblyFile = Path.Combine(binDir, assemblyName + ".dll");

			if (File.Exists(assemblyFile))
				return Assembly.LoadFile(assemblyFile);

			// try PELRETO/bin
			assemblyFile = Path.Combine(GetRecoStarAssemblyDir(), assemblyName + ".dll");

			if (File.Exists(assemblyFile))
				return Assembly.LoadFile(assemblyFile);

			return null;
		}

		public static string CopyDefaultProjectAndGetPath(String destinDir)
		{
			return CopyDefaultProjectAndGetPath(destinDir, RecognitionHelper.GetAssemblyDir());
		}

		public static string CopyDefaultProjectAndGetPath(String destinDir, String rootDir)
		{
			Directory.CreateDirectory(destinDir);

			String defaultProjectPath = RecognitionHelper.GetDefaultProjectPath(rootDir);
			String projFileName = Path.GetFileName(defaultProjectPath);
			String projectPath = Path.Combine(destinDir, projFileName);

			// If the project file is already in the destination, nothing is copied, so an existing
			// working project is kept as it is.
			if (!File.Exists(projectPath))
			{
				// copy default project
				String sourceDir = Path.GetDirectoryName(defaultProjectPath);
				// The whole folder of the template .rsp is copied, including subfolders, not just
				// the project file.
				CopyRecoStarProject(sourceDir, destinDir);
			}

			return projectPath;
		}

		public static void CopyRecoStarProject(String sourceDir, String destinDir)
		{
			Directory.CreateDirectory(destinDir);
			string[] files = Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories);
			foreach (string file in files)
			{
				// sourceDir must be given without a trailing separator, because one extra
				// character is cut off for the separator.
				string relativeFile = file.Substring(sourceDir.Length + 1);
				string destinFile = Path.Combine(destinDir, relativeFile);

				// create folders
				string folder = Path.GetDirectoryName(destinFile);
				// Files that already exist in the destination are left in place and not
				// overwritten.
				Directory.CreateDirectory(folder);

				// copy file
				if (!File.Exists(destinFile))
					File.Copy(file, destinFile);
			}
		}

		public static string GetPELRETOXmlPath(int pageIndex, string imagePath)
		{
			string pelretoXmlPath = GetPELRETOXmlPath(imagePath);
			// Example: page 3 of C:\scan\doc.tif gives C:\scan\doc_00003.xml.
			return RecognitionHelper.GetPagePath(pageIndex, pelretoXmlPath);
		}

		public static string GetPELRETOXmlPath(string imagePath)
		{
			return Path.ChangeExtension(imagePath, "xml");
		}

		public static string GetBDPath(int pageIndex, string imagePath, string variantName)
		{
			string folderPath = Path.GetDirectoryName(imagePath);
			string nameWithoutExt = Path.GetFileNameWithoutExtension(imagePath);
			// Example: page 3, C:\scan\doc.tif and variant "bw" give C:\scan\doc_00003.bw.bd. A
			// backslash is always used as the separator here.
			return String.Format(@"{0}\{1}_{2:00000}.{3}.bd", folderPath, nameWithoutExt, pageIndex, variantName);
		}

		public static string GetBDPath(int pageIndex, string imagePath)
		{
			string bdPathComplete = GetBDPath(imagePath);
			return GetPagePath(pageIndex, bdPathComplete);
		}

		public static string GetBDPath(string imagePath)
		{
			return Path.ChangeExtension(imagePath, "bd");
		}

		public static string GetImageVariantPath(string variantName, string path)
		{
			return Path.Combine(Path.GetDirectoryName(path), GetImageVariantName(variantName, Path.GetFileName(path)));
		}

		public static string GetImageVariantName(string variantName, string fileName)
		{
			// The variant goes before the extension, so "a.tif" with "gray" gives "a.gray.tif". A
			// null or empty variant leaves the name unchanged.
			if (!String.IsNullOrEmpty(variantName))
				return String.Format("{0}.{1}{2}", Path.GetFileNameWithoutExtension(fileName), variantName, Path.GetExtension(fileName));
			return fileName;
		}

		public static string GetPagePath(int pageIndex, string path)
		{
			return Path.Combine(Path.GetDirectoryName(path), GetPageName(pageIndex, Path.GetFileName(path)));
		}

		public static string GetPageName(int pageIndex, string fileName)
		{
			// The page index is padded to five digits. Larger indexes are printed in full.
			return String.Format("{0}_{1:00000}{2}", Path.GetFileNameWithoutExtension(fileName), pageIndex, Path.GetExtension(fileName));
		}

		#region get paths

		public static string GetDefaultProjectPath(String binDir)
		{
			// The template path is relative to the given folder, which is the assembly folder when
			// called from the one-argument overload.
			return Path.Combine(binDir, @"Templates\Recognition Project\Recognition\SingleForm.rsp");
		}

		public static string GetPathToRecoStarAssemblyDir(String relativePath)
		{
			return Path.GetFullPath(Path.Combine(GetRecoStarAssemblyDir(), relativePath));
		}

		public static string GetRecoStarAssemblyDir()
		{
			// "DrabeTix[VersionInfo]/PELRETO/bin"
			return Path.Combine(GetAssemblyDir(), @"PELRETO\bin");
		}

		public static string GetAssemblyDir()
		{
			// "DrabeTix[VersionInfo]/Engines/Main/Recognition"
			string path = Assembly.GetExecutingAssembly().Location;
			return Path.GetDirectoryName(path);
		}

		#endregion

		#region helper functions for field names & strings

		public static bool IsInternalField(string fieldName, string internalFieldsPattern)
		{
			// A name counts as internal if it starts with "~" or "$", equals either full-page
			// field name, or matches the pattern.
			return fieldName.StartsWith("~") || fieldName.StartsWith("$") || IsFullPageFieldName(fieldName) || IsMatching(fieldName, internalFieldsPattern);
		}

		public static bool IsFullPageFieldName(string fieldName) { return fieldName == RecognitionHelper.FullPageFieldNameForms || fieldName == RecognitionHelper.FullPageFieldNameFpr; }

		public static bool IsMatching(string str, string pattern)
		{
			// An empty or null pattern never matches, so only the fixed rules apply.
			if (!String.IsNullOrEmpty(pattern))
			{
				// Without anchors, the pattern matches anywhere in the name.
				bool isMatching = Regex.IsMatch(str, pattern);
				return isMatching;
			}
			return false;
		}

		#endregion

		#region transform & round

		public static int TransformConfidence(int recoStarConf)
		{
			// The engine's 0 to 255 scale is mapped to 0 to 100. For example, 128 gives 12800 /
			// 255 = 50.196, which rounds to 50.
			return RecognitionHelper.Round((recoStarConf * 100d) / 255);
		}

		public static int Round(double val)
		{
			// Math.Round rounds halves to the even number by default, so 2.5 gives 2 and 3.5 gives
			// 4.
			return (int)(Math.Round(val));
		}

		public static int Round(float val)
		{
			return (int)(Math.Round((double)val));
		}

		#endregion


		#region combine rectangles

		/// <summary>
		/// combines rect1 and rect2 to retangle, which contains rect1 and rect2
		/// we need to ensure, rect with "EmptyRectangle" does not destroy any values, therefore the second variation
		/// fails: Rectangle.Union(Rectangle.Empty, rectB) --> top/left values become 0!
		/// </summary>
		/// <param name="rect1">Rectangle 1</param>
		/// <param name="rect2">Rectangle 2</param>
		/// <returns></returns>
		public static Rectangle CombineRectangles(Rectangle rect1, Rectangle rect2)
		{
			// Combining Empty with (10, 20, 5, 5) returns (10, 20, 5, 5) unchanged, where a plain
			// Union would stretch the result to (0, 0, 15, 25).
			if (rect1.IsEmpty)
				return rect2;
			if (rect2.IsEmpty)
				return rect1;
			return Rectangle.Union(rect1, rect2);
		}

		#endregion
	}
}
