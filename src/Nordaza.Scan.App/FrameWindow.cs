/*
 * Hosts the scanning application's main window and its static entry point. Main allows one
 * instance per Windows user and assembly, waits for exclusive storage access, builds the globals
 * and runs this form until its message loop ends. The form keeps a stack of StateGUI views.
 * PushState and ReplaceTopState swap the top view, which fills the space between the menu strip
 * and the status bar, and every profile change rebuilds it as a StateBrowseDocuments view. Menu
 * and toolbar handlers call the processing core and rights objects from AppGlobals, then refresh
 * the view or, in file configuration mode, copy the machine configuration. Closing is vetoed until
 * every stacked state reports CanExit; then position and states are saved and the message loop
 * ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Microsoft.Win32;
using System.Threading;

using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.Settings;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Security;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Export;
using Nordaza.Scan.Storage;
using Nordaza.Scan.Extension;
using Nordaza.Scan.ScanAppUtils;
using XImagingDiag;
using Nordaza.Scan.Sysinfo;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Summary description for FrameWindow.
	/// </summary>
	internal partial class FrameWindow : Form, IStateManager
	{
		/// <summary>
		/// Stack of views whose top entry is the visible, docked content. Closing,
		/// ShutdownRequestThread and UpdateRegistry walk every entry, so all pushed states take
		/// part in the exit vote and in saving.
		/// </summary>
		Stack<StateGUI>		m_states = new Stack<StateGUI>();
        /// <summary>
        /// Shared application objects passed in by Main and handed on to every state this window
        /// creates.
        /// </summary>
        private AppGlobals m_globals;
		/// <summary>
		/// Read from the machine ConfigurationSetting node in the constructor; stays true when that
		/// value is missing.
		/// </summary>
		private bool m_bKeepOnTop = true;
        /// <summary>
        /// Set when the first vetoed close starts ShutdownRequestThread, so later close attempts do
        /// not start a second polling thread.
        /// </summary>
        private bool m_bShutdownInProgress = false;        
		/// <summary>
		/// 24x24 images kept in the same index order as m_imageList: 0 for the profile button, then
		/// 1, 2 and 3 for the input, processing and archiving subprofile buttons. Disposed in
		/// Dispose.
		/// </summary>
		private List<Image> m_largeImages;
		/// <summary>
		/// Drop-down picker opened by buttonSubProfile1_Click; set back to null once
		/// ListBoxForm_Deactivate has applied the choice and disposed it.
		/// </summary>
		private ListBoxForm listBoxForm;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Value names under the user MainFrame node. The window is stored as its left, top, right
		/// and bottom edges rather than as width and height.
		/// </summary>
		private const string MainFramePositionLeft = "Position:left";
		private const string MainFramePositionTop = "Position:top";
		private const string MainFramePositionRight = "Position:right";
		private const string MainFramePositionBottom = "Position:bottom";
		private const string MainFrameMaximized = "Maximized";

		private System.Windows.Forms.MenuStrip m_menuGlobal;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfile;
		private System.Windows.Forms.ToolStripMenuItem m_menuTools;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelp;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpIndex;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpSearch;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpContents;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpConfiguration;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpCustomer;
		private System.Windows.Forms.ToolStripSeparator menuCommand02;
		private System.Windows.Forms.ToolStripMenuItem m_menuHelpAbout;
		private System.Windows.Forms.ToolStripMenuItem m_menuBitness;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsAreas;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsPermissions;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsShowArchiveLog;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsWorkstationOptions;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsImport;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsExport;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsShare;
		private System.Windows.Forms.ToolStripSeparator menuCommand27;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileConfigureInput;
		private System.Windows.Forms.ToolStripSeparator menuCommand01;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileConfigureExport;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileConfigureProcessing;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileConfigure;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileManage;
		private System.Windows.Forms.ToolStripMenuItem menuCommand10;
		private System.Windows.Forms.ToolStripMenuItem m_menuProfileSwitchTo;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.ToolStripSeparator menuCommand03;
		private System.Windows.Forms.ToolStripSeparator menuCommand04;
		private System.Windows.Forms.ToolStripMenuItem m_menuToolsUserOptions;
		private Crownwood.DotNetMagic.Controls.StatusBarControl m_statusBarControl;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusText;
		/// <summary>
		/// Built from the machine-machine, machine and user Extensions nodes. It supplies the extra
		/// Tools and main menu commands and is initialised again after a configuration import.
		/// </summary>
		private ExtensionManager m_extensionManager;
		/// <summary>
		/// Splash started by Main; turned off and released on the first visibility change of this
		/// form.
		/// </summary>
		private Splash m_splash;
		private System.Windows.Forms.ToolStripMenuItem m_menuCustomizeShortcuts;
		/// <summary>
		/// Named mutex taken at the end of the constructor and released in Dispose.
		/// </summary>
		private Mutex m_mutex;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusDocs;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusPages;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusScanned;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusArchived;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusUser;
		/// <summary>
		/// Created only in file configuration mode; it periodically runs
		/// ConfigurationManipulator.SynchConfiguration on the machine configuration.
		/// </summary>
		private System.Threading.Timer m_timer;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusPageId;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusSelected;
		private Crownwood.DotNetMagic.Controls.StatusPanel m_statusTotalPages;
		/// <summary>
		/// Help menu entry that is only made visible when PolluteMemory has set spoil mode 1.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem m_menuDbgMemorySpoiler;
       

		/// <summary>
		/// Builds the window in a fixed order: extension manager, designer controls, fonts,
		/// shortcut registration and images, then restore of the saved bounds, native areas setup,
		/// extension menus, command-line profile selection and the first browse view.
		/// ProcessCommandLine runs before the ProfileChanged subscription, so a profile chosen with
		/// -p does not reach ProcessingCore_SelectedProfileChanged. ShowBrowseDocumentsWindow then
		/// pushes the first state.
		/// </summary>
		public FrameWindow( AppGlobals globals, Splash splash)
		{            
            m_splash = splash;
			m_globals = globals;
			m_extensionManager = new ExtensionManager( m_globals.MachineMachineConfig.GetSubNode("Extensions"),m_globals.MachineConfig.GetSubNode("Extensions"), m_globals.UserConfig.GetSubNode("Extensions"),this);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Replaces the designer font with the system icon-title font for the form and for the
            // status bar.
            this.Font = SystemFonts.IconTitleFont;
            m_statusBarControl.Font = SystemFonts.IconTitleFont;
            InitKeyboard();
            this.Icon = Icons.App;
            // Must run before any toolbar is built, because AddGlobalToolbarButtons and
            // CreateSubProfileButton index m_largeImages.
            InitLargeImages();

			// get previous position
			try
			{
				// Bounds are only restored when the MainFrame node holds at least one value. On a
				// first start it is empty and the designer defaults stay.
				IConfigNode frameNode = m_globals.UserConfig.GetSubNode("MainFrame");
				if (frameNode.GetValueNames().Length > 0)
				{
					Location = new Point((int)frameNode.GetLong(MainFramePositionLeft), (int)frameNode.GetLong(MainFramePositionTop));
					// Size comes from the stored edges. For example, left 100, top 50, right 900
					// and bottom 650 give an 800 by 600 window.
					Size = new Size((int)frameNode.GetLong(MainFramePositionRight) - Location.X, (int)frameNode.GetLong(MainFramePositionBottom) - Location.Y);
					if (frameNode.GetBool(MainFrameMaximized))
					{
						WindowState = FormWindowState.Maximized;
					}
				}
				IConfigNode cs = m_globals.MachineConfig.GetSubNode("ConfigurationSetting");
				m_bKeepOnTop = cs.GetBool("KeepOnTop");
			}
			catch( MissingValueException )
			{
				// Reached when any position value or KeepOnTop is missing. m_bKeepOnTop keeps its
				// default of true, and that default is written back so later starts find it.
				IConfigNode cs = m_globals.MachineConfig.GetSubNode("ConfigurationSetting");
				cs.SetBool("KeepOnTop", true);
			}

			// init area stuff
			SAInit(m_globals.MachineConfig.GetSubNode("AreasManager"));
			
			// adding commands received from the extension manager
			InitExtensionsMenu();

            // m_iSpoilMode was set by PolluteMemory in Main before this form was created.
            if (m_iSpoilMode == 1)
            {
                m_menuDbgMemorySpoiler.Visible = true;
            }

			// process command line arguments
			ProcessCommandLine( m_globals as EnterpriseScanGlobals);
			
			// profile change subscription
			m_globals.ProcessingCore.ProfileChanged +=new ProfileChangedEventHandler(ProcessingCore_SelectedProfileChanged);
			// start the thumbnail browser
			ShowBrowseDocumentsWindow();

			OnlineHelpUtil.ConfigureOnlineHostedHelp();

			// In file configuration mode a thread-pool timer copies the machine configuration. The
			// first copy runs after 3 * 1000 * 60 = 180000 ms (3 minutes), then one runs every
			// 600000 ms (10 minutes).
			if( m_globals.ConfigMode == ConfigurationMode.ConfigModeFile)
			{
				TimerCallback cb = new TimerCallback( ConfigurationManipulator.SynchConfiguration);
				m_timer = new System.Threading.Timer( cb, m_globals.MachineConfig, 3 * 1000 * 60, 10 * 1000 * 60);
			}
			
			// The mutex is shared with other processes through its name. WaitOne blocks until it
			// is free, so this constructor waits while another process holds it.
			m_mutex = new Mutex(false, "EnterpriseScanRunning");
			m_mutex.WaitOne();

			// Installs RenderMenuItems for all tool strips of the application, so a selected menu
			// item's tooltip shows in the status bar.
			ToolStripManager.Renderer = new RenderMenuItems(this);
		}

	    /// <summary>
	    /// Registers the fixed menu items with KeyboardCustomizer under their top menu's caption,
	    /// each with a distinct numeric id. The Search, Index and Customer help entries and the
	    /// archive log entry are not registered.
	    /// </summary>
	    private void InitKeyboard()
	    {
            KeyboardCustomizer.AddItem(this.m_menuProfile.Text, m_menuProfileConfigureInput,
		                           601);

            KeyboardCustomizer.AddItem( this.m_menuProfile.Text, m_menuProfileConfigureExport,
                                       602);

            KeyboardCustomizer.AddItem( this.m_menuProfile.Text, m_menuProfileConfigureProcessing,
                                       603);

            KeyboardCustomizer.AddItem( this.m_menuProfile.Text, m_menuProfileConfigure,
                                       604);

            KeyboardCustomizer.AddItem( this.m_menuProfile.Text, m_menuProfileManage,
                                       605);

            
            KeyboardCustomizer.AddItem( this.m_menuHelp.Text, m_menuHelpContents,
                                       803);

            KeyboardCustomizer.AddItem( this.m_menuHelp.Text, m_menuHelpConfiguration,
                                       804);

            KeyboardCustomizer.AddItem( this.m_menuHelp.Text, m_menuHelpAbout,
                                        805);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsUserOptions,
                                        701);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsWorkstationOptions,
                                        702);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsAreas,
                                        703);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsPermissions,
                                        704);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsImport,
							 705);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsExport,
							706);

            KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuToolsShare,
							707);

			KeyboardCustomizer.AddItem( this.m_menuTools.Text, m_menuCustomizeShortcuts,
				708);
	    
	    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unhooks every handler the designer attached, then disposes the designer components
			// and the extension manager, releases the constructor's named mutex and frees the
			// large toolbar images.
			if( disposing )
			{
                Activated -= new System.EventHandler(this.FrameWindow_Activated);
                Closing -= new System.ComponentModel.CancelEventHandler(this.FrameWindow_Closing);
                FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.Form_FormClosing);
                Shown -= new System.EventHandler(this.FrameWindow_Shown);
				this.VisibleChanged -= new System.EventHandler(this.FrameWindow_VisibleChanged);
				
				m_menuProfile.DropDownClosed -= new System.EventHandler(this.m_MainMenuClosed);
                m_menuProfile.DropDownOpening -= new System.EventHandler(this.m_menuProfile_DropDownOpening);
				m_menuProfileManage.Click -= new System.EventHandler(this.m_menuProfileManage_Click);
				m_menuProfileManage.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileManage.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuProfileConfigure.Click -= new System.EventHandler(this.m_menuProfileConfigure_Click);
				m_menuProfileConfigure.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileConfigure.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuProfileSwitchTo.DropDownOpening -= new System.EventHandler(this.m_menuProfileSwitchTo_PopupStart);
				m_menuProfileSwitchTo.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileSwitchTo.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuProfileConfigureInput.Click -= new System.EventHandler(this.m_menuProfileConfigureInput_Click);
				m_menuProfileConfigureInput.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileConfigureInput.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuProfileConfigureProcessing.Click -= new System.EventHandler(this.m_menuProfileConfigureProcessing_Click);
				m_menuProfileConfigureProcessing.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileConfigureProcessing.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuProfileConfigureExport.Click -= new System.EventHandler(this.m_menuProfileConfigureExport_Click);
				m_menuProfileConfigureExport.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuProfileConfigureExport.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuTools.DropDownClosed -= new System.EventHandler(this.m_MainMenuClosed);
                m_menuTools.DropDownOpening -= new System.EventHandler(this.m_menuTools_DropDownOpening);
				m_menuToolsUserOptions.Click -= new System.EventHandler(this.m_menuToolsUserOptions_Click);
				m_menuToolsUserOptions.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsUserOptions.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsWorkstationOptions.Click -= new System.EventHandler(this.m_menuToolsWorkstationOptions_Click);
				m_menuToolsWorkstationOptions.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsWorkstationOptions.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsAreas.Click -= new System.EventHandler(this.m_menuToolsAreas_Click);
				m_menuToolsAreas.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsAreas.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsPermissions.Click -= new System.EventHandler(this.m_menuToolsPermissions_Click);
				m_menuToolsPermissions.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsPermissions.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuCustomizeShortcuts.Click -= new System.EventHandler(this.m_menuCustomizeShortcuts_Click);
				m_menuCustomizeShortcuts.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuCustomizeShortcuts.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsExport.Click -= new System.EventHandler(this.m_menuToolsExport_Click);
				m_menuToolsExport.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsExport.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsImport.Click -= new System.EventHandler(this.m_menuToolsImport_Click);
				m_menuToolsImport.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsImport.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuToolsShare.Click -= new System.EventHandler(this.m_menuToolsShare_Click);
				m_menuToolsShare.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuToolsShare.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuHelp.DropDownClosed -= new System.EventHandler(this.m_MainMenuClosed);
				m_menuHelpContents.Click -= new System.EventHandler(this.m_menuHelpContents_Click);
				m_menuHelpContents.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuHelpContents.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuHelpSearch.Click -= new System.EventHandler(this.m_menuHelpSearch_Click);
				m_menuHelpSearch.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuHelpSearch.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuHelpIndex.Click -= new System.EventHandler(this.m_menuHelpIndex_Click);
				m_menuHelpIndex.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuHelpIndex.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuHelpCustomer.Click -= new System.EventHandler(this.m_menuHelpCustomer_Click);
				m_menuHelpCustomer.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuHelpCustomer.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuHelpAbout.Click -= new System.EventHandler(this.m_menuHelpAbout_Click);
				m_menuHelpAbout.MouseEnter -= new System.EventHandler(this.m_menu_MouseEnter);
				m_menuHelpAbout.MouseLeave -= new System.EventHandler(this.m_menu_MouseLeave);

				m_menuDbgMemorySpoiler.Click -= new System.EventHandler(this.m_menuHelpDbgMemorySpoiler_Click);

				if( components != null )
					components.Dispose();

				if( m_extensionManager!=null)
					m_extensionManager.Dispose();

				// ReleaseMutex throws when the calling thread does not own the mutex. The failure
				// is only logged so that disposal continues.
				try
				{
					Trace.WriteLine("trying to release the app mutex", "7.LOGSEV");
					if( m_mutex != null)
					{
						m_mutex.ReleaseMutex();
					}					
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.Message, "3.LOGSEV");
				}
				// The list is cleared after disposal, so a repeated Dispose call does not dispose
				// the images again.
				if( m_largeImages != null )
				{
					foreach( Image img in m_largeImages )
						if( img != null )
							img.Dispose();
					m_largeImages = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer code that creates the menus and status panels and wires their events. Dispose
		/// removes the same handlers, so both lists must change together.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameWindow));
            this.m_menuGlobal = new System.Windows.Forms.MenuStrip();
            this.m_menuProfile = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuProfileManage = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuProfileConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCommand03 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuProfileSwitchTo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCommand10 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCommand04 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuProfileConfigureInput = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuProfileConfigureProcessing = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuProfileConfigureExport = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsUserOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsWorkstationOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsAreas = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsPermissions = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuCustomizeShortcuts = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsShowArchiveLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCommand27 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuToolsExport = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsImport = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuToolsShare = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelpContents = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelpConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelpSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuHelpCustomer = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCommand02 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuDbgMemorySpoiler = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuBitness = new System.Windows.Forms.ToolStripMenuItem();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.menuCommand01 = new System.Windows.Forms.ToolStripSeparator();
            this.m_statusBarControl = new Crownwood.DotNetMagic.Controls.StatusBarControl();
            this.m_statusText = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusUser = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusScanned = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusArchived = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusDocs = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusPages = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusPageId = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusSelected = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_statusTotalPages = new Crownwood.DotNetMagic.Controls.StatusPanel();
            this.m_menuGlobal.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_menuGlobal
            // 
            resources.ApplyResources(this.m_menuGlobal, "m_menuGlobal");
            this.m_menuGlobal.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_menuGlobal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuProfile,
            this.m_menuTools,
            this.m_menuHelp,
            this.m_menuBitness});
            this.m_menuGlobal.Name = "m_menuGlobal";
            // 
            // m_menuProfile
            // 
            this.m_menuProfile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuProfileManage,
            this.m_menuProfileConfigure,
            this.menuCommand03,
            this.m_menuProfileSwitchTo,
            this.menuCommand04,
            this.m_menuProfileConfigureInput,
            this.m_menuProfileConfigureProcessing,
            this.m_menuProfileConfigureExport});
            this.m_menuProfile.Name = "m_menuProfile";
            resources.ApplyResources(this.m_menuProfile, "m_menuProfile");
            this.m_menuProfile.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
            this.m_menuProfile.DropDownOpening += new System.EventHandler(this.m_menuProfile_DropDownOpening);
            // 
            // m_menuProfileManage
            // 
            this.m_menuProfileManage.Name = "m_menuProfileManage";
            resources.ApplyResources(this.m_menuProfileManage, "m_menuProfileManage");
            this.m_menuProfileManage.Click += new System.EventHandler(this.m_menuProfileManage_Click);
            this.m_menuProfileManage.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileManage.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuProfileConfigure
            // 
            this.m_menuProfileConfigure.Name = "m_menuProfileConfigure";
            resources.ApplyResources(this.m_menuProfileConfigure, "m_menuProfileConfigure");
            this.m_menuProfileConfigure.Click += new System.EventHandler(this.m_menuProfileConfigure_Click);
            this.m_menuProfileConfigure.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileConfigure.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // menuCommand03
            // 
            this.menuCommand03.Name = "menuCommand03";
            resources.ApplyResources(this.menuCommand03, "menuCommand03");
            // 
            // m_menuProfileSwitchTo
            // 
            this.m_menuProfileSwitchTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCommand10});
            this.m_menuProfileSwitchTo.Name = "m_menuProfileSwitchTo";
            resources.ApplyResources(this.m_menuProfileSwitchTo, "m_menuProfileSwitchTo");
            this.m_menuProfileSwitchTo.DropDownOpening += new System.EventHandler(this.m_menuProfileSwitchTo_PopupStart);
            this.m_menuProfileSwitchTo.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileSwitchTo.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // menuCommand10
            // 
            this.menuCommand10.Name = "menuCommand10";
            resources.ApplyResources(this.menuCommand10, "menuCommand10");
            // 
            // menuCommand04
            // 
            this.menuCommand04.Name = "menuCommand04";
            resources.ApplyResources(this.menuCommand04, "menuCommand04");
            // 
            // m_menuProfileConfigureInput
            // 
            this.m_menuProfileConfigureInput.Name = "m_menuProfileConfigureInput";
            resources.ApplyResources(this.m_menuProfileConfigureInput, "m_menuProfileConfigureInput");
            this.m_menuProfileConfigureInput.Click += new System.EventHandler(this.m_menuProfileConfigureInput_Click);
            this.m_menuProfileConfigureInput.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileConfigureInput.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuProfileConfigureProcessing
            // 
            this.m_menuProfileConfigureProcessing.Name = "m_menuProfileConfigureProcessing";
            resources.ApplyResources(this.m_menuProfileConfigureProcessing, "m_menuProfileConfigureProcessing");
            this.m_menuProfileConfigureProcessing.Click += new System.EventHandler(this.m_menuProfileConfigureProcessing_Click);
            this.m_menuProfileConfigureProcessing.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileConfigureProcessing.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuProfileConfigureExport
            // 
            this.m_menuProfileConfigureExport.Name = "m_menuProfileConfigureExport";
            resources.ApplyResources(this.m_menuProfileConfigureExport, "m_menuProfileConfigureExport");
            this.m_menuProfileConfigureExport.Click += new System.EventHandler(this.m_menuProfileConfigureExport_Click);
            this.m_menuProfileConfigureExport.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuProfileConfigureExport.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuTools
            // 
            this.m_menuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuToolsUserOptions,
            this.m_menuToolsWorkstationOptions,
            this.m_menuToolsAreas,
            this.m_menuToolsPermissions,
            this.m_menuCustomizeShortcuts,
            this.m_menuToolsShowArchiveLog,
            this.menuCommand27,
            this.m_menuToolsExport,
            this.m_menuToolsImport,
            this.m_menuToolsShare});
            this.m_menuTools.Name = "m_menuTools";
            resources.ApplyResources(this.m_menuTools, "m_menuTools");
            this.m_menuTools.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
            this.m_menuTools.DropDownOpening += new System.EventHandler(this.m_menuTools_DropDownOpening);
            // 
            // m_menuToolsUserOptions
            // 
            this.m_menuToolsUserOptions.Name = "m_menuToolsUserOptions";
            resources.ApplyResources(this.m_menuToolsUserOptions, "m_menuToolsUserOptions");
            this.m_menuToolsUserOptions.Click += new System.EventHandler(this.m_menuToolsUserOptions_Click);
            this.m_menuToolsUserOptions.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsUserOptions.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsWorkstationOptions
            // 
            this.m_menuToolsWorkstationOptions.Name = "m_menuToolsWorkstationOptions";
            resources.ApplyResources(this.m_menuToolsWorkstationOptions, "m_menuToolsWorkstationOptions");
            this.m_menuToolsWorkstationOptions.Click += new System.EventHandler(this.m_menuToolsWorkstationOptions_Click);
            this.m_menuToolsWorkstationOptions.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsWorkstationOptions.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsAreas
            // 
            this.m_menuToolsAreas.Name = "m_menuToolsAreas";
            resources.ApplyResources(this.m_menuToolsAreas, "m_menuToolsAreas");
            this.m_menuToolsAreas.Click += new System.EventHandler(this.m_menuToolsAreas_Click);
            this.m_menuToolsAreas.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsAreas.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsPermissions
            // 
            this.m_menuToolsPermissions.Name = "m_menuToolsPermissions";
            resources.ApplyResources(this.m_menuToolsPermissions, "m_menuToolsPermissions");
            this.m_menuToolsPermissions.Click += new System.EventHandler(this.m_menuToolsPermissions_Click);
            this.m_menuToolsPermissions.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsPermissions.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuCustomizeShortcuts
            // 
            this.m_menuCustomizeShortcuts.Name = "m_menuCustomizeShortcuts";
            resources.ApplyResources(this.m_menuCustomizeShortcuts, "m_menuCustomizeShortcuts");
            this.m_menuCustomizeShortcuts.Click += new System.EventHandler(this.m_menuCustomizeShortcuts_Click);
            this.m_menuCustomizeShortcuts.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuCustomizeShortcuts.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsShowArchiveLog
            // 
            this.m_menuToolsShowArchiveLog.Name = "m_menuToolsShowArchiveLog";
            resources.ApplyResources(this.m_menuToolsShowArchiveLog, "m_menuToolsShowArchiveLog");
            this.m_menuToolsShowArchiveLog.Click += new System.EventHandler(this.m_menuToolsShowArchiveLog_Click);
            // 
            // menuCommand27
            // 
            this.menuCommand27.Name = "menuCommand27";
            resources.ApplyResources(this.menuCommand27, "menuCommand27");
            // 
            // m_menuToolsExport
            // 
            this.m_menuToolsExport.Name = "m_menuToolsExport";
            resources.ApplyResources(this.m_menuToolsExport, "m_menuToolsExport");
            this.m_menuToolsExport.Click += new System.EventHandler(this.m_menuToolsExport_Click);
            this.m_menuToolsExport.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsExport.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsImport
            // 
            this.m_menuToolsImport.Name = "m_menuToolsImport";
            resources.ApplyResources(this.m_menuToolsImport, "m_menuToolsImport");
            this.m_menuToolsImport.Click += new System.EventHandler(this.m_menuToolsImport_Click);
            this.m_menuToolsImport.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsImport.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuToolsShare
            // 
            this.m_menuToolsShare.Name = "m_menuToolsShare";
            resources.ApplyResources(this.m_menuToolsShare, "m_menuToolsShare");
            this.m_menuToolsShare.Click += new System.EventHandler(this.m_menuToolsShare_Click);
            this.m_menuToolsShare.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuToolsShare.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuHelp
            // 
            this.m_menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuHelpContents,
            this.m_menuHelpConfiguration,
            this.m_menuHelpSearch,
            this.m_menuHelpIndex,
            this.m_menuHelpCustomer,
            this.menuCommand02,
            this.m_menuHelpAbout,
            this.m_menuDbgMemorySpoiler});
            this.m_menuHelp.Name = "m_menuHelp";
            resources.ApplyResources(this.m_menuHelp, "m_menuHelp");
            this.m_menuHelp.DropDownClosed += new System.EventHandler(this.m_MainMenuClosed);
            // 
            // m_menuHelpContents
            // 
            this.m_menuHelpContents.Name = "m_menuHelpContents";
            resources.ApplyResources(this.m_menuHelpContents, "m_menuHelpContents");
            this.m_menuHelpContents.Click += new System.EventHandler(this.m_menuHelpContents_Click);
            this.m_menuHelpContents.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpContents.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuHelpConfiguration
            // 
            this.m_menuHelpConfiguration.Name = "m_menuHelpConfiguration";
            resources.ApplyResources(this.m_menuHelpConfiguration, "m_menuHelpConfiguration");
            this.m_menuHelpConfiguration.Click += new System.EventHandler(this.m_menuHelpConfiguration_Click);
            this.m_menuHelpConfiguration.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpConfiguration.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuHelpSearch
            // 
            this.m_menuHelpSearch.Name = "m_menuHelpSearch";
            resources.ApplyResources(this.m_menuHelpSearch, "m_menuHelpSearch");
            this.m_menuHelpSearch.Click += new System.EventHandler(this.m_menuHelpSearch_Click);
            this.m_menuHelpSearch.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpSearch.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuHelpIndex
            // 
            this.m_menuHelpIndex.Name = "m_menuHelpIndex";
            resources.ApplyResources(this.m_menuHelpIndex, "m_menuHelpIndex");
            this.m_menuHelpIndex.Click += new System.EventHandler(this.m_menuHelpIndex_Click);
            this.m_menuHelpIndex.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpIndex.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuHelpCustomer
            // 
            this.m_menuHelpCustomer.Name = "m_menuHelpCustomer";
            resources.ApplyResources(this.m_menuHelpCustomer, "m_menuHelpCustomer");
            this.m_menuHelpCustomer.Click += new System.EventHandler(this.m_menuHelpCustomer_Click);
            this.m_menuHelpCustomer.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpCustomer.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // menuCommand02
            // 
            this.menuCommand02.Name = "menuCommand02";
            resources.ApplyResources(this.menuCommand02, "menuCommand02");
            // 
            // m_menuHelpAbout
            // 
            this.m_menuHelpAbout.Name = "m_menuHelpAbout";
            resources.ApplyResources(this.m_menuHelpAbout, "m_menuHelpAbout");
            this.m_menuHelpAbout.Click += new System.EventHandler(this.m_menuHelpAbout_Click);
            this.m_menuHelpAbout.MouseEnter += new System.EventHandler(this.m_menu_MouseEnter);
            this.m_menuHelpAbout.MouseLeave += new System.EventHandler(this.m_menu_MouseLeave);
            // 
            // m_menuDbgMemorySpoiler
            // 
            this.m_menuDbgMemorySpoiler.Name = "m_menuDbgMemorySpoiler";
            resources.ApplyResources(this.m_menuDbgMemorySpoiler, "m_menuDbgMemorySpoiler");
            this.m_menuDbgMemorySpoiler.Click += new System.EventHandler(this.m_menuHelpDbgMemorySpoiler_Click);
            // 
            // m_menuBitness
            // 
            this.m_menuBitness.Name = "m_menuBitness";
            resources.ApplyResources(this.m_menuBitness, "m_menuBitness");
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "");
            this.m_imageList.Images.SetKeyName(1, "");
            this.m_imageList.Images.SetKeyName(2, "");
            this.m_imageList.Images.SetKeyName(3, "");
            this.m_imageList.Images.SetKeyName(4, "");
            this.m_imageList.Images.SetKeyName(5, "");
            this.m_imageList.Images.SetKeyName(6, "");
            this.m_imageList.Images.SetKeyName(7, "");
            this.m_imageList.Images.SetKeyName(8, "");
            this.m_imageList.Images.SetKeyName(9, "");
            this.m_imageList.Images.SetKeyName(10, "");
            // 
            // menuCommand01
            // 
            this.menuCommand01.Name = "menuCommand01";
            resources.ApplyResources(this.menuCommand01, "menuCommand01");
            // 
            // m_statusBarControl
            // 
            resources.ApplyResources(this.m_statusBarControl, "m_statusBarControl");
            this.m_statusBarControl.Name = "m_statusBarControl";
            this.m_statusBarControl.StatusPanels.AddRange(new Crownwood.DotNetMagic.Controls.StatusPanel[] {
            this.m_statusText,
            this.m_statusUser,
            this.m_statusScanned,
            this.m_statusArchived,
            this.m_statusDocs,
            this.m_statusPages,
            this.m_statusPageId,
            this.m_statusSelected,
            this.m_statusTotalPages});
            this.m_statusBarControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
            // 
            // m_statusText
            // 
            resources.ApplyResources(this.m_statusText, "m_statusText");
            this.m_statusText.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.m_statusText.Name = "m_statusText";
            // 
            // m_statusUser
            // 
            resources.ApplyResources(this.m_statusUser, "m_statusUser");
            this.m_statusUser.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusUser.Name = "m_statusUser";
            // 
            // m_statusScanned
            // 
            resources.ApplyResources(this.m_statusScanned, "m_statusScanned");
            this.m_statusScanned.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusScanned.Name = "m_statusScanned";
            this.m_statusScanned.RequestedWidth = 60;
            // 
            // m_statusArchived
            // 
            resources.ApplyResources(this.m_statusArchived, "m_statusArchived");
            this.m_statusArchived.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusArchived.Name = "m_statusArchived";
            this.m_statusArchived.RequestedWidth = 60;
            // 
            // m_statusDocs
            // 
            resources.ApplyResources(this.m_statusDocs, "m_statusDocs");
            this.m_statusDocs.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusDocs.Name = "m_statusDocs";
            // 
            // m_statusPages
            // 
            resources.ApplyResources(this.m_statusPages, "m_statusPages");
            this.m_statusPages.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusPages.Name = "m_statusPages";
            // 
            // m_statusPageId
            // 
            resources.ApplyResources(this.m_statusPageId, "m_statusPageId");
            this.m_statusPageId.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusPageId.Name = "m_statusPageId";
            // 
            // m_statusSelected
            // 
            resources.ApplyResources(this.m_statusSelected, "m_statusSelected");
            this.m_statusSelected.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusSelected.Name = "m_statusSelected";
            // 
            // m_statusTotalPages
            // 
            resources.ApplyResources(this.m_statusTotalPages, "m_statusTotalPages");
            this.m_statusTotalPages.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.m_statusTotalPages.Name = "m_statusTotalPages";
            // 
            // FrameWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_statusBarControl);
            this.Controls.Add(this.m_menuGlobal);
            this.Name = "FrameWindow";
            this.Activated += new System.EventHandler(this.FrameWindow_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrameWindow_Closing);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_FormClosing);
            this.Shown += new System.EventHandler(this.FrameWindow_Shown);
            this.VisibleChanged += new System.EventHandler(this.FrameWindow_VisibleChanged);
            this.m_menuGlobal.ResumeLayout(false);
            this.m_menuGlobal.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		// app starting point

		internal static class NativeMethods
		{
			/// <summary>
			/// Native export in ClientLang_Scan.dll that takes the product version as three
			/// integers; Main calls it once with Major, Minor and Build.
			/// </summary>
			[DllImport("ClientLang_Scan.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
			public static extern void SetProductVersion(int major, int minor, int revision);
		}

		/// <summary>
		/// Entry point. It runs, in order: the single-instance check, the splash, the trace
		/// listener and environment logging, the memory-spoiler setup, exclusive storage access and
		/// then the frame's message loop. Cleanup of the globals, the scheduled task and the
		/// spoiler follows after Application.Run returns.
		/// </summary>
		[STAThread]
		static void Main()
		{
			bool shouldCreate;

			Mutex instanceMutex = null;
			string mutexName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
			while (mutexName.Contains("\\"))
			{
				mutexName = mutexName.Replace("\\", "_");
			}
			mutexName += "_" + Assembly.GetExecutingAssembly().FullName;
			// initiallyOwned is true, and shouldCreate comes back false when a process of the same
			// user and assembly already created the mutex. In that case the running instance stays
			// and this one leaves.
			instanceMutex = new Mutex(true, mutexName, out shouldCreate);
			
			if (shouldCreate == false)
			{
				Application.Exit();
				return;
			}

			System.Threading.Thread.CurrentThread.Name = "MainThread";

			//      Setup UI icons etc.
			Application.EnableVisualStyles();

			// Start our splash up as soon as possible
			Splash splash = new Splash();
			
			// The returned event is signalled once the splash is visible. Main waits on it later,
			// for up to 5 seconds, after storage access has been granted.
			System.Threading.AutoResetEvent shownEvent = splash.On();
			
			// Add our trace listener

			CCTraceListener traceListener = new CCTraceListener();
			Trace.Listeners.Add(traceListener);

			string ESversion = "Enterprise Scan";
			string appTypeString = "x86";
			if( Environment.Is64BitProcess )
			{
				appTypeString = "x64";
			}
			try
			{			
				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location);
				ESversion = String.Format("\"{0}.{1}.{2}.{3}\" ({4}) [{5}]", fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart, appTypeString, fileVersionInfo.FileName);
			}
			catch
			{
				Trace.WriteLine("could not retrieve version info.", "3.LOGSEV");
			}
			Trace.WriteLine("TraceListener added: " + ESversion, "4.LOGSEV");
			Trace.WriteLine("ComponentRevisions: " + Query.GetComponentRevisions(false), "4.LOGSEV");
			
			// Pass the product version
			Version version = Assembly.GetExecutingAssembly().GetName().Version;

			try
			{
				// Only major, minor and build are passed. A missing DLL or entry point throws
				// here; the error is logged and start-up goes on.
				NativeMethods.SetProductVersion(version.Major, version.Minor, version.Build);
			}
			catch
			{
				Trace.WriteLine("Cannot set the product version", "2.LOGSEV");
			}

			try
			{
				// The UI culture is set before any form is created, so the localized resources
				// loaded by FrameWindow use it.
				Thread.CurrentThread.CurrentUICulture = ClientCulture.CultureInfo;
			}
			catch (Exception e)
			{
				Trace.WriteLine("failed to set the CurrentUICulture: " + e.Message, "2.LOGSEV");
			}

            Trace.WriteLine("LocaleInfo: " + Query.GetLocaleInfo(), "4.LOGSEV");
            Trace.WriteLine("HostInfo: " + Query.GetHostFQDN_MD5(), "4.LOGSEV");
            Query.ConcurrentUsersESC(false);
            int newRequestsStill = 0;
            Query.CheckAppMoP_ESC(true, ref newRequestsStill);

			// Runs before the storage access request and the frame, during the splash.
			MicrosoftUpdateChecker mc = new MicrosoftUpdateChecker();
			mc.Check(true);

			JSharpLoader.LoadNativeDll();
			Trace.WriteLine(PlatformInfo.GetOsVersionDisplayString(), "4.LOGSEV");
			Trace.WriteLine("memory stats: " + MemoryInfo.GetInfo() + " @ " + PlatformInfo.GetInfo(), "4.LOGSEV");

			UserRights rights = new UserRights();
			Trace.WriteLine("FullAccess: " + rights.IsUserAdministrator(false), "4.LOGSEV");
			string cpuCapabilities = Query.GetCpuCapabilities();
			Trace.WriteLine("CPU capabilities: " + cpuCapabilities, "4.LOGSEV");

			// Versions below 5.2 are only logged; start-up continues.
			if (Environment.OSVersion.Version.CompareTo(new Version("5.2")) < 0)
			{
				Trace.WriteLine("Running on unsupported operating system.", "3.LOGSEV");				
			}

			// Must run before FrameWindow is constructed: it sets m_iSpoilMode, which the
			// constructor reads, and it may create the static spoiler.
			PolluteMemory( out m_memSpoiler);

			try
			{
				// The StorageAccess object lives for the whole session, so its ShutdownRequested
				// event can reach the frame while the message loop runs.
				using( StorageAccess sa = new StorageAccess())
				{
					// If another holder has exclusive access, it is asked to shut down, and access
					// is requested again every 250 ms with no time limit.
					bool b_exclusiveAccess = sa.RequestExclusiveAccess( null);
					if( !b_exclusiveAccess)
					{
						sa.ShutdownRequest();
						while( !sa.RequestExclusiveAccess( null))
						{
							Thread.Sleep( 250);
						}
					}

					// A splash that fails to appear within 5000 ms is only logged.
					if( shownEvent != null && !shownEvent.WaitOne (5000, false))
					{
						Trace.WriteLine("Error showing splash screen. ", "6.LOGSEV");
					}

					// The globals are disposed when the loop ends, after ShutdownActions and the
					// scheduled-task cleanup.
					using( EnterpriseScanGlobals globals = new EnterpriseScanGlobals())
					{
						// create frame window
						FrameWindow frame = new FrameWindow(globals,splash);
						// Lets another process's shutdown request close this window through
						// storageAccess_ShutdownRequested.
						sa.ShutdownRequested += new ExternalRequestedHandler(frame.storageAccess_ShutdownRequested);

						//activate SC2SAP communication
						EnablePortListenerForSAP(frame);

						// run main thread
						Application.Run(frame);

						// clean up
						globals.ShutdownActions();

						DeleteESTasksIfExits();
						
						// leave mutex
						instanceMutex.ReleaseMutex();
						

						Trace.WriteLine("AppEnding - leaving main()", "4.LOGSEV");
					}
				} 
			}
			catch( Exception e)
			{
				// Any exception from start-up or from the message loop is logged here. The spoiler
				// release and the trace-listener removal below still run.
				Trace.WriteLine(e, "2.LOGSEV");
			}
            // Releases a spoiler created at start-up or from the debug menu, after logging its
            // state.
            if (m_memSpoiler != null)
            {
                m_memSpoiler.Info();
                m_memSpoiler.Dispose();
                m_memSpoiler = null;
                GC.WaitForPendingFinalizers();
            }

      Trace.WriteLine( "TraceListener removed (after this call ;-))", "4.LOGSEV");
			// Removed last, so every message above is still traced.
			Trace.Listeners.Remove( traceListener);
			
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Starts the remoting server and makes this frame the SC2SAP instance's Server, unless the
		/// registry setting disables port listeners.
		/// </summary>
		private static void EnablePortListenerForSAP(FrameWindow main)
		{
			if (ShallDisablePortListener())
			{
				Trace.WriteLine("PortListener disabled");
				return;
			}
			Nordaza.Scan.Extension.SC2SAP.SC2SAP c = new Nordaza.Scan.Extension.SC2SAP.SC2SAP();
			Nordaza.Scan.Extension.SC2SAP.ServerRemoting server = new Nordaza.Scan.Extension.SC2SAP.ServerRemoting();
			server.Initialize();
			c.Instance.Server = main;
		}

		private static bool ShallDisablePortListener()
		{
			// The machine-wide value is read first. The per-user CustomSettings value is only
			// consulted when that one is missing or empty.
			string val = (string)Registry.LocalMachine.OpenSubKey(
				@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan").GetValue("B:DisablePortListeners");
			if (string.IsNullOrEmpty(val))
			{
				RegistryKey userKey = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
				if (userKey != null)
				{
					val = (string)userKey.GetValue("B:DisablePortListeners");
				}
			}
			// bool.Parse accepts true or false in any letter case. Any other text is logged and
			// the listener stays enabled.
			if (!string.IsNullOrEmpty(val))
			{
				try
				{
					bool shallDisable = bool.Parse(val);
					return shallDisable;
				}
				catch (FormatException)
				{
					Trace.WriteLine("Parsing value of 'B:DisablePortListeners' failed. Value = '" + val + "'", "2.LOGSEV");
				}
			}
			return false;
		}

		/// <summary>
		/// Looks for a command-line argument that starts with -p in any letter case and selects the
		/// profile it names. The text after the first two characters is matched against profile
		/// UIDs first, then against display names, so -PInvoices selects the profile whose UID, or
		/// else whose name, is Invoices. Argument zero is the executable path and never matches.
		/// </summary>
		private static void ProcessCommandLine( EnterpriseScanGlobals globals)
		{
			try
			{
				Dictionary<string, string> arguments = new Dictionary<string, string>();
				string[] args = System.Environment.GetCommandLineArgs();
				foreach( string arg in args)
				{
					string lowerArg = arg.ToLower();
					if( lowerArg.StartsWith( "-p"))
					{
						string profileName = arg.Substring( 2);
						// Dictionary.Add throws on a second -p argument. The catch below logs it,
						// and no profile is selected.
						arguments.Add( "-p", profileName);
					}
				}
				if( arguments.ContainsKey( "-p"))
				{
					string profileName = arguments[ "-p"];
					// we need to search all profiles to translate the name into a UID
					IProfileInfo[] profileInfos = globals.ProcessingCore.GetProfileInfos();
					// The UID match wins even if another profile's display name equals the same
					// text.
					foreach( IProfileInfo profileInfo in profileInfos)
					{
						if( profileInfo.UID == profileName)
						{
							globals.ProcessingCore.SelectedProfile = profileInfo.UID;
							Trace.WriteLine( String.Format( "Select profile according to command line argument -p: profile name = '{0}'", profileInfo.UID), "4.LOGSEV");
							return;
						}
					}
					foreach( IProfileInfo profileInfo in profileInfos)
					{
						if( profileInfo.Name == profileName)
						{
							globals.ProcessingCore.SelectedProfile = profileInfo.UID;
							Trace.WriteLine( String.Format( "Select profile according to command line argument -p: profile name = '{0}'", profileInfo.UID), "4.LOGSEV");
							return;
						}
					}
					Trace.WriteLine( String.Format( "Command line argument -p ignored. Cannot find profile with name '{0}'", profileName), "2.LOGSEV");
				}
			}
			catch( Exception x)
			{
				Trace.WriteLine( x, "4.LOGSEV");
			}
        }
		
		/// <summary>
		/// Always returns false.
		/// </summary>
		public static bool HasPriorInstance()
		{
			return false;
		}

		/// <summary>
		/// Persists state before exit, export or share. It saves every stacked state, stops the
		/// file-mode timer, copies the machine configuration when needed and stores the window
		/// bounds. Errors are logged and never passed to the caller.
		/// </summary>
		public void UpdateRegistry()
		{
			try
			{
				// A minimized window's Location and Size are not its normal bounds, so the window
				// is restored first.
				if( WindowState == FormWindowState.Minimized)
				{
					WindowState = FormWindowState.Normal;
				}

				foreach( StateGUI state in m_states)
				{
					state.Save();
				}

				bool timerActive = false;
				if( m_timer != null)
				{
					timerActive = true;
					// Disposing stops periodic copies for the rest of the session; timerActive
					// records that file mode had a timer running.
					m_timer.Dispose(); // doesnt raise thread exception !!
				}

				int configMode = -1;
				try
				{
					// A missing or unparsable SCANCONFIGMODE value, as on a first start, counts as
					// registry mode.
					IConfigNode appSettings = new RegistryConfigNode( RegistryRoot.HKCU, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan");
					string strVal = appSettings.GetString("SCANCONFIGMODE");
					configMode = System.Convert.ToInt32(strVal);

				}
				catch( System.Exception )	// in case we don't have a setting ( First Start ) >> this don't have to be an error
				{
					Trace.WriteLine( "Failed to read the config mode", "3.LOGSEV" ) ;
					configMode = (int)(ConfigurationMode.ConfigModeRegistry);
				}
				
				// A final copy runs if the timer existed or if the stored mode is anything other
				// than registry mode.
				if( timerActive || configMode != (int)(ConfigurationMode.ConfigModeRegistry))
				{
					ConfigurationManipulator.SynchConfiguration( m_globals.MachineConfig);
				}
				
				IConfigNode frameNode = m_globals.UserConfig.GetSubNode("MainFrame");
				bool maximized = (WindowState == FormWindowState.Maximized);
				// When the window is maximized only the flag is written, so the last normal bounds
				// stay stored for the next restore.
				frameNode.SetBool(MainFrameMaximized, maximized);
				if (!maximized)
				{
					frameNode.SetLong(MainFramePositionLeft, (long)Location.X);
					frameNode.SetLong(MainFramePositionTop, (long)Location.Y);
					// Edges are stored rather than sizes: a width of 800 at X 100 is saved as
					// right 900.
					frameNode.SetLong(MainFramePositionRight, (long)(Size.Width + Location.X));
					frameNode.SetLong(MainFramePositionBottom, (long)(Size.Height + Location.Y));
				}

			}
			catch( Exception e)
			{
				Trace.WriteLine( "error during updation of registry", "2.LOGSEV" );
				Trace.WriteLine( e.ToString());
			}
		}

		/// <summary>
		/// Only logs; Form_FormClosing decides whether the application ends.
		/// </summary>
		private void FrameWindow_Closing(object sender, CancelEventArgs e)
		{
			Trace.WriteLine( "AppEnding - FrameWindow_Closing() ...", "4.LOGSEV");
		}

		/// <summary>
		/// Always cancels the close. The application only ends through Application.ExitThread,
		/// which makes Application.Run in Main return. If any stacked state vetoes through CanExit,
		/// a background thread polls until all states agree and then calls Close again.
		/// </summary>
		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			Trace.WriteLine("AppEnding - Form_FormClosing() ...", "4.LOGSEV");
			e.Cancel = true;
            // On a Windows shutdown the close also stays cancelled; only a log entry is added.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                Trace.WriteLine("SessionLogOff", "4.LOGSEV");
                e.Cancel = true;
            }

			// True only if every state's CanExit is true; an empty stack counts as ready.
			bool b_canExit = true;
			foreach( StateGUI state in m_states)
			{
				b_canExit &= state.CanExit;
			}
			if( b_canExit)
			{
				Trace.WriteLine("AppEnding - Form_FormClosing() - can exit", "4.LOGSEV");
				// Settings are saved before the loop ends, while the states and their controls
				// still exist.
				UpdateRegistry();
				if (Application.MessageLoop)
				{
					Trace.WriteLine("AppEnding - before MessageLoop - Application.ExitThread()", "4.LOGSEV");
					Application.ExitThread();
					Trace.WriteLine("AppEnding - after MessageLoop - Application.ExitThread()", "4.LOGSEV");
				}
				else
				{
					Trace.WriteLine("AppEnding - no MessageLoop", "4.LOGSEV");
				}
			}
			else
			{
				Trace.WriteLine("AppEnding - Form_FormClosing() - not ready for exit", "4.LOGSEV");
				// The flag is never reset, so at most one polling thread runs per session.
				if( !m_bShutdownInProgress)
				{
					m_bShutdownInProgress = true;
					Thread shutdownThread = new Thread(new ThreadStart(ShutdownRequestThread));
					shutdownThread.Name = "ShutdownThread";
					shutdownThread.IsBackground = true;
					shutdownThread.Start();
				}
			}

		}

		/// <summary>
		/// Checks every 2 seconds whether all states allow exit, and if so closes the window, which
		/// runs Form_FormClosing again. waittime counts seconds; the loop stops once it passes 600,
		/// after 301 checks or about ten minutes, and logs that it gave up.
		/// </summary>
		void ShutdownRequestThread()
		{
			Trace.WriteLine("starting up ShutdownRequestThread", "4.LOGSEV");
			int waittime = 0;
			do
			{
				Trace.WriteLine("waiting to exit", "4.LOGSEV");
				Thread.Sleep( 2000);
				waittime += 2;

				bool b_canExit = true;
				foreach( StateGUI state in m_states)
				{
					b_canExit &= state.CanExit;
				}
				if( b_canExit)
				{
					Trace.WriteLine("ready to exit", "4.LOGSEV");
					Thread.Sleep( 500);
					this.Close();
					break;
				}
			}
			while( waittime <= 600);    // 10 min
            if (waittime > 600)
            {
                Trace.WriteLine("giving up", "2.LOGSEV");
            }

			Trace.WriteLine("leaving ShutdownRequestThread", "4.LOGSEV");
		}

		/// <summary>
		/// Goes through Form_FormClosing, so the same CanExit vote applies.
		/// </summary>
		public void ExitApplication()
		{
			Trace.WriteLine("AppEnding - ExitApplication()", "4.LOGSEV");
			Trace.WriteLine("Shutting down main application", "4.LOGSEV");
			Close();
		}

		/// <summary>
		/// Saves only the top state. Stack.Peek throws when the stack is empty.
		/// </summary>
		public void SaveState()
		{
			StateGUI state = m_states.Peek();
			state.Save();
		}

		/// <summary>
		/// Suspends and hides the current top state, then creates newState through reflection with
		/// constructorParams, so the type must derive from StateGUI and have a matching public
		/// constructor. The new state gets child index 0, so Dock fill takes the space left by the
		/// menu strip and the status bar. It gets focus before Activated is called.
		/// </summary>
		public void PushState(Type newState, params object[] constructorParams)
		{
			this.SuspendLayout();

			// tell the current state to suspend itself (veto eg. permissions)
			if (m_states.Count > 0)
			{
				m_states.Peek().Suspend();
				// Focus moves to the form first, so it does not stay on a control that is about to
				// be hidden.
				if(m_states.Peek().ContainsFocus)
				{
					this.Focus(); // prevent leaving focus to non-existing controls on the stack top
				}
				m_states.Peek().Visible = false;
			}
			
			StateGUI state = (StateGUI)Activator.CreateInstance(newState, constructorParams);
			state.Visible = false;
			m_states.Push(state);				
		
			state.Dock = DockStyle.Fill;

			state.Location = new Point (state.Location.X, this.m_menuGlobal.Location.Y + this.m_menuGlobal.Height);
			
			// Initial size before docking is the form height minus the menu and status bar
			// heights, for example 768 - 24 - 22 = 722.
			state.Size = new Size( Size.Width, Size.Height - m_menuGlobal.Height - m_statusBarControl.Height);
			this.Controls.Add( state);
			this.Controls.SetChildIndex( state, 0);

			state.Visible = true;
			state.Focus();
			
			this.ResumeLayout();

            // Called after ResumeLayout, so the state is laid out and visible when its handler
            // runs.
            state.Activated();
		}

		/// <summary>
		/// Saves the current top state, then swaps it. Throws when the stack is empty, because Peek
		/// has nothing to return.
		/// </summary>
		public void ReplaceTopState( Type newState, params object[] constructorParams)
		{
			StateGUI oldState = m_states.Peek();
			oldState.Save();
			ReplaceTopStateWithoutSaving( newState, constructorParams);
		}

		/// <summary>
		/// Pops and disposes the top state and pushes a new one of newState without saving the old
		/// one. The menu is hidden during the swap, which also makes ProcessCmdKey swallow Alt
		/// keys. Indexing.ProfileIsChanging is true only while the old state is removed and
		/// disposed. A failure in that part is logged, and the new state is still pushed.
		/// </summary>
		private void ReplaceTopStateWithoutSaving( Type newState, params object[] constructorParams)
		{
			VisibleMenu( false);
			Trace.WriteLine("Enter ReplaceTopStateWithoutSaving");
			this.SuspendLayout();

			try
			{
                Nordaza.Scan.Indexing.Indexing.ProfileIsChanging = true;
				StateGUI oldState = m_states.Pop();
				if(oldState.ContainsFocus)
				{
					// Moves focus away before the old state's controls are removed and disposed.
					this.Focus(); // prevent reference to removed controls
				}
				this.Controls.Remove( oldState);
				((Component)oldState).Dispose();
			}
			catch( Exception e)
			{
				Trace.WriteLine( "ReplaceTopStateWithoutSaving: error disposing old state - " + e.Message, "2.LOGSEV");
			}
            finally
            {
                Nordaza.Scan.Indexing.Indexing.ProfileIsChanging = false;
            }
			// Same construction and layout as in PushState.
			StateGUI state = (StateGUI)Activator.CreateInstance(newState, constructorParams);
			state.Visible = false;
			m_states.Push( state);				
			state.Dock = DockStyle.Fill;
			state.Location = new Point (state.Location.X, this.m_menuGlobal.Location.Y + this.m_menuGlobal.Height);			
			state.Size = new Size( Size.Width, Size.Height - m_menuGlobal.Height - m_statusBarControl.Height);
			this.Controls.Add( state);
			this.Controls.SetChildIndex( state, 0);

			state.Visible = true;
			state.Focus();
			
			this.ResumeLayout();
			state.Activated();
			Trace.WriteLine("Leave ReplaceTopStateWithoutSaving");

			VisibleMenu( true);
		}

		/// <summary>
		/// Null until the first state is pushed; ShowBrowseDocumentsWindow uses this to choose
		/// between pushing and replacing.
		/// </summary>
		public StateGUI TopState
		{
			get
			{
				if (m_states.Count > 0)
				{
					return m_states.Peek();
				}
				return null;
			}
		}

		/// <summary>
		/// Merges a state's menu strip into the global menu. Each item gets MergeAction.Insert with
		/// MergeIndex 0, 1, 2 and so on, so three items land at positions 0 to 2, in their given
		/// order, ahead of the built-in menus. The bitness entry is removed in 64-bit processes and
		/// otherwise shown disabled as x86.
		/// </summary>
		public void AddGlobalMenuCommands( MenuStrip commands)
		{
			// the bitness label is only shown for 32-bit processes
			if( Environment.Is64BitProcess)
			{
				m_menuGlobal.Items.Remove( m_menuBitness);
			}
			else
			{
				m_menuBitness.Text = "x86";
			}

			m_menuBitness.Enabled = false;
			m_menuBitness.Visible = true;		// true - to ensure position

			int cnt = 0;
		
			foreach( ToolStripItem item in commands.Items)
			{
				item.MergeAction = MergeAction.Insert;
				item.MergeIndex = cnt++;
			}
			ToolStripManager.Merge( commands, m_menuGlobal);
		}

        /// <summary>
        /// The index order here must match m_imageList: the profile image first, then the input,
        /// processing and archiving subprofile images.
        /// </summary>
        private void InitLargeImages()
        {
            m_largeImages = new List<Image>();
            this.m_largeImages.Add( this.ImageFromIcon( "PROF16.ico"));
            this.m_largeImages.Add( this.ImageFromIcon( "doc.ico"));
            this.m_largeImages.Add( this.ImageFromIcon( "ds.ico"));
            this.m_largeImages.Add( this.ImageFromIcon( "FC_EO.ico"));
        }

        /// <summary>
        /// Loads the icon embedded as Nordaza.Scan.App. plus iconname at 24x24, writes it into
        /// memory and lets IconLoader return a cached image keyed by the icon name.
        /// </summary>
        private Image ImageFromIcon( string iconname)
        {
            Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Nordaza.Scan.App." + iconname), 24, 24);
            using( MemoryStream memIcon = new MemoryStream())
            {
                icon.Save( memIcon);
                Image retVal = IconLoader.GetCachedLargeIcon(iconname, memIcon.GetBuffer());
                return retVal;
            }
        }

        /// <summary>
        /// Rebuilds the shared toolbar for the selected profile after clearing the strip. It adds a
        /// label, a split button showing the profile's name, and one split button each for the
        /// input, processing and archiving subprofiles with image indexes 1 to 3.
        /// </summary>
        public void AddGlobalToolbarButtons( ToolStrip strip)
        {
            string profUID = m_globals.ProcessingCore.SelectedProfile;
            IProfileInfo profInfo = m_globals.ProcessingCore.GetProfileInfo(profUID);

            strip.Text = StringTable.GetString("Profiles");
            ToolStripLabel toolStripLabelProfile = new ToolStripLabel();
            toolStripLabelProfile.Name = "toolStripLabelName";
            toolStripLabelProfile.Text = StringTable.GetString("Profiles");

            ToolStripSplitButtonTwoImages toolButton = new ToolStripSplitButtonTwoImages(
                "PROFILE",
                profInfo.Name,
                StringTable.GetString("Configure/Select current profile"),
                m_imageList.Images[0],
                m_largeImages[0]
                );
            toolButton.TextVisible = true;
            toolButton.Click += new EventHandler(buttonProfile_Click);
            toolButton.MouseEnter += new EventHandler(ToolStripSplitButtonTwoImages_MouseEnter);
            toolButton.MouseLeave += new EventHandler(ToolStripSplitButtonTwoImages_MouseLeave);

            strip.Items.Clear();
            strip.Items.AddRange( new ToolStripItem[] {
                toolStripLabelProfile,
                toolButton,
                CreateSubProfileButton(profInfo, ESubProfileType.INPUT, 1, StringTable.GetString("Configure/Select current input subprofile")),
                CreateSubProfileButton(profInfo, ESubProfileType.PROCESSING, 2, StringTable.GetString("Configure/Select current processing subprofile")),
                CreateSubProfileButton(profInfo, ESubProfileType.ARCHIVING, 3, StringTable.GetString("Configure/Select current archiving subprofile")),
            });
        }

		public void EnableMenu( bool enable)
		{
            this.m_menuGlobal.Enabled = enable;
        }

        public void EnableMenuAndKeyboard( bool enable)
        {
            this.m_menuGlobal.Enabled = enable;
            KeyboardCustomizer.SetEnabled(enable);
        }

        public void SetWaitCursor( bool set)
        {
            this.UseWaitCursor = set;
        }

		public void VisibleMenu( bool visible)
		{
			this.m_menuGlobal.Visible = visible;
		}

		/// <summary>
		/// While the global menu is hidden, any key combination that includes Alt is consumed here
		/// and never reaches the menu.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg,Keys keyData)
		{
			if((keyData & Keys.Alt) != 0 && !m_menuGlobal.Visible)
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg,keyData);
		}

		/// <summary>
		/// Undoes the merges made by AddGlobalMenuCommands.
		/// </summary>
		public void RemoveGlobalMenuCommands()
		{
			ToolStripManager.RevertMerge( m_menuGlobal );
		}

		private ToolStripSplitButtonTwoImages CreateSubProfileButton( IProfileInfo profile, ESubProfileType subprofileType, int imageIndex, string toolTipText)
		{
            string subprofUID = profile.GetSubProfileUID(subprofileType);
            ISubProfileInfo subprofInfo = subprofUID == "(NULL)" ? null : m_globals.ProcessingCore.GetSubProfileInfo( subprofileType, subprofUID);
            ToolStripSplitButtonTwoImages toolButton;
            if( subprofInfo == null)
            {
                toolButton = new ToolStripSplitButtonTwoImages(
                    subprofileType.ToString(),
                    StringTable.GetString("<none>"),
                    m_imageList.Images[imageIndex],
                    subprofileType);
                toolButton.Click += new EventHandler(buttonSubProfile1_Click);
            }
            else
            {
                toolButton = new ToolStripSplitButtonTwoImages(
                    subprofileType.ToString(),
                    subprofInfo.Name,
                    m_imageList.Images[imageIndex],
                    subprofileType);
                toolButton.Click += new EventHandler(buttonSubProfile_Click);
            }
            toolButton.ToolTipText = toolTipText;
            toolButton.ImageLarge = m_largeImages[imageIndex];
            toolButton.MouseEnter += new EventHandler(ToolStripSplitButtonTwoImages_MouseEnter);
            toolButton.MouseLeave += new EventHandler(ToolStripSplitButtonTwoImages_MouseLeave);

            return toolButton;
		}

        private delegate void SetTextCallback( Control ctrl, string text);

        /// <summary>
        /// When called from another thread, marshals to the UI thread with the synchronous Invoke.
        /// The call re-enters this method on the UI thread, where Text is set.
        /// </summary>
        private void SetControlText( Control ctrl, string text)
        {
            if ( ctrl.InvokeRequired)
            {
                SetTextCallback stc = new SetTextCallback( SetControlText);
                this.Invoke( stc, new object[] { ctrl, text});
                return;
            }

            ctrl.Text = text;
        }

        /// <summary>
        /// Write-only status panel setters. All go through SetControlText, so they can be used from
        /// any thread.
        /// </summary>
        public string StatusBarUser
        {
            set { SetControlText(this.m_statusUser, value); }
        }

        public string StatusBarText
        {
            set { SetControlText(this.m_statusText, value); }
        }

        public string StatusBarDocs
        {
            set { SetControlText(this.m_statusDocs, value); }
        }
        
        public string StatusBarPages
        {
            set { SetControlText(this.m_statusPages, value); }
        }

        public string StatusBarScanned
        {
            set { SetControlText(this.m_statusScanned, value); }
        }

        public string StatusBarArchived
        {
            set { SetControlText(this.m_statusArchived, value); }
        }

        public string StatusBarPageId
        {
            set { SetControlText(this.m_statusPageId, value); }
        }

        public string StatusBarSelected
        {
            set { SetControlText(this.m_statusSelected, value); }
        }

        public string StatusBarTotalPages
        {
            set { SetControlText(this.m_statusTotalPages, value); }
        }

		#region Extension Manager

		/// <summary>
		/// Adds extension commands. Tools items follow a new separator that is added only when
		/// there is at least one item. Main menu items are each inserted before the current last
		/// entry, so with Profile, Tools, Help and bitness present, items A and B end up as
		/// Profile, Tools, Help, A, B, bitness.
		/// </summary>
		private void InitExtensionsMenu()
		{
			// tools menu
			ToolStripItem [] toolsItems = TranslateExtensionCommands( this.m_extensionManager.ToolsMenuCommands);
			if( toolsItems != null && toolsItems.Length > 0)
			{
				this.m_menuTools.DropDownItems.Add( new ToolStripSeparator());
				this.m_menuTools.DropDownItems.AddRange( toolsItems);
			}

			// main menu
			ToolStripItem [] mainItems = TranslateExtensionCommands( this.m_extensionManager.MainMenuCommands);
			foreach( ToolStripItem item in mainItems)
			{				
				m_menuGlobal.Items.Insert( m_menuGlobal.Items.Count - 1, item);
			}



		}

		/// <summary>
		/// Converts extension commands recursively into tool strip items, keeping their order.
		/// Separators stay plain. Other commands copy name, description, enabled and checked state
		/// and an optional 16x16 icon. Commands with subcommands become submenus; only leaf
		/// commands get the Click handler and keep the command in Tag, where extensionMenuCmd_Click
		/// and extensionMenuCmd_Update read it. Every non-separator item is registered with
		/// KeyboardCustomizer under the command's UID.
		/// </summary>
		private ToolStripItem [] TranslateExtensionCommands( IGUICommand [] source)
		{
			ToolStripItem [] ret = new ToolStripItem[source.Length];
			for( int i=0; i<source.Length; i++)
			{
				IGUICommand command = source[i];
				ToolStripItem destItem = null;
				if( command.Separator)
				{
					destItem = new ToolStripSeparator();
				}
				else
				{
					destItem =  new ToolStripMenuItem();
					destItem.Text = command.Name;
					destItem.ToolTipText = command.Description;
					destItem.Enabled = command.Enabled;
					(destItem as ToolStripMenuItem).Checked = command.Checked;
					destItem.MouseEnter +=new EventHandler(m_menu_MouseEnter);
					destItem.MouseLeave +=new EventHandler(m_menu_MouseLeave);

					byte[] iconBuf = command.Icon;
					// Null or empty icon data leaves the item without an image.
					if( iconBuf != null && iconBuf.Length > 0)
					{
						destItem.Image = IconLoader.DataToAlphaBitmap( iconBuf, 16, 16);
					}
					
					IGUICommand [] subcommands = command.SubCommands;
					if( subcommands != null)
					{
						(destItem as ToolStripMenuItem).DropDownItems.AddRange( TranslateExtensionCommands( subcommands));
					}
					else
					{
						(destItem as ToolStripMenuItem).Click +=new EventHandler(extensionMenuCmd_Click);
						(destItem as ToolStripMenuItem).MouseEnter +=new EventHandler(m_menu_MouseEnter);
						(destItem as ToolStripMenuItem).MouseLeave +=new EventHandler(m_menu_MouseLeave);
						destItem.Tag = command;
					}
					KeyboardCustomizer.AddItem(StringTable.GetString("extensions"), (destItem as ToolStripMenuItem), command.UID);
				}
				ret[i] = destItem;
			}
			return ret;
		}

		#endregion

		#region Status bar - callbacks

		public void SetStatusText( string statusString)
		{
			StatusBarText = statusString;
		}

		#endregion

        /// <summary>
        /// Native areas manager entry points using stdcall. SAInit gets the AreasManager config
        /// node and runs again after an import. SAConfigure receives this window's handle, the
        /// stock and two selection indexes.
        /// </summary>
        [DllImport("AreasMgr.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SAInit(IConfigNode configNode);

        [DllImport("AreasMgr.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int SAConfigure( IntPtr parent, IStock stock, int selDoc, int selPage);

		/// <summary>
		/// Both profile events rebuild the browse view and, in file mode, copy the configuration in
		/// the background.
		/// </summary>
		private void ProcessingCore_SelectedProfileChanged(object sender)
		{
			ShowBrowseDocumentsWindow();
			BackupConfigurationToGroupConfig();
		}

		private void ProcessingCore_ProfileContentChanged(object sender)
		{
			ShowBrowseDocumentsWindow();
			BackupConfigurationToGroupConfig();
		}

		/// <summary>
		/// The first call pushes the initial view. Later calls save the top state and replace it
		/// with a new StateBrowseDocuments built from the same globals and this window.
		/// </summary>
		private void ShowBrowseDocumentsWindow()
		{
            if (TopState != null)
                ReplaceTopState(typeof(StateBrowseDocuments), new object[] { m_globals, this });
            else
			    PushState(typeof(StateBrowseDocuments), new object[] { m_globals, this });
		}

        /// <summary>
        /// Rebuilt every time the submenu opens. It lists all profiles except the one with the
        /// fixed UID below, checks the selected profile and sorts the entries by name. The
        /// SortedList key is name, underscore and UID, so two profiles with the same name get
        /// distinct keys and are ordered by UID. Exceptions are logged and leave a partial or empty
        /// submenu.
        /// </summary>
        private void m_menuProfileSwitchTo_PopupStart(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                menu.DropDownItems.Clear();

                string currentProfId = m_globals.ProcessingCore.SelectedProfile;

                SortedList profileItems = new SortedList();
                foreach (IProfileInfo profileInfo in m_globals.ProcessingCore.GetProfileInfos())
                {
                    if (profileInfo.UID != "9003156D-C6B5-45F0-BF93-99F4D89C32DD_NORDAZA_DnD")
                    {
                        ToolStripMenuItem mi = new ToolStripMenuItem(profileInfo.Name, null,
                                                                     new EventHandler(m_menuProfileSwitchToProfile_Click));
                        if (profileInfo.UID == currentProfId)
                        {
                            mi.Checked = true;
                        }
                        mi.Tag = profileInfo.UID;

                        profileItems.Add(mi.Text + "_" + profileInfo.UID, mi);
                    }
                }
                for (int n = 0; n < profileItems.Count; n++)
                {
                    menu.DropDownItems.Add(profileItems.GetByIndex(n) as ToolStripItem);
                    (profileItems.GetByIndex(n) as ToolStripItem).ToolTipText =
                        (profileItems.GetByIndex(n) as ToolStripItem).Text;
                    (profileItems.GetByIndex(n) as ToolStripItem).MouseEnter +=
                        new EventHandler(m_menu_MouseEnter);
                    (profileItems.GetByIndex(n) as ToolStripItem).MouseLeave +=
                        new EventHandler(m_menu_MouseLeave);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString() );
            }
        }

        /// <summary>
        /// Uses the same filtering and ordering as the Switch To submenu, but fills classic
        /// MenuItems with the profile UID in Tag. buttonSubProfile1_Click reads only their Tag,
        /// Text and Checked values.
        /// </summary>
        private void InitProfilesMenu(Menu.MenuItemCollection commands)
        {
            string currentProfId = m_globals.ProcessingCore.SelectedProfile;
            SortedList profileItems = new SortedList();
            foreach (IProfileInfo profileInfo in m_globals.ProcessingCore.GetProfileInfos())
            {
                if (profileInfo.UID != "9003156D-C6B5-45F0-BF93-99F4D89C32DD_NORDAZA_DnD")
                {
                    MenuItem mi = new MenuItem(profileInfo.Name);
                    if (profileInfo.UID == currentProfId)
                    {
                        mi.Checked = true;
                    }
                    mi.Tag = profileInfo.UID;
                    profileItems.Add(mi.Text + "_" + profileInfo.UID, mi);
                }
            }
            for (int n = 0; n < profileItems.Count; n++)
                commands.Add(profileItems.GetByIndex(n) as MenuItem);
        }

        private void m_menuProfileSwitchToProfile_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem )
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                SwitchToProfile((string)menu.Tag);
            }
            else
                Trace.WriteLine("ES m_menuProfileSwitchToProfile_Click: sender has wrong type", "4.LOGSEV");
        }

        private void SwitchToProfile( string profile)
        {
            m_globals.ProcessingCore.SelectedProfile = profile;	// automatically updates our view
        }

		/// <summary>
		/// Each configure handler refreshes only when the processing core reports a change.
		/// Managing profiles counts as a profile switch. Configuring the profile or its archiving
		/// part rebuilds the view, while input and processing changes only trigger the
		/// configuration copy.
		/// </summary>
		private void m_menuProfileManage_Click(object sender, EventArgs e)
		{
            if (m_globals.ProcessingCore.ManageProfiles(this.Handle))
            {
                ProcessingCore_SelectedProfileChanged(null);
            }
		}

		private void m_menuProfileConfigure_Click(object sender, EventArgs e)
		{
			if( m_globals.ProcessingCore.ConfigureProfile( this.Handle))
			{
				ProcessingCore_ProfileContentChanged(null);
			}
		}

		private void m_menuProfileConfigureExport_Click(object sender, EventArgs e)
		{
			if( m_globals.ProcessingCore.ConfigureSubProfile(ESubProfileType.ARCHIVING, this.Handle))
			{
				ProcessingCore_ProfileContentChanged(null);
			}
		}

		private void m_menuProfileConfigureProcessing_Click(object sender, EventArgs e)
		{
            if (m_globals.ProcessingCore.ConfigureSubProfile(ESubProfileType.PROCESSING, this.Handle))
            {
                BackupConfigurationToGroupConfig();
            }
		}

		private void m_menuProfileConfigureInput_Click(object sender, EventArgs e)
        {
            if (m_globals.ProcessingCore.ConfigureSubProfile(ESubProfileType.INPUT, this.Handle))
            {
                BackupConfigurationToGroupConfig();
            }
		}


        /// <summary>
        /// Label clicks are ignored. The type checks for labels and ToolStripButtonTwoImages are
        /// exact, so subclasses of those fall through. Split buttons match by is and configure
        /// their subprofile; the view is rebuilt only for types other than input and processing.
        /// </summary>
        private void toolStripGlobal_ItemClicked( object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStrip s = sender as ToolStrip;
            ToolStripItem i = e.ClickedItem;

            if(typeof( ToolStripLabel) == i.GetType())
            {
                return;
            }

            if( typeof( ToolStripButtonTwoImages) == i.GetType())
            {
                if( this.m_globals.ProcessingCore.ConfigureProfile( this.Handle))
			    {
				    this.ProcessingCore_ProfileContentChanged(null);
			    }
            }
            else if( i is ToolStripSplitButtonTwoImages)
            {
                ESubProfileType type = (i as ToolStripSplitButtonTwoImages).SubProfile;

                if( this.m_globals.ProcessingCore.ConfigureSubProfile( type, this.Handle))
                {
                    if( type != ESubProfileType.INPUT && type != ESubProfileType.PROCESSING)
                        this.ProcessingCore_ProfileContentChanged( null);
                }
            }
        }

        /// <summary>
        /// ButtonPressed separates a click on the button face, which configures the profile, from a
        /// click on the drop-down part, which opens the profile list.
        /// </summary>
        private void buttonProfile_Click(object sender, EventArgs e)
        {
            ToolStripSplitButtonTwoImages button = sender as ToolStripSplitButtonTwoImages;
            if (button.ButtonPressed)
            {
                if (this.m_globals.ProcessingCore.ConfigureProfile(this.Handle))
                {
                    this.ProcessingCore_ProfileContentChanged(null);
                }
            }
            else
            {
                this.buttonSubProfile1_Click( sender, e);
            }
        }

        /// <summary>
        /// Input and processing changes, and a cancelled configuration, end with the configuration
        /// copy. A confirmed change of any other type rebuilds the view, and that rebuild makes the
        /// copy itself.
        /// </summary>
        private void buttonSubProfile_Click(object sender, EventArgs e)
        {
            ToolStripSplitButtonTwoImages button = sender as ToolStripSplitButtonTwoImages;
            if (button.ButtonPressed)
            {
                ToolStripSplitButtonTwoImages buttonSP = sender as ToolStripSplitButtonTwoImages;
                ESubProfileType type = buttonSP.SubProfile;

                if( this.m_globals.ProcessingCore.ConfigureSubProfile( type, this.Handle))
                {
                    if( type != ESubProfileType.INPUT && type != ESubProfileType.PROCESSING)
                    {
                        this.ProcessingCore_ProfileContentChanged( null);
                        return;
                    }
                }
                BackupConfigurationToGroupConfig();
            }
            else
            {
                this.buttonSubProfile1_Click( sender, e);
            }
        }

        /// <summary>
        /// Runs only in file configuration mode. Each call starts its own thread that copies the
        /// machine configuration, so the UI does not wait, and calls made close together run their
        /// copies side by side.
        /// </summary>
        private void BackupConfigurationToGroupConfig()
        {
            if (m_globals.ConfigMode == ConfigurationMode.ConfigModeFile)
            {
                System.Threading.Thread m_thread = new System.Threading.Thread(new ParameterizedThreadStart(ConfigurationManipulator.SynchConfiguration));
                m_thread.Start(m_globals.MachineConfig);
            }
        }

        /// <summary>
        /// Opens a ListBoxForm just below the clicked button. A throwaway ContextMenu is filled by
        /// InitProfilesMenu when the button's SubProfile is NONE, and by InitSubProfilesMenu
        /// otherwise; only its items' Tag and Text go into the list. The chosen entry is applied
        /// when the form loses activation.
        /// </summary>
        private void buttonSubProfile1_Click(object sender, EventArgs e)
        {

            ToolStripSplitButtonTwoImages buttonSP = sender as ToolStripSplitButtonTwoImages;
            Menu parent = new ContextMenu();
            ESubProfileType subProfile = buttonSP.SubProfile;
            if( ESubProfileType.NONE == subProfile)
            {
                this.InitProfilesMenu( parent.MenuItems);
            }
            else
            {
                this.InitSubProfilesMenu( parent.MenuItems, subProfile);
            }
            KeyValuePair<object,string>[] items = new KeyValuePair<object,string>[ parent.MenuItems.Count];
            // Ends as the index of the last checked item, or -1 when none is checked.
            int iSelected = -1;
            for( int n = 0; n < parent.MenuItems.Count; ++n)
            {
                MenuItem item = parent.MenuItems[ n];
                items[ n] = new KeyValuePair<object,string>( item.Tag, item.Text);
                if( item.Checked)
                    iSelected = n;
            }
            this.listBoxForm = new ListBoxForm();
            // Bounds are relative to the tool strip, so the bottom-left corner is converted to
            // screen coordinates.
            this.listBoxForm.Location = buttonSP.GetCurrentParent().PointToScreen( 
                new Point( buttonSP.Bounds.Left, buttonSP.Bounds.Bottom));
            this.listBoxForm.Fill( items, iSelected);
            listBoxForm.Deactivate += new EventHandler( ListBoxForm_Deactivate);
            // Unhooks the handler once the form is disposed, which ListBoxForm_Deactivate does in
            // its finally block.
            this.listBoxForm.Disposed += delegate { listBoxForm.Deactivate -= ListBoxForm_Deactivate; };
            this.listBoxForm.Show();
        }

        /// <summary>
        /// Applies the picked entry according to the type of its Tag. A SubprofileSwitchInfo
        /// assigns that subprofile to the profile and rebuilds the view; a string is a profile UID
        /// to switch to. A cancelled list changes nothing. In every case the form is disposed and
        /// the field cleared.
        /// </summary>
        private void ListBoxForm_Deactivate( object sender, EventArgs e)
        {
            try
            {
                if( this.listBoxForm.Canceled)
                {
                    return;
                }

                if( this.listBoxForm.SelectedObject is SubprofileSwitchInfo)
                {
                    SubprofileSwitchInfo info = (SubprofileSwitchInfo)this.listBoxForm.SelectedObject;
                    info.currentProfile.SetSubProfileUID( info.type, info.UID);
                    ProcessingCore_ProfileContentChanged( null);
                }
                else if( this.listBoxForm.SelectedObject is string)
                {
                    string profile = (string) this.listBoxForm.SelectedObject;
                    this.SwitchToProfile( profile);
                }
                else
                {
                    Trace.WriteLine("ES ListBoxForm_Deactivate: SelectedObject has wrong type", "4.LOGSEV");
                }
            }
            finally
            {
                if( this.listBoxForm != null)
                {
                    this.listBoxForm.Dispose();
                    this.listBoxForm = null;
                }
            }
        }

        /// <summary>
        /// Tag payload for subprofile entries: the profile to change, the subprofile slot, and the
        /// UID to assign, with "(NULL)" meaning none.
        /// </summary>
        private class SubprofileSwitchInfo
        {
            public readonly IProfileInfo currentProfile;
            public readonly ESubProfileType type;
            public readonly string UID;
            public SubprofileSwitchInfo( IProfileInfo a_currentProfile, ESubProfileType a_type, string a_UID)
            {
                this.currentProfile = a_currentProfile;
                this.type = a_type;
                this.UID = a_UID;
            }
        }

		private void InitSubProfilesMenu( Menu.MenuItemCollection commands, ESubProfileType type)
		{
			IProfileInfo profile = this.m_globals.ProcessingCore.GetProfileInfo( this.m_globals.ProcessingCore.SelectedProfile);
			string UIDcurrent = this.m_globals.ProcessingCore.GetProfileInfo( this.m_globals.ProcessingCore.SelectedProfile).GetSubProfileUID( type);

			MenuItem miNull = new MenuItem(StringTable.GetString("<none>"));
			miNull.Click +=new EventHandler( m_menuProfileSwitchSubProfile_Click);
			if( !m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProfiles, false))
			{
				miNull.Enabled = false;
			}
			if( UIDcurrent == "(NULL)")
			{
				miNull.Checked = true;
			}
			miNull.Tag = new SubprofileSwitchInfo( profile, type, "(NULL)");
			commands.Add( miNull);


			ISubProfileInfo [] subProfileInfos = this.m_globals.ProcessingCore.GetSubProfileInfos( type);
			SortedList menuItems = new SortedList();
			foreach( ISubProfileInfo subProfileInfo in subProfileInfos)
			{
				if( subProfileInfo.UID != "9003156D-C6B5-45F0-BF93-99F4D89C32DD_NORDAZA_DnDSP")
				{
					MenuItem mi = new MenuItem( subProfileInfo.Name);
					mi.Click +=new EventHandler( m_menuProfileSwitchSubProfile_Click);
					if( !m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProfiles, false))
					{
						mi.Enabled = false;
					}
					if( subProfileInfo.UID == UIDcurrent)
					{
						mi.Checked = true;
					}
					mi.Tag = new SubprofileSwitchInfo( profile, type, subProfileInfo.UID);
					menuItems.Add(mi.Text + "_" + subProfileInfo.UID, mi);
				}
			}
			for( int n=0; n<menuItems.Count; n++)
				commands.Add( menuItems.GetByIndex(n) as MenuItem);
		}

		/// <summary>
		/// Applies a subprofile chosen from a classic menu and rebuilds the view.
		/// </summary>
		private void m_menuProfileSwitchSubProfile_Click(object sender, EventArgs e)
		{
			MenuItem mi = (MenuItem) sender;
			SubprofileSwitchInfo info = (SubprofileSwitchInfo)mi.Tag;
			info.currentProfile.SetSubProfileUID( info.type, info.UID);
			ProcessingCore_ProfileContentChanged(null);
		}

		private void m_menuHelpAbout_Click(object sender, EventArgs e)
		{
			AboutBoxES dlg = new AboutBoxES();
			dlg.ShowDialog(this);
			dlg.Dispose();
		}

        /// <summary>
        /// Shows the rights configuration over this window, then copies the configuration in file
        /// mode.
        /// </summary>
        private void m_menuToolsPermissions_Click(object sender, EventArgs e)
        {
            m_globals.Rights.ShowConfiguration(this.Handle);
            BackupConfigurationToGroupConfig();
        }

        /// <summary>
        /// Permissions needs the local administrator check or the admin-group check. Share also
        /// needs a mode other than file configuration, which Import requires too.
        /// </summary>
        private void m_menuAdminOnly_Update(object sender, EventArgs e)
        {
            bool isAdmin = m_globals.Rights.IsUserAdministrator(false) || m_globals.Rights.IsUserAdminGroup();
            this.m_menuToolsPermissions.Enabled = isAdmin;
            this.m_menuToolsShare.Enabled = isAdmin && m_globals.ConfigMode != ConfigurationMode.ConfigModeFile;
        }

        void m_menuToolsImportExport_Update(object sender, EventArgs e)
        {
            this.m_menuToolsImport.Enabled = m_globals.ConfigMode != ConfigurationMode.ConfigModeFile;

        }

		/// <summary>
		/// UpdateRegistry runs first, so the current window and state settings are written before
		/// the configuration is shared.
		/// </summary>
		private void m_menuToolsShare_Click(object sender, EventArgs e)
		{
			if( m_globals.ConfigMode != ConfigurationMode.ConfigModeFile)
			{
				UpdateRegistry();
				MakeSharedForm f = new MakeSharedForm( m_globals.Rights, m_globals.Manipulator);
				DialogResult res = f.ShowDialog();
			}
		}

		/// <summary>
		/// Current settings are written before the export. Any failure is logged and shown in a
		/// message box.
		/// </summary>
		private void m_menuToolsExport_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateRegistry();
				m_globals.Manipulator.ExportConfiguration();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
				MessageBox.Show(String.Format("Error occurred: {0}", ex.Message), "Export Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// Only works outside file configuration mode. After a successful import, ProfileChanged is
        /// unhooked while the configuration reloads, so the reload does not rebuild the view
        /// halfway. Areas, rights and extensions are initialised again from the new nodes, the
        /// handler is hooked back, and the top view is replaced without saving the old one.
        /// </summary>
        private void m_menuToolsImport_Click(object sender, EventArgs e)
		{
			if( m_globals.ConfigMode != ConfigurationMode.ConfigModeFile)
			{
				try 
				{
					if( m_globals.Manipulator.ImportConfiguration())
					{                       
                        // sync related event for reload of profile details
                        m_globals.ProcessingCore.ProfileChanged -= new ProfileChangedEventHandler(ProcessingCore_SelectedProfileChanged);

                        // re-load all keys and values in app memory for display
                        this.m_globals.ReloadConfiguration();

                        // refresh imported scanman settings
                        FrameWindow.SAInit( m_globals.MachineConfig.GetSubNode("AreasManager"));

                        m_globals.ProcessingCore.ProfileChanged += new ProfileChangedEventHandler(ProcessingCore_SelectedProfileChanged);

                        // refresh the user rights that we may have imported
                        this.m_globals.Rights.Initialize(m_globals.MachineConfig.GetSubNode("UserRights"));

                        // reload the extension manager to be sure
                        this.m_extensionManager.Initialize( null, this.m_globals.MachineMachineConfig.GetSubNode("Extensions"),this.m_globals.MachineConfig.GetSubNode("Extensions"), this.m_globals.UserConfig.GetSubNode("Extensions"), this);

                        // show the current profile that results from a merge
                        this.ReplaceTopStateWithoutSaving( typeof( StateBrowseDocuments), new object[] { this.m_globals, this});
					}
				}
				catch( Exception ex)
				{
					Trace.WriteLine( ex, "2.LOGSEV");
					MessageBox.Show( String.Format( "Error occurred: {0}", ex.Message), "Import Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Shows the shortcut dialog, saves its settings to the machine configuration, then copies
		/// the configuration in file mode.
		/// </summary>
		private void m_menuCustomizeShortcuts_Click(object sender, EventArgs e)
		{
            KeyboardCustomizer kc = new KeyboardCustomizer(m_globals.MachineConfig);
			kc.ShowDialog(this);
			kc.SaveConfiguration();
            BackupConfigurationToGroupConfig();
		}

        /// <summary>
        /// Contents, Index and Search all call the same help entry with the same value.
        /// </summary>
        private void m_menuHelpContents_Click(object sender, EventArgs e)
		{
            HtmlHelpWrapper.Help (this, 0x20000);
		}

		private void m_menuHelpIndex_Click(object sender, EventArgs e)
		{
            HtmlHelpWrapper.Help (this, 0x20000);
        }

        private void m_menuHelpSearch_Click(object sender, EventArgs e)
        {
            HtmlHelpWrapper.Help (this, 0x20000);
        }

        private void m_menuHelpCustomer_Click(object sender, EventArgs e)
        {
            Help.ShowHelpIndex(this, m_globals.CustomerHelpFilePath);
        }

		/// <summary>
		/// Update handlers are called with null arguments from the DropDownOpening handlers, so the
		/// items reflect the rights and the current profile each time a menu opens.
		/// </summary>
		private void m_menuProfileManage_Update(object sender, EventArgs e)
		{
			bool enable = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProfiles, false);
			this.m_menuProfileManage.Enabled = enable;
		}

		private void m_menuProfileConfigure_Update(object sender, EventArgs e)
		{
			bool enable = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProfiles, false);
			this.m_menuProfileConfigure.Enabled = enable;
		}

		/// <summary>
		/// Enabled only when the selected profile has an input subprofile, that is when its ID is
		/// not "(NULL)", and the user holds the matching right. The processing and export handlers
		/// follow the same rule.
		/// </summary>
		private void m_menuProfileConfigureInput_Update(object sender, EventArgs e)
		{
			IProfileInfo profileInfo = m_globals.ProcessingCore.GetProfileInfo( m_globals.ProcessingCore.SelectedProfile);
			bool enable1 = profileInfo.InputID != "(NULL)";
			bool enable2 = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigInputSubProfiles, false);
			this.m_menuProfileConfigureInput.Enabled = (enable1 & enable2);
		}

		private void m_menuProfileConfigureProcessing_Update(object sender, EventArgs e)
		{
			IProfileInfo profileInfo = m_globals.ProcessingCore.GetProfileInfo( m_globals.ProcessingCore.SelectedProfile);
			bool enable1 = profileInfo.ProcessingID != "(NULL)";
			bool enable2 = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProcessingSubProfiles, false);
			this.m_menuProfileConfigureProcessing.Enabled = (enable1 & enable2);
		}

		private void m_menuProfileConfigureExport_Update(object sender, EventArgs e)
		{
			IProfileInfo profileInfo = m_globals.ProcessingCore.GetProfileInfo( m_globals.ProcessingCore.SelectedProfile);
			bool enable1 = profileInfo.ExportID != "(NULL)";
			bool enable2 = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigExportSubProfiles, false);
			this.m_menuProfileConfigureExport.Enabled = (enable1 & enable2);
		}

		/// <summary>
		/// Toolbar buttons show their tooltip in the status bar while hovered and clear it when the
		/// pointer leaves.
		/// </summary>
		private void ToolStripSplitButtonTwoImages_MouseEnter( object sender, EventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			StatusBarText = item.ToolTipText;
		}

		private void ToolStripSplitButtonTwoImages_MouseLeave( object sender, EventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			StatusBarText = String.Empty;
		}

        private void m_menuToolsUserOptions_Click(object sender, EventArgs e)
        {
            UserSettingsForm f = new UserSettingsForm( this.m_globals.HelpFilePath);
            f.ShowDialog( this);
        }

		/// <summary>
		/// Only an OK result copies the configuration. When the persistent stock supports undo, the
		/// new undo level and enabled flag are also applied to it.
		/// </summary>
		private void m_menuToolsWorkstationOptions_Click(object sender, EventArgs e)
		{
			MachineSettingsForm f = new MachineSettingsForm( m_globals.StaticGroups, m_globals.StaticBatches, m_globals.StaticFolders, m_globals.GeneralSettings, m_globals.IndexSettings, m_globals.HelpFilePath, m_globals.ScanningSettings);
            DialogResult result = f.ShowDialog( this);
            if( result == DialogResult.OK)
            {
                BackupConfigurationToGroupConfig();
                if( m_globals.PersistentStock is IUndoable)
                {
                    IUndoable undoStock = (IUndoable) m_globals.PersistentStock;
                    undoStock.Level = this.m_globals.GeneralSettings.UndoLevel;
                    undoStock.UndoEnabled = this.m_globals.GeneralSettings.UndoEnabled;
                }
            }
		}

		private void m_menuHelpConfiguration_Click(object sender, EventArgs e)
		{
            UserRights rightsChk = new UserRights();
			HelpConfigForm f = new HelpConfigForm(rightsChk);
			f.ShowDialog( this);
		}

		/// <summary>
		/// Runs the extension command kept in Tag with this window as argument, then copies the
		/// configuration in file mode.
		/// </summary>
		private void extensionMenuCmd_Click( object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			(item.Tag as IGUICommand).Activate( this);
			BackupConfigurationToGroupConfig();
		}

		private void extensionMenuCmd_Update( object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			IGUICommand cmd = (IGUICommand)item.Tag;
			item.Enabled = cmd.Enabled;
			item.Checked = cmd.Checked;
		}

		/// <summary>
		/// Holds a read lock on the persistent stock for as long as the native areas configuration
		/// runs, passing -1 for both selection arguments.
		/// </summary>
		private void m_menuToolsAreas_Click(object sender, EventArgs e)
		{
            using (new StockReadLock(m_globals.PersistentStock))
            {
                SAConfigure(this.Handle, m_globals.PersistentStock.Stock, -1, -1);
            }
            BackupConfigurationToGroupConfig();
		}

		/// <summary>
		/// Activates the window and drops the splash on the first visibility change. m_splash is
		/// null afterwards, so later changes only activate.
		/// </summary>
		private void FrameWindow_VisibleChanged(object sender, System.EventArgs e)
		{
			Activate();
			if( m_splash != null)
			{
                m_splash.Off();
				m_splash.Dispose();
				m_splash = null;
			}
		}

		/// <summary>
		/// May be raised on another thread. It is then posted with BeginInvoke and returns at once;
		/// on the UI thread it closes the window through ExitApplication.
		/// </summary>
		private void storageAccess_ShutdownRequested()
		{
			if (this.InvokeRequired)
			{
				storageAccess_ShutdownRequestedCallback call = new storageAccess_ShutdownRequestedCallback(this.storageAccess_ShutdownRequested);
				this.BeginInvoke(call, null);
				return;
			}

			Trace.WriteLine("Received shutdown request.", "7.LOGSEV");
			this.ExitApplication();
		}
		private delegate void storageAccess_ShutdownRequestedCallback();


		#region updates the ui elements if the configuration was changed
		/// <summary>
		/// Areas need the processing-subprofile right; workstation options need the
		/// configuration-settings right.
		/// </summary>
		private void m_menuToolsAreas_Update (object sender, EventArgs e)
		{
			m_menuToolsAreas.Enabled = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigProcessingSubProfiles, false);
		}

		private void m_menuToolsWorkstationOptions_Update (object sender, EventArgs e)
		{
			m_menuToolsWorkstationOptions.Enabled = m_globals.Rights.IsPermitted( UserRight.EnterpriseScanConfigConfigurationSettings, false);
		}

		#endregion

		#region Activate Menus
		/// <summary>
		/// Unhooks itself, so it runs only on the first activation. It makes sure the window is
		/// visible and notifies CommandsDispatcher.
		/// </summary>
		private void FrameWindow_Activated(object sender, EventArgs e)
		{
			if(!this.Visible)
				this.Visible = true;

			this.Activated -= new EventHandler(this.FrameWindow_Activated);
			CommandsDispatcher.Instance.AppActivated();
		}

        private void m_menuProfile_DropDownOpening(object sender, EventArgs e)
        {
            this.m_menuProfileManage_Update(null, null);
            this.m_menuProfileConfigure_Update(null, null);
            this.m_menuProfileConfigureInput_Update(null, null);
            this.m_menuProfileConfigureProcessing_Update(null, null);
            this.m_menuProfileConfigureExport_Update(null, null);
        }

        private void m_menuTools_DropDownOpening(object sender, EventArgs e)
        {
            this.m_menuToolsImportExport_Update(null,null);
            this.m_menuToolsAreas_Update(null,null);
            this.m_menuToolsWorkstationOptions_Update(null,null);
            this.m_menuAdminOnly_Update(null, null);
            this.m_menuToolsViewArchiveLog_Update(null, null);
        }

		#region status bar entries
		/// <summary>
		/// Shows the item's own text only when it has no tooltip. Items with a tooltip are shown by
		/// RenderMenuItems while selected.
		/// </summary>
		private void m_menu_MouseEnter( object sender, EventArgs e)
		{
			if( (sender as ToolStripMenuItem).ToolTipText == null)
			{
				StatusBarText = (sender as ToolStripMenuItem).Text;
			}
		}

		private void m_menu_MouseLeave( object sender, EventArgs e)
		{
			StatusBarText = String.Empty;
		}

		private void m_MainMenuClosed( object sender, EventArgs e)
		{			
			StatusBarText = String.Empty;
		}

		/// <summary>
		/// System renderer that writes a selected menu item's tooltip into the status bar on each
		/// background paint, then paints as usual.
		/// </summary>
		public class RenderMenuItems : ToolStripSystemRenderer
		{
			private FrameWindow _parentForm;

			public RenderMenuItems( FrameWindow parentForm)
			{
				_parentForm = parentForm;
			}

			
			protected override void OnRenderMenuItemBackground( ToolStripItemRenderEventArgs e)
			{
				if( e.Item.Selected && e.Item.ToolTipText != null)
				{					
					SetStatus( e.Item.ToolTipText); 

				}
				
				base.OnRenderMenuItemBackground(e);
			}

			
			private void SetStatus( string statusString)
			{
				if( _parentForm != null)
				{
					_parentForm.SetStatusText( statusString);	
				}
			}
		}
		#endregion
		#endregion

        #region Memory Spoiler for debug

        /// <summary>
        /// Debug memory-spoiler settings, read once by PolluteMemory in Main. Spoil mode 0 is off,
        /// 1 allows toggling from the Help menu, and 2 spoils at start-up. Sizes are in MB and stay
        /// 0 unless a value within the spoiler's limits is set.
        /// </summary>
        private static XImagingDiag.MemorySpoiler m_memSpoiler;
        private static bool m_bMemorySpoilerIsActive;
        private static int m_iSpoilMode;
        private static int m_iMemoryToAllocate;
        private static int m_iMemoryFragmentSize;

        /// <summary>
        /// Reads the spoiler settings from the per-user CustomSettings key. A missing key or mode,
        /// mode 0, an unknown mode or an unreadable value leaves the spoiler null. Consume_MB and
        /// Fragment_MB are accepted only within the spoiler's minimum and maximum; other values are
        /// logged and ignored. Only mode 2 with at least one size set creates a spoiler at start-up
        /// and shows a warning on the desktop.
        /// </summary>
        private static void PolluteMemory(out XImagingDiag.MemorySpoiler spoiler)
        {
            try
            {
                RegistryKey regScan = Registry.CurrentUser.OpenSubKey( "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings" );

                if (regScan == null)
                {
                    m_iSpoilMode = 0;       // deactivate - no key found
                    spoiler = null;
                    return;
                }

                string strMode = (string)regScan.GetValue("L:QA_MemSpoil.MODE");

                if (!String.IsNullOrEmpty(strMode))
                {
                    // A non-numeric mode makes Convert.ToInt32 throw, and the catch below then
                    // turns spoiling off.
                    int iMode = Convert.ToInt32(strMode);
                    switch (iMode)
                    {
                        case 0:             // deactivate memory spoiling
                            {
                                m_iSpoilMode = 0;
                                spoiler = null;
                                Trace.WriteLine("MemorySpoiler - deactivated via registry", "4.LOGSEV");
                                return;
                            }
                        case 1:             // allow in scan application menu (refresh only never spoil)
                            {
                                m_iSpoilMode = 1;
                                Trace.WriteLine("MemorySpoiler - via app menu ...", "7.LOGSEV");
                                break;
                            }
                        case 2:             // spoil on startup only
                            {
                                m_iSpoilMode = 2;
                                Trace.WriteLine("MemorySpoiler - on startup ...", "7.LOGSEV");
                                break;
                            }
                        default:
                            {
                                m_iSpoilMode = 0;
                                spoiler = null;
                                Trace.WriteLine("MemorySpoiler - invalid registry configuration", "2.LOGSEV");
                                return;
                            }
                    }
                }
                else
                {
                    spoiler = null;
                    return;
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("MemorySpoiler - error", "2.LOGSEV");
                spoiler = null;
                return;
            }

            try
            {
                string str_CustomHeapWaste = (string)Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings").GetValue("L:QA_MemSpoil.Consume_MB");

                if (!String.IsNullOrEmpty(str_CustomHeapWaste))
                {
                    int iCustomHeapWaste = Convert.ToInt32(str_CustomHeapWaste);

                    if(iCustomHeapWaste != 0 ) // 0 = not activated
                    {
                        if (iCustomHeapWaste >= XImagingDiag.MemorySpoiler.iHeapMin && iCustomHeapWaste <= XImagingDiag.MemorySpoiler.iHeapMax)
                        {
                            m_iMemoryToAllocate = iCustomHeapWaste;
                            Trace.WriteLine("MemoryWasting - specified! " + iCustomHeapWaste.ToString(), "4.LOGSEV");
                        }
                        else
                        {
                            Trace.WriteLine("MemoryWasting - specified but invalid size! " + iCustomHeapWaste.ToString(), "2.LOGSEV");
                        }
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("MemoryWasting - error", "2.LOGSEV");
            }

            try
            {
                string str_maximumFreeSize = (string)Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings").GetValue("L:QA_MemSpoil.Fragment_MB");

                if (!String.IsNullOrEmpty(str_maximumFreeSize))
                {
                    int maximumFreeSize = Convert.ToInt32(str_maximumFreeSize);
                    
                    if(maximumFreeSize != 0) // 0 = not activated
                    { 
                        if (maximumFreeSize >= XImagingDiag.MemorySpoiler.iFragmentMin && maximumFreeSize <= XImagingDiag.MemorySpoiler.iFragmentMax)
                        {
                            m_iMemoryFragmentSize = maximumFreeSize;
                            Trace.WriteLine("MemoryFragments - specified! " + maximumFreeSize.ToString(), "4.LOGSEV");
                        }
                        else
                        {
                            Trace.WriteLine("MemoryFragments - specified but invalid size! " + maximumFreeSize.ToString(), "2.LOGSEV");
                        }
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("MemoryFragments - error", "2.LOGSEV");
            }

            if (m_iSpoilMode == 2)
            {
                if (m_iMemoryToAllocate > 0 || m_iMemoryFragmentSize > 0)
                {
                    // With consumption 0 and fragment size 200, for example, the spoiler is built
                    // with its default consumption and then run with 200.
                    if (m_iMemoryToAllocate > 0)
                    {
                        spoiler = new XImagingDiag.MemorySpoiler(m_iMemoryToAllocate);
                        m_bMemorySpoilerIsActive = true;
                    }
                    else
                    {
                        spoiler = new XImagingDiag.MemorySpoiler(); // without custom HEAP WASTE ...
                        m_bMemorySpoilerIsActive = true;
                    }
                    
                    if (m_iMemoryFragmentSize > 0)
                    {
                        spoiler.Run(m_iMemoryFragmentSize);
                    }

                    // visual alert (otherwise forgotten settings could affect productive environments)
                    string str_General = "WARNING: MemorySpoiler has been activated to force fragmentation:" + System.Environment.NewLine + System.Environment.NewLine;
                    str_General  += "CustomHeapWaste: " + m_iMemoryToAllocate.ToString() + " MB" + System.Environment.NewLine;
                    str_General  += "maximumFreeSize: " + m_iMemoryFragmentSize.ToString() + " MB" + System.Environment.NewLine;
                    MessageBox.Show( str_General, "Enterprise Scan - WARNING / DEBUG", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    
                    return; 
                }
            }

            spoiler = null;
            return;
        }

        /// <summary>
        /// Toggles the spoiler from the Help menu, but only in spoil mode 1; in any other mode the
        /// entry hides itself. Turning it on when no spoiler exists minimizes the window, runs two
        /// full collections with finalizers, creates a spoiler, runs it with the fragment size and
        /// restores the window state. Turning it off logs and disposes the spoiler, and the flag
        /// and check mark follow.
        /// </summary>
        private void m_menuHelpDbgMemorySpoiler_Click(object sender, EventArgs e)
        {
            if (m_iSpoilMode != 1)  // manually not allowed
            {
                this.m_menuDbgMemorySpoiler.Visible = false;
                return;
            }

            if ( m_bMemorySpoilerIsActive == true )
            {
                if ( m_memSpoiler != null )
                {
                    m_memSpoiler.Info();

                    m_memSpoiler.Dispose();
                    m_memSpoiler = null;

                    m_bMemorySpoilerIsActive = false;
                    m_menuDbgMemorySpoiler.Checked = false;
                }
                else
                {
                    m_bMemorySpoilerIsActive = true;
                    m_menuDbgMemorySpoiler.Checked = true;
                }
            }
            else
            {
                if( m_memSpoiler == null )
                {
                    FormWindowState preservedState = this.WindowState;
                    this.WindowState = FormWindowState.Minimized;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    m_memSpoiler = new XImagingDiag.MemorySpoiler();
                    m_memSpoiler.Run(m_iMemoryFragmentSize);

                    this.WindowState = preservedState;

                    m_bMemorySpoilerIsActive = true;
                    m_menuDbgMemorySpoiler.Checked = true;
                }
                else
                {
                    m_bMemorySpoilerIsActive = false;
                    m_menuDbgMemorySpoiler.Checked = false;
                }
            }
        }
        #endregion Memory Spoiler for debug
        
	
		#region Private Helpers

        /// <summary>
        /// On Windows NT version 6 or later, deletes the scheduled task named MAPIUtil; errors are
        /// only logged.
        /// </summary>
        private static void DeleteESTasksIfExits()
        {
            try
            {
                OperatingSystem osInfo = Environment.OSVersion;
                if( (osInfo.Platform == PlatformID.Win32NT) && (osInfo.Version.Major >= 6) )//vista or later
                {
                    Nordaza.Scan.ScanCore.TSHelper.TaskShedulerHelper helper = new Nordaza.Scan.ScanCore.TSHelper.TaskShedulerHelper();
                    helper.DeleteRegisteredTask("MAPIUtil");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.StackTrace, "3.LOGSEV");
            }
        }

        #endregion

        private void m_menuToolsShowArchiveLog_Click(object sender, EventArgs e)
		{
            m_globals.ProcessingCore.ArcLogShowDialog(IntPtr.Zero);
		}

        /// <summary>
        /// The archive log entry is enabled only when archive logging is on in the general
        /// settings.
        /// </summary>
        private void m_menuToolsViewArchiveLog_Update(object sender, EventArgs e)
        {
            this.m_menuToolsShowArchiveLog.Enabled = m_globals.GeneralSettings.ArchiveLogging;
        }
    }
}
