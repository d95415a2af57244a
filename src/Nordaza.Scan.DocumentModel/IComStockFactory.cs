/*
 * COM-visible factory that creates persistent stocks over a physical storage, XImage objects from
 * native memory, files or temporary files, and image or binary attributes bound to a persistent
 * stock.
 */
using System;
using System.Runtime.InteropServices;

using XImaging;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible( true )]
	[GuidAttribute( "39e69317-f391-32b0-b2a5-d003116f369f" )]
	public interface IComStockFactory 
	{
		IPersistentStock	CreatePersistentStock(IPhysicalStorage aManager);

		XImage				CreateXImage(IntPtr imageData);
		XImage				CreateXImageFromFile(string fileName);

		IAttrImage			CreateAttrImage(IPersistentStock aPersistentStock);
		IAttrBinary			CreateAttrBinary(IPersistentStock aPersistentStock);
		XImage				CreateXImageFromTempFile(string fileName, int size);
		XImage				CreateXImage_Raw(IntPtr imageData, int size);
	}
}
