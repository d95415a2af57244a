/*
 * Gives typed access to kernel operators and nodes, and builds projects through the application
 * node. Each typed property asks a child or parameter collection for a fixed entry and casts it
 * with as, so a missing or mismatched entry yields null rather than an exception. The application
 * members first call ensure_granted, then call a native accessor on the signal system with
 * ids_this() and wrap the returned pointer in a managed interface. New projects come from
 * FactoryDatabase and are attached under an application child node before they are loaded or
 * filled with settings.
 */
using System;
using idskernel;

namespace DrabeTix {
    namespace IdsKernel 
    {
        internal class ClassesImpl : OperatorImpl, IClasses 
        {
            /// <summary>
            /// Normalizes the name so that "Foo" and "!Foo" both look up the key "!Foo" in this
            /// operator's indexer; a null name throws NullReferenceException at StartsWith.
            /// </summary>
            public virtual IClassBase GetClassByName(string name)
            {
                string fullName;
                if (name.StartsWith("!"))
                {
                    fullName = name;
                }
                else
                {
                    fullName = string.Format("!{0}", name);
                }

                // The as cast returns null both when no entry exists and when the entry does not
                // implement IClassBase, so callers cannot tell these cases apart.
                return this[fullName] as IClassBase;
            }// method: GetClassByName(string)

            public virtual IClassBase Unknown
            {
                get 
                {
                    // Resolves "!Unknown" again on every read; the result is not cached.
                    return GetClassByName("Unknown");
                }
            }
        };

        internal class TypeBaseImpl : OperatorImpl, ITypeBase 
        {
            public virtual string ParamClassName
            {
                // If the parameter returned by Params.At(4813) is not an IString, the cast gives
                // null and reading Value throws NullReferenceException; the setter below fails the
                // same way.
                get { return (Params.At(4813) as IString).Value; }
                set { (Params.At(4813) as IString).setValue(value, true); }
            }

            public virtual IImageWafSelector TestDocuments
            {
                // Like the other child accessors, this returns null when the child is missing or
                // has a different type.
                get { return Children.At(2171) as IImageWafSelector; }
            }

            public virtual IFeatures Features
            {
                get { return Children.At(4831) as IFeatures; }
            }
        };

        internal class TypesImpl : OperatorImpl, ITypes 
        {
            /// <summary>
            /// Applies the same "!" prefix rule as GetClassByName, so "Foo" becomes "!Foo" and
            /// "!Foo" is used unchanged.
            /// </summary>
            public virtual ITypeBase GetTypeByName(string name)
            {
                string fullName;
                if (name.StartsWith("!"))
                {
                    fullName = name;
                }
                else
                {
                    fullName = string.Format("!{0}", name);
                }

                return this[fullName] as ITypeBase;
            }// method: GetTypeByName(string)

            public virtual ITypeBase Unknown
            {
                get 
                {
                    // Looks up "!Unknown" in the type collection on each read, with no caching.
                    return GetTypeByName("Unknown");
                }
            }
        };

        /// <summary>
        /// Adds no members beyond NodeImpl and exists so the node can be exposed as IGlobals.
        /// </summary>
        internal class GlobalsImpl : NodeImpl, IGlobals 
        {};

        /// <summary>
        /// Each property fetches and casts a fixed child on every access and stores nothing, so it
        /// reflects the current child list.
        /// </summary>
        internal class DrabeTixOperatorImpl : OperatorImpl, IDrabeTixOperator {
            public virtual IClasses Classes
            {
                get { return Children.At(4802) as IClasses; }
            }

            public virtual ITypes Types
            {
                get { return Children.At(4801) as ITypes; }
            }

            public virtual IGlobals Globals
            {
                get { return Children.At(4803) as IGlobals; }
            }

            public virtual IImagePreSequenceOperator ImageProcessing
            {
                get { return Children.At(4876) as IImagePreSequenceOperator; }
            }

            public virtual IFSIPNode FieldSpecificImageProcessing
            {
                get { return Children.At(4885) as IFSIPNode; }
            }

        };// class DrabeTixOperatorImpl

        [System.Security.Permissions.PermissionSetAttribute( System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust" )]
        internal class ApplicationImpl : NodeImpl, IApplication
        {
            /// <summary>
            /// Every native-backed getter follows the same order: permission check, native accessor
            /// on this node, pointer cast to idskernel.Object*, then dyn_wrap_p into the requested
            /// interface.
            /// </summary>
            public virtual IFactoryDatabase FactoryDatabase
            {
                get
                {
                    unsafe
                    {
                        // The check must come before any native pointer is touched; every member
                        // in this class that calls into sig_msys repeats it first.
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_FactoryDatabase(ids_this()));
                        return dyn_wrap_p<ifc_def.IFactoryDatabase, idskernel.Object>( obj );
                    }// unsafe - get: FactoryDatabase
                }// get: FactoryDatabase 
            }// property: FactoryDatabase

            public virtual IResourceDatabase ResourceDatabase
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_ResourceDatabase(ids_this()));
                        return dyn_wrap_p<ifc_def.IResourceDatabase, idskernel.Object>( obj );
                    }// unsafe - get: ResourceDatabase
                }// get: ResourceDatabase 
            }// property: ResourceDatabase

            public virtual IVersionDatabase VersionDatabase
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_VersionDatabase(ids_this()));
                        return dyn_wrap_p<ifc_def.IVersionDatabase, idskernel.Object>( obj );
                    }// unsafe - get: VersionDatabase
                }// get: VersionDatabase 
            }// property: VersionDatabase

            public virtual IFileDatabase FileDatabase
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_FileDatabase(ids_this()));
                        return dyn_wrap_p<ifc_def.IFileDatabase, idskernel.Object>( obj );
                    }// unsafe - get: FileDatabase
                }// get: FileDatabase 
            }// property: FileDatabase

            public virtual IItem SelectedItem
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_SelectedItem(ids_this()));
                        return dyn_wrap_p<ifc_def.IItem, idskernel.Object>( obj );
                    }// unsafe - get: SelectedItem
                }// get: SelectedItem 
            }// property: SelectedItem

            public virtual IProject Project
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_Project(ids_this()));
                        return dyn_wrap_p<ifc_def.IProject, idskernel.Object>( obj );
                    }// unsafe - get: Project
                }// get: Project 
            }// property: Project

            /// <summary>
            /// The getter asks the signal system whether the kernel-events object is locked; the
            /// setter does not store a value but reports an event to that object.
            /// </summary>
            public virtual bool LockKernelEvents
            {
                get
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_LockKernelEvents(ids_this()));
                        return _ids_sec_.msys.sig_msys.Lock(obj);
                    }// unsafe - get: LockKernelEvents
                }// get: LockKernelEvents
                set
                {
                    unsafe
                    {
                        _ids_sec_.ensure_granted(this);
                        // true maps to the Lock event and false to Unlock; the event is passed to
                        // Report as its uint value.
                        idskernel.Signal.event_t ev = value == true ? idskernel.Signal.event_t.Lock : idskernel.Signal.event_t.Unlock;
                        var obj = ((idskernel.Object*)_ids_sec_.msys.sig_msys.__p_LockKernelEvents(ids_this()));
                        _ids_sec_.msys.sig_msys.Report( obj, (uint)ev );
                    }// unsafe - set: LockKernelEvents
                }// set: LockKernelEvents 
            }// property: LockKernelEvents

            /// <summary>
            /// Forwards to ConnectInfo on the signal system for this node; disconnectInfo below is
            /// the matching call.
            /// </summary>
            public virtual void connectInfo()
            {
                unsafe
                {
                    _ids_sec_.ensure_granted(this);
                    _ids_sec_.msys.sig_msys.ConnectInfo(ids_this());
                }// unsafe - void: connectInfo
            }// method: connectInfo

            public virtual void disconnectInfo()
            {
                unsafe
                {
                    _ids_sec_.ensure_granted(this);
                    _ids_sec_.msys.sig_msys.DisconnectInfo(ids_this());
                }// unsafe - void: disconnectInfo
            }// method: disconnectInfo

            /// <summary>
            /// The project is attached under the application before Load runs, so it stays attached
            /// even if Load throws.
            /// </summary>
            public virtual IProject LoadProject(string path)
            {
                IProject proj = CreateProject();
                proj.Load(path);
                return proj;
            }


            /// <summary>
            /// Every read of FactoryDatabase repeats the permission check and native lookup, which
            /// happens four times in this method.
            /// </summary>
            public virtual IProject CreateIndexProject()
            {
                IProject proj = CreateProject();

                // The three settings are created by numeric factory id and appended to the
                // project's settings children in this order before the project is created.
                IOcrClassifierSetting ocrOp = FactoryDatabase.Create(8075) as IOcrClassifierSetting;
                proj.Settings.Children.Add(ocrOp);

                IOcrDetailsSetting ocrDetailsOp = FactoryDatabase.Create(8080) as IOcrDetailsSetting;
                proj.Settings.Children.Add(ocrDetailsOp);

                ISCESetting belravelOp = FactoryDatabase.Create(8083) as ISCESetting;
                proj.Settings.Children.Add(belravelOp);

                // create runs only after the settings are attached, using the class context
                // obtained from FactoryDatabase for 4800; the name is set afterward on proj.Data.
                proj.create(FactoryDatabase.GetClassContext(4800));
                proj.Data.Name = "IndexProject";
                return proj;
            }

            /// <summary>
            /// Creates a project by factory name and attaches it to the node from
            /// Children.At(1016), which the error text calls the Projects node.
            /// </summary>
            private IProject CreateProject()
            {
                IProject proj = FactoryDatabase.Create("Project") as IProject;
                if (proj == null)
                {
                    // Thrown before anything is attached, so a failed factory call leaves the
                    // application's children unchanged.
                    throw new System.Exception("Creating extraction project failed, FactoryDatabase->Create(\"Project\") returns null.");
                }

                INode projectsNode = Children.At(1016) as INode;
                if (projectsNode == null)
                {
                    // The created project has not been added to any node yet when this is thrown.
                    throw new System.Exception("Creating extraction project failed, missing Projects node at Application.");
                }

                // Attaching happens only after both checks pass, so LoadProject and
                // CreateIndexProject always receive a project that is already in the tree.
                projectsNode.Children.Add(proj);

                return proj;
            }// CreateProject

        };// class ApplicationImpl
    }// namespace: IdsKernel
}// namespace: DrabeTix
