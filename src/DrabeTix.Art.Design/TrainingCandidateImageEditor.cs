/*
 * A candidate image editor for training that sets canClose to false, shows a TrainingCandidateView
 * with all context menu entries, and gives documents a training colour schema. On activation it
 * passes the data source's current candidate to the view. CreateTrainingData creates document
 * training data for that candidate. Modified is read from the document data source, and
 * ModifiedChanged is raised whenever the base reports a document change.
 */
using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Design;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide.Plugins.Workbench;
using System;
using System.Drawing;
namespace DrabeTix.Art.Design;
internal class TrainingCandidateImageEditor : CandidateImageEditor, ISupportModified
{
	public TrainingCandidateImageEditor(ArtPlugin plugin, IWorkbench workbench, string title, bool autoCreateEditor) : base(plugin, workbench, title, autoCreateEditor)
	{
        base.canClose = false;
	}
	public void CreateTrainingData()
	{
		// Does nothing without a current candidate or when it already has training data, so
		// repeated calls create the data at most once.
		if (CandidateDataSource != null && CandidateDataSource.CurrentCandidate != null && !CandidateDataSource.CurrentCandidate.HasDocumentDataSourceTraining)
		{
			CandidateDataSource.CurrentCandidate.CreateDocumentDataSourceTraining();
		}
	}
	public void UpdateTitle()
	{
		Workbench.SetEditorName(EditorKey, Title);
	}
	protected override IImageView  CreateInnerControl()
	{
		return new TrainingCandidateView(ContextMenuEntries);
	}
	protected TrainingCandidateView TrainingCandidateControl
	{
		get
		{
			// The cast holds because CreateInnerControl here always builds a
			// TrainingCandidateView.
			return (TrainingCandidateView)InnerControl;
		}
	}
	protected override Icon EditorIcon
	{
		get
		{
			return Properties.Resources.document_train;
		}
	}
	protected override void OnActivated()
	{
		base.OnActivated();
        // set current candidate
		if (CandidateDataSource != null && CandidateDataSource.CurrentCandidate != null)
		{
			TrainingCandidateControl.SetCurrentCandidate(CandidateDataSource.CurrentCandidate);
		}
	}
	protected override void OnDeactivated()
	{
	}
	protected override void OnInnerControlCreated()
	{
		base.OnInnerControlCreated();
		if (ImageControl == null)
			return;
		// Only the first data source that supports a colour schema gets the training schema; the
		// break skips the rest.
		foreach (object dataSource in ImageControl.DocumentDataSources)
		{
			if (dataSource is ISupportColorSchema)
			{
				ISupportColorSchema schemaSource = (ISupportColorSchema)dataSource;
                schemaSource.ColorSchema = new TrainingColorSchema();
				break;
			}
		}
	}

	protected  override ContextMenuEntries ContextMenuEntries 
	{
		get { return ContextMenuEntries.All; }
	}

    #region ISupportModified Members

	public bool Modified
	{
		get
		{
			// Data sources that do not track modification count as unmodified, and the setter
			// ignores assigned values.
			if (DocumentDataSource is ISupportModified)
			{
				ISupportModified modifiedDataSource = (ISupportModified)DocumentDataSource;
				return modifiedDataSource.Modified;  
			}
			return false;
		}
		set
		{
            // do nothing
		}
	}
	public event EventHandler<EventArgs> ModifiedChanged;
    protected override void OnDocumentModified()
	{
		base.OnDocumentModified();
		if (ModifiedChanged != null)
			ModifiedChanged(this, EventArgs.Empty);
	}
    #endregion
}
