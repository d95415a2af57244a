/*
 * Carries the text to classify and an OCR quality score; the two-argument constructor rejects null
 * text and any score outside 0 to 100.
 */
using System;

namespace DrabeTix.Act.Core
{
	public class ClassificationInput
	{
		private string content;
		private int ocrQuality = 100;
		public ClassificationInput(string content, int ocrQuality)
		{
			if (content == null)
			{
				throw new ArgumentNullException("content");
			}
			if (ocrQuality < 0 || ocrQuality > 100)
			{
				throw new ArgumentOutOfRangeException("ocrQuality", ocrQuality, " must be between 0 and 100");
			}
			this.content = content;
			this.ocrQuality = ocrQuality;
		}

		/// <summary>
		/// Leaves the OCR quality at its field default of 100.
		/// </summary>
		public ClassificationInput(string content)
		{
			this.content = content;
		}


		public string Content
		{
			get { return content; }
		}

		public int OcrQuality
		{
			get { return ocrQuality; }
		}
	}
}
