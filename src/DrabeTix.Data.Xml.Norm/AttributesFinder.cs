using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// Finds the types that carry an attribute in the assemblies of a folder (relative to the
    /// application's folder): the assemblies that define the attribute or refer to its assembly.
    /// </summary>
    public static class AttributesFinder
    {
        public static Type[] GetTypes(string path, Type attributeType)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            string attributeAssembly = attributeType.Assembly.GetName().Name;
            List<Type> types = new List<Type>();
            List<string> files = new List<string>(Directory.GetFiles(folder, "*.dll"));
            files.AddRange(Directory.GetFiles(folder, "*.exe"));
            foreach (string file in files)
            {
                Type[] assemblyTypes;
                try
                {
                    Assembly assembly = Load(file);
                    if (assembly != attributeType.Assembly && !Array.Exists(assembly.GetReferencedAssemblies(), delegate(AssemblyName name) { return name.Name == attributeAssembly; }))
                        continue;
                    assemblyTypes = assembly.GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in assemblyTypes)
                {
                    if (type.IsDefined(attributeType, false))
                        types.Add(type);
                }
            }
            return types.ToArray();
        }

        /// <summary>
        /// An assembly already loaded under the file's name is taken, so its types stay the ones
        /// the callers hold.
        /// </summary>
        private static Assembly Load(string file)
        {
            string name = AssemblyName.GetAssemblyName(file).FullName;
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.FullName == name)
                    return loaded;
            }
            return Assembly.LoadFrom(file);
        }
    }
}
