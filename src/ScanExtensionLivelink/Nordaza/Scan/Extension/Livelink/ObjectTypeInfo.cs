/*
 * A static table maps each known EObjectType to its flags, an icon loaded from embedded resources,
 * and the browsers (folder, category or workflow) that may show it. The static constructor builds
 * the table once, before any member is first used, and the static helpers only read it.
 * InitializeFormsImageList filters the table by browser type into an ImageList and a matching
 * STypePair array, which LivelinkEnumerator uses to set node icons and to decide which nodes to
 * keep or expand.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Provides information about Livelink object types
    /// </summary>
    public class ObjectTypeInfo
    {
        /// <summary>
        /// enumerates known object types
        /// </summary>
        public enum EBrowserType
        {
            /// <summary>
            /// can be used in folder browser
            /// </summary>
            Folder,

            /// <summary>
            /// can be used in category browser
            /// </summary>
            Category,

            /// <summary>
            /// can be used in workflow browser
            /// </summary>
            Workflow
        };

        /// <summary>
        /// Read by IsContainer to decide whether a node gets an expandable placeholder.
        /// </summary>
        private bool isContainer;
        /// <summary>
        /// Read by HasAssociatedVolume, which ignores it under the REST implementation.
        /// </summary>
        private bool hasAssociatedVolume;
        /// <summary>
        /// Every entry in the table is built with false, so IsAllowed accepts every registered
        /// type.
        /// </summary>
        private bool isOnlyAllowedForDP;

        /// <summary>
        /// Null when the entry was built with an empty resource name.
        /// </summary>
        private System.Drawing.Image icon;

        #region GUI browser options

        //can this type be used in folder browser
        internal bool browserFolder = false;

        //can this type be used in category browser
        internal bool browserCategory = false;

        //can this type be used in workflow browser
        internal bool browserWorkflow = false;

        #endregion

        /// <summary>
        /// Keyed by object type; the order in which Keys is enumerated decides the image indexes in
        /// InitializeFormsImageList.
        /// </summary>
        internal static Dictionary<EObjectType, ObjectTypeInfo> g_ObjectTypeInfos = null;

        /// <summary>
        /// If any icon resource cannot be loaded, the exception escapes this static constructor and
        /// every later use of the type fails with a TypeInitializationException.
        /// </summary>
        static ObjectTypeInfo()
        {
            g_ObjectTypeInfos = new Dictionary<EObjectType, ObjectTypeInfo>();

            // Arguments are: is container, has associated volume, resource file name, and DP-only.
            // A second Add with the same key would throw.
            g_ObjectTypeInfos.Add(EObjectType.Folder, new ObjectTypeInfo(true, false, "folder.gif",
                                                                                      false));
            g_ObjectTypeInfos.Add(EObjectType.Case, new ObjectTypeInfo(true, false, "case.gif",
                                                                                    false));
            g_ObjectTypeInfos.Add(EObjectType.CategoryFolder, new ObjectTypeInfo(true, false, "16catfolder.gif",
                                                                                              false));
            g_ObjectTypeInfos.Add(EObjectType.EmailFolder, new ObjectTypeInfo(true, false, "emailfolder.gif",
                                                                                          false));
            g_ObjectTypeInfos.Add(EObjectType.SubBinder, new ObjectTypeInfo(true, false, "binder.gif",
                                                                                         false));
            g_ObjectTypeInfos.Add(EObjectType.ArbitraryContainer, new ObjectTypeInfo(true, false, "folder13.gif",
                                                                                                    false));
            g_ObjectTypeInfos.Add(EObjectType.ArbitraryContainerOnly, new ObjectTypeInfo(true, false, "folder13.gif",
                                                                                                       false));
            // Binder, Project, BusinessWorkspace and the two ArbitraryAssociatedVolume types are
            // the only entries with an associated volume.
            g_ObjectTypeInfos.Add(EObjectType.Binder, new ObjectTypeInfo(true, true, "binder.gif",
                                                                                     false));
            g_ObjectTypeInfos.Add(EObjectType.Project, new ObjectTypeInfo(true, true, "16project.gif",
                                                                                       false));
            g_ObjectTypeInfos.Add(EObjectType.BusinessWorkspace, new ObjectTypeInfo(true, true, "business_workspace.png",
                                                                                       false));
            g_ObjectTypeInfos.Add(EObjectType.ArbitraryAssociatedVolume, new ObjectTypeInfo(true, true, "folder13.gif",
                                                                                                        false));
            g_ObjectTypeInfos.Add(EObjectType.ArbitraryAssociatedVolumeOnly, new ObjectTypeInfo(true, true, "folder13.gif",
                                                                                                           false));
            // Category and Workflow have icons but are not containers, so lazy browsing never
            // gives them a placeholder.
            g_ObjectTypeInfos.Add(EObjectType.Category, new ObjectTypeInfo(false, false, "16category.gif",
                                                                                         false));
            g_ObjectTypeInfos.Add(EObjectType.Workflow, new ObjectTypeInfo(false, false, "16workfmp.gif",
                                                                                         false));
            // These three have no icon and no browser flag, so no browser filter selects them and
            // the null-icon check never trips on them.
            g_ObjectTypeInfos.Add(EObjectType.CompoundDocument, new ObjectTypeInfo(false, false, "",
                                                                                                 false));
            g_ObjectTypeInfos.Add(EObjectType.Document, new ObjectTypeInfo(false, false, "",
                                                                                       false));
            g_ObjectTypeInfos.Add(EObjectType.Unknown, new ObjectTypeInfo(false, false, "",
                                                                                        false));

            //init browser options                                                                                
            g_ObjectTypeInfos[EObjectType.Folder].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.Project].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.EmailFolder].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.Case].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.SubBinder].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.Binder].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.BusinessWorkspace].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.ArbitraryAssociatedVolume].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.ArbitraryAssociatedVolumeOnly].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.ArbitraryContainer].browserFolder = true;
            g_ObjectTypeInfos[EObjectType.ArbitraryContainerOnly].browserFolder = true;

            // The workflow browser selects only Folder and Workflow.
            g_ObjectTypeInfos[EObjectType.Folder].browserWorkflow = true;
            g_ObjectTypeInfos[EObjectType.Workflow].browserWorkflow = true;

            // The category browser adds Category, CategoryFolder and Workflow to most folder-like
            // types, but EmailFolder and the four Arbitrary types are left out.
            g_ObjectTypeInfos[EObjectType.Folder].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.Workflow].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.Category].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.CategoryFolder].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.SubBinder].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.Binder].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.Case].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.Project].browserCategory = true;
            g_ObjectTypeInfos[EObjectType.BusinessWorkspace].browserCategory = true;

        }

        /// <summary>
        /// Private, so the static constructor is the only place instances are made.
        /// </summary>
        private ObjectTypeInfo(bool isContainer,
                               bool hasAssociatedVolume,
                               string resourceName,
                               bool isOnlyAllowedForDP)
        {
            this.isContainer = isContainer;
            this.hasAssociatedVolume = hasAssociatedVolume;
            this.isOnlyAllowedForDP = isOnlyAllowedForDP;

            // With an empty name the icon stays null and no resource lookup happens.
            if (!string.IsNullOrEmpty(resourceName))
            {
                // The resource name is the namespace plus "Resources." plus the file name. For
                // example "folder.gif" becomes
                // "Nordaza.Scan.Extension.Livelink.Resources.folder.gif". It must match the
                // embedded resource exactly, or the stream is null and the image load throws.
                icon = System.Drawing.Image.FromStream(GetType().Assembly.GetManifestResourceStream("Nordaza.Scan.Extension.Livelink.Resources." + resourceName));
            }
        }

        /// <summary>
        /// get info about container
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsContainer(EObjectType type)
        {
            // Unlike the helpers below, this does not check the key, so an unregistered type
            // throws KeyNotFoundException.
            return g_ObjectTypeInfos[type].isContainer;
        }

        /// <summary>
        /// get info about volume
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool HasAssociatedVolume(EObjectType type)
        {
            //with the REST implementation no associated volumes (i.e. Project / E-Mail Folder) are displayed
            if (SessionManager.UseRESTImplementation)
                return false;

            //make sure key exists
            if (g_ObjectTypeInfos.ContainsKey(type))
            {
                return g_ObjectTypeInfos[type].hasAssociatedVolume;
            }

            // Types that are not registered report no associated volume.
            return false;
        }

        /// <summary>
        /// Should be generally displayed in browser
        /// </summary>
        /// <param name="type"></param>
        /// <param name="DPConfig"></param>
        /// <returns></returns>
        public static bool IsAllowed(EObjectType type, bool DPConfig)
        {
            // DPConfig bypasses both the lookup and the flag, so even unregistered types pass.
            if (DPConfig)
            {
                return true;
            }

            //make sure key exists                
            if (g_ObjectTypeInfos.ContainsKey(type))
            {
                return !g_ObjectTypeInfos[type].isOnlyAllowedForDP;
            }

            // When DPConfig is false, unregistered types are rejected.
            return false;
        }

        /// <summary>
        /// Initializes a new instance of the ImageList class for Forms UI framework, which can be used to display an image depending on object type. 
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="typePairs"></param>
        /// <param name="imageList"></param>
        /// <returns></returns>
        public static bool InitializeFormsImageList(EBrowserType browserType,
                                                    ref STypePair[] typePairs,
                                                    ref System.Windows.Forms.ImageList imageList)
        {
            // Types are collected in the same order their icons are added, so a type's position
            // here equals its image index.
            List<EObjectType> listPairs = new List<EObjectType>();

            // The new list is assigned to the caller's variable straight away, so it stays
            // assigned even when the method later returns false.
            imageList = new System.Windows.Forms.ImageList();
            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

            //apply filter & load icons
            foreach (EObjectType objType in g_ObjectTypeInfos.Keys)
            {
                bool valid = false;
                switch (browserType)
                {
                    case EBrowserType.Folder:
                        if (g_ObjectTypeInfos[objType].browserFolder)
                        {
                            valid = true;
                        }
                        break;
                    case EBrowserType.Category:
                        if (g_ObjectTypeInfos[objType].browserCategory)
                        {
                            valid = true;
                        }
                        break;
                    case EBrowserType.Workflow:
                        if (g_ObjectTypeInfos[objType].browserWorkflow)
                        {
                            valid = true;
                        }
                        break;
                }

                if (valid)
                {
                    // A selected type with no icon aborts the build; typePairs is then left
                    // untouched while imageList is only partly filled.
                    if (g_ObjectTypeInfos[objType].icon == null)
                    {
                        return false;
                    }

                    imageList.Images.Add(g_ObjectTypeInfos[objType].icon);
                    listPairs.Add(objType);
                }
            }

            //save into array
            typePairs = new STypePair[listPairs.Count];

            int i = 0;
            foreach (EObjectType objType in listPairs)
            {
                // For example, if the workflow filter selects Folder and then Workflow, they get
                // the pairs (Folder, 0) and (Workflow, 1).
                typePairs[i] = new STypePair(objType, i);
                ++i;
            }

            return true;
        }
    }
}
