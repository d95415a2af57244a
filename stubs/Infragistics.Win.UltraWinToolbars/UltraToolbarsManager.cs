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
	public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003 }

	public enum DockedPosition { Left, Right, Top, Bottom, Floating }

	public class AppearancesSmall
	{
		public Appearance Appearance { get; set; }
	}

	public class SharedProps
	{
		private readonly AppearancesSmall appearancesSmall = new AppearancesSmall();

		public string Caption { get; set; }
		public AppearancesSmall AppearancesSmall { get { return appearancesSmall; } }
	}

	public class InstanceProps
	{
		public bool IsFirstInGroup { get; set; }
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
		public InstanceProps InstanceProps { get { return instanceProps; } }
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key)
			: base(key)
		{
		}
	}

	public class ToolsCollection : List<ToolBase>
	{
		public ToolBase this[string key]
		{
			get { return Find(delegate(ToolBase tool) { return tool.Key == key; }); }
		}
	}

	public class UltraToolbar
	{
		private readonly string key;
		private readonly ToolsCollection tools = new ToolsCollection();

		public UltraToolbar(string key)
		{
			this.key = key;
		}

		public string Key { get { return key; } }
		public string Text { get; set; }
		public int DockedColumn { get; set; }
		public int DockedRow { get; set; }
		public bool IsMainMenuBar { get; set; }
		public ToolsCollection Tools { get { return tools; } }
	}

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
		private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();
		private readonly ToolsCollection tools = new ToolsCollection();
		private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();

		public event ToolClickEventHandler ToolClick;

		public UltraToolbarsManager(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public int DesignerFlags { get; set; }
		public Control DockWithinContainer { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public ToolbarStyle Style { get; set; }
		public List<UltraToolbar> Toolbars { get { return toolbars; } }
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
			if (ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(GetSharedTool(tool)));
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
					button.Click += delegate { toolbarsManager.OnToolClick(clicked); };
					Controls.Add(button);
				}
			}
			Height = 30;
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

		public object SelectedItem { get; set; }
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
