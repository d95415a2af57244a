// Stand-in for the Infragistics status bar: a bar docked at the bottom of its form that shows
// its panels from left to right; a text panel shows its text, a control container panel shows its
// control; a fixed panel keeps its width and a spring panel takes the room that is left; a bar
// without panels shows its text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	public enum UIElementBorderStyle { Default, None, Solid, Inset, Raised, Rounded4 }
}

namespace Infragistics.Win.UltraWinStatusBar
{
	public enum PanelStyle { Text, AutoStatusText, Progress, MDIList, ControlContainer, Button, StateButton, Date, Time, KeyState, Marquee, StatusBarPanel }

	public enum PanelSizingMode { Default, Fixed, Spring, Automatic }

	public enum ResizeStyle { Default, None, Deferred, Immediate }

	public enum ViewStyle { Default, Standard, Office2003, VisualStudio2005, Office2007 }

	public class UltraStatusPanel
	{
		private readonly Label label = new Label();
		private Control control;

		public UltraStatusPanel()
		{
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.AutoEllipsis = true;
			Width = 100;
		}

		public string Key { get; set; }
		public PanelStyle Style { get; set; }
		public PanelSizingMode SizingMode { get; set; }
		public int Width { get; set; }
		public bool Visible { get { return View.Visible; } set { View.Visible = value; } }
		public string Text { get { return label.Text; } set { label.Text = value; } }
		public string ToolTipText { get; set; }

		public Control Control
		{
			get { return control; }
			set { control = value; }
		}

		/// <summary>What the bar shows for the panel: its control in a control container, else its text.</summary>
		internal Control View
		{
			get { return Style == PanelStyle.ControlContainer && control != null ? control : label; }
		}
	}

	public class StatusPanelsCollection : List<UltraStatusPanel>
	{
		private readonly UltraStatusBar owner;

		internal StatusPanelsCollection(UltraStatusBar owner)
		{
			this.owner = owner;
		}

		public UltraStatusPanel Add(string key, string text, PanelStyle style)
		{
			UltraStatusPanel panel = new UltraStatusPanel();
			panel.Key = key;
			panel.Text = text;
			panel.Style = style;
			base.Add(panel);
			owner.PerformLayout();
			return panel;
		}

		public new void Insert(int index, UltraStatusPanel panel)
		{
			base.Insert(Math.Min(index, Count), panel);
			owner.PerformLayout();
		}
	}

	public class UltraStatusBar : Control
	{
		private readonly StatusPanelsCollection panels;
		private readonly ToolTip toolTip = new ToolTip();

		public UltraStatusBar()
		{
			panels = new StatusPanelsCollection(this);
			Dock = DockStyle.Bottom;
		}

		public StatusPanelsCollection Panels { get { return panels; } }
		public UIElementBorderStyle BorderStyle { get; set; }
		public UIElementBorderStyle BorderStylePanel { get; set; }
		public ResizeStyle ResizeStyle { get; set; }
		public ViewStyle ViewStyle { get; set; }

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (panels.Count == 0)
				TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}

		/// <summary>Places the panels' views from left to right; spring panels share the width that fixed ones leave.</summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int fixedWidth = 0, springs = 0;
			foreach (UltraStatusPanel panel in panels)
			{
				if (panel.SizingMode == PanelSizingMode.Spring)
					springs++;
				else
					fixedWidth += panel.Width;
			}
			int spring = springs == 0 ? 0 : Math.Max(0, (ClientSize.Width - fixedWidth) / springs);
			int x = 0;
			foreach (UltraStatusPanel panel in panels)
			{
				Control view = panel.View;
				if (view.Parent != this)
					Controls.Add(view);
				int width = panel.SizingMode == PanelSizingMode.Spring ? spring : panel.Width;
				view.SetBounds(x, 0, width, ClientSize.Height);
				toolTip.SetToolTip(view, panel.ToolTipText);
				x += width;
			}
		}
	}
}
