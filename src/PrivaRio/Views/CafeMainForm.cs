using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Text;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Options;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace AlraVia.Cafe.Views
{
    #region class CafeMainForm
    public class CafeMainForm : DotNetMagicForm, IViewContainer
    {
        private CafeMainFormSettings mainFormSettings = new CafeMainFormSettings();
        private Dictionary<IView, Content> viewContentMap = new Dictionary<IView, Content>();
        private ViewCollection children = new ViewCollection();
        private int staticMainMenuCount = -1;
        private int dynamicMainMenuInsertIndex = -1;
        private DockingManager dockingManager;
        private ISplashView splashView;

        public CafeMainForm(IController controller, ISplashView splashView)
        {
            this.controller = controller;
            this.splashView = splashView;
            nextContentLocation = new Point(Left, Top);
            dockingManager = new DockingManager(this, VisualStyle.IDE2005);
            dockingManager.TabControlCreated += new DockingManager.TabControlCreatedHandler(dockingManager_TabControlCreated);
            Application.Idle += new EventHandler(Application_Idle);
            Children.Inserted += new ViewCollection.InsertHandler(children_ViewInserted);
            cafeImageList = IXCafe.IconManager.GetImageList();
            InitializeComponent();
        }

        #region IView properties and related events...
        public virtual String ApplicationTitle { get { return ""; } }
        protected CafeMainController MainController { get { return controller as CafeMainController; } }
        protected virtual void UpdateTitleText()
        {
            SetStatusInfo(ApplicationTitle, 0, null, MessageBoxIcon.None);
        }
        protected virtual bool IsFirstUse { get { return true; } set { ; } }
        public event EventHandler DisplayChanged;
        public event EventHandler TitleChanged;
        public CafeMainFormSettings MainFormSettings
        { get { return mainFormSettings; } }

        //// PANELS OF DEFAULT MAIN FORM
        protected StatusStrip StatusBar { get { return statusBar; } }
        /// SPLASH
        protected ISplashView SplashView { get { return splashView; } set { splashView = value; } }
        //// DOCKING MANAGER
        protected DockingManager DockingManager { get { return dockingManager; } }

        /// <summary>
        /// The setter does not change Text. It only raises TitleChanged.
        /// </summary>
        public String Title { get { return Text; } set { if (TitleChanged != null) TitleChanged(this, new EventArgs()); } }
        public ViewDescriptor Descriptor { get { return null; } }
        public IView ParentView { get { return null; } set { ; } }
        public bool Displayed { get { return true; } set { if (DisplayChanged != null) DisplayChanged(this, new EventArgs()); } }

        public virtual bool Available { get { return true; } }
        public virtual bool Active { get { return true; } set { ; } }
        
        private bool readOnly;
        public virtual bool ReadOnly
        {
            get { return readOnly; } 
            set
            {
                // Every direct child control is enabled or disabled together, including the menu,
                // toolbar and status bar.
                readOnly = value;
                foreach (Control child in Controls)
                    child.Enabled = !value;
            }
        }

        public bool SupportsMultipleControllers { get { return false; } }
        public virtual void UpdateView(ViewUpdateMode updateMode) {}
        public virtual bool Valid { get { return true; } set { ; } }
        public virtual ActionCollection GetActions(ActionType actionType,
            ActionContext actionContext, Object arg)
        {
            ActionCollection actions = new ActionCollection();
            // The restore-layout action is offered only as a static main-menu action, and only
            // when the settings enable it.
            if (actionContext == ActionContext.Static && actionType == ActionType.MainMenu)
            {
                if (mainFormSettings.hasRestoreDockingConfigurationAction)
                    actions.Add(new RestoreDockingConfigurationAction(Controller, this));
            }
            return actions;
        }
        public virtual OptionCollection GetOptions() { return null; }
        public virtual void CleanUp() { controller = null; }
        #endregion

        #region IViewContainer properties...
        public ViewCollection Children { get { return children; } }
        #endregion

        #region IView properties...
        private IController controller;
        public IController Controller { get { return controller; } set { ; } }
        #endregion

        #region IView methods...
        public virtual IView Insert(IController controller, InsertOrder insertOrder, int index) { return null; }
        public virtual IView Remove(IController controller) { return null; }
        #endregion

        #region IViewContainer methods...
        public virtual IView ActiveView
        {
            get
            {
                IView activeView = ActiveControl as IView;
                // For a tabbed docking window the active control is the tab container, so the view
                // is taken from the selected tab page instead.
                if (ActiveControl is WindowContentTabbed)
                {
                    TabControl tabControl = (ActiveControl as WindowContentTabbed).TabControl;
                    if (tabControl != null)
                    {
                        TabPage selectedPage = tabControl.SelectedTab;
                        if (selectedPage != null)
                            activeView = selectedPage.Control as IView;
                    }
                }

                if (activeView != null)
                {
                    // The active view is walked up through its parents until it reaches a direct
                    // child of this form. If the chain ends without reaching the form, the result
                    // is null.
                    while (activeView.ParentView != this)
                    {
                        activeView = activeView.ParentView;
                        if (activeView == null) break;
                    }
                }

                return activeView;
            }
            set { ; }
        }

        /// <summary>
        /// Recursively walk through view tree and display status info.
        /// </summary>
        /// <param name="text">Text of the status info.</param>
        /// <param name="panel">
        /// StatusBarPanel index. Panel 0 sets the window title.
        /// </param>
        /// <param name="view">
        /// The view for which the status info should be shown (may be null).
        /// </param>
        /// <param name="msgBoxIcon">The icon that is used to show the message.</param>
        /// <returns>true if status info had been set. false if view had not been found or
        /// if setting the status info did not succeed.</returns>
        public virtual bool SetStatusInfo(String text, int panel, IView view, MessageBoxIcon msgBoxIcon)
        {
            bool set = false;
            if (view == null)
            {
                switch (panel)
                {
                    case 0:
                        Text = text; break;
                    case 1:
                    case 2:
                    case 3:
                        // Panel values 1 to 3 address status items 1 to 3. Item 0 is reserved for
                        // the message icon, which is shown only with panel 1 and cleared in every
                        // other case.
                        if (StatusBar != null &&
                            panel <= StatusBar.Items.Count)
                        {
                            // Trailing spaces pad the panel text so that leftover characters from
                            // longer earlier text are not left visible.
                            string fullText = text + "                                                       ";
                            StatusBar.Items[panel].Text = fullText;

                            Image image = IXCafe.IconManager.GetStandardBitmap(msgBoxIcon);
                            if (1 == panel && image != null)
                            {
                                StatusBar.Items[0].Width = 16;
                                StatusBar.Items[0].Image = image;
                                StatusBar.Items[0].ImageAlign = ContentAlignment.MiddleLeft;
                            }
                            else
                            {
                                StatusBar.Items[0].Width = 0;
                                StatusBar.Items[0].Image = null;
                            }
                            StatusBar.Update();
                        }
                        break;
                }
                set = true;
            }
            else
            {
                foreach (IView child in Children)
                {
                    IViewContainer childContainer = child as IViewContainer;
                    if (childContainer != null &&
                        childContainer.SetStatusInfo(text, panel, view, msgBoxIcon))
                        set = true;
                }
            }
            return set;
        }

        /// <summary>
        /// Create the filler area where the view is within.
        /// </summary>
        /// <param name="view">The view the filler area shall contain.</param>
        protected void CreateFillerArea(IView view)
        {
            UserControl fillerArea = view as UserControl;
            fillerArea.Dock = DockStyle.Fill;
            Controls.Add(fillerArea);

            DockingManager.InnerControl = fillerArea;
            DockingManager.ContentHidden += new DockingManager.ContentHandler(dockingManager_ContentHidden);
            DockingManager.ContentShown += new DockingManager.ContentHandler(dockingManager_ContentShown);
        }

        /// <summary>
        /// Create content area as content within docking manager.
        /// </summary>
        /// <param name="view">The view the content area shall contain.</param>
        /// <param name="dockingState">The initial state the content area shall get.</param>
        /// <param name="displaySize">The initial display size the content area shall get.</param>
        protected void CreateContentArea(IView view, State dockingState, Size displaySize)
        {
            Control contentArea = view as Control;

            Content content = null;
            content = DockingManager.Contents.Add(contentArea, view.Title);

            content.CaptionBar = true;
            content.CloseButton = true;
            content.HideButton = false;

            if (displaySize.Width != 0 || displaySize.Height != 0)
                content.DisplaySize = displaySize;

            // The content is first placed far off screen, so it does not flash at a visible spot
            // while AddContentWithState docks it. The cascaded location is assigned afterwards.
            content.DisplayLocation = new Point(Int32.MaxValue / 2, Int32.MaxValue / 2);
            DockingManager.AddContentWithState(content, dockingState);

            // Each new content is offset by 50 pixels from the previous one. The field is static,
            // so the cascade continues across all instances of this form.
            nextContentLocation.X += 50; nextContentLocation.Y += 50;
            content.DisplayLocation = nextContentLocation;

            viewContentMap.Add(view, content);

            view.TitleChanged += new EventHandler(IView_TitleChanged);
        }
        private static Point nextContentLocation;

        #endregion

        #region Other methods

        /// <summary>
        /// Create menu to create main menu bar and its commands at the main form.
        /// </summary>
        protected void CreateMainMenu()
        {            
            // Main menu
            mainMenu = new MenuStrip();
            mainMenu.Dock = DockStyle.Top;

            // Main menu items
            ToolStripMenuItem file = new ToolStripMenuItem(IXCafe.GetString("MenuManager.FileMenu"));
            file.Name = file.Text;
            ToolStripMenuItem edit = new ToolStripMenuItem(IXCafe.GetString("MenuManager.EditMenu"));
            edit.Name = edit.Text;
            ToolStripMenuItem tools = new ToolStripMenuItem(IXCafe.GetString("MenuManager.ToolsMenu"));
            tools.Name = tools.Text;
            ToolStripMenuItem view = new ToolStripMenuItem(IXCafe.GetString("MenuManager.ViewMenu"));
            view.Name = view.Text;
            ToolStripMenuItem help = new ToolStripMenuItem(IXCafe.GetString("MenuManager.HelpMenu"));
            help.Name = help.Text;

            // Main menu images
            mainMenu.ImageList = cafeImageList.ImageList;

            // Main menu creation
            mainMenu.Items.AddRange(new ToolStripMenuItem[] { file, edit, view, tools, help });
            // This records the static menu count (5) before any dynamic menus are added.
            // RecreateDynamicMainMenu compares against it to count how many dynamic menus are
            // present.
            staticMainMenuCount = mainMenu.Items.Count;
            // Dynamic menus are inserted at index 3, which puts them after File, Edit and View and
            // before Tools and Help.
            dynamicMainMenuInsertIndex = 3;

            // Create main menu of static root controller
            CafeRootController cafeRootController = Controller.Parent as CafeRootController;
            staticMainMenuActions = new ActionCollection();
            foreach (IController controller in cafeRootController.GetIterator(ControllerIteratorMode.StaticNonAppControllers))
            {
                staticMainMenuActions.Add(
                    controller.GetActions(ActionType.MainMenu, ActionContext.Static, null));
            }
            RecreateMainMenu(true);
            // Attach main menu to the form
            Controls.Add(mainMenu);
        }
        private StatusStrip statusBar;
        private ToolStrip toolBar;
        protected MenuStrip mainMenu;
               
        private ActionCollection staticToolBarActions;
        private ActionCollection staticMainMenuActions;        
        private MenuManager menuManager;        

        /// <summary>
        /// Get dynamic actions with user settings.
        /// </summary>
        /// <returns>Actions ready to be used to create main menu commands.</returns>
        private ActionCollection GetDynamicActions(MenuManager menuManager)
        {
            // Get menu actions of dynamic controllers selected by user
            ActionCollection actions = new ActionCollection();
            ControllerCollection contextControllers = Controller.AppState.SelectedItems;
            // With no selection, the open item stands in as the context controller. It is added to
            // the SelectedItems collection itself, not to a copy.
            if (contextControllers.Count == 0)
                if (Controller.AppState.OpenItem != null)
                    contextControllers.Add(Controller.AppState.OpenItem);
            foreach (IController contextController in contextControllers)
            {
                // Context actions...
                actions.Add(contextController.GetActions(ActionType.MainMenu,
                    ActionContext.Context, null));
                // ... and actions of child controllers.
                actions.Add(contextController.GetActions(ActionType.MainMenu,
                    ActionContext.ContextChild, null));
            }

            // Create final action collection
            ActionCollection[] groupedActions = ActionManager.GroupActions(actions,
                Controller.AppState.SelectedItems.Count);
            ActionCollection finalActions = ActionManager.CreateCompositeActions(
                Controller, groupedActions, Controller.AppState.SelectedItems.Count);

            // Add placeholder actions
            ActionCollection mainMenuActions = ActionManager.UpdatePlaceholderActions(staticMainMenuActions, finalActions);

            // Finally, query static actions of controllers...

            CafeRootController cafeRootController = Controller.Parent as CafeRootController;

            foreach (IAppController appController in cafeRootController.AppControllers)
            {
                foreach (IController controller in appController.GetIterator(ControllerIteratorMode.StaticControllers))
                {
                    mainMenuActions.Add(controller.GetActions(ActionType.MainMenu,
                        ActionContext.Static, null));
                }
            }
            return mainMenuActions;
        }

        /// <summary>
        /// (Re)create main menu menu bar and its commands on the main form using the
        /// control tree.
        /// </summary>
        /// <param name="recreateDynamicMainMenu">
        /// If true, the dynamic part of the main menu will be completely recreated.
        /// </param>
        protected void RecreateMainMenu(bool recreateDynamicMainMenu)
        {
            // Create dynamic part of the main menu (if needed).
            if (recreateDynamicMainMenu)
                RecreateDynamicMainMenu();

            // Create menus
            menuManager = new MenuManager(Controller, ActionType.MainMenu); ;
            ActionCollection actions = GetDynamicActions(menuManager);

            #region Add static actions
            // Add static actions (e.g. at first use)...
            actions.Add(staticMainMenuActions);
            #endregion

            // Add ACTIVE VIEW context actions from IViewContainer that manages
            // IView objects, that is, GetActions(ACTION_TYPE_MAINMENU, ACTION_CONTEXT_CONTEXT)
            // ...  to be precise: CafeMainForm is also managing IViewContainer now!
            // Always do this LAST so that the views can overwrite standard actions.
            IViewContainer viewContainer = ActiveView as IViewContainer;
            if (viewContainer != null)
            {
                IView activeView = viewContainer.ActiveView;
                if (activeView != null)
                {
                    actions.Add(activeView.GetActions(ActionType.MainMenu, ActionContext.Context, null));
                }
            }

            menuManager.CreateMenuCommands(mainMenu, actions);
            UpdateMainMenu();
        }

        /// <summary>
        /// Create or update dynamic part of main menu from all controllers.
        /// </summary>
        private void RecreateDynamicMainMenu()
        {
            List<MainMenuDescriptor> MainMenuDescriptors = new List<MainMenuDescriptor>();

            CafeRootController cafeRootController = Controller.Parent as CafeRootController;
            bool mainMenuDescriptorAlreadyExists;
            // Descriptors are collected from all app controllers. CompareWith drops duplicates, so
            // the first occurrence is kept and the order of first appearance is preserved.
            foreach (IAppController appController in cafeRootController.AppControllers)
            {
                foreach (MainMenuDescriptor overlayMenuDescriptor in appController.MainMenuDescriptors)
                {
                    mainMenuDescriptorAlreadyExists = false;
                    foreach (MainMenuDescriptor menuDescriptor in MainMenuDescriptors)
                    {
                        if (menuDescriptor.CompareWith(overlayMenuDescriptor))
                        {
                            mainMenuDescriptorAlreadyExists = true;
                            break;
                        }
                    }
                    if (!mainMenuDescriptorAlreadyExists)
                        MainMenuDescriptors.Add(overlayMenuDescriptor);
                }
            }
            
            // Remove main menu menus of previous menu group...
            int count = mainMenu.Items.Count;
            bool newMenuVarieties = true;
            
            // The dynamic menus are rebuilt only when their number or their descriptors differ
            // from the ones already inserted at dynamicMainMenuInsertIndex. This keeps the menu
            // bar from being rebuilt on every call.
            if ((count - staticMainMenuCount) == MainMenuDescriptors.Count)
            {
                newMenuVarieties = false;
                for (int i = 0; i < MainMenuDescriptors.Count; i++)
                {
                    MainMenuDescriptor menuDescriptor1 = MainMenuDescriptors[i];
                    // Dynamic menus are expected to start at dynamicMainMenuInsertIndex, directly
                    // after the first three static menus. Their Tag holds the descriptor that they
                    // were built from.
                    MainMenuDescriptor menuDescriptor2 = mainMenu.Items[i + dynamicMainMenuInsertIndex].Tag as MainMenuDescriptor;
                    if (!menuDescriptor1.CompareWith(menuDescriptor2))
                    {
                        newMenuVarieties = true;
                        break;
                    }
                }
            }
            if (newMenuVarieties)
            {
                // This removes from index count - 3 down to index 3. With the five static menus
                // plus two dynamic ones (count 7), it removes indices 4 and 3, the two dynamic
                // menus, and leaves the static menus that sit from index 3 onwards.
                for (int i = (count - dynamicMainMenuInsertIndex); i >= dynamicMainMenuInsertIndex; i--)
                    mainMenu.Items.RemoveAt(i);
                // and insert new ones...
                for (int i = 0; i < MainMenuDescriptors.Count; i++)
                {
                    ToolStripMenuItem desktopMenu = new ToolStripMenuItem(MainMenuDescriptors[i].Name);
                    desktopMenu.Name = desktopMenu.Text;
                    desktopMenu.Tag = MainMenuDescriptors[i];
                    mainMenu.Items.Insert(i + dynamicMainMenuInsertIndex, desktopMenu);
                    desktopMenu.Owner.ImageList = cafeImageList.ImageList;
                }
            }            
        }

        /// <summary>
        /// Update main menu menu bar and its commands.
        /// </summary>
        private void UpdateMainMenu()
        {
            if (mainMenu != null)
            {
                foreach (ToolStripMenuItem desktopMenu in mainMenu.Items)
                {
                    // Menus with no entries are disabled.
                    if (desktopMenu.DropDownItems.Count == 0)
                    {
                        desktopMenu.Enabled = false;
                    }
                    else
                    {
                        desktopMenu.Enabled = true;

                        foreach (ToolStripItem item in desktopMenu.DropDownItems)
                        {
                            if (item is MenuManager.ActionMenuCommand)
                            {
                                MenuManager.ActionMenuCommand am = item as MenuManager.ActionMenuCommand;
                                if (am != null)
                                {
                                    am.Text = am.Action.Text;
                                    // An action whose Executable check throws is shown disabled,
                                    // with a failure note appended to its text.
                                    try
                                    {
                                        am.Enabled = am.Action.Executable;
                                    }
                                    catch (Exception)
                                    {
                                        am.Enabled = false;
                                        am.Text += ' ' + IXCafe.GetString("MenuManager.ActionMenuCommand.FailedDisabledText");
                                    }
                                    am.Checked = (am.Action.CheckMode == ActionCheckMode.Checked);
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Default action toolbar-related methods...
        /// <summary>
        /// Create menu bar on main form using control.
        /// </summary>
        protected void CreateToolBar()
        {
            // Style the toolbar
            toolBar = new ToolStrip();
            toolBar.ImageList = cafeImageList.ImageList;
            toolBar.Dock = DockStyle.Top;

            // Create toolbar at first use
            CafeRootController cafeRootController = Controller.Parent as CafeRootController;
            staticToolBarActions = new ActionCollection();
            foreach (IController controller in cafeRootController.GetIterator(ControllerIteratorMode.StaticNonAppControllers))
                staticToolBarActions.Add(controller.GetActions(ActionType.Toolbar, ActionContext.Static, null));

            foreach (IAppController appController in cafeRootController.AppControllers)
            {
                foreach (IController controller in appController.GetIterator(ControllerIteratorMode.StaticControllers))
                    staticToolBarActions.Add(controller.GetActions(ActionType.Toolbar, ActionContext.Static, null));
            }

            // Sort static actions by sub-menu group
            staticToolBarActions.Sort(ActionType.Toolbar);

            ToolbarManager toolbarManager = new ToolbarManager(Controller);
            toolbarManager.CreateToolbarButtons(toolBar, staticToolBarActions, cafeImageList);

            // Attach toolbar to the form
            Controls.Add(toolBar);
            foreach (ToolStripItem item in toolBar.Items)
            {
                if (item is ToolStripButton)
                    item.Click += new EventHandler(toolBar_ButtonClick);
            }
        }        
        
        /// <summary>
        /// Update default actions toolbar.
        /// </summary>
        private void UpdateToolbar()
        {
            // Get toolbar actions of selected controllers (there could be more than one)
            ActionCollection actions = new ActionCollection();
            ControllerCollection contextControllers = Controller.AppState.SelectedItems;
            foreach (IController contextController in contextControllers)
                actions.Add(contextController.GetActions(ActionType.Toolbar, ActionContext.Context, null));

            // Create final action collection
            ActionCollection[] groupedActions = ActionManager.GroupActions(actions,
                Controller.AppState.SelectedItems.Count);
            ActionCollection finalActions = ActionManager.CreateCompositeActions(
                Controller, groupedActions, Controller.AppState.SelectedItems.Count);

            ToolbarManager toolbarManager = new ToolbarManager(Controller);

            // Find dynamic placeholders in static actions and update them
            ActionCollection staticActions = toolbarManager.GetStaticActions(toolBar);
            ActionManager.UpdatePlaceholderActions(staticActions, finalActions);

            // Style the buttons and their commands
            foreach (ToolStripItem item in toolBar.Items)
            {
                if (item is ToolStripButton)
                {
                    ToolStripButton tab = item as ToolStripButton;
                    IAction currentAction = (IAction)tab.Tag;
                    if (currentAction != null)
                    {
                        tab.ToolTipText = AbstractAction.StripText(currentAction.Text);

                        try
                        {
                            tab.Enabled = currentAction.Executable;
                        }
                        catch (Exception)
                        {
                            tab.Enabled = false;
                            tab.ToolTipText += ' ' + IXCafe.GetString("MenuManager.ActionMenuCommand.FailedDisabledText");
                        }
                        tab.Checked = (currentAction.CheckMode == ActionCheckMode.Checked);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Create status bar on main form.
        /// </summary>
        protected void CreateStatusBar()
        {
            // Style the status bar
            statusBar = new StatusStrip();
            statusBar.Dock = DockStyle.Bottom;
            statusBar.RenderMode = ToolStripRenderMode.ManagerRenderMode;

            // Create progress panel
            ToolStripStatusLabel progressPanel = new ToolStripStatusLabel();
            progressPanel.AutoSize = false;
            progressPanel.TextAlign = ContentAlignment.MiddleLeft;

            // Create general info panel
            ToolStripStatusLabel generalTextPanel = new ToolStripStatusLabel();
            generalTextPanel.AutoSize = false;
            generalTextPanel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            generalTextPanel.TextAlign = ContentAlignment.MiddleLeft;

            // Create title panel
            ToolStripStatusLabel titlePanel = new ToolStripStatusLabel();
            titlePanel.AutoSize = false;
            titlePanel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            titlePanel.TextAlign = ContentAlignment.MiddleLeft;

            // Create icon panel
            ToolStripStatusLabel iconPanel = new ToolStripStatusLabel();
            iconPanel.AutoSize = false;
            iconPanel.TextAlign = ContentAlignment.MiddleLeft;
            iconPanel.DisplayStyle = ToolStripItemDisplayStyle.Text;

            // Create the panels
            statusBar.Items.Clear();
            statusBar.Items.Add(progressPanel);
            statusBar.Items.Add(generalTextPanel);
            statusBar.Items.Add(titlePanel);
            statusBar.Items.Add(iconPanel);

            // Attach status bar to the form
            Controls.Add(statusBar);

            statusBar.AutoSize = false;
            statusBar.Height = 22;
            // Setting the status bar as OuterControl keeps docked contents above it, so they never
            // overlap it.
            DockingManager.OuterControl = statusBar;
        }

        /// <summary>
        /// Adjust status bar panel sizes to form width.
        /// </summary>
        protected void AdjustStatusBarToFormWidth()
        {
            // Widths are spread in fixed fractions of the bar width. For a width of 840 the panels
            // get 22, 560, 140 and 120.
            if (statusBar != null && 6 <= statusBar.Width)
            {
                statusBar.Items[0].Width = 22;
                statusBar.Items[1].Width = (2 * statusBar.Width) / 3;
                statusBar.Items[2].Width = (1 * statusBar.Width) / 6;
                statusBar.Items[3].Width = (1 * statusBar.Width) / 7;
            }
        }
         
        private void dockingManager_TabControlCreated(TabControl tabControl)
        {
            // IX Style
            tabControl.Style = MainFormSettings.visualStyle;

            // Do not want the selected tab page to be bold
            tabControl.BoldSelectedPage = false;

            // Set inactive color to active color so that color does not visibly change
            tabControl.TextInactiveColor = tabControl.TextColor;
        }

        private void dockingManager_ContentHidden(Content content, EventArgs e)
        {
            Content content2 = null;
            foreach (IView view in Children)
            {
                content2 = null;
                // This finds the view that owns the content and marks it hidden.
                if (viewContentMap.TryGetValue(view, out content2) &&
                    content2 == content)
                {
                    view.Displayed = false;
                    break;
                }
            }
        }

        private void dockingManager_ContentShown(Content content, EventArgs e)
        {
            Content content2 = null;
            foreach (IView view in Children)
            {
                content2 = null;
                if (viewContentMap.TryGetValue(view, out content2) &&
                    content2 == content)
                {
                    view.Displayed = true;
                    break;
                }
            }
        }

        protected void IView_DisplayChanged(object sender, EventArgs e)
        {
            IView view = sender as IView;
            // This throws if the view has no content, so only views that CreateContentArea
            // registered may raise this event.
            Content content = viewContentMap[view];
            if (view.Displayed)
                DockingManager.ShowContent(content);
            else
                DockingManager.HideContent(content);
        }

        protected void IView_TitleChanged(object sender, EventArgs e)
        {
            IView view = sender as IView;
            Content content = null;
            if (viewContentMap.TryGetValue(view, out content))
                content.FullTitle = view.Title;
        }
        private AlraVia.Cafe.Icons.CafeImageList cafeImageList;
        #endregion

        #region Generated part...
        private IContainer components;

        #region Window event handling...
        private void CafeMainForm_Resize(object sender, EventArgs e)
        {
            AdjustStatusBarToFormWidth();
        }

        /// <summary>
        /// Event handler for Load event.
        /// </summary>
        private void CafeMainForm_Load(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // IX Style
            Style = MainFormSettings.visualStyle;
            // Major version 6 and above covers Vista and later.
            if (5 < Environment.OSVersion.Version.Major)
            {
                // Applying the visual style to the window chrome on Vista and later
                // may cause side effects, so it is not done there.
                ApplyStyleToChrome = false;
            }

            // Keep the window hidden while loading
            Visible = false;

            // Applying docking manager settings.
            dockingManager.Style = mainFormSettings.visualStyle;
            dockingManager.AllowFloating = mainFormSettings.allowFloating;
            dockingManager.AllowRedocking = mainFormSettings.allowRedocking;
            dockingManager.AllowTabbed = mainFormSettings.allowTabbed;

            if (SplashView != null)
                SplashView.StatusText = IXCafe.GetString("CafeMainForm.StartupInfo.LoadingUserSettings");

            // Update main form title
            UpdateTitleText();

            // Apply docking manager settings, window position.
            UserSettings userSettings = new UserSettings();
            OnLoad(userSettings);

            // A damaged docking layout is reported as a user warning instead of stopping startup.
            // The settings are still closed afterwards.
            try
            {
                ApplyDockingConfiguration(userSettings, "GuiConfig/MainForm/Docking");
            }
            catch (Exception)
            {
                string statusInfo = IXCafe.FormatString("CafeMainForm.MilkFormatError", userSettings.FileName);
                MessageEvent statusInfoEvent = new MessageEvent(this, statusInfo, MessageEventType.UserWarning);
                Controller.ProcessAppEvent(statusInfoEvent);
            }
            userSettings.Close();

            // Hide explicitly
            if (SplashView != null)
            {
                SplashView.Displayed = false;
                SplashView = null;
            }

            // Update status info
            Controller.ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
            Application.DoEvents();
        }
        protected virtual void OnLoad(UserSettings userSettings) { }
        #endregion

        /// <summary>
        /// Event handler for view inserted event.
        /// </summary>
        /// <param name="index">Index the view was inserted at.</param>
        /// <param name="view">The view.</param>
        protected virtual void children_ViewInserted(int index, IView view)
        {
            // The first child becomes the fill area, and the bars are created only at that point
            // because they need the controller tree. The second, third and fourth children dock
            // left, right and bottom; any later children float. A display size of zero keeps the
            // docking manager's default size.
            if (Children.Count == 1)
            {                
                // The menu is created last, because RecreateMainMenu reads the toolbar and status
                // bar state through the idle updates and needs the filler view to be in place.
                CreateFillerArea(view);
                CreateStatusBar();
                CreateToolBar();
                CreateMainMenu();
            }
            else
            {
                Size displaySize = new Size(0, 0);
                if (Children.Count == 2)
                {
                    if (IsFirstUse)
                        displaySize.Width = (int)((double)Width / 2.5);
                    CreateContentArea(view, State.DockLeft, displaySize);
                }
                else if (Children.Count == 3)
                {
                    if (IsFirstUse)
                        displaySize.Width = (int)((double)Width / 1.5);
                    CreateContentArea(view, State.DockRight, displaySize);
                }
                else if (Children.Count == 4)
                {
                    if (IsFirstUse)
                        displaySize.Height = Height / 2;
                    CreateContentArea(view, State.DockBottom, displaySize);
                }
                else
                {
                    CreateContentArea(view, State.Floating, displaySize);
                }
                view.DisplayChanged += new EventHandler(IView_DisplayChanged);
            }
        }

        /// <summary>
        /// Toolbar buttons click event handler. Called as soon as user clicks on a menu item.
        /// </summary>
        /// <param name="sender">The toolbar menu item.</param>
        /// <param name="e">The event arguments that had been raised by the toolbar button.</param>
        private void toolBar_ButtonClick(object sender, EventArgs e)
        {
            // Get toolbar item that had been clicked
            ToolStripItem item = sender as ToolStripItem;
            IAction action = item.Tag as IAction;
            OnToolbarButtonClick(action);
        }

        protected virtual void OnToolbarButtonClick(IAction action)
        {
            CafeException cafeException = null;

            // Listeners can cancel the action before it runs. FireAfterActionExecute is called
            // only when the action has actually run, and it receives any CafeException that
            // occurred.
            BeforeActionExecuteEventArgs args = Controller.AppState.FireBeforeActionExecute(action);
            bool cancelAction = (args != null) ? args.Cancel : false;
            if (!cancelAction)
            {
                try
                {
                    if (action.GroupCommands)
                    {
                        // GroupTransaction: Begin
                        Controller.ProcessAppEvent(new GroupCommandsEvent(
                            Controller, GroupCommandsMode.Begin));

                        action.Execute();

                        // GroupTransaction: End
                        Controller.ProcessAppEvent(new GroupCommandsEvent(
                            Controller, GroupCommandsMode.End));
                    }
                    else
                    {
                        action.Execute();
                    }
                }
                catch (CafeException ce)
                {
                    string statusInfo = IXCafe.FormatString("CafeMainController.ActionFailed",
                        AbstractAction.StripText(action.Text), ce.Message);
                    MessageEvent statusInfoEvent = new MessageEvent(this,
                        statusInfo, MessageEventType.SystemError);
                    Controller.ProcessAppEvent(statusInfoEvent);

                    cafeException = ce;

                    // When grouped commands fail, the group is reset instead of ended. Exceptions
                    // other than CafeException are not caught here.
                    if (action.GroupCommands)
                    {
                        // Group transaction: Reset
                        Controller.ProcessAppEvent(new GroupCommandsEvent(
                            Controller, GroupCommandsMode.Reset));
                    }
                }
                finally
                {
                    Controller.AppState.FireAfterActionExecute(action, cafeException);
                }
            }
        }
        private void Application_Idle(object sender, EventArgs e)
        {
            OnApplicationIdle();
            // The wait cursor set in Load is cleared at the first idle, once startup work has
            // finished.
            if (Cursor == Cursors.WaitCursor)
                Cursor = Cursors.Default;
        }

        protected virtual void OnApplicationIdle()
        {
            // Toolbar and menu refreshes are skipped while the window is minimized, because
            // nothing is visible to update.
            if (WindowState != FormWindowState.Minimized)
            {
                UpdateToolbar();
                UpdateMainMenu();
            }

            // First idle after application start: remember defaults and show the window
            if (!afterApplicationStartFired)
            {
                UserSettings userSettings = new UserSettings();

                // Central default values which relates to _exactly_ ONE monitor
                defaultDockingConfigBytes = GetDockingConfiguration();
                defaultWindowRect = GetWindowPosition(out defaultWindowMaximized);
                // The remembered default rectangle grows by two thirds of the width and by half of
                // the height, matching the extra docked panes. For 900x600 at the origin this
                // gives 1500x900, which is then clipped to the primary monitor.
                int two_thirds = (int)((double)defaultWindowRect.Width / 1.5);                    
                defaultWindowRect.Width += two_thirds;
                int half_height = defaultWindowRect.Height / 2;
				defaultWindowRect.Height += half_height;

                // Ensure that the size is restricted to the primary monitor
                Size primaryMonSize = SystemInformation.PrimaryMonitorSize;
                if (primaryMonSize.Width < defaultWindowRect.Left + defaultWindowRect.Width)
                    defaultWindowRect.Width -= (defaultWindowRect.Left + defaultWindowRect.Width) - primaryMonSize.Width;
                if (primaryMonSize.Height < defaultWindowRect.Top + defaultWindowRect.Height)
                    defaultWindowRect.Height -= (defaultWindowRect.Top + defaultWindowRect.Height) - primaryMonSize.Height;

                ApplyWindowPosition(userSettings, "GuiConfig/MainForm/Position");
                userSettings.Close();

                Invalidate(true);
                Visible = true;                

                Controller.AppState.FireAfterApplicationStart();

                afterApplicationStartFired = true;
            }
        }

        /// <summary>
        /// Event handler for FormClosing event.
        /// </summary>
        private void CafeMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
          // In debug mode the save prompt and the settings save are both skipped.
          if (!IXCafe.DebugMode)
          {
            // Prompt user to save unsaved objects.
            if (!MainController.PromptToSaveBeforeClosing())
            {
                // User pressed cancel button. Cancel closing application.
                e.Cancel = true; return;
            }

            UserSettings userSettings = new UserSettings();
            // Saving happens only after the user confirms, so a cancelled close leaves the stored
            // layout unchanged.
            OnBeforeClose(userSettings);
            userSettings.Close();
          }
        }
        
        protected virtual void OnBeforeClose(UserSettings userSettings)
        {
            SaveDockingConfiguration(userSettings, "GuiConfig/MainForm/Docking");
            SaveWindowPosition(userSettings, "GuiConfig/MainForm/Position");
        }
        private bool ApplyWindowPosition(bool maximize, Rectangle rect)
        {
            bool success = true;
                
            // Toggling TopMost brings the window to the front without leaving it pinned above
            // other windows.
            TopMost = true;
            TopMost = false;
            WindowState = maximize ? FormWindowState.Maximized : FormWindowState.Normal;

            // Keep the splash screen in front
            if (SplashView != null)
                SplashView.BringToTop();
            
            // Dual monitor support: For now, force the application to be displayed at the primary screen            
            Rectangle screenRect = Screen.AllScreens[0].Bounds;
            // Any int.MinValue coordinate marks a value missing from the settings. Positions off
            // the first screen, and sizes under 100 pixels, make the method keep the current
            // position and return false.
            if (rect.X == int.MinValue || rect.X < screenRect.Left || rect.X > screenRect.Left + screenRect.Width)
                success = false;
            else if (rect.Y == int.MinValue || rect.Y < screenRect.Top || rect.Y > screenRect.Top + screenRect.Bottom)
                success = false;
            else if (rect.Width == int.MinValue || rect.Width < 100 || rect.X + rect.Width > screenRect.Width)
                success = false;
            else if (rect.Height == int.MinValue || rect.Height < 100 || rect.Y + rect.Height > screenRect.Height)
                success = false;

            if (success)
            {
                Left = rect.X;
                Top = rect.Y;
                Width = rect.Width;
                Height = rect.Height;
            }
            return success;
        }

        private bool ApplyWindowPosition(UserSettings userSettings, String sectionPath)
        {
            bool success = false;
            NameValueCollection section = userSettings.GetSection(sectionPath);
            if (section != null)
            {
                success = true;
                bool maximize = false;
                Rectangle rect = new Rectangle(0, 0, 0, 0);

                string[] values = null;
                values = section.GetValues("Maximized");
                if (values != null && values.Length > 0 && values[0] != null)
                    if (values[0] == "1")
                        maximize = true;
                values = section.GetValues("Left");
                // A missing entry becomes int.MinValue, which the overload above rejects. A value
                // that is not numeric makes Convert throw.
                rect.X = (values != null && values.Length > 0 && values[0] != null) ? Convert.ToInt32(values[0]) : int.MinValue;
                values = section.GetValues("Top");
                rect.Y = (values != null && values.Length > 0 && values[0] != null) ? Convert.ToInt32(values[0]) : int.MinValue;
                values = section.GetValues("Width");
                rect.Width = (values != null && values.Length > 0 && values[0] != null) ? Convert.ToInt32(values[0]) : int.MinValue;
                values = section.GetValues("Height");
                rect.Height = (values != null && values.Length > 0 && values[0] != null) ? Convert.ToInt32(values[0]) : int.MinValue;

                success = ApplyWindowPosition(maximize, rect);
            }
			else
            {
                // With no saved section, the default rectangle captured at the first idle is used.
                success = ApplyWindowPosition(false, defaultWindowRect);
            }
            return success;
        }

        /// <summary>
        /// Get the current window position (i.e. of the outer window i.e. 
        /// including the borders).
        /// That is:
        /// - left coordinate of the window
        /// - top coordinate of the window
        /// - width of the window
        /// - height of the window
        /// </summary>
        /// <param name="maximize">True if window is currently maximized.</param>
        /// <returns>The resulting window position.</returns>
        private Rectangle GetWindowPosition(out bool maximize)
        {
            maximize = (WindowState == FormWindowState.Maximized);
            return new Rectangle(Left, Top, Width, Height);
        }

        /// <summary>
        /// Store the wanted window position (i.e. of the outer window i.e. including
        /// the borders in the user settings.
        /// That is, store: 
        /// - left coordinate of the window
        /// - top coordinate of the window
        /// - width of the window
        /// - height of the window
        /// </summary>
        /// <param name="userSettings">the user settings object to store to optionally</param>
        /// <param name="sectionPath">the section for the wanted settings</param>
        /// <returns>true if successful</returns>
        private bool SaveWindowPosition(UserSettings userSettings, String sectionPath)
        {
            bool isMaximized = (WindowState == FormWindowState.Maximized);
            Rectangle rect;
            // When maximized, RestoreBounds is saved, so that the window comes back at its normal
            // size with the maximized flag set.
            if (isMaximized)
                rect = RestoreBounds;
            else
                rect = new Rectangle(Left, Top, Width, Height);

            // Store in user settings
            NameValueCollection section = new NameValueCollection();
            section.Add("Maximized", isMaximized ? "1" : "0");
            section.Add("Left", Convert.ToString(rect.X));
            section.Add("Top", Convert.ToString(rect.Y));
            section.Add("Width", Convert.ToString(rect.Width));
            section.Add("Height", Convert.ToString(rect.Height));
            userSettings.SetSection(sectionPath, section);
            return true;
        }

        /// <summary>
        /// Get the main form's docking area configuration.
        /// The configuration is the same as supported by DotNetMagic's own methods
        /// DockingManager.LoadConfigFromArray() and
        /// DockingManager.SaveConfigToArray().
        /// </summary>
        /// <returns>The resulting docking area configuration.</returns>
        private byte[] GetDockingConfiguration()
        {
            return DockingManager.SaveConfigToArray(Encoding.ASCII);
        }
        
        protected byte[] defaultDockingConfigBytes;
        private Rectangle defaultWindowRect;
        private bool defaultWindowMaximized;
        private bool ApplyDockingConfiguration(byte[] configBytes)
        {
            DockingManager.LoadConfigFromArray(configBytes);
            return true;
        }
        private bool afterApplicationStartFired;

        /// <summary>
        /// Apply the user preferences to main form's docking area.
        /// The function <code>UserSettings.GetEntry()</code> is used with the given
        /// section path to obtain the value of the docking area configuration.
        /// </summary>
        /// <param name="userSettings">The user settings object to read the entry from.</param>
        /// <param name="sectionPath">The section path of the entry to read.</param>
        /// <returns>true if successful</returns>
        private bool ApplyDockingConfiguration(UserSettings userSettings, String sectionPath)
        {
            bool success = false;
            String value = userSettings.GetEntry(sectionPath, "ConfigBytes");
            if (value != null)
            {
                // Each character is narrowed back to one byte, which reverses the widening done
                // when the layout was saved. Characters above 255 lose their high byte.
                char[] configBytes_chars = value.ToCharArray(0, value.Length);
                byte[] configBytes = new byte[configBytes_chars.Length];
                for (int ii = 0; ii < configBytes_chars.Length; ii++)
                    configBytes[ii] = (byte)configBytes_chars[ii];
                success = ApplyDockingConfiguration(configBytes);
            }
            return success;
        }

        /// <summary>
        /// Get the main form's docking area configuration and store it in the user settings.
        /// The configuration is the same as supported by DotNetMagic's own methods
        /// DockingManager.LoadConfigFromArray() and
        /// DockingManager.SaveConfigToArray().
        /// </summary>
        /// <param name="userSettings">The user settings object to store the configuration in.</param>
        /// <param name="sectionPath">The session path in the XML element for the
        ///  wanted settings.</param>
        /// <returns>true if successfull</returns>
        private bool SaveDockingConfiguration(UserSettings userSettings, String sectionPath)
        {
            byte[] configBytes = GetDockingConfiguration();
            char[] configBytes_chars = new char[configBytes.Length];
            // The layout bytes come from ASCII encoding and are widened one to one into chars, so
            // the settings store them as a plain string. Loading reverses this character by
            // character.
            for (int ii = 0; ii < configBytes.Length; ii++)
                configBytes_chars[ii] = (char)configBytes[ii];
            String value = new String(configBytes_chars);
            userSettings.SetEntry(sectionPath, "ConfigBytes", value);
            return true;
        }

        /// <summary>
        /// Dispose resources held by main form and all its sub controls.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialization actions for main form and all its sub controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CafeMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "CafeMainForm";
            this.Text = "CafeMainForm";
            this.Resize += new System.EventHandler(this.CafeMainForm_Resize);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CafeMainForm_FormClosing);
            this.Load += new System.EventHandler(this.CafeMainForm_Load);
            this.ResumeLayout(false);
        }
        #endregion
            

        /// <summary>
        /// Action that restores the default docking configuration.
        /// </summary>
        class RestoreDockingConfigurationAction : AbstractAction
        {
            public RestoreDockingConfigurationAction(IController controller, CafeMainForm mainForm)
            {
                this.mainForm = mainForm;
                text = IXCafe.GetString("CafeMainForm.RestoreDockingConfigurationAction.Text");
                MainMenuOrder = ActionMainMenuOrder.View;
                SubMenuMergeOrder = ActionMergeOrder.Bottom;
            }
            private CafeMainForm mainForm;

            public override void Execute()
            {
                UserSettings userSettings = new UserSettings();

                // The defaults are applied directly and nothing is written to user settings. The
                // stored layout changes only on the next close.
                mainForm.ApplyWindowPosition(mainForm.defaultWindowMaximized, mainForm.defaultWindowRect);

                mainForm.ApplyDockingConfiguration(mainForm.defaultDockingConfigBytes);
                mainForm.AdjustStatusBarToFormWidth();
                userSettings.Close();
            }
            public override bool Executable { get { return true; } }
        }
    }
    #endregion
}
