/*
 * Lists the modules and pipelines available to a project in three groups (project modules,
 * standard modules and pipelines) and offers actions on them. FillModulesView rebuilds the groups,
 * then ShowModules and ShowPipelines add items from the two module directories and from the
 * guidance packages. The group indices it stores are what the selection, mouse and menu handlers
 * later compare against. Adding an existing Visual Studio project copies it under the project
 * modules path, rewrites its post-build event and user file, builds it and refreshes the list. The
 * Edit and Explorer actions map the selected item's Tag, the module name, back to a project file
 * through FindProjectFile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DrabeTix.Ide;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design.SitemapEditorGo;

namespace DrabeTix.Runtime.Design
{
    public partial class ModuleManagerControl : UserControl
    {

        #region Fields

        /// <summary>
        /// These are the indices returned by ListViewGroupCollection.Add in FillModulesView. With
        /// the three adds in that order, project is 0, standard 1 and pipeline 2, so the initial
        /// values below are replaced on the first fill. The handlers index Groups with these
        /// fields, so the list must have been filled before items are selected or clicked.
        /// </summary>
        private int standardGroupIndex;
        private VisualDesignerPlugin visualDesigner;
        private ModuleManagerPlugin moduleManager;
        private IGuidanceManager guidanceManager;
        private int projectGroupIndex = 1;
        private int pipelineGroupIndex = 2;

        #endregion

        /// <summary>
        /// Kind of module directory.
        /// </summary>
        public enum ModuleType
        {
            /// <summary>
            /// Standard selects Paths.DspHomePath and the standard group in ShowModules; Project
            /// selects Paths.ProjectModulesPath and the project group.
            /// </summary>
            Standard = 0,
            Project = 1,
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModuleManagerControl()
        {
            InitializeComponent();

            // Plugins are looked up by full type name and cast directly; only the visual designer
            // result is checked for null here.
            moduleManager = (ModuleManagerPlugin)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.ModuleManagerPlugin");
            guidanceManager = (IGuidanceManager)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.Guidance.GuidanceManager");

            // get a reference to the visual designer plugin
            visualDesigner = (VisualDesignerPlugin)Platform.Instance.GetPlugin("DrabeTix.Runtime.Design.VisualDesignerPlugin");
            if (visualDesigner == null)
                throw (new Exception("Cannot access visual designer plugin"));
            // The Details view draws item icons from the small image list, so this icon is added
            // at runtime to whatever the resources already loaded into imageList2.
            imageList2.Images.Add(Properties.Resources.modules16);

            listViewModules.LargeImageList = imageList1;
            listViewModules.SmallImageList = imageList2;

            //menu images
            editMenuItem.Image = Properties.Resources.component_edit;
            explorerMenuItem.Image = Properties.Resources.folder_view;
            createProjectModuleMenuItem.Image = Properties.Resources.component_new;
            addExistingMenuItem.Image = Properties.Resources.component_add;

        }

        /// <summary>
        /// Is the control in design mode?
        /// </summary>
        /// <returns></returns>
        private bool IsDesignMode()
        {
            return this.DesignMode;
        }

        /// <summary>
        /// Handle Load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModuleManagementUC_Load(object sender, EventArgs e)
        {
            // Nothing is loaded on Load; the list stays empty until a caller runs FillModulesView.
            if (IsDesignMode())
                return;
        }

        /// <summary>
        /// Fills the modules list view with components.
        /// </summary>
        public void FillModulesView()
        {

            //Clear the List-View
            listViewModules.Items.Clear();
            // Groups are cleared as well as items, so repeated fills (such as the one after adding
            // a project) don't stack duplicate groups, and the stored indices restart at 0.
            listViewModules.Groups.Clear();

            // add a project modules group
            projectGroupIndex = listViewModules.Groups.Add(
                new ListViewGroup(Properties.Resources.ProjectModules,
                    HorizontalAlignment.Left));

            // add a standard modules group
            standardGroupIndex = listViewModules.Groups.Add(
                new ListViewGroup(Properties.Resources.StandardModules,
                    HorizontalAlignment.Left));
            
            pipelineGroupIndex = listViewModules.Groups.Add(
                new ListViewGroup(Properties.Resources.Pipelines,
                    HorizontalAlignment.Left));

            // show modules             
            ShowModules(ModuleType.Project);
            // Project modules are added before standard ones, so when any project module exists,
            // the item 0 selected below is a project module.
            ShowModules(ModuleType.Standard);

            // show pipelines
            ShowPipelines();

            // select the first item
            listViewModules.Focus();
            listViewModules.Select();
            // Selecting item 0 raises ItemSelectionChanged, which sets the edit link state and the
            // description box; with no items, both keep their previous state.
            int itemsCount = listViewModules.Items.Count;
            if (itemsCount > 0)
                listViewModules.Items[0].Selected = true;
        }

        public void ShowPipelines()
        {
            // Only packages that also implement IGuidanceSitemap are listed, each under the
            // pipeline group with its role fixed to "matcher". ShowModules skips Matcher-role
            // modules, so matchers from the module directories don't appear next to these.
            foreach (IGuidancePackage package in guidanceManager.Packages)
            {
                if (package is IGuidanceSitemap)
                {
                    // If building or adding one package's item throws, that package is skipped and
                    // the loop goes on with the next.
                    try
                    {
                        TransferListViewItem item = new TransferListViewItem(package.Name, (int)DllImageIndex.Available);
                        item.Tag = package.Name;
                        item.SetData(package.Name, "matcher", package.Manufacturer, package.Type, package.Description,
                            package.Assembly);
                        item.Group = listViewModules.Groups[pipelineGroupIndex];
                        listViewModules.Items.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Shows modules from both modules directories.
        /// </summary>
        /// <param name="type">standard or project</param>
        private void ShowModules(ModuleType type)
        {
            // Example: ModuleType.Project reads Paths.ProjectModulesPath and files its items under
            // projectGroupIndex, which is 0 after FillModulesView.
            string moduleDir = (type == ModuleType.Standard ? Paths.DspHomePath :
                Paths.ProjectModulesPath);
            int groupIndex = (type == ModuleType.Standard ?
                this.standardGroupIndex : this.projectGroupIndex);

            List<ModuleInfo> infos =
                ModuleManagerPlugin.GetModuleInfos(moduleDir, false);

            foreach (ModuleInfo info in infos)
            {
                // The comparison ignores case, so roles "Matcher" and "matcher" are both left out
                // of the module groups.
                if (String.Compare(info.Role, "Matcher", true) == 0)
                    continue;

                TransferListViewItem item =
                    new TransferListViewItem(info.Name, (int)DllImageIndex.Available);
                item.SetData(info.Name, info.Role, info.Manufacturer, info.Type, info.Description,
                    info.Assembly);
                item.Group = listViewModules.Groups[groupIndex];
                // Tag holds the module name; the edit and explorer actions read it back to find
                // the project file.
                item.Tag = info.Name;

                listViewModules.Items.Add(item);
            }
        }

        private void ClearModulesView()
        {
            listViewModules.Items.Clear();
        }

        private void configVisualStudioButton_Click(object sender, EventArgs e)
        {
            moduleManager.ShowModuleWizardUI();
        }

        /// <summary>
        /// Checks if a Visual Studio solution contains C# projects or VB.NET projects.
        /// </summary>
        /// <param name="filename">the full filename of the solution file</param>
        /// <returns>true if it contains a C# project</returns>
        private bool IsCSharpProject(string filename)
        {
            // Reads the whole solution file and returns true if the text ".csproj" appears
            // anywhere in it; a missing file or any read error gives false instead of an
            // exception.
            try
            {
                if (!File.Exists(filename))
                    throw (new Exception("Solution file " + filename + " does not exist."));
                StreamReader reader = new StreamReader(filename);
                string content = reader.ReadToEnd();
                reader.Close();
                return content.Contains(".csproj");
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void addExistingLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            
            AddExistingProject();

        }

        private void AddExistingProject()
        {
            // The dialog takes one .csproj or .vbproj file, starting in the user's documents
            // folder.
            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            openFileDialog1.Multiselect = false;
            openFileDialog1.DefaultExt = "csproj";
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = "Visual Studio Project (*.csproj;*.vbproj)|*.csproj;*.vbproj";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                FileInfo newPath = new FileInfo(openFileDialog1.FileName);

                // if the Visual Studio project is NOT in the right directory (Production\Modules\Project),
                // copy the directory there
                if (newPath.Exists)
                {
                    // check, if we need to move the content to another directory
                    string moduleAssemblyTargetFullName = Paths.ProjectModulesPath + "\\" +
                       newPath.Directory.Name;
                    // Example: choosing C:\Work\Foo\Foo.csproj gives the target
                    // <ProjectModulesPath>\Foo. Since C:\Work\Foo doesn't start with it, the whole
                    // Foo folder is copied there, unless that folder already exists, in which case
                    // nothing is changed. A project already inside the target folder is used in
                    // place.
                    if (!newPath.Directory.FullName.StartsWith(moduleAssemblyTargetFullName))
                    {
                        if (Directory.Exists(moduleAssemblyTargetFullName))
                        {
                            MessageBox.Show(String.Format("Adapted canceled. The folder '{0}' already exists.",
                                moduleAssemblyTargetFullName), "Visual Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else
                        {
                            // copy module source and VisualStudio project
                            FileSystemTools.CopyFolder(newPath.Directory.FullName, moduleAssemblyTargetFullName);
                        }
                    }

                    // set the project path
                    string projPath = moduleAssemblyTargetFullName + "\\" + newPath.Name;

                    // add the post build event to copy the module assembly to the DrabeTix local $(TargetDir) folder
                    try
                    {
                        // From here on, the copy under the project modules path is edited, not the
                        // file the user picked. If that project file isn't there, only the user
                        // file is written.
                        if (File.Exists(projPath))
                        {
                            // update VisualStudio project
                            VisualStudioProjectFile proj = new VisualStudioProjectFile();
                            proj.Init(projPath);
                            string module = proj.GetAssemblyName()+".dll";
                            string postBuildEvent = proj.GetPostBuildEvents();
                            // The copy command targets $(TargetDir) plus the relative path from
                            // the project folder to the project modules path. It is set only when
                            // the existing post-build events don't already contain this exact
                            // command, while references and Save still run every time.
                            string target = FileSystemTools.GetRelativePath(
                                Path.GetDirectoryName(projPath), Paths.ProjectModulesPath);
                            string rightPostBuildEvent = String.Format("copy \"$(TargetPath)\" \"$(TargetDir){0}\" /Y",
                                target);
                            if (!postBuildEvent.Contains(rightPostBuildEvent))
                            {
                                proj.SetPostBuildEvent(rightPostBuildEvent);
                            }
                            proj.SetReferences();
                            proj.Save();
                        }

                        // update VisualStudio user file
                        VisualStudioProjectUserFile user = VisualStudioProjectUserFile.Create(projPath+".user");
                        //set the debugger to the drabetix executable.
                        user.SetDebugEXEToDrabetix();
                        user.Save();
                    }
                    catch (Exception ex)
                    {
                        // Any failure while editing the project or user file stops here, before
                        // the build and the list refresh.
                        MessageBox.Show("Error adapting project '" + projPath + "': " + ex.Message,
                            Properties.Resources.VisualDesigner, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // build the project file
                    string result = Solution.Build(projPath);

                    // fill the module manager
                    FillModulesView();

                    // show info; a failed build has shown its own error and returned no output
                    if (result != string.Empty)
                        MessageBox.Show(String.Format("Project '{0}' successfully adapted.", newPath.Name),
                            Properties.Resources.VisualDesigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Finds the Visual Studio project file which contains a specific module name.
        /// </summary>
        /// <param name="moduleName">the name of the module to find</param>
        /// <returns>the full path of the Visual Studio project file or an empty string</returns>
        private string FindProjectFile(string moduleName)
        {
            // Works in two passes: it finds the first source file under the project modules path
            // whose text contains the module name, then returns the first project file whose text
            // also contains that name. The break ends the search after the first matching source
            // file, so the result is empty when no source file matches and null when one does but
            // no project file does.
            string projFile = string.Empty;

            ReadOnlyCollection<FileInfo> projFiles = FileSystemTools.FindFiles(
                Paths.ProjectModulesPath, "*.vbProj;*.csProj", true);

            string sourcePath = Paths.ProjectModulesPath;
            string filter = "*.cs;*.vb";
            ReadOnlyCollection<FileInfo> files = FileSystemTools.FindFiles(
                sourcePath, filter, true);
            foreach (FileInfo file in files)
            {
                // search in the source files
                string sourceFile = SearchInSourceFile(file.FullName, moduleName);

                // return project file
                if (sourceFile != null)
                {
                    foreach(FileInfo f in projFiles)
                    {
                        projFile = SearchInSourceFile(f.FullName, moduleName);

                        if(!string.IsNullOrEmpty(projFile))
                        {
                            return projFile;
                        }
                    }
                    break;
                }
            }

            return projFile;
          }

        private void editLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            OpenInVisualStudio();

        }

        /// <summary>
        /// Searches a module name in a source file.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="moduleName"></param>
        /// <returns>the source file name if found. Otherwise, null is returned.</returns>
        private string SearchInSourceFile(string sourceFile, string moduleName)
        {
            string classSignature = "class " + moduleName;

            // Callers pass FileInfo.FullName, an absolute path, and Path.Combine returns its
            // second argument unchanged when that argument is rooted, so fileName equals
            // sourceFile in those calls.
            string fileName = Path.Combine(Paths.ProjectModulesPath, sourceFile);

            // open source file
            StreamReader sr = null;
            try
            {
                // Files are read as Windows-1252; a file that can't be opened shows an error box
                // and counts as not found.
                sr = new StreamReader(fileName, Encoding.GetEncoding("windows-1252"));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening file '" + fileName + "': " + ex.Message,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // search classname in whole file
            string line = null;
            while ((line = sr.ReadLine()) != null)
            {
                // This is a plain substring test on each line, so the name also matches inside a
                // longer identifier, a comment or a string, and in project files inside any
                // element text.
                if (line.IndexOf(moduleName) != -1)
                {
                    sr.Close();
                    return sourceFile;
                }
            }
            sr.Close();

            return null;
        }

        private void NewCustomModuleLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // create a VS project for a new process module
            moduleManager.ShowModuleWizardUI();
        }

        private void listViewModules_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // MultiSelect is off, so SelectedItems[0] is the one item being dragged; it is offered
            // with the Copy effect.
            listViewModules.DoDragDrop(listViewModules.SelectedItems[0], DragDropEffects.Copy);
        }

        private void listViewModules_ItemSelectionChanged(object sender,
            ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                // Only project-group items can be edited, since FindProjectFile searches only the
                // project modules path.
                if (listViewModules.Groups[projectGroupIndex].Items.Contains(e.Item))
                {
                    editLabel.Enabled = true;
                }
                else
                {
                    // For any other group, the link text is reset to the Edit resource string and
                    // the link is disabled.
                    editLabel.Text = Properties.Resources.Edit;
                    editLabel.Enabled = false;
                }
                // The description is taken from the item when it implements ITransferComponent;
                // otherwise the box keeps its previous text.
                if (e.Item is ITransferComponent)
                {
                    ITransferComponent item = e.Item as ITransferComponent;
                    this.txtDescription.Text = item.Description;
                }

            }
        }

        private void listViewModules_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-clicking empty space does nothing; right-clicking an item selects it
                // first, so the menu actions below work on that item.
                ListViewItem item = listViewModules.GetItemAt(e.X, e.Y);
                if (item == null)
                    return;
                
                item.Selected = true;

                // Edit and Explorer are enabled only for project modules, matching the edit link
                // rule in the selection handler; the create and add entries are left as they are.
                if (item.Group != listViewModules.Groups[projectGroupIndex])
                {
                    contextMenuStrip1.Items[editMenuItem.Name].Enabled = false;
                    contextMenuStrip1.Items[explorerMenuItem.Name].Enabled = false;
                }
                else
                {
                    contextMenuStrip1.Items[editMenuItem.Name].Enabled = true;
                    contextMenuStrip1.Items[explorerMenuItem.Name].Enabled = true;
                }
                contextMenuStrip1.Show(this, new Point(e.X, e.Y));
            }
        }

        private void explorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listViewModules.SelectedItems.Count < 1)
                return;

            if (listViewModules.SelectedItems[0] is TransferListViewItem)
            {
                TransferListViewItem item = listViewModules.SelectedItems[0] as TransferListViewItem;
                // The module name stored in Tag drives the project file search; a null Tag or no
                // matching project file means no Explorer window is opened.
                if (item.Tag == null)
                    return;

                string moduleName = item.Tag.ToString();

                //Find Foldername
                string path = FindProjectFile(moduleName);
                if (string.IsNullOrEmpty(path))
                    return;

                //Start Explorer
                string dir = Path.GetDirectoryName(path);
                // The directory is wrapped in quotes so that a path with spaces reaches
                // explorer.exe as one argument.
                System.Diagnostics.Process.Start("explorer.exe", "\"" + dir + "\"");
             }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenInVisualStudio();
        }

        private void OpenInVisualStudio()
        {
            // This needs a selected item with a Tag. FindProjectFile may return an empty string or
            // null when no project matches, and that value is passed to StartVisualStudio as it
            // is.
            if (listViewModules.SelectedItems.Count < 1 || listViewModules.SelectedItems[0].Tag == null)
                return;

            string moduleName = listViewModules.SelectedItems[0].Tag.ToString();

            string path = FindProjectFile(moduleName);
            
            moduleManager.StartVisualStudio( path);
        }

        private void addExistingMenuItem_Click(object sender, EventArgs e)
        {
            AddExistingProject();
        }

        private void createProjectModuleMenuItem_Click(object sender, EventArgs e)
        {
            moduleManager.ShowModuleWizardUI();
        }
    }

}
