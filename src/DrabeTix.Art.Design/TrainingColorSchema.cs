/*
 * Supplies the colors for fields and rows on an image. Inactive fields are yellow in both fill and
 * border, while active ones take the system highlight color and so follow the user's display
 * settings.
 */
using System.Drawing;
using DrabeTix.Data.Xml.Design;

namespace DrabeTix.Art.Design
{
	/// <summary>
	/// Summary description for TrainingColorSchema.
	/// </summary>
	class TrainingColorSchema : IColorSchema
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
				return Color.Yellow;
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
				return Color.Yellow;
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
				// All three schemas use the same alpha of 80.
				return 80;
			}
		}

		#endregion
	}
}
