/*
 * Process-wide entry point to plugins: a lazily created singleton that holds the plugin directory
 * and a registry built from it. GetPlugin and GetPluginsForExtension look up manifests in that
 * registry and ask each for its cached executable object, so repeated calls return the same plugin
 * instances. The directory must be set before the registry is first used, because the registry
 * reads it only once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Collections;
using DrabeTix.Ide;

namespace DrabeTix.Ide
{
    public class Platform
    {
        #region Fields
        private static Platform instance;

        private IPluginRegistry pluginRegistry;

        private string pluginDirectory = "";
        #endregion

        #region Construction
        /// <summary>
        /// Protected so only derived classes create extra instances; everyone else goes through
        /// Instance.
        /// </summary>
        protected Platform()
        {
            // Goes through the setter, so the default becomes a "plugins" folder beside this
            // assembly.
            PluginDirectory = "plugins";
        }

        #endregion

        #region Properties
        /// <summary>
        /// Created on first access and kept for the life of the process.
        /// </summary>
        public static Platform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Platform();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the directory containing the plugins. If it is a relative path it
        /// is assumed to be relative to the directory of the executing assembly.
        /// </summary>
        public string PluginDirectory
        {
            get
            {
                return pluginDirectory;
            }

            set
            {
                string path = value;
                // An empty value falls back to the default folder name.
                if (path == String.Empty)
                {
                    path = "plugins";
                }

                // A relative value like "ext" becomes "<assembly directory>/ext"; rooted paths are
                // stored as given.
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
                }

                pluginDirectory = path;
            }
        }

        /// <summary>
        /// Built on first access from the directory current at that moment; later PluginDirectory
        /// changes do not affect an existing registry.
        /// </summary>
        public IPluginRegistry PluginRegistry
        {
            get
            {
                if (pluginRegistry == null)
                {
                    // The registry constructor throws when the directory is missing; the field
                    // then stays null and the next access tries again.
                    pluginRegistry = new PluginRegistry(pluginDirectory);
                }

                return pluginRegistry;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get the specified plugin.
        /// </summary>
        public object GetPlugin(string plugin)
        {
            // An unknown plugin name fails before any creation is attempted.
            if (this.PluginRegistry.GetManifest(plugin) == null)
            {
                throw new Exception(String.Format("Manifest for plug-in '{0}' was not found!", plugin));
            }

            try
            {
                return this.PluginRegistry.GetManifest(plugin).CreateExecutableExtension();
            }
            catch (Exception e)
            {
                // Any creation error, including a missing required plugin, is wrapped with the
                // requested plugin name.
                throw new Exception(String.Format("An error occurred creating plug-in '{0}':", plugin), e);
            }
        }

        /// <summary>
        /// Return all the vendors for the specified Extension Point.
        /// </summary>
        public ArrayList GetPluginsForExtension(string plugin, string extensionPoint)
        {
            // One object per manifest implementing the extension, in registry order; an empty list
            // when none do. A failing creation aborts the whole call.
            ArrayList plugins = new ArrayList();

            ArrayList manifests = this.PluginRegistry.GetManifestsFor(plugin, extensionPoint);
            foreach (IManifest manifest in manifests)
            {
                plugins.Add(manifest.CreateExecutableExtension());
            }

            return plugins;
        }

        /// <summary>
        /// Get commandline parameters the way System.Environment 
        /// or AppDomain is giving them to the application.
        /// </summary>
        public string[] CommandlineParameters
        {
            get
            {
                // The first element is the program itself, followed by the arguments.
                return Environment.GetCommandLineArgs();
            }
        }

        public void Shutdown()
        {
            return;
        }
        #endregion
    }
}
