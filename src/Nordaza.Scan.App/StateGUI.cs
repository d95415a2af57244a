using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>The states a command can be in for the current view.</summary>
	public enum CommandStates
	{
		CommandStateUnsupported = 0,
		CommandStateEnabled = 1,
		CommandStateDisabled = 2,
		CommandStateChecked = 3
	}

	/// <summary>The zoom steps of the views.</summary>
	public enum ZoomSize
	{
		Small,
		Medium,
		Large
	}

	/// <summary>
	/// One screen of the application (browsing documents, scanning, archiving). The frame keeps the
	/// states on a stack and shows the top one; a state brings its tool bar and its menu commands.
	/// </summary>
	public class StateGUI : UserControl
	{
		private readonly Panel m_panel = new Panel();
		private readonly ToolStrip m_profileStrip = new ToolStrip();
		private readonly ToolStrip m_toolStrip = new ToolStrip();
		private readonly MenuStrip m_menuStrip = new MenuStrip();
		private IStateManager m_stateManager;
		private static readonly HashSet<IStateManager> s_merged = new HashSet<IStateManager>();

		protected internal ToolStripButtonTwoImages buttonSeparator = new ToolStripButtonTwoImages(string.Empty) { Enabled = false };
		protected internal ToolStripButtonTwoImages buttonSwitchView = new ToolStripButtonTwoImages("Switch view");
		protected internal ToolStripButtonTwoImages buttonRefresh = new ToolStripButtonTwoImages("Refresh");
		protected internal ToolStripButtonTwoImages buttonDel = new ToolStripButtonTwoImages("Delete");
		protected internal ToolStripButtonTwoImages buttonCutPages = new ToolStripButtonTwoImages("Cut pages");
		protected internal ToolStripButtonTwoImages buttonCopyPages = new ToolStripButtonTwoImages("Copy pages");
		protected internal ToolStripButtonTwoImages buttonPastePages = new ToolStripButtonTwoImages("Paste pages");
		protected internal ToolStripButtonTwoImages buttonMove = new ToolStripButtonTwoImages("Move");
		protected internal ToolStripButtonTwoImages buttonRotateLeft = new ToolStripButtonTwoImages("Rotate left");
		protected internal ToolStripButtonTwoImages buttonRotateRight = new ToolStripButtonTwoImages("Rotate right");
		protected internal ToolStripButtonTwoImages buttonPreview = new ToolStripButtonTwoImages("Preview");
		protected internal ToolStripButtonTwoImages buttonPrint = new ToolStripButtonTwoImages("Print");
		protected internal ToolStripButtonTwoImages toolButtonPageColor = new ToolStripButtonTwoImages("Black and white");
		protected internal ToolStripButtonTwoImages toolButtonWiden16 = new ToolStripButtonTwoImages("To black");
		protected internal ToolStripButtonTwoImages toolButtonWiden24 = new ToolStripButtonTwoImages("To black (more)");
		protected internal ToolStripButtonTwoImages toolButtonBlack16 = new ToolStripButtonTwoImages("To white");
		protected internal ToolStripButtonTwoImages toolButtonBlack24 = new ToolStripButtonTwoImages("To white (more)");

		public StateGUI()
		{
			m_panel.Dock = DockStyle.Fill;
			m_toolStrip.Dock = DockStyle.Top;
			m_profileStrip.Dock = DockStyle.Top;
			Controls.Add(m_panel);
			Controls.Add(m_toolStrip);
			Controls.Add(m_profileStrip);
		}

		/// <summary>The area below the tool bars that holds the state's views.</summary>
		public Panel Panel { get { return m_panel; } }

		/// <summary>The frame that shows this state.</summary>
		public IStateManager StateManager { get { return m_stateManager ?? FindForm() as IStateManager; } }

		/// <summary>The commands of this state's tool bar, as the menu offers them too.</summary>
		public ToolStripItem[] GUICommands
		{
			get
			{
				List<ToolStripItem> commands = new List<ToolStripItem>();
				foreach (ToolStripItem item in m_toolStrip.Items)
					if (item is ToolStripButtonTwoImages)
						commands.Add(item);
				return commands.ToArray();
			}
		}

		/// <summary>
		/// Called by the frame once the state is on top: fills the profile and tool bars and merges
		/// the state's menu commands into the frame's menu.
		/// </summary>
		public virtual void Activated()
		{
			m_stateManager = FindForm() as IStateManager;
			if (m_stateManager == null)
				return;
			m_stateManager.AddGlobalToolbarButtons(m_profileStrip);
			m_toolStrip.Items.Clear();
			AddToolbarToApplication(m_toolStrip);
			// The frame's menu holds the commands of one state at a time.
			if (s_merged.Contains(m_stateManager))
				m_stateManager.RemoveGlobalMenuCommands();
			m_menuStrip.Items.Clear();
			addMenuStripItems(m_menuStrip);
			m_stateManager.AddGlobalMenuCommands(m_menuStrip);
			s_merged.Add(m_stateManager);
		}

		/// <summary>The state is covered by another one.</summary>
		public virtual void Suspend()
		{
		}

		public virtual void addMenuStripItems(MenuStrip menuStrip)
		{
		}

		public virtual void AddToolbarToApplication(ToolStrip strip)
		{
		}

		public virtual bool CloseChildren()
		{
			return true;
		}

		public virtual void OnNextControl()
		{
		}

		/// <summary>Whether the application may end while this state is shown.</summary>
		public virtual bool CanExit
		{
			get { return true; }
		}

		public virtual void Save()
		{
		}

		public virtual void ExitResources()
		{
		}

		public virtual void ZoomSize(ZoomSize s)
		{
		}

		public virtual bool HandleKeyDown(KeyEventArgs e)
		{
			return false;
		}

		public virtual int GetCommandState(int command)
		{
			return (int)CommandStates.CommandStateUnsupported;
		}

		/// <summary>A picture of the state as it is shown now.</summary>
		public Image GetWindowAsImage()
		{
			Bitmap bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
			DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			return bitmap;
		}
	}

	/// <summary>A tool button with a small image for menus and a large one for the tool bar.</summary>
	public class ToolStripButtonTwoImages : ToolStripButton
	{
		public ToolStripButtonTwoImages(string text)
		{
			Text = text;
			ToolTipText = text;
			DisplayStyle = ToolStripItemDisplayStyle.Image;
		}

		public Image ImageLarge
		{
			get { return Image; }
			set { Image = value; }
		}
	}

	/// <summary>
	/// The profile and sub-profile buttons of the frame: pressing the button part configures, the
	/// arrow part offers the profiles (or sub-profiles) to switch to.
	/// </summary>
	public class ToolStripSplitButtonTwoImages : ToolStripSplitButton
	{
		private readonly Nordaza.Scan.ScanProcessing.ESubProfileType m_subProfile;
		private bool m_buttonPressed;

		public ToolStripSplitButtonTwoImages(string name, string text, string toolTipText, Image image, Image imageLarge)
			: this(name, text, image, Nordaza.Scan.ScanProcessing.ESubProfileType.NONE)
		{
			ToolTipText = toolTipText;
			ImageLarge = imageLarge;
		}

		public ToolStripSplitButtonTwoImages(string name, string text, Image image, Nordaza.Scan.ScanProcessing.ESubProfileType subProfile)
		{
			Name = name;
			Text = text;
			Image = image;
			m_subProfile = subProfile;
			DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			ButtonClick += delegate { m_buttonPressed = true; };
			DropDownOpening += delegate { m_buttonPressed = false; OnClick(EventArgs.Empty); };
		}

		public Nordaza.Scan.ScanProcessing.ESubProfileType SubProfile { get { return m_subProfile; } }

		/// <summary>Whether the last click was on the button part (not on the arrow).</summary>
		public bool ButtonPressed { get { return m_buttonPressed; } }

		public bool TextVisible
		{
			get { return DisplayStyle != ToolStripItemDisplayStyle.Image; }
			set { DisplayStyle = value ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image; }
		}

		public Image ImageLarge { get; set; }
	}

	/// <summary>The menu that offers a state's tool bar commands.</summary>
	public static class CustomMenuStripItem
	{
		public static void addMenuItems(ToolStripItem[] commands, MenuStrip menuStrip)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(Nordaza.Clients.CommonLibrary.StringTable.GetString("Edit"));
			foreach (ToolStripItem command in commands)
			{
				ToolStripItem source = command;
				ToolStripMenuItem item = new ToolStripMenuItem(source.Text, source.Image, delegate { source.PerformClick(); });
				menu.DropDownOpening += delegate { item.Enabled = source.Enabled; };
				menu.DropDownItems.Add(item);
			}
			menuStrip.Items.Add(menu);
		}
	}

	/// <summary>The command a sibling control stands for while it has the focus (none: Guid.Empty).</summary>
	public class CommandAliasList
	{
		public Guid CommandActiveSibling { get; set; }
	}
}
