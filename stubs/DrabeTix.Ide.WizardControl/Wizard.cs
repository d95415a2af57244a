// Stand-in for the wizard of the IDE's wizard control library (DrabeTix.Ide.WizardControl), which
// is not in the first commit: it shows one page at a time with Back, Next (Finish on the last page)
// and Cancel, and raises BeforeSwitchPages (whose handler may change the target), AfterSwitchPages
// and Finish. Cancel and Finish close the form that holds the wizard.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Ide.WizardControl
{
	public class Wizard : UserControl
	{
		internal const int HeaderHeight = 64;
		private const int ButtonBarHeight = 48;

		public delegate void BeforeSwitchPagesEventHandler(object sender, BeforeSwitchPagesEventArgs e);
		public delegate void AfterSwitchPagesEventHandler(object sender, AfterSwitchPagesEventArgs e);

		public class AfterSwitchPagesEventArgs : EventArgs
		{
			private readonly int oldIndex;
			private readonly int newIndex;

			internal AfterSwitchPagesEventArgs(int oldIndex, int newIndex)
			{
				this.oldIndex = oldIndex;
				this.newIndex = newIndex;
			}

			public int OldIndex { get { return oldIndex; } }
			public int NewIndex { get { return newIndex; } }
		}

		public class BeforeSwitchPagesEventArgs : EventArgs
		{
			private readonly int oldIndex;

			internal BeforeSwitchPagesEventArgs(int oldIndex, int newIndex)
			{
				this.oldIndex = oldIndex;
				NewIndex = newIndex;
			}

			public int OldIndex { get { return oldIndex; } }
			/// <summary>The page to go to; a handler may set it to stay or go elsewhere.</summary>
			public int NewIndex { get; set; }

			/// <summary>Set by a handler to stay on the current page.</summary>
			public bool Cancel { get; set; }
		}

		public class WizardPagesCollection : CollectionBase
		{
			private readonly Wizard owner;

			internal WizardPagesCollection(Wizard owner)
			{
				this.owner = owner;
			}

			public WizardPage this[int index]
			{
				get { return (WizardPage)List[index]; }
			}

			public int Add(WizardPage page)
			{
				return List.Add(page);
			}

			public void AddRange(WizardPage[] pages)
			{
				foreach (WizardPage page in pages)
					Add(page);
			}

			public void Remove(WizardPage page)
			{
				List.Remove(page);
			}

			public int IndexOf(WizardPage page)
			{
				return List.IndexOf(page);
			}

			protected override void OnInsertComplete(int index, object value)
			{
				owner.OnPagesChanged();
			}

			protected override void OnRemoveComplete(int index, object value)
			{
				((WizardPage)value).Visible = false;
				owner.OnPagesChanged();
			}
		}

		private readonly WizardPagesCollection pages;
		private readonly Button backButton = new Button();
		private readonly Button nextButton = new Button();
		private readonly Button cancelButton = new Button();
		private int selectedIndex = -1;
		private bool nextEnabled = true;

		public event BeforeSwitchPagesEventHandler BeforeSwitchPages;
		public event AfterSwitchPagesEventHandler AfterSwitchPages;
		public event EventHandler Finish;
		public event EventHandler Cancel;

		public Wizard()
		{
			pages = new WizardPagesCollection(this);
			backButton.Text = "< &Back";
			nextButton.Text = "&Next >";
			cancelButton.Text = "Cancel";
			foreach (Button button in new Button[] { backButton, nextButton, cancelButton })
			{
				button.Size = new Size(75, 23);
				button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				Controls.Add(button);
			}
			backButton.Click += delegate { Back(); };
			nextButton.Click += delegate { Next(); };
			cancelButton.Click += delegate { OnCancel(); };
			LayoutButtons();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardPagesCollection Pages
		{
			get { return pages; }
		}

		public Image WelcomeImage { get; set; }

		public Image HeaderImage { get; set; }

		[Browsable(false)]
		public WizardPage SelectedPage
		{
			get { return selectedIndex >= 0 && selectedIndex < pages.Count ? pages[selectedIndex] : null; }
		}

		[Browsable(false)]
		public int SelectedIndex
		{
			get { return selectedIndex; }
		}

		[DefaultValue(true)]
		public bool BackEnabled
		{
			get { return backButton.Enabled; }
			set { backButton.Enabled = value; }
		}

		[DefaultValue(true)]
		public bool NextEnabled
		{
			get { return nextEnabled; }
			set { nextEnabled = value; nextButton.Enabled = value; }
		}

		[DefaultValue(true)]
		public bool CancelEnabled
		{
			get { return cancelButton.Enabled; }
			set { cancelButton.Enabled = value; }
		}

		/// <summary>The Next button's text; a page switch shows the default text again.</summary>
		[Browsable(false)]
		public string NextText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}

		[Browsable(false)]
		public string CancelText
		{
			get { return cancelButton.Text; }
			set { cancelButton.Text = value; }
		}

		/// <summary>Wider buttons, for longer button texts.</summary>
		[DefaultValue(false)]
		public bool WideButtonStyle
		{
			get { return backButton.Width > 75; }
			set
			{
				foreach (Button button in new Button[] { backButton, nextButton, cancelButton })
					button.Width = value ? 100 : 75;
				LayoutButtons();
			}
		}

		/// <summary>Goes to the next page, or finishes on the last one.</summary>
		public void Next()
		{
			if (selectedIndex >= pages.Count - 1)
			{
				OnFinish();
				return;
			}
			SwitchTo(selectedIndex + 1);
		}

		public void Back()
		{
			if (selectedIndex > 0)
				SwitchTo(selectedIndex - 1);
		}

		/// <summary>
		/// Raises BeforeSwitchPages, shows the page its handler left as the target with Next enabled,
		/// then raises AfterSwitchPages with the old and the new index, whose handler may disable Next
		/// for that page.
		/// </summary>
		private void SwitchTo(int index)
		{
			int oldIndex = selectedIndex;
			BeforeSwitchPagesEventArgs before = new BeforeSwitchPagesEventArgs(oldIndex, index);
			if (BeforeSwitchPages != null)
				BeforeSwitchPages(this, before);
			if (before.Cancel || before.NewIndex < 0 || before.NewIndex >= pages.Count || before.NewIndex == oldIndex)
				return;
			nextEnabled = true;
			ShowPage(before.NewIndex);
			if (AfterSwitchPages != null)
				AfterSwitchPages(this, new AfterSwitchPagesEventArgs(oldIndex, selectedIndex));
		}

		private void ShowPage(int index)
		{
			selectedIndex = index;
			for (int i = 0; i < pages.Count; i++)
			{
				WizardPage page = pages[i];
				if (i != index)
				{
					page.Visible = false;
					continue;
				}
				if (page.Parent != this)
					Controls.Add(page);
				page.SetBounds(0, 0, Width, Height - ButtonBarHeight);
				page.Visible = true;
				page.BringToFront();
			}
			bool last = index == pages.Count - 1;
			nextButton.Text = last ? "&Finish" : "&Next >";
			backButton.Visible = index > 0;
			nextButton.Enabled = nextEnabled;
		}

		internal void OnPagesChanged()
		{
			if (pages.Count == 0)
			{
				selectedIndex = -1;
				return;
			}
			// The first page is shown as soon as there is one; after a removal the same position stays
			// selected as far as there are pages.
			ShowPage(Math.Max(0, Math.Min(selectedIndex, pages.Count - 1)));
		}

		protected virtual void OnFinish()
		{
			if (Finish != null)
				Finish(this, EventArgs.Empty);
			Form form = FindForm();
			if (form != null)
			{
				form.DialogResult = DialogResult.OK;
				form.Close();
			}
		}

		protected virtual void OnCancel()
		{
			if (Cancel != null)
				Cancel(this, EventArgs.Empty);
			Form form = FindForm();
			if (form != null)
			{
				form.DialogResult = DialogResult.Cancel;
				form.Close();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutButtons();
			if (SelectedPage != null)
				SelectedPage.SetBounds(0, 0, Width, Height - ButtonBarHeight);
		}

		/// <summary>
		/// Lays the buttons out again after each layout: a form's font scaling moves and sizes the
		/// buttons after the wizard's own resize, which would leave them outside the dialog.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutButtons();
		}

		private void LayoutButtons()
		{
			int top = Height - ButtonBarHeight + (ButtonBarHeight - 23) / 2;
			int step = cancelButton.Width + 12;
			cancelButton.Location = new Point(Width - step, top);
			nextButton.Location = new Point(Width - step - step, top);
			backButton.Location = new Point(Width - step - step - backButton.Width - 2, top);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - ButtonBarHeight, Width, Height - ButtonBarHeight);
		}
	}
}
