using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RepositoryWizard
{
	/// <summary>
	/// One step of the wizard's database page: its description and its result, shown as running,
	/// succeeded or failed. The wizard's background worker calls it, so each change is handed to
	/// the control's thread.
	/// </summary>
	public class StatusUserControl : UserControl
	{
		private readonly Label descriptionLabel = new Label();
		private readonly Label resultLabel = new Label();

		public StatusUserControl()
		{
			descriptionLabel.Font = new Font(Font, FontStyle.Bold);
			descriptionLabel.SetBounds(3, 3, 350, 18);
			resultLabel.SetBounds(20, 24, 330, 24);
			Controls.Add(descriptionLabel);
			Controls.Add(resultLabel);
		}

		[DefaultValue("")]
		public string Description
		{
			get { return descriptionLabel.Text; }
			set { descriptionLabel.Text = value; }
		}

		[DefaultValue("")]
		public string Result
		{
			get { return resultLabel.Text; }
			set { resultLabel.Text = value; }
		}

		public void Start()
		{
			Show("Running...", SystemColors.ControlText);
		}

		public void SetDescription(string description)
		{
			OnUiThread(delegate { Description = description; });
		}

		public void SetOkText(string text)
		{
			Show(text, Color.DarkGreen);
		}

		public void SetErrorText(string text)
		{
			Show(text, Color.DarkRed);
		}

		private void Show(string text, Color color)
		{
			OnUiThread(delegate
			{
				resultLabel.ForeColor = color;
				Result = text;
			});
		}

		private void OnUiThread(MethodInvoker action)
		{
			if (InvokeRequired)
				Invoke(action);
			else
				action();
		}
	}
}
