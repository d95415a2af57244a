/*
 * Holds fixed metadata for one module, set once by the constructor and exposed through read-only
 * getters. The constructor rejects an empty name, type or assembly. HasSources and HasAssembly
 * check the file system on every call, so their answers can change while the object itself does
 * not.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Represents information about a compiled module.
    /// </summary>
    public class ModuleInfo
    {
        private bool isProjectSpecific;

        private string name = string.Empty;
        private string role = string.Empty;
        private string manufacturer = string.Empty;
        private string type = string.Empty;
        private string description = string.Empty;
        private string assembly = string.Empty;
        private string sourcesProject = string.Empty;
		private string outputFolder = string.Empty;

		#region Public Methods

        public ModuleInfo(string name, string role,string manufacturer, string type, string description, string assembly,  bool isProjectSpecific,string outputFolder,string sourcesProject)
        {
            // Only an exact empty string is rejected; a null name, type or assembly passes this
            // check. The other fields may be empty.
            if (name == string.Empty || type == string.Empty || assembly == string.Empty)
            {
                throw new ArgumentNullException("Name, type or assembly cannot be empty.");
            }

			this.name        = name;
			this.role		 = role;
			this.manufacturer= manufacturer;
			this.type        = type;
			this.description = description;
			this.assembly    = assembly;
            this.isProjectSpecific = isProjectSpecific;
            this.sourcesProject = sourcesProject;            
            this.outputFolder = outputFolder; 
        }

        /// <summary>
        /// Determines whether the instance represents a module that has been
        /// assembled from source files in the project.
        /// </summary>
       
        public bool IsProjectSpecific()
        {
            return isProjectSpecific; 
        }

        /// <summary>
        /// Determines whether the instance represents a module that provides
        /// source files.
        /// </summary>

        public bool HasSources()
        {
            // The sources project is treated as a file path. An empty path gives false, so the
            // module reports no sources.
            return File.Exists(sourcesProject);
        }

        public string  Name
        {
            get { return name; }
        }

        public string  Role
        {
            get { return role; }
        }

        public string Description
		{
			get {return description;}
		}

        public string Type
		{
            get { return type; }
		}

        public string Assembly
        {
            get { return assembly; }
        }

        public string Manufacturer
		{
			get {return manufacturer;}
		}

        public bool HasAssembly()
        {
            // The assembly is looked up as a file name inside the output folder. For example,
            // "bin" and "M.dll" give "bin\M.dll". With an empty output folder, the assembly name
            // alone is resolved against the current working directory.
            return File.Exists(Path.Combine(outputFolder,assembly));
        }
        

		/// <summary />
        /// Overwrite object
		public override string ToString()
		{
			// The display text is just the module name.
			return name;
		}	
		#endregion
    }



}
