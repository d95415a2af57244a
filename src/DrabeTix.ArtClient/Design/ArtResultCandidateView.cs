/*
 * Shows the art-result document of whichever candidate is current in the candidate data source.
 * The CandidateView base calls OnCandidateActivated when the binding position moves, and
 * OnCandidateUpdated when the current candidate's list entry changes. Both lead to
 * OnCandidateUpdate, which takes the candidate's art-result document source as this view's
 * DocumentDataSource. It then hands that source and the candidate source to an ArtResult info
 * adapter that renders into the embedded browser. On disposal the adapter is cleared and set to
 * null, and OnCandidateUpdate checks for that null before using it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.ArtClient.Adapters.InfoLineAdapter;   
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml;
using DrabeTix.Ide;

namespace DrabeTix.ArtClient.Design
{
	public class ArtResultCandidateView : CandidateView
    {
        /// <summary>
        /// Created once in the constructor and set to null on disposal; every refresh goes through
        /// it.
        /// </summary>
        private InfoAdapter infoAdapter;
        private System.ComponentModel.Container components = null;

        public ArtResultCandidateView() : this(ContextMenuEntries.None)
        {
        }

        public ArtResultCandidateView(ContextMenuEntries contextMenuEntries) : base()
        {
            // This call is required by the Windows.Forms Designer
            InitializeComponent();

            // The adapter draws into the browser of this view's ImageInfoControl, and
            // contextMenuEntries is passed through to it unchanged (None for the parameterless
            // constructor).
            this.infoAdapter = new ArtResult(this.ImageInfoControl.InfoControl.Browser, contextMenuEntries);
            // Hooking Disposed lets the adapter be cleared when the control goes away, without
            // changing the designer-style Dispose override.
            this.Disposed += new EventHandler(ArtResultCandidateControl_Disposed);
        }

        /// <summary>
        /// Public way to show a candidate directly. It uses the adapter without a null check, so it
        /// must only be called before the control is disposed.
        /// </summary>
        public void SetCurrentCandidate(CandidateBindingViewProxy item)
        {
            this.DocumentDataSource = item.DocumentDataSourceArtResult;
            infoAdapter.SetData(this.CandidateDataSource, this.DocumentDataSource);
        }

        private void ArtResultCandidateControl_Disposed(object sender, EventArgs e)
        {
            // Clear runs only if the adapter still exists; the field is nulled either way, so a
            // second Disposed event does nothing.
            if (infoAdapter != null)
            {
                infoAdapter.Clear();
            }
            infoAdapter = null;
        }

        protected override void OnCandidateActivated(CandidateBindingViewProxy item)
        {
            OnCandidateUpdate(item);
        }

        protected override void OnCandidateUpdated(CandidateBindingViewProxy item, System.ComponentModel.ListChangedEventArgs e)
        {
            // Only adds, deletes, moves, whole-item changes and changes to the art-result property
            // refresh; other property changes are ignored.
            if (e.ListChangedType == ListChangedType.ItemAdded
                || e.ListChangedType == ListChangedType.ItemDeleted
                || e.ListChangedType == ListChangedType.ItemMoved
                || (e.ListChangedType == ListChangedType.ItemChanged && (e.PropertyDescriptor == null || e.PropertyDescriptor.Name == CandidateBindingViewProxy.ArtResultPropertyName)))
            {
                OnCandidateUpdate(item);
            }
        }

        /// <summary>
        /// Shared by activation and update. The DocumentDataSource is always replaced, but the
        /// adapter is fed only while it is still alive.
        /// </summary>
        private void OnCandidateUpdate(CandidateBindingViewProxy item)
        {
            this.DocumentDataSource = item.DocumentDataSourceArtResult;
            if(infoAdapter != null)
                infoAdapter.SetData(this.CandidateDataSource, this.DocumentDataSource);
        }

		#region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
		#endregion
    }   
}
