using System;
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.ArtClient.Adapters.InfoLineAdapter;

namespace DrabeTix.ArtClient.Design {

    /// <summary>
    /// Image viewer for pattern set samples.
    /// </summary>
    public class TrainingCandidateView : CandidateView {

        /// <summary>
        /// Created in the constructor and set to null once the control is disposed.
        /// </summary>
        private Training infoAdapter;
        private IContainer components;

        public TrainingCandidateView(): this(ContextMenuEntries.None) {
        }
        public TrainingCandidateView(ContextMenuEntries contextMenuEntries)
            : base() {
            this.InitializeComponent();

            // Bound to the browser of the info control created by the base ImageView.
            this.infoAdapter = new Training(this.ImageInfoControl.InfoControl.Browser, contextMenuEntries);
            this.Disposed+=new EventHandler(TrainingCandidateControl_Disposed);
        }

        public void SetCurrentCandidate(CandidateBindingViewProxy item) {
            // Assigned before SetData because SetData receives DocumentDataSource; reversing the
            // order would hand it the previous candidate's source. Unlike OnCandidateUpdate, this
            // never creates the training source.
            this.DocumentDataSource = item.DocumentDataSourceTraining;
            this.infoAdapter.SetData(this.CandidateDataSource, DocumentDataSource);
        }

        /// <summary>
        /// Event handler, when the Control is disposed and needs to be cleaned up.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void TrainingCandidateControl_Disposed(object sender, EventArgs e) {
            // Guards against clearing twice; the field is nulled right after.
            if (this.infoAdapter!=null) {
                this.infoAdapter.Clear();
            }
            this.infoAdapter = null;
        }

        /// <summary>
        /// Mittels Überschreiben kann auf Aktionen Anwender reagiert werden.
        /// 
        /// implements <see cref="CandidateView{T}.OnCandidateActivated"/>
        /// </summary>
        /// <param name="item">(<see cref="CandidateBindingViewProxy">CandidateBindingViewProxy</see>) -  The item that was activated.</param>
        protected override void OnCandidateActivated(CandidateBindingViewProxy item) {
            // Activation is handled the same way as a relevant update.
            this.OnCandidateUpdate(item);
        }

        /// <summary>
        /// mittels überschreiben kann auf Aktionen Anwender reagiert werden.
        /// </summary>
        /// <param name="item">(<see cref="CandidateBindingViewProxy">CandidateBindingViewProxy</see>) -  The item that will be updated.</param>
        protected void OnCandidateUpdate(CandidateBindingViewProxy item) {
            // A training source is created only when the item has an ArtResult and does not have
            // one yet.
            bool createDoc = true;
            if (item.ArtResult==null) {
                createDoc = false;
            }

            if (!item.HasDocumentDataSourceTraining&createDoc) {
                item.CreateDocumentDataSourceTraining();
            }

            // Assigned even when nothing was created, so the view always follows the item's
            // current training source.
            this.DocumentDataSource = item.DocumentDataSourceTraining;
            this.infoAdapter.SetData(this.CandidateDataSource, DocumentDataSource);
        }

        /// <summary>
        /// Mittels Überschreiben kann auf Aktionen Anwender reagiert werden.
        /// 
        /// Overrides <see cref="CandidateView{T}.OnCandidateUpdated"/>
        /// </summary>
        /// <param name="item">(<see cref="CandidateBindingViewProxy">CandidateBindingViewProxy</see>) -  Participating item</param>
        /// <param name="e">(<see cref="ListChangedEventArgs">ListChangedEventArgs</see>) -  Event Arguments</param>
        /// <remarks>
        /// update the image view (image index change only - no navigation relevant change)
        /// </remarks>
        protected override void OnCandidateUpdated(CandidateBindingViewProxy item, ListChangedEventArgs e) {
            // Only additions, deletions, moves, whole-item changes and changes to the two
            // data-source properties refresh the view; other property changes are ignored.
            // PropertyDescriptor is read only for ItemChanged.
            if (e.ListChangedType==ListChangedType.ItemAdded
                || e.ListChangedType==ListChangedType.ItemDeleted
                || e.ListChangedType==ListChangedType.ItemMoved
                || (e.ListChangedType==ListChangedType.ItemChanged && (e.PropertyDescriptor==null
                                                                      || e.PropertyDescriptor.Name==CandidateBindingViewProxy.DocumentDataSourceTrainingPropertyName
                                                                      || e.PropertyDescriptor.Name==CandidateBindingViewProxy.DocumentDataSourceArtResultPropertyName))) {

                this.OnCandidateUpdate(item);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
