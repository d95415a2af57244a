using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide;

namespace DrabeTix.ArtClient.Design {

    /// <summary>
    /// Image view
    /// </summary>
    public class ImageView : UserControl, IImageView, ISupportDocumentDataSource, ISupportModified, ICommandForwarder {

        private IDocumentDataSource documentDataSource;
        private bool active;
        private List<object> commandBindingObjects;
        private IContainer components;
        private ImageInfoControl imageInfoControl;
        /// <summary>
        /// Receives the data source only from the DocumentDataSource setter, and only while
        /// IsActive is true.
        /// </summary>
        private DocumentDataSourceDispatcher activeDocumentConsumer = new DocumentDataSourceDispatcher();

        public ImageView() {
            this.InitializeComponent();
            this.commandBindingObjects = new List<object>();
        }

        public ImageInfoControl ImageInfoControl {
            get { return this.imageInfoControl; }
        }
        public Control Control {
            get { return this; }
        }

        public DocumentDataSourceDispatcher ActiveDocumentConsumer {
            get { return this.activeDocumentConsumer; }
        }

        public bool IsActive {
            get { return this.active; }
            set {
                // Returning on an unchanged value keeps the two binding objects from being added
                // twice or removed when absent.
                if (this.active==value) return;
                if (this.active) {
                    // Removes exactly the pair added on activation, before the flag flips, so the
                    // list holds them only while active.
                    this.commandBindingObjects.Remove(this.imageInfoControl);
                    this.commandBindingObjects.Remove(this.imageInfoControl.ImageControl);
                }

                this.active = value;

                if (this.active) {
                    this.commandBindingObjects.Add(this.imageInfoControl);
                    this.commandBindingObjects.Add(this.imageInfoControl.ImageControl);
                }
            }            
        }

        /// <summary>
        /// Gets or sets the document data source.
        /// </summary>
        /// <value>The document data source.</value>
        public IDocumentDataSource DocumentDataSource {
            get { return this.documentDataSource; }
            set {
                // Unsubscribing must happen before the field is replaced, because
                // TermDocumentDataSource reads the property; reversing the order would detach from
                // the new source and leave the old one attached.
                if (this.DocumentDataSource != null) {
                    this.TermDocumentDataSource();
                }

                this.documentDataSource = value;

                // Runs after the assignment so InitDocumentDataSource subscribes to the new
                // source; a null value leaves the view with no subscription.
                if (this.DocumentDataSource != null) {
                    this.InitDocumentDataSource();
                }

                // The image control shares the same source, including null.
                if (this.imageInfoControl!=null) {
                    this.ImageInfoControl.ImageControl.DocumentDataSource = this.DocumentDataSource;
                }

                // An inactive view leaves the dispatcher unchanged.
                if (this.IsActive) ActiveDocumentConsumer.DocumentDataSource = this.DocumentDataSource;

                // notify that the modified flag might have been change
                if (this.ModifiedChanged != null) {
                    // Raised on every assignment, even of the same value, since Modified now reads
                    // from the new source or returns false.
                    this.ModifiedChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// gets called, whenever the document data source is exchanged and the a document
        /// data source was already present.
        /// </summary>
        protected virtual void TermDocumentDataSource() {
            // An override that skips the base call leaves this handler attached to the old source.
            if (this.DocumentDataSource is ISupportModified) {
                ISupportModified supportModified = (ISupportModified)this.DocumentDataSource;
                supportModified.ModifiedChanged -= supportModified_ModifiedChanged;
            }
        }

        /// <summary>
        /// gets called, whenever the document data source is exchanged.
        /// </summary>
        protected virtual void InitDocumentDataSource() {
            if (this.DocumentDataSource is ISupportModified) {
                ISupportModified supportModified = (ISupportModified)this.DocumentDataSource;
                supportModified.ModifiedChanged += supportModified_ModifiedChanged;
            }
        }

        /// <summary>
        /// impelements <see cref="ISupportModified"/>
        /// Handles the ModifiedChanged event of the supportModified control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void supportModified_ModifiedChanged(object sender, EventArgs e) {
            // Re-raised with the view as sender, so listeners see the view and not the data
            // source.
            if (this.ModifiedChanged!=null) {
                this.ModifiedChanged(this, e);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ISupportModified"/> is modified.
        /// </summary>
        public bool Modified {
            get {
                // False when there is no source or it does not implement ISupportModified.
                if (this.DocumentDataSource is ISupportModified) {
                    ISupportModified supportModified = (ISupportModified)this.DocumentDataSource;
                    return supportModified.Modified;
                }
                return false;
            }
            set {
                // Without an ISupportModified source the value is dropped.
                if (this.DocumentDataSource is ISupportModified) {
                    ISupportModified supportModified = (ISupportModified)this.DocumentDataSource;
                    supportModified.Modified = value;
                }
            }
        }

        /// <summary>
        /// Notification when the dirty flag of the document changes.
        /// </summary>
        public event EventHandler<EventArgs> ModifiedChanged;

        /// <summary>
        /// Gets a collection, where child elements are objects for which to call implemented command bindings.
        /// </summary>
        public List<object> CommandBindingObjects {
            // The live list kept up to date by IsActive; callers' edits change the same list.
            get { return this.commandBindingObjects; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.imageInfoControl = new ImageInfoControl();
            this.SuspendLayout();
            // 
            // imageInfoControl
            // 
            this.imageInfoControl.BackColor = SystemColors.Control;
            this.imageInfoControl.Dock = DockStyle.Fill;
            this.imageInfoControl.Location = new Point(0, 0);
            this.imageInfoControl.Name = "imageInfoControl";
            this.imageInfoControl.Size = new Size(435, 352);
            this.imageInfoControl.TabIndex = 0;
            // 
            // ImageView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.imageInfoControl);
            this.Name = "ImageControl";
            this.Size = new Size(435, 352);
            this.ResumeLayout(false);
        }

    }
}
