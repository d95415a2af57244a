/*
 * Collects plugin types by scanning assemblies and sorting each type into a list by its base class
 * or interface. Under one specific host process it first locates the engine assembly and keeps a
 * configuration type from it. The scan covers three fixed DLLs next to the executing assembly, the
 * executing assembly itself and every DLL in the plugin folder; an assembly already loaded from
 * the same path is reused, otherwise it is loaded once. All the work happens in the constructor,
 * so the lists are complete once it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    public class PluginManager
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(PluginManager));
        
        /// <summary>
        /// Gets application, document, params and output group types; control types go only to
        /// Practicecontrolplugins.
        /// </summary>
        public List<Type> Plugins { get; private set; }
        public List<Type> Practicecontrolplugins { get; private set; }
        public List<Type> Applicationplugins { get; private set; }
        public List<Type> Functionplugins { get; private set; }
        public List<Type> Practiceplugins { get; private set; }
        /// <summary>
        /// Set only under the specific host; otherwise it stays null, and it is also null if the
        /// engine lacks the type.
        /// </summary>
        public Type CloudRecoType { get; private set; }

        public PluginManager(string pluginFolder)
        {
            Plugins = new List<Type>();
            Practicecontrolplugins = new List<Type>();
            Practiceplugins = new List<Type>();
            Applicationplugins = new List<Type>();
            Functionplugins = new List<Type>();

            if (AppDomain.CurrentDomain.FriendlyName == "Lorvidex.DalmeVia.Advanced.exe")
            {
                Assembly assEngine = null;
                
                // find IES.Engine.dll
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Reading an assembly's location can throw; any exception here just skips that
                    // assembly.
                    try
                    {
                        if (!a.IsDynamic)
                        {
                            if (a.Location.EndsWith("IES.Engine.dll"))
                            {
                                assEngine = a;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                if (assEngine == null)
                {
                    // Not loaded yet: the engine is expected in the parent directory of
                    // pluginFolder.
                    assEngine = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(pluginFolder), "IES.Engine.dll"));
                }

                CloudRecoType = assEngine.GetType("IES.Runtime.IESConfiguration");
            }

            // add Bob plugins
            string AssLoc = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var DLLs = new List<string>
            {
                Path.Combine(AssLoc, "BobFunctions.dll"),
                Path.Combine(AssLoc, "BobSettingsGUI.dll"),
                Path.Combine(AssLoc, "BobInvoiceBase.dll"),
                // the Bob functions and the applications are built into this assembly
                Assembly.GetExecutingAssembly().Location
            };

            // add pugins
            if (Directory.Exists(pluginFolder))
            {
                // Searches the top directory only, not subfolders.
                DLLs.AddRange(Directory.GetFiles(pluginFolder, "*.dll"));
            }

            foreach (var DLL in DLLs)
            {
                Assembly ass = null;
                
                // check whether DLL is already loaded
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        if (!a.IsDynamic)
                        {
                            // Exact string comparison of paths, so a path spelled differently
                            // counts as not loaded.
                            if (a.Location == DLL)
                            {
                                ass = a;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                
                if (ass == null)
                {
                    if (!File.Exists(DLL))
                    {
                        // A missing DLL, such as an absent fixed one, is skipped without error.
                        continue;
                    }
                    // load DLL once
                    ass = Assembly.LoadFrom(DLL);
                }

                // process assemblies and find interfaces and classes of plugins
                try
                {
                    // Checks run in order and the first match wins, so a type that is both an
                    // application and a control counts only as an application.
                    foreach (var t in ass.GetTypes())
                    {
                        // Types already collected are not sorted again.
                        if (!Plugins.Contains(t))
                        {
                            // The name check includes the type itself, so the named base class
                            // also matches.
                            if (IsSubclassOf(t, "DalmeVia.Common.BobApplicationBase"))
                            {
                                Applicationplugins.Add(t);
                                Plugins.Add(t);
                            }
                            else if (t.GetInterface("IBobControlInterface") != null)
                            {
                                Practicecontrolplugins.Add(t);
                            }
                            else if (IsSubclassOf(t, "DalmeVia.Common.BobDocument"))
                            {
                                Plugins.Add(t);
                            }
                            else if (t.IsSubclassOf(typeof(BobParams)))
                            {
                                Practiceplugins.Add(t);
                                Plugins.Add(t);
                            }
                            else if (t.IsSubclassOf(typeof(OutputGroup)))
                            {
                                Functionplugins.Add(t);
                                Plugins.Add(t);
                            }
                        }
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    Exception eex = ex;
                    
                    // Logs the message of each loader failure, then walks the InnerException chain
                    // until it ends.
                    do
                    {
                        if (eex is ReflectionTypeLoadException)
                        {
                            foreach (var inner in ((ReflectionTypeLoadException)eex).LoaderExceptions)
                            {
                                trace.WriteError(inner.Message);
                            }
                        }
                        else
                        {
                            trace.WriteError(eex.Message);
                        }
                        eex = eex.InnerException;
                    }
                    while (eex != null);

                    // Rethrown after logging, so the constructor fails and later DLLs are not
                    // scanned.
                    throw ex;
                }

            }
        }

        // check whether class is subclass of baseClassName
        private static bool IsSubclassOf(Type t, string baseClassName)
        {
            // Walks up the BaseType chain comparing full names rather than Type identity, so a
            // base class loaded from a separate copy of its assembly still matches; returns false
            // on reaching object's null base.
            while (t != null)
            {
                if (t.FullName == baseClassName)
                {
                    return true;
                }
                t = t.BaseType;
            }
            return false;
        }
    }

}
