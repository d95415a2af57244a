using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// represents a TIFF tag.
	/// </summary>
	/// <remarks>
	/// In unmanaged code a Tiff tag is a struct of three WORDs and three DWORDs.
	/// However, the struct's memory layout is different than the one of the PropertyItem class.
	/// Here, we use WORD and DWORD interchangeably, since System.Drawing does the same.
	/// </remarks>
	public class TiffTag
	{
		/// <summary>
		/// Keeps the property item fetched from the image; PublishOn reuses it as the item to write
		/// back.
		/// </summary>
		PropertyItem m_Item;

		public int Id;
		public int Len;
		public short Type;
		public byte[] Value;

		public override string ToString()
		{
			return String.Format("TiffTag Id={0} Len={1} Type={2}", Id, Len, Type);
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Validity depends only on Value; a missing tag leaves Value null.
				return Value != null;
			}
		}

		/// <summary>
		/// Makes this instance invalid.
		/// </summary>
		public void Invalidate()
		{
			Value = null;
		}

		/// <summary>
		/// Sets the information this instance is bound to.
		/// </summary>
		/// <param name="tiffPageImage">The TIFF image that represents a page of a document.</param>
		/// <param name="propId">The tag identifier for which to retrieve the property item.</param>
		public bool SetPropertyItem(Bitmap tiffPageImage, int propId)
		{
			try
			{
				m_Item = tiffPageImage.GetPropertyItem(propId);
				Id = m_Item.Id;
				Len = m_Item.Len;
				Type = m_Item.Type;
				Value = m_Item.Value;

				return true;
			}
			catch (Exception)
			{
				// GetPropertyItem throws when the tag is absent; tag 256 is then borrowed only so
				// PublishOn has an item to fill, and it throws in turn when the image lacks that
				// tag too.
				m_Item = tiffPageImage.GetPropertyItem(256);
				Id = propId;
				Len = 0;
				Type = 0;
				Value = null;

				return false;
			}
		}

		/// <summary>
		/// Writes the bound properety to a given TIFF page image.
		/// </summary>
		/// <param name="tiffPageImage">The TIFF image that represents a page of a document.</param>
		public void PublishOn(Bitmap tiffPageImage)
		{
			if (IsValid)
			{
				m_Item.Id = Id;
				m_Item.Len = Len;
				m_Item.Type = Type;
				m_Item.Value = Value;
				tiffPageImage.SetPropertyItem(m_Item);
			}
			else
			{
				// An invalid tag is removed from the image so it cannot keep stale data from
				// before.
				RemoveFrom(tiffPageImage);
			}
		}

		/// <summary>
		/// Removes the bound properety from a given TIFF page image.
		/// </summary>
		/// <param name="tiffPageImage">The TIFF image that represents a page of a document.</param>
		public void RemoveFrom(Bitmap tiffPageImage)
		{
			try
			{
				// Removing a tag the image does not have throws; that is ignored here.
				tiffPageImage.RemovePropertyItem(Id);
			}
			catch
			{
			}
		}
	}
}
