/*
 * COM-visible contract for an image attribute. It offers raw byte access, size, resolution, bit
 * depth, time stamp and unique identifier, the image as an XImage plus a separate raw XImage, and
 * a removal flag.
 */
using System.Drawing;
using System.Runtime.InteropServices;

using XImaging;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[GuidAttribute("3ca001bc-4efa-4005-9b07-77cae002a16d")]
	public interface IAttrImage
	{
		byte[]				GetRawBytes();
		void					SetRawBytes(byte[] rawBytes);

		Size					Size				{ get; }
		int						ResolutionX	{ get; }
		int						ResolutionY	{ get; }
		int						BitsPerSample	{ get; }
		int						TimeStamp		{ get; }
		long					UniqueIdentifier	{ get; }
		XImage				Data				{ get; set; }
		int						Marker			{ get; set; }

		XImage				Data_Raw		{ get; set; }
		bool					UseDualStream	{ get; set; }
		bool					ColorDataAvailable { get; }


		bool					IsRemoved		{ get; }
	}
}
