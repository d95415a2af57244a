using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// Edits one sequence: its action tree beside the designer of the selected action, which the
	/// action's descriptor names (the registry of NormControl) and which is built with the action.
	/// Leaving a designer takes its edits into the action (its Settings are read).
	/// </summary>
	public class NormSequenceControl : UserControl
	{
		private NormalizationBase norm;
		private NormSequence sequence;
		private NormAction shownAction;
		private SplitContainer splitContainer = new SplitContainer();
		private NormSequenceTreeControl treeControl = new NormSequenceTreeControl();

		public event EventHandler<SequenceEventArgs> SequenceRenamed;

		public NormSequenceControl()
		{
			splitContainer.Dock = DockStyle.Fill;
			treeControl.Dock = DockStyle.Fill;
			splitContainer.Panel1.Controls.Add(treeControl);
			Controls.Add(splitContainer);
			treeControl.SelectedActionChanged += new EventHandler<ActionEventArgs>(treeControl_SelectedActionChanged);
		}

		public void Init(NormalizationBase norm, NormSequence sequence)
		{
			Normalization = norm;
			Sequence = sequence;
		}

		[Browsable(false), ReadOnly(true)]
		public NormalizationBase Normalization
		{
			get { return norm; }
			set { norm = value; treeControl.Normalization = value; }
		}

		[Browsable(false), ReadOnly(true)]
		public NormSequence Sequence
		{
			get { return sequence; }
			set
			{
				if (sequence != null)
					sequence.PropertyChanged -= new PropertyChangedEventHandler(sequence_PropertyChanged);
				sequence = value;
				if (sequence != null)
					sequence.PropertyChanged += new PropertyChangedEventHandler(sequence_PropertyChanged);
				treeControl.Sequence = value;
			}
		}

		/// <summary>
		/// The designer shown for the selected action; null when none is.
		/// </summary>
		[Browsable(false)]
		public Control ActionDesigner
		{
			get { return splitContainer.Panel2.Controls.Count == 0 ? null : splitContainer.Panel2.Controls[0]; }
		}

		[Browsable(false)]
		public NormSequenceTreeControl TreeControl
		{
			get { return treeControl; }
		}

		private void sequence_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Name" && SequenceRenamed != null)
				SequenceRenamed(this, new SequenceEventArgs(sequence));
		}

		private void action_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Name" || e.PropertyName == "Description")
				treeControl.RefreshAction((NormAction)sender);
		}

		private void treeControl_SelectedActionChanged(object sender, ActionEventArgs e)
		{
			Control designer = ActionDesigner;
			if (designer != null)
			{
				PropertyInfo settings = designer.GetType().GetProperty("Settings");
				if (settings != null)
					settings.GetValue(designer, null);
				splitContainer.Panel2.Controls.Clear();
				designer.Dispose();
			}
			if (shownAction != null)
				shownAction.PropertyChanged -= new PropertyChangedEventHandler(action_PropertyChanged);
			shownAction = e.Action as NormAction;
			if (shownAction == null)
				return;
			shownAction.PropertyChanged += new PropertyChangedEventHandler(action_PropertyChanged);
			NormActionDescription description;
			if (!NormControl.ActionRegistry.ActionDescriptors.TryGetValue(shownAction.GetType(), out description) || description.DesignerType == null)
				return;
			designer = (Control)Activator.CreateInstance(description.DesignerType, new object[] { shownAction });
			designer.Dock = DockStyle.Fill;
			splitContainer.Panel2.Controls.Add(designer);
		}
	}
}
