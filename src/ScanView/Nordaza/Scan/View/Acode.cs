/*
 * Finds view types in the ScanView*.dll assemblies that sit next to this assembly, and creates or
 * saves view windows chosen by configuration. The static constructor builds one shared
 * ViewManager. It loads each matching assembly by name and wraps each concrete class that
 * implements IViewWindow, carries a ViewInfo attribute and has a (ViewInitParams, IConfigNode,
 * IViewManager) constructor in a ViewFactory. An empty-view factory is kept at index 0 as the
 * fallback. Views are identified by the full name string of their type: CreateView reads it from
 * the "ViewType" config key and SaveView writes it back. Each new window gets a KeyboardHandler
 * bound to the init selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;

using System.Drawing;
using System.Windows.Forms;

using Nordaza.Scan.Indexing;
using Nordaza.Scan.Areas;

namespace Nordaza.Scan.View {
    // Delegate for ToolStrip.Click events.
    // Returns an array of MenuItem's for a given selection.

    public delegate void ClickHandler(Object sender, EventArgs e);
    /// <summary>
    /// Supplies the page and document operation menus; ViewInitParams carries one of each, and
    /// IViewWindow exposes them as PageOperations and DocumentOperations.
    /// </summary>
    public delegate MenuItem[] GetMenuItems(IDocumentSelection selection);
    public delegate void ArchivefromTree(Object sender, EventArgs e);
    public delegate void KeyDownHandler(Object sender, KeyEventArgs e);
    /// <summary>
    /// Raised by KeyboardHandler for Ctrl plus numeric-keypad 2, 4, 6 or 8, with the control that
    /// received the key as sender.
    /// </summary>
    public delegate void ScrollEventHandler(Object sender, ScrollType scrollType);

    // A simplified interface to access view- and factory-specific information:
    // name and array of (child) menus.

    public class MenuItem {
        public readonly string name; // localized name of menu-item in user's language
        public readonly string description;
        public readonly Image image;
        public readonly EventHandler updateHandler;
        public readonly EventHandler clickHandler;
        public readonly object tag;
        public readonly MenuItem[] subItems;
        /// <summary>
        /// The click handler comes before the update handler here, the reverse of the field order,
        /// so callers must keep that order. All fields are readonly, so an item is fixed once
        /// built; subItems holds nested items for a submenu.
        /// </summary>
        public MenuItem(string a_name, string a_description, Image a_image, EventHandler a_clickHandler, EventHandler a_updateHandler, object a_tag, MenuItem[] a_subItems) {
            name = a_name;
            description = a_description;
            image = a_image;
            updateHandler = a_updateHandler;
            clickHandler = a_clickHandler;
            tag = a_tag;
            subItems = a_subItems;
        }
    }

    // Information needed to create a certain view.

    public class ViewInitParams {
        /// <summary>
        /// Also given to the KeyboardHandler that ViewFactory registers on each new window, so
        /// keyboard navigation acts on this selection.
        /// </summary>
        public readonly IDocumentSelection selection;
        public readonly Indexing.Indexing indexing;
        public readonly RectangularAreaSync hiliteArea;
        public readonly IGroupSettings groupSettings;
        public readonly IScanBatchSettings batchSettings;
        public readonly IScanFolderSettings folderSettings;
        public readonly GetMenuItems GetPageOperations;
        public readonly GetMenuItems GetDocumentOperations;
        public readonly TextChange StatusBarTextChange;
        public readonly IndexSettings indexSettings;
        /// <summary>
        /// Unlike the fields above, these two are not readonly and may be replaced after
        /// construction.
        /// </summary>
        public ThumbnailsDragnDropEventHandler DragNDropEventHandler;
        public ArchivefromTree ArchiveFromTreeEventHandler;

        public ViewInitParams(IDocumentSelection a_selection, 
                              Indexing.Indexing a_indexing,
                              GetMenuItems pageOperations,
                              GetMenuItems documentOperations,
                              TextChange statusbartext,
                              RectangularAreaSync area,
                              IGroupSettings groupSettings_,
                              IScanBatchSettings batchSettings_,
                              IScanFolderSettings folderSettings_,
                              IndexSettings indexSettings,
                              ThumbnailsDragnDropEventHandler dnd,
                              ArchivefromTree archiveFromTree) {
            selection = a_selection;
            indexing = a_indexing;
            GetPageOperations = pageOperations;
            GetDocumentOperations = documentOperations;
            StatusBarTextChange = statusbartext;
            hiliteArea = area;
            groupSettings = groupSettings_;
            batchSettings = batchSettings_;
            folderSettings = folderSettings_;
            this.indexSettings = indexSettings;
            DragNDropEventHandler = dnd;
            ArchiveFromTreeEventHandler = archiveFromTree;
        }
    }

    // Attribute class used to specify meta information for a view.
    // An attribute like [ViewInfo ("viewname")] tells us the type to be
    // a valid view, and that its name is "viewname".

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ViewInfo : Attribute {
        /// <summary>
        /// Serves as the string-table key for the localized name and, when that lookup fails, as
        /// the display name itself.
        /// </summary>
        private string m_viewName;
        public ViewInfo() : this ("<view name>") {
        }
        /// <summary>
        /// Defaults to true and can be set as a named attribute argument, for example
        /// [ViewInfo("name", ShowInMenu = false)].
        /// </summary>
        private bool m_showInMenu = true;
        public ViewInfo(string viewName) {
            m_viewName = viewName;
        }

        /// <summary>
        /// The type argument is not used; the name given to the attribute is returned whatever type
        /// is passed.
        /// </summary>
        public string GetViewName(Type viewType) {
            return m_viewName;
        }
        private byte[] GetViewIcon(Type viewType) {
            return null;
        }
        public bool ShowInMenu {
            get { return m_showInMenu; }
            set { m_showInMenu = value; }
        }
    }

    // The centerpiece of the simplified view-interface. Clients access the
    // ScanView assemblies via this interface. Clients use factories to
    // create views.

    public interface IViewManager {
        /// <summary>
        /// Each ID is the full type name of a view class as produced by Type.ToString, in discovery
        /// order with the empty view first.
        /// </summary>
        string[] ViewIDs { get; }
        string DefaultViewID { get; }
        string GetName(string id);
        string GetMenuEntry(string id);
        byte[] GetIcon(string id);
        bool ShowInMenu(string id);
        /// <summary>
        /// An unknown id yields the empty view rather than an error.
        /// </summary>
        IViewWindow CreateViewWindow(string id, ViewInitParams initParams, IConfigNode config);
    }

    // Central access point to ScanView assemblies. External access via this
    // ViewManager is via the IViewManager interface only.

    public class ViewManager : IViewManager {

        // Proxy class to hide the evil reflection stuff.

        private class ViewFactory {
            /// <summary>
            /// The three-argument constructor found by reflection, which CreateViewWindow invokes.
            /// </summary>
            private readonly System.Reflection.ConstructorInfo m_constructor;

            public readonly Type m_type; // the implementing class
            public readonly string m_menuEntry; // localized name as menu-entry
            public readonly string m_name; // e.g. title of the view's window
            /// <summary>
            /// Set only when the localized name is found in the string table. On the fallback and
            /// exception paths, and for the empty view, it keeps its default of false.
            /// </summary>
            public readonly bool ShowInMenu; // do we want to be in the list of views?

            /// <summary>
            /// Describes the built-in empty view: no ViewInfo attribute is read and the menu entry
            /// stays null.
            /// </summary>
            public ViewFactory() { // empty view
                m_type = typeof(ViewWindowEmpty);
                m_constructor = m_type.GetConstructor(new Type[]{typeof(ViewInitParams), typeof(IConfigNode), typeof(IViewManager)});
                m_name = "Empty View";
            }

            public ViewFactory(Type type) {
                m_type = type;
                m_constructor = type.GetConstructor(new Type[] {typeof(ViewInitParams), typeof(IConfigNode), typeof(IViewManager)});

                // A view type must expose exactly this constructor signature. The throw is caught
                // in the ViewManager constructor, which traces it and skips the type.
                if (m_constructor == null) {
                    throw new ApplicationException("Type "+type+" is not a valid Scan-View, it lacks required constructor.");
                }

                ViewInfo info = Attribute.GetCustomAttribute(type, typeof (ViewInfo)) as ViewInfo;
                if (info == null) {
                    throw new ApplicationException("Type "+type+" is not a valid Scan-View, it lacks ViewInfo attribute.");
                }

                // The ViewInfo name is the key into the assembly's string table. A null result or
                // an exception makes the raw key serve as both name and menu entry.
                try {
                    // get localized view name for menu and title
                    m_menuEntry = StringTable.GetString(type.Assembly, info.GetViewName(type));
                    if (m_menuEntry != null) {
                        m_name = m_menuEntry;
                        // Only the first '&' is removed: a menu entry of "&Thumbnails" keeps its
                        // access-key marker while the window title becomes "Thumbnails".
                        int pos = m_name.IndexOf('&');
                        if (pos >= 0) {
                            m_name = m_name.Remove(pos, 1);
                        }
                        ShowInMenu = info.ShowInMenu;
                    } else {
                        m_name = info.GetViewName(type);
                        m_menuEntry = m_name;
                        Trace.WriteLine(type.Assembly.FullName+": not included in "
                            +"CommonLibrary.StringTable. Use: "+m_name);
                    }
                } catch (Exception e) {
                    Trace.WriteLine(e.Message + Environment.NewLine + e.StackTrace);
                    m_name = info.GetViewName(type);
                    m_menuEntry = m_name;
                }
            }

            /// <summary>
            /// The cast relies on the constructed type implementing IViewWindow, which the
            /// discovery loop checked. The keyboard handler is registered right after construction,
            /// before the caller gets the window.
            /// </summary>
            public IViewWindow CreateViewWindow(ViewInitParams initParams, IConfigNode config, IViewManager manager) {
                IViewWindow viewWindow = (IViewWindow) m_constructor.Invoke(new object[]{initParams, config, manager});
                viewWindow.RegisterKeyboardHandler(new KeyboardHandler(initParams.selection));
                return viewWindow;
            }
        }

        /// <summary>
        /// Created once by the static constructor and exposed through Default.
        /// </summary>
        static ViewManager s_default;
        /// <summary>
        /// Index 0 holds the empty-view factory, which GetFactory returns for unknown ids.
        /// </summary>
        List<ViewFactory> m_views;
        const string ViewType = "ViewType";

        // explicit interface implementation is done to hide those methods;
        // they are needed to "populate" the IViewManager-interface. We want those
        // methods to be private.

        string[] IViewManager.ViewIDs {
            // Builds a fresh array on each call, in discovery order.
            get {
                string[] ids = new string[m_views.Count];
                for (int i=0; i<m_views.Count; ++i) {
                    ids[i] = m_views[i].m_type.ToString();
                }
                return ids;
            }
        }

        /// <summary>
        /// The empty view is the default, the same one GetFactory falls back to.
        /// </summary>
        string IViewManager.DefaultViewID {
            get {
                return typeof(ViewWindowEmpty).ToString();
            }
        }

        string IViewManager.GetName(string id) {
            return GetFactory(id).m_name;
        }

        string IViewManager.GetMenuEntry(string id) {
            return GetFactory(id).m_menuEntry;
        }

        byte[] IViewManager.GetIcon(string id) {
            return null;
        }

        bool IViewManager.ShowInMenu(string id) {
            return GetFactory(id).ShowInMenu;
        }

        IViewWindow IViewManager.CreateViewWindow(string id, ViewInitParams initParams, IConfigNode config) {
            return GetFactory(id).CreateViewWindow(initParams, config, this);
        }

        /// <summary>
        /// A linear search comparing full type names that returns the first match, so if two loaded
        /// assemblies define the same type name, the one scanned first is used.
        /// </summary>
        private ViewFactory GetFactory(string id) {
            foreach (ViewFactory factory in m_views) {
                if (factory.m_type.ToString() == id) {
                    return factory;
                }
            }
            Trace.WriteLine("Unknown ScanView requested: "+id+"; using EmptyView instead");
            return m_views[0];
        }

        /// <summary>
        /// Scans the directory holding this assembly, not the working directory.
        /// </summary>
        public ViewManager() {
            string dir = Path.GetDirectoryName(this.GetType().Assembly.Location);

            m_views = new List<ViewFactory>();
            m_views.Add(new ViewFactory()); // empty view

            // Each match is loaded by simple name and its concrete classes implementing
            // IViewWindow are tried. A failing type is traced and skipped. A failing assembly, for
            // instance one whose GetTypes throws, contributes none of its views.
            string[] fileNames = Directory.GetFiles(dir, "ScanView*.dll");
            foreach (string fileName in fileNames) {
                try {
                    Assembly asm = LoadAssembly(fileName);
                    Trace.WriteLine("Loading ScanViews from "+fileName);
                    foreach (Type type in asm.GetTypes()) {
                        if (type.IsClass && !type.IsAbstract) {
                            Type[] interfaces = type.GetInterfaces();
                            if (Array.IndexOf(interfaces, typeof(IViewWindow)) >= 0) {
                                try {
                                    ViewFactory factory = new ViewFactory(type);
                                    m_views.Add(factory);
                                } catch (Exception e) {
                                    // swallow, but notify
                                    Trace.WriteLine(e);
                                }
                            }
                        }
                    }
                } catch (Exception e) {
                    // "swallow"
                    Trace.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Reads the view type, falling back to the empty view when the key is missing. It copies
        /// the keyboard settings into the static KeyboardHandler flags, then creates the view with
        /// the "ViewType" subnode as its own configuration.
        /// </summary>
        public System.Windows.Forms.Control CreateView(ViewInitParams initParams, IConfigNode config) {
            string viewId = ((IViewManager)this).DefaultViewID;
            try {
                viewId = config.GetString(ViewType);
            } catch (MissingValueException) {
            }

            try {
                // Both reads share one try. If UnifiedScrollBehaviour is present but
                // ScrollSelectBehaviour is missing, the first flag is still set and the second
                // keeps its previous value. The flags are static, so they apply to every view's
                // handler.
                KeyboardHandler.UnifiedScrollBehaviour = config.GetBool("UnifiedScrollBehaviour");
                KeyboardHandler.UpdateSelection = config.GetBool("ScrollSelectBehaviour");
            } catch (MissingValueException) {
            }

            return (Control) ((IViewManager) this).CreateViewWindow(viewId, initParams, config.GetSubNode(ViewType));
        }

        /// <summary>
        /// Mirrors CreateView: stores the window's type name under "ViewType" and lets the view
        /// save its state into the same subnode that CreateView later hands back. A control that is
        /// not an IViewWindow makes the cast throw InvalidCastException.
        /// </summary>
        public void SaveView(System.Windows.Forms.Control control, IConfigNode config) {
            IViewWindow viewWindow = (IViewWindow) control;
            config.SetString(ViewType, viewWindow.GetType().ToString());
            viewWindow.Save(config.GetSubNode(ViewType));
        }

        /// <summary>
        /// Loads by a simple name taken from the file name, so the runtime resolves the assembly
        /// through its normal probing rather than from the exact path the directory scan found.
        /// </summary>
        private static Assembly LoadAssembly(string fileName) {
            AssemblyName name = new AssemblyName();
            name.Name = Path.GetFileNameWithoutExtension(fileName);
            return Assembly.Load(name);
        }
        public static ViewManager Default {
            get { return s_default; }
        }

        /// <summary>
        /// Runs before the first use of ViewManager, so discovery happens once per application
        /// domain.
        /// </summary>
        static ViewManager() {
            s_default = new ViewManager();
        }
    }

    /// <summary>
    /// Contract each discovered view class must implement, alongside the three-argument constructor
    /// that ViewFactory requires.
    /// </summary>
    public interface IViewWindow {
        bool LockGUI {
            set;
        }
        MenuItem[] ViewMenuItems { get; }
        bool BlockAccelerators {
            get;
        }
        void Save(IConfigNode node);
        /// <summary>
        /// Called by ViewFactory right after construction, with a handler bound to the init
        /// selection.
        /// </summary>
        void RegisterKeyboardHandler(KeyboardHandler kbdHandler);

        GetMenuItems PageOperations { get; set; }
        GetMenuItems DocumentOperations { get; set; }
        bool DocumentHierarchyOperations { get; set; }

        ToolStripMenuItem viewMenu {
            get;
            set;
        }
    }
public interface IViewTabInfo {
    string ActiveTabPageId { get; }
    bool PageViewHasFocus { get; }
}
public interface IViewScaleLockInfo {
    bool ScaleLock { get; }
}
}
