using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>The source instances of the root node, in its "sourceInstances" child.</summary>
	[DebuggerDisplay("{Count} source instances.")]
	public class SourceInstanceCollection : DataNodeXmlContainerCollection
	{
		internal SourceInstanceCollection(DataPool dataPool, DataNode containerDataNode)
			: base(dataPool, containerDataNode, "sourceInstances")
		{
		}

		public int Add(SourceInstance element)
		{
			return base.Add(element);
		}

		public void Remove(SourceInstance element)
		{
			base.Remove(element);
		}

		public new SourceInstance this[int index]
		{
			get { return (SourceInstance)base[index]; }
			set { base[index] = value; }
		}
	}
}
