using System.Windows.Forms;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// A control made of several text boxes; the edit actions (cut, copy, paste) work on the one
	/// that has the focus.
	/// </summary>
	public interface ITextBoxContainer
	{
		TextBoxBase ActiveTextBoxBase { get; }
	}
}
