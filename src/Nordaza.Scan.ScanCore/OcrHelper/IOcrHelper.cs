using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.OcrHelper
{
	/// <summary>
	/// Interface for converting an image
	/// </summary>
	[ComVisible(true)]
	[Guid("77C69E7C-67DB-4be1-9CF0-06510196316B")]
	public interface IOcrHelper
	{
		/// <summary>
		/// Converts an image in memory. Both input and output are whole byte arrays.
		/// </summary>
		byte[] ConvertBmp2UncompressedTiff(byte[] imgData);
	}
}
