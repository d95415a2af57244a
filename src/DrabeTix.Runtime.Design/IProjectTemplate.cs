/*
 * Declares an empty class, despite its interface-style name, with only a public parameterless
 * constructor and no fields, properties or behavior of its own.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Ide.Workspace;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.ApplicationEnvironment;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Server;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml.Resolving;
using DrabeTix.Runtime.Services;
using DrabeTix.Runtime.Design.Properties;

namespace DrabeTix.Runtime.Design
{
    public class IProjectTemplate
    {
        public IProjectTemplate()
        { }
      }
    }
