using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Represents the image of a TIFF page that optionally contains Tiff text segments in TIFF tags.
	/// </summary>
	public class TiffPage : IDisposable
	{
		/// <summary>
		/// The page image together with three tags: characters in 33026, font attributes in 33027
		/// and font names in 33028.
		/// </summary>
		Bitmap m_PageImage;
		TiffTag m_Characters = new TiffTag();
		TiffTag m_FontAttributes = new TiffTag();
		TiffTag m_FontNames = new TiffTag();

		public override string ToString()
		{
			if (m_PageImage == null)
			{
				return "TiffPage (empty)";
			}
			else
				if (HasText)
				{
					return string.Format("TiffPage {0}x{1} with text", m_PageImage.Width, m_PageImage.Height);
				}
				else
				{
					return string.Format("TiffPage {0}x{1} without text", m_PageImage.Width, m_PageImage.Height);
				}
		}

		/// <summary>
		/// Gets a System.Drawing.Bitmap instance containing the image of the entire page.
		/// </summary>
		public Bitmap PageImage
		{
			get
			{
				return m_PageImage;
			}
		}

		/// <summary>
		/// Gets the value of PageImage.HorizontalResolution.
		/// </summary>
		public float HorizontalResolution
		{
			get
			{
				return m_PageImage.HorizontalResolution;
			}
		}

		/// <summary>
		/// Gets the value of PageImage.VerticalResolution.
		/// </summary>
		public float VerticalResolution
		{
			get
			{
				return m_PageImage.VerticalResolution;
			}
		}

		/// <summary>
		/// Determines whether this instance has text.
		/// </summary>
		public bool HasText
		{
			get
			{
				// The font names tag is not required; missing names are replaced with Font0, Font1
				// and so on when reading.
				if (!m_Characters.IsValid)
				{
					return false;
				}
				else
					if (!m_FontAttributes.IsValid)
					{
						return false;
					}
					else
						return true;
			}
		}

		/// <summary>
		/// Releases any resources allocated by this instance.
		/// </summary>
		public void LoadPageImage(string path)
		{
			Dispose();
			Bitmap image = Image.FromFile(path) as Bitmap;
			SetPageImage(image);
		}

		/// <summary>
		/// Releases any resources allocated by this instance, and creates the TIFF page image.
		/// The contents of the Tiff text are parsed from the image data within memoryStream.
		/// All image meta data are readable.
		/// </summary>
		/// <param name="imageData">The binary tiff file containing the page image.</param>
		public void SetImageData(byte[] imageData)
		{
			Dispose();
			// The memory stream is left open because the bitmap may read from it later.
			Bitmap image = Image.FromStream(new MemoryStream(imageData)) as Bitmap;
			SetPageImage(image);
		}

		/// <summary>
		/// Releases any resources allocated by this instance, and creates the TIFF page image.
		/// Component Text is parsed from the TIFF tags of the given TIFF page image.
		/// </summary>
		/// <param name="pageImage">A Tiff image containing text.</param>
		public void SetPageImage(Bitmap pageImage)
		{
			m_PageImage = pageImage;
			m_Characters.SetPropertyItem(pageImage, 33026);
			m_FontAttributes.SetPropertyItem(pageImage, 33027);
			m_FontNames.SetPropertyItem(pageImage, 33028);
		}

		/// <summary>
		/// Saves the page image as a TIFF file.
		/// </summary>
		/// <param name="path">Path of the file to store the TIFF image in.</param>
		public void SavePageImage(string path)
		{
			if (m_PageImage == null)
			{
				throw new Exception("No page image set.");
			}
			StoreTextInTiffTags(m_PageImage);
			m_PageImage.Save(path, System.Drawing.Imaging.ImageFormat.Tiff);
		}

		/// <summary>
		/// Gets the bytes of the TIFF page image file.
		/// </summary>
		/// <returns>Returns the bytes of the TIFF page image file.</returns>
		public Byte[] GetImageData()
		{
			Byte[] result = null;
			if (m_PageImage == null)
				throw new Exception("No page image set.");

			StoreTextInTiffTags(m_PageImage);
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				m_PageImage.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
				result = ms.ToArray();
			}
			return result;
		}

		/// <summary>
		/// Stores the Tiff text of the given TIFF page image in the image's TIFF tags.
		/// </summary>
		/// <param name="textImage">A Tiff image containing text.</param>
		public void StoreTextInTiffTags(Bitmap textImage)
		{
			m_Characters.PublishOn(textImage);
			m_FontAttributes.PublishOn(textImage);
			m_FontNames.PublishOn(textImage);
		}

		/// <summary>
		/// Reads the text from the TIFF page image's TIFF tags.
		/// </summary>
		public TiffText GetTextFromTiffTags()
		{
			// Clear creates the lists, so the result is valid and empty when the page has no text.
			TiffText tiffText = new TiffText();
			tiffText.Clear();
			if (HasText)
			{
				try
				{
					GetCharactersFromTiffTags(tiffText);
					GetFontsFromTiffTags(tiffText);
				}
				catch (Exception ex)
				{
					// Read errors are stored in the result rather than thrown; lists may be partly
					// filled.
					tiffText.SetError(ex);
				}
			}
			return tiffText;
		}

		/// <summary>
		/// Stores the Tiff text in the TIFF tags of the page image.
		/// </summary>
		public void PutTextIntoTiffTags(TiffText tiffText)
		{
			TiffTagWriter characterWriter = new TiffTagWriter();
			characterWriter.BeginWriting(TiffType.Long);
			// The item size header comes first so that readers can reject a layout they do not
			// know.
			characterWriter.Write(TiffCharacter.ItemSize);
			foreach (TiffCharacter character in tiffText.Characters)
			{
				character.Serialize(characterWriter);
			}
			characterWriter.FinishWriting(m_Characters);

			TiffTagWriter fAttributesWriter = new TiffTagWriter();
			fAttributesWriter.BeginWriting(TiffType.Long);
			fAttributesWriter.Write(TiffFont.AttributItemSize);
			foreach (TiffFont font in tiffText.Fonts)
			{
				font.SerializeAttributes(fAttributesWriter);
			}
			fAttributesWriter.FinishWriting(m_FontAttributes);

			TiffTagWriter fNamesWriter = new TiffTagWriter();
			fNamesWriter.BeginWriting(TiffType.Ascii);
			foreach (TiffFont font in tiffText.Fonts)
			{
				font.SerializeName(fNamesWriter);
			}
			fNamesWriter.FinishWriting(m_FontNames);
		}

		/// <summary>
		/// Releases any resources allocated by this instance.
		/// </summary>
		public void Dispose()
		{
			if (m_PageImage != null)
			{
				m_PageImage.Dispose();
				m_PageImage = null;
			}
		}

		#region Private

		void GetCharactersFromTiffTags(TiffText tiffText)
		{
			TiffTagReader reader = new TiffTagReader();
			reader.BeginReading(m_Characters);
			// The first value is the item size header; any value other than 9 is rejected.
			int size = reader.ReadInt32();
			if (!(size == TiffCharacter.ItemSize))
			{
				throw new Exception("This software cannot handle this Tiff text. Please care for an update!");
			}
			while (reader.CanRead)
			{
				TiffCharacter character = new TiffCharacter();
				character.Deserialize(reader);
				tiffText.Characters.Add(character);
			}
		}

		void GetFontsFromTiffTags(TiffText tiffText)
		{
			TiffTagReader reader = new TiffTagReader();
			reader.BeginReading(m_FontAttributes);
			int size = reader.ReadInt32();
			if (!(size == TiffFont.AttributItemSize))
			{
				throw new Exception("This software cannot handle this Tiff text. Please care for an update!");
			}
			TiffTagReader nameReader = new TiffTagReader();
			nameReader.BeginReading(m_FontNames);
			int i = 0;
			while (reader.CanRead)
			{
				TiffFont font = new TiffFont();
				// Names pair with attribute records by position; when names run out, Font followed
				// by the index is used instead.
				if (nameReader.CanRead)
				{
					font.DeserializeName(nameReader);
				}
				else
				{
					font.Name = string.Format("Font{0}", i);
				}
				font.DeserializeAttributes(reader);
				tiffText.Fonts.Add(font);
				++i;
			}
		}

		#endregion
	}
}
