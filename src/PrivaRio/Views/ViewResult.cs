using System.Windows.Forms;

using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// The outcome of a view that wrote its controls back to the model: the dialog result, a
	/// message for the user, whether the wizard may go on, and the model items that changed.
	/// </summary>
	public class ViewResult
	{
		private DialogResult dialogResult = DialogResult.OK;
		private string message = "";
		private bool showDoYouWantToContinueMessage;
		private bool wizardNextAllowed = true;
		private IModelItemCollection<IModelItem> changedModelItems;

		public ViewResult()
		{
		}

		/// <summary>A result that did not pass: the message tells the user why.</summary>
		public ViewResult(string message)
		{
			this.dialogResult = DialogResult.None;
			this.message = message;
		}

		public DialogResult DialogResult { get { return dialogResult; } set { dialogResult = value; } }
		public bool OK { get { return dialogResult == DialogResult.OK; } }
		public string Message { get { return message; } set { message = value; } }
		public bool ShowDoYouWantToContinueMessage { get { return showDoYouWantToContinueMessage; } set { showDoYouWantToContinueMessage = value; } }
		public bool WizardNextAllowed { get { return wizardNextAllowed; } set { wizardNextAllowed = value; } }
		public IModelItemCollection<IModelItem> ChangedModelItems { get { return changedModelItems; } set { changedModelItems = value; } }
	}
}
