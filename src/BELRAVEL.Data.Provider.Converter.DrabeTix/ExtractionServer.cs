/*
 * Wraps a native extraction library so a project can be loaded and image files classified into XML
 * result files. The static constructor initializes the library once, and each instance creates its
 * own server. Dependencies are copied into a per-instance temporary directory that is handed to
 * the native project load and deleted on unload. Native return codes passed to Validate throw on
 * failure.
 */
using System;
using System.IO;
using System.Text;
using BELRAVEL.Data.Provider.Converter.DrabeTix.Interop;

namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
	public class ExtractionServer : IDisposable
	{
        /// <summary>
        /// Runs before the type's first use; a failing init code surfaces as a
        /// TypeInitializationException.
        /// </summary>
        static ExtractionServer()
		{
            if (!API.dscf_isInitialized())
            {
                Validate(API.dscf_init(ExtractionRegistryKey.Value, ExtractionBinPath.Value));
            }
        }

        string project = string.Empty;
		public string Project {
			get { return project; }
		}
		bool info = false;
		bool initialize = false;
		/// <summary>
		/// Unique GUID-named folder under the system temp path, created lazily in LoadProject.
		/// </summary>
		string tempDirectory;
		
		public ExtractionServer()
		{
            Validate(API.dscf_rpcCreateServer("", ""));
            
            initialize = true;
			tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		}			
		
		public void LoadProject(string project, string[] dependencies)
		{
			// A case-insensitive match with the loaded project returns early, so its dependencies
			// are not recopied.
			if (String.Compare(Project, project, true) == 0)
				return;
			// Unloading deletes the temporary directory, which is why it is recreated next.
			UnloadProject();
			
			if (!Directory.Exists(tempDirectory))
				Directory.CreateDirectory(tempDirectory);
				
			CopyDependencies(dependencies);
			
			Validate (API.dscf_loadProject(project, tempDirectory));
			this.project = project;
		}
		
		public void UnloadProject()
		{
			if (Directory.Exists(tempDirectory))
				Directory.Delete(tempDirectory, true);
		
			// The native unload is called only when a project name is recorded as loaded.
			if (!project.Equals (string.Empty)) {
				Validate (API.dscf_unloadProject());
			}
			project = string.Empty;
		}
		
		public string GetProject()
		{
			StringBuilder tmpProject = new StringBuilder (1000);
			Validate (API.dscf_getProject(tmpProject, tmpProject.Capacity));
			return tmpProject.ToString();
		}
		
		public void Run(string imageFile, string resultFile)
		{
			Validate (API.dscf_classifyXML(imageFile, resultFile));
		}
		
		public bool Info
		{
			get { return info; }
			set
			{
				if (info == value)
					return;
				API.dscf_infoConnect(value);
				info = value;
			}
		}
		
		/// <summary>
		/// Zero means success; any other code throws ExtractionException.
		/// </summary>
		private static void Validate(int rc)
		{
			if (rc == 0) return;
			throw new ExtractionException(ExtractionException.ErrorMessage(rc));
		}
		
		~ExtractionServer()
		{
			try
			{
				Dispose();
			}
			catch (Exception)
			{
				// Errors cannot be reported from the finalizer thread.
			}
		}
		
		public void Dispose()
		{
			// After the first call this flag is false, so a later explicit or finalizer call does
			// nothing.
			if (initialize == true)
			{
				UnloadProject();
                Validate(API.dscf_rpcDestroyServer());
                initialize = false;
			}
		}
		
		private void CopyDependencies(string[] dependencies)
		{
			// Files land flat in the temporary root, directories keep their own name, and paths
			// that exist as neither are skipped.
			foreach (var dependency in dependencies)
			{
				if (File.Exists(dependency))
                {
                    File.Copy(dependency, Path.Combine(tempDirectory, Path.GetFileName(dependency)), true);
                    continue;
                }
				
				if (Directory.Exists(dependency))
                {
                    var target = Path.Combine(tempDirectory, new DirectoryInfo(dependency).Name);
					CopyDirectory(dependency, target);
                }
			}
		}
		
		private static void CopyDirectory(string source, string target)
		{
			// The target is created before the source is checked, so a missing source leaves an
			// empty folder.
			if (!Directory.Exists(target))
				Directory.CreateDirectory(target);
			
			var dir = new DirectoryInfo(source);
			
			if (!dir.Exists)
				return;
			
			foreach (FileInfo file in dir.GetFiles())
                file.CopyTo(Path.Combine(target, file.Name), true);

            foreach (DirectoryInfo directory in dir.GetDirectories())
                CopyDirectory(directory.FullName, Path.Combine(target, directory.Name));
		}
	}
}
