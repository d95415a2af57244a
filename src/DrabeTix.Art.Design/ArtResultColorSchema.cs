/*
 * Supplies the colors for fields and rows drawn over an image. Every getter returns a fixed value,
 * except the active field fill and border, which take the current system highlight color.
 */
using System.Drawing;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Art.Design
{
	/// <summary>
	/// Summary description for ArtResultColorSchema.
	/// </summary>
	class ArtResultColorSchema : IColorSchema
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
				// Light gray for inactive fill and border is what sets this schema apart from the
				// sample and training schemas.
				return Color.LightGray;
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
				return Color.LightGray;
			}
		}
		
		public Color ActiveRowOnImage
		{
			get 
			{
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
