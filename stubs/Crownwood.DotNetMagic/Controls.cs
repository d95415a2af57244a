// Stand-in for Crownwood.DotNetMagic.Controls: tab control and pages, tabbed groups and the wizard
// control, built on the plain Windows Forms controls. No registry serves the library.
namespace Crownwood.DotNetMagic.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Common;

    public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

    public enum Status { Default, Yes, No }
    public enum HideTabsModes { ShowAlways, HideAlways, HideUsingLogic, HideWithoutMouse }
    public enum DisplayTabModes { ShowAll, HideAll, ShowActiveLeaf, ShowMouseOver, ShowActiveAndMouseOver }
    public enum Profiles { Configuration, Install }

    /// <summary>A tab page that hosts one control.</summary>
    public class TabPage : System.Windows.Forms.TabPage
    {
        private Control control;
        public TabPage() { }
        public TabPage(string title, Control control) : base(title) { Control = control; }
        public string Title { get { return Text; } set { Text = value; } }
        public Icon Icon { get; set; }
        public Control StartFocus { get; set; }

        /// <summary>Whether the page is the selected one of its tab control; setting it selects the page.</summary>
        public bool Selected
        {
            get { System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl; return owner != null && owner.SelectedTab == this; }
            set { System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl; if (value && owner != null) owner.SelectedTab = this; }
        }

        public Control Control
        {
            get { return control; }
            set
            {
                if (control != null) Controls.Remove(control);
                control = value;
                if (control != null)
                {
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                }
            }
        }
    }

    /// <summary>The pages of a TabControl, kept in step with the Windows Forms page list.</summary>
    public class TabPageCollection : CollectionBase
    {
        private readonly TabControl owner;
        internal TabPageCollection(TabControl owner) { this.owner = owner; }
        public TabPage this[int index] { get { return (TabPage)List[index]; } }
        public int Add(TabPage page) { return List.Add(page); }
        public void AddRange(TabPage[] pages) { foreach (TabPage page in pages) Add(page); }
        public bool Contains(TabPage page) { return List.Contains(page); }
        public int IndexOf(TabPage page) { return List.IndexOf(page); }
        public void Remove(TabPage page) { List.Remove(page); }
        protected override void OnInsertComplete(int index, object value)
        {
            owner.BaseTabPages.Insert(index, (TabPage)value);
            if (owner.SelectedTab == null) owner.SelectedTab = (TabPage)value;
            ShowSelected();
        }
        protected override void OnRemoveComplete(int index, object value) { owner.BaseTabPages.Remove((TabPage)value); ShowSelected(); }

        // The selected page is shown, also when it took the place of a removed selected page.
        private void ShowSelected()
        {
            owner.Reselect();
        }
        protected override void OnClearComplete() { owner.BaseTabPages.Clear(); }
    }

    /// <summary>A tab control whose pages carry one control each and which reports selection changes.</summary>
    public class TabControl : System.Windows.Forms.TabControl
    {
        private readonly Crownwood.DotNetMagic.Controls.TabPageCollection pages;
        private TabPage lastSelected;
        public TabControl() { pages = new Crownwood.DotNetMagic.Controls.TabPageCollection(this); }
        internal System.Windows.Forms.TabControl.TabPageCollection BaseTabPages { get { return base.TabPages; } }
        public new Crownwood.DotNetMagic.Controls.TabPageCollection TabPages { get { return pages; } }
        public new TabPage SelectedTab { get { return base.SelectedTab as TabPage; } set { base.SelectedTab = value; } }
        public VisualStyle Style { get; set; }
        public bool ShowClose { get; set; }
        public bool BoldSelectedPage { get; set; }
        public Color TextColor { get; set; } = SystemColors.ControlText;
        public Color TextInactiveColor { get; set; } = SystemColors.GrayText;
        public event EventHandler PageGotFocus;
        public event EventHandler PageLostFocus;
        private HideTabsModes hideTabsMode;

        /// <summary>Whether the tab headers hide; the stand-in always draws them.</summary>
        public HideTabsModes HideTabsMode
        {
            get { return hideTabsMode; }
            set { hideTabsMode = value; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Enter += delegate { if (PageGotFocus != null) PageGotFocus(this, EventArgs.Empty); };
            e.Control.Leave += delegate { if (PageLostFocus != null) PageLostFocus(this, EventArgs.Empty); };
        }

        public event SelectTabHandler SelectionChanging;
        public event SelectTabHandler SelectionChanged;

        private bool reselecting;

        /// <summary>Selects the selected page again, so that the page shown is the selected one.</summary>
        internal void Reselect()
        {
            int index = SelectedIndex;
            if (index < 0 || reselecting) return;
            reselecting = true;
            SelectedIndex = -1;
            SelectedIndex = index;
            reselecting = false;
            // A form hosted in the page (not top level) is shown with it, without a frame.
            Form form = SelectedTab.Control as Form;
            if (form != null && !form.Visible)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Visible = true;
            }
            // A page that came to be selected by adding or removing pages is reported like a click.
            TabPage old = lastSelected;
            lastSelected = SelectedTab;
            if (old != lastSelected && SelectionChanged != null) SelectionChanged(this, old, lastSelected);
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (reselecting) return;
            if (SelectionChanging != null) SelectionChanging(this, lastSelected, e.TabPage as TabPage);
            base.OnSelecting(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (reselecting) { base.OnSelectedIndexChanged(e); return; }
            TabPage old = lastSelected;
            lastSelected = SelectedTab;
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null) SelectionChanged(this, old, lastSelected);
        }
    }

    /// <summary>One group of tabbed pages inside TabbedGroups; the leaf a page is chosen in becomes the active one.</summary>
    public class TabGroupLeaf : TabGroupBase
    {
        private readonly TabControl tabControl = new TabControl();
        internal TabGroupLeaf(TabbedGroups tabbedGroups) : base(tabbedGroups)
        {
            tabControl.Enter += delegate { TabbedGroups.ActiveLeaf = this; };
            tabControl.MouseUp += delegate(object sender, MouseEventArgs e) { if (e.Button == MouseButtons.Right) TabbedGroups.ShowPageContextMenu(this, e.Location); };
        }
        public TabControl TabControl { get { return tabControl; } }
        public TabPageCollection TabPages { get { return tabControl.TabPages; } }
        internal override Control GroupControl { get { return tabControl; } }
    }

    public class TGCloseRequestEventArgs : EventArgs
    {
        public TGCloseRequestEventArgs(TabGroupLeaf leaf, TabPage page) { Leaf = leaf; TabPage = page; }
        public TabGroupLeaf Leaf { get; private set; }
        public TabPage TabPage { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Tabbed groups: leaves of tab pages laid out by the root sequence, which fills the control.</summary>
    public class TabbedGroups : UserControl, ISupportInitialize
    {
        public delegate void PageCloseRequestHandler(TabbedGroups tg, TGCloseRequestEventArgs e);
        public delegate void PageContextMenuHandler(TabbedGroups tg, TGContextMenuEventArgs e);
        public event PageCloseRequestHandler PageCloseRequest;
        public event PageContextMenuHandler PageContextMenu;
        private readonly TabGroupSequence rootSequence;
        private TabGroupLeaf activeLeaf;
        private DisplayTabModes displayTabMode;

        public TabbedGroups()
        {
            rootSequence = new TabGroupSequence(this, LayoutDirection.Horizontal);
            rootSequence.GroupControl.Dock = DockStyle.Fill;
            Controls.Add(rootSequence.GroupControl);
            activeLeaf = rootSequence.AddNewLeaf();
            CloseMenuText = "&Close";
        }
        public TabGroupSequence RootSequence { get { return rootSequence; } }
        public LayoutDirection RootDirection { get { return rootSequence.Direction; } set { rootSequence.Direction = value; } }

        /// <summary>The leaf last entered; when it has left the layout, the first leaf.</summary>
        public TabGroupLeaf ActiveLeaf
        {
            get
            {
                foreach (TabGroupLeaf each in rootSequence.Leaves()) if (each == activeLeaf) return activeLeaf;
                return FirstLeaf();
            }
            set { activeLeaf = value; }
        }

        /// <summary>The selected page of the active leaf.</summary>
        public TabPage ActiveTabPage { get { TabGroupLeaf leaf = ActiveLeaf; return leaf == null ? null : leaf.TabControl.SelectedTab; } }
        public TabGroupLeaf ProminentLeaf { get; set; }
        public bool AtLeastOneLeaf { get; set; }
        public Color ResizeBarColor { get; set; }
        public bool LayoutLock { get; set; }
        public bool ResizeBarLock { get; set; }
        public string CloseMenuText { get; set; }
        public VisualStyle Style { get; set; }

        /// <summary>Whether the tab headers of the leaves hide (see TabControl.HideTabsMode).</summary>
        public DisplayTabModes DisplayTabMode
        {
            get { return displayTabMode; }
            set
            {
                displayTabMode = value;
                foreach (TabGroupLeaf each in rootSequence.Leaves())
                    each.TabControl.HideTabsMode = value == DisplayTabModes.HideAll ? HideTabsModes.HideAlways : HideTabsModes.ShowAlways;
            }
        }

        public void BeginInit() { }

        /// <summary>With AtLeastOneLeaf an empty layout gets a leaf, which becomes the active one.</summary>
        public void EndInit()
        {
            if (AtLeastOneLeaf && FirstLeaf() == null) activeLeaf = rootSequence.AddNewLeaf();
        }

        public TabGroupLeaf FirstLeaf()
        {
            foreach (TabGroupLeaf each in rootSequence.Leaves()) return each;
            return null;
        }

        public TabGroupLeaf NextLeaf(TabGroupLeaf current)
        {
            bool found = false;
            foreach (TabGroupLeaf each in rootSequence.Leaves())
            {
                if (found) return each;
                found = each == current;
            }
            return null;
        }

        /// <summary>Asks the owner whether a page may close and removes it from its leaf when nobody cancels.</summary>
        public void RequestClose(TabPage page)
        {
            foreach (TabGroupLeaf each in rootSequence.Leaves())
            {
                if (!each.TabPages.Contains(page)) continue;
                TGCloseRequestEventArgs e = new TGCloseRequestEventArgs(each, page);
                if (PageCloseRequest != null) PageCloseRequest(this, e);
                if (!e.Cancel) each.TabPages.Remove(page);
                return;
            }
        }

        /// <summary>The menu of a leaf's selected page: Close, and what the owner leaves in it.</summary>
        internal void ShowPageContextMenu(TabGroupLeaf leaf, Point location)
        {
            TabPage page = leaf.TabControl.SelectedTab;
            if (page == null) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(CloseMenuText, null, delegate { RequestClose(page); });
            TGContextMenuEventArgs e = new TGContextMenuEventArgs(leaf, page, menu);
            if (PageContextMenu != null) PageContextMenu(this, e);
            if (!e.Cancel && menu.Items.Count > 0) menu.Show(leaf.TabControl, location);
        }
    }

    /// <summary>A wizard page: a tab page with a caption and a subtitle.</summary>
    public class WizardPage : TabPage
    {
        public string CaptionTitle { get; set; }
        public string SubTitle { get; set; }
        public bool FullPage { get; set; }
    }

    public class WizardPageCollection : CollectionBase
    {
        private readonly WizardControl owner;
        internal WizardPageCollection(WizardControl owner) { this.owner = owner; }
        public WizardPage this[int index] { get { return (WizardPage)List[index]; } }
        public int Add(WizardPage page) { return List.Add(page); }
        public int IndexOf(WizardPage page) { return List.IndexOf(page); }
        public void AddRange(WizardPage[] pages) { foreach (WizardPage page in pages) Add(page); }
        protected override void OnInsertComplete(int index, object value) { owner.TabControl.TabPages.Add((WizardPage)value); }
        protected override void OnRemoveComplete(int index, object value) { owner.TabControl.TabPages.Remove((WizardPage)value); }
    }

    /// <summary>
    /// A wizard: a header with title, subtitle and picture, the pages, and a row of Back, Next,
    /// Finish, Cancel, Close and Help buttons. Back and Next raise BackClick/NextClick and, unless
    /// cancelled, move one page.
    /// </summary>
    public class WizardControl : UserControl
    {
        public delegate void WizardPageHandler(WizardPage wp, WizardControl wc);
        public event CancelEventHandler NextClick, BackClick;
        public event EventHandler HelpClick, CancelClick, CloseClick, FinishClick;
        public event WizardPageHandler WizardPageEnter, WizardPageLeave;

        private readonly TabControl tabControl = new TabControl();
        private readonly WizardPageCollection pages;
        private readonly Label titleLabel = new Label();
        private readonly Label subTitleLabel = new Label();
        private readonly PictureBox pictureBox = new PictureBox();
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        private Status enableBack, enableNext, enableFinish, enableCancel, enableHelp;
        private Status showCancel, showFinish, showClose = Status.No, showHelp;
        private int selectedIndex = -1;

        public WizardControl()
        {
            pages = new WizardPageCollection(this);
            BackButton = new Button { Text = "< Back" };
            NextButton = new Button { Text = "Next >" };
            FinishButton = new Button { Text = "Finish" };
            CancelButton = new Button { Text = "Cancel" };
            CloseButton = new Button { Text = "Close" };
            HelpButton = new Button { Text = "Help" };
            BackButton.Click += delegate { Step(-1, BackClick); };
            NextButton.Click += delegate { Step(1, NextClick); };
            FinishButton.Click += delegate { if (FinishClick != null) FinishClick(this, EventArgs.Empty); };
            CancelButton.Click += delegate { if (CancelClick != null) CancelClick(this, EventArgs.Empty); };
            CloseButton.Click += delegate { if (CloseClick != null) CloseClick(this, EventArgs.Empty); };
            HelpButton.Click += delegate { if (HelpClick != null) HelpClick(this, EventArgs.Empty); };
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 36;
            buttonPanel.Controls.AddRange(new Control[] { CloseButton, CancelButton, FinishButton, NextButton, BackButton, HelpButton });
            Panel header = new Panel { Dock = DockStyle.Top, Height = 56 };
            pictureBox.Dock = DockStyle.Right;
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Font = new Font(Font, FontStyle.Bold);
            subTitleLabel.Dock = DockStyle.Fill;
            header.Controls.AddRange(new Control[] { subTitleLabel, titleLabel, pictureBox });
            tabControl.Dock = DockStyle.Fill;
            tabControl.Appearance = TabAppearance.FlatButtons;
            tabControl.ItemSize = new Size(0, 1);
            tabControl.SizeMode = TabSizeMode.Fixed;
            Controls.AddRange(new Control[] { tabControl, header, buttonPanel });
            UpdateButtons();
        }

        public TabControl TabControl { get { return tabControl; } }
        public WizardPageCollection WizardPages { get { return pages; } }
        public Button BackButton { get; private set; }
        public Button NextButton { get; private set; }
        public Button FinishButton { get; private set; }
        public Button CancelButton { get; private set; }
        public Button CloseButton { get; private set; }
        public Button HelpButton { get; private set; }
        public bool AssignDefaultButton { get; set; }
        public Font SubTitleFont { get { return subTitleLabel.Font; } set { subTitleLabel.Font = value; } }
        public Image Picture { get { return pictureBox.Image; } set { pictureBox.Image = value; } }
        public string Title { get { return titleLabel.Text; } set { titleLabel.Text = value; } }
        public Profiles Profile { get; set; }
        public Status EnableBackButton { get { return enableBack; } set { enableBack = value; UpdateButtons(); } }
        public Status EnableNextButton { get { return enableNext; } set { enableNext = value; UpdateButtons(); } }
        public Status EnableFinishButton { get { return enableFinish; } set { enableFinish = value; UpdateButtons(); } }
        public Status EnableCancelButton { get { return enableCancel; } set { enableCancel = value; UpdateButtons(); } }
        public Status EnableHelpButton { get { return enableHelp; } set { enableHelp = value; UpdateButtons(); } }
        public Status ShowCancelButton { get { return showCancel; } set { showCancel = value; UpdateButtons(); } }
        public Status ShowFinishButton { get { return showFinish; } set { showFinish = value; UpdateButtons(); } }
        public Status ShowCloseButton { get { return showClose; } set { showClose = value; UpdateButtons(); } }
        public Status ShowHelpButton { get { return showHelp; } set { showHelp = value; UpdateButtons(); } }

        /// <summary>The shown page; setting it raises WizardPageLeave for the old page and WizardPageEnter for the new one.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < 0 || value >= pages.Count || value == selectedIndex) return;
                if (selectedIndex >= 0 && selectedIndex < pages.Count && WizardPageLeave != null)
                    WizardPageLeave(pages[selectedIndex], this);
                selectedIndex = value;
                tabControl.SelectedIndex = value;
                WizardPage page = pages[value];
                if (!string.IsNullOrEmpty(page.CaptionTitle)) Title = page.CaptionTitle;
                subTitleLabel.Text = page.SubTitle;
                if (WizardPageEnter != null) WizardPageEnter(page, this);
                UpdateButtons();
            }
        }

        private void Step(int delta, CancelEventHandler handler)
        {
            CancelEventArgs e = new CancelEventArgs();
            if (handler != null) handler(this, e);
            if (!e.Cancel) SelectedIndex = selectedIndex + delta;
        }

        private void UpdateButtons()
        {
            bool last = selectedIndex >= pages.Count - 1;
            BackButton.Enabled = enableBack != Status.No && (enableBack == Status.Yes || selectedIndex > 0);
            NextButton.Enabled = enableNext != Status.No && (enableNext == Status.Yes || !last);
            FinishButton.Enabled = enableFinish != Status.No;
            CancelButton.Enabled = enableCancel != Status.No;
            HelpButton.Enabled = enableHelp != Status.No;
            CancelButton.Visible = showCancel != Status.No;
            FinishButton.Visible = showFinish != Status.No;
            CloseButton.Visible = showClose == Status.Yes;
            HelpButton.Visible = showHelp == Status.Yes;
        }
    }
}
