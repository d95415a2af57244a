using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>The pages of an image source instance, in its "pages" child.</summary>
	[DebuggerDisplay("{Count} pages.")]
	public class PageInstanceCollection : DataNodeXmlContainerCollection
	{
		internal PageInstanceCollection(DataPool dataPool, DataNode containerDataNode)
			: base(dataPool, containerDataNode, "pages")
		{
		}

		public int Add(PageInstance element)
		{
			return base.Add(element);
		}

		public void Remove(PageInstance element)
		{
			base.Remove(element);
		}

		public new PageInstance this[int index]
		{
			get { return (PageInstance)base[index]; }
			set { base[index] = value; }
		}
	}
}
