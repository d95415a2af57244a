using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// One trainable module of a sitemap that a training client offers: its component descriptor,
	/// the module's settings (Tag) and the plug-in that offered it.
	/// </summary>
	public class TrainingClientBootStrapperItem
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public object Descriptor { get; set; }
		public object Tag { get; set; }
		public object Sender { get; set; }
	}

	/// <summary>
	/// Starts a training client on a sitemap project: it asks the plug-ins for the trainable
	/// modules (topic InitTrainingClientBootStrapper), lets the user pick one and publishes the
	/// chosen one (topic TrainableModuleOpened).
	/// </summary>
	public class TrainingClientBootStrapper
	{
		private readonly List<TrainingClientBootStrapperItem> items = new List<TrainingClientBootStrapperItem>();

		[EventPublication("topic://InitTrainingClientBootStrapper")]
		public event EventHandler<DataEventArgs<TrainingClientBootStrapper>> InitTrainingClientBootStrapper;

		[EventPublication("topic://TrainableModuleOpened")]
		public event EventHandler<DataEventArgs<TrainingClientBootStrapperItem>> TrainableModuleOpened;

		public TrainingClientBootStrapper()
		{
			EventBroker.Instance.Register(this);
		}

		public List<TrainingClientBootStrapperItem> Items
		{
			get { return items; }
		}

		/// <summary>
		/// Publishes the bootstrapper so that the subscribed plug-ins add their items.
		/// </summary>
		public void OnInitTrainingClientBootStrapper(TrainingClientBootStrapper bootStrapper)
		{
			if (InitTrainingClientBootStrapper != null)
			{
				InitTrainingClientBootStrapper(this, new DataEventArgs<TrainingClientBootStrapper>(bootStrapper, "topic://InitTrainingClientBootStrapper"));
			}
		}

		/// <summary>
		/// Opens the only item at once; with several the user picks one in the dialog. Nothing is
		/// opened when there is none or the dialog is cancelled.
		/// </summary>
		public void Open()
		{
			TrainingClientBootStrapperItem item = null;
			if (items.Count == 1)
			{
				item = items[0];
			}
			else if (items.Count > 1)
			{
				using (TrainingClientBootStrapperDialog dialog = new TrainingClientBootStrapperDialog())
				{
					dialog.Items = items;
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						item = dialog.SelectedItem;
					}
				}
			}
			if (item != null && TrainableModuleOpened != null)
			{
				TrainableModuleOpened(this, new DataEventArgs<TrainingClientBootStrapperItem>(item, "topic://TrainableModuleOpened"));
			}
		}
	}
}
