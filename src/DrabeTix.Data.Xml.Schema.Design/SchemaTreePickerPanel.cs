/*
 * Draws a two-pixel border around the picker's contents in a colour chosen from the system's
 * active caption colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DrabeTix.Data.Xml.Schema.Design
{
	internal class SchemaTreePickerPanel : System.Windows.Forms.Panel
	{
		internal enum ColorScheme
		{
			Blue,
			Gray,
			Green
		}

		Color borderColor;

		public SchemaTreePickerPanel()
		{
			GetBorderColor();
		}
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				base.Site = value;
				// The border colour is computed again once the panel is sited.
				GetBorderColor();
			}
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Width == 0 || Height == 0)
				return;
			Graphics g = e.Graphics;
			// The outer rectangle uses the border colour; the second, inset by two pixels, is
			// drawn in BackColor.
			using (Pen pen = new Pen(borderColor, 2f))
				g.DrawRectangle(pen, new Rectangle(0, 0, Width, Height));
			using (Pen pen = new Pen(BackColor, 2f))
				g.DrawRectangle(pen, new Rectangle(2, 2, Width - 4, Height - 4));

		}
		private void GetBorderColor()
		{
			Color caption = SystemColors.ActiveCaption;
			// Only three exact caption colours map to a border colour; any other caption leaves
			// borderColor as it was, which before any match is the default Color value.
			if (caption.R == 0 && caption.G == 84 && caption.B == 227)
				borderColor = Color.FromArgb(0, 45, 150);
			else if (caption.R == 139 && caption.G == 161 && caption.B == 105)
				borderColor = Color.FromArgb(96, 128, 88);
			else if (caption.R == 192 && caption.G == 192 && caption.B == 192)
				borderColor = Color.FromArgb(124, 124, 148);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SchemaTreePickerPanel
			// 
			this.SystemColorsChanged += new System.EventHandler(this.SchemaTreePickerPanel_SystemColorsChanged);
			this.ResumeLayout(false);

		}

		private void SchemaTreePickerPanel_SystemColorsChanged(object sender, EventArgs e)
		{
			GetBorderColor();
		}
	}
}
