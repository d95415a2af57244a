using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Art.Repository.Gui.Internal
{
	/// <summary>
	/// Lays out the small dialogs of this library: captioned rows of input controls, one below the
	/// other, and OK/Cancel buttons at the bottom.
	/// </summary>
	internal sealed class DialogBuilder
	{
		private const int CaptionWidth = 120;
		private const int InputWidth = 240;
		private readonly Form form;
		private int top = 12;

		internal DialogBuilder(Form form, string text)
		{
			this.form = form;
			form.Text = text;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ShowInTaskbar = false;
		}

		/// <summary>Adds a row: the caption (none when null) and the control beside it.</summary>
		internal T AddRow<T>(string caption, T control) where T : Control
		{
			if (caption != null)
			{
				Label label = new Label();
				label.Text = caption;
				label.SetBounds(12, top + 3, CaptionWidth, 18);
				form.Controls.Add(label);
			}
			control.SetBounds(caption != null ? 12 + CaptionWidth : 12, top, caption != null ? InputWidth : CaptionWidth + InputWidth, control.Height);
			form.Controls.Add(control);
			top += control.Height + 8;
			return control;
		}

		/// <summary>Adds OK (when okText is not null) and Cancel and sizes the form around the rows.</summary>
		internal Button Finish(string okText, string cancelText)
		{
			int width = 12 + CaptionWidth + InputWidth + 12;
			Button ok = null;
			Button cancel = new Button();
			cancel.Text = cancelText;
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(width - 87, top + 4, 75, 23);
			form.Controls.Add(cancel);
			form.CancelButton = cancel;
			if (okText != null)
			{
				ok = new Button();
				ok.Text = okText;
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(width - 87 - 81, top + 4, 75, 23);
				form.Controls.Add(ok);
				form.AcceptButton = ok;
			}
			form.ClientSize = new Size(width, top + 4 + 23 + 12);
			return ok;
		}
	}
}
