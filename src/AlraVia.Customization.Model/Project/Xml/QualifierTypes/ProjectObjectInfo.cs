/*
 * Describes one kind of project object for a reflective factory: its type name, the class that
 * implements it, the name of its base type, the names used for entity or XML rendering, its
 * identifier names, and the constructors used to create or parse instances. Instances come only
 * from the static New...ProjectObjectInfo methods. Each of them fills a different subset of the
 * fields and resolves the requested constructors at once through GetConstructor, so a missing
 * constructor raises a ConfigurationErrorsException when the info is built, not when an object is
 * created. The static Type arrays are parameter signatures for callers to pass as createParamTypes
 * and parseParamTypes. IdNames is either given up front or derived later from the customization
 * model's data dictionary.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class ProjectObjectInfo
	{

        #region static

        // constructor signatures of implementation types.
        public static Type[] CreateTypes = { typeof(Adc.ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(Object[]) };
        /// <summary>
        /// Same first three parameters as CreateTypes, but ending in an XmlPropertySet instead of
        /// an Object[].
        /// </summary>
        public static Type[] ParseXmlTypes = { typeof(Adc.ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(XmlPropertySet) };

        /// <summary>
        /// The "2" signatures take an IIdoModel as first parameter in place of Adc.ProjectInternal.
        /// </summary>
        public static Type[] CreateTypes2 = { typeof(IIdoModel), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(Object[]) };
        public static Type[] ParseXmlTypes2 = { typeof(IIdoModel), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(XmlPropertySet) };

        /// <summary>
        /// Signature for parsing from an IEntity, with the same first three parameters as
        /// CreateTypes.
        /// </summary>
        public static Type[] ParseTypes = { typeof(Adc.ProjectInternal), typeof(ProjectObjectInfo), typeof(IBaseProjectObject), typeof(IEntity) };

        #endregion


        public string ObjectType;
        public Type ImplementationType;
        public string BaseObjectTypeName;

        // for rendering managed object model
        public string EntityTypeName; // should be obsolete
        /// <summary>
        /// Null until a factory method sets it or the IdNames getter derives it.
        /// </summary>
        private String[] _IdNames;

        // for rendering xml
        public String XmlListTagName;
        public String XmlObjectTagName;

        // create an instance of object
        public ConstructorInfo CreateConstructor;

        // parse an instance from an Entity
        public ConstructorInfo ParseConstructor;


        // - - - - - - - - - - - - - - - - - - - - - - - - - - - -


        private AlraVia.Customization.Model.ICustomizationModel customizationModel;


        /// <summary>
        /// Finds the instance constructor whose parameter types exactly match types. The
        /// one-argument GetConstructor searches only public instance constructors, so non-public
        /// ones are tried second. If neither exists it throws ConfigurationErrorsException naming
        /// the signature, for example "cannot find constructor
        /// Foo(ProjectInternal,ProjectObjectInfo,IBaseProjectObject,Object[])." for a type named
        /// Foo.
        /// </summary>
        private static ConstructorInfo GetConstructor(Type implType, Type[] types)
        {
            // first we try public constructors
            ConstructorInfo constructorInfo = implType.GetConstructor(types);
            if (constructorInfo == null)
            {
                // next, try non-public constructors
                BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
                bf = BindingFlags.Instance | BindingFlags.NonPublic;
                constructorInfo = implType.GetConstructor(bf, null, types, null);
            }
            if (constructorInfo == null)
            {
                // Builds the comma-separated list of short parameter type names for the error
                // message.
                String paramClasses = "";
                String comma="";
                foreach (Type type in types) {
                    paramClasses += comma + type.Name;
                    comma= ",";
                }
                throw new ConfigurationErrorsException(string.Format("cannot find constructor {0}({1})."
                                                                     , implType.Name, paramClasses));
            }

            return constructorInfo;
        }


        /// <summary>
        /// Writes a trace line for the binding flags, then one line per matching constructor
        /// showing its reflection flags and each parameter as type name and parameter name.
        /// </summary>
        private static void TraceConstructors(Type implType, BindingFlags bf)
        {
            Trace.WriteLine("binding flags " + bf + ":");
            ConstructorInfo[] constructorInfos = implType.GetConstructors(bf);
            foreach (ConstructorInfo constructorInfo in constructorInfos)
            {
                string ctor = implType.Name + " ";
                if (constructorInfo.IsAbstract) ctor += "abstract ";
                if (constructorInfo.IsAssembly) ctor += "assembly ";
                if (constructorInfo.IsConstructor) ctor += "constructor ";
                if (constructorInfo.IsFamily) ctor += "family ";
                if (constructorInfo.IsFamilyAndAssembly) ctor += "familyANDassembly ";
                if (constructorInfo.IsFamilyOrAssembly) ctor += "familyORassembly ";
                if (constructorInfo.IsFinal) ctor += "final ";
                if (constructorInfo.IsHideBySig) ctor += "hideBYsig ";
                if (constructorInfo.IsPrivate) ctor += "private ";
                if (constructorInfo.IsPublic) ctor += "public ";
                if (constructorInfo.IsSpecialName) ctor += "special ";
                if (constructorInfo.IsStatic) ctor += "static ";
                if (constructorInfo.IsVirtual) ctor += "virtual ";
                ctor += constructorInfo.Name + "(";
                ParameterInfo[] pis = constructorInfo.GetParameters();
                String comma = "";
                foreach (ParameterInfo pi in pis)
                {
                    ctor += comma + pi.ParameterType.Name + " " + pi.Name;
                    comma = ",";
                }
                ctor += ")";
                Trace.WriteLine(ctor);
            }
        }


        /// <summary>
        /// Private, so instances are made only by the static factory methods.
        /// </summary>
        private ProjectObjectInfo()
        {
        }


        /// <summary>
        /// For entity-backed objects whose identifier names are known. No customization model is
        /// stored, so IdNames returns exactly the given array, even when it is null. A null
        /// parameter-type array skips that constructor and leaves it null; this holds for every
        /// factory below.
        /// </summary>
        public static ProjectObjectInfo NewEntityProjectObjectInfo(string ObjectType, Type ImplementationType
            , string BaseObjectTypeName, string EntityTypeName, String[] IdNames
            , Type[] createParamTypes, Type[] parseParamTypes)
        {
            ProjectObjectInfo projectObjectInfo = new ProjectObjectInfo();
            projectObjectInfo.ObjectType = ObjectType;
            projectObjectInfo.ImplementationType = ImplementationType;
            projectObjectInfo.BaseObjectTypeName = BaseObjectTypeName;
            projectObjectInfo.EntityTypeName = EntityTypeName;
            projectObjectInfo._IdNames = IdNames;

            if (createParamTypes != null)
            {
                projectObjectInfo.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
            }
            if (parseParamTypes != null)
            {
                projectObjectInfo.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
            }

            return projectObjectInfo;
        }

        /// <summary>
        /// For entity-backed objects whose identifier names come later. It stores the model instead
        /// of names, and IdNames derives them from EntityTypeName on first access.
        /// </summary>
        public static ProjectObjectInfo NewEntityProjectObjectInfo(string ObjectType, Type ImplementationType
            , string BaseObjectTypeName, string EntityTypeName
            , AlraVia.Customization.Model.ICustomizationModel customizationModel 
            , Type[] createParamTypes, Type[] parseParamTypes)
        {
            ProjectObjectInfo projectObjectInfo = new ProjectObjectInfo();
            projectObjectInfo.ObjectType = ObjectType;
            projectObjectInfo.ImplementationType = ImplementationType;
            projectObjectInfo.BaseObjectTypeName = BaseObjectTypeName;
            projectObjectInfo.EntityTypeName = EntityTypeName;
            projectObjectInfo.customizationModel = customizationModel;

            if (createParamTypes != null)
            {
                projectObjectInfo.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
            }
            if (parseParamTypes != null)
            {
                projectObjectInfo.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
            }

            return projectObjectInfo;
        }

        /// <summary>
        /// For objects written to XML, with list and object tag names and given identifier names;
        /// EntityTypeName stays null.
        /// </summary>
        public static ProjectObjectInfo NewXmlProjectObjectInfo(string ObjectType, Type ImplementationType
            , string BaseObjectTypeName, string XmlListTagName, string XmlObjectTagName, String[] IdNames
            , Type[] createParamTypes, Type[] parseParamTypes)
        {
            ProjectObjectInfo projectObjectInfo = new ProjectObjectInfo();
            projectObjectInfo.ObjectType = ObjectType;
            projectObjectInfo.ImplementationType = ImplementationType;
            projectObjectInfo.BaseObjectTypeName = BaseObjectTypeName;
            projectObjectInfo.XmlListTagName = XmlListTagName;
            projectObjectInfo.XmlObjectTagName = XmlObjectTagName;
            projectObjectInfo._IdNames = IdNames;

            if (createParamTypes != null)
            {
                projectObjectInfo.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
            }
            if (parseParamTypes != null)
            {
                projectObjectInfo.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
            }

            return projectObjectInfo;
        }

        /// <summary>
        /// Sets only the type names and the requested constructors; IdNames stays null.
        /// </summary>
        public static ProjectObjectInfo NewTypedProjectObjectInfo(string ObjectType, Type ImplementationType
            , string BaseObjectTypeName, Type[] createParamTypes, Type[] parseParamTypes)
        {
            ProjectObjectInfo projectObjectInfo = new ProjectObjectInfo();
            projectObjectInfo.ObjectType = ObjectType;
            projectObjectInfo.ImplementationType = ImplementationType;
            projectObjectInfo.BaseObjectTypeName = BaseObjectTypeName;

            if (createParamTypes != null)
            {
                projectObjectInfo.CreateConstructor = GetConstructor(ImplementationType, createParamTypes);
            }
            if (parseParamTypes != null)
            {
                projectObjectInfo.ParseConstructor = GetConstructor(ImplementationType, parseParamTypes);
            }

            return projectObjectInfo;
        }

        /// <summary>
        /// Resolves no constructors, so CreateConstructor and ParseConstructor stay null.
        /// </summary>
        public static ProjectObjectInfo NewPrivateProjectObjectInfo(string ObjectType, Type ImplementationType
            , string BaseObjectTypeName)
        {
            ProjectObjectInfo projectObjectInfo = new ProjectObjectInfo();
            projectObjectInfo.ObjectType = ObjectType;
            projectObjectInfo.ImplementationType = ImplementationType;
            projectObjectInfo.BaseObjectTypeName = BaseObjectTypeName;

            return projectObjectInfo;
        }

        /// <summary>
        /// Computed on first access and cached in _IdNames. Deriving the names needs both
        /// EntityTypeName and a model. If the entity type has no project key index, the result
        /// stays null and is looked up again on the next access.
        /// </summary>
        public string[] IdNames
        {
            get
            {
                if (_IdNames == null)
                {
                    // The cast to object makes this a reference comparison, bypassing any ==
                    // operator defined for the model type.
                    if (EntityTypeName != null && (object)customizationModel != null)
                    {
                        // Derive from data dictionary
                        var entityType = customizationModel.DataDictionary.GetTypeByIdentifier(EntityTypeName) as IEntityType;
                        _IdNames = IdNamesForEntityType(entityType);
                    }
                }
                return _IdNames;
            }
        }


        /// <summary>
        /// Looks up the index named by ImplConstants.DmsKeyProject and returns null if the entity
        /// type has none. An index with no properties throws ConfigurationErrorsException.
        /// Otherwise the result holds the primitive type identifier of each indexed property in
        /// index order, skipping those whose type is ImplConstants.DmsPtProjectId.
        /// </summary>
        private string[] IdNamesForEntityType(IEntityType entityType)
        {
            String[] idNames = null;
            String idndx = ImplConstants.DmsKeyProject;
            var ndx = entityType.IndexDefinitions.GetItemByIdentifier(idndx) as IIndexDefinition;
            if (ndx != null)
            {
                var idxpds = ndx.IndexPropertyDescriptors;
                if (idxpds.Count < 1)
                {
                    throw new ConfigurationErrorsException
                        (string.Format("index {0}.{1} does not contain any property."
                                       , entityType.Identifier, idndx));
                }

                // Counts first so the array has the exact size; an index over the project id and
                // two other properties gives an array of two.
                int columnsForIdNames = 0;
                foreach (IIndexPropertyDescriptor dmsIdxPropDesc in idxpds)
                {
                    var propType = dmsIdxPropDesc.PrimitiveType.Identifier;
                    if (!ImplConstants.DmsPtProjectId.Equals(propType))
                    {
                        columnsForIdNames++;
                    }
                }

                // assemble identifier property names, skipping the project id column
                idNames = new String[columnsForIdNames];

                // A second pass with the same filter fills the array in index order.
                int idPos = 0;
                foreach (IIndexPropertyDescriptor dmsIdxPropDesc in idxpds)
                {
                    var propType = dmsIdxPropDesc.PrimitiveType.Identifier;
                    if (!ImplConstants.DmsPtProjectId.Equals(propType))
                    {
                        idNames[idPos++] = propType;
                    }
                }
            }
            return idNames;
        }
    }
}
