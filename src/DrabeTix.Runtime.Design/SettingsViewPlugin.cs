/*
 * Docks a properties view that shows settings for each object published on the ResourceSelected
 * topic. At construction it creates one extension per ISettingsExtension manifest. Each new
 * selection asks every extension for a named control. A selected UserControl is shown as is.
 * Otherwise the property grid is shown when no extension answers, the single control when one
 * does, and a combo box to switch between controls when several do.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide;
using DrabeTix.Runtime.Design.Properties;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Shows properties of a selected item.
	/// </summary>
	public class SettingsViewPlugin : System.Windows.Forms.UserControl, IWorkbenchExtension
	{
		/// <summary>
		/// One grid is reused across selections and receives every non-control selection, even when
		/// an extension control is shown instead.
		/// </summary>
		PropertyGrid pg = new PropertyGrid();
		object selectedObject = null;
		IWorkbench workbench;
		CommandItem settingsCommand;
		ComboBox listBox;
		ArrayList items;
		ArrayList extensions;
		/// <summary>
		/// Maps display name to control for the current selection; rebuilt on every selection, with
		/// its keys filling the combo box.
		/// </summary>
		Hashtable userControls;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SettingsViewPlugin()
		{
			// Required designer Designer().
			InitializeComponent();

			// Extensions are gathered once here, so this list stays fixed for the life of the
			// view.
			extensions = collectAllExtensions();
			items      = new ArrayList();

			listBox = new ComboBox();

			// Registered with the broker so the EventSubscription-marked methods below can receive
			// their topics.
			EventBroker.Instance.Register( this );
			listBox.Dock = DockStyle.Top;
			listBox.SelectedValueChanged += new EventHandler(listBox_SelectedValueChanged);

			Controls.Add(pg);
			pg.Dock = DockStyle.Fill;
		}
		/// <summary>
		/// Called when item is selected in the list box.
		/// </summary>
		private void listBox_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// An unknown name yields null and leaves the layout unchanged. A known control is
			// placed below the combo box and sized to the view's current size once, without
			// docking.
			UserControl control = (UserControl) userControls[listBox.SelectedItem];
			if ( control != null ) {
				Controls.Clear();
				Controls.Add(listBox);
				Controls.Add(control);
				control.Dock = DockStyle.None;
				control.Top    = listBox .Height;
				control.Height = this.Height - listBox .Height;
				control.Left   = 0;
				control.Width  = this.Width;
			}
		}
		private ArrayList collectAllExtensions()
		{
			ArrayList res = new ArrayList();
			IPluginRegistry registry = Platform.Instance.PluginRegistry;
			ArrayList manifests = registry.GetManifestsFor("DrabeTix.Runtime.Design.ISettingsExtension", "ISettingsExtension");
			foreach( IManifest manifest in manifests ) {
				// One executable extension is created per manifest returned.
				res.Add( manifest.CreateExecutableExtension() );
			}
			return res;
		}
		[EventSubscription("topic://MakePropertiesVisible")]
		protected void OnMakePropertiesVisible(object sender, DataEventArgs<object> e)
		{
			// Adds the view to the workbench again, the same as the menu command does.
			SettingsViewActivated( sender, null );
		}
		[EventSubscription("topic://ResourceSelected")]
		protected void OnResourceSelected(object sender, DataEventArgs<object> e)
		{
			SelectedObject = e.Data;
		}
		public object SelectedObject
		{
			get
			{
				return selectedObject;
			}
			set
			{
				selectedObject = value;
				Controls.Clear();
				userControls = new Hashtable();
				foreach( ISettingsExtension extension in extensions ) {
					if (extension.IsResponsible(selectedObject)) {
						string name = extension.GetName(selectedObject);
						UserControl ctrl = extension.GetControl(selectedObject);
						// Controls that are null or have empty names are dropped; a duplicate name
						// makes Hashtable.Add throw.
						if (ctrl != null && name != String.Empty) {
							userControls.Add(name, ctrl);
						}
					}
				}
				// A UserControl selection is shown directly, even if extensions returned controls
				// for it.
				if (selectedObject is UserControl) {
					Controls.Add((UserControl)selectedObject);
					((UserControl)selectedObject).Dock = DockStyle.Fill;
				}
				else {
					pg.SelectedObject = selectedObject;
					if (userControls.Count == 0) {
						Controls.Add(pg);
						pg.Dock = DockStyle.Fill;
					} else if (userControls.Count == 1) {
						foreach(UserControl ctrl in userControls.Values) {
							Controls.Add(ctrl);
							ctrl.Dock = DockStyle.Fill;
						}
					} else {
						UserControl firstItemToShow = null;
						string      firstItemToShowName = String.Empty;
						Controls.Add(listBox);
						listBox.Dock = DockStyle.Top;
						listBox.Items.Clear();
						foreach(string name in userControls.Keys) {
							listBox.Items.Add(name);
							// The first key enumerated becomes the default, and Hashtable order
							// follows hashing rather than insertion order.
							if (firstItemToShow == null) {
								firstItemToShow = (UserControl)userControls[name];
								firstItemToShowName = name;
							}
						}
						if (firstItemToShow != null) {
							listBox.SelectedText = firstItemToShowName;
							Controls.Add(firstItemToShow);
							firstItemToShow.Dock = DockStyle.None;
							firstItemToShow.Top    = listBox .Height;
							firstItemToShow.Height = this.Height - listBox .Height;
							firstItemToShow.Left   = 0;
							firstItemToShow.Width  = this.Width;
						}
					}
				}
			}
		}
		public void InitializeLayout(IWorkbench workbench)
		{
			this.workbench = workbench;
			// Adds the F10 Properties menu command and docks the view on the east side.
			settingsCommand = new CommandItem("&Properties","Properties", new CommandItemEventHandler(SettingsViewActivated), Resources.properties );
			settingsCommand.Shortcut = Shortcut.F10 ;
			settingsCommand.Tooltip = "Properties";
			workbench.AddMenuItem("View|&View", settingsCommand);
			workbench.AddView(this, DockingState.East , "Properties", Resources.properties );
		}
		public void InitializeLayoutComplete()
		{
		}
		public void StartUp( IWorkbench workbench )
		{
		}
		public void StartUpComplete(IWorkbench workbench)
		{
		}
		protected void SettingsViewActivated(object sender, CommandItemEventArgs e)
		{
			// The menu command re-adds the view, which brings it back after it was closed.
			workbench.AddView(this, DockingState.East , "Properties", Resources.properties );
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SettingsViewPlugin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SettingsViewPlugin";
			this.Size = new System.Drawing.Size(372, 317);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
