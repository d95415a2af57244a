/*
 * COM-visible attribute whose content is a plain byte array.
 */
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[GuidAttribute("02094cab-ce5b-4052-a736-8457d260655c")]
	public interface IAttrBinary
	{
		byte[] Data { get; set;	}
	}
}
