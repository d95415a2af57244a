/*
 * Windows Forms dialog that browses a SharePoint site through its Webs and Lists web services and
 * lets the user pick a list. The chosen list is returned as SelectedItemInformation, with Url set
 * to the site text. ReadSiteInformation fills the ListView with an up item, one item per sub-site
 * and one per list. Lists are built once into ListItems, with their ListInformation in Tag, and
 * then shown through the format filter. ExecuteAction decides per selected item whether to return
 * a list, go up a level or open a sub-site. Set StartupItemInformation before the form loads to
 * open its site and preselect its list by title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.SharePoint.Adapter
{
    /// <summary>
    /// Provides a dialog to select SharePoint lists
    /// </summary>
    public partial class SelectSharePointListDialog : Form
    {
        /// <summary>
        /// Service proxies whose Url is repointed to the current site's .asmx endpoints before each
        /// call. TestConnection also repoints websWS.
        /// </summary>
        private SharepointLists.Lists listsWS = new DrabeTix.SharePoint.Adapter.SharepointLists.Lists();
        private SharepointWebs.Webs websWS = new DrabeTix.SharePoint.Adapter.SharepointWebs.Webs();
        /// <summary>
        /// Downloads site and list icons, and each constructor gives it the same credentials as
        /// listsWS.
        /// </summary>
        private WebClient webClient = new WebClient();
        private string url = string.Empty;
        /// <summary>
        /// Formats to show. When it is empty, every list is shown whatever the show-all box says.
        /// </summary>
        private List<ListFormat> filterList = new List<ListFormat>();
        /// <summary>
        /// Shared by all three ListView image properties. Index 0 is the up arrow and index 1 the
        /// site icon after a reload, with list icons appended after them. A non-reload keeps the
        /// images, so cached items' indices stay valid.
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// Results of the last GetListCollection and GetWebCollection, reused when
        /// ReadSiteInformation runs without reload.
        /// </summary>
        private XmlNode list;
        private XmlNode web;
        /// <summary>
        /// Every list item built for the current site, including filtered-out ones, so the show-all
        /// toggle can redisplay them without server calls.
        /// </summary>
        private List<ListViewItem> ListItems = new List<ListViewItem>();

        /// <summary>
        /// Gets the selected list information object.
        /// </summary>
        public ListInformation SelectedItemInformation { get; private set; }

        /// <summary>
        /// Gets or sets the startup list information object.
        /// </summary>
        public ListInformation StartupItemInformation { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSharePointListDialog"/> class.
        /// </summary>
        /// <param name="filters">The filters.</param>
        public SelectSharePointListDialog(ListFormat[] filters)
        {
            Init(filters);
            // The current Windows user's network credentials serve both services and the icon
            // downloads.
            listsWS.Credentials = CredentialCache.DefaultNetworkCredentials;
            websWS.Credentials = CredentialCache.DefaultNetworkCredentials;

            webClient.Credentials = listsWS.Credentials;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSharePointListDialog"/> class.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        public SelectSharePointListDialog(ListFormat[] filters, string user, string password)
        {
            Init(filters);

            if (user == null) user = string.Empty;
            if (password == null) password = string.Empty;

            if (user.IndexOf(@"\") != -1)
            {
                string[] seg = user.Split(new char[] { '\\' });
                if (seg.Length == 2)
                {
                    listsWS.Credentials = new NetworkCredential(seg[1], password, seg[0]);
                    websWS.Credentials = new NetworkCredential(seg[1], password, seg[0]);
                }
            } else
            {
                listsWS.Credentials = new NetworkCredential(user, password);
                websWS.Credentials = new NetworkCredential(user, password);
            }

            webClient.Credentials = listsWS.Credentials;
        }

        /// <summary>
        /// Must run first in each constructor, since the controls exist only after
        /// InitializeComponent. A null filters array leaves the filter empty.
        /// </summary>
        private void Init(ListFormat[] filters)
        {
            InitializeComponent();
            if (filters != null)
                filterList.AddRange(filters);

            imageList = new ImageList();
            listView1.SmallImageList = imageList;
            listView1.LargeImageList = imageList;
            listView1.StateImageList = imageList;
        }

        private void SelectSharePointListDialog_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                cbShowAll.Enabled = false;

                // The startup site is opened only when the startup item has a title, because
                // MarkPreSelectedItem searches by that title.
                if (StartupItemInformation != null && !string.IsNullOrEmpty(StartupItemInformation.Title))
                {
                    SitetextBox.Text = StartupItemInformation.Url;

                    // check if user has access to startup site
                    if (!TestConnection(StartupItemInformation))
                    {
                        MessageBox.Show(Properties.Resources.YouAreNotAuthorizedToAccessTheSharePointServer, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Close();
                        DialogResult = DialogResult.None;
                        return;
                    }

                    if (!string.IsNullOrEmpty(StartupItemInformation.Url))
                    {
                        this.ReadSiteInformation(StartupItemInformation.Url);
                        // If the filter hides the list, checking show-all rebuilds the view from
                        // the caches through cbShowAll_CheckedChanged and the search repeats. If
                        // it still fails, unchecking filters the view again.
                        if (!MarkPreSelectedItem())
                        {
                            cbShowAll.Checked = true;
                            if (!MarkPreSelectedItem()) cbShowAll.Checked = false;
                        }
                    }
                }
                else
                {
                    SitetextBox.Focus();
                    SitetextBox.Select(SitetextBox.Text.Length, 0);
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception)
            {
                // Any failure while loading closes the dialog.
                this.Close();
            } finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private bool MarkPreSelectedItem()
        {
            // FindItemWithText returns the first item whose text begins with the title, searching
            // from index 0 and ignoring subitems.
            ListViewItem item = listView1.FindItemWithText(StartupItemInformation.Title, false, 0);
            if (item == null) return false;

            listView1.Select();
            listView1.Focus();
            item.Selected = true;
            item.EnsureVisible();
            return true;

        }

        private bool TestConnection(ListInformation listInformation)
        {
            if (listInformation == null) return false;
            return TestConnection(listInformation.Url);
        }

        /// <summary>
        /// Strips one trailing slash, then succeeds if the site's webs service returns its web
        /// collection. Any exception, including one from a null url, yields false, and websWS is
        /// left pointing at that site.
        /// </summary>
        private bool TestConnection(string url)
        {
            try
            {
                if (url.LastIndexOf(@"/") == url.Length - 1) url = url.Remove(url.LastIndexOf(@"/"));
                this.websWS.Url = url + "/_vti_bin/webs.asmx";
                XmlNode ws = this.websWS.GetWebCollection();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ReadSiteInformation(string siteUri)
        {
            ReadSiteInformation(siteUri, true);
        }

        /// <summary>
        /// With reload true, the site is tested, its webs, lists and icons are fetched anew, and
        /// the caches are replaced. With reload false, only the view is rebuilt from web, list and
        /// ListItems, which the show-all box relies on. The finally block re-evaluates the OK
        /// button on every path, including the early returns.
        /// </summary>
        private void ReadSiteInformation(string siteUri, bool reload)
        {
            Cursor.Current = Cursors.WaitCursor;
            cbShowAll.Enabled = false;
            bool inUpdate = false;

            try
            {
                listView1.Items.Clear();
                if (reload)
                {
                    ListItems.Clear();
                    imageList.Images.Clear();
                    imageList.Images.Add(Properties.Resources.nav_up_green);
                }
                // Added first on every call; ExecuteAction recognises it by Name, not by its text.
                ListViewItem nav_UpButton = new ListViewItem();
                nav_UpButton.Text = "..                       ";
                nav_UpButton.Name = "Nav_BackButton";
                nav_UpButton.ImageIndex = 0;
                listView1.Items.Add(nav_UpButton);

                if (string.IsNullOrEmpty(SitetextBox.Text))
                {
                    MessageBox.Show(Properties.Resources.UrlError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    SitetextBox.Focus();
                    return;
                }

                if (reload)
                {
                    // check if user has access to the site
                    if (!TestConnection(SitetextBox.Text))
                    {
                        MessageBox.Show(Properties.Resources.YouAreNotAuthorizedToAccessTheSharePointServer, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        listView1.Items.Clear();
                        if (SelectedItemInformation != null)
                        {
                            SelectedItemInformation.Url = SitetextBox.Text;
                            SelectedItemInformation.DefaulViewURL = string.Empty;
                        }
                        EnableDisableOKButton();
                        return;
                    }
                }

                listView1.BeginUpdate();
                inUpdate = true;

                if (siteUri.LastIndexOf(@"/") == siteUri.Length - 1) siteUri = siteUri.Remove(siteUri.LastIndexOf(@"/"));

                listsWS.Url = siteUri + "/_vti_bin/lists.asmx";
                websWS.Url = siteUri + "/_vti_bin/webs.asmx";

                if (reload || web == null)
                    web = websWS.GetWebCollection();

                #region Get Web Icon

                // The site icon must follow the up arrow so it lands at index 1, which every
                // sub-site item uses. A failed download falls back to a bundled image to keep that
                // index.
                if (reload)
                {
                    try
                    {
                        byte[] b = webClient.DownloadData(siteUri + "/_layouts/images/stsicon.gif");
                        if (b != null)
                        {
                            imageList.Images.Add(Byte2Bitmap(b));
                        }
                        else imageList.Images.Add(Properties.Resources.folders);
                    }
                    catch (Exception)
                    {
                        imageList.Images.Add(DrabeTix.SharePoint.Adapter.Properties.Resources.folders);
                    }
                }
                #endregion
                // Sub-site items carry no Tag and use their URL as text, which ExecuteAction
                // copies into the site field to navigate.
                foreach (XmlNode subWeb in web)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Text = subWeb.Attributes["Url"].Value;
                    lvi.ImageIndex = 1;
                    listView1.Items.Add(lvi);
                }

                // Lists are fetched and ListItems rebuilt on reload, or when no list collection
                // has been cached yet.
                if (reload || list == null)
                {
                    list = listsWS.GetListCollection();

                    #region Lists
                    foreach (XmlNode l in list)
                    {
                        ListInformation li = new ListInformation(l);
                        ListViewItem lvi = CreateListItem(siteUri, l, li);
                        ListItems.Add(lvi);
                    }

                    #endregion
                }

                foreach (ListViewItem lvi in ListItems)
                {
                    try
                    {
                        ListInformation li = lvi.Tag as ListInformation;
                        // With no filters, every list is shown. Otherwise show-all shows every
                        // list; without it, a list needs a matching format, must not be hidden and
                        // must be clearly identified.
                        if (filterList.Count == 0) listView1.Items.Add(lvi);
                        else
                        {
                            if (cbShowAll.Checked) listView1.Items.Add(lvi);
                            else if (filterList.Contains(li.Format) && !li.Hidden && li.ClearlyIdentified)  listView1.Items.Add(lvi);
                        }
                    } catch (Exception)
                    {
                        continue;
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                listView1.EndUpdate();
                inUpdate = false;

                cbShowAll.Enabled = true;

            }
            catch (Exception ex)
            {
                // EndUpdate runs only if BeginUpdate did, so the view resumes drawing after a
                // service error before the message is shown.
                if (inUpdate) listView1.EndUpdate();
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally
            {
                EnableDisableOKButton();
            }
        }

        /// <summary>
        /// The icon comes from siteUri plus the node's ImageUrl, or a bundled folder image if that
        /// fails. It is appended to imageList, and its position becomes the item's ImageIndex.
        /// </summary>
        private ListViewItem CreateListItem(string siteUri, XmlNode xmlnode, ListInformation info)
        {
            ListViewItem lvi = new ListViewItem();
            lvi.Text = xmlnode.Attributes["Title"].Value;
            lvi.Tag = info;

            try
            {
                byte[] b = webClient.DownloadData(siteUri + xmlnode.Attributes["ImageUrl"].Value);
                if (b != null)
                {
                    imageList.Images.Add(Byte2Bitmap(b));
                }
                else imageList.Images.Add(DrabeTix.SharePoint.Adapter.Properties.Resources.folder);
            }
            catch (Exception)
            {
                imageList.Images.Add(DrabeTix.SharePoint.Adapter.Properties.Resources.folder);
            }

            lvi.ImageIndex = imageList.Images.Count - 1;
            int startPos = siteUri.ToUpper().StartsWith("HTTPS") ? 8 : 7;
            int endPos = siteUri.IndexOf('/', startPos);
            string tmp = endPos > 0 ? siteUri.Substring(0, endPos) : siteUri;
            info.DefaulViewURL = tmp + xmlnode.Attributes["DefaultViewUrl"].Value;

            return lvi;
        }

        /// <summary>
        /// Converts a byte array to a bitmap.
        /// </summary>
        /// <param name="imageBytes">
        /// The source image bytes to convert.
        /// </param>
        /// <returns>
        /// A System.Drawing.Bitmap of the original bitmap
        /// </returns>
        public static Bitmap Byte2Bitmap(byte[] imageBytes)
        {

            MemoryStream memoryByte = new MemoryStream(imageBytes);

            // Bytes that are not a readable image make the Bitmap constructor throw; both callers
            // catch this and use a bundled image.
            Bitmap tempBit = new Bitmap(memoryByte);

            memoryByte.Close();

            return tempBit;

        }

        /// <summary>
        /// Runs for OK, double-click and Enter. A list item ends the dialog with OK and returns the
        /// cached ListInformation itself, its Url overwritten with the site text. The up item moves
        /// one level up, and any other item is a sub-site that gets opened.
        /// </summary>
        private void ExecuteAction()
        {
            if (listView1.SelectedItems.Count < 1)
            {
                MessageBox.Show("Please select a target first.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ListViewItem lvi = listView1.SelectedItems[0];
            if (lvi.Tag is ListInformation)
            {
                SelectedItemInformation = lvi.Tag as ListInformation;
                SelectedItemInformation.Url = SitetextBox.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (lvi.Name == "Nav_BackButton")
            {
                MoveLevelUp();
            }
            else
            {
                SitetextBox.Text = lvi.Text;
                ReadSiteInformation(SitetextBox.Text);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ExecuteAction();
        }

        private void listViewLists_DoubleClick(object sender, EventArgs e)
        {
            ExecuteAction();
        }

        private void listViewLists_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ExecuteAction();
            }
        }

        private void MoveLevelUp()
        {
            int index = SitetextBox.Text.LastIndexOf('/');
            if (index < 1 || SitetextBox.Text[index - 1] == '/') // https://
                return;

            SitetextBox.Text = SitetextBox.Text.Remove(index);
            ReadSiteInformation(SitetextBox.Text);
            // Selecting the first item, the up item, lets repeated Enter keep moving up.
            if (listView1.Items.Count > 0)
                listView1.Items[0].Selected = true;
            listView1.Focus();
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            SitetextBox.Focus();
            ReadSiteInformation(SitetextBox.Text);
        }

        private void SitetextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ReadSiteInformation(SitetextBox.Text);
            }
        }

        /// <summary>
        /// Deselection events are ignored. Selecting a list item stores its information in
        /// SelectedItemInformation and enables OK; any other item disables it.
        /// </summary>
        private void listViewLists_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (!e.IsSelected) return;

            if (listView1.SelectedItems.Count > 0)
            {
                if (listView1.SelectedItems[0].Tag is ListInformation)
                {
                    SelectedItemInformation = listView1.SelectedItems[0].Tag as ListInformation;
                    buttonOK.Enabled = true;
                }
                else
                    buttonOK.Enabled = false;
            }
            else
                buttonOK.Enabled = false;
        }

        /// <summary>
        /// OK is enabled only when the site field is not empty and the selected item carries a
        /// ListInformation.
        /// </summary>
        private void EnableDisableOKButton()
        {
            if (SitetextBox.Text.Length < 1)
            {
                buttonOK.Enabled = false;
                return;
            }

            if (listView1.SelectedItems.Count > 0)
            {
                if (!(listView1.SelectedItems[0].Tag is ListInformation))
                    buttonOK.Enabled = false;
                else
                    buttonOK.Enabled = listView1.SelectedItems.Count > 0;
            }
            else
                buttonOK.Enabled = listView1.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Rebuilds the view from the caches without contacting the server. It also fires when Load
        /// changes the box.
        /// </summary>
        private void cbShowAll_CheckedChanged(object sender, EventArgs e)
        {
            ReadSiteInformation(SitetextBox.Text, false);
            EnableDisableOKButton();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableDisableOKButton();
        }

        private void SitetextBox_TextChanged(object sender, EventArgs e)
        {
            EnableDisableOKButton();
        }
    }
}
