namespace Nordaza.Scan.View
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Helper class which represents a rectangular page hilite area.
	/// </summary>
	public sealed class PageHiliteArea
	{
		#region Public members

		/// <summary>
		/// Area of the upcoming hilite area
		/// </summary>
		public Rectangle Area
		{
			get
			{
				return m_rectangle;
			}

			set
			{
				m_rectangle = value;
			}
		}

		/// <summary>
		/// Color of the upcoming hilite area
		/// </summary>
		public Color Color
		{
			get
			{
				return m_color;
			}

			set
			{
				m_color = value;
			}
		}

		/// <summary>
		/// Specifies whether the hilite area should be displayed
		/// </summary>
		public bool Show
		{
			get
			{
				return m_show;
			}

			set
			{
				m_show = value;
			}
		}
		#endregion

		#region private members
		/// <summary>
		/// A new instance starts with an empty rectangle at the origin, so nothing is covered until
		/// Area is set.
		/// </summary>
		private Rectangle m_rectangle = new Rectangle(0,0,0,0);
		/// <summary>
		/// Color.Empty differs from a real colour such as transparent black, so callers can test
		/// whether a colour was assigned.
		/// </summary>
		private Color m_color = System.Drawing.Color.Empty;
		/// <summary>
		/// New areas are visible by default; set Show to false to keep the area without drawing it.
		/// </summary>
		private bool m_show = true;
		#endregion
	}
}
