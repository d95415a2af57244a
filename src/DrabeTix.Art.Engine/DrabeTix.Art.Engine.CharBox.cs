/*
 * Holds a read-only snapshot of one recognised character from a kernel CharBox: its character,
 * bounding rectangle, page number and confidence. All four values are copied once in the
 * constructor and cannot change afterwards.
 */
using System;
using System.Drawing;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Represents internal type CharBox for ART External. 
	/// </summary>
	public class CharBox
	{                                             
		private char        character;   
        private int         pageNumber;  
		private Rectangle   rectangle;
		private int conf;

		/// <summary>
		/// Internal, so instances come only from kernel results; Rectangle is a struct, so later
		/// kernel changes do not reach this copy.
		/// </summary>
		internal CharBox(DrabeTix.Art.Kernel.CharBox kernelCharBox)
		{
			character = kernelCharBox.Char; 
			rectangle = kernelCharBox.Rectangle;
			pageNumber= kernelCharBox.PageNumber;
			conf = kernelCharBox.Confidence;
		}  
		
		//----------
		// Properties
		//----------
		public char Char 
		{
			get 
			{
				return character;
			}
		}

		public Rectangle Rectangle 
		{
			get 
			{
				return this.rectangle;
			}
		}

        public int PageNumber
        {
            get
            {
                return pageNumber;
            }
        }
		public int Conf
		{
			get
			{
				return conf;
			}
		}
	}
}
