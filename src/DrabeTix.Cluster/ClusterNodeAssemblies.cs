using System;
using System.IO;
using System.Collections;
using System.Reflection;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node assembly utility class
	/// </summary>
	public class ClusterNodeAssemblies
	{
		/// <summary>
		///		Returns all cluster node types that are located in the specified assembly
		/// </summary>
		/// <param name="assemblyName">
		///		Name of the assembly
		/// </param>
		public static TypeCollection GetServiceTypes(string assemblyName)
		{
			// Throws a wrapping exception with the file name when the assembly cannot be loaded,
			// so callers see which file failed.
			Assembly assembly = LoadAssembly(assemblyName);
			TypeCollection serviceTypes = new TypeCollection();
			foreach (Type type in assembly.GetTypes())
			{
				// The interface is matched by full name, so a type implementing an interface of
				// the same full name from another loaded copy also qualifies.
				if (type.IsClass && type.GetInterface(typeof(IClusterNodeObject).FullName)!=null)
				{
					// assembly contains ICluster implementation, check for attribute
					object[] attributes = type.GetCustomAttributes(false);
					foreach (Attribute attribute in attributes)
					{
						// Attributes are compared by full type name rather than by type identity,
						// so a copy of the attribute loaded from another location is still
						// recognized.
						if (attribute.GetType().FullName == typeof(ClusterNodeObjectAttribute).FullName)
						{
							// Adds the type once per matching attribute, so a type carrying the
							// attribute more than once would be listed more than once.
							serviceTypes.Add(type);
						}
					}
				}
			}
			return serviceTypes;
		}

		/// <summary>
		///		Returns absolute file paths of all cluster node assemblies that match the specified search pattern
		/// </summary>
		/// <param name="searchPattern">
		///		Search pattern
		/// </param>
		public static string[] GetServiceAssemblies(string searchPattern)
		{
			ArrayList serviceAssemblies = new ArrayList();
			ArrayList searchPaths = new ArrayList();
			// The current folder is searched first, before any configured node folders.
			searchPaths.Add(".");				// current and cluster node folders due to performance optimization
			// An empty ClusterNodesPath yields one empty entry, which GetFullPath rejects, so only
			// the current folder is searched.
			foreach (string clusterNodesPath in ClusterNodeDictionary.ClusterNodesPath.Split(';'))
			{
				try
				{
					// GetFullPath is used only to validate the entry; the unresolved relative path
					// is what gets added.
					string fullPath = Path.GetFullPath(clusterNodesPath);
					if (fullPath!=string.Empty)
					{
						searchPaths.Add(clusterNodesPath);
					}
				}
				catch {}
			}
			foreach (string searchPath in searchPaths)
			{
				// A search path that does not exist is skipped.
				if (!Directory.Exists(searchPath))
				{
					continue;
				}
				string[] files = Directory.GetFiles(searchPath, searchPattern);
				foreach (string file in files)
				{
					// Files that fail to load or contain no node types are skipped silently.
					try
                    {
						TypeCollection clusterNodeObjectTypes = GetServiceTypes(file);						
						if (clusterNodeObjectTypes==null || clusterNodeObjectTypes.Count<=0)
						{
							continue;
						}
					}
					catch {continue;}
					// Files found in the current folder are returned by bare file name, others
					// by path as given.
					if (searchPath == ".")
					{
						serviceAssemblies.Add(Path.GetFileName(file));
					}
					else
					{
						serviceAssemblies.Add(file);
					}
				}
			}
			return (string[])serviceAssemblies.ToArray(typeof(string));
		}

		/// <summary>
		///		Returns all cluster node types that are declared in cluster node assemblies that match the specified search pattern
		/// </summary>
		/// <param name="searchPattern">
		///		Search pattern
		/// </param>
		public static TypeCollection GetAllServiceTypes(string searchPattern)
		{
			TypeCollection serviceTypes = new TypeCollection();
			// Each matching assembly is loaded twice overall, once here to filter and once below
			// to collect its types.
			string[] serviceAssemblies = GetServiceAssemblies(searchPattern);
			foreach (string  serviceAssembly in serviceAssemblies)
			{
				foreach(Type type in GetServiceTypes(serviceAssembly))
				{
					serviceTypes.Add(type);
				}
			}
			return serviceTypes;
		}

		/// <summary>
		///		Returns the name of the specified cluster node assembly
		/// </summary>
		/// <param name="clusterNodeObjectType">
		///		Cluster node type
		/// </param>
		public static string GetAssemblyName(Type clusterNodeObjectType)
		{
			// Builds the file name from the simple assembly name, assuming a ".dll" extension even
			// for executables.
			return Path.GetFileName(clusterNodeObjectType.Assembly.GetName().Name) + ".dll";
		}

		/// <summary>
		///		Returns the cluster node type specified by the full type name
		/// </summary>
		/// <param name="serviceType">
		///		Full type name
		/// </param>
		/// <param name="searchPattern">
		///		Search pattern to specifiy cluster node assemblies that are searched within for optimized performance
		/// </param>
		public static Type GetType(string serviceType, string searchPattern)
		{
			// Scans every matching assembly on each call; returns null when no type's full name
			// matches.
			TypeCollection clusterNodeObjectTypes = GetAllServiceTypes(searchPattern);
			foreach (Type type in clusterNodeObjectTypes)
			{
				if (type.FullName == serviceType)
				{
					return type;
				}
			}
            return null;
		}

		private static Assembly LoadAssembly(string assemblyName)
		{
			try
			{
				return Assembly.LoadFrom(assemblyName);
			}
			catch(Exception exc)
			{
                throw new Exception(string.Format("Loading assembly \"{0}\" failed.", assemblyName), exc);
			}
		}
	}
}
