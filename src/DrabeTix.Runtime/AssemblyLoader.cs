/*
 * Loads plugin assemblies and creates objects from them, through one shared instance that keeps an
 * ordered list of resolvers. The resolvers are used both to find files and to answer the runtime's
 * assembly-resolve requests. CreateObject, LoadAssemby and GetAttributes each attach the private
 * resolve handler for the length of their call and detach it in a finally block. While attached,
 * that handler records the file of every assembly it loads and the name of every one it cannot
 * find. Callers can read these records through GetResolvedAssemblies and GetUnresolvedAssemblies.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// The AssemblyLoader constains functionality to
	/// -resolve files
	/// -create components
	/// -load assemblies ...
	/// </summary>
	public class AssemblyLoader
	{
      private static AssemblyLoader instance;
      private bool enableGlobalResolving;

      /// <summary>
      /// Runs before the first use of the class. Reading AssemblyResolver.Instance constructs that
      /// resolver, whose constructor hooks its own handler to the domain for the life of the
      /// process.
      /// </summary>
      static AssemblyLoader()
      {  
         ImagePlugin.Load(null);
			AssemblyResolver.Instance.Initialize();
      }

		public static AssemblyLoader Instance
		{
			get
			{
            // Created on first access; the constructor is protected, so this is the only way to
            // get an instance outside subclasses.
            if (instance==null)
            {
               instance = new AssemblyLoader();
            }

            return instance;
			}
		}

      protected AssemblyLoader()
      {
      }

      /// <summary>
      /// Resolvers are tried in insertion order, and the first one that returns an existing file
      /// wins.
      /// </summary>
      private List<IAssemblyResolver> m_resolvers             = new List<IAssemblyResolver>();
      /// <summary>
      /// Both lists only grow, and the same name can appear more than once. The getters hand out
      /// these lists themselves, not copies.
      /// </summary>
      private List<string> m_unresolvedAssemblies             = new List<string>();
      private List<string> m_resolvedAssemblies                = new List<string>();

      public void AddResolver(IAssemblyResolver resolver)
      {
         m_resolvers.Add(resolver);
      }
      public void AddResolver(string path)
      {
         // A path already covered by a PathAssemblyResolver is not added twice. The folder match
         // ignores case, so "C:\Plugins" and "c:\plugins" count as the same.
         foreach(IAssemblyResolver resolver in m_resolvers)
         {
            if(resolver is PathAssemblyResolver)
            {
               PathAssemblyResolver pathResolver = (PathAssemblyResolver)resolver;
               if(string.Equals(pathResolver.Folder, path, StringComparison.InvariantCultureIgnoreCase))
               {
                  return;
               }
            }
         }
         
         m_resolvers.Add(new PathAssemblyResolver(path));
      }
      public void RemoveResolver(IAssemblyResolver resolver)
      {
         m_resolvers.Remove(resolver);
      }
      public void RemoveResolver(string path)
      {
         for(int i=0; i<m_resolvers.Count; i++)
         {
            IAssemblyResolver resolver = m_resolvers[i];
            if(resolver is PathAssemblyResolver)
            {
               PathAssemblyResolver pathResolver = (PathAssemblyResolver)resolver;
               if(string.Equals(pathResolver.Folder, path, StringComparison.InvariantCultureIgnoreCase))
               {
                  m_resolvers.Remove(resolver);
                  // Steps the index back because Remove shifted later entries down one place.
                  // Without this, the resolver right after a removed one would be skipped.
                  i--;
               }
            }
         }
      }
      public bool EnableGlobalResolving
      {
         get{
               return enableGlobalResolving;
            }
         set{
               enableGlobalResolving = value;
            }
      }

      public List<string> GetUnresolvedAssemblies()
      {
         return m_unresolvedAssemblies;
      }     
      public List<string> GetResolvedAssemblies()
      {
         return m_resolvedAssemblies;
      }
      public List<IAssemblyResolver> Resolvers
      {
         get{
               return m_resolvers;
            }
      }

      /// <summary>
      /// create a component from the sitemap
      /// </summary>
      /// <param name="d">descriptor from Sitemap</param>
      public IComponent CreateComponent(IDescriptor d)
      {
         return (IComponent)CreateObject(d.Src, d.Assembly); 
      }

      public string FindAssembly(string file)
      {
         string resultFile = String.Empty;
         
         // A relative name is first tried next to the calling assembly. A rooted name leaves
         // resultFile empty, so the existence check fails and only the resolvers are asked.
         if(!Path.IsPathRooted(file))
            resultFile = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), file);
         
         if(File.Exists(resultFile))
            return resultFile;
         
         foreach(IAssemblyResolver resolver in m_resolvers)
         {
            resultFile = resolver.Resolve(file);
            if(File.Exists(resultFile))
               return resultFile;
         }

         // An empty string means that neither the local folder nor any resolver gave an existing
         // file.
         return "";
      }

      public object CreateObject(string type, string assembly)
      {
         // Only empty strings are rejected here; a null argument passes this check.
         if(type==string.Empty || assembly==string.Empty)
         {
            throw new ArgumentNullException("Assembly or Type", "Details Type:" + type + " Assembly:" + assembly);
         }
         object obj = null;
         try
         {
            // Lets dependencies of the target assembly be found through the resolvers while the
            // instance is created.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            string assemblyLocation = string.Empty;

            if (!Path.IsPathRooted(assembly))
            {
				// The base folder here is that of this executing assembly, unlike FindAssembly,
				// which uses the calling assembly's folder.
				assemblyLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assembly);
               if (!File.Exists(assemblyLocation))
               {
                  foreach(IAssemblyResolver resolver in m_resolvers)
                  {
                     assemblyLocation = resolver.Resolve(assembly);
                     if(File.Exists(assemblyLocation))
                     {
                        // gefunden
                        break;
                     }
                  }
               }
            }
            else
            {
               assemblyLocation = assembly;
            }
            
            if (assemblyLocation==string.Empty)
            {
               throw new AssemblyNotFoundException(String.Format("Processor assembly loader cannot resolve the assembly '{0}'.", assembly));
            }

			ObjectHandle objHandle = Activator.CreateInstanceFrom(assemblyLocation, type);
            obj = objHandle.Unwrap();
         }
		   catch(Exception e)
		   {
			   // Reflection wraps an exception thrown by the constructor, so the inner exception
			   // is thrown instead, letting callers see the real cause.
			   if(e.InnerException!=null)throw e.InnerException;
			   throw;
		   }
   	   finally
		   {
			   AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		   }   

         return obj;
      }

      public Assembly LoadAssemby(string assemblyString)
      {
         // Only an empty string is rejected; Assembly.Load handles null and malformed names
         // itself.
         if(assemblyString == string.Empty)
				throw new ArgumentNullException("AssemblyString");
         try
         {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            return Assembly.Load(assemblyString);
         }
         finally
         {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
         }
      }

      /// <summary>
      /// Receives the full display name of the requested assembly and passes it unchanged to each
      /// resolver. It returns null when nothing is found or LoadFrom throws, so the runtime carries
      /// on with its normal failure.
      /// </summary>
      private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
      {
         string assemblyFile = string.Empty;
         bool resolved = false;
         Assembly loadedAssembly = null;
         foreach(IAssemblyResolver resolver in m_resolvers)
         {
            assemblyFile = resolver.Resolve(args.Name);
            if(File.Exists(assemblyFile))
            {
               resolved = true;
               break;
            }
         }

         if(resolved)
         {
            try
            {
               loadedAssembly = Assembly.LoadFrom(assemblyFile);
               m_resolvedAssemblies.Add(assemblyFile);
            }
            catch(Exception)
            {
               loadedAssembly = null;
            }
         }
         else
            m_unresolvedAssemblies.Add(args.Name);

         return loadedAssembly;
      }   

      public ArrayList GetTypesFromDLL(string dll, Type attribute)
      {
         // zuerst Ordner durchsuchen bevor Datei einfach probiert wird
         string assemblyFile = FindAssembly(dll);
         if(assemblyFile != String.Empty)
            dll = assemblyFile;

         if(dll == string.Empty)
				throw new Exception(string.Format("Cannot find assembly '{0}'",dll));

         ArrayList arr = new ArrayList();

         // A failed load is swallowed, so a bad or missing file yields an empty list rather than
         // an exception.
         try
         {
            Assembly assembly
				= Assembly.LoadFrom(dll);			
            arr.AddRange(GetAttributes(assembly,attribute));
         }
         catch(Exception)
         {   
         }
         return arr;
      }

      public ArrayList GetAttributes(Assembly assembly, Type attribute)
      {
       	ArrayList arr = new ArrayList();
         try
         {
            // Reading attribute data can require loading referenced assemblies, which this handler
            // finds through the resolvers.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            Type[] types = null;
            try
            {
				types = assembly.GetTypes();				
            }
            catch(ReflectionTypeLoadException e)
            {
               // When some types fail to load, the exception still carries the array with null
               // entries for the failures. The loop below skips those entries.
               types = e.Types;
            }

            foreach(Type t in types)
            {
               if(t==null)continue;

					// CustomAttributeData describes attributes without running their constructors,
					// so attribute types that cannot be instantiated here are still read.
					IList<CustomAttributeData> attributes
					= CustomAttributeData.GetCustomAttributes(t);

					foreach(CustomAttributeData ad in attributes)
					{
						// Matches by full type name rather than Type identity. An attribute type
						// from a separately loaded copy of its assembly therefore still matches.
						if(attribute.FullName
						== ad.Constructor.ReflectedType.FullName)
						{
							arr.Add(new AttributeItem(t,ad,ad.Constructor.ReflectedType));
						}
					}
            }

            return arr;
         }
         catch(Exception)
         {
            return arr;
         }
         finally
		   {
			    AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		   }          
      }
   }
}
