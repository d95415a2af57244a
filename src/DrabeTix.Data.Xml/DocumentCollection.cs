using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>The documents directly below a field or document, kept in step with the XML.</summary>
	[DebuggerDisplay("{Count} documents.")]
	public class DocumentCollection : DataNodeMergedCollection
	{
		internal DocumentCollection(DataPool dataPool, DataNode containerDataNode, string xpath)
			: base(dataPool, containerDataNode, xpath)
		{
		}

		public int Add(Document element)
		{
			return base.Add(element);
		}

		public void Remove(Document element)
		{
			base.Remove(element);
		}

		public new Document this[int index]
		{
			get { return (Document)base[index]; }
			set { base[index] = value; }
		}

		public new Document this[string name]
		{
			get { return (Document)base[name]; }
			set { base[name] = value; }
		}

		public bool Contains(Document element)
		{
			return base.Contains(element);
		}

		public int IndexOf(Document element)
		{
			return base.IndexOf(element);
		}

		public void Insert(int index, Document element)
		{
			base.Insert(index, element);
		}
	}
}
