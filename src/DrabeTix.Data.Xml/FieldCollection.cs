using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>The fields below a field or document that match an XPath, kept in step with the XML.</summary>
	[DebuggerDisplay("{Count} fields.")]
	public class FieldCollection : DataNodeMergedCollection
	{
		internal FieldCollection(DataPool dataPool, DataNode containerDataNode, string xpath)
			: base(dataPool, containerDataNode, xpath)
		{
		}

		public int Add(Field element)
		{
			return base.Add(element);
		}

		public void Remove(Field element)
		{
			base.Remove(element);
		}

		public new Field this[int index]
		{
			get { return (Field)base[index]; }
			set { base[index] = value; }
		}

		public new Field this[string name]
		{
			get { return (Field)base[name]; }
			set { base[name] = value; }
		}

		public bool Contains(Field element)
		{
			return base.Contains(element);
		}

		public int IndexOf(Field element)
		{
			return base.IndexOf(element);
		}

		public void Insert(int index, Field element)
		{
			base.Insert(index, element);
		}
	}
}
