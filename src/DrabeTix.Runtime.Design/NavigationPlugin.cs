/*
 * Hosts the test-documents panel of a sitemap project: a ListView whose rows wrap the project's
 * InputItems, plus the context-menu and menu commands that add, delete, run and show those items.
 * Commands reach the attributed pairs below by their command strings; every handler has a UI
 * handler that only ever sets Enabled to true and always sets Handled. ProjectSelected fills the
 * list and its extra columns from the project and its settings file, and ProjectClosed empties it.
 * Adds and deletes change both the ListView and currentProject.InputItems and then call
 * SaveInputList. Runs go through RunListViewItems, which drops rows whose source file is missing
 * and then shows a modal ProgressDialog with a ProcessInputItemsAction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using DrabeTix.Ide;
using DrabeTix.Ide.Plugins.Workbench;

using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Yn;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide.Plugins;
using DrabeTix.Ide.Plugins.Tracing;
using DrabeTix.Runtime.Configuration;

namespace DrabeTix.Runtime.Design
{
   public class NavigationPlugin : UserControl, IWorkbenchExtension
   {
      /// <summary>
      /// One tracer shared by all instances; RunListViewItems writes run failures to it.
      /// </summary>
      static readonly ITrace trace = TraceManager.GetTracer(typeof(NavigationPlugin));
      /// <summary>
      /// Stored by InitializeLayout; OpenCache, ShowTestDocuments and ShowResult call through it,
      /// so InitializeLayout must have run before any of them.
      /// </summary>
      IWorkbench workbench = null;
      /// <summary>
      /// Null while no project is open; OnProjectSelected sets it and OnProjectClosed clears it.
      /// Handlers that use it depend on their UI handlers, which check it or a non-empty list, and
      /// the list is emptied when the project closes.
      /// </summary>
      SitemapProject currentProject;
      /// <summary>
      /// Loaded per project from the settings file and handed to every InputListViewItem so rows
      /// can fill the extra columns; its Changed event keeps the ListView headers in step.
      /// </summary>
      NotifyList<NavigationColumnDefinition> customColumnDefinitions;
      /// <summary>
      /// Used only by OpenWithValidation; while it is null or not available the UI handler leaves
      /// that command disabled.
      /// </summary>
      IViewerExtension validationViewer;
      System.ComponentModel.IContainer components;
      private ContextMenuStrip contextMenuStrip1;
      private ToolStripMenuItem toolStripMenuItem1;
      private ToolStripSeparator toolStripSeparator1;
      private ToolStripMenuItem removeToolStripMenuItem;
      private ToolStripSeparator toolStripMenuItem2;
      private ToolStripMenuItem viewResultToolStripMenuItem;
      private ToolStripMenuItem clearResultToolStripMenuItem;
      private ToolStripContentPanel ContentPanel;
      private ListView listView1;
      private ColumnHeader columnHeader1;
      private ImageList imageList1;
      private ColumnHeader columnHeader3;
      private ToolStripMenuItem toolStripMenuItem3;
      private ToolStripMenuItem toolStripMenuItem4;
      private ToolStripSeparator toolStripSeparator2;
      private ToolStripSeparator toolStripSeparator3;
      private ToolStripMenuItem toolStripMenuItem5;
      private ToolStripSeparator toolStripSeparator4;
      private ToolStripMenuItem customizeColumnsToolStripMenuItem;
      private ToolStripMenuItem toolStripMenuItem6;
      private ToolStripMenuItem toolStripMenuItem8;
      private ToolStripMenuItem toolStripMenuItem7;
      private ToolStripMenuItem toolStripMenuItem9;
      private ToolStripSeparator toolStripSeparator5;

      public NavigationPlugin()
      {
         InitializeComponent();
         // Registers this instance with the command broker so the CommandHandler and
         // CommandUIHandler methods below can be reached by the command strings stored in the menu
         // items' Tag values.
         CommandBroker.Instance.RegisterHandler(this);
         CommandBroker.Instance.RegisterContextMenuStrip(contextMenuStrip1);
         // The panel stays disabled until OnProjectSelected enables it; OnProjectClosed disables
         // it again.
         this.Enabled = false;

         List<RunExtensionItem> extensions = RunExtensionProvider.GetRunExtensions();
         foreach(RunExtensionItem e in extensions)
         {
            ToolStripMenuItem item = new ToolStripMenuItem("Add Document from " + e.Name);
            // The Tag must be built exactly as OnCommandAddInput rebuilds it ("command:AddInput."
            // plus the extension's string form), because that handler finds the extension by
            // comparing the two strings.
            item.Tag = "command:AddInput." + e;
            // Index 3 comes after Run, Run Project and the first separator. Each item goes to the
            // same index, so later extensions end up above earlier ones: extensions A then B give
            // the order B, A.
            this.contextMenuStrip1.Items.Insert(3, item);
         }
      }

      #region IWorkbenchExtension Members

      /// <summary>
      /// Keeps the workbench for later handlers, adds a View menu entry with Ctrl+T that fires
      /// ShowTestDocuments, and docks this control at the bottom.
      /// </summary>
      public void InitializeLayout(IWorkbench workbench)
      {
         this.workbench = workbench;
         CommandItem mi = new CommandItem("Test &Documents",
            "command:ShowTestDocuments", null, Properties.Resources.testdocuments);
         mi.Tooltip = "Open the test documents";
         mi.Shortcut = Shortcut.CtrlT;
         workbench.AddMenuItem("View|&View", mi);
         workbench.AddView(this, DockingState.Bottom, "Test Documents", Properties.Resources.testdocuments);
      }

      public void InitializeLayoutComplete()
      {
      }

      public void StartUp(IWorkbench workbench)
      {
      }

      public void StartUpComplete(IWorkbench workbench)
      {
      }

      #endregion

      #region Command Handler
      /// <summary>
      /// Lets the user open a folder of cached results without a project. Each data pool in the
      /// folder has its sources resolved against that folder and is written back, and then a viewer
      /// opens over the whole folder.
      /// </summary>
      [CommandHandler("command:OpenCache", CommandHandlerType.IgnoreProject)]
      protected void OnCommandOpenCache(object sender, CommandRoutedEventArgs args)
      {
         FolderBrowserDialog fbd = new FolderBrowserDialog();
         if (fbd.ShowDialog() == DialogResult.OK)
         {
            string[] xmlFiles = Directory.GetFiles(fbd.SelectedPath,"*.xml");
            CacheFolder cacheFolder = new CacheFolder(fbd.SelectedPath);
            foreach(string name in cacheFolder.GetItemIds())
            {
               DataPool dataPool = cacheFolder.GetItem(name);
               // Sources are resolved against the chosen folder and the item's file name; the pool
               // is then saved under its id, so the folder's contents change on disk.
               DataPoolUtils.ResolveSourcesInDataPool(dataPool, fbd.SelectedPath, Path.GetFileName(name));
               dataPool.Save(name);
            }
            DirectoryInfo di = new DirectoryInfo(fbd.SelectedPath);
            string identifier = "Result " + di.Name;
            // The identifier is "Result " plus the folder name, so a folder ending in run1 gives
            // "Result run1"; removing any editor with that name first makes reopening the same
            // folder replace its view.
            this.workbench.RemoveEditor(identifier);
            XmlDataViewer viewer = new XmlDataViewer();
            this.workbench.AddEditor(viewer, identifier, Properties.Resources.text_view);
            // The viewer is initialized only after AddEditor has placed it in the workbench.
            viewer.Initialize(di.Name, cacheFolder);
         }
      }


      [CommandUIHandler("command:OpenCache", CommandHandlerType.IgnoreProject)]
      protected void OnCommandOpenCacheUIHandler(object sender, CommandUIEventArgs args)
      {
         args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("SelectAll")]
      protected void OnCommandSelectAll(object sender, CommandRoutedEventArgs args)
      {
         // Every row is cast to InputListViewItem; this class only ever adds rows of that type.
         foreach (InputListViewItem item in this.listView1.Items)
         {
            item.Selected = true;
         }
      }

      [CommandUIHandler("SelectAll")]
      protected void OnCommandSelectAllUIHandler(object sender, CommandUIEventArgs args)
      {
         // Enabled starts out unset and only a non-empty list turns it on; Handled is set either
         // way.
         if (this.listView1.Items.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }


      [CommandHandler("command:Show")]
      protected void OnCommandShow(object sender, CommandRoutedEventArgs args)
      {
         if (this.listView1.SelectedItems.Count == 0)
            return;
         // Only the first selected row is used, even when several are selected.
         InputItem item = ((InputListViewItem)this.listView1.SelectedItems[0]).InputItem;
         try
         {
            // Process.Start on the source path opens it with whatever program the shell has
            // associated with that file type; failures are reported in a message box.
            System.Diagnostics.Process.Start(item.Source);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Capture Document Reader",
               MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }
      }

      [CommandUIHandler("command:Show")]
      protected void OnCommandShowUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.listView1.SelectedItems.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:OpenWithValidation")]
      protected void OnCommandOpenWithValidation(object sender, CommandRoutedEventArgs args)
      {
         if (this.listView1.SelectedItems.Count == 0)
            return;
         try
         {
            // The rows are opened one at a time; an exception on one stops the loop, so later rows
            // in the selection are not opened.
            foreach (InputListViewItem item in this.listView1.SelectedItems)
            {
               this.validationViewer.Open(item.InputItem);
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Capture Document Reader",
               MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }
      }

      [CommandUIHandler("command:OpenWithValidation")]
      protected void OnCommandOpenWithValidationUIHandler(object sender, CommandUIEventArgs args)
      {
         // Handled is set before the early returns so the command is marked handled while staying
         // disabled.
         args.Handled = true;
         if (this.validationViewer == null)
            return;
         if (!this.validationViewer.IsAvailable())
            return;

         bool canOpen = false;
         // One selected row with result data is enough to enable the command, though the handler
         // then opens every selected row.
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            if (item.InputItem.OutputItem.HasResultData())
            {
               canOpen = true;
               break;
            }
         }

         if (canOpen)
            args.Enabled = true;
      }

      [CommandHandler("command:OpenCacheLocation")]
      protected void OnCommandOpenCacheLocation(object sender, CommandRoutedEventArgs args)
      {
         // Each selected row's cache folder is opened in the shell; a missing folder first
         // triggers a warning message.
         foreach (InputListViewItem inputItem in this.listView1.SelectedItems)
         {
            if (!Directory.Exists(inputItem.InputItem.OutputItem.CacheLocation))
            {
               MessageBox.Show(String.Format("Cannot open cache location {0}.\nMaybe your cache size is too small.", inputItem.InputItem.OutputItem.CacheLocation),
                 "Capture Document Reader",
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            try
            {
               System.Diagnostics.Process.Start(inputItem.InputItem.OutputItem.CacheLocation);
            }
            catch (Exception ex)
            {
               MessageBox.Show(String.Format(ex.Message, inputItem.InputItem.OutputItem.CacheLocation), "Capture Document Reader",
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
      }

      [CommandUIHandler("command:OpenCacheLocation")]
      protected void OnCommandOpenCacheLocationUIHandler(object sender, CommandUIEventArgs args)
      {
         bool canOpen = false;
         foreach (InputListViewItem inputItem in this.listView1.SelectedItems)
         {
            // This uses HasAnyResult, whereas OpenWithValidation requires HasResultData.
            if (inputItem.InputItem.OutputItem.HasAnyResult())
            {
               canOpen = true;
               break;
            }
         }

         if (canOpen)
            args.Enabled = true;

         args.Handled = true;
      }

      [CommandHandler("command:ShowTestDocuments", CommandHandlerType.IgnoreProject)]
      protected void OnCommandShowTestDocuments(object sender, CommandRoutedEventArgs args)
      {
         // Docks this same control at the bottom again, the same call InitializeLayout makes.
         this.workbench.AddView(this, DockingState.Bottom, "Test Documents", Properties.Resources.testdocuments);
      }

      [CommandUIHandler("command:ShowTestDocuments", CommandHandlerType.IgnoreProject)]
      protected void OnCommandShowTestDocumentsUIHandler(object sender, CommandUIEventArgs args)
      {
         args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:AddSampleImages")]
      protected void OnCommandAddSampleImages(object sender, CommandRoutedEventArgs args)
      {
         // The sample folder is resolved against the application's startup folder.
         string src = Path.Combine(Application.StartupPath, "SampleImages");
         // Sample files are copied into an Images folder under the project's base path, which is
         // created when missing.
         string trg = Path.Combine(this.currentProject.Sitemap.BasePath, "Images");
         if (!Directory.Exists(trg))
            Directory.CreateDirectory(trg);

         foreach (string file in Directory.GetFiles(src))
         {
            string t = Path.Combine(trg, Path.GetFileName(file));
            // Existing copies are not overwritten, but a row and project item are still added for
            // every sample file, so running the command twice gives duplicate entries that point
            // at the same copy.
            if (!File.Exists(t))
               File.Copy(file, t);
            // The copied path is given as both the second and the third argument.
            InputItem item = new InputItem(System.IO.Path.GetFileName(t), t, t);
            InputListViewItem litem = new InputListViewItem(item, this.customColumnDefinitions);
            this.listView1.Items.Add(litem);
            litem.RefreshItem();
            this.currentProject.InputItems.Add(item);
         }
         // The input list is saved once, after all samples are added.
         this.currentProject.SaveInputList();
      }

      [CommandUIHandler("command:AddSampleImages")]
      protected void OnCommandAddSampleImagesUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:AddDataPoolFromWizard")]
      protected void OnCommandAddDataPoolFromWizard(object sender, CommandRoutedEventArgs args)
      {
         // The wizard starts from the Inputs folder under the project's base path.
         DataPoolWizard wizard = new DataPoolWizard(Path.Combine(this.currentProject.Sitemap.BasePath, "Inputs"));
         if(wizard.ShowDialog() == DialogResult.OK)
         {
            string filename = wizard.DataPoolFile;
            DataPool dataPool = new DataPool();
            dataPool.Load(filename);
            // Unlike the file-based adds, this item carries the loaded DataPool and an empty
            // second argument.
            InputItem item = new InputItem(System.IO.Path.GetFileName(filename), "", filename, dataPool);
            InputListViewItem litem = new InputListViewItem(item, this.customColumnDefinitions);
            this.listView1.Items.Add(litem);
            litem.RefreshItem();
            this.currentProject.InputItems.Add(item);
            this.currentProject.SaveInputList();
         }
      }

      [CommandUIHandler("command:AddDataPoolFromWizard")]
      protected void OnCommandAddDataPoolFromWizardUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:CustomizeColumns")]
      protected void OnCommandCustomizeColumns(object sender, CommandRoutedEventArgs args)
      {
         // The dialog edits the shared list in place, so its Changed events update the headers
         // while it is open. SaveSettings then writes the list whatever result the dialog returns.
         NavigationColumnDefinitionDialog dialog = new NavigationColumnDefinitionDialog(customColumnDefinitions);
         dialog.ShowDialog();
         SaveSettings();
      }

      [CommandUIHandler("command:CustomizeColumns")]
      protected void OnCommandCustomizeColumnsUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:ClearResult")]
      protected void OnCommandclearResult(object sender, CommandRoutedEventArgs args)
      {
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            // Resets both the stored output and the row's display.
            item.InputItem.OutputItem.Reset();
            item.Reset();
         }
      }

      [CommandUIHandler("command:ClearResult")]
      protected void OnCommandclearResultUIHandler(object sender, CommandUIEventArgs args)
      {
         bool enable = false;
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            if (item.InputItem.OutputItem.HasAnyResult())
            {
               enable = true;
               break;
            }
         }

         if (enable)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:ClearAllResults", CommandHandlerType.IgnoreProject)]
      protected void OnCommandClearAllResult(object sender, CommandRoutedEventArgs args)
      {
         foreach (InputListViewItem item in this.listView1.Items)
         {
            // Resets each row's display only; the ClearResult handler also resets the item's
            // OutputItem.
            item.Reset();
         }
      }

      [CommandUIHandler("command:ClearAllResults", CommandHandlerType.IgnoreProject)]
      protected void OnCommandClearAllResultUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null && this.listView1.Items.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:ShowResult")]
      protected void OnCommandShowResult(object sender, CommandRoutedEventArgs args)
      {
         // With several rows selected, each row calls ShowResult in turn on the same shared
         // editor, so the last row's result is the one left showing.
         if (this.listView1.SelectedItems.Count == 0)
            return;
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            ShowResult(item);
         }
      }

      private void ShowResult(InputListViewItem inputListViewItem)
      {
         ShowResult(inputListViewItem.InputItem, false, inputListViewItem);
      }

      /// <summary>
      /// Opens the item's cache folder in an XmlDataViewer. An existing viewer with the same
      /// identifier is reused; any other editor under that name is replaced. A null row is allowed.
      /// </summary>
      private void ShowResult(InputItem item, bool showInOwnEditor, InputListViewItem inputListViewItem)
      {
         // Items without any result are skipped silently.
         if (!item.OutputItem.HasAnyResult())
            return;

         CacheFolder cacheFolder = null;
         try
         {
            cacheFolder = new CacheFolder(item.OutputItem.CacheLocation);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Visual Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // When the cache folder cannot be opened, the output is reset and the row refreshed so
            // it no longer shows a result it cannot back up.
            item.OutputItem.Reset();
            if (inputListViewItem != null)
               inputListViewItem.RefreshItem();
            return;
         }

         // For project "Invoices" and item "a.tif", the shared identifier is "Invoices - Result",
         // and showInOwnEditor gives "Invoices - Result - a.tif".
         string identifier = this.currentProject.Name + " - Result";
         if (showInOwnEditor)
            identifier = identifier + " - " + item.Name;

         Control editor = this.workbench.GetEditorControl(identifier);
         XmlDataViewer viewer = null;
         if(editor is XmlDataViewer)
         {
            this.workbench.ShowEditor(identifier);
            viewer = (XmlDataViewer) editor;
         }
         else
         {
            if(editor != null)
               this.workbench.RemoveEditor(identifier);

            viewer = new XmlDataViewer();
            this.workbench.AddEditor(viewer, identifier, Properties.Resources.text_view);
         }

         // The viewer is initialized on both paths, so a reused viewer is reloaded with this
         // item's cache folder.
         viewer.Initialize(item.Name, cacheFolder);
      }

      [CommandUIHandler("command:ShowResult")]
      protected void OnCommandShowResultUIHandler(object sender, CommandUIEventArgs args)
      {
         // Enabled only for exactly one selected row that has a result; the double-click path
         // calls the handler without this check.
         if (this.listView1.SelectedItems.Count == 1 && ((InputListViewItem)this.listView1.SelectedItems[0]).InputItem.OutputItem.HasAnyResult())
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:RunAll", CommandHandlerType.IgnoreProject)]
      protected void OnCommandRunAll(object sender, CommandRoutedEventArgs args)
      {
         // The rows are copied into a new list because RunListViewItems removes missing-file rows
         // from the list it receives; passing a copy leaves the ListView's own collection alone.
         List<InputListViewItem> listViewItems = new List<InputListViewItem>();
         foreach (InputListViewItem item in this.listView1.Items)
         {
            listViewItems.Add(item);
         }
         RunListViewItems(listViewItems);
      }

      [CommandUIHandler("command:RunAll", CommandHandlerType.IgnoreProject)]
      protected void OnCommandRunAllUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.listView1.Items.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }


      [CommandHandler("command:DeleteAll", CommandHandlerType.IgnoreProject)]
      protected void OnCommandDeleteAll(object sender, CommandRoutedEventArgs args)
      {
         // Every row is removed from the project's items and from the ListView, its output reset
         // when present, and the list saved once at the end.
         foreach (InputListViewItem item in this.listView1.Items)
         {
            if (item.InputItem.OutputItem != null)
               item.InputItem.OutputItem.Reset();
            this.currentProject.InputItems.Remove(item.InputItem);
            item.Remove();
         }
         this.currentProject.SaveInputList();
      }

      [CommandUIHandler("command:DeleteAll", CommandHandlerType.IgnoreProject)]
      protected void OnCommandDeleteAllUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.listView1.Items.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:AddInput.*", CommandHandlerType.IgnoreProject)]
      protected void OnCommandAddInput(object sender, CommandRoutedEventArgs args)
      {
         // Finds the run extension whose "command:AddInput." string equals the fired command and
         // asks it for items rooted at the project's base path.
         List<InputItem> inputItems = RunExtensionProvider.GetRunExtensions().Find(e => "command:AddInput." + e == args.Command.ToString()).GetInputItems(this.currentProject.Sitemap.BasePath);
         Add(inputItems);
      }

      /// <summary>
      /// Used for dropped files: each item gets the file name as both its first and second argument
      /// and the full path as its third.
      /// </summary>
      private void Add(string[] files)
      {
         List<InputItem> inputItems = new List<InputItem>();
         foreach (string file in files)
         {
            InputItem item = new InputItem(System.IO.Path.GetFileName(file), System.IO.Path.GetFileName(file), file);
            inputItems.Add(item);
         }
         Add(inputItems);
      }

      private void Add(List<InputItem> items)
      {
         // A null list is rejected before anything is added or saved.
         if (items == null)
            throw new ArgumentNullException("items");
         foreach (InputItem item in items)
         {
            InputListViewItem litem = new InputListViewItem(item, this.customColumnDefinitions);
            this.listView1.Items.Add(litem);
            litem.RefreshItem();
            // Each item goes into both the ListView and the project, so the two stay in step;
            // SaveInputList runs once after the loop.
            this.currentProject.InputItems.Add(item);
         }
         this.currentProject.SaveInputList();
      }

      [CommandUIHandler("command:AddInput.*", CommandHandlerType.IgnoreProject)]
      protected void OnCommandAddInputUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:Delete")]
      protected void OnDelete(object sender, CommandRoutedEventArgs args)
      {
         // Removes the selected rows from the ListView and the project, resets their output, and
         // saves the list once.
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            if (item.InputItem.OutputItem != null)
               item.InputItem.OutputItem.Reset();
            item.Remove();
            this.currentProject.InputItems.Remove(item.InputItem);
         }
         this.currentProject.SaveInputList();
      }

      [CommandUIHandler("command:Delete")]
      protected void OnCommandDeleteUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.listView1.SelectedItems.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:Run")]
      protected void OnCommandRun(object sender, CommandRoutedEventArgs args)
      {
         // The selection is copied for the same reason as in RunAll.
         List<InputListViewItem> listViewItems = new List<InputListViewItem>();
         foreach (InputListViewItem item in this.listView1.SelectedItems)
         {
            listViewItems.Add(item);
         }
         RunListViewItems(listViewItems);
      }

      [CommandUIHandler("command:Run")]
      protected void OnCommandRunUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.listView1.SelectedItems.Count > 0)
            args.Enabled = true;
         args.Handled = true;
      }

      [CommandHandler("command:RunDocument.*", CommandHandlerType.IgnoreProject)]
      protected void OnCommandRunDocument(object sender, CommandRoutedEventArgs args)
      {
         try
         {
            // The items come from the extension named by the command. Rows are built for them but
            // never added to the ListView; they exist only so RunListViewItems can run them.
            List<InputItem> inputItems = RunExtensionProvider.GetRunExtensions().Find(e => "command:RunDocument." + e == args.Command.ToString()).GetInputItems(this.currentProject.Sitemap.BasePath);
            List<InputListViewItem> listViewItems = new List<InputListViewItem>();
            foreach (InputItem item in inputItems)
            {
               listViewItems.Add(new InputListViewItem(item, this.customColumnDefinitions));
            }
            RunListViewItems(listViewItems);
            foreach (InputItem item in inputItems)
            {
               // Each item's result opens in its own editor; a null row is passed because the rows
               // are not shown in the list.
               ShowResult(item, true, null);
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, "Capture Document Reader",
               MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }
      }

      [CommandUIHandler("command:RunDocument.*", CommandHandlerType.IgnoreProject)]
      protected void OnCommandRunDocumentUIHandler(object sender, CommandUIEventArgs args)
      {
         if (this.currentProject != null)
            args.Enabled = true;
         args.Handled = true;
      }
      #endregion

      #region Event Subscription
      [EventSubscription("topic://ProjectSelected")]
      protected void OnProjectSelected(object sender, DataEventArgs<IWorkspaceProject> e)
      {
         // Assumes the selected project is a SitemapProject; the cast throws for any other kind.
         this.currentProject = (SitemapProject) e.Data;
         this.Enabled = true;

         // ListView.Clear removes the columns as well as the items, so the two fixed headers are
         // added back before the custom ones.
         this.listView1.Clear();
         this.listView1.Columns.Add(this.columnHeader1);
         this.listView1.Columns.Add(this.columnHeader3);

         /* Custom Column Definitions to display */

         string settingsFile = System.IO.Path.Combine(this.currentProject.Sitemap.BasePath, this.currentProject.Sitemap.Name + ".sitemapSettings");
         // Settings live in "<BasePath>/<SitemapName>.sitemapSettings", the same file SaveSettings
         // writes.
         XmlConfigurator3 configurator = (XmlConfigurator3) ConfiguratorManager.GetCustomConfigurator3(settingsFile);
         NotifyList<NavigationColumnDefinition> cc =
            (NotifyList<NavigationColumnDefinition>)configurator.Configure(
            typeof(NotifyList<NavigationColumnDefinition>), "NavigationColumns");
         // A null result from Configure leaves the project with an empty column list rather than
         // none.
         if (cc != null)
            this.customColumnDefinitions = cc;
         else
            this.customColumnDefinitions = new NotifyList<NavigationColumnDefinition>();

         // The handler is attached to the newly loaded list, so columns added or removed later
         // update the headers.
         this.customColumnDefinitions.Changed +=new EventHandler<ListChangedEventArgs<NavigationColumnDefinition>>(customColumnDefinitions_Changed);
         foreach (NavigationColumnDefinition ncd in this.customColumnDefinitions)
         {
            this.listView1.Columns.Add(new NavigationColumnHeader(ncd));
         }

         // Rows are rebuilt from the project's stored items after the columns exist, so each row
         // can fill every column.
         foreach (InputItem item in this.currentProject.InputItems)
         {
            InputListViewItem litem = new InputListViewItem(item, this.customColumnDefinitions);
           this. listView1.Items.Add(litem);
            litem.RefreshItem();
         }
      }

      private void SaveSettings()
      {
         // save the customColumnDefinitions NotifyList as <NavigationColumns> element of 
         // the current project settings

         string settingsFile = System.IO.Path.Combine(this.currentProject.Sitemap.BasePath, this.currentProject.Sitemap.Name + ".sitemapSettings");
         XmlConfigurator3 configurator = (XmlConfigurator3)ConfiguratorManager.GetCustomConfigurator3(settingsFile);
         // Writes the whole list under NavigationColumns, the name OnProjectSelected reads back.
         configurator.Serialize(customColumnDefinitions, "NavigationColumns");
      }

      private void customColumnDefinitions_Changed(object sender, ListChangedEventArgs<NavigationColumnDefinition> e)
      {
         // Inserted definitions get a header at the end, removed ones lose theirs, and any other
         // change is ignored.
         if(e.Action == ListChangedAction.Inserted)
         {
            this.listView1.Columns.Add(new NavigationColumnHeader(e.Item));
         }
         else if(e.Action == ListChangedAction.Removed)
         {
            foreach (ColumnHeader header in this.listView1.Columns)
            {
               // Headers are matched by reference to their definition. The break is needed because
               // removing from Columns inside the foreach would break the enumeration.
               if (header is NavigationColumnHeader && ((NavigationColumnHeader) header).ColumnDefinition == e.Item)
               {
                  this.listView1.Columns.Remove(header);
                  break;
               }
            }
         }
      }

      [EventSubscription("topic://ProjectClosed")]
      protected void OnProjectClosed(object sender, DataEventArgs<IWorkspaceProject> e)
      {
         // The column definitions are kept; only the project, rows and extra headers go, and the
         // panel is disabled.
         this.currentProject = null;
         this.listView1.Clear();
         this.listView1.Columns.Add(this.columnHeader1);
         this.listView1.Columns.Add(this.columnHeader3);
         this.Enabled = false;
      }
      #endregion

      private void RunListViewItems(List<InputListViewItem> items)
      {
         // An empty list returns before any plugin lookup or trace clearing.
         if (items.Count == 0)
            return;

         // The VisualDesignerPlugin supplies both the clear-before-run setting and the
         // SystemConfiguration passed to the action.
         VisualDesignerPlugin plugin = (VisualDesignerPlugin) Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
         if (plugin.UserSettings.ClearOutputBeforeRun)
         {
            TracingPlugin tplugin = (TracingPlugin) Platform.Instance.GetPlugin("DrabeTix.Ide.Plugins.Tracing.TracingPlugin");
            tplugin.Clear();
         }

         // check if input files exist
         int count = items.Count;
         // Removing at index i shifts the next row into slot i, so count and i are both
         // decremented to check that slot again. With [a(missing), b]: a is removed, count becomes
         // 1, i goes back to 0, and b is checked next.
         for (int i = 0; i < count; i++)
         {
            InputListViewItem item = items[i];
            if (!File.Exists(item.InputItem.Source))
            {
               // The row stays in the ListView, marked as an error, even though it is dropped from
               // this run.
               item.SetState(InputListViewItem.ItemState.Error, "File is missing");
               items.Remove(item);
               count--;
               i--;
            }
            else
               item.Reset();
         }
         // Returns without showing the dialog when every source file was missing.
         if (items.Count == 0)
            return;

         // process items
         ProgressDialog progressDialog = new ProgressDialog();
         // The action is only constructed here and given the dialog; any failure is read from
         // progressDialog.Exception after the modal dialog returns.
         ProcessInputItemsAction processItemsAction = new ProcessInputItemsAction(items, progressDialog,
             this.currentProject, plugin.SystemConfiguration);
         progressDialog.ShowDialog();

         if (progressDialog.Exception != null)
         {
            // Initialization failures also name the pipeline and module; both branches trace the
            // exception before showing it.
            if (progressDialog.Exception is ProcessorInitializeException)
            {
               trace.WriteError(progressDialog.Exception);
               MessageBox.Show(String.Format("{0}\n(Error in pipeline: {1} module: {2})",
                  progressDialog.Exception.Message, ((ProcessorInitializeException) progressDialog.Exception).PipelineName,
                  ((ProcessorInitializeException) progressDialog.Exception).ModuleName),
                  String.Format("Capture Document Reader - Failure during initialization of project"),
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
               trace.WriteError(progressDialog.Exception);
               MessageBox.Show(progressDialog.Exception.Message,
                  String.Format("Capture Document Reader - Failure during initialization of project"),
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
         this.Cursor = Cursors.Default;
      }

      /// <summary>
      /// The handler ignores its args, so null is passed.
      /// </summary>
      private void listView1_DoubleClick(object sender, EventArgs e)
      {
         OnCommandShowResult(sender, null);
      }

      /// <summary>
      /// These keys call the handlers directly and skip their UI-handler checks; Delete removes the
      /// selected rows and Ctrl+A selects all.
      /// </summary>
      private void listView1_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Delete)
         {
            OnDelete(sender, null);
         }
         else if (e.KeyCode == Keys.A && e.Control)
         {
            OnCommandSelectAll(sender, null);
         }
      }

      private void listView1_DragDrop(object sender, DragEventArgs e)
      {
         if (e.Data.GetDataPresent(DataFormats.FileDrop))
         {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropped paths go through Add(string[]), which saves the project's input list.
            Add(files);
         }
      }

      private void listView1_DragOver(object sender, DragEventArgs e)
      {
         if (e.Data.GetDataPresent(DataFormats.FileDrop))
         {
            // Only file drops get an effect; other data is given none here, so it cannot be
            // dropped.
            e.Effect = DragDropEffects.Move;
         }
      }

      private void toolStripMenuItem9_Click(object sender, EventArgs e)
      {

      }
      protected override void Dispose(bool disposing)
      {
         // components owns the context menu and image list created with it.
         if (disposing && (this.components != null))
         {
            this.components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the context menu, whose Tag values are the command strings routed to the handlers
      /// above, and the details ListView with drag-drop, the Name and Result columns and its
      /// double-click, key and drag events.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationPlugin));
         this.contextMenuStrip1 = new ContextMenuStrip(this.components);
         this.toolStripMenuItem1 = new ToolStripMenuItem();
         this.toolStripMenuItem3 = new ToolStripMenuItem();
         this.toolStripSeparator5 = new ToolStripSeparator();
         this.toolStripMenuItem6 = new ToolStripMenuItem();
         this.toolStripSeparator1 = new ToolStripSeparator();
         this.toolStripMenuItem9 = new ToolStripMenuItem();
         this.toolStripSeparator3 = new ToolStripSeparator();
         this.removeToolStripMenuItem = new ToolStripMenuItem();
         this.toolStripMenuItem5 = new ToolStripMenuItem();
         this.toolStripMenuItem2 = new ToolStripSeparator();
         this.toolStripMenuItem8 = new ToolStripMenuItem();
         this.viewResultToolStripMenuItem = new ToolStripMenuItem();
         this.toolStripMenuItem4 = new ToolStripMenuItem();
         this.toolStripMenuItem7 = new ToolStripMenuItem();
         this.toolStripSeparator2 = new ToolStripSeparator();
         this.clearResultToolStripMenuItem = new ToolStripMenuItem();
         this.toolStripSeparator4 = new ToolStripSeparator();
         this.customizeColumnsToolStripMenuItem = new ToolStripMenuItem();
         this.ContentPanel = new ToolStripContentPanel();
         this.listView1 = new ListView();
         this.columnHeader1 = new ColumnHeader();
         this.columnHeader3 = new ColumnHeader();
         this.imageList1 = new ImageList(this.components);
         this.contextMenuStrip1.SuspendLayout();
         this.SuspendLayout();
         // 
         // contextMenuStrip1
         // 
         this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem3,
            this.toolStripSeparator5,
            this.toolStripMenuItem6,
            this.toolStripSeparator1,
            this.toolStripMenuItem9,
            this.toolStripSeparator3,
            this.removeToolStripMenuItem,
            this.toolStripMenuItem5,
            this.toolStripMenuItem2,
            this.toolStripMenuItem8,
            this.viewResultToolStripMenuItem,
            this.toolStripMenuItem4,
            this.toolStripMenuItem7,
            this.toolStripSeparator2,
            this.clearResultToolStripMenuItem,
            this.toolStripSeparator4,
            this.customizeColumnsToolStripMenuItem});
         this.contextMenuStrip1.Name = "contextMenuStrip1";
         this.contextMenuStrip1.Size = new System.Drawing.Size(267, 326);
         // 
         // toolStripMenuItem1
         // 
         this.toolStripMenuItem1.Name = "toolStripMenuItem1";
         this.toolStripMenuItem1.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem1.Tag = "command:Run";
         this.toolStripMenuItem1.Text = "Run";
         // 
         // toolStripMenuItem3
         // 
         this.toolStripMenuItem3.Name = "toolStripMenuItem3";
         this.toolStripMenuItem3.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem3.Tag = "command:RunAll";
         this.toolStripMenuItem3.Text = "Run Project";
         // 
         // toolStripSeparator5
         // 
         this.toolStripSeparator5.Name = "toolStripSeparator5";
         this.toolStripSeparator5.Size = new System.Drawing.Size(263, 6);
         // 
         // toolStripMenuItem6
         // 
         this.toolStripMenuItem6.Name = "toolStripMenuItem6";
         this.toolStripMenuItem6.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem6.Tag = "command:AddDataPoolFromWizard";
         this.toolStripMenuItem6.Text = "Add DataPool from DataPool Wizard";
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         this.toolStripSeparator1.Size = new System.Drawing.Size(263, 6);
         // 
         // toolStripMenuItem9
         // 
         this.toolStripMenuItem9.Name = "toolStripMenuItem9";
         this.toolStripMenuItem9.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem9.Tag = "command:AddSampleImages";
         this.toolStripMenuItem9.Text = "Add Sample Images";
         this.toolStripMenuItem9.Click += new System.EventHandler(this.toolStripMenuItem9_Click);
         // 
         // toolStripSeparator3
         // 
         this.toolStripSeparator3.Name = "toolStripSeparator3";
         this.toolStripSeparator3.Size = new System.Drawing.Size(263, 6);
         // 
         // removeToolStripMenuItem
         // 
         this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
         this.removeToolStripMenuItem.Size = new System.Drawing.Size(266, 22);
         this.removeToolStripMenuItem.Tag = "command:Delete";
         this.removeToolStripMenuItem.Text = "Delete";
         // 
         // toolStripMenuItem5
         // 
         this.toolStripMenuItem5.Name = "toolStripMenuItem5";
         this.toolStripMenuItem5.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem5.Tag = "command:DeleteAll";
         this.toolStripMenuItem5.Text = "Delete all";
         // 
         // toolStripMenuItem2
         // 
         this.toolStripMenuItem2.Name = "toolStripMenuItem2";
         this.toolStripMenuItem2.Size = new System.Drawing.Size(263, 6);
         // 
         // toolStripMenuItem8
         // 
         this.toolStripMenuItem8.Name = "toolStripMenuItem8";
         this.toolStripMenuItem8.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem8.Tag = "command:Show";
         this.toolStripMenuItem8.Text = "Show";
         // 
         // viewResultToolStripMenuItem
         // 
         this.viewResultToolStripMenuItem.DoubleClickEnabled = true;
         this.viewResultToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.viewResultToolStripMenuItem.Name = "viewResultToolStripMenuItem";
         this.viewResultToolStripMenuItem.Size = new System.Drawing.Size(266, 22);
         this.viewResultToolStripMenuItem.Tag = "command:ShowResult";
         this.viewResultToolStripMenuItem.Text = "Show Result";
         // 
         // toolStripMenuItem4
         // 
         this.toolStripMenuItem4.Name = "toolStripMenuItem4";
         this.toolStripMenuItem4.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem4.Tag = "command:OpenCacheLocation";
         this.toolStripMenuItem4.Text = "Open Cache Location";
         // 
         // toolStripMenuItem7
         // 
         this.toolStripMenuItem7.Name = "toolStripMenuItem7";
         this.toolStripMenuItem7.Size = new System.Drawing.Size(266, 22);
         this.toolStripMenuItem7.Tag = "command:OpenWithValidation";
         this.toolStripMenuItem7.Text = "Open with DrabeTix Validation";
         this.toolStripMenuItem7.Visible = false;
         // 
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         this.toolStripSeparator2.Size = new System.Drawing.Size(263, 6);
         // 
         // clearResultToolStripMenuItem
         // 
         this.clearResultToolStripMenuItem.Name = "clearResultToolStripMenuItem";
         this.clearResultToolStripMenuItem.Size = new System.Drawing.Size(266, 22);
         this.clearResultToolStripMenuItem.Tag = "command:ClearResult";
         this.clearResultToolStripMenuItem.Text = "Clear Result";
         // 
         // toolStripSeparator4
         // 
         this.toolStripSeparator4.Name = "toolStripSeparator4";
         this.toolStripSeparator4.Size = new System.Drawing.Size(263, 6);
         // 
         // customizeColumnsToolStripMenuItem
         // 
         this.customizeColumnsToolStripMenuItem.Name = "customizeColumnsToolStripMenuItem";
         this.customizeColumnsToolStripMenuItem.Size = new System.Drawing.Size(266, 22);
         this.customizeColumnsToolStripMenuItem.Tag = "command:CustomizeColumns";
         this.customizeColumnsToolStripMenuItem.Text = "Customize Columns";
         // 
         // ContentPanel
         // 
         this.ContentPanel.Size = new System.Drawing.Size(275, 468);
         // 
         // listView1
         // 
         this.listView1.AllowDrop = true;
         this.listView1.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3});
         this.listView1.ContextMenuStrip = this.contextMenuStrip1;
         this.listView1.Dock = DockStyle.Fill;
         this.listView1.FullRowSelect = true;
         this.listView1.HideSelection = false;
         this.listView1.Location = new System.Drawing.Point(0, 0);
         this.listView1.Name = "listView1";
         this.listView1.ShowItemToolTips = true;
         this.listView1.Size = new System.Drawing.Size(435, 258);
         this.listView1.SmallImageList = this.imageList1;
         this.listView1.TabIndex = 1;
         this.listView1.UseCompatibleStateImageBehavior = false;
         this.listView1.View = View.Details;
         this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
         this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
         this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
         this.listView1.DragOver += new System.Windows.Forms.DragEventHandler(this.listView1_DragOver);
         // 
         // columnHeader1
         // 
         this.columnHeader1.Text = "Name";
         this.columnHeader1.Width = 113;
         // 
         // columnHeader3
         // 
         this.columnHeader3.Text = "Result";
         this.columnHeader3.Width = 92;
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList1.Images.SetKeyName(0, "document.ico");
         this.imageList1.Images.SetKeyName(1, "photo_portrait.ico");
         this.imageList1.Images.SetKeyName(2, "form_blue.ico");
         // 
         // NavigationPlugin
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.listView1);
         this.Name = "NavigationPlugin";
         this.Size = new System.Drawing.Size(435, 258);
         this.contextMenuStrip1.ResumeLayout(false);
         this.ResumeLayout(false);

      }
   }
}
