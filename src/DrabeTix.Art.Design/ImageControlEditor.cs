/*
 * Hosts an IImageView inner control as a workbench editor, identified by a new GUID key. The
 * constructor subscribes to the workbench's activation, deactivation, closing and closed events,
 * and each handler acts only on events carrying this key. Create builds the inner control through
 * the overridable CreateInnerControl, wires the center-field adapter and context menu expander,
 * adds the control to the workbench, calls OnInnerControlCreated and shows it. Setting a non-null
 * DocumentDataSource can create the editor on demand, and each modification renames the tab so
 * that an asterisk marks a modified document.
 */
using System;
using System.Drawing;

using DrabeTix.ArtClient;
using Guard = DrabeTix.ArtClient.Utility.Guard;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide.Plugins.Workbench;
using DrabeTix.Art.Design.Properties;


namespace DrabeTix.Art.Design
{
    internal class ImageControlEditor : IEditor, ISupportServices, ISupportDocumentDataSource
    {
        /// <summary>
        /// Backs the GetService, SetService and RemoveService members.
        /// </summary>
        private DrabeTix.Data.Xml.Design.Services services = new DrabeTix.Data.Xml.Design.Services();

        private IWorkbench workbench;
        private string editorKey;
        private string title = string.Empty;
        private bool autoCreateEditor;
        private ArtPlugin artPlugin;
        private ContextMenuStripExpander contextMenuStripExpander;
        private CenterFieldAdapter centerFieldAdapter;
        /// <summary>
        /// Protected so subclasses can block closing; workbench_EditorClosing reads it through
        /// CanClose.
        /// </summary>
        protected bool canClose = true;

        private DrabeTix.ArtClient.Design.IImageView innerControl;

        public ImageControlEditor(ArtPlugin plugin, IWorkbench workbench, string title, bool autoCreateEditor)
        {
            Guard.ArgumentNotNull(workbench, "workbench");

            this.autoCreateEditor = autoCreateEditor;
            this.title = title;
            // A new GUID per instance gives each editor a unique key, which every workbench
            // handler compares against because the events fire for all editors.
            editorKey = Guid.NewGuid().ToString();
            this.workbench = workbench;
            artPlugin = plugin;
            this.workbench.EditorActivated += new EditorEventHandler(EditorActivated);
            this.workbench.EditorDeactivated += new EditorEventHandler(EditorDeactivated);
            this.workbench.EditorClosed += new EditorEventHandler(EditorClosed);
            this.workbench.EditorClosing += new CancelableEditorEventHandler(workbench_EditorClosing);
        }

        ~ImageControlEditor()
        {
            workbench.EditorActivated -= new EditorEventHandler(EditorActivated);
            workbench.EditorDeactivated -= new EditorEventHandler(EditorDeactivated);
            workbench.EditorClosed -= new EditorEventHandler(EditorClosed);
        }

        public void Show()
        {
            // Does nothing until Create has built the inner control.
            if (ExistsEditor)
            {
                workbench.ShowEditor(editorKey);
            }
        }

        public void Create()
        {
            // Calling Create again only brings the existing editor to the front.
            if (ExistsEditor)
            {
                Show();
                return;
            }

            innerControl = CreateInnerControl();
            // If a subclass returns null, nothing is wired or added, and ExistsEditor stays false.
            if (InnerControl == null)
            {
                return;
            }
            centerFieldAdapter = new CenterFieldAdapter(InnerControl.ImageInfoControl.ImageControl);
            InnerControl.ModifiedChanged += new EventHandler<System.EventArgs>(InnerControl_ModifiedChanged);
            contextMenuStripExpander = new ContextMenuStripExpander(InnerControl.ImageInfoControl.ImageControl.BELRAVELControl, ContextMenuEntries);
            // The expander gets whatever data source the new inner control holds at this moment,
            // and is also added to that control's document dispatcher.
            contextMenuStripExpander.DocumentDataSource = this.DocumentDataSource;
            this.ActiveDocumentConsumer.Add(contextMenuStripExpander);
            // Title already includes the asterisk if the current data source reports a
            // modification.
            workbench.AddEditor(InnerControl.Control, Title, editorKey, EditorIcon);

            // The hook runs after the control is in the workbench but before the plugin joins the
            // command bindings and before Show; subclasses use it to set color schemas.
            OnInnerControlCreated();

            ImageControl.CommandBindingObjects.Add(artPlugin);
            Show();
        }

        private void InnerControl_ModifiedChanged(object sender, EventArgs e)
        {
            OnDocumentModified();
        }

        protected virtual DrabeTix.ArtClient.Design.IImageView CreateInnerControl()
        {
            return new DrabeTix.ArtClient.Design.ImageView();
        }

        protected DrabeTix.ArtClient.Design.IImageView InnerControl
        {
            get
            {
                return innerControl;
            }
        }

        protected virtual Icon EditorIcon
        {
            get
            {
                return Resources.document;
            }
        }

        protected virtual ContextMenuEntries ContextMenuEntries
        {
            get
            {
                return ContextMenuEntries.CommonImageEditorEntries;
            }
        }


        public void Close()
        {
            if (ExistsEditor)
            {
                workbench.RemoveEditor(editorKey);
            }
        }

        public string EditorKey
        {
            get
            {
                return editorKey;
            }
        }

        /// <summary>
        /// Active and the other properties that read InnerControl dereference null before Create.
        /// </summary>
        public bool Active
        {
            get
            {
                return InnerControl.IsActive;
            }
        }

        public bool AutoCreateEditor
        {
            get
            {
                return autoCreateEditor;
            }
        }

        public bool ExistsEditor
        {
            get
            {
                return InnerControl != null;
            }
        }

        public string Title
        {
            get
            {
                // With no data source the plain title is used. A source without ISupportModified
                // counts as modified, while one that has it adds the asterisk only when Modified
                // is true. For example, a modified "Sample" becomes "Sample*".
                if ((DocumentDataSource == null) || !((DocumentDataSource is ISupportModified) ? ((ISupportModified)DocumentDataSource).Modified : true))
                {
                    return title;
                }
                else
                {
                    return String.Format("{0}*", title);
                }
            }
        }

        /// <summary>
        /// Always the title as given, without the modification asterisk.
        /// </summary>
        public string PlainTitle
        {
            get
            {
                return title;
            }
        }

        public DrabeTix.ArtClient.Design.ImageInfoControl ImageInfoControl
        {
            get
            {
                return innerControl.ImageInfoControl;
            }
        }


        public bool CanClose
        {
            get
            {
                return canClose;
            }
            set
            {
                canClose = value;
            }
        }

        #region ISupportServices Members

        public T GetService<T>()
        {
            return services.GetService<T>();
        }

        public void SetService<T>(object service)
        {
            services.SetService<T>(service);
        }

        public void RemoveService<T>()
        {
            services.RemoveService<T>();
        }

        #endregion

        protected IWorkbench Workbench
        {
            get
            {
                return workbench;
            }
        }

        protected virtual void OnActivated()
        {
            // Hands this editor's document data source to the inner control's dispatcher;
            // overrides must call base to keep this.
            InnerControl.ActiveDocumentConsumer.DocumentDataSource = DocumentDataSource;
        }

        protected virtual void OnInnerControlCreated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        protected virtual void OnClosed()
        {
            // If Create never built an inner control, there is nothing to detach or dispose.
            if (InnerControl != null)
            {
                InnerControl.ActiveDocumentConsumer.DocumentDataSource = null;
                InnerControl.ModifiedChanged -= new EventHandler<System.EventArgs>(InnerControl_ModifiedChanged);
                if (centerFieldAdapter != null)
                {
                    centerFieldAdapter.Dispose();
                }
            }
        }


        #region ISupportDocumentDataSource Members

        public DocumentDataSourceDispatcher ActiveDocumentConsumer
        {
            get
            {
                return InnerControl.ActiveDocumentConsumer;
            }
        }

        public DrabeTix.Data.Xml.Design.ImageControl ImageControl
        {
            get
            {
                return InnerControl.ImageInfoControl.ImageControl;
            }
        }
        #endregion


        private void EditorClosed(object sender, EditorEventArgs e)
        {
            // Closed events arrive for every editor, so only this editor's key triggers cleanup.
            if (e.EditorKey.Equals(editorKey))
            {
                OnClosed();
                // All four workbench handlers are removed, so a closed instance no longer reacts
                // to workbench events.
                workbench.EditorActivated -= new EditorEventHandler(EditorActivated);
                workbench.EditorDeactivated -= new EditorEventHandler(EditorDeactivated);
                workbench.EditorClosed -= new EditorEventHandler(EditorClosed);
                workbench.EditorClosing -= new CancelableEditorEventHandler(workbench_EditorClosing);
            }
        }

        private void EditorActivated(object sender, EditorEventArgs e)
        {
            if (e.EditorKey.Equals(editorKey))
            {
                InnerControl.IsActive = true;
                OnActivated();
            }
        }

        private void EditorDeactivated(object sender, EditorEventArgs e)
        {
            if (e.EditorKey.Equals(editorKey))
            {
                InnerControl.IsActive = false;
                OnDeactivated();
            }
        }


        protected void CheckAutoCreate()
        {
            // An editor is created only when auto-create was requested and none exists yet.
            if (autoCreateEditor && !ExistsEditor)
            {
                Create();
            }
        }

        private void Document_Changed(object sender, EventArgs e)
        {
            workbench.SetEditorName(EditorKey, Title);
            OnDocumentModified();
        }

        private void workbench_EditorClosing(object sender, CancelableEditorEventArgs e)
        {
            if (!e.EditorKey.Equals(editorKey))
            {
                return;
            }
            if (!CanClose)
            {
                // Cancel is only ever set here, never reset, so a cancellation from another
                // handler stands.
                e.Cancel = true;
            }
        }

        protected virtual void OnDocumentModified()
        {
            // Renames the tab so the asterisk in Title follows the modified state; subclasses
            // extend this to raise their own notifications.
            workbench.SetEditorName(EditorKey, Title);
        }

        #region ISupportDocumentDataSource Members

        public DrabeTix.Data.Xml.Design.IDocumentDataSource DocumentDataSource
        {
            get
            {
                return InnerControl.DocumentDataSource;
            }
            set
            {
                // A non-null value first creates the inner control when autoCreateEditor is set,
                // because the assignment below dereferences it; assigning null never creates one.
                if (value != null)
                {
                    CheckAutoCreate();
                }
                InnerControl.DocumentDataSource = value;
                // The rename comes after the assignment so that Title reflects the new source's
                // modified state.
                workbench.SetEditorName(EditorKey, Title);
            }
        }

        #endregion
    }
}
