// Stand-in for the wizard page of the IDE's wizard control library (DrabeTix.Ide.WizardControl),
// which is not in the first commit: a panel with a title, a description and a style.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Ide.WizardControl
{
	public enum WizardPageStyle
	{
		Standard,
		Welcome,
		Finish
	}

	[ToolboxItem(false)]
	public class WizardPage : Panel
	{
		private string title = string.Empty;
		private string description = string.Empty;
		private WizardPageStyle style = WizardPageStyle.Standard;

		[DefaultValue("")]
		public string Title
		{
			get { return title; }
			set { title = value ?? string.Empty; Invalidate(); }
		}

		[DefaultValue("")]
		public string Description
		{
			get { return description; }
			set { description = value ?? string.Empty; Invalidate(); }
		}

		[DefaultValue(WizardPageStyle.Standard)]
		public WizardPageStyle Style
		{
			get { return style; }
			set { style = value; Invalidate(); }
		}

		/// <summary>
		/// A welcome or finish page draws the wizard's welcome image at its left and its title and
		/// description beside it; a standard page draws its title and description in the header.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Wizard wizard = Parent as Wizard;
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				if (style == WizardPageStyle.Standard)
				{
					e.Graphics.FillRectangle(SystemBrushes.Window, 0, 0, Width, Wizard.HeaderHeight);
					if (wizard != null && wizard.HeaderImage != null)
						e.Graphics.DrawImage(wizard.HeaderImage, Width - wizard.HeaderImage.Width - 4, 4);
					e.Graphics.DrawString(title, bold, SystemBrushes.WindowText, 8, 8);
					e.Graphics.DrawString(description, Font, SystemBrushes.WindowText, new RectangleF(16, 28, Width - 24, Wizard.HeaderHeight - 28));
				}
				else
				{
					int left = 0;
					if (wizard != null && wizard.WelcomeImage != null)
					{
						e.Graphics.DrawImage(wizard.WelcomeImage, 0, 0, wizard.WelcomeImage.Width, Height);
						left = wizard.WelcomeImage.Width;
					}
					e.Graphics.DrawString(title, bold, SystemBrushes.WindowText, left + 12, 12);
					e.Graphics.DrawString(description, Font, SystemBrushes.WindowText, new RectangleF(left + 12, 40, Width - left - 24, Height - 52));
				}
			}
		}
	}
}
