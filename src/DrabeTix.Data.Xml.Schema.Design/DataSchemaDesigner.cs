/*
 * Shows a data schema as an Infragistics tree inside a WinForms user control and keeps that tree
 * in step with a SchemaController. The constructor subscribes to the controller's events. Each
 * handler applies the change to the tree nodes (insert, remove, rename, clear, select) and then
 * raises the control's own event of the same kind. Inserts, removals, renames and clears also
 * raise PropertyChanged for "DataSchema". User actions go the other way: label edits, selection,
 * Delete and Ctrl+Up/Down become calls on the IController stored in each node's Tag. Nodes are
 * found by walking the controller's slash-separated FullPath over node texts, and
 * DocumentModelController supplies the root document node with its icon and context menu.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Infragistics.Win.UltraWinTree;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.XPath;
using System.Xml;

namespace DrabeTix.Data.Xml.Schema.Design
{
	/// <summary>
	/// Zusammenfassung für DataSchemaDesigner.
	/// </summary>
	public class DataSchemaDesigner : System.Windows.Forms.UserControl, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Hosts ultraTree; like the other designer fields it is created in InitializeComponent,
		/// before the controller exists.
		/// </summary>
		private Panel panel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListTree;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Node whose tooltip is currently set; ultraTree_MouseMove compares against it so the
		/// tooltip is not reset on every pixel of movement.
		/// </summary>
		private UltraTreeNode toolTipTreeNode;
		private ContextMenu contextMenu1;
		private UltraTree ultraTree;
		/// <summary>
		/// Owns the schema and its controller hierarchy; the tree only mirrors it, and all edits go
		/// through it.
		/// </summary>
		private SchemaController schemaController;
		/// <summary>
		/// Kept in step with imageListTree.Images so that an icon's position here equals its image
		/// index; GetIconIndex adds to both together.
		/// </summary>
		private System.Collections.ArrayList icons = new System.Collections.ArrayList();
		#endregion

		#region Construction / Initilization

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSchemaDesigner"/> class.
		/// </summary>
		public DataSchemaDesigner()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			// The controller is created after InitializeComponent because its event handlers work
			// on ultraTree, which must already exist.
			schemaController = new SchemaController();
			schemaController.Renaming += new ControllerChangedEventHandler(this.schemaController_Renaming);
			schemaController.ChildRemoved += new ControllerChangedEventHandler(this.schemaController_Removed);
			schemaController.ChildInserted += new ControllerChangedEventHandler(this.schemaController_ChildInserted);
			schemaController.Renamed += new ControllerRenameEventHandler(this.schemaController_Renamed);
			schemaController.Cleared += new System.EventHandler(this.schemaController_Cleared);
			schemaController.Selected += new ControllerSelectedEventHandler(this.schemaController_Selected);
			schemaController.RequestRemove += new ControllerRequestRemoveHandler(this.schemaController_RequestRemove);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Removing with new delegate instances works because delegate removal matches on
			// target and method, not on instance.
			if (disposing)
			{
				if (schemaController != null)
				{
					schemaController.Renaming -= new ControllerChangedEventHandler(this.schemaController_Renaming);
					schemaController.ChildRemoved -= new ControllerChangedEventHandler(this.schemaController_Removed);
					schemaController.ChildInserted -= new ControllerChangedEventHandler(this.schemaController_ChildInserted);
					schemaController.Renamed -= new ControllerRenameEventHandler(this.schemaController_Renamed);
					schemaController.Cleared -= new System.EventHandler(this.schemaController_Cleared);
					schemaController.Selected -= new ControllerSelectedEventHandler(this.schemaController_Selected);
					schemaController.RequestRemove -= new ControllerRequestRemoveHandler(this.schemaController_RequestRemove);
				}

				if (ultraTree != null)
				{
					ultraTree.AfterSelect -= new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTree_AfterSelect);
					ultraTree.MouseMove -= new MouseEventHandler(this.ultraTree_MouseMove);
					ultraTree.AfterLabelEdit -= new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterLabelEdit);
					ultraTree.DragEnter -= new DragEventHandler(this.ultraTree_DragEnter);
					ultraTree.KeyDown -= new KeyEventHandler(this.ultraTree_KeyDown);
					ultraTree.MouseUp -= new MouseEventHandler(this.ultraTree_MouseUp);
					ultraTree.DragDrop -= new DragEventHandler(this.ultraTree_DragDrop);
					ultraTree.DoubleClick -= new EventHandler(this.ultraTree_DoubleClick);
					ultraTree.AfterActivate -= new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterActivate);
				}


				this.MouseDown -= new MouseEventHandler(this.DataSchemaDesigner_MouseDown);

				// contextMenu1 is not added to components, so it is disposed here on its own.
				if (contextMenu1 != null)
					contextMenu1.Dispose();
				contextMenu1 = null;

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSchemaDesigner));
			this.panel = new System.Windows.Forms.Panel();
			this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Controls.Add(this.ultraTree);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// ultraTree
			// 
			resources.ApplyResources(this.ultraTree, "ultraTree");
			this.ultraTree.ImageList = this.imageListTree;
			this.ultraTree.Name = "ultraTree";
			this.ultraTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTree_AfterSelect);
			this.ultraTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ultraTree_MouseMove);
			this.ultraTree.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterLabelEdit);
			this.ultraTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.ultraTree_DragEnter);
			this.ultraTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraTree_KeyDown);
			this.ultraTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraTree_MouseUp);
			this.ultraTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.ultraTree_DragDrop);
			this.ultraTree.DoubleClick += new System.EventHandler(this.ultraTree_DoubleClick);
			this.ultraTree.AfterActivate += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTree_AfterActivate);
			// 
			// imageListTree
			// 
			this.imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.imageListTree, "imageListTree");
			this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DataSchemaDesigner
			// 
			this.Controls.Add(this.panel);
			this.Name = "DataSchemaDesigner";
			resources.ApplyResources(this, "$this");
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataSchemaDesigner_MouseDown);
			this.panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the schema.
		/// </summary>
		/// <value>The schema.</value>
		[Browsable(false)]
		public DataSchema DataSchema
		{
			get { return schemaController.DataSchema; }
			// Clears every subscriber of the control's events, PropertyChanged included, before
			// the controller loads the new schema, so listeners must subscribe again after each
			// assignment.
			set 
			{ 
				//Disable Events
				this.RequestRemove = null;
				this.Renaming = null;
				this.ChildRemoved = null;
				this.ChildInserted = null;
				this.Renamed = null;
				this.Cleared = null;
				this.Selected = null;
				this.PropertyChanged = null;
				schemaController.DataSchema = value; 
				// Only the last top-level node is expanded, and only when the tree has any nodes.
				if (ultraTree.Nodes.Count > 0)
					ultraTree.Nodes[ultraTree.Nodes.Count - 1].ExpandAll();
			}
		}


		/// <summary>
		/// Gets the inner tree view.
		/// </summary>
		/// <value>The inner tree view.</value>
		[Browsable(false)]
		public UltraTree InnerTreeView
		{
			get{return this.ultraTree;}
		}
		/// <summary>
		/// Gets or sets the selected element path.
		/// </summary>
		/// <value>The selected element path.</value>
		[Browsable(false)]
		public string SelectedElementPath
		{
			get
			{
				// Only the first selected node counts; with no selection the result is an empty
				// string.
				if (this.ultraTree.SelectedNodes.Count > 0)
				{
					UltraTreeNode tn = this.ultraTree.SelectedNodes[0];
					if (tn != null)
					{
						var controller = tn.Tag as SchemaItemController;
						// A SchemaItemController of any type other than fieldType, tableType or
						// documentType gives an empty path. A Tag that is not a
						// SchemaItemController at all still reaches GetElementPath through the
						// IController cast.
						if(controller != null && (controller.TypeName != "fieldType" && controller.TypeName != "tableType"
							&& controller.TypeName != "documentType"))
							return string.Empty;
						return this.schemaController.GetElementPath((IController)tn.Tag);
					}
				}
				return string.Empty;
			}
			set
			{
				// A null controller means the path was not found, and the current selection stays
				// as it is. Setting Selected raises ultraTree_AfterSelect, which hands the node
				// back to schemaController.Select.
				IController c = this.schemaController.SelectElement(value);
				if (c == null)
					return;

				UltraTreeNode targetTreeNode = this.GetTreeNode(c);
				if(targetTreeNode != null)
					targetTreeNode.Selected = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show types].
		/// </summary>
		/// <value><c>true</c> if [show types]; otherwise, <c>false</c>.</value>
		public bool ShowTypes
		{
			get{return this.schemaController.ShowTypes;}
			set{this.schemaController.ShowTypes = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [read only].
		/// </summary>
		/// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
		public bool ReadOnly
		{
			get { return this.schemaController.ReadOnly; }
			set { this.schemaController.ReadOnly = value; }
		}

        /// <summary>
        /// Passed straight to the controller, like ShowTypes and ReadOnly.
        /// </summary>
        public bool ShowOnlyDocuments
        {
            get { return this.schemaController.ShowOnlyDocuments; }
            set { this.schemaController.ShowOnlyDocuments = value; }
        }
		/// <summary>
		/// Updates this instance.
		/// </summary>
		public void UpdateAll()
		{
			this.schemaController.UpdateAll();
		}

		/// <summary>
		/// False while no schema is loaded.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				DataSchema doc = schemaController.DataSchema;
				return doc != null && doc.IsDirty;
			}
		}

		/// <summary>
		/// Public so outside code can raise it too; does nothing without subscribers.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Methoden

		#region Controller Event Handling

		/// <summary>
		/// Handles mouse down on the control itself. It selects the node under the point, and a
		/// left press starts a drag whose data is the node's FullPath string; ultraTree_DragEnter
		/// accepts it as text.
		/// </summary>
		private void DataSchemaDesigner_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			UltraTreeNode node = ultraTree.GetNodeFromPoint(e.X, e.Y);
			if (node == null)
				return;
			node.Selected = true;
			if (e.Button == MouseButtons.Left)
			{
				this.ultraTree.DoDragDrop(node.FullPath, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Handles the MouseUp event of the ultraTree control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void ultraTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A right click selects the node and shows its controller's menu. The Tag is cast
			// directly to IController, so every node must carry one. A null menu, as from a
			// read-only DocumentModelController, shows nothing.
			if (e.Button == MouseButtons.Right)
			{
				UltraTreeNode node = ultraTree.GetNodeFromPoint( e.X, e.Y );
				if( node != null )
				{
					node.Selected = true;
					ContextMenu menu = ((IController)node.Tag).ContextMenu;
					if(menu != null)
						menu.Show(this.ultraTree, new System.Drawing.Point(e.X, e.Y));
				}
			}
		}

		#endregion

		#region Events for ultraTree

		// ausloesen von mehreren Events pro operation
		private void schemaController_Renaming(object sender, ControllerChangedEventArgs e)
		{
			// Scrolls the node into view and opens label editing; the committed text comes back
			// through ultraTree_AfterLabelEdit. If no node is found, the control's Renaming event
			// is not raised.
			UltraTreeNode treeNode = GetTreeNode(e.Controller);
			if(treeNode == null)
				return;
			treeNode.BringIntoView();
			treeNode.BeginEdit();
			if(Renaming != null)
				Renaming(this, e);
		}

		private void schemaController_ChildInserted(object sender, ControllerChangedEventArgs e)
		{
			// A main controller as parent means the child goes to the root level; any other parent
			// must already have a node, or the insert and its events are skipped.
			UltraTreeNode controllerNode = e.Controller is IMainController ? null : this.GetTreeNode(e.Controller);
			if(!(e.Controller is IMainController) && controllerNode == null)
				return;
			// The key is a fresh GUID, so keys stay unique even for duplicate names; lookups use
			// Text through GetTreeNode, not the key.
			UltraTreeNode childTreeNode = new UltraTreeNode(Guid.NewGuid().ToString(), e.ChildController.Name);
			childTreeNode.Tag = e.ChildController;
			childTreeNode.Override.NodeAppearance.Image = e.ChildController.GetBitmap();
			// Label editing is set once, at insert time, so changing ReadOnly later does not
			// affect existing nodes.
			if (!ReadOnly)
				childTreeNode.Override.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
			// e.Index is the child's position under its parent. The tree order must match the
			// controller's child order, because removal also goes by index.
			if (controllerNode == null)
				ultraTree.Nodes.Insert(e.Index, childTreeNode);
			else
				controllerNode.Nodes.Insert(e.Index, childTreeNode);
			
			if (ChildInserted != null)
				ChildInserted(this, e);
			this.OnPropertyChanged("DataSchema");
		}

		private void schemaController_Removed(object sender, ControllerChangedEventArgs e)
		{
			UltraTreeNode controllerNode = e.Controller is IMainController ? null : this.GetTreeNode(e.Controller);
			UltraTreeNode childTreeNode = GetTreeNode(e.ChildController);
			// Removes by position e.Index, not by node, which again relies on the tree order
			// matching the controller's order.
			if (controllerNode == null)
				ultraTree.Nodes.RemoveAt(e.Index);
			else
				controllerNode.Nodes.RemoveAt(e.Index);
			
			if (ChildRemoved != null)
				ChildRemoved(this, e);
			this.OnPropertyChanged("DataSchema");
		}

		private void schemaController_Renamed(object sender, ControllerRenameEventArgs e)
		{
			// Looks among the parent's child nodes (or the root nodes when there is no parent
			// node) for every node whose Tag is this exact controller and sets its Text. The loop
			// does not stop at the first match.
			UltraTreeNode controllerNode = null;
			if (e.Controller.Parent != null)
				controllerNode = this.GetTreeNode(e.Controller.Parent);
			TreeNodesCollection currentNodeCollection = controllerNode == null ? ultraTree.Nodes : controllerNode.Nodes;
			for (int i = 0; i < currentNodeCollection.Count; i++)
			{
				if (currentNodeCollection[i].Tag == e.Controller)
				{
					currentNodeCollection[i].Text = e.Controller.Name;
				}
			}

			if(Renamed != null)
				Renamed(this, e);

			// For a ClassController with a non-empty old name, the rename is passed on to
			// RenameClass with old name, new name and class path, after Renamed has been raised.
			if(e.Controller as ClassController != null && !String.IsNullOrEmpty(e.OldName))
			{
				var classController = (ClassController)e.Controller;
                classController.iController.RenameClass(
					 e.OldName
					,e.NewName
					,classController.GetClassPath());
			}
			
			this.OnPropertyChanged("DataSchema");
		}
		
		private void schemaController_Cleared(object sender, System.EventArgs e)
		{
			// The tree is emptied before Cleared is raised, so subscribers see an empty tree.
			ultraTree.Nodes.Clear();

			if (Cleared != null)
				Cleared(this, e);
			OnPropertyChanged("DataSchema");
		}

		private void schemaController_Selected(object sender, ControllerEventArgs e)
		{
			// Makes the node visible, selected and active; selecting it raises
			// ultraTree_AfterSelect, which calls schemaController.Select with the same controller.
			UltraTreeNode currentNode = GetTreeNode(e.Controller);
			if (currentNode != null)
			{
				currentNode.BringIntoView();
				currentNode.Selected = true;
				ultraTree.ActiveNode = currentNode;
			}
			if (Selected != null)
				Selected(this, e);
		}

		private void schemaController_RequestRemove(object sender, ControllerRequestRemoveHandlerArgs e)
		{
			// Only passes the request on; the control itself removes nothing here.
			if (RequestRemove != null)
				RequestRemove(this, e);
		}
		#endregion

		#region Events for ultraTree
		private void ultraTree_AfterLabelEdit(object sender, NodeEventArgs e)
		{
			// A SchemaItemController is renamed only if ValidateXmlElementName accepts the text;
			// otherwise a warning is shown and the label is set back to the controller's name.
			// Other controllers are renamed without checking.
			if (e.TreeNode.Text != null)
			{
				IController c = (IController)e.TreeNode.Tag;
				if ((c as SchemaItemController == null) || ValidateXmlElementName(e.TreeNode.Text))
					c.Rename(e.TreeNode.Text);
				else
				{
					MessageBox.Show("The field name must only contain letters, digits, dots, minus and underscores. It must not start with a digit or with the string 'xml'.",
						"Invalid field name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.TreeNode.Text = c.Name;
				}
			}
			// The edited node is selected again whether or not the rename was accepted.
			e.TreeNode.Selected = true;
		}

		/// <summary>
		/// Returns the icon's existing index or appends it to both lists. Example: the first icon
		/// gets 0, a new one gets 1, and the first again returns 0.
		/// </summary>
		private int GetIconIndex(Icon icon)
		{
			int i = icons.IndexOf(icon);
			if(i < 0)
			{
				i = icons.Add(icon);
				imageListTree.Images.Add(icon);
			}
			return i;
		}

		private UltraTreeNode GetTreeNode(IController controller)
		{
			UltraTreeNode tmpNode = null;

			// For a FullPath "/a/b/c" the segments are a, b, c. At each level the first node with
			// that Text is taken, so among duplicate names the earlier one wins. Split always
			// yields at least one segment, so tmpNode is set whenever the loop ends without
			// returning null.
			string[] path = controller.FullPath.TrimStart('/').Split('/');
			
			TreeNodesCollection currentNodes = ultraTree.Nodes;
			
			foreach(string p in path)
			{
				int i = 0;
				for(; i < currentNodes.Count; i++)
				{
					if(currentNodes[i].Text == p)
						break;
				}
				if(i >= currentNodes.Count)
					return null;
				tmpNode = currentNodes[i];
				currentNodes = tmpNode.Nodes;
			}
			// The node found by text must also carry this exact controller, so a duplicate-named
			// node with another controller gives null.
			if (tmpNode.Tag != controller)
				return null;
			return tmpNode;
		}
		#endregion
		#endregion

		#region Events for ultraTree	-	Use and Events guaranteed by the Designer

		private void ultraTree_MouseMove(object sender, MouseEventArgs e)
		{
			UltraTreeNode ctrlNode	= ultraTree.GetNodeFromPoint( e.X, e.Y );
			// Empty text over blank space; any node under the mouse must carry an IController Tag.
			string currentTooltip	= ctrlNode == null ? string.Empty : ((IController)ctrlNode.Tag).ToolTipText;
			// only change tooltip text if the tooltip is for another node
			if(toolTipTreeNode == ctrlNode && currentTooltip == toolTip.GetToolTip(this.ultraTree))
				return;
			toolTipTreeNode = ctrlNode;

			toolTip.Active = false; // we need to turn it of to reset the tooltiptext immediately
			toolTip.SetToolTip(this.ultraTree, currentTooltip);
			
			toolTip.Active = true;
		}

		private void ultraTree_DragEnter(object sender, DragEventArgs e)
		{
			// Any text data is accepted as a move; everything else is refused.
			if(e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;
		}

		private void ultraTree_DragDrop(object sender,DragEventArgs e)
		{
			string dragPath = e.Data.GetData(DataFormats.Text).ToString();
			UltraTreeNode targetNode = ultraTree.GetNodeFromPoint(e.X,e.Y);

			if(targetNode != null && targetNode.FullPath != dragPath)
			{
			}
		}

		private void ultraTree_AfterSelect(object sender, SelectEventArgs e)
		{
			// AfterSelect is raised first; then only the first new selection is passed to the
			// controller, even when several nodes were selected.
			if (AfterSelect != null)
				AfterSelect(this, new EventArgs());

			if (e.NewSelections.Count > 0)
				schemaController.Select((IController)((UltraTreeNode)e.NewSelections[0]).Tag);
		}

		private void ultraTree_DoubleClick(object sender, EventArgs e)
		{
			if(DoubleClick != null)
				DoubleClick(this, e);
		}

		//accepts characters for names class, subclass and fields according to Microsoft's XMLElement naming rules
		public static bool ValidateXmlElementName(string name)
		{
			// The first character may be anything but a digit, and the rest word characters, dots,
			// underscores or minus signs. Example: "Order_1" passes, "1Order" fails, and an empty
			// string fails because \D needs one character.
			System.Text.RegularExpressions.Regex elementNameRegex = new System.Text.RegularExpressions.Regex(@"^\D(\w|[._-])*$");
			return elementNameRegex.IsMatch(name);
		}
		#endregion

		#region Events

		public event EventHandler AfterSelect;
		public event EventHandler DoubleClick;
		/// will be fired before nodes will be removed
		public event ControllerRequestRemoveHandler	RequestRemove;
		/// will be fired before a node will be renamed
		public new event ControllerChangedEventHandler Renaming;
		/// will be fired after a node will be removed
		public event ControllerChangedEventHandler ChildRemoved;
		/// will be fired after a node has been inserted
		public event ControllerChangedEventHandler ChildInserted;
		// will be fired after a node has been renamed
		public event ControllerRenameEventHandler Renamed;
		
		public event EventHandler Cleared;
		/// tritt auf, wenn eine selektion stattgefunden hat
		public event ControllerSelectedEventHandler Selected;
        #region INotifyPC
		public event PropertyChangedEventHandler PropertyChanged;
        #endregion

		/// <summary>
		/// The selection is copied to an array first, because each RemoveChild can remove tree
		/// nodes through ChildRemoved while the loop runs. Controllers without a parent are not
		/// removed.
		/// </summary>
		private void ultraTree_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				UltraTreeNode[] selectedTreeNodes = new UltraTreeNode[ultraTree.SelectedNodes.Count];
				ultraTree.SelectedNodes.CopyTo(selectedTreeNodes, 0);
				foreach (UltraTreeNode treeNode in selectedTreeNodes)
				{
					IController ctrl = treeNode.Tag as IController;
					if (ctrl != null)
					{
						IController parentCtrl = ctrl.Parent;
						if (parentCtrl != null)
							parentCtrl.RemoveChild(ctrl);
					}
				}
			}
			else if (e.Control && e.KeyCode == Keys.Up)
			{
				// Moves only a single selected node; Handled is set even when nothing moved, so
				// the tree's own Ctrl+Up handling never runs.
				if (ultraTree.SelectedNodes.Count == 1)
				{
					IController ctrl = ultraTree.SelectedNodes[0].Tag as IController;
					if (ctrl != null)
					{
						IController parentCtrl = ctrl.Parent;
						if (parentCtrl != null)
							parentCtrl.MoveUpChild(ctrl);
					}
				}
				e.Handled = true;
			}
			else if (e.Control && e.KeyCode == Keys.Down)
			{
				// Same rule as Ctrl+Up, moving the child one place down.
				if (ultraTree.SelectedNodes.Count == 1)
				{
					IController ctrl = ultraTree.SelectedNodes[0].Tag as IController;
					if (ctrl != null)
					{
						IController parentCtrl = ctrl.Parent;
						if (parentCtrl != null)
							parentCtrl.MoveDownChild(ctrl);
					}
				}
				e.Handled = true;
			}
		}

		private void ultraTree_AfterActivate(object sender, NodeEventArgs e)
		{

		}
		#endregion
	}

	#region ModelController

	/// <summary>
	/// Root document controller, named "DrabeTix.Data" and backed by the schema's RootElement.
	/// </summary>
	public class DocumentModelController : DocumentTypeController
	{
		public DocumentModelController(IMainController mainController)
			: base(mainController)
		{
			this.name = "DrabeTix.Data";
			// Needs mainController to be a SchemaController whose DataSchema is already loaded.
			this.schemaItem = ((SchemaController)mainController).DataSchema.RootElement;
		}

		public override Icon Icon
		{
			get
			{
				// The icon is fetched once and cached in the field.
				if (icon == null)
					icon = DrabeTix.Data.Xml.Schema.Design.Resources.Locale.DocumentsIcon;
				return icon;
			}
		}

		public override object GetBitmap()
		{
			return DrabeTix.Data.Xml.Schema.Design.Resources.Locale.copyBitmap;
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				// In read-only mode there is no menu, so a right click shows nothing.
				SchemaController sc = (SchemaController)mainController;
				if (sc.ReadOnly)
					return null;

				ContextMenu cm = new ContextMenu();

				MenuItem menuItemNew = new MenuItem(Properties.Resources.DocumentModelController_NewContextMenu_New);
				menuItemNew.MenuItems.Add(new MenuItem("documentType", new EventHandler(this.menuItemNewType_Click)));
                cm.MenuItems.Add(menuItemNew);
				MenuItem menuItemAdd = new MenuItem(Properties.Resources.DocumentModelController_NewContextMenu_Add);
                // The Add submenu lists documentType types except rootType and those in the
                // overflow collection; the submenu is left out when it ends up empty.
                SchemaItemCollection typesResultingInAnOverflow = sc.DataSchema.CollectTypesResultingInAnOverflow(null, schemaItem.BaseType);
				SchemaItemCollection availableTypes = sc.DataSchema.GetTypesOf("documentType");
				if(availableTypes["rootType"] != null)
					availableTypes.Remove(availableTypes["rootType"]);
				foreach (TypeItem fieldType in availableTypes)
				{
                    if (!typesResultingInAnOverflow.Contains(fieldType))
						menuItemAdd.MenuItems.Add(new MenuItem(fieldType.Name, new EventHandler(this.menuItemAdd_Click)));
				}
				if (menuItemAdd.MenuItems.Count > 0)
					cm.MenuItems.Add(menuItemAdd);

				cm.MenuItems.Add(new MenuItem("-"));

				// The check mark shows the current ShowTypes, and a click toggles it.
				MenuItem menuItemShowTypes = new MenuItem("&Show Types", new EventHandler(menuItemShowTypes_Click));
				menuItemShowTypes.Checked = sc.ShowTypes;
				cm.MenuItems.Add(menuItemShowTypes);

				cm.MenuItems.Add(new MenuItem("-"));

				MenuItem menuItemShowClasses = new MenuItem("Show &Classes", new EventHandler(menuItemShowClasses_Click));
				cm.MenuItems.Add(menuItemShowClasses);


				return cm;
			}
		}

		private void menuItemShowClasses_Click(object sender, EventArgs e)
		{
			// Only clears HideClasses and rebuilds through UpdateAll; nothing in this menu sets it
			// back to true.
			HideClasses = false;
			((SchemaController)mainController).UpdateAll();
		}

		private void menuItemShowTypes_Click(object sender, EventArgs e)
		{
			SchemaController sc = (SchemaController)mainController;
			sc.ShowTypes = !sc.ShowTypes;
		}
	}
	#endregion
}
