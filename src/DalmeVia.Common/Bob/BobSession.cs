/*
 * Lazily created single instance that loads plugins from the pluginsBob folder beside the
 * executing assembly and exposes the application plugin types and a project file path.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
//using DrabeTix.Extraction.Interface.Net;
using DrabeTix.Extraction.Result;
//using DrabeTix.Extraction.ServerLoader;
using ProjectBaseIEE;
using System.IO;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
//using DrabeTix.Extraction.Net;
//using DrabeTix.Extraction.Server.Interface;
using DalmeVia.Common;



namespace Bob
{
    public class BobSession
    {
        /// <summary>
        /// Static, but assigned only in the private constructor, so it stays null until Instance is
        /// first read.
        /// </summary>
        private static PluginManager pluginManager;
        public static BobSession Instance { get { return lazy.Value; } }
        private BobSession()
        {
            pluginManager = new PluginManager(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob"));
        }
        /// <summary>
        /// ToArray returns a fresh array on each call.
        /// </summary>
        public Type[] Applicationplugins { get { return pluginManager.Applicationplugins.ToArray(); } }
        public string RdaProjectFile { get; set; }

        /// <summary>
        /// Lazy's default mode runs the constructor once, even when threads race for Instance.
        /// </summary>
        private static readonly Lazy<BobSession> lazy = new Lazy<BobSession>(() => new BobSession());
    }
}
