/*
 * Holds the registration data for one kind of project object: its type name, implementation class,
 * base type name, and either an entity type name or XML tag names. It also holds the constructors
 * used to create or parse instances. Each static factory fills a different subset of fields and
 * resolves the requested constructors at once through GetConstructor, so a missing signature fails
 * when the info is built. The static Type arrays supply the parameter lists that callers pass as
 * createParamTypes and parseParamTypes. Id names are either passed in or derived on first read of
 * IdNames from the entity type's project index, then cached.
 */
using System;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Adc;

namespace AlraVia.Customization.Lib.Impl
{
	public class ProjectObjectInfo
	{
		// fields
		public string ObjectType;
		/// <summary>
		/// Class whose constructors are looked up by GetConstructor; every factory requires it.
		/// </summary>
		public Type ImplementationType;
		public string BaseObjectTypeName;
		public string EntityTypeName;
		/// <summary>
		/// Backing store for IdNames; stays null until a factory supplies it or the IdNames getter
		/// derives a non-null array.
		/// </summary>
		private string[] _IdNames;
		public string XmlListTagName;
		public string XmlObjectTagName;
		/// <summary>
		/// Null when the factory received no createParamTypes; NewPrivateProjectObjectInfo always
		/// leaves it null.
		/// </summary>
		public ConstructorInfo CreateConstructor;
		public ConstructorInfo ParseConstructor;

		/// <summary>
		/// Set only by the NewEntityProjectObjectInfo overload that takes a model, and used solely
		/// for the lazy id-name lookup.
		/// </summary>
		private ICustomizationModel customizationModel;

		// parameter types for ProjectInternals CreateXXX() and ParseXXX(XmlNode) methods
		public static Type[] CreateTypes = new Type[] { typeof(ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(Object[]) };
		public static Type[] ParseXmlTypes = new Type[] { typeof(ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(XmlPropertySet) };

		/// <summary>
		/// Same shapes as CreateTypes and ParseXmlTypes, but the first parameter is IIdoModel
		/// instead of ProjectInternal.
		/// </summary>
		public static Type[] CreateTypes2 = new Type[] { typeof(IIdoModel), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(Object[]) };
		public static Type[] ParseXmlTypes2 = new Type[] { typeof(IIdoModel), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(XmlPropertySet) };

		/// <summary>
		/// Like ParseXmlTypes, but the last parameter is an IEntity rather than an XmlPropertySet.
		/// </summary>
		public static Type[] ParseTypes = new Type[] { typeof(ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(IEntity) };

		// private constructor
		private ProjectObjectInfo() {
		}

		// public creators
		public static ProjectObjectInfo NewEntityProjectObjectInfo(
			string ObjectType, Type ImplementationType, string BaseObjectTypeName, string EntityTypeName, string[] IdNames,
			System.Type[] createParamTypes, System.Type[] parseParamTypes)
		{
			// Id names are given directly and no model is kept, so IdNames returns exactly this
			// array, or null.
			ProjectObjectInfo poi = new ProjectObjectInfo();
			poi.ObjectType = ObjectType;
			poi.ImplementationType = ImplementationType;
			poi.BaseObjectTypeName = BaseObjectTypeName;
			poi.EntityTypeName = EntityTypeName;
			poi._IdNames = IdNames;
			// Resolving here throws ConfigurationErrorsException at registration when the
			// implementation lacks a matching constructor.
			if (createParamTypes != null) {
				poi.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
			}
			if (parseParamTypes != null) {
				poi.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
			}
			return poi;
		}

		/// <summary>
		/// Leaves _IdNames null, so the first read of IdNames derives the names from EntityTypeName
		/// through customizationModel.
		/// </summary>
		public static ProjectObjectInfo NewEntityProjectObjectInfo(
			string ObjectType, Type ImplementationType, string BaseObjectTypeName, string EntityTypeName, ICustomizationModel customizationModel,
			System.Type[] createParamTypes, System.Type[] parseParamTypes)
		{
			ProjectObjectInfo poi = new ProjectObjectInfo();
			poi.ObjectType = ObjectType;
			poi.ImplementationType = ImplementationType;
			poi.BaseObjectTypeName = BaseObjectTypeName;
			poi.EntityTypeName = EntityTypeName;
			poi.customizationModel = customizationModel;
			if (createParamTypes != null) {
				poi.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
			}
			if (parseParamTypes != null) {
				poi.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
			}
			return poi;
		}

		/// <summary>
		/// Sets XML tag names instead of an entity type name, so IdNames never derives anything and
		/// returns only the given array.
		/// </summary>
		public static ProjectObjectInfo NewXmlProjectObjectInfo(
			string ObjectType, Type ImplementationType, string BaseObjectTypeName, string XmlListTagName, string XmlObjectTagName, string[] IdNames,
			System.Type[] createParamTypes, System.Type[] parseParamTypes)
		{
			ProjectObjectInfo poi = new ProjectObjectInfo();
			poi.ObjectType = ObjectType;
			poi.ImplementationType = ImplementationType;
			poi.BaseObjectTypeName = BaseObjectTypeName;
			poi.XmlListTagName = XmlListTagName;
			poi.XmlObjectTagName = XmlObjectTagName;
			poi._IdNames = IdNames;
			if (createParamTypes != null) {
				poi.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
			}
			if (parseParamTypes != null) {
				poi.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
			}
			return poi;
		}

		/// <summary>
		/// Sets no id names, entity type or tags; only the constructors are resolved.
		/// </summary>
		public static ProjectObjectInfo NewTypedProjectObjectInfo(
			string ObjectType, Type ImplementationType, string BaseObjectTypeName,
			System.Type[] createParamTypes, System.Type[] parseParamTypes)
		{
			ProjectObjectInfo poi = new ProjectObjectInfo();
			poi.ObjectType = ObjectType;
			poi.ImplementationType = ImplementationType;
			poi.BaseObjectTypeName = BaseObjectTypeName;
			if (createParamTypes != null) {
				poi.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
			}
			if (parseParamTypes != null) {
				poi.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
			}
			return poi;
		}

		/// <summary>
		/// Resolves no constructors, so CreateConstructor and ParseConstructor are null on the
		/// result.
		/// </summary>
		public static ProjectObjectInfo NewPrivateProjectObjectInfo(
			string ObjectType, Type ImplementationType, string BaseObjectTypeName)
		{
			ProjectObjectInfo poi = new ProjectObjectInfo();
			poi.ObjectType = ObjectType;
			poi.ImplementationType = ImplementationType;
			poi.BaseObjectTypeName = BaseObjectTypeName;
			return poi;
		}

		// properties
		public string[] IdNames {
			get {
				// A non-null result is cached. A null result, when the entity type has no project
				// index, repeats the lookup on every read.
				if (_IdNames == null && EntityTypeName != null && customizationModel != null) {
					// get id names from entity type index
					IEntityType entityType = customizationModel.DataDictionary.GetTypeByIdentifier(EntityTypeName) as IEntityType;
					_IdNames = IdNamesForEntityType(entityType);
				}
				return _IdNames;
			}
		}

		// static utilities

		private static ConstructorInfo GetConstructor(Type implType, Type[] types) {
			// Type.GetConstructor(Type[]) finds only public instance constructors, so a second
			// lookup with NonPublic also accepts internal, protected or private ones.
			ConstructorInfo ci = implType.GetConstructor(types);
			if (ci == null) {
				ci = implType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, types, null);
			}
			if (ci == null) {
				// Builds a comma-separated list of parameter type names, e.g. a failed lookup with
				// CreateTypes on Foo reports "cannot find constructor
				// Foo(ProjectInternal,ProjectObjectInfo,IBaseProjectObject,Object[])."
				string typeNames = "";
				string sep = "";
				foreach (Type type in types) {
					typeNames += sep + type.Name;
					sep = ",";
				}
				throw new ConfigurationErrorsException(String.Format("cannot find constructor {0}({1}).", implType.Name, typeNames));
			}
			return ci;
		}

		/// <summary>
		/// Writes a header naming the binding flags, then one trace line per constructor that
		/// matches them. Each line gives the type name, the set attribute flags as words, the
		/// constructor name, and each parameter as "TypeName paramName".
		/// </summary>
		private static void TraceConstructors(Type implType, BindingFlags bf) {
			Trace.WriteLine("binding flags " + bf.ToString() + ":");
			ConstructorInfo[] cis = implType.GetConstructors(bf);
			foreach(ConstructorInfo ci in cis) {
				string constructorInfo = implType.Name + " ";
				if(ci.IsAbstract) {
					constructorInfo += "abstract ";
				}
				if(ci.IsAssembly) {
					constructorInfo += "assembly ";
				}
				if(ci.IsConstructor) {
					constructorInfo += "constructor ";
				}
				if(ci.IsFamily) {
					constructorInfo += "family ";
				}
				if(ci.IsFamilyAndAssembly) {
					constructorInfo += "familyANDassembly ";
				}
				if(ci.IsFamilyOrAssembly) {
					constructorInfo += "familyORassembly ";
				}
				if(ci.IsFinal) {
					constructorInfo += "final ";
				}
				if(ci.IsHideBySig) {
					constructorInfo += "hideBYsig ";
				}
				if(ci.IsPrivate) {
					constructorInfo += "private ";
				}
				if(ci.IsPublic) {
					constructorInfo += "public ";
				}
				if(ci.IsSpecialName) {
					constructorInfo += "special ";
				}
				if(ci.IsStatic) {
					constructorInfo += "static ";
				}
				if(ci.IsVirtual) {
					constructorInfo += "virtual ";
				}
				constructorInfo += ci.Name + "(";
				ParameterInfo[] pis = ci.GetParameters();
				string separator = "";
				foreach(ParameterInfo pi in pis) {
					constructorInfo += separator + pi.ParameterType.Name + " " + pi.Name;
					separator = ",";
				}
				constructorInfo += ")";
				Trace.WriteLine(constructorInfo);
			}
		}

		/// <summary>
		/// Reads the entity type's index named ImplConstants.DmsKeyProject. A first pass counts the
		/// properties other than ImplConstants.DmsPtProjectId, and a second pass fills an array of
		/// exactly that size in index order. For example, index properties [X, A, B], with X equal
		/// to DmsPtProjectId, give {"A", "B"}. Returns null when the index is absent.
		/// </summary>
		private string[] IdNamesForEntityType(IEntityType entityType) {
			string[] idNames = null;
			string indexId = ImplConstants.DmsKeyProject;
			IIndexDefinition indexDefinition = entityType.IndexDefinitions.GetItemByIdentifier(indexId) as IIndexDefinition;
			if (indexDefinition != null) {
				IModelItemCollection ipds = indexDefinition.IndexPropertyDescriptors;
				// An index with no properties at all is a configuration error. An index holding
				// only the skipped property yields an empty array, not null.
				if (ipds.Count < 1) {
					throw new ConfigurationErrorsException(String.Format("index {0}.{1} does not contain any property.", entityType.Identifier, indexId));
				}
				int idCount = 0;
				foreach (IIndexPropertyDescriptor ipd in ipds) {
					string propName = ipd.PrimitiveType.Identifier;
					if (ImplConstants.DmsPtProjectId.Equals(propName)) {
						continue;
					}
					idCount++;
				}
				int n = idCount;
				idNames = new string[n];
				idCount = 0;
				foreach (IIndexPropertyDescriptor ipd in ipds) {
					string propName = ipd.PrimitiveType.Identifier;
					if (ImplConstants.DmsPtProjectId.Equals(propName)) {
						continue;
					}
					idNames[idCount++] = propName;
				}
			}
			return idNames;
		}

	}
}
