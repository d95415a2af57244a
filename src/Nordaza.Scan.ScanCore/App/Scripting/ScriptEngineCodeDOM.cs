/*
 * Compiles JScript .NET source in memory through CodeDOM and runs the result, handing host objects
 * to the compiled code. Construction collects assembly references into a static list, registers a
 * static AssemblyResolve handler and seeds the named global items. Compile merges the caller's
 * script with a registry-held global script through ScriptBuilderJScript, then either reuses a
 * matching assembly from CompiledAssemblyCache or compiles and caches a new one. Execute must
 * follow a successful Compile: it passes the global item values to the generated ScriptExecutor's
 * SetGlobalObjects and then invokes the assembly's entry point. The reference list, the shared
 * context table and the handler counter are static, so all instances share them.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using System.Diagnostics;
using Microsoft.JScript;

namespace Nordaza.Scan.App.Scripting
{
    /// <summary>
    /// Dispose must be called on each instance to remove its resolve-handler subscription and
    /// decrement the shared counter, because the finalizer path does neither.
    /// </summary>
    class ScriptEngineCodeDOM : IScripting, IDisposable
    {
        /// <summary>
        /// Compile hands this dictionary to ScriptBuilderJScript, and Execute passes its values in
        /// enumeration order as the arguments of SetGlobalObjects, so items added or removed
        /// between Compile and Execute change what the compiled code receives.
        /// </summary>
        internal Dictionary<string, object> m_GlobalItems;
        /// <summary>
        /// Static, so every constructor replaces this list for all instances, and the static
        /// resolve handler always searches the list set last. After the last instance is disposed it is
        /// null until the next engine is constructed.
        /// </summary>
        private static List<string> m_References;
        /// <summary>
        /// Null until a Compile succeeds; it is reset to null at the start of every real compile
        /// and again on Dispose.
        /// </summary>
        private Assembly m_CompiledAssemby;
        /// <summary>
        /// True when the last real Compile took its assembly from CompiledAssemblyCache instead of
        /// invoking the compiler.
        /// </summary>
        private bool m_IsCached;
        /// <summary>
        /// Merged text from the builder; it is also the text compared against cache entries.
        /// </summary>
        internal string m_FullScript;
        private bool m_isExecuting;
        /// <summary>
        /// When false, Compile returns true without building anything and keeps any previously
        /// compiled assembly.
        /// </summary>
        private bool m_Compile;
        private string m_RootNamespace;
        private ScriptType m_ScriptType;
        private CompilerErrorCollection m_CompilerErrors;
        /// <summary>
        /// Static, so every engine in the process publishes the same table under "Context" and
        /// values one script stores there are visible to scripts of other engines.
        /// </summary>
        private static Hashtable g_GlobalContext = new Hashtable();
        /// <summary>
        /// Counts the subscriptions made by constructors; Dispose decrements it and clears
        /// m_References when it reaches zero.
        /// </summary>
        private static int s_ResolveHandlers = 0;

        /// <summary>
        /// Names under which the shared context, the log severity object and, for Selection
        /// scripts, the shutdown exception are published to scripts.
        /// </summary>
        private const string GlobalContextId = "Context";
        private const string ShutdownExceptionId = "AppShutdown";
        private const string LogSeverityId = "OTlog";

        /// <summary>
        /// Created on first use by GetMachineConfig and reused for both registry reads.
        /// </summary>
        private RegistryConfigNode registryMachineConfig;

        /// <summary>
        /// Replaces the static reference list before Init runs, so the internal and registry
        /// references that Init adds also land in this new list. The trace replaces '%' with '*',
        /// so "%ProgramFiles%\x.dll" is logged as "*ProgramFiles*\x.dll" and then expanded.
        /// </summary>
        public ScriptEngineCodeDOM(List<string> references, string rootNameSpace, ScriptType scriptType)
        {
            m_References = new List<string>();

            foreach (string reference in references)
            {
                Trace.WriteLine("Adding custom AssemblyRef: " +
                    reference.Replace("%", "*"), "7.LOGSEV");
                string reference_e = Environment.ExpandEnvironmentVariables(reference);
                // Duplicates are skipped only after expansion, so two spellings that expand to the
                // same path are stored once.
                AddReference(reference_e, m_References);
            }
            // Each instance adds its own subscription to the same static method; Dispose removes
            // one and decrements the counter.
            AppDomain.CurrentDomain.AssemblyResolve +=new ResolveEventHandler(ScriptResolveEventHandler);
            s_ResolveHandlers++;
            Init(rootNameSpace, scriptType);
        }
        /// <summary>
        /// Same as the List overload; each element is cast to string by the foreach, so a
        /// non-string element throws InvalidCastException.
        /// </summary>
        public ScriptEngineCodeDOM(ArrayList references, string rootNameSpace, ScriptType scriptType)
        {
            m_References = new List<string>();

            foreach (string reference in references)
            {
                Trace.WriteLine("Adding custom AssemblyRef: " +
                    reference.Replace("%", "*"), "7.LOGSEV");
                string reference_e = Environment.ExpandEnvironmentVariables(reference);
                AddReference(reference_e, m_References);
            }
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ScriptResolveEventHandler);
            s_ResolveHandlers++;
            Init(rootNameSpace, scriptType);
        }

        static Assembly ScriptResolveEventHandler(object sender, ResolveEventArgs args)
        {
            try
            {
                AssemblyName requestedName = new AssemblyName(args.Name);
                string fileName = requestedName.Name + ".dll";
                string execDir = Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location);
                string assemblyPath = Path.Combine(execDir, fileName);

                // After the last instance is disposed the list is null, and only the default path
                // beside the executable is tried.
                if (m_References == null)
                {
                    Trace.WriteLine("Resolving assembly '" + fileName + "', m_References == null", "4.LOGSEV");
                }
                else
                {
                    foreach (string reference in m_References)
                    {
                        if (string.IsNullOrEmpty(reference))
                        {
                            continue;
                        }

                        if (!reference.EndsWith(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        if (Path.IsPathRooted(reference))
                        {
                            if (!File.Exists(reference))
                            {
                                continue;
                            }

                            assemblyPath = reference;
                            break;
                        }
                        else
                        {
                            string combinedReference = Path.Combine(execDir, reference);

                            if (!File.Exists(combinedReference))
                            {
                                continue;
                            }

                            assemblyPath = combinedReference;
                            break;
                        }
                    }
                }

                // When no candidate exists, returning null lets the load fail normally; misses for
                // satellite ".resources.dll" files are not logged.
                if (!File.Exists(assemblyPath))
                {
                    if (!assemblyPath.EndsWith(".resources.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        Trace.WriteLine("Ignore non-existing assembly: " + assemblyPath,
                            "7.LOGSEV");
                        if (args.RequestingAssembly != null)
                        {
                            Trace.WriteLine("Requested by: " + args.RequestingAssembly?.ToString(),
                                "7.LOGSEV");
                        }
                    }
                    return null;
                }

                Trace.WriteLine("Resolving assembly: " + args.Name, "7.LOGSEV");
                if (args.RequestingAssembly != null)
                {
                    Trace.WriteLine("Requested by: " + args.RequestingAssembly?.ToString(),
                        "7.LOGSEV");
                }
                Trace.WriteLine("Resolved AssemblyPath = " + assemblyPath, "6.LOGSEV");

                return Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception while resolving assembly: " + ex.Message,
                    "2.LOGSEV");
                return null;
            }
        }

        /// <summary>
        /// Seeds the shared context and the log severity object first, then adds the registry
        /// references and the shutdown item that depend on the script type.
        /// </summary>
        private void Init(string rootNameSpace, ScriptType scriptType)
        {
            m_ScriptType = scriptType;

            AddAllInternalReferences();
            
            this.m_RootNamespace = rootNameSpace;

            this.m_GlobalItems = new Dictionary<string, object>();
            
            this.m_isExecuting = false;
            this.m_Compile = true;

            AddGlobalItem(g_GlobalContext, GlobalContextId);
            AddGlobalItem(new LogSeverity(), LogSeverityId);

            AddTypeSpecificGlobalItems(scriptType);
        }

        /// <summary>
        /// Calls Dispose(false), which does nothing, so an undisposed engine stays subscribed and
        /// keeps the counter above zero.
        /// </summary>
        ~ScriptEngineCodeDOM()
        {
            this.Dispose(false);
        }

        #region IDisposable Member

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// UnlinkGlobalObjects runs before the dictionary and assembly are cleared, because it
        /// returns early when either is null.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ScriptResolveEventHandler);
                s_ResolveHandlers--;
                if (s_ResolveHandlers == 0)
                {
                    Trace.WriteLine("All ScriptResolveEventHandler are de-registered", "6.LOGSEV");
                    m_References = null;
                }
                this.UnlinkGlobalObjects();
                this.m_GlobalItems = null;
                // Let the GC handle the unloading of these
                m_CompiledAssemby = null;
            }
        }

        /// <summary>
        /// Does nothing when no assembly was compiled. GetType with throwOnError true throws if the
        /// compiled code lacks a ScriptExecutor type.
        /// </summary>
        private void UnlinkGlobalObjects()
        {
            if (m_GlobalItems == null)
            {
                return;
            }

            if(m_CompiledAssemby == null)
            {
                return;
            }
            Type compiled_scriptExec_Type = this.m_CompiledAssemby.GetType(this.m_RootNamespace + ".ScriptExecutor", true);
            ConstructorInfo constructor = compiled_scriptExec_Type.GetConstructor(new Type[0]);
            // Execute does not keep its ScriptExecutor instance, so this call goes to a newly
            // constructed object of the same type.
            object compiled_scriptExec = constructor.Invoke(null);
            object returnValue = compiled_scriptExec.GetType().InvokeMember("UnlinkGlobalObjects", BindingFlags.InvokeMethod, null, compiled_scriptExec, null);
        }
        #endregion

        #region IScripting Member

        public string LastError
		{
			get{ return GetLastError(this.m_CompilerErrors);}
		}

		/// <summary>
		/// Returns one line per CompilerError, each ending in "\n". It is empty when no compile has
		/// run, the last compile succeeded, the assembly came from the cache (errors are set to
		/// null then), or the compiler reported only warnings.
		/// </summary>
		string GetLastError(CompilerErrorCollection errors)
		{
			if(errors == null)
				return string.Empty;
			if(errors.HasErrors)
			{
				StringBuilder sb = new StringBuilder();
				foreach(CompilerError err in errors)
				{
					sb.AppendFormat("{0}\n", err.ToString());
				}
				return sb.ToString();
			}
			else
				return string.Empty;
		}	

        /// <summary>
        /// Replaces an existing item of the same name. It must be called before Dispose, which sets
        /// the dictionary to null.
        /// </summary>
        public void AddGlobalItem(object item, string name)
        {
            if(this.m_GlobalItems.ContainsKey(name))
                this.m_GlobalItems.Remove(name);
            this.m_GlobalItems.Add(name, item);
        }

        /// <summary>
        /// Writes to the static list, so the reference becomes visible to every live instance and
        /// to the resolve handler.
        /// </summary>
        private void AddReference(string reference)
        {
            AddReference(reference, m_References);
        }
        /// <summary>
        /// Duplicate check is an exact, case-sensitive string comparison.
        /// </summary>
        private static void AddReference(string reference, List<string> references)
        {
            if (!references.Contains(reference))
                references.Add(reference);
        }
        /// <summary>
        /// Adds the executing assembly, every assembly it references and four fixed DLLs from the
        /// application directory; the fixed paths are added whether or not the files exist.
        /// </summary>
        private void AddAllInternalReferences() 
        {
            String scanExecutingDir = Assembly.GetExecutingAssembly().Location;
            String appDir = Path.GetDirectoryName(scanExecutingDir);

            //Add all my referenced assemblies
            Assembly me = Assembly.GetExecutingAssembly();
			this.AddReference(me.Location);
            foreach (AssemblyName aname in me.GetReferencedAssemblies()) 
            {
                // Assembly.Load throws if a referenced assembly cannot be found, and that
                // exception leaves the constructor.
                this.AddReference(Assembly.Load(aname).Location);
            }

			this.AddReference(Path.Combine(appDir, "ScanIndexing.dll"));
            this.AddReference(Path.Combine(appDir, "CommonLibrary_Scan.dll"));
            this.AddReference(Path.Combine(appDir, "ScanProcessing.dll"));
            this.AddReference(Path.Combine(appDir, "ScanDocumentModel.dll"));
	    }


        public void SetCompile(bool compile)
        {
            this.m_Compile = compile;
        }

        /// <summary>
        /// Reads the whole file as text; I/O exceptions propagate to the caller.
        /// </summary>
        public bool CompileFromFile(string fileName)
        {
            String script = File.ReadAllText(fileName);
            return Compile(script);
        }

        /// <summary>
        /// Returns false on compiler errors or on a load failure of the compiled assembly, and true
        /// on success, on a cache hit or when compiling is disabled.
        /// </summary>
        public bool Compile(string script)
        {
            if (!this.m_Compile)
                return true;

            if (!string.IsNullOrEmpty(script) && !script.Contains("@set @position"))
            {
		        script = 
			        string.Format("\n@set @position(file = \"Indexing - {0} \"; line = 1)\r\n{1}\n@set @position(end)\r\n",
                        this.m_ScriptType.ToString(), script);
	        }


            // Cleared before building, so a failed compile leaves the new text, the new errors and
            // a null assembly.
            this.m_FullScript = string.Empty;
            this.m_CompilerErrors = null;
            ScriptBuilderJScript sb = new ScriptBuilderJScript(m_GlobalItems, m_RootNamespace);
           
            // Add global scripts
            sb.BuildScript(script, GetGlobalScript());
            this.m_FullScript = sb.GetScript();
            // The hash is only a quick filter. Full text and joined references are also compared
            // ordinally, so two engines with identical script text but different reference lists
            // get separate assemblies.
            int globalScriptHash = this.m_FullScript.GetHashCode();
            // Joined in list order, so the same references in a different order count as a
            // different cache key.
            string references = string.Join(",", m_References);
            // Compile script if not in cache
            m_CompiledAssemby = null;
            foreach (CompiledAssembly assembly in CompiledAssemblyCache.AssemblyList)
            {
                if (assembly.hash == globalScriptHash && (string.CompareOrdinal(assembly.script, m_FullScript) == 0) && (string.CompareOrdinal(assembly.references, references) == 0))
                {
                    this.m_CompiledAssemby = assembly.assembly;
                    this.m_IsCached = true;
                    break;
                }
            }
            if (m_CompiledAssemby == null)
            {
                this.m_IsCached = false;
                using (CodeDomProvider codeProvider = new Microsoft.JScript.JScriptCodeProvider())
                {
                    CompilerParameters compilerParams = new CompilerParameters();
                    // An executable is required because Execute invokes the assembly's EntryPoint;
                    // it is generated in memory and not written to disk.
                    compilerParams.GenerateExecutable = true;
                    compilerParams.GenerateInMemory = true;
                    compilerParams.IncludeDebugInformation= false;
                    compilerParams.WarningLevel = 3;
                    compilerParams.TreatWarningsAsErrors = false;

                    AddReferencesToCompilerParameters(compilerParams, m_References);

                    // The collection also holds warnings; only real errors make Compile return
                    // false.
                    CompilerResults results = codeProvider.CompileAssemblyFromSource(compilerParams, m_FullScript);
                    this.m_CompilerErrors = results.Errors;
                    if (m_CompilerErrors.HasErrors)
                        return false;
 
                    // Reading CompiledAssembly loads the generated assembly and can throw
                    // FileNotFoundException when its references cannot be loaded; in that case
                    // nothing is cached.
                    try
                    {
                        this.m_CompiledAssemby = results.CompiledAssembly;
                        // Asembly compiled ok: save it to cache for future use
                        CompiledAssembly compiledAssembly = new CompiledAssembly(globalScriptHash, m_FullScript, references, m_CompiledAssemby);
                        CompiledAssemblyCache.AssemblyList.Add(compiledAssembly);
                    }
                    catch (FileNotFoundException)
                    {
                        Trace.WriteLine("Cannot load in memory assembly. This is often the case if referenced assemblies cannot be loaded.", "2.LOGSEV");
                        this.m_CompiledAssemby = null;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A relative reference is replaced by its path under the executable's directory only if
        /// that file exists; otherwise it is passed as given for the compiler to locate. Paths
        /// already added are not added again.
        /// </summary>
        private void AddReferencesToCompilerParameters(CompilerParameters compilerParameters, List<string> references)
        {
            string execDir = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location);
            foreach (string reference in references)
            {
                string assemblyPath = reference;

                if (!Path.IsPathRooted(assemblyPath))
                {
                    string combinedReference = Path.Combine(execDir, reference);

                    if (File.Exists(combinedReference))
                    {
                        assemblyPath = combinedReference;
                    }
                }

                if (!compilerParameters.ReferencedAssemblies.Contains(assemblyPath))
                {
                    compilerParameters.ReferencedAssemblies.Add(assemblyPath);
                }
            }
        }

        /// <summary>
        /// SetGlobalObjects receives one argument per global item, so the item count must fit the
        /// generated method's parameters or InvokeMember throws, which the general handler below
        /// logs and rethrows.
        /// </summary>
        public void Execute()
        {
            if (this.m_CompiledAssemby == null)
                throw new InvalidOperationException("Please compile the script first");
            this.m_isExecuting = true;
            try
            {
                Trace.WriteLine("Execute script type ." + m_ScriptType.ToString(), "7.LOGSEV");

                object[] globalItemsArray = new object[this.m_GlobalItems.Count];
                int i = 0;
                foreach (KeyValuePair<string, object> keyValPair in this.m_GlobalItems)
                {
                    globalItemsArray[i] = keyValPair.Value;
                    i++;
                }
                Type compiled_scriptExec_Type = this.m_CompiledAssemby.GetType(this.m_RootNamespace + ".ScriptExecutor", true);
                ConstructorInfo constructor = compiled_scriptExec_Type.GetConstructor(new Type[0]);
                object compiled_scriptExec = constructor.Invoke(null);
                object returnValue = compiled_scriptExec.GetType().InvokeMember("SetGlobalObjects", BindingFlags.InvokeMethod, null, compiled_scriptExec, globalItemsArray);
                // The entry point is static, hence the null target; it receives one argument, a
                // string array holding a single empty string.
                object[] execParams = { new string[] { "" } };
                this.m_CompiledAssemby.EntryPoint.Invoke(null, execParams);
            }
            catch(ShutdownException)
            {
                //It was not an exception, but we have to stop everything
                Trace.WriteLine("Caught ShutdownException! ReThrowing ...", "4.LOGSEV");
 		        throw;
            }
            catch(ValidationException)
            {
                Trace.WriteLine("Validation failed.", "4.LOGSEV");
                throw;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during script execution!", "2.LOGSEV");

                if (e.InnerException != null)
                {
                    Trace.WriteLine(e.InnerException.Message, "2.LOGSEV");

                    if (e.InnerException is ValidationException)
                        throw new ValidationException(e.InnerException.Message);
                    else if (e.InnerException is ShutdownException)
                        throw new ShutdownException(e.InnerException.Message);
                }
            
                Trace.WriteLine(e.Message, "2.LOGSEV");
                if (e.InnerException != null)
                    throw new Exception(String.Format(StringTable.GetString("ScriptExecutionError"),
                            this.m_ScriptType.ToString(), e.InnerException.Message));

                throw;
            }
		    finally
            {
                // Runs on every exit path, so the flag is false again even when the script throws.
                this.m_isExecuting = false;
            }
        }

        public bool IsExecuting
        {
            get { return m_isExecuting; }
        }
        /// <summary>
        /// Does nothing unless the last compile produced errors; a null or empty title falls back
        /// to the localized "Compiler error" caption.
        /// </summary>
        public void ShowError(IWin32Window parent, string windowTitle)
        {
            if (this.m_CompilerErrors == null || !this.m_CompilerErrors.HasErrors)
                return;

            Trace.WriteLine("Compiler error. Error: " + LastError,
                "2.LOGSEV");

            if (string.IsNullOrEmpty(windowTitle))
                MessageBox.Show(parent, LastError, StringTable.GetString("Compiler error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(parent, LastError, windowTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        /// <summary>
        /// Created once per instance; both the reference list and the global script are read from
        /// this key.
        /// </summary>
        private RegistryConfigNode GetMachineConfig()
        {
            // Lazy init
            if (this.registryMachineConfig == null)
            {
                this.registryMachineConfig =
                    new RegistryConfigNode(
                            RegistryRoot.LocalMachine,
                            "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\GlobalScripts");
            }

            return this.registryMachineConfig;
        }

        /// <summary>
        /// For every type except Global, reads References0, References1 and so on, stopping at the
        /// first missing index. With References0, References1 and References3 present, only the
        /// first two are added, after environment expansion, to the static list. Selection scripts
        /// also get the shutdown exception as a global item.
        /// </summary>
        private void AddTypeSpecificGlobalItems(ScriptType scriptType)
        {
            if (scriptType != ScriptType.Global)
            {
                Trace.WriteLine("Adding references from global script...");
                RegistryConfigNode machineConfig = GetMachineConfig();
                string[] valueNames = machineConfig.GetValueNames();

                for (int i = 0;; i++)
                {
                    string valueName = "References" + i.ToString();
                    int index = Array.IndexOf(valueNames, valueName);

                    if (index < 0)
                    {
                        break;
                    }

                    string reference = machineConfig.GetString(valueName);
                    this.AddReference(Environment.ExpandEnvironmentVariables(reference));
                }
                Trace.WriteLine("Adding references from global script - finished");
            }

            if (scriptType == ScriptType.Selection) 
            {
                AddGlobalItem(new ShutdownException(), ShutdownExceptionId);
            }
        }

        /// <summary>
        /// Read global script from HKLM registry
        /// </summary>
        /// <returns>global script as string</returns>
        private string GetGlobalScript()
        {
            // Read global script from HKLM registry
            // Available registry keys for global scripts:
            // HKLM/NordaZa_Archive/Scan/HKLM/GlobalScripts
            if (this.m_ScriptType != ScriptType.Global)
            {
                // Global scripts get an empty string so the global script is not merged into
                // itself. A missing "Script" value also yields an empty string, while other
                // exceptions from the registry read propagate.
                RegistryConfigNode machineConfig = GetMachineConfig();
                string rawGlobalScript = String.Empty;

                try
                {
                    rawGlobalScript = machineConfig.GetString("Script");
                }
                catch (MissingValueException)
                {
                    return String.Empty;
                }

                return rawGlobalScript;
            }
            return String.Empty;
        }
        #endregion
    }
}
