// Stand-in for the Infragistics docking manager: a manager holds dock areas at the sides of its
// host control; each area holds panes (a control pane shows one control, a group pane holds
// further panes). An area shows as a panel docked at its side, its control panes as tab pages;
// a floating area shows in a tool window. Close hides a pane, Show brings it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
	public enum DockedLocation { DockedLeft, DockedRight, DockedTop, DockedBottom, Floating }

	public enum DockedState { Docked, Floating }

	public enum ChildPaneStyle { HorizontalSplit, VerticalSplit, TabGroup, SlidingGroup }

	public enum DragWindowStyle { Standard, LayeredWindow, LayeredWindowWithIndicators }

	public enum WindowStyle { Standard, VisualStudio2005 }

	public enum PaneButton { Close, Pin, Maximize, Menu }

	public class PaneSettings
	{
		private readonly Appearance captionAppearance = new Appearance();
		private readonly Appearance tabAppearance = new Appearance();

		public DefaultableBoolean AllowClose { get; set; }
		public DefaultableBoolean AllowDockAsTab { get; set; }
		public DefaultableBoolean AllowDockBottom { get; set; }
		public DefaultableBoolean AllowDockLeft { get; set; }
		public DefaultableBoolean AllowDockRight { get; set; }
		public DefaultableBoolean AllowDockTop { get; set; }
		public DefaultableBoolean AllowDragging { get; set; }
		public DefaultableBoolean AllowFloating { get; set; }
		public DefaultableBoolean AllowMaximize { get; set; }
		public DefaultableBoolean AllowMinimize { get; set; }
		public DefaultableBoolean AllowPin { get; set; }
		public DefaultableBoolean AllowResize { get; set; }
		public DefaultableBoolean CanDisplayAsMdiChild { get; set; }
		public Appearance CaptionAppearance { get { return captionAppearance; } }
		public Appearance TabAppearance { get { return tabAppearance; } }
	}

	public abstract class DockablePaneBase
	{
		private readonly PaneSettings settings = new PaneSettings();
		private bool closed;

		public string Key { get; set; }
		public string Text { get; set; }
		public object Tag { get; set; }
		public Size Size { get; set; }
		public bool Minimized { get; set; }
		public DockableGroupPane Parent { get; internal set; }
		public PaneSettings Settings { get { return settings; } }
		public bool Pinned { get; private set; } = true;

		public bool Closed
		{
			get { return closed; }
			set { closed = value; Refresh(); }
		}

		public bool IsVisible { get { return !closed && (Parent == null || Parent.IsVisible); } }

		/// <summary>The state of the area that holds the pane.</summary>
		public virtual DockedState DockedState
		{
			get { return Parent == null ? DockedState.Docked : Parent.DockedState; }
		}

		internal UltraDockManager Manager
		{
			get { return this is DockAreaPane ? ((DockAreaPane)this).Owner : (Parent == null ? null : Parent.Manager); }
		}

		public void Show() { Closed = false; }
		public void Close() { Closed = true; }
		public void Pin() { Pinned = true; Refresh(); }
		public void Unpin() { Pinned = false; Refresh(); }

		public virtual void Activate()
		{
			Show();
			if (Manager != null)
				Manager.OnPaneActivate(this as DockableControlPane);
		}

		internal void Refresh()
		{
			if (Manager != null)
				Manager.Refresh();
		}
	}

	public class DockableControlPane : DockablePaneBase
	{
		public DockableControlPane() { }

		public DockableControlPane(string key) : this(key, key) { }

		public DockableControlPane(string key, string text)
		{
			Key = key;
			Text = text;
		}

		public Control Control { get; set; }
		public Size FlyoutSize { get; set; }
		public Size MinimumSize { get; set; }
	}

	public class DockableGroupPane : DockablePaneBase
	{
		private readonly DockablePanesCollection panes;

		public DockableGroupPane()
		{
			panes = new DockablePanesCollection(this);
		}

		public DockablePanesCollection Panes { get { return panes; } }
		public ChildPaneStyle ChildPaneStyle { get; set; }
		public int SelectedTabIndex { get; set; }

		/// <summary>The first child pane that is not closed.</summary>
		public DockablePaneBase FirstVisiblePane
		{
			get
			{
				foreach (DockablePaneBase pane in panes)
					if (!pane.Closed)
						return pane;
				return null;
			}
		}
	}

	public class DockAreaPane : DockableGroupPane
	{
		public DockAreaPane(DockedLocation location)
		{
			DockedLocation = location;
		}

		public DockedLocation DockedLocation { get; set; }
		public Point FloatingLocation { get; set; }
		internal UltraDockManager Owner { get; set; }

		public override DockedState DockedState
		{
			get { return DockedLocation == DockedLocation.Floating ? DockedState.Floating : DockedState.Docked; }
		}
	}

	public class DockablePaneBaseEnumerator : IEnumerator, IDisposable
	{
		private readonly IList<DockablePaneBase> panes;
		private int index = -1;

		internal DockablePaneBaseEnumerator(IList<DockablePaneBase> panes)
		{
			this.panes = panes;
		}

		public DockablePaneBase Current { get { return panes[index]; } }
		object IEnumerator.Current { get { return Current; } }
		public bool MoveNext() { return ++index < panes.Count; }
		public void Reset() { index = -1; }
		public void Dispose() { }
	}

	public class DockablePanesCollection : IEnumerable
	{
		private readonly List<DockablePaneBase> panes = new List<DockablePaneBase>();
		private readonly DockableGroupPane owner;

		internal DockablePanesCollection(DockableGroupPane owner)
		{
			this.owner = owner;
		}

		public int Count { get { return panes.Count; } }
		public DockablePaneBase this[int index] { get { return panes[index]; } }
		public DockablePaneBase this[string key] { get { return panes.Find(p => p.Key == key); } }

		public void Add(DockablePaneBase pane)
		{
			pane.Parent = owner;
			panes.Add(pane);
			owner.Refresh();
		}

		public bool Exists(string key) { return this[key] != null; }

		public DockablePaneBaseEnumerator GetEnumerator() { return new DockablePaneBaseEnumerator(panes); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class DockAreaPaneEnumerator : IEnumerator, IDisposable
	{
		private readonly IList<DockAreaPane> areas;
		private int index = -1;

		internal DockAreaPaneEnumerator(IList<DockAreaPane> areas)
		{
			this.areas = areas;
		}

		public DockAreaPane Current { get { return areas[index]; } }
		object IEnumerator.Current { get { return Current; } }
		public bool MoveNext() { return ++index < areas.Count; }
		public void Reset() { index = -1; }
		public void Dispose() { }
	}

	public class DockAreasCollection : IEnumerable
	{
		private readonly List<DockAreaPane> areas = new List<DockAreaPane>();
		private readonly UltraDockManager owner;

		internal DockAreasCollection(UltraDockManager owner)
		{
			this.owner = owner;
		}

		public int Count { get { return areas.Count; } }

		public void Add(DockAreaPane area)
		{
			area.Owner = owner;
			areas.Add(area);
			owner.Refresh();
		}

		public void Clear()
		{
			areas.Clear();
			owner.Refresh();
		}

		public DockAreaPaneEnumerator GetEnumerator() { return new DockAreaPaneEnumerator(areas); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>Every control pane of every area, nested ones included.</summary>
	public class DockableControlPanesCollection : IEnumerable
	{
		private readonly UltraDockManager owner;

		internal DockableControlPanesCollection(UltraDockManager owner)
		{
			this.owner = owner;
		}

		/// <summary>Removing all control panes leaves no area with anything to show.</summary>
		public void Clear() { owner.DockAreas.Clear(); }

		public IEnumerator GetEnumerator()
		{
			List<DockableControlPane> all = new List<DockableControlPane>();
			foreach (DockAreaPane area in owner.DockAreas)
				Collect(area, all);
			return all.GetEnumerator();
		}

		internal static void Collect(DockableGroupPane group, List<DockableControlPane> all)
		{
			foreach (DockablePaneBase pane in group.Panes)
			{
				if (pane is DockableControlPane)
					all.Add((DockableControlPane)pane);
				else
					Collect((DockableGroupPane)pane, all);
			}
		}
	}

	public class ControlPaneEventArgs : EventArgs
	{
		public ControlPaneEventArgs(DockableControlPane pane) { Pane = pane; }
		public DockableControlPane Pane { get; private set; }
	}

	public class CancelableControlPaneEventArgs : CancelEventArgs
	{
		public CancelableControlPaneEventArgs(DockableControlPane pane) { Pane = pane; }
		public DockableControlPane Pane { get; private set; }
	}

	public class PaneEventArgs : EventArgs
	{
		public PaneEventArgs(DockablePaneBase pane) { Pane = pane; }
		public DockablePaneBase Pane { get; private set; }
	}

	public class PanesEventArgs : EventArgs
	{
		public PanesEventArgs(DockablePaneBase[] panes) { Panes = panes; }
		public DockablePaneBase[] Panes { get; private set; }
	}

	public class PaneButtonEventArgs : EventArgs
	{
		public PaneButtonEventArgs(DockablePaneBase pane, PaneButton button) { Pane = pane; Button = button; }
		public DockablePaneBase Pane { get; private set; }
		public PaneButton Button { get; private set; }
	}

	public delegate void ControlPaneEventHandler(object sender, ControlPaneEventArgs e);
	public delegate void CancelableControlPaneEventHandler(object sender, CancelableControlPaneEventArgs e);
	public delegate void PaneEventHandler(object sender, PaneEventArgs e);
	public delegate void PanesEventHandler(object sender, PanesEventArgs e);
	public delegate void PaneButtonEventHandler(object sender, PaneButtonEventArgs e);

	public class UltraDockManager : Component, ISupportInitialize
	{
		private readonly DockAreasCollection dockAreas;
		private readonly DockableControlPanesCollection controlPanes;
		private readonly PaneSettings defaultPaneSettings = new PaneSettings();
		private readonly List<Control> shown = new List<Control>();
		private int updating;

		public event ControlPaneEventHandler PaneActivate;
		public event ControlPaneEventHandler PaneDeactivate;
		public event PaneEventHandler AfterDockChange;
		public event CancelableControlPaneEventHandler BeforeShowFlyout;
		public event PanesEventHandler AfterSplitterDrag;
		public event PaneButtonEventHandler AfterPaneButtonClick;

		public UltraDockManager(IContainer container)
		{
			if (container != null)
				container.Add(this);
			dockAreas = new DockAreasCollection(this);
			controlPanes = new DockableControlPanesCollection(this);
		}

		public Control HostControl { get; set; }
		public DockAreasCollection DockAreas { get { return dockAreas; } }
		public DockableControlPanesCollection ControlPanes { get { return controlPanes; } }
		public PaneSettings DefaultPaneSettings { get { return defaultPaneSettings; } }
		public DragWindowStyle DragWindowStyle { get; set; }
		public WindowStyle WindowStyle { get; set; }

		public void BeginInit() { }
		public void EndInit() { Refresh(); }
		public void BeginUpdate() { updating++; }
		public void EndUpdate() { if (updating > 0) updating--; Refresh(); }
		public void SuspendLayout() { if (HostControl != null) HostControl.SuspendLayout(); }
		public void ResumeLayout() { if (HostControl != null) HostControl.ResumeLayout(); }

		internal void OnPaneActivate(DockableControlPane pane)
		{
			if (pane != null && PaneActivate != null)
				PaneActivate(this, new ControlPaneEventArgs(pane));
		}

		/// <summary>Shows each area that has an open pane: a panel at its side, or a tool window when floating.</summary>
		internal void Refresh()
		{
			if (updating > 0 || HostControl == null)
				return;
			foreach (Control old in shown)
			{
				foreach (Control page in old.Controls)
					if (page is TabControl)
						foreach (TabPage tab in ((TabControl)page).TabPages)
							tab.Controls.Clear();
				old.Dispose();
			}
			shown.Clear();
			foreach (DockAreaPane area in dockAreas)
			{
				List<DockableControlPane> panes = new List<DockableControlPane>();
				DockableControlPanesCollection.Collect(area, panes);
				panes.RemoveAll(p => p.Closed || p.Control == null);
				if (area.Closed || panes.Count == 0)
					continue;
				TabControl tabs = new TabControl();
				tabs.Dock = DockStyle.Fill;
				foreach (DockableControlPane pane in panes)
				{
					TabPage page = new TabPage(pane.Text ?? pane.Key);
					pane.Control.Dock = DockStyle.Fill;
					page.Controls.Add(pane.Control);
					tabs.TabPages.Add(page);
				}
				Size size = area.Size.IsEmpty ? new Size(200, 200) : area.Size;
				if (area.DockedLocation == DockedLocation.Floating)
				{
					Form window = new Form();
					window.FormBorderStyle = FormBorderStyle.SizableToolWindow;
					window.ShowInTaskbar = false;
					window.Size = size;
					window.StartPosition = FormStartPosition.Manual;
					window.Location = area.FloatingLocation;
					window.Controls.Add(tabs);
					window.Show(HostControl.FindForm());
					shown.Add(window);
					continue;
				}
				Panel panel = new Panel();
				panel.Size = size;
				panel.Dock = area.DockedLocation == DockedLocation.DockedLeft ? DockStyle.Left
					: area.DockedLocation == DockedLocation.DockedRight ? DockStyle.Right
					: area.DockedLocation == DockedLocation.DockedTop ? DockStyle.Top : DockStyle.Bottom;
				panel.Controls.Add(tabs);
				HostControl.Controls.Add(panel);
				shown.Add(panel);
			}
		}
	}

	/// <summary>The strip at one side of the host where unpinned panes show their tabs.</summary>
	public class UnpinnedTabArea : Panel
	{
		public UltraDockManager Owner { get; set; }
	}

	/// <summary>The control that shows an unpinned pane when its tab is hovered.</summary>
	public class AutoHideControl : Panel
	{
		public UltraDockManager Owner { get; set; }
	}
}
