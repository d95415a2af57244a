/*
 * A borderless, topmost tool window that shows a stack of labels next to the mouse cursor.
 * NavigatorLabels holds the labels, and any label change calls RefreshLayout. RefreshLayout
 * resizes the control to the labels' combined size, capped by MaxWidth and MaxHeight. MoveSmart
 * places the window offset from the cursor, keeps it within the screen's working area, and then
 * shows or hides it. Hit-testing reports the window as transparent, so mouse input goes to
 * whatever lies beneath it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BELRAVEL.Interop;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	using Win32 = BELRAVEL.Interop.Win32;
	public class Navigator : UserControl, INavigator
	{
		private System.ComponentModel.Container components = null;
		
		private readonly NavigatorLabels labels;

		public Navigator()
		{
			// Necesario para admitir el Diseñador de Windows.Forms
			InitializeComponent();
		
			// Created after InitializeComponent because each label copies the control's Font.
			// While this constructor runs, label setters already call RefreshLayout, which returns
			// early because the labels field is still null.
			labels = new NavigatorLabels(this);

			// Together with the empty OnPaintBackground, this makes all drawing happen in OnPaint
			// through the labels.
			SetStyle(ControlStyles.UserPaint |
					 ControlStyles.UserMouse |
				     ControlStyles.AllPaintingInWmPaint |
					 ControlStyles.DoubleBuffer, true);

			RefreshLayout();
			// Starts hidden; MoveSmart or ShowFloating brings it up.
			Hide();
		}

		public INavigatorLabels Labels
		{
			get
			{
				return labels;
			}
		}

		/// <summary>
		/// Defaults to int.MaxValue, so width is uncapped until a caller sets a limit.
		/// </summary>
		public int MaxWidth {get; set;} = 2147483647;

		public void RefreshLayout()
		{
			if (labels == null)
			{
				return;
			}
			
			Size size = labels.CalcSize();
			
			// Example: labels measuring 300x120 with MaxWidth 200 give a size of 200x120, flagged
			// as truncated.
			sizeTruncated = MaxWidth < size.Width || this.maxHeight < size.Height; 

			size.Width = Math.Min(MaxWidth, size.Width);
			size.Height = Math.Min(maxHeight, size.Height);

			Size = size;

			// A hidden control is not repainted here; ShowFloating repaints when it is shown.
			if (Visible == true)
			{
				this.Refresh();
			}
		}

		private bool sizeTruncated;

		private Size distanceToCursor = new Size(10, 20);

		public Size DistanceToCursor
		{
			get
			{
				return distanceToCursor;
			}
			set
			{
				distanceToCursor = value;
				RefreshLayout();
			}
		}

		private Size extraDistanceToCursor = new Size(0, 0);

		public Size ExtraDistanceToCursor
		{
			get
			{
				return extraDistanceToCursor;
			}
			set
			{
				extraDistanceToCursor = value;
				RefreshLayout();
			}
		}

		private int maxHeight = int.MaxValue;

		/// <summary>
		/// Unlike the cursor distances, setting this does not re-layout; the new cap applies at the
		/// next RefreshLayout.
		/// </summary>
		public int MaxHeight
		{
			get
			{
				return maxHeight;
			}
			set
			{
				maxHeight = value;
			}
		}


		public void ShowFloating()
		{
			if (Visible)
			{
				return;
			}

			if (Handle == IntPtr.Zero)
			{
				// force window handle creation
				CreateControl();
			}

			// Detaching from any parent turns it into a screen-level window that floats over
			// others; it is then shown through the Win32 API.
			Win32.SetParent(Handle, IntPtr.Zero);
			Win32.ShowWindow(Handle, Win32.SW_SHOWNORMAL);

			this.Refresh();
		}

		public void MoveSmart()
		{
			Point point = Control.MousePosition;

			// Example: with the default 10x20 distance and no extra, a cursor at (500,300) gives a
			// top-left of (510,320).
			Size distance = DistanceToCursor + ExtraDistanceToCursor;

			point.Offset(distance.Width, distance.Height);

			// calculate a smart bounds on mouse point
			Rectangle window = Screen.FromPoint(Control.MousePosition).WorkingArea;

			// Make sure are inside this screen.
			if (point.X+this.Width > window.Right)
			{ 
				// Aligns the right edge with the working area's right edge.
				point.X = window.Right-this.Width;
			}

			if (point.Y+this.Height > window.Bottom) 
			{
				// Flips the window above the cursor: with a cursor Y of 1000, height 100 and
				// distance 20, Y becomes 1020-100-20 = 900, so the bottom edge sits at the cursor.
				point.Y = point.Y-this.Height-distance.Height;
			}

			SetBounds(point.X, point.Y, this.Width, this.Height);

			// A zero size means no enabled label has any text to show.
			if (Size.Width <= 0 || Size.Height <= 0)
			{
				HideFloating();
			}
			else
			{
				ShowFloating();
			}
		}

		/// <summary>
		/// The interface version skips the repaint while hidden.
		/// </summary>
		void INavigator.Refresh()
		{
			if (Visible == false) return;

			base.Refresh();
		}

		public void HideFloating()
		{
			if (Visible == true)
			{
				Hide();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			labels.Draw(e.Graphics, Font, Size);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style |= (Win32.WS_CLIPSIBLINGS|Win32.WS_CLIPCHILDREN);
				// Tool window keeps it off the taskbar, no-activate stops it taking focus when
				// shown, and topmost keeps it above other windows.
				cp.ExStyle |= (Win32.WS_EX_TOOLWINDOW | Win32.WS_EX_NOACTIVATE | Win32.WS_EX_TOPMOST);

				cp.Parent = IntPtr.Zero; 

				return cp;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == Win32.WM_NCHITTEST)
			{
				// makes mouse events go thought
				m.Result = new IntPtr(Win32.HTTRANSPARENT);
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Navigator";
			this.Size = new System.Drawing.Size(296, 376);
		}
		#endregion
	}
}
