using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Act;
using DrabeTix.Art;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Link;
using DrabeTix.SnapMatch.Engine;
using ProjectBaseBCC;


namespace DalmeVia.Common
{
	/// <summary>
	/// Thrown when a project could not be loaded.
	/// </summary>
	public class ProjectLoadException : Exception
	{
		public ProjectLoadException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Arguments of a layout design request.
	/// </summary>
	public class LayoutDesignEventArgs : EventArgs
	{
		public OutputChannel OutputChannel { get; set; }
	}

	/// <summary>
	/// Status of an entire project
	/// </summary>
	[Serializable]
	public class ProjectDescriptor
	{
		private Project project;

		[XmlIgnore]
		public int TotalJobsCount { get; set; }

		[XmlIgnore]
		public int DataInputJobsCount { get; set; }

		[XmlIgnore]
		public int ErrorJobsCount { get; set; }

		[XmlIgnore]
		public int InputErrorJobsCount { get; set; }

		[XmlIgnore]
		public int ExportErrorJobsCount { get; set; }

		[XmlIgnore]
		public int ActivitiesCount { get; set; } = -1;

		private ITrace trace = TraceManager.GetTracer(typeof(ProjectDescriptor));

		private Dictionary<string, string> projectFiles = new Dictionary<string, string>();

		public bool Enabled { get; set; } = true;

		/// <summary>
		/// Indicates if an updated other then the one running at that moment was done.
		/// </summary>
		public string Modification { get; set; } = "Unknown modification state.";

		/// <summary>
		/// Description of the current project.
		/// </summary>
		public ProjectDescriptor()
		{
			// Set in the parameterless constructor so deserialized and constructed descriptors
			// both start with hotspot creation on.
			CreateHotspots = true;
		}

		/// <summary>
		/// Description of the current project.
		/// </summary>
		/// <param name="name">Project's name.</param>
		/// <param name="description">Project's description.</param>
		/// <param name="id">Project's ID.</param>
		/// <param name="homeDirectory">Project's home directory.</param>
		public ProjectDescriptor(string name, string description, string id, bool enabled, string homeDirectory) : this()
		{
			Id = id;
			// A null description is stored as an empty string so ToString never prints a null
			// part.
			Description = (description == null) ? "" : description;
			Name = name;
			Enabled = enabled;
			HomeDirectory = homeDirectory;
		}

		/// <summary>
    /// Description of the current project.
    /// </summary>
    /// <param name="id">Project's ID.</param>
    /// <param name="homeDirectory">Project's home directory.</param>
    public ProjectDescriptor(string id, string homeDirectory)
	    : this(ProjectManager.Instance.GetProjectDescriptorName(id), "", id, true, homeDirectory)
    {
    }

		public string FullName()
		{
			string version = this.Version;

			// A missing version is shown as 1, so Name "Orders" gives "Orders[1]".
			if( string.IsNullOrEmpty(version) )
			{
				version = "1";
			}
			return string.Format("{0}[{1}]", this.Name, version);
		}

		[XmlIgnore]
		public bool Deleting { get; set; }

		[XmlIgnore]
		public Dictionary<string, string> ProjectFiles 
		{
			get { return projectFiles; }
			set { projectFiles = value; }
		}

		[XmlIgnore]
		public ApplicationInfoSAP Info { get; set; }
	  
		[XmlIgnore]
		public bool ProjectNotLoaded { get; set; }

    [XmlIgnore]
    public DrabeTix.Runtime.Link.LinkConfiguration Configuration { get; set; }

    [XmlIgnore]
    public bool CreateHotspots { get; set; }


		/// <summary>
		/// Invoked by the GUI
		/// </summary>
		public event EventHandler<LayoutDesignEventArgs> LayoutDesignRequest;

		public void RequestLayoutDesign(OutputChannel outputChannel)
		{
			// With no subscriber the request is silently dropped.
			if (this.LayoutDesignRequest != null)
			{
				LayoutDesignEventArgs eventArgs = new LayoutDesignEventArgs();
				eventArgs.OutputChannel = outputChannel;
				this.LayoutDesignRequest(this, eventArgs);
			}
		}

		public override string ToString()
		{
			string status = String.Format("{0} - {1} {2}", Name, Modification, Description);

			// Projects not in use get " (FREE)" appended to the status text.
			if (IsInUse)
			{
				return status;
			}

			return status + " (FREE)";
		}

		/// <summary>
		/// Home directory of this project descriptor.
		/// </summary>
		public string HomeDirectory { get; set; }

		#region properties
		/// <summary>
		/// ProjectName without extension.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Project's description.
		/// </summary>
		public String Description { get; set; }

		/// <summary>
		/// Project's version.
		/// </summary>
		public String Version { get; set; }

		/// <summary>
		/// Project's ID.
		/// </summary>
		public String Id { get; set; }

		/// <summary>
		/// Indicates whether project is already in use or not.
		/// </summary>
		public bool IsInUse { get; set; }

    /// <summary>
    /// Indicates whether project is currently processed.
    /// </summary>
    public bool IsUsed()
    {
      return IsInUse;
    }
    #endregion

    /// <summary>
    /// Invalidate project when the Jobs table has been changed from outside (e.g. MassPublishing).
    /// </summary>
    public void ReloadProject()
    {
      // Replaces the cached Project unconditionally, dropping any state the previous instance
      // held.
      this.project = new Project(this);
    }

    /// <summary>
    /// Cleans the project status - clears all descriptive files, the database informations and so on.
    /// </summary>
    public void Clear()
		{
			this.Name = String.Empty;
			this.Description = String.Empty;

			//Clear the project generally
			this.IsInUse = false;
			// Each step is caught separately inside DeleteDir, so one locked folder does not stop
			// the others; only errors from the file deletes or Project.Clear reach the outer catch
			// and are traced.
			try
			{
				//deleting downloadFile
				DeleteDir(System.IO.Path.GetDirectoryName(this.DownloadSitemapFileName), true);

				//deleting exportFile
				DeleteDir(System.IO.Path.GetDirectoryName(this.ExportSitemapFileName), true);

				//deleting recognitionFile
				CleanTemplateTargetDir(System.IO.Path.GetDirectoryName(this.RecognitionSitemapFileName));

				// Failures here are swallowed so that Project.Clear below still runs even when a
				// CSV table or project file is locked.
				try
				{
					//deleting csvTables
					DeleteDir(CsvTableDir, true);

					if (File.Exists(RdaProjectFile))
					{
						File.Delete(RdaProjectFile);
					}

					if (File.Exists(DataInputFile))
					{
						File.Delete(DataInputFile);
					}
				}
				catch (Exception)
				{
					//ignore. this data is recreated when needed (CsvTableDir) or not used anymore
				}


				// This goes through the Project property, so a descriptor that was never loaded
				// first builds a new Project just to clear it.
				Project.Clear();

			}
			catch (Exception ex)
			{
				this.trace.WriteError(ex);
			}

			// The field is reset after Project.Clear, so the next access to Project builds a fresh
			// instance instead of reusing the cleared one.
			project = null;

			// Pooled connections can keep the project database open after clearing; clearing every
			// pool in the process releases them, not only this project's.
			SqlConnection.ClearAllPools();
		}

		/// <summary>
		/// Sets this project descriptor to unuseable state. This can be used as the first step to delete a project.
		/// </summary>
		public void ClearProject()
		{
			// Unlike Clear, this deletes nothing; the next access to Project builds a new
			// instance.
			project = null;
		}

		/// <summary>
		/// Cleans the project status - clears all descriptive files, but not the database informations
		/// </summary>
		public void ClearFiles()
		{
			//Clear the project generally	
			try
			{
				// The file map is replaced rather than emptied, so a caller holding the old
				// dictionary from ProjectFiles keeps its entries.
				projectFiles = new Dictionary<string, string>();

				//deleting downloadFile
				DeleteDir(System.IO.Path.GetDirectoryName(this.DownloadSitemapFileName), true);

				//deleting exportFile
				DeleteDir(System.IO.Path.GetDirectoryName(this.ExportSitemapFileName), true);

				//deleting recognitionFile
				CleanTemplateTargetDir(System.IO.Path.GetDirectoryName(this.RecognitionSitemapFileName));

				try
				{
					//deleting csvTables
					DeleteDir(CsvTableDir, true);
				}
				catch (Exception)
				{
					//ignore. this data is recreated when needed (CsvTableDir) or not used anymore
				}


				// Unlike Clear, a failure here is not swallowed locally and skips the remaining
				// DataInputFile delete, ending in the outer trace.
				if (File.Exists(RdaProjectFile))
				{
					File.Delete(RdaProjectFile);
				}

				if (File.Exists(DataInputFile))
				{
					File.Delete(DataInputFile);
				}
			}
			catch (Exception ex)
			{
				this.trace.WriteError(ex);
			}
		}

		/// <summary>
		/// The known subfolders go first and the folder itself last; the final recursive delete
		/// still removes anything left over.
		/// </summary>
		public void CleanTemplateTargetDir(string templateTargetDir)
		{
			DeleteDir(Path.Combine(templateTargetDir, "Invoice"), true);
			DeleteDir(Path.Combine(templateTargetDir, "Separation"), true);
			DeleteDir(Path.Combine(templateTargetDir, "PurchaseOrder"), true);
			DeleteDir(templateTargetDir, true);
		}


		/// <summary>
		/// deleting a dir. only do a try/catch
		/// </summary>
		/// <param name="dirPath"></param>
		/// <param name="recursive"></param>
		private void DeleteDir(string dirPath, bool recursive)
		{
			try
			{
				if (Directory.Exists(dirPath))
				{
					Directory.Delete(dirPath, recursive);
					// Directory.Delete can return without error while the folder still exists, so
					// the result is checked again and only traced as a warning.
					if (Directory.Exists(dirPath))
					{
						trace.WriteWarning("deleting directory " + dirPath + " failed(recursive = " + recursive.ToString() + ") without exception");
					}
					else
					{
						trace.WriteFine("directory " + dirPath + " deleted(recursive = " + recursive.ToString() + ")");
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are traced and never rethrown, so callers cannot tell from this method
				// whether the folder is gone.
				this.trace.WriteWarning("deleting directory " + dirPath + " failed(recursive = " + recursive.ToString() + "):" + Environment.NewLine + ex);

			}
		}


		/// <summary>
		/// Gets the project's home directory.
		/// </summary>
		/// <returns>Returns the home directory of this project.</returns>		
		public String GetProjectHome()
		{
			return this.HomeDirectory;
		}


		public String DownloadSitemapFileName
		{
			// All paths are built from HomeDirectory and Id; for Id "P1" and home "C:\H" this
			// gives C:\H\Download\P1_Download.sitemap. A null HomeDirectory makes Path.Combine
			// throw.
			get { return System.IO.Path.Combine(HomeDirectory, @"Download\" + this.Id + "_Download.sitemap"); }
		}

		public String InputSitemapFileName
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"HotSpot\" + this.Id + "_HotSpot.sitemap"); }
		}

		public String ExportSitemapFileName
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"Export\" + this.Id + "_Export.sitemap"); }
		}

		public String RecognitionSitemapFileName
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"Recognition\" + this.Id + "_Recognition.sitemap"); }
		}

		public String CsvTableDir
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"CsvTables"); }
		}

		public String RdaProjectFile
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"RdaProject.rpj"); }
		}
		public String DataInputFile
		{
			get { return System.IO.Path.Combine(HomeDirectory, @"DataInput.xsd"); }
		}


		/// <summary>
		/// Activities on project level.
		/// </summary>
		public Project Project
		{
			get
			{
				// Lazily created, and not thread safe: two concurrent first accesses can each
				// build a Project.
				if (project == null)
				{
					project = new Project(this);
				}
				return project;
			}
		}
	}

	public class ProjectDescriptorComparerByName : IComparer<ProjectDescriptor>
	{
		public int Compare(ProjectDescriptor a, ProjectDescriptor b)
		{
			// Ordinal-insensitive culture comparison of names; a null descriptor or a null Name on
			// the left side throws.
			return a.Name.CompareTo(b.Name);
		}
	}
}
