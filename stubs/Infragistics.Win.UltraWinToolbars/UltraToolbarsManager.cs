// Stand-in for the Infragistics toolbars manager: a manager holds tools (keyed buttons with a
// caption and an image) and toolbars that show some of them; the dock area at the top of the
// manager's container shows the toolbars' tools as buttons, and a click raises ToolClick with the
// manager's tool of that key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, Office2007 }

	public enum RuntimeCustomizationOptions { Default, None, All }

	public enum DockedPosition { Left, Right, Top, Bottom, Floating }

	public enum ToolDisplayStyle { Default, TextOnlyInMenus, TextOnlyAlways, ImageOnlyOnToolbars, ImageAndText, DefaultForToolType }

	public enum DropDownArrowStyle { Default, None, Standard, Segmented, SegmentedStateButton }

	public class AppearancesSmall
	{
		public Appearance Appearance { get; set; }
		public Appearance AppearanceOnToolbar { get; set; }
	}

	public class SharedProps
	{
		private readonly AppearancesSmall appearancesSmall = new AppearancesSmall();
		private readonly AppearancesSmall appearancesLarge = new AppearancesSmall();

		public SharedProps()
		{
			Visible = true;
			Enabled = true;
			appearancesSmall.Appearance = new Appearance();
			appearancesLarge.Appearance = new Appearance();
		}

		public string Caption { get; set; }
		public string Category { get; set; }
		public string ToolTipText { get; set; }
		public Shortcut Shortcut { get; set; }
		public bool ShowInCustomizer { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public ToolDisplayStyle DisplayStyle { get; set; }
		public int MaxWidth { get; set; }
		public int MinWidth { get; set; }
		public AppearancesSmall AppearancesSmall { get { return appearancesSmall; } }
		public AppearancesSmall AppearancesLarge { get { return appearancesLarge; } }
	}

	public class InstanceProps
	{
		public bool IsFirstInGroup { get; set; }
		public int Width { get; set; }
	}

	public abstract class ToolBase
	{
		private readonly string key;
		private readonly SharedProps sharedProps = new SharedProps();
		private readonly InstanceProps instanceProps = new InstanceProps();

		protected ToolBase(string key)
		{
			this.key = key;
		}

		public string Key { get { return key; } }
		public SharedProps SharedProps { get { return sharedProps; } }
		public SharedProps SharedPropsInternal { get { return sharedProps; } }
		public InstanceProps InstanceProps { get { return instanceProps; } }
		public object Tag { get; set; }
		public bool IsFirstInGroupResolved { get { return instanceProps.IsFirstInGroup; } }

		/// <summary>Raised, beside the manager's event, when this tool is clicked.</summary>
		public event ToolClickEventHandler ToolClick;

		/// <summary>Raised, beside the manager's event, when this tool's value changes.</summary>
		public event ToolEventHandler ToolValueChanged;

		internal void OnToolClick(ToolClickEventArgs e)
		{
			if (ToolClick != null)
				ToolClick(this, e);
		}

		internal void OnToolValueChanged(ToolEventArgs e)
		{
			if (ToolValueChanged != null)
				ToolValueChanged(this, e);
		}
	}

	public class LabelTool : ToolBase
	{
		public LabelTool(string key) : base(key) { }
	}

	public enum StateButtonMenuDisplayStyle { DisplayCheckmark, DisplayToolImage }

	public class StateButtonTool : ToolBase
	{
		public StateButtonTool(string key) : base(key) { }
		public StateButtonTool(string key, string optionSetKey) : base(key) { }

		public bool Checked { get; set; }
		public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }
	}

	/// <summary>The list of the manager container's MDI child windows, shown in a menu.</summary>
	public class MdiWindowListTool : ToolBase
	{
		public MdiWindowListTool(string key) : base(key) { }
	}

	public class PopupMenuTool : ToolBase
	{
		private readonly ToolsCollection tools = new ToolsCollection();

		public PopupMenuTool(string key) : base(key) { }

		public ToolsCollection Tools { get { return tools; } }
		public DropDownArrowStyle DropDownArrowStyle { get; set; }
	}

	/// <summary>A tool that shows a control in a popup.</summary>
	public class PopupControlContainerTool : ToolBase
	{
		public PopupControlContainerTool(string key) : base(key) { }
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key)
			: base(key)
		{
		}
	}

	public class ToolEnumerator : IDisposable
	{
		private readonly List<ToolBase> tools;
		private int index = -1;

		internal ToolEnumerator(List<ToolBase> tools)
		{
			this.tools = tools;
		}

		public ToolBase Current { get { return tools[index]; } }
		public bool MoveNext() { return ++index < tools.Count; }
		public void Dispose() { }
	}

	public abstract class ToolsCollectionBase : List<ToolBase>
	{
		public ToolBase this[string key]
		{
			get { return Find(delegate(ToolBase tool) { return tool.Key == key; }); }
		}

		public bool Exists(string key)
		{
			return this[key] != null;
		}

		public new ToolEnumerator GetEnumerator()
		{
			return new ToolEnumerator(this);
		}
	}

	public class ToolsCollection : ToolsCollectionBase
	{
	}

	/// <summary>What toolbars and menus share: their tools.</summary>
	public abstract class UltraToolbarBase
	{
		private readonly ToolsCollection tools = new ToolsCollection();

		public ToolsCollection Tools { get { return tools; } }
	}

	public class UltraToolbar : UltraToolbarBase
	{
		private readonly string key;

		public UltraToolbar(string key)
		{
			this.key = key;
		}

		public string Key { get { return key; } }
		public string Text { get; set; }
		public int DockedColumn { get; set; }
		public int DockedRow { get; set; }
		public bool IsMainMenuBar { get; set; }
		public ToolsCollection NonInheritedTools { get { return Tools; } }
		public Point FloatingLocation { get; set; }
		public Size FloatingSize { get; set; }
		public bool IsStockToolbar { get; set; }
		public bool ShowInToolbarList { get; set; }
		public bool Visible { get; set; } = true;
		public ToolbarSettings Settings { get; } = new ToolbarSettings();
	}

	public class ToolbarSettings
	{
		public DefaultableBoolean AllowCustomize { get; set; }
		public DefaultableBoolean AllowDockBottom { get; set; }
		public DefaultableBoolean AllowDockLeft { get; set; }
		public DefaultableBoolean AllowDockRight { get; set; }
		public DefaultableBoolean AllowDockTop { get; set; }
		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean AllowHiding { get; set; }
		public DefaultableBoolean FillEntireRow { get; set; }
		public ToolDisplayStyle ToolDisplayStyle { get; set; }
	}

	public class ToolbarsCollection : List<UltraToolbar>
	{
		public UltraToolbar this[string key]
		{
			get { return Find(delegate(UltraToolbar toolbar) { return toolbar.Key == key; }); }
		}

		public bool Exists(string key)
		{
			return this[key] != null;
		}

		public UltraToolbar AddToolbar(string key)
		{
			UltraToolbar toolbar = new UltraToolbar(key);
			Add(toolbar);
			return toolbar;
		}

		public new ToolbarEnumerator GetEnumerator()
		{
			return new ToolbarEnumerator(this);
		}

		public class ToolbarEnumerator : IDisposable
		{
			private readonly List<UltraToolbar> toolbars;
			private int index = -1;

			internal ToolbarEnumerator(List<UltraToolbar> toolbars)
			{
				this.toolbars = toolbars;
			}

			public UltraToolbar Current { get { return toolbars[index]; } }
			public bool MoveNext() { return ++index < toolbars.Count; }
			public void Dispose() { }
		}
	}

	/// <summary>Lets a handler keep the customize dialog from showing.</summary>
	public class BeforeDisplayCustomizeDialogEventArgs : System.ComponentModel.CancelEventArgs
	{
	}

	public delegate void BeforeDisplayCustomizeDialogEventHandler(object sender, BeforeDisplayCustomizeDialogEventArgs e);
	public delegate void ToolEventHandler(object sender, ToolEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		private readonly ToolBase tool;

		public ToolClickEventArgs(ToolBase tool)
		{
			this.tool = tool;
		}

		public ToolBase Tool { get { return tool; } }
	}

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private readonly ToolbarsCollection toolbars = new ToolbarsCollection();
		private int updating;
		private readonly ToolsCollection tools = new ToolsCollection();
		private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();

		public event ToolClickEventHandler ToolClick;
		public event ToolEventHandler ToolValueChanged;
		public event EventHandler AfterCustomizeDialogClosed;
		public event BeforeDisplayCustomizeDialogEventHandler BeforeDisplayCustomizeDialog;

		public UltraToolbarsManager(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public int DesignerFlags { get; set; }
		public Control DockWithinContainer { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }
		public ToolbarsCollection Toolbars { get { return toolbars; } }
		public Type DockWithinContainerBaseType { get; set; }
		public Size ImageSizeLarge { get; set; }
		public SaveSettingsFormat SaveSettingsFormat { get; set; }
		public bool ShowQuickCustomizeButton { get; set; }
		public bool ShowShortcutsInToolTips { get; set; }
		public bool UseLargeImagesOnToolbar { get; set; }
		public bool UseLargeImagesOnMenu { get; set; }
		public bool LockToolbars { get; set; }
		public string SettingsKey { get; set; }
		public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }

		/// <summary>Shows or hides the dock areas that show the toolbars.</summary>
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				foreach (UltraToolbarsDockArea area in dockAreas)
					area.Visible = value;
			}
		}

		private bool visible = true;

		/// <summary>Shows the popup menu tool of the key as a context menu at the screen position.</summary>
		public void ShowPopup(string key, Point location)
		{
			PopupMenuTool popup = tools[key] as PopupMenuTool;
			if (popup == null || dockAreas.Count == 0)
				return;
			dockAreas[0].ShowMenu(popup, location);
		}

		public void BeginUpdate()
		{
			updating++;
		}

		/// <summary>Shows the toolbars again once the last update has ended.</summary>
		public void EndUpdate()
		{
			if (updating > 0)
				updating--;
			if (updating == 0)
				EndInit();
		}
		public ToolsCollection Tools { get { return tools; } }

		public void BeginInit()
		{
		}

		/// <summary>Lays the toolbars out in their dock areas once the designer code has run.</summary>
		public void EndInit()
		{
			foreach (UltraToolbarsDockArea area in dockAreas)
				area.ShowToolbars();
		}

		internal void Register(UltraToolbarsDockArea area)
		{
			if (!dockAreas.Contains(area))
				dockAreas.Add(area);
		}

		/// <summary>The manager's own tool of a key carries the caption and image the toolbars show.</summary>
		internal ToolBase GetSharedTool(ToolBase tool)
		{
			return tools[tool.Key] ?? tool;
		}

		internal void OnToolClick(ToolBase tool)
		{
			ToolClickEventArgs e = new ToolClickEventArgs(GetSharedTool(tool));
			if (ToolClick != null)
				ToolClick(this, e);
			e.Tool.OnToolClick(e);
		}

		internal void OnToolValueChanged(ToolBase tool)
		{
			ToolEventArgs e = new ToolEventArgs(GetSharedTool(tool));
			if (ToolValueChanged != null)
				ToolValueChanged(this, e);
			e.Tool.OnToolValueChanged(e);
		}
	}

	/// <summary>The strip at one side of the container where the manager's toolbars dock.</summary>
	public class UltraToolbarsDockArea : FlowLayoutPanel
	{
		private UltraToolbarsManager toolbarsManager;

		public DockedPosition DockedPosition { get; set; }

		public UltraToolbarsManager ToolbarsManager
		{
			get { return toolbarsManager; }
			set { toolbarsManager = value; if (value != null) value.Register(this); }
		}

		/// <summary>The top area shows every toolbar's tools as buttons; the other areas stay empty.</summary>
		internal void ShowToolbars()
		{
			Controls.Clear();
			if (DockedPosition != DockedPosition.Top)
				return;
			Dock = DockStyle.Top;
			WrapContents = false;
			foreach (UltraToolbar toolbar in toolbarsManager.Toolbars)
			{
				foreach (ToolBase tool in toolbar.Tools)
				{
					ToolBase shared = toolbarsManager.GetSharedTool(tool);
					Button button = new Button();
					button.FlatStyle = FlatStyle.Flat;
					button.AutoSize = true;
					button.Text = shared.SharedProps.Caption ?? shared.Key;
					Appearance appearance = shared.SharedProps.AppearancesSmall.Appearance;
					if (appearance != null)
						button.Image = appearance.Image as Image;
					if (tool.InstanceProps.IsFirstInGroup)
						button.Margin = new Padding(12, button.Margin.Top, button.Margin.Right, button.Margin.Bottom);
					ToolBase clicked = tool;
					if (tool is LabelTool || tool is ComboBoxTool)
					{
						Controls.Add(ToolControl(tool, shared));
						continue;
					}
					if (shared is PopupMenuTool)
						button.Click += delegate { Menu((PopupMenuTool)shared).Show(button, 0, button.Height); };
					else
						button.Click += delegate { toolbarsManager.OnToolClick(clicked); };
					Controls.Add(button);
				}
			}
			Height = 30;
		}

		internal void ShowMenu(PopupMenuTool popup, Point screenLocation)
		{
			Menu(popup).Show(screenLocation);
		}

		/// <summary>A label tool shows its caption; a combo box tool its list, the choice going to the tool.</summary>
		private Control ToolControl(ToolBase tool, ToolBase shared)
		{
			if (tool is LabelTool)
			{
				Label label = new Label();
				label.AutoSize = true;
				label.Text = tool.SharedProps.Caption ?? shared.SharedProps.Caption ?? tool.Key;
				label.TextAlign = ContentAlignment.MiddleLeft;
				return label;
			}
			ComboBoxTool comboTool = (ComboBoxTool)tool;
			ComboBox combo = new ComboBox();
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			if (tool.InstanceProps.Width > 0)
				combo.Width = tool.InstanceProps.Width;
			combo.DropDown += delegate
			{
				combo.Items.Clear();
				combo.Items.AddRange(comboTool.ValueList.ValueListItems.ToArray());
				combo.SelectedIndex = comboTool.SelectedItem == null ? -1 : comboTool.SelectedIndex;
			};
			combo.SelectionChangeCommitted += delegate { comboTool.SelectedIndex = combo.SelectedIndex; };
			return combo;
		}

		/// <summary>A popup menu tool's tools as a drop-down menu, nested popups as submenus.</summary>
		private ContextMenuStrip Menu(PopupMenuTool popup)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			AddItems(menu.Items, popup);
			return menu;
		}

		private void AddItems(ToolStripItemCollection items, PopupMenuTool popup)
		{
			foreach (ToolBase tool in popup.Tools)
			{
				ToolBase shared = toolbarsManager.GetSharedTool(tool);
				if (!shared.SharedProps.Visible)
					continue;
				if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
					items.Add(new ToolStripSeparator());
				ToolStripMenuItem item = new ToolStripMenuItem(shared.SharedProps.Caption ?? shared.Key);
				item.Enabled = shared.SharedProps.Enabled;
				item.Image = shared.SharedProps.AppearancesSmall.Appearance.Image as Image;
				if (shared is PopupMenuTool)
					AddItems(item.DropDownItems, (PopupMenuTool)shared);
				else
				{
					ToolBase clicked = tool;
					item.Click += delegate { toolbarsManager.OnToolClick(clicked); };
				}
				items.Add(item);
			}
		}
	}
}

namespace Infragistics.Win.UltraWinToolbars
{
	/// <summary>A combo box tool: the item chosen from its list.</summary>
	public class ComboBoxTool : ToolBase
	{
		public ComboBoxTool(string key)
			: base(key)
		{
		}

		private int selectedIndex = -1;

		/// <summary>The chosen item's index in the value list; a change raises ToolValueChanged.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value < -1 || value >= ValueList.ValueListItems.Count)
					throw new ArgumentOutOfRangeException("value");
				if (value == selectedIndex)
					return;
				selectedIndex = value;
				OnToolValueChanged(new ToolEventArgs(this));
			}
		}

		public ValueListItem SelectedItem
		{
			get { return selectedIndex < 0 || selectedIndex >= ValueList.ValueListItems.Count ? null : ValueList.ValueListItems[selectedIndex]; }
			set { SelectedIndex = ValueList.ValueListItems.IndexOf(value); }
		}

		public ValueList ValueList { get; set; } = new ValueList(0);
		public object Value { get; set; }
	}

	/// <summary>The tool whose value changed.</summary>
	public class ToolEventArgs : EventArgs
	{
		private readonly ToolBase tool;

		public ToolEventArgs(ToolBase tool)
		{
			this.tool = tool;
		}

		public ToolBase Tool { get { return tool; } }
	}
}
