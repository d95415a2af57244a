/*
 * Packs a folder name and a list of file names into one separator-delimited string, and parses
 * that string back. ToString and FromString share one layout: a leading separator, the word
 * "Directory", the folder, then each file name followed by a separator.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using DrabeTix.Runtime.HotFolders.Library;
using DrabeTix.Diagnostics;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
	public class DirectoryFileInformation
	{
		private string folderName;
		private List<string> fileNames = new List<string>();

		private DirectoryFileInformation() 
		{
		}

		public DirectoryFileInformation(string folderName)
		{
			this.folderName = folderName;
		}

		public List<string> FileNames
		{
			get
			{
				return fileNames;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Path.DirectorySeparatorChar);
			sb.Append("Directory");
			sb.Append(Path.DirectorySeparatorChar);
			// Separators inside the folder become '*' so the folder stays one field when split.
			// For example, on Windows, folder C:\In with file a.txt gives \Directory\C:*In\a.txt\.
			sb.Append(folderName.Replace(Path.DirectorySeparatorChar,'*'));
			sb.Append(Path.DirectorySeparatorChar);
			foreach(string fileName in fileNames)
			{
				sb.Append(fileName);
				sb.Append(Path.DirectorySeparatorChar);
			}

			return sb.ToString();
		}

		public static DirectoryFileInformation FromString(string data)
		{
			DirectoryFileInformation info = new DirectoryFileInformation();
			string[] words = data.Split(Path.DirectorySeparatorChar);
			for (int i=0; i<words.Length; i++)
			{
				switch(i)
				{
					case 1: if (words[i] != "Directory") throw new Exception("Invalid Data"); break;
					case 2: info.folderName = words[i].Replace('*', Path.DirectorySeparatorChar); break;
					// The empty field at index 0 from the leading separator lands here. So does
					// the empty field after the trailing separator. The length check skips both.
					default:
						if (words[i].Length > 0)
							info.fileNames.Add(words[i]);
						break;
				}
			}
			
			return info;
		}

		public string FolderName
		{
			get
			{
				return folderName;
			}
		}
	}
}
