/*
 * Keeps the registry of customization projects, keyed by project identifier, and gives project
 * objects access to the shared customization model, its data dictionary and the lazily loaded XML
 * template. The constructor writes the dictionary's virtual entity types into static fields of the
 * project model classes and indexes the project object infos by object type. Projects enter
 * through GetCreateProject or CreateProject and are re-keyed through ProjectNameChanged. They
 * leave through the RemoveProject overloads or ProjectDisposeCalled, and Write saves each modified
 * one. A change cycle object is created on first access and dropped by FinishChangeCycle or
 * CommitSucceeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataModel;
using AlraVia.Customization.Model.DataModel.Adc;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Adc;

#region namespace AlraVia.Customization.Services.Adc
namespace AlraVia.Customization.Services.Adc
{
    #region class CustomizationContextInternal
    public class CustomizationContextInternal : ICustomizationContextInternal
    {
        /// <summary>
        /// Maps each ProjectObjectInfo.ObjectType to its info; a later info with the same object
        /// type replaces an earlier one.
        /// </summary>
        internal readonly Hashtable ProjectObjectConfig = new Hashtable();

        internal readonly IDictionary<String, IEntityType> standardEntityTypes = new Dictionary<string,IEntityType>();

        IDictionary<String, IProjectInternal> projects = null;
        XmlNode xmlTemplate = null;
        ICustomizationModel customizationModel = null;
        /// <summary>
        /// Stays null until the ExternalEntityTypes setter runs; GetExternalEntityType throws
        /// NullReferenceException before then.
        /// </summary>
        IList<IEntityType> externalEntityTypes = null;

        #region constructor

        protected internal CustomizationContextInternal(ICustomizationModel customizationModel)
        {
            // These assignments write static fields, so they affect every instance of those
            // classes, not only the projects of this context.
            AlraVia.Customization.Model.Project.Adc.ProjectInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("ProjectType");
            AlraVia.Customization.Model.DataDict.Adc.PropertyTypeInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("PropertyType");
            AlraVia.Customization.Model.Project.Adc.QualifierTypeInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("QualifierType");
            AlraVia.Customization.Model.Project.Adc.EntityContainerTypeInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("EntityContainerType");
            AlraVia.Customization.Model.DataDict.Adc.RelationTypeInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("RelationType");
            AlraVia.Customization.Model.Project.Adc.DynamicEntityContainerTypeInternal.myEntityType = customizationModel.DataDictionary.GetVirtualEntityType("DynamicEntityContainerType");
            projects = new Dictionary<String, IProjectInternal>();
            foreach (ProjectObjectInfo pi in AlraVia.Customization.Model.Project.Adc.ProjectInternal.projectObjectInfo)
            {
                ProjectObjectConfig[pi.ObjectType] = pi;
            }
            this.customizationModel = customizationModel;
        }
        #endregion

        #region method for testing and logging

        /// <summary>
        /// Always returns true, so Write can store the result to remember that the header line was
        /// written. Reading ChangeCycle here creates a change cycle if none exists, and the traced
        /// line is the message followed by the cycle id.
        /// </summary>
        private bool WriteTracer(String msg)
        {
            if (msg == null) msg = "inside";
            Trace.WriteLine(String.Format("{0} {1}.", msg, ((ChangeCycleClass)ChangeCycle).id));
            return true;
        }
        #endregion privates

        #region private ChangeCycleClass
        internal class ChangeCycleClass
        {
            /// <summary>
            /// The id embeds the local time down to millionths of a second (format
            /// yyyy-MM-dd-HH-mm-ss-ffffff), taken when the cycle object is created.
            /// </summary>
            public String id = "ChangeCycle:" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffffff");
            public ChangeCycleClass()
            {

            }
        }
        #endregion

        #region Write the context without dimming the model
        /// <summary>
        /// Writes each modified project. The trace header with the change cycle id is emitted once,
        /// before the first modified project, and not at all when nothing is modified.
        /// </summary>
        public void Write()
        {
            Boolean goOn = false;
            foreach (ProjectInternal prj in projects.Values)
            {
                if (prj.IsModified)
                {
                    if (!goOn)
                    {
                        goOn = WriteTracer("writing");
                    }
                    Trace.WriteLine(String.Format("writing project {0}.", prj.Identifier));
                    prj.Write();
                }
            }
        }
        #endregion

        #region change cycle and Transactions
        private ChangeCycleClass _ChangeCycle = null;
        /// <summary>
        /// Created on first read and kept until FinishChangeCycle, so every read within one cycle
        /// returns the same object and id.
        /// </summary>
        public object ChangeCycle
        {
            get
            {
                if (_ChangeCycle == null)
                {
                    _ChangeCycle = new ChangeCycleClass();
                }
                return _ChangeCycle;
            }
        }
        public void FinishChangeCycle()
        {
            _ChangeCycle = null;
        }

        /// <summary>
        /// A successful commit ends the current cycle; the next ChangeCycle read starts a new one
        /// with a new id.
        /// </summary>
        public void CommitSucceeded()
        {
            FinishChangeCycle();
        }

        #endregion privates

        #region project handling
        /// <summary>
        /// Re-keys a project after its Identifier changed: it looks the project up under oldName
        /// and, if the current Identifier differs, moves it to the new key. Renaming onto an
        /// existing key throws ArgumentException and leaves the registry unchanged; an unknown
        /// oldName is ignored.
        /// </summary>
        public void ProjectNameChanged(String oldName)
        {
            IProjectInternal prj = null;
            if (projects.TryGetValue(oldName, out prj))
            {
                if (prj != null)
                {
                    String newName = prj.Identifier;
                    if (!oldName.Equals(newName))
                    {
                        if (projects.ContainsKey(newName))
                        {
                            throw new ArgumentException("tried to rename project to another existing project.");
                        }
                        projects.Remove(oldName);
                        projects.Add(newName, prj);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry only when the object registered under the project's current identifier
        /// is this same instance, so a different project with that name is kept.
        /// </summary>
        internal void RemoveProject(ProjectInternal prj)
        {
            IProjectInternal sprj = null;
            String name = prj.Identifier;
            if (projects.TryGetValue(name, out sprj))
            {
                if (prj == sprj)
                {
                    projects.Remove(name);
                }
            }
        }
        /// <summary>
        /// Uses the same identity check as RemoveProject, but removes the entry only when the
        /// project reports that it is marked for disposal or already disposed.
        /// </summary>
        internal void ProjectDisposeCalled(ProjectInternal prj)
        {
            IProjectInternal sprj = null;
            String name = prj.Identifier;
            if (projects.TryGetValue(name, out sprj))
            {
                if (prj == sprj)
                {
                    if (prj.isMarkedForDisposal() || prj.isDisposed())
                    {
                        projects.Remove(name);
                    }
                }
            }
        }

        #endregion

        #region private
        /// <summary>
        /// Compares with == on object, i.e. by reference, so an equal but distinct object gives -1.
        /// </summary>
        int ListIndexOf(IList list, object obj)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == obj)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region CustomizationContext
        /// <summary>
        /// Loaded on first access from the file named by ProjectInternal.GetXmlTemplateFileName,
        /// taking the element named ImplConstants.XmlTagRoot; a null result is looked up again on
        /// the next access.
        /// </summary>
        public XmlNode XmlTemplate
        {
            get
            {
                if (xmlTemplate == null)
                {
                    XmlDocument xmlDoc = DmsXml.FindXmlDocument(ProjectInternal.GetXmlTemplateFileName());
                    xmlTemplate = xmlDoc[ImplConstants.XmlTagRoot];
                }
                return xmlTemplate;
            }
        }

        /// <summary>
        /// Scans the whole list and keeps the last match, so with duplicate identifiers the later
        /// entry wins; returns null when none matches.
        /// </summary>
        public IEntityType GetExternalEntityType(String identifier)
        {
            IEntityType re = null;
            foreach (IEntityType et in externalEntityTypes)
            {
                if (et.Identifier == identifier)
                {
                    re = et;
                }
            }
            return re;
        }

        public IList<IEntityType> ExternalEntityTypes
        {
            get
            {
                return externalEntityTypes;
            }
            set
            {
                externalEntityTypes = value;
            }
        }

        public IModelItemCollection<IPrimitiveType> CorePrimitiveTypeDescriptors
        {
            get
            {
                return customizationModel.DataDictionary.CorePrimitiveTypeDescriptors;
            }
        }

        #endregion privates

        #region CustomizationContextInternal
        /// <summary>
        /// Returns the stored project when one with this display identifier already exists.
        /// </summary>
        public IProjectInternal GetCreateProject(IProject projectModelItem)
        {
            IProjectInternal prj = null;
            if (!projects.TryGetValue(projectModelItem.DisplayIdentifier, out prj))
            {
                // A new project is built from the model item and registered under its Identifier.
                prj = new ProjectInternal(this, customizationModel, projectModelItem.DisplayIdentifier, projectModelItem);
                projects.Add(prj.Identifier, prj);
            }
            return prj;
        }

        public IProjectInternal GetProject(String projectName)
        {
            IProjectInternal prj = null;
            projects.TryGetValue(projectName, out prj);
            return prj;
        }

        /// <summary>
        /// Asks all loaded projects first whether they know the entity id, and only then the
        /// unloaded ones, so a loaded project wins when both know it; returns null when none does.
        /// </summary>
        public virtual IProjectInternal GetProjectForId(String id)
        {
            // we scan all loaded or loadable projects to discover
            // if they know the asked id...
            if (projects != null)
            {
                foreach (ProjectInternal prj in projects.Values)
                {
                    if (prj.IsLoaded)
                    {
                        if (prj.KnowsEntity(id))
                        {
                            return prj;
                        }
                    }
                }
                foreach (ProjectInternal prj in projects.Values)
                {
                    if (!prj.IsLoaded)
                    {
                        if (prj.KnowsEntity(id))
                        {
                            return prj;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the project under the given projectName rather than the project's Identifier;
        /// an already registered name throws ArgumentException.
        /// </summary>
        public IProjectInternal CreateProject(String projectName, ICustomizationModel customizationModel, IProject project)
        {
            IProjectInternal prj = GetProject(projectName);
            if (prj != null)
            {
                throw new ArgumentException("tried to create already existing project " + projectName + "!");
            }
            prj = new ProjectInternal(this, customizationModel, project);
            projects.Add(projectName, prj);
            return prj;
        }

        /// <summary>
        /// Does not remove the registry entry itself but calls dispose on the project; an unknown
        /// name throws ArgumentException.
        /// </summary>
        public void RemoveProject(String projectName)
        {
            ProjectInternal prj = (ProjectInternal)GetProject(projectName);
            if (prj == null)
            {
                throw new ArgumentException("tried to remove nonexisting project " + projectName + "!");
            }
            prj.dispose();
        }

        public virtual Boolean IsIdoObject(Object obj)
        {
            if (obj != null)
                return IsIdoType(obj.GetType());
            return false;
        }
        public virtual Boolean IsEofObject(Object obj)
        {
            if (obj != null)
                return IsEofType(obj.GetType());
            return false;
        }

        /// <summary>
        /// Classifies by namespace: types in "AlraVia.adc.ido.eof" are EOF types and never IDO
        /// types, while types in "AlraVia.adc.ido" or "AlraVia.adc.ido.impl" are IDO types. A type
        /// with no namespace has a null Namespace, and the Equals call then throws.
        /// </summary>
        public virtual Boolean IsIdoType(Type typ)
        {
            if (IsEofType(typ)) return false;
            if (typ.Namespace.Equals("AlraVia.adc.ido.impl")) return true;
            if (typ.Namespace.Equals("AlraVia.adc.ido")) return true;
            return false;
        }
        public virtual Boolean IsEofType(Type typ)
        {

            if (typ.Namespace.Equals("AlraVia.adc.ido.eof")) return true;
            return false;
        }

        /// <summary>
        /// Returns a new GUID in its default hyphenated 36-character form.
        /// </summary>
        public static String NewId()
        {
            String re = Guid.NewGuid().ToString();
            return re;
        }

        public IEntityType GetEntityType(String identifier)
        {
            return customizationModel.DataDictionary.GetTypeByIdentifier(identifier) as IEntityType;
        }

        public IErrorItem CreateErrorType(String identifier, Type type, ErrorItemErrorType errorType)
        {
            return customizationModel.DataDictionary.CreateErrorType(identifier, type, errorType);
        }

        /// <summary>
        /// Always passes false as the second argument of CustomizationModel.CreateEntity.
        /// </summary>
        internal IEntity CreateEntity(IEntityType entityType, String componentDisplayName, String componentMimeType, String projectIdentifier)
        {
            return customizationModel.CreateEntity(entityType, false, componentDisplayName, componentMimeType, projectIdentifier);
        }
        public ICustomizationModel CustomizationModel
        {
            get
            {
                return customizationModel;
            }
        }
        #endregion
    }
    #endregion class CustomizationContextInternal

}
#endregion
