/*
 * Splits image data holding several images into one saved byte array per image, in index order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using BELRAVELImaging = BELRAVEL.Imaging;
using BELRAVELSecurity = BELRAVEL.Security;
using SCEXML = BELRAVEL.Data.Xml;

namespace BELRAVEL.Data.Provider.Converter
{
	public class MultiToSingleConverter : IConvertDocument
	{
		#region IConvertDocument Members

		public object[] Convert(byte[] imageData, IDictionary dic)
		{
			BELRAVELImaging.ImageFile image = new BELRAVELImaging.ImageFile(imageData);
			// A one-image input comes back as the very same array, without being decoded and saved
			// again.
			if (image.Count == 1)
				return new object[] { imageData };
			ArrayList dst = new ArrayList(image.Count);
			for (int i = 0; i < image.Count; i++)
			{
				BELRAVELImaging.Image singleImage = image.GetImage(i);
				MemoryStream stream = new MemoryStream();
				singleImage.Save(stream);
				dst.Add(stream.ToArray());
				// Each single image is disposed as soon as its saved bytes have been captured.
				singleImage.Dispose();
			}

			if (image != null)
				image.Dispose();

			return dst.ToArray();
		}

		public bool Available
		{
			get { return true; }
		}

		#endregion
	}
}
