/*
 * One colored text strip of the navigator, also exposed to COM with events through
 * INavigatorLabelEventSink. It holds a main text and an alternative text, and each has its own
 * pair of colors. The alternative text and colors are shown only while the main text is empty.
 * Every setter re-measures the strip and asks the navigator to re-layout, so the navigator's size
 * follows the label contents.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BELRAVEL.Adapters
{
	using Rectangle = System.Drawing.Rectangle;
	[ComVisible(true)]
	[Guid("B08F904E-B2FC-48A0-B3B2-2DB7440E1596")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(INavigatorLabelEventSink))]
	public class NavigatorLabel : INavigatorLabel
	{
		public NavigatorLabel(Navigator navigator, string name)
		{
			this.navigator = navigator;
			// Setting Font here re-measures before graphics exists; this works only because the
			// text is still empty, so CalcSize returns before measuring.
			this.Font = this.navigator.Font;
			this.name = name;

			// Kept for the lifetime of the label; CalcSize needs it to measure text.
			this.graphics = this.navigator.CreateGraphics();

			this.BackColor = SystemColors.Control;
			this.Color = SystemColors.ControlText;
			// These assignments create the alternative brushes, so TextBrush and BackgroundBrush
			// never return null once construction ends.
			this.AlternativeBackColor = BackColor;
			this.AlternativeColor = Color;
		}

		public event NavigatorLabelChangedEventHandler TextChanged;

		protected string text = string.Empty;
		protected string textAlternative = string.Empty;
		protected Size size = Size.Empty;
		protected Color backColor;
		protected Color color;

		protected Color backColorAlternative;
		protected Color colorAlternative;

		protected Font font;
		
		protected Brush brushBackground;
		protected Brush brushText;

		protected Brush brushBackgroundAlternative;
		protected Brush brushTextAlternative;

		protected string name;
		protected Navigator navigator;
		protected bool enable = true;
		/// <summary>
		/// Writing the field directly skips the re-measure that the Border setter performs.
		/// </summary>
		public int border = 5;

		public int Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
				Refresh(true);
			}
		}

		public bool Enable
		{
			get
			{
				return enable;
			}
			set
			{
				enable =value;
				Refresh(true);
			}
		}

		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
				brushText = new SolidBrush(value);
				Refresh(true);
			}
		}

		public Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				backColor = value;
				brushBackground = new SolidBrush(value);
				Refresh(true);
			}
		}

		public Color AlternativeColor
		{
			get
			{
				// Falls back to the main color until an alternative brush has been created.
				if (brushTextAlternative == null)
				{
					return color;
				}
				else
				{
					return colorAlternative;
				}
			}
			set
			{
				colorAlternative = value;
				brushTextAlternative = new SolidBrush(value);
				Refresh(true);
			}
		}

		public Color AlternativeBackColor
		{
			get
			{
				if (brushBackgroundAlternative == null)
				{
					return backColor;
				}
				else
				{
					return backColorAlternative;
				}
			}
			set
			{
				backColorAlternative = value;
				brushBackgroundAlternative = new SolidBrush(value);
				Refresh (true);
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				Refresh (true);
			}
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
				Refresh (true);
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				string prev = text;
				// The check runs before null is mapped to empty, so assigning null to an empty
				// label still re-measures and raises TextChanged.
				if (text == value)
				{
					return;
				}

				text = value == null ? string.Empty : value;
				size = CalcSize();
				// No forced re-measure is needed because the size was just computed.
				Refresh ();

				if (TextChanged != null)
				{
					// Subscribers get the previous text; the new text is readable from the label.
					TextChanged(this,
								new NavigatorLabelChangedEventArgs(prev));
				}
			}
		}

		public string AlternativeText
		{
			get
			{
				return textAlternative;
			}
			set
			{
				if (textAlternative == value)
				{
					return;
				}

				textAlternative = value == null ? string.Empty : value;
				size = CalcSize();

				Refresh ();
			}
		}

		public Size Size
		{
			get
			{
				return size;
			}
		}

		public void Refresh(bool force)
		{
			if (force == true)
			{
				size = CalcSize();
			}
			Refresh();
		}

		public void Refresh()
		{
			if (navigator != null)
			{
				navigator.RefreshLayout();
			}
		}

		protected string DrawText
		{
			get
			{
				// The main text wins whenever it is non-empty.
				return  (Text.Length == 0) ? AlternativeText: Text;
			}			
		}

		protected Brush BackgroundBrush
		{
			get
			{
				// Alternative brushes apply only when the main text is empty and the alternative
				// text is not; an empty label keeps the main background.
				return (Text.Length == 0) ? (	(AlternativeText.Length == 0) ? 
												brushBackground : brushBackgroundAlternative ) : brushBackground;
			}
		}

		protected Brush TextBrush
		{
			get
			{
				return (Text.Length == 0) ? (	(AlternativeText.Length == 0) ? 
												brushText : brushTextAlternative ) : brushText;
			}
		}

		public void Draw(Graphics graphics, Rectangle bound)
		{
			graphics.FillRectangle(BackgroundBrush, bound);

			// make layout
			bound.Inflate(-Border, -Border);
			
			graphics.DrawString(DrawText, font, TextBrush, bound);
		}

		protected Size CalcSize()
		{
			string text = DrawText;
			
			if (text.Length == 0)
			{
				return new Size(0, 0);
			}

			SizeF size = graphics.MeasureString(text, font);
			// Example: text measuring 80.6x13.2 with border 5 gives (80+10+2)x(13+10) = 92x23; the
			// casts truncate.
			return new Size((int)size.Width + 2 * Border + 2, (int)size.Height + 2 * Border);
		}

		private Graphics graphics;
	}
}
