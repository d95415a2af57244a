/*
 * Locates and loads a native img.dll into the process once. It chooses between a copy in a given
 * or default directory and a copy in a directory read from the registry through
 * RegistryEx.GetValue6432. Load stores the chosen file's version and origin in shared static
 * fields, which the public properties expose. The setters let other code overwrite these fields,
 * including Loaded.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;

namespace DrabeTix.ApplicationEnvironment
{
	public class ImagePlugin
	{
		/// <summary>
		/// Set only when LoadLibrary returns a nonzero handle; while it is false, every Load call
		/// repeats the whole search.
		/// </summary>
		static bool loaded = false;
		static Version version = new Version(0, 0, 0, 0);
		/// <summary>
		/// True when the registry-located copy was chosen, false for the default copy.
		/// </summary>
		static bool isPlugin = false;

		protected ImagePlugin()
		{

		}

		[DllImport("kernel32.dll")]
		private static extern int LoadLibrary(string lpLibFileName);

		public static bool Loaded
		{
			get { return loaded; }
			set { loaded = value; }
		}

		public static Version Version
		{
			get { return version; }
			set { version = value; }
		}

		public static bool IsPlugin
		{
			get { return isPlugin; }
			set { isPlugin = value; }
		}

		/// <summary>
		/// A null or empty directory searches the executing assembly's directory and then a fixed
		/// subfolder of it; a nonempty directory is checked alone with no fallback. Any failure,
		/// including a null FileVersion or one that Version cannot parse, is rethrown wrapped with
		/// the chosen path, or "null" if none was chosen yet.
		/// </summary>
		public static void Load(string defaultDirectory)
		{
			string path = null;

			if (!loaded)
			{
				try
				{
					string imgFile = null;
					string pluginFile = null;
					Version imgVersion = null;
					Version pluginVersion = null;

					// default img.dll
					{
						if (string.IsNullOrEmpty(defaultDirectory))
						{
							defaultDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
							imgFile = Path.Combine(defaultDirectory, "img.dll");
							if (!File.Exists(imgFile))
							{
								defaultDirectory = Path.Combine(defaultDirectory, "DSE\\bin");
								imgFile = Path.Combine(defaultDirectory, "img.dll");
								if (!File.Exists(imgFile))
								{
									imgFile = null;
								}
							}
						}
						else
						{
							imgFile = Path.Combine(defaultDirectory, "img.dll");
							if (!File.Exists(imgFile))
							{
								imgFile = null;
							}
						}

						if (!string.IsNullOrEmpty(imgFile))
						{
							FileVersionInfo imgFileVersionInfo = FileVersionInfo.GetVersionInfo(imgFile);
							imgVersion = new Version(imgFileVersionInfo.FileVersion.Replace(",", "."));
						}
					}

					// img plugin
					{
						// The plugin candidate exists only when this registry value is present and
						// img.dll is found in that directory.
						object installDirectory = RegistryEx.GetValue6432("SOFTWARE\\AlraVia\\Capture Common", "ImgPluginInstallDir");
						if (installDirectory != null)
						{
							pluginFile = Path.Combine(installDirectory.ToString(), "img.dll");
							if (!File.Exists(pluginFile))
							{
								pluginFile = null;
							}
						}

						if (!string.IsNullOrEmpty(pluginFile))
						{
							FileVersionInfo pluginFileVersionInfo = FileVersionInfo.GetVersionInfo(pluginFile);
							pluginVersion = new Version(pluginFileVersionInfo.FileVersion.Replace(",", "."));
						}
					}

					if (string.IsNullOrEmpty(imgFile) && string.IsNullOrEmpty(pluginFile))
					{
						throw new Exception("Cannot load 'img.dll', file not found.");
					}

					if (string.IsNullOrEmpty(imgFile))
					{
						path = pluginFile;
						version = pluginVersion;
						isPlugin = true;
					}
					else if (string.IsNullOrEmpty(pluginFile))
					{
						path = imgFile;
						version = imgVersion;
						isPlugin = false;
					}
					else
					{
						if (imgVersion.CompareTo(pluginVersion) >= 0)
						{
							path = imgFile;
							version = imgVersion;
							isPlugin = false;
						}
						else
						{
							path = pluginFile;
							version = pluginVersion;
							isPlugin = true;
						}
					}

					// A zero handle leaves loaded false without throwing, though version and
					// isPlugin have already been updated.
					if (LoadLibrary(path) != 0)
					{
						loaded = true;
					}
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format("Cannot load 'img.dll' from '{0}'", path == null ? "null" : path), ex);
				}
			}
		}
	}
}
