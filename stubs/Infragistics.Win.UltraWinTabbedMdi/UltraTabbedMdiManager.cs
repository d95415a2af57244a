// Stand-in for the Infragistics tabbed MDI manager:
// it watches the MDI children of its parent form, keeps one tab per child in one tab group, and
// raises TabActivated when a child is activated and TabClosing / TabClosed when one is closed.
// With the close action Hide a closed child is hidden, not disposed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
	public enum MdiTabDragStyle { None, WithinGroup, WithinAndAcrossGroups }

	public enum MdiTabCloseAction { Default, Close, Hide, None }

	public enum ViewStyle { Default, Standard, Office2003, VisualStudio2005 }

	public class TabSettings
	{
		public Appearance ActiveTabAppearance { get; set; }
		public Appearance SelectedTabAppearance { get; set; }
		public DefaultableBoolean AllowClose { get; set; }
		public MdiTabDragStyle AllowDrag { get; set; }
		public DefaultableBoolean DisplayFormIcon { get; set; }
		public DefaultableBoolean HotTrack { get; set; }
		public MdiTabCloseAction TabCloseAction { get; set; }
	}

	public class MdiTab
	{
		public MdiTab(Form form) { Form = form; }
		public Form Form { get; private set; }
		public object Tag { get; set; }
		public string Text { get { return Form.Text; } set { Form.Text = value; } }
	}

	public class MdiTabGroup
	{
		private readonly List<MdiTab> tabs = new List<MdiTab>();
		public List<MdiTab> Tabs { get { return tabs; } }
	}

	public class MdiTabEventArgs : EventArgs
	{
		public MdiTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
	}

	public class CancelableMdiTabEventArgs : CancelEventArgs
	{
		public CancelableMdiTabEventArgs(MdiTab tab) { Tab = tab; }
		public MdiTab Tab { get; private set; }
	}

	public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);
	public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);

	public class UltraTabbedMdiManager : Component, ISupportInitialize
	{
		private readonly TabSettings tabSettings = new TabSettings();
		private readonly MdiTabGroup group = new MdiTabGroup();
		private Form mdiParent;

		public event MdiTabEventHandler TabActivated;
		public event CancelableMdiTabEventHandler TabClosing;
		public event MdiTabEventHandler TabClosed;

		public UltraTabbedMdiManager(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public TabSettings TabSettings { get { return tabSettings; } }
		public ViewStyle ViewStyle { get; set; }

		/// <summary>The group of tabs, one group holding a tab for each MDI child.</summary>
		public MdiTabGroup[] TabGroups { get { return new MdiTabGroup[] { group }; } }

		public Form MdiParent
		{
			get { return mdiParent; }
			set
			{
				if (mdiParent != null)
					mdiParent.MdiChildActivate -= OnMdiChildActivate;
				mdiParent = value;
				if (mdiParent != null)
					mdiParent.MdiChildActivate += OnMdiChildActivate;
			}
		}

		public void BeginInit() { }
		public void EndInit() { }

		private MdiTab TabOf(Form form)
		{
			MdiTab tab = group.Tabs.Find(t => t.Form == form);
			if (tab == null)
			{
				tab = new MdiTab(form);
				group.Tabs.Add(tab);
				form.FormClosing += OnChildClosing;
				form.FormClosed += delegate { group.Tabs.Remove(tab); };
			}
			return tab;
		}

		private void OnMdiChildActivate(object sender, EventArgs e)
		{
			Form child = mdiParent.ActiveMdiChild;
			if (child == null)
				return;
			MdiTab tab = TabOf(child);
			if (TabActivated != null)
				TabActivated(this, new MdiTabEventArgs(tab));
		}

		/// <summary>A user's close goes through TabClosing; with the Hide action the child is only hidden.</summary>
		private void OnChildClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing)
				return;
			MdiTab tab = TabOf((Form)sender);
			CancelableMdiTabEventArgs args = new CancelableMdiTabEventArgs(tab);
			if (TabClosing != null)
				TabClosing(this, args);
			if (args.Cancel)
			{
				e.Cancel = true;
				return;
			}
			if (tabSettings.TabCloseAction == MdiTabCloseAction.Hide)
			{
				e.Cancel = true;
				tab.Form.Hide();
			}
			if (TabClosed != null)
				TabClosed(this, new MdiTabEventArgs(tab));
		}
	}
}
