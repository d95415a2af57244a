/*
 * Builds a project template from a folder: the folder name becomes the template name, and an
 * optional template.xml can override the group and description. CreateInstanceOfTemplate copies
 * the folder's contents into the destination, renames the first sitemap file found there to the
 * project name (or creates an empty one), opens it as a SitemapProject, stamps the author and a
 * creation note, and saves it.
 */
using System;
using System.IO;
using System.Xml;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Represents a project template stored in a folder.
	/// </summary>
	public class Template : EmptyTemplate
	{
		private string folder;

		public Template(string folder)
		{
			this.folder = folder;

			DirectoryInfo di = new DirectoryInfo(folder);
			name = di.Name;
			description = "DrabeTix Professional project";

			this.LoadTemplateMetaInformation(Path.Combine(folder, "template.xml"));
		}

		#region ITemplate Members

		/// <summary>
		/// Creates an instance of a template
		/// </summary>
		/// <param name="destination"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public override IWorkspaceProject CreateInstanceOfTemplate(string destination, string name)
		{
			string newSitemapFilename = Path.Combine(destination, name);
		
			// Copy the content of the directory into the destination folder
			this.CopyDirectory(folder, destination);

			// The extension is appended when missing; for example, the name Demo becomes
			// Demo.sitemap in the destination folder.
			if (!newSitemapFilename.EndsWith(".sitemap"))
				newSitemapFilename += ".sitemap";

			if (Directory.GetFiles(destination, "*.sitemap").Length > 0)
			{
				string srcFile = 
					Directory.GetFiles(destination, "*.sitemap")[0];

				// Full paths are compared ignoring case, so a template sitemap that already has
				// the project's name is not copied onto itself and then deleted.
				if (!string.Equals(Path.GetFullPath(srcFile), Path.GetFullPath(newSitemapFilename), StringComparison.OrdinalIgnoreCase))
				{
					File.Copy(srcFile, newSitemapFilename, true);
					File.Delete(srcFile);
				}
			}
			else
			{
                this.CreateEmptySitemapFile(newSitemapFilename);
			}
			
			// Create a new project
			SitemapProject sp =
				new SitemapProject(newSitemapFilename);

			// Set author name
			sp.Sitemap.Autor = System.Environment.UserName;
			// The note records the local user's time and machine name; Save below writes it
			// together with the author.
			sp.Sitemap.Comment = string.Format(
				"Created {0} {1} on {2}.",
				DateTime.Now.ToShortDateString(),
				DateTime.Now.ToShortTimeString(),
				System.Environment.MachineName);
            
			// Save project
			sp.Save();
			return sp;
		}
		#endregion

		#region" CopyDirectory "
		/// <summary>
		/// Copies a directory
		/// </summary>
		/// <param name="Src"></param>
		/// <param name="Dst"></param>
		private void CopyDirectory(string Src, string Dst)
		{
			String[] Files;

			// A trailing separator is appended so file names can be concatenated directly.
			// Subfolders are copied recursively, and existing files are overwritten.
			if (Dst[Dst.Length-1] != Path.DirectorySeparatorChar) 
				Dst +=Path.DirectorySeparatorChar;

			if (!Directory.Exists(Dst)) 
				Directory.CreateDirectory(Dst);
			
			Files=Directory.GetFileSystemEntries(Src);
			
			foreach (string Element in Files)
			{
				// Sub directories

				if (Directory.Exists(Element)) 
					CopyDirectory(Element, Dst + Path.GetFileName(Element));
				// Files in directory
				else 
					File.Copy(Element, Dst+Path.GetFileName(Element),true);
			}
		}
		#endregion
		#region" LoadTemplateMetaInformation "

		private void LoadTemplateMetaInformation(string file)
		{
			if (file == null)
				throw new ArgumentNullException("file");

			// Without template.xml, the folder name and the default description stay; empty group
			// or description elements are ignored as well.
			if (! File.Exists(file))
				return;

			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(file);

			// read group
			XmlElement group2 = 
				(XmlElement) xmlDocument.SelectSingleNode(
				"template/group");

			if (group2 != null && group2.InnerText != String.Empty)
			{
				this.group = group2.InnerText;
			}

			// read description
			XmlElement description2 = 
				(XmlElement) xmlDocument.SelectSingleNode(
				"template/description");

			if (description2 != null && 
				description2.InnerText != String.Empty)
			{
				this.description = description2.InnerText;
			}
		}
		#endregion

	}
}
