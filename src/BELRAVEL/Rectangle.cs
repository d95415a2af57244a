using System;
using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// Exposes a Rectangle for COM
	/// </summary>
	[Guid("AE626668-4FF6-4889-B254-5C5AFC37C9C2")]
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BELRAVEL.Rectangle")]
	public class Rectangle : IRectangle
	{
		/// <summary>
		/// Class Id.
		///</summary>
		public const string CLSID = "AE626668-4FF6-4889-B254-5C5AFC37C9C2";

		/// <summary>
		/// Held by value, so DrawingRectangle returns a copy.
		/// </summary>
		private System.Drawing.Rectangle rectangle;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Rectangle"/> class.
		/// </summary>
		public Rectangle()
		{
			this.rectangle = System.Drawing.Rectangle.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Rectangle"/> class.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		public Rectangle(System.Drawing.Rectangle rectangle)
		{
			// Copies the rectangle through Left, Top, Width and Height, so the stored rectangle
			// does not depend on the caller's value.
			this.rectangle = new System.Drawing.Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
		}

		/// <summary>
		/// Gets or sets the X.
		/// </summary>
		/// <value>The X.</value>
		public int Left
		{
			get{ return rectangle.Left; }
			// Setting Left moves the rectangle and keeps its width, so the right edge moves too.
			set{ rectangle.Location = new System.Drawing.Point(value, rectangle.Top); }
		}

		/// <summary>
		/// Gets or sets the Y.
		/// </summary>
		/// <value>The Y.</value>
		public int Top
		{
			get{ return rectangle.Top; }
			set{ rectangle.Location = new System.Drawing.Point(rectangle.Left, value); }
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public int Width
		{
			get{ return rectangle.Width; }
			// Negative widths and heights are accepted and stored unchanged.
			set{ rectangle.Width = value; }
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public int Height
		{
			get{ return rectangle.Height; }
			set{ rectangle.Height = value; }
		}

		/// <summary>
		/// Gets the drawing rectangle.
		/// </summary>
		/// <value>The drawing rectangle.</value>
		public System.Drawing.Rectangle DrawingRectangle
		{
			get{ return rectangle; }
		}
	}
}
