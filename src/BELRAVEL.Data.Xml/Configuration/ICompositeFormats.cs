/*
 * A COM-visible format collection that extends IFormats and redeclares each IFormats member except
 * _NewEnum with new. COM does not show a .NET interface's base-interface members, so these
 * redeclarations make the full set callable through this interface.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;

namespace BELRAVEL.Data.Xml.Configuration
{
	[Guid("774B1ECB-5361-472a-BF96-CB34A8CD8160")]
	[ComVisible(true)]
	public interface ICompositeFormats : IFormats
	{
		/// <summary>
		/// Declaration order fixes the COM vtable slots. Reordering or inserting members here
		/// breaks early-bound COM clients built against this Guid.
		/// </summary>
		new void Add(IFormat Format);
		new void Remove(IFormat Format);
		new IFormat GetById(string Id);
		new IFormat GetByIndex(int Index);
		new bool Contains(IFormat Format);
		new IFormat First{get;}
		new IFormat Last{get;}
		new IFormat Next(IFormat Format);
		/// <summary>
		/// ComVisible(false) keeps each string-Id overload out of the COM view. COM callers use the
		/// IFormat overloads instead.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		new IFormat Next(string Id);
		new IFormat Prev(IFormat Format);
		[System.Runtime.InteropServices.ComVisible(false)]
		new IFormat Prev(string Id);
		new int IndexOf(IFormat Format);
		[System.Runtime.InteropServices.ComVisible(false)]
		new bool Contains(string Id);
		[System.Runtime.InteropServices.ComVisible(false)]
		new int IndexOf(string Id);
		new int Count{get;}
		new IXmlElement XmlElement{get;}
		new void Insert(IFormat Position, IFormat Format);
	}

}
