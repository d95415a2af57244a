/*
 * Supplies the colors for fields and rows drawn over an image. It matches the other two schemas
 * except that inactive fields are yellow-green.
 */
using System.Drawing;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Art.Design
{
	class SampleColorSchema : IColorSchema
	{
		#region IColorSchema Members

		public Color ActiveFieldOnImage
		{
			get 
			{
				return SystemColors.Highlight;
			}
		}

		public Color InactiveFieldOnImage
		{
			get 
			{
				return Color.YellowGreen;
			}
		}

		public Color ActiveFieldBorderOnImage
		{
			get 
			{
				return SystemColors.Highlight;
			}
		}

		public Color InactiveFieldBorderOnImage
		{
			get 
			{
				return Color.YellowGreen;
			}
		}
		
		public Color ActiveRowOnImage
		{
			get 
			{
				// Transparent has zero alpha, so a fill drawn with it covers nothing.
				return Color.Transparent;
			}
		}

		public Color ActiveRowBorderOnImage
		{
			get 
			{
				return Color.Green;
			}
		}

		public int AlphaForFieldsOnImage
		{
			get
			{
				return 80;
			}
		}

		#endregion
	}
}
