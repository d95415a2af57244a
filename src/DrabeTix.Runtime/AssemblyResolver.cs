/*
 * Provides a process-wide fallback for assembly loading from an install folder. Construction
 * subscribes a handler to the domain's AssemblyResolve event, and that handler stays attached.
 * Initialize(string) can move the install folder away from this assembly's own folder. Both
 * Initialize(string) and the handler take the same lock, so the handler never sees the folder and
 * the flag half updated.
 */
using System;
using System.IO;
using System.Reflection;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix.Runtime
{
	public class AssemblyResolver
	{
		static object syncObj = new object();
		static AssemblyResolver instance;      
      string installDir;
      string executingAssemblyDir;

		public static AssemblyResolver Instance
		{
			get
			{
				if (instance==null){					
					instance = new AssemblyResolver();					
				}  
				return instance;
			}
		}

      /// <summary>
      /// True while installDir equals this assembly's folder; it decides whether the install folder
      /// root is searched.
      /// </summary>
      bool installDirIsExecutingAssemblyDir = true;

		/// <summary>
		/// If this class is used from another process instead of the localized dse.exe
		/// the assembly resolving must be enabled manually by the the other process.
		/// -> see Initialize()
		/// </summary>
		protected AssemblyResolver()
		{
         executingAssemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
         installDir = executingAssemblyDir;
			AppDomain.CurrentDomain.AssemblyResolve+=new ResolveEventHandler(CurrentDomain_AssemblyResolve);      
		}

      public void Initialize()
      {
         ImagePlugin.Load(null);
      }

      public void Initialize(string installDir)
		{
         lock(syncObj)
         {
            // A null or empty argument resets to the executing folder; otherwise the path is made
            // absolute before it is compared.
            this.installDir = string.IsNullOrEmpty(installDir) ? executingAssemblyDir : Path.GetFullPath(installDir);
            installDirIsExecutingAssemblyDir = (0==String.Compare(this.installDir, executingAssemblyDir, StringComparison.InvariantCultureIgnoreCase)) ? true : false;
            if(!installDirIsExecutingAssemblyDir){
               ImagePlugin.Load(Path.Combine(installDir,"DSE\\bin"));
            }
         }
		}

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
         lock(syncObj)
         {         
            string fileName = args.Name.Split(new char[] {','})[0];

            if(!installDirIsExecutingAssemblyDir)
            {
               string errFileName = Path.Combine(installDir, fileName+".dll");
               if(File.Exists(errFileName))
               {
                  return Assembly.LoadFile(errFileName);
               }
            }{
               string errFileName = Path.Combine(installDir, "DSE\\bin",fileName+".dll");
               if(File.Exists(errFileName))
               {
                  return Assembly.LoadFile(errFileName);
               }
            }
            return null;
         }
		}
	}
}
