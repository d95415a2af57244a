using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using DrabeTix.Ide;
using DrabeTix.Ide.Plugins;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace DrabeTix.Ide.Plugins.Workbench
{
	public partial class FormWorkbench : System.Windows.Forms.Form, IWorkbench, DrabeTix.Ide.ICore
	{
		#region IView Members

		/// <summary>
		/// remove cachepin
		/// </summary>
		/// <param name="key"></param>
		public void Unpin(string key)
		{
			// Only panes directly inside a dock area are searched; nested group panes are not.
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == key)
					{
						dockablePaneBase.Unpin();
						return;
					}
				}
			}
		}


		internal void SetViewName(string key, string name, Infragistics.Win.UltraWinDock.DockableGroupPane pane)
		{
			foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in pane.Panes)
			{
				if(dockablePaneBase.Key == key)
				{
					dockablePaneBase.Text = name;
					return;
				}
				else if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableGroupPane)
				{
					// Recurses into nested groups; a match there returns only from the inner call,
					// so the outer loop keeps scanning.
					SetViewName(key, name, (Infragistics.Win.UltraWinDock.DockableGroupPane)dockablePaneBase);
				}
			}
		}


		[Obsolete]
		public void AddViewButton(string name, string key)
		{
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == name)
					{
						// Matches the pane key against name and stores key in Tag.
						dockablePaneBase.Tag = key;
					}
				}
			}
		}


		private Infragistics.Win.UltraWinDock.DockablePaneBase CreateView(Control control, DockingState state, string name)
		{

			// A null name passes this check and is used as the key.
			if(name == string.Empty)
				throw new System.ArgumentException("A docking panel cannot have an empty name", "name");

			Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase = GetView(name);
			if(dockablePaneBase != null)
			{
				// An existing pane is reused: the passed control is only attached when the pane
				// has none, otherwise it is ignored.
				if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableControlPane) 
				{
					Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane = (Infragistics.Win.UltraWinDock.DockableControlPane)dockablePaneBase;
					if(dockableControlPane.Control == null) 
					{
						dockableControlPane.Control = control;
					}
					dockableControlPane.Control.Show();
				}
				dockablePaneBase.Show();
				return dockablePaneBase;
			}

			Infragistics.Win.UltraWinDock.DockedLocation location;
			switch(state)
			{
				case DockingState.Left:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft;
					break;
				}
				case DockingState.Right:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.DockedRight;
					break;
				}
				case DockingState.Bottom:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom;
					break;
				}
				case DockingState.Top:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.DockedTop;
					break;
				}
				case DockingState.Floating:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.Floating;
					break;
				}
				// Unknown states fall back to floating, the same as Floating.
				default:
				{
					location = Infragistics.Win.UltraWinDock.DockedLocation.Floating;
					break;
				}
			}

			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(name);
			dockableControlPane2.Control = control;
			dockableControlPane2.Text = name;
			dockableControlPane2.Key = name;

			// Pane, flyout and dock area share one default size, 106 by 300.
			dockableControlPane2.Size = new System.Drawing.Size(106, 300);
			dockableControlPane2.FlyoutSize = new System.Drawing.Size(106, 300);

			// Each new view gets its own dock area at the chosen location.
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane = new Infragistics.Win.UltraWinDock.DockAreaPane(location);
			dockAreaPane.Panes.Add(dockableControlPane2);
			dockAreaPane.Size = new System.Drawing.Size(106, 300);

			ultraDockManager.DockAreas.Add(dockAreaPane);

			return dockableControlPane2;
		}


		private Infragistics.Win.UltraWinDock.DockablePaneBase GetView(string name)
		{
			Infragistics.Win.UltraWinDock.DockablePaneBase returnValue = null;
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == name)
					{
						// Lookup is not read-only: a found pane is shown and activated, so
						// CreateView and RemoveView both bring the pane forward first.
						dockablePaneBase.Show();
						dockablePaneBase.Activate();
						return dockablePaneBase;
					}
				}
			}
			// Floating panes are not reached through the dock areas, so the control panes are
			// searched as well.
			foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in ultraDockManager.ControlPanes) // for floating panes
			{
				if(dockablePaneBase.Key == name)
				{
					dockablePaneBase.Show();
					dockablePaneBase.Activate();
					return dockablePaneBase;
				}
			}
			return returnValue;
		}



		/// <summary>
		/// adds control to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="state"></param>
		public void AddView(Control control, DockingState state, string name)
		{
			CreateView(control, state, name);
		}

		/// <summary>
		/// adds control to win app, but is "coupled" to a menu item.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="state"></param>
		/// <param name="image">
		/// image will be used in GUI for panel button bar and for view panel tab.
		/// </param>
		public void AddView(Control control, DockingState state, string name, Object image)
		{
			// The cast holds because CreateView only creates DockableControlPane, but an existing
			// pane of another type found by GetView would throw.
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane = (Infragistics.Win.UltraWinDock.DockableControlPane)CreateView(control, state, name);           
			dockableControlPane.Settings.CaptionAppearance.Image = image;
			dockableControlPane.Settings.TabAppearance.Image = image;
		}

		/// <summary>
		/// removes view from win app
		/// </summary>
		/// <param name="name"></param>
		public void RemoveView(string name)
		{
			Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase = GetView(name);
			if(dockablePaneBase != null)
			{
				// Closing hides the pane; GetView has shown and activated it just before.
				dockablePaneBase.Close();
			}
		}


		/// <summary>
		/// toggles visible state of the editor
		/// </summary>
		/// <param name="name"></param>
		public void SwitchVisibleStateEditor(string name)
		{
			// Unknown names are ignored.
			System.Windows.Forms.Form form = this.FindMdiForm(name);
			if(form != null)
			{
				try
				{
					// Toggling visibility of an MDI child can throw; the message is shown instead
					// of propagating.
					form.Visible = !form.Visible;
					if(form.Visible)
					{
						form.Activate();
					}
				}
				catch(System.Exception ee)
				{
					MessageBox.Show(ee.Message);
				}
			}
		}

		/// <summary>
		/// Adds tabbed editor to win app
		/// </summary>
		/// <param name="control">
		/// Control to be included in the editor
		/// </param>
		/// <param name="name">
		/// name of the editor and the menu list item
		/// </param>
		public void AddEditor(EditorPart editor, string name) { AddEditor((Control)editor, name); }

		public void AddEditor(Control control, string name)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			// If an editor with this name exists, its form is reused and the passed control is not
			// added.
			Form form = this.FindMdiForm(name);

			if(form == null)
			{
				form = this.CreateMdiForm(name, name, control);
			}

			if(form != null)
			{
				form.Show();
				form.Activate();
			}
		}

		/// <summary>
		/// editorVisible
		/// </summary>
		/// <param name="name">
		/// name of the editor you'd like to check
		/// </param>
		/// <returns>
		/// bool
		/// </returns>
		public bool EditorVisible(string name)
		{
			Form form = FindMdiForm(name);
			if(form == null)
			{
				return false;
			}
			else
			{
				return form.Visible;
			}
		}

		/// <summary>
		/// Refresh
		/// </summary>
		/// <param name="name">
		/// name disriptor of the editor to refresh
		/// </param>
		public void RefreshEditor(string name)
		{
			Form form = FindMdiForm(name);
			if(form != null)
			{
				form.Invalidate();
				form.Update();
			}
		}

		/// <summary>
		/// Show
		/// </summary>
		/// <param name="name">
		/// name disriptor of the editor to show
		/// </param>
		public void ShowEditor(string name)
		{
			try
			{
				Form form = FindMdiForm(name);
				if(form != null)
				{
					// Invalidate followed by Update forces a synchronous repaint before the form
					// is shown.
					form.Invalidate();
					form.Update();
					form.Show();
					form.Activate();
				}
			}
			catch(System.Exception)
			{
			}
		}


		/// <summary>
		/// Hide
		/// </summary>
		/// <param name="name">
		/// name disriptor of the editor to hide
		/// </param>
		public void HideEditor(string name)
		{
			Form form = FindMdiForm(name);
			if(form != null)
			{
				form.Hide();
			}
		}


		/// <summary>
		/// RefreshEditor
		/// </summary>
		/// <param name="name">
		/// name disriptor of the editor to refresh
		/// </param>
		public void RefreshEditor(Control control, string name)
		{
			Form form = FindMdiForm(name);
			if(form != null)
			{
				// Clear removes the old controls from the form without disposing them.
				form.Controls.Clear();

				control.Dock = DockStyle.Fill;
				form.Controls.Add(control);

				// Each call adds another handler to the control passed in.
				control.KeyDown += new KeyEventHandler(f_KeyDown);

				form.Invalidate();
				form.Update();
				form.Show();
				form.Activate();
			}
		}

		/// <summary>
		/// Adds editor to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="name">
		/// name of the editor
		/// </param>
		/// <param name="image">
		/// icon of the editor
		/// </param>
		public void AddEditor(Control control, string name, object image)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			Form form = this.FindMdiForm(name);

			if(form == null)
			{
				form = this.CreateMdiForm(name, name, control);
			}

			if(image != null)
			{
				// The image must be an Icon; any other type throws InvalidCastException here.
				form.Icon = (System.Drawing.Icon)image;
			}
			try
			{
				form.Show();    
				form.Activate();
			}
			catch(System.Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
		}


		/// <summary>
		/// Adds editor to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="name">
		/// name of the editor
		/// </param>
		/// <param name="image">
		/// icon of the editor
		/// </param>
		public void AddEditor(Control control, string name, string key, object image)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			// The form is looked up by key; name is only the displayed text.
			Form form = this.FindMdiForm(key);

			if(form == null)
			{
				form = this.CreateMdiForm(key, name, control);
			}

			if(image != null)
			{
				// The image must be an Icon; any other type throws InvalidCastException here.
				form.Icon = (System.Drawing.Icon)image;
			}
			form.Show();    
			form.Activate();
			// Called after the form is shown, so the name is applied to a form that already exists
			// as an MDI child.
			SetEditorName(key, name);
		}

		/// <summary>
		/// The form is parented to this window but not shown; callers decide visibility. Both the
		/// form and the control forward KeyDown to f_KeyDown.
		/// </summary>
		private DspForm CreateMdiForm(string key, string name, Control control) 
		{
			DspForm form = new DspForm();
			form.Text = name;                        
			form.Key = key;            
			form.MdiParent = this;
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);               
			form.KeyDown += new KeyEventHandler(f_KeyDown);
			control.KeyDown += new KeyEventHandler(f_KeyDown);
			return form;
		}


		/// <summary>
		/// Adds editor to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="name">
		/// name of the editor
		/// </param>
		/// <param name="image">
		/// icon of the editor
		/// </param>
		/// <param name="visible">
		/// bool indicating if editor should display when the call is made or remain hidden
		/// </param>
		public void AddEditor(Control control, string name, object image, bool visible)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			Form form = this.FindMdiForm(name);

			if(form == null)
			{
				form = this.CreateMdiForm(name, name, control);
			}

			if(image != null)
			{
				// The image must be an Icon; any other type throws InvalidCastException here.
				form.Icon = (System.Drawing.Icon)image;
			}
			if(visible == true)
			{
				form.Show();
				form.Activate();
			}
		}


		/// <summary>
		/// Adds editor to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="name">
		/// name of the editor
		/// </param>
		/// <param name="image">
		/// icon of the editor
		/// </param>
		/// <param name="visible">
		/// bool indicating if editor should display when the call is made or remain hidden
		/// </param>
		public void AddEditor(Control control, string key, string name, object image, bool visible)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			Form form = this.FindMdiForm(key);
			if(form == null)
			{
				form = this.CreateMdiForm(key, name, control);
			}

			if(image != null)
			{
				form.Icon = (System.Drawing.Icon)image;
			}
			if(visible == true)
			{
				form.Show();
				form.Activate();
			}
		}


		/// <summary>
		/// Adds editor to win app
		/// </summary>
		/// <param name="control"></param>
		/// <param name="name">
		/// name of the editor
		/// </param>
		/// <param name="visible">
		/// bool indicating if editor should display when the call is made or remain hidden
		/// </param>
		public void AddEditor(Control control, string name, bool visible)
		{
			if(control == null)
				throw new System.ArgumentNullException("control");

			Form form = this.FindMdiForm(name);

			if(form == null)
			{
				form = this.CreateMdiForm(name, name, control);
			}

			if(visible == true)
			{
				form.Show();
				form.Activate();
			}
		}


		/// <summary>
		/// Adds editor button to the toolbar. (used together with AddEditor and Tag property to hide).
		/// </summary>
		/// <param name="viewName"></param>
		/// <param name="buttonKey"></param>
		public void AddEditorButton(string viewName, string buttonKey)
		{
			foreach(Form form in this.MdiChildren)
			{
				// Matches on the window text, not on the DspForm key, and tags every child whose
				// text matches.
				if(form.Text == viewName)
				{
					form.Tag = buttonKey;

					// Removing before adding keeps repeated calls for the same editor from
					// stacking handlers, so OnMdiClosing runs once per close.
					form.FormClosing -= new FormClosingEventHandler(this.OnMdiClosing);
					form.FormClosing += new FormClosingEventHandler(this.OnMdiClosing);
				}
			}
		}


		private void OnMdiClosing(object sender, FormClosingEventArgs e)
		{
			// Closing the main window closes tagged editors; any other close of a tagged editor,
			// including Close from RemoveEditor, is cancelled and the form is hidden instead.
			if(e.CloseReason == CloseReason.MdiFormClosing)
				return;
			e.Cancel = true;
			((Form)sender).Hide();
		}

		/// <summary>
		/// removes the named editor from win app
		/// </summary>
		/// <param name="name">
		/// name of the editor
		/// </param>
		public void RemoveEditor(string name)
		{
			Form form = this.FindMdiForm(name);

			if(form != null)
			{
				form.Close();
			}
		}

		/// <summary>
		/// selects the named editor from win app
		/// </summary>
		/// <param name="name">
		/// name of the editor to select
		/// </param>
		public void SelectEditor(string name)
		{
			Form form = this.FindMdiForm(name);

			// Acts only on a hidden editor; a visible one is not activated.
			if(form != null && form.Visible == false)
			{
				form.Show();
				form.Activate();
			}
		}


		public void SelectView(string name)
		{
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == name)
						dockablePaneBase.Show();
				}
			}
		}


		private Infragistics.Win.UltraWinDock.DockablePaneBase FindView(string key)
		{
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == key)
					{
						return dockablePaneBase;
					}
					else if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableGroupPane)
					{
						// Looks one level into a group pane, not deeper.
						foreach(Infragistics.Win.UltraWinDock.DockablePaneBase pane in (dockablePaneBase as Infragistics.Win.UltraWinDock.DockableGroupPane).Panes)
						{
							if(pane.Key == key)
							{
								return pane;
							}
						}
					}
				}
			}
			return null;
		}



		/// <summary>
		/// Disables the targeted view
		/// </summary>
		/// <param name="name"></param>
		public void DisableView(string name)
		{
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == name)
					{
						if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableControlPane)
						{
							(dockablePaneBase as Infragistics.Win.UltraWinDock.DockableControlPane).Control.Enabled = false;
							return;
						}
						else if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableGroupPane)
						{
							// For a group pane only the first control pane inside it is disabled.
							foreach(Infragistics.Win.UltraWinDock.DockablePaneBase pane in (dockablePaneBase as Infragistics.Win.UltraWinDock.DockableGroupPane).Panes)
							{
								if(pane is Infragistics.Win.UltraWinDock.DockableControlPane)
								{
									(pane as Infragistics.Win.UltraWinDock.DockableControlPane).Control.Enabled = false;
									return;
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Enables the targeted view
		/// </summary>
		/// <param name="name"></param>
		public void EnableView(string name)
		{
			foreach(Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane in ultraDockManager.DockAreas)
			{
				foreach(Infragistics.Win.UltraWinDock.DockablePaneBase dockablePaneBase in dockableGroupPane.Panes)
				{
					if(dockablePaneBase.Key == name)
					{
						if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableControlPane)
						{
							(dockablePaneBase as Infragistics.Win.UltraWinDock.DockableControlPane).Control.Enabled = true;
							return;
						}
						else if(dockablePaneBase is Infragistics.Win.UltraWinDock.DockableGroupPane)
						{
							// For a group pane only the first control pane inside it is enabled.
							foreach(Infragistics.Win.UltraWinDock.DockablePaneBase pane in (dockablePaneBase as Infragistics.Win.UltraWinDock.DockableGroupPane).Panes)
							{
								if(pane is Infragistics.Win.UltraWinDock.DockableControlPane)
								{
									(pane as Infragistics.Win.UltraWinDock.DockableControlPane).Control.Enabled = true;
									return;
								}
							}
						}
					}
				}
			}
		}

		#endregion
	
		#region members

		private System.Windows.Forms.Form FindMdiForm(string name)
		{
			System.Windows.Forms.Form form = null;
			foreach(System.Windows.Forms.Form mdichild in this.MdiChildren)
			{
				// DspForm children are matched by Key, all other MDI children by Text, and the
				// first match wins, so duplicate keys hide the later forms.
				if(mdichild is DspForm)
				{
					if(((DspForm)mdichild).Key == name)
					{
						form = mdichild;
						break;
					}
				}
				else
				{
					if(mdichild.Text == name)
					{
						form = mdichild;
						break;
					}
				}
			}
			return form;
		}
		#endregion

		#region Properties
		public string Title
		{
			get 
			{ 
				// An empty title reads back as the bare product name, mirroring the setter.
				if(this.Text == null || this.Text == string.Empty)
					return product;

				// Contains is used, so the prefix is cut by length even when "product - " appears
				// later in the text than at the start.
				if(product != string.Empty  && this.Text.Contains(product + " - "))
					return this.Text.Substring((product + " , ").ToString().Length);

				return this.Text ;
			}
			set 
			{
				// Empty value shows only the product, no product shows only the value, otherwise
				// "product - value" is written, which the getter strips again.
				if(value == null || value == string.Empty)
					this.Text = product;
				else if(product == null || product == string.Empty)
					this.Text = value;
				else
					this.Text = product + " - " + value; 
			}
		}


		internal string Product
		{
			get { return (product); }
			set { product = value; }
		}
		#endregion

		#region Menu Functies

		#region FindMenuItem(...)

		private ToolBase FindMenuItem(string path, string key)
		{
			// Without a "Menu" toolbar no lookup is done and null is returned.
			if(ultraToolbarsManager.Toolbars["Menu"] == null)
			{
				return null;
			}
			// An empty path searches all tools for the key, not just menu entries.
			if(path == string.Empty)
				return GetTool(key);

			PopupMenuTool tool = null;
			// For example path "File/Recent" resolves "File" among all tools and then "Recent"
			// inside it; the key is then looked up in "Recent".
			string[] path_parts = path.Split('/');
			for(int i = 0; i < path_parts.Length; i++)
			{
				// Empty segments, as from "File//Recent" or a leading or trailing slash, and a
				// lone "&" are rejected.
				if(path_parts[i] == string.Empty 
					|| path_parts[i] == "&")
					throw new System.ArgumentException("Incorrect menu path");

				if(tool == null)
				{
					ToolBase tb = GetTool(path_parts[i]);
					// Every segment must be a popup menu; anything else ends the lookup with null.
					if(tb == null || (tb is PopupMenuTool) == false)
						return null;
					tool = (PopupMenuTool)tb;
				}
				else
				{
					ToolBase tb = GetTool(path_parts[i], tool);
					if(tb == null || tb is PopupMenuTool == false)
						return null;
					tool = (PopupMenuTool)tb;
				}
			}
			return GetTool(key, tool);
		}

		#endregion

		#region GetTool(string key)

		private ToolBase GetTool(string key)
		{
			foreach(ToolBase tool in this.ultraToolbarsManager.Tools)
			{
				if(tool.Key == key)
				{
					return tool;
				}
			}
			return null;
		}

		#endregion

		#region ToolsCollectionContains

		private ToolBase ToolsCollectionContains(ToolsCollectionBase tools, string key)
		{
			foreach(ToolBase tool in tools)
			{
				if(tool.Key == key)
				{
					return tool;
				}
			}

			return null;
		}

		#endregion ToolsCollectionContains

		#region GetTopMenuTool

		private ToolBase GetTopMenuTool(string key)
		{
			// Assumes the "Menu" toolbar exists; there is no null check here.
			foreach(ToolBase tool in this.ultraToolbarsManager.Toolbars["Menu"].Tools)
			{
				if(tool.Key == key)
				{
					return tool;
				}
			}
			return null;
		}

		#endregion

		#region GetTool(string key, PopupMenuTool menu)

		private ToolBase GetTool(string key, PopupMenuTool popupMenuTool)
		{
			foreach(ToolBase tool in popupMenuTool.Tools)
			{
				if(tool.Key == key)
				{
					return tool;
				}
			}
			return null;
		}

		#endregion

		#endregion
	}
}
