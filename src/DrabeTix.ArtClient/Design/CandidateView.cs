/*
 * Abstract base for views that follow the current item of a CandidateDataSource. Setting
 * CandidateDataSource detaches from the old source's binding source with Term and attaches to the
 * new one with Init. A position change calls OnCandidateActivated with the current candidate, or
 * clears DocumentDataSource when there is none. A list change reaches OnCandidateUpdated only when
 * its NewIndex equals the current position. Dispose also detaches, so the source keeps no handler
 * pointing at a disposed view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.ArtClient.Adapters.InfoLineAdapter;
using DrabeTix.Art.Repository;
using BELRAVEL.Imaging;
using DrabeTix.Data.Xml;

namespace DrabeTix.ArtClient.Design
{
	public abstract class CandidateView : ImageView, ISupportCandidateDataSource
    {
        /// <summary>
        /// Protected so subclasses can read it, but it should be changed only through the
        /// CandidateDataSource property so the subscriptions stay paired.
        /// </summary>
        protected CandidateDataSource candidateDataSource;
        private System.ComponentModel.Container components = null;

        protected abstract void OnCandidateActivated(CandidateBindingViewProxy item);

        protected abstract void OnCandidateUpdated(CandidateBindingViewProxy item, ListChangedEventArgs e);
        
        public CandidateView() : base()
        {
            // This call is required by the Windows.Forms Designer
            InitializeComponent();         
        }

        /// <summary>
        /// Requires candidateDataSource to be non-null; only the property setter calls it, after
        /// that check.
        /// </summary>
        protected void Init()
        {           
           candidateDataSource.CandidateBindingSource.PositionChanged += new EventHandler(CandidateBindingSource_PositionChanged);
           candidateDataSource.CandidateBindingSource.ListChanged += new ListChangedEventHandler(CandidateBindingSource_ListChanged);
        }

        protected void Term()
        {
            // Newly created delegates remove the earlier ones because delegates compare equal by
            // target and method.
            candidateDataSource.CandidateBindingSource.PositionChanged -= new EventHandler(CandidateBindingSource_PositionChanged);
            candidateDataSource.CandidateBindingSource.ListChanged -= new ListChangedEventHandler(CandidateBindingSource_ListChanged);
        }  

        private void CandidateBindingSource_PositionChanged(object sender, EventArgs e)
        {
            CandidateBindingViewProxy item = candidateDataSource.CurrentCandidate;
            if (item != null)
            {
                OnCandidateActivated(item);
            }
            else
            {
                // With no current candidate, the document shown by the view is cleared rather than
                // left on the previous candidate.
                this.DocumentDataSource = null;
            }        
        }

        private void CandidateBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes to items other than the current one are ignored: an edit at index 3 while
            // the position is 1 is dropped. For a deletion, NewIndex is the removed item's index.
            if (this.candidateDataSource == null || e.NewIndex != this.candidateDataSource.CandidateBindingSource.Position)
                return;

            CandidateBindingViewProxy item = candidateDataSource.CurrentCandidate;
            OnCandidateUpdated(item, e);   
        }

        #region ISupportCandidateDataSource Members

        public CandidateDataSource CandidateDataSource
        {
            get
            {
                return candidateDataSource;
            }
            set
            {
                if (candidateDataSource != null)
                {
                    this.Term();
                }

                candidateDataSource = value;

                if (candidateDataSource != null)
                {
                    this.Init();
                }
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // Detaching here keeps the binding source from calling into this view after
                // disposal.
                if(candidateDataSource != null)
                {
                    this.Term();
                }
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
