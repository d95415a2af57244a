/*
 * Loads each file in a folder that matches a search pattern into the reflection-only context. For
 * each exported type, it collects each custom attribute whose type's full name matches the
 * requested attribute. GetTypesFromLocation loads the files, GetAttributes scans one assembly at a
 * time, and the resolve handler loads dependencies while a scan runs.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;

namespace DrabeTix.Cluster.Gui
{
	//Finds types carrying a given attribute in assemblies on disk
	public class AttributesManager
	{
		public static AttributeItem [] GetTypesFromLocation(string folder, string searchPattern, Type attribute)
		{
			ArrayList attributeList = new ArrayList();
			ArrayList assemblyList = new ArrayList();

            //Load assemblies from files on disk
			foreach(string file in System.IO.Directory.GetFiles(folder, searchPattern))
			{
				// A file that is not a loadable assembly throws here and is skipped, so one bad
				// file does not stop the others from loading.
				try
				{
                    Assembly assembly = Assembly.ReflectionOnlyLoadFrom(file);
					assemblyList.Add(assembly);
				}
				catch(System.Exception){}
			}
			//Get attribute items for every assembly
			foreach(Assembly assembly in assemblyList)
				attributeList.AddRange(AttributesManager.GetAttributes(assembly, attribute));

		    //Return items
			return (AttributeItem[])attributeList.ToArray(typeof(AttributeItem));
		}
		/// <summary>
		/// Returns the matches found so far even when the scan throws, so a failing assembly can
		/// yield a partial list rather than none.
		/// </summary>
		private static ArrayList GetAttributes(Assembly assembly, Type attribute)
		{
			ArrayList attributeList = new ArrayList();
			try
			{
                // Reading exported types and attribute data can require dependent assemblies. The
                // handler supplies them only for the span of this scan, and the finally block
                // removes it again; a new delegate for the same static method matches the one
                // added.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new System.ResolveEventHandler(CurrentDomain_ReflectionOnlyAssemblyResolve);

				//Get exported types from the assembly
				Type[] exportedTypes = assembly.GetExportedTypes();
				foreach(Type type in exportedTypes)
				{
					//Get custom attributes of every type
                    foreach (CustomAttributeData customAttributeData in CustomAttributeData.GetCustomAttributes(type))
					{
                        // Reflection-only types are distinct objects from runtime types, so the
                        // match is made by full name rather than by Type equality. The
                        // constructor's ReflectedType is the attribute class itself.
                        if (attribute.FullName == customAttributeData.Constructor.ReflectedType.FullName)
						{
							attributeList.Add(new AttributeItem(type, customAttributeData, customAttributeData.Constructor.ReflectedType));
						}
					}
				}
				return attributeList;
			}
			catch(System.Exception)
			{
				return attributeList;
			}
            finally
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= new System.ResolveEventHandler(CurrentDomain_ReflectionOnlyAssemblyResolve);
            }
		}

        static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                string filename = args.Name;
                // args.Name is the display name of the requested assembly; returning null on
                // failure lets the load that triggered the event fail.
                return Assembly.ReflectionOnlyLoad(filename);
            }
            catch
            {
                return null;
            }
        }
	}
	
	//An item which holds a type and one of its custom attributes
	public class AttributeItem
	{
		private Type type;
		private Type attributeType;
        private CustomAttributeData customAttributeData;
        
		/// <summary>
		/// Pairs one matched type with the raw attribute data, including its constructor arguments,
		/// and the attribute's type.
		/// </summary>
		public AttributeItem(Type mType, CustomAttributeData mCustomAttributeData, Type mAttributeType)
		{
			this.type = mType;
			this.attributeType = mAttributeType;
            this.customAttributeData = mCustomAttributeData;
		}
		public Type Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		public Type AttributeType
		{
			get
			{
				return this.attributeType;
			}
			set
			{
				this.attributeType = value;
			}
		}

        public CustomAttributeData CustomAttributeData
		{
			get
			{
                return this.customAttributeData;
			}
			set
			{
                this.customAttributeData = value;
			}
		}
	}
}
