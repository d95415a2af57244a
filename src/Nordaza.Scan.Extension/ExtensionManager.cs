/*
 * Finds extension assemblies beside its own assembly, creates an instance of every concrete type
 * implementing IScanExtension, and then acts as one IScanExtension over all of them. The
 * constructor loads the extensions and initializes them straight away with a null application. The
 * main menu merges commands that share a UID into TopLevelGUICommand entries. The tools menu joins
 * each extension's list with separators. Dispose passes disposal on to every extension.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;

using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Extension
{
	public class ExtensionManager : IScanExtension
	{
		private List<IScanExtension> m_extensions;

        private static Assembly LoadAssembly(string fileName)
        {
            AssemblyName an = new AssemblyName(); 
            // Only the simple name is set, so Assembly.Load resolves the assembly by name through
            // normal probing rather than from the file path itself.
            an.Name = Path.GetFileNameWithoutExtension(fileName);

			// The check ignores case, so a name such as "ScanExtensionFoo_Accessor" is skipped;
			// returning null makes the constructor move on to the next file.
			if (an.Name.ToLower().EndsWith("_accessor")) return null;

			return Assembly.Load(an);
        }

		public ExtensionManager(IConfigNode rootNodeHklmHklm, IConfigNode rootNodeHkcuHklm, IConfigNode rootNodeHkcuHkcu, IWin32Window parent)
		{
			string path = Path.GetDirectoryName(this.GetType().Assembly.Location);
			m_extensions = new List<IScanExtension>();
			foreach(string fileName in Directory.GetFiles(path, "ScanExtension*.dll"))
			{
				try
				{
					Trace.WriteLine(String.Format("investigating extension: {0}", fileName));
                    Assembly assm = LoadAssembly(fileName);
                    if (assm == null) continue;

					foreach(Type type in assm.GetTypes())
					{
						// The manager's own type is left out so that it is never created as one of
						// its own extensions.
						if (type.IsClass && !type.IsAbstract && type != typeof(ExtensionManager))
						{
							Type[] intfs = type.GetInterfaces();
							if (Array.IndexOf(intfs, typeof(IScanExtension)) >= 0)
							{
								// If creating one type fails, only that type is skipped; an
								// exception from loading or GetTypes is caught by the outer
								// handler and skips the whole file.
								try
								{
									IScanExtension extension = (IScanExtension)Activator.CreateInstance(type);
									m_extensions.Add(extension);
								}
								catch(Exception ex)
								{
									Trace.WriteLine(ex.Message);
								}
							}
						}
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine(ex.Message);
				}
			}
			// Each extension gets the sub node named after its type's full name under each of the
			// three root nodes.
			Initialize(null, rootNodeHklmHklm, rootNodeHkcuHklm, rootNodeHkcuHkcu, parent);
		}
		~ExtensionManager()
		{
			Dispose(false);
		}
		public IGUICommand[] MainMenuCommands
		{
			get
			{
				ArrayList commands = new ArrayList();
				foreach(IScanExtension extension in m_extensions)
				{
					IGUICommand[] subCommands = extension.MainMenuCommands;
					if (subCommands != null)
					{
						foreach(IGUICommand command in subCommands)
						{
							TopLevelGUICommand exitingCommand = null;
							// Casting each item to TopLevelGUICommand holds because this loop adds
							// only TopLevelGUICommand objects to the list.
							foreach(TopLevelGUICommand existing in commands)
							{
								if (existing.UID == command.UID)
								{
									exitingCommand = existing;
									break;
								}
							}
							if (exitingCommand != null)
							{
								// Example: two extensions both supply UID "File", with subcommands
								// [A] and [B]; the result is one entry holding A, a separator,
								// then B. A separator is added only when the existing entry
								// already has items.
								if (exitingCommand.SubCommands.Length != 0)
									exitingCommand.AddCommands(new IGUICommand[]{new SimpleGUICommand()});
								exitingCommand.AddCommands(command.SubCommands);
							}
							else commands.Add(new TopLevelGUICommand(command));
						}
					}
				}
			
				return commands.ToArray(typeof(IGUICommand)) as IGUICommand[];
			}
		}
		public IGUICommand[] ToolsMenuCommands
		{
			get
			{
				ArrayList commands = new ArrayList();
				foreach(IScanExtension extension in m_extensions)
				{
					IGUICommand[] subCommands = extension.ToolsMenuCommands;
					if (subCommands != null && subCommands.Length > 0)
					{
						// The separator goes between the groups of different extensions and never
						// before the first group; extensions with null or empty lists add nothing.
						// Example: [a,b] and [c] give a, b, separator, c.
						if (commands.Count > 0) commands.Add(new SimpleGUICommand());
						commands.AddRange(subCommands);
					}
				}
			
				return commands.ToArray(typeof(IGUICommand)) as IGUICommand[];
			}
		}
		public void Initialize(IScanApplication application, IConfigNode rootNodeHklmHklm, IConfigNode rootNodeHkcuHklm, IConfigNode rootNodeHkcuHkcu, IWin32Window parent)
		{
			foreach(IScanExtension extension in m_extensions)
				extension.Initialize(application, rootNodeHklmHklm.GetSubNode(extension.GetType().FullName), rootNodeHkcuHklm.GetSubNode(extension.GetType().FullName), rootNodeHkcuHkcu.GetSubNode(extension.GetType().FullName), parent);
		}

		#region IDISPOSABLE
		public void Dispose()
		{
			Dispose(true);
		}
		protected virtual void Dispose(bool disposing)
		{
			// The finalizer passes false and so disposes nothing. Setting the list to null makes a
			// second Dispose call do nothing.
			if (disposing && m_extensions != null)
			{
				foreach(IDisposable extension in m_extensions)
					extension.Dispose();

				m_extensions.Clear();
				m_extensions = null;
			}
		}
		#endregion
	}
}
