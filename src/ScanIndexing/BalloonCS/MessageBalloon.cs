using System;
using System.Drawing;
using System.Windows.Forms;

namespace BalloonCS
{
	/// <summary>
	/// The icon in a balloon's title (the values of the tooltip control's TTM_SETTITLE).
	/// </summary>
	public enum TooltipIcon
	{
		None = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	}

	/// <summary>
	/// Where a message balloon points at its control.
	/// </summary>
	public enum BalloonAlignment
	{
		TopLeft,
		TopMiddle,
		TopRight,
		LeftMiddle,
		RightMiddle,
		BottomLeft,
		BottomMiddle,
		BottomRight,
	}

	public delegate void DeActivateEventHandler();

	/// <summary>
	/// A balloon with a title and a message that points at a control, such as the indexing mask's
	/// validation error at its field.
	/// </summary>
	public class MessageBalloon : IDisposable
	{
		private readonly ToolTip m_toolTip = new ToolTip();

		public MessageBalloon()
		{
			m_toolTip.IsBalloon = true;
		}

		public Control Parent { get; set; }
		public string Text { get; set; }
		public string Title { get; set; }
		public Point Offset { get; set; }
		public BalloonAlignment Align { get; set; }
		public TooltipIcon TitleIcon { get; set; }

		public void Show()
		{
			if (Parent == null)
			{
				return;
			}
			m_toolTip.ToolTipTitle = Title ?? string.Empty;
			m_toolTip.ToolTipIcon = (ToolTipIcon)TitleIcon;
			int x = Offset.X + (Align == BalloonAlignment.RightMiddle ? Parent.Width : 0);
			int y = Offset.Y + (Align == BalloonAlignment.RightMiddle ? Parent.Height / 2 : 0);
			m_toolTip.Show(Text ?? string.Empty, Parent, x, y);
		}

		public void Hide()
		{
			if (Parent != null)
			{
				m_toolTip.Hide(Parent);
			}
		}

		public void Dispose()
		{
			m_toolTip.Dispose();
		}
	}
}
