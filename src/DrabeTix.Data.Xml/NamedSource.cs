/*
 * An XML "namedSource" node that pairs a "key" attribute with a single child Source and serves as
 * one entry of a NamedSourceDictionary. A debugger proxy shows the key, the source and the node's
 * raw XML.
 */
using System.Diagnostics;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	[Xml.XmlName("namedSource")]
	[DebuggerTypeProxy(typeof(NamedSource.NamedSourceDebugView))]
	public class NamedSource : DataNode
	{
		private const string XMLNAME = "namedSource";

		public NamedSource(DataPool dataPool, string key, Source value) : base(dataPool, XMLNAME)
		{
			// The key is written as an attribute and the source is added as a child, so both are
			// stored in the XML.
			this.SetAttribute("key",key);
			this.ChildNodes.Add(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NamedSource"/> class.
		/// </summary>
		/// <param name="xmlNode">The parsed XmlNode of this instance.</param>
		public NamedSource(DataPool dataPool, XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public string Key
		{
			get
			{
				return this.GetAttribute("key");
			}
		}

		public Source Source
		{
			get
			{
				// Looks for the first child element named "image" or "source"; any other node type
				// gives null through the cast.
				return this.SelectSingleNode("image | source") as Source;
			}
			set
			{
				// Assigning the same instance returns early without a notification; otherwise the
				// old child is removed before the new one is added, so at most one source is kept.
				Source innerSource = this.SelectSingleNode("image | source") as Source;
				if ( innerSource == value )
					return;
				if ( innerSource != null )
					this.ChildNodes.Remove(innerSource);
				this.ChildNodes.Add(value);
				if ( this.IsPropertyChanged )
					this.NotifyPropertyChanged("Source");
			}
		}

		/// <summary>
		/// Flattens the entry into Key, Value and OuterXml for the debugger.
		/// </summary>
		private class NamedSourceDebugView
		{
			private NamedSource namedSourcesPair;

			public NamedSourceDebugView(NamedSource namedSourcesNode)
			{
				this.namedSourcesPair = namedSourcesNode;
			}

			public string Key
			{
				get
				{
					return this.namedSourcesPair.Key;
				}
			}

			public Source Value
			{
				get
				{
					return this.namedSourcesPair.Source;
				}
			}

			public string OuterXml
			{
				get
				{
					return this.namedSourcesPair.InnerXmlNode.OuterXml;
				}
			}
		}


	}
}
