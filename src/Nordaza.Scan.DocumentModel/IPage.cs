/*
 * Describes a COM-visible scanned page: a persistent ID, named attributes through a string
 * indexer, an image, membership in named groups, and text imprinting; IPageAttr attaches an
 * attribute to its page-attribute owner.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace Nordaza.Scan.DocumentModel
{
	[ComVisible(true)]
	[Guid("a0e21127-53b0-3a61-a7a0-3441863d376b")]
	public interface IPage
	{
		long PersistentUID{get;}
		object this[string name]{get;set;}
		string[] GetAttrNames(Type type);
		IAttrImage Image{get;set;}
		bool IsInGroup(string groupID);
		void AddToGroup(string groupID);
		void RemoveFromGroup(string groupID);
		string[] GetGroups();

		void ImprintText(string text, int orientation, int position, int offsetX, int offsetY);
		bool IsRemoved { get; }

		long ScanPageId { get; }
		long PageSide { get; }
		string Filename { get; }
	}


	public interface IPageAttr: IAttr
	{
		void SetOwner(IPageAttrOwner owner);
	}
}
