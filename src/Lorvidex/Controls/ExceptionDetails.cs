/*
 * Presents an exception together with the application's state for display: the root exception, its
 * chain of inner exceptions, the assemblies loaded in the current AppDomain and the modules of a
 * module catalog. Every property is computed afresh on each read, so a view or report sees the
 * state at the moment it asks. The text properties build a plain-text report, while the collection
 * properties suit data binding.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using Microsoft.Practices.Composite.Modularity;

namespace Lorvidex.Controls
{
	class ExceptionDetails
	{
		private IModuleCatalog catalog;

		/// <summary>
		/// The exception must be non-null for Message, StackTrace and Details to work. The catalog
		/// may be null, in which case the module properties report nothing.
		/// </summary>
		public ExceptionDetails(Exception exception, IModuleCatalog catalog)
		{
			RootException = exception;
			this.catalog = catalog;
		}

		public ObservableCollection<Exception> Exceptions
		{
			get
			{
				ObservableCollection<Exception> exceptions = new ObservableCollection<Exception>();
				// Walks from the root outward through InnerException, so index 0 is the outermost
				// exception. For example, a wrapper around an IOException yields two entries.
				for (Exception ex = this.RootException; ex != null; ex = ex.InnerException)
				{
					exceptions.Add(ex);
				}
				return exceptions;
			}
		}

		public Exception RootException { get; private set; }

		public string Message
		{
			get { return this.RootException.Message; }
		}

		public string StackTrace
		{
			get { return this.RootException.StackTrace; }
		}

		public string Details
		{
			get
			{
				StringBuilder details = new StringBuilder();

				// Each link of the chain adds a line with its type name and a colon, then an
				// indented line with its message, outermost first.
				for (Exception ex = this.RootException; ex != null; ex = ex.InnerException)
				{
					details.AppendLine(ex.GetType().ToString() + ":");
					details.AppendLine("   " + ex.Message);
				}

				// Source and stack trace come only from the root, not from any inner exception.
				details.AppendLine("Source:");
				details.AppendLine("   " + this.RootException.Source);
				details.AppendLine("StackTrace:");
				details.AppendLine(this.RootException.StackTrace);
				return details.ToString();
			}
		}

		public string LoadedAssembliesString
		{
			get
			{
				// This is a snapshot taken at read time, so assemblies loaded later appear only on
				// the next read.
				var assemblies = AppDomain.CurrentDomain.GetAssemblies();
				StringBuilder result = new StringBuilder();
				foreach (Assembly assembly in assemblies)
				{
					AssemblyDescriptor descriptor = new AssemblyDescriptor(assembly);
					result.AppendLine(descriptor.FileName);
					result.AppendLine("   Path: " + descriptor.Path);
					result.AppendLine("   Details: " + descriptor.Description);
				}

				return result.ToString();
			}
		}

		public ObservableCollection<AssemblyDescriptor> LoadedAssemblies
		{
			get
			{
				var assemblies = new ObservableCollection<AssemblyDescriptor>();
				var appAssemblies = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly assembly in appAssemblies)
				{
					assemblies.Add(new AssemblyDescriptor(assembly));
				}

				return assemblies;
			}
		}

		public string LoadedModulesString
		{
			get
			{
				// With no catalog this returns null, unlike LoadedModules, which returns an empty
				// collection. Appending null to a StringBuilder adds nothing, so a report built
				// from it has an empty modules section.
				if (catalog == null)
				{
					return null;
				}

				StringBuilder result = new StringBuilder();

				foreach (var module in this.catalog.Modules)
				{
					// Each module adds its Ref line, followed by indented name, type and state
					// lines.
					result.AppendLine(module.Ref);
					result.AppendLine("   Name: " + module.ModuleName);
					result.AppendLine("   Type: " + module.ModuleType);
					result.AppendLine("   State: " + module.State.ToString());
				}

				return result.ToString();
			}
		}

		public ObservableCollection<ModuleDescriptor> LoadedModules
		{
			get
			{
				var assemblies = new ObservableCollection<ModuleDescriptor>();
				if (this.catalog == null)
				{
					return assemblies;
				}

				foreach (ModuleInfo module in this.catalog.Modules)
				{
					assemblies.Add(new ModuleDescriptor(module));
				}

				return assemblies;
			}
		}
	}
}
