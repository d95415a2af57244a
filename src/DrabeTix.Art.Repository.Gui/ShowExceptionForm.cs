using System;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Internal;

namespace DrabeTix.Art.Repository.Gui
{
	/// <summary>
	/// Shows an error of a repository task: the task, the action that failed and the exception
	/// (message, and the full text with inner exceptions below).
	/// </summary>
	public class ShowExceptionForm : Form
	{
		public ShowExceptionForm(string title, string action, Exception exception)
			: this(title, action, exception, null)
		{
		}

		protected ShowExceptionForm(string title, string action, Exception exception, string hint)
		{
			DialogBuilder builder = new DialogBuilder(this, title);
			Label message = new Label();
			message.Height = 36;
			message.Text = action + " failed: " + (exception != null ? exception.Message : string.Empty);
			builder.AddRow(null, message);
			if (!string.IsNullOrEmpty(hint))
			{
				Label hintLabel = new Label();
				hintLabel.Height = 36;
				hintLabel.Text = hint;
				builder.AddRow(null, hintLabel);
			}
			TextBox details = new TextBox();
			details.Multiline = true;
			details.ReadOnly = true;
			details.ScrollBars = ScrollBars.Both;
			details.Height = 120;
			details.Text = exception != null ? exception.ToString() : string.Empty;
			builder.AddRow(null, details);
			builder.Finish(null, "Close");
		}
	}

	/// <summary>An error of a repository task with a hint what the user may do about it.</summary>
	public class ShowExceptionWithHintForm : ShowExceptionForm
	{
		public ShowExceptionWithHintForm(string title, string action, Exception exception, string hint)
			: base(title, action, exception, hint)
		{
		}
	}

	/// <summary>A modeless "please wait" window shown while a long repository task runs.</summary>
	public class WaitMessageForm : Form
	{
		public WaitMessageForm(string message)
		{
			DialogBuilder builder = new DialogBuilder(this, "Please wait");
			ControlBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Label label = new Label();
			label.Height = 36;
			label.Text = message;
			builder.AddRow(null, label);
			ClientSize = new System.Drawing.Size(ClientSize.Width, 60);
		}
	}
}
