using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// The purchase order document type's settings page: whether it learns supervised.
	/// </summary>
	public class PurchaseOrderStrategyControl : UserControl
	{
		private readonly CheckBox supervisedLearning = new CheckBox { Text = "Supervised learning", AutoSize = true, Dock = DockStyle.Top };

		public PurchaseOrderStrategyControl()
		{
			Controls.Add(supervisedLearning);
		}

		public bool SupervisedLearning
		{
			get { return supervisedLearning.Checked; }
			set { supervisedLearning.Checked = value; }
		}
	}
}
