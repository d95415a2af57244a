// Stand-in for Crownwood.DotNetMagic.Docking: a docking manager that docks each content in a
// captioned panel at the host form's left, right or bottom edge (or in a small floating window),
// shows and hides it, and saves and loads the layout. No registry serves the library.
namespace Crownwood.DotNetMagic.Docking
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Controls;

    public enum State { Floating, DockTop, DockBottom, DockLeft, DockRight }

    /// <summary>A control managed by the docking manager, with its caption and size.</summary>
    public class Content
    {
        internal Control Host;
        public Content(Control control, string title) { Control = control; Title = title; FullTitle = title; }
        public Control Control { get; private set; }
        public string Title { get; set; }
        public string FullTitle { get; set; }
        public bool CaptionBar { get; set; }
        public bool CloseButton { get; set; }
        public bool HideButton { get; set; }
        public Size DisplaySize { get; set; }
        public Point DisplayLocation { get; set; }
        public State State { get; internal set; }
        public bool Visible { get; internal set; }
        public string UniqueName { get; set; }
        public Size FloatingSize { get; set; }
        public Size AutoHideSize { get; set; }
        /// <summary>The stand-in docks contents at the edges and never slides them out, so none is auto-hidden.</summary>
        public bool IsAutoHidden { get { return false; } }

        /// <summary>Brings the content (its docked panel or window once added) in front of its siblings.</summary>
        public void BringToFront()
        {
            if (Host != null) Host.BringToFront(); else Control.BringToFront();
        }
    }

    public class ContentCollection : CollectionBase
    {
        public Content this[int index] { get { return (Content)List[index]; } }
        public Content Add(Control control, string title)
        {
            Content content = new Content(control, title);
            List.Add(content);
            return content;
        }
        public void Remove(Content content)
        {
            List.Remove(content);
            if (content.Host != null && content.Host.Parent != null) content.Host.Parent.Controls.Remove(content.Host);
        }
    }

    /// <summary>A window that shows several contents as tabs.</summary>
    public class WindowContentTabbed : UserControl
    {
        public Crownwood.DotNetMagic.Controls.TabControl TabControl { get; set; }
    }

    public class DockingManager : IDisposable
    {
        public delegate void ContentHandler(Content c, EventArgs cea);
        public delegate void ContentHidingHandler(Content c, System.ComponentModel.CancelEventArgs cea);
        public delegate void ContextMenuHandler(ContentCollection cc, ContextMenuStrip cms, System.ComponentModel.CancelEventArgs cea);
        /// <summary>Raised before a content hides; cancelling keeps it shown.</summary>
        public event ContentHidingHandler ContentHiding;
        /// <summary>Raised before the menu of a caption (one entry per content to show or hide it) opens.</summary>
        public event ContextMenuHandler ContextMenu;
        public bool AutoResize { get; set; }
        public bool AllowResize { get; set; }
        public delegate void TabControlCreatedHandler(Crownwood.DotNetMagic.Controls.TabControl tabControl);
        public event ContentHandler ContentHidden;
        public event ContentHandler ContentShown;
        public event TabControlCreatedHandler TabControlCreated;

        private readonly ContainerControl host;
        private readonly ContentCollection contents = new ContentCollection();

        public DockingManager(ContainerControl host, VisualStyle style) { this.host = host; Style = style; }

        public ContentCollection Contents { get { return contents; } }
        public Control InnerControl { get; set; }
        public Control OuterControl { get; set; }
        public VisualStyle Style { get; set; }
        public bool AllowFloating { get; set; }
        public bool AllowRedocking { get; set; }
        public bool AllowTabbed { get; set; }

        /// <summary>Docks the content at the edge the state names (or floats it) and shows it.</summary>
        public void AddContentWithState(Content content, State state)
        {
            content.State = state;
            Size size = content.DisplaySize;
            if (state == State.Floating)
            {
                Form form = new Form { Text = content.Title, ShowInTaskbar = false, Owner = host as Form };
                form.Size = size.IsEmpty ? new Size(300, 200) : size;
                form.FormClosing += delegate(object s, FormClosingEventArgs e) { e.Cancel = true; HideContent(content); };
                content.Control.Dock = DockStyle.Fill;
                form.Controls.Add(content.Control);
                content.Host = form;
            }
            else
            {
                Panel panel = new Panel();
                panel.Dock = state == State.DockLeft ? DockStyle.Left : state == State.DockRight ? DockStyle.Right
                    : state == State.DockTop ? DockStyle.Top : DockStyle.Bottom;
                if (panel.Dock == DockStyle.Left || panel.Dock == DockStyle.Right)
                    panel.Width = size.Width > 0 ? size.Width : 200;
                else
                    panel.Height = size.Height > 0 ? size.Height : 150;
                content.Control.Dock = DockStyle.Fill;
                panel.Controls.Add(content.Control);
                if (content.CaptionBar)
                {
                    Label caption = new Label { Text = content.FullTitle, Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
                    if (content.CloseButton)
                        caption.DoubleClick += delegate { HideContent(content); };
                    caption.MouseUp += delegate(object s, MouseEventArgs e) { if (e.Button == MouseButtons.Right) ShowContextMenu(caption, e.Location); };
                    panel.Controls.Add(caption);
                }
                host.Controls.Add(panel);
                // Docked panels sit inside the outer bars and around the inner (fill) control.
                host.Controls.SetChildIndex(panel, 0);
                if (InnerControl != null) InnerControl.BringToFront();
                content.Host = panel;
            }
            ShowContent(content);
        }

        public void ShowContent(Content content)
        {
            if (content.Host == null || (content.Visible && content.Host.Visible)) return;
            content.Host.Visible = true;
            content.Visible = true;
            if (ContentShown != null) ContentShown(content, EventArgs.Empty);
        }

        public void HideContent(Content content)
        {
            if (content.Host == null || !content.Visible) return;
            System.ComponentModel.CancelEventArgs hiding = new System.ComponentModel.CancelEventArgs();
            if (ContentHiding != null) ContentHiding(content, hiding);
            if (hiding.Cancel) return;
            content.Host.Visible = false;
            content.Visible = false;
            if (ContentHidden != null) ContentHidden(content, EventArgs.Empty);
        }

        private void ShowContextMenu(Control caption, Point location)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (Content each in contents)
            {
                Content content = each;
                ToolStripMenuItem item = new ToolStripMenuItem(content.Title);
                item.Checked = content.Visible;
                item.Click += delegate { if (content.Visible) HideContent(content); else ShowContent(content); };
                menu.Items.Add(item);
            }
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            if (ContextMenu != null) ContextMenu(contents, menu, e);
            if (!e.Cancel && menu.Items.Count > 0) menu.Show(caption, location);
        }

        /// <summary>Takes the docked panels and floating windows of the contents away.</summary>
        public void Dispose()
        {
            foreach (Content content in contents)
            {
                if (content.Host == null) continue;
                if (content.Host.Parent != null) content.Host.Parent.Controls.Remove(content.Host);
                if (content.Host is Form) content.Host.Dispose();
                content.Host = null;
            }
        }

        /// <summary>Writes the layout (see SaveConfigToArray) to an XML writer.</summary>
        public void SaveConfigToXml(XmlWriter writer)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(SaveConfigToArray(Encoding.UTF8)));
            doc.DocumentElement.WriteTo(writer);
            writer.Flush();
        }

        /// <summary>Reads a layout written by SaveConfigToXml from the reader's current element.</summary>
        public void LoadConfigFromXml(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            LoadConfigFromArray(Encoding.ASCII.GetBytes(doc.OuterXml));
        }

        /// <summary>Writes each content's title, visibility and size as XML text.</summary>
        public byte[] SaveConfigToArray(Encoding encoding)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("DockingConfig");
                foreach (Content content in contents)
                {
                    writer.WriteStartElement("Content");
                    writer.WriteAttributeString("Title", content.Title);
                    writer.WriteAttributeString("Visible", content.Visible ? "1" : "0");
                    Size size = content.Host != null ? content.Host.Size : content.DisplaySize;
                    writer.WriteAttributeString("Width", size.Width.ToString());
                    writer.WriteAttributeString("Height", size.Height.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return encoding.GetBytes(text.ToString());
        }

        /// <summary>Reads text written by SaveConfigToArray and applies it to the contents of the same title.</summary>
        public void LoadConfigFromArray(byte[] config)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.ASCII.GetString(config));
            foreach (XmlElement element in doc.DocumentElement.SelectNodes("Content"))
            {
                foreach (Content content in contents)
                {
                    if (content.Title != element.GetAttribute("Title")) continue;
                    if (content.Host != null && content.State != State.Floating)
                    {
                        if (content.Host.Dock == DockStyle.Left || content.Host.Dock == DockStyle.Right)
                            content.Host.Width = int.Parse(element.GetAttribute("Width"));
                        else
                            content.Host.Height = int.Parse(element.GetAttribute("Height"));
                    }
                    if (element.GetAttribute("Visible") == "1") ShowContent(content); else HideContent(content);
                }
            }
        }
    }
}
