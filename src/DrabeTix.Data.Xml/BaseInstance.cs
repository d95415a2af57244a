/*
 * Each instance is an XML element identified by a guid attribute, and every constructor also
 * records the instance in the pool's sourceInstanceIdentities table under that guid. The guid is
 * the link that source and image elements elsewhere in the document use to point at an instance,
 * and References searches the pool for those elements. ParentInstance climbs data node parents to
 * the nearest enclosing instance, and subclasses decide through GetSource how they expose
 * themselves as a Source.
 */
using System;
using System.Xml;


namespace DrabeTix.Data.Xml 
{
	public abstract class BaseInstance : DataNode, IInst, IGetSource
	{
		public Guid Guid
		{
            get
            {
                XmlAttribute guidAttr = this.innerXmlNode.Attributes["guid"];
                // A missing attribute reads as Guid.Empty, while a malformed value makes the Guid
                // constructor throw.
                return (guidAttr != null) ? new Guid(guidAttr.Value) : Guid.Empty;
            }
			internal set
			{
				((XmlElement)innerXmlNode).SetAttribute("guid", value.ToString());
			}
		}

        #region implementation of IInst

        public IInst ParentInstance
        {
            get
            {
                IDataNode parentNode = this.ParentNode;
                // Starts at the immediate parent, so the instance never returns itself; it yields
                // the nearest IInst ancestor, or null once the walk passes the root.
                while (parentNode != null)
                {
                    if (parentNode is IInst)
                    {
                        return (IInst)parentNode;
                    }
                    parentNode = parentNode.ParentNode;
                }
                return null;
            }
        }

        public Source[] References
        {
            get
            {
                // The default Guid format is the bare lowercase hyphenated form that the setter
                // writes, so the XPath literal matches the stored attribute text.
                string guid = this.Guid.ToString().Trim(new char[] { '{', '}' });
                return (Source[])OwnerDataPool.RootNode.SelectNodes(
                    string.Format("//image[@guid='{0}'] | //source[@guid='{0}']", guid)).ToArray(typeof(Source));
            }
        }

        #endregion

		#region implementation of IGetSource

		public abstract Source GetSource();

		#endregion

		protected BaseInstance(DataPool dataPool, string xmlName, Guid guid) : 
			base(dataPool, xmlName)
		{
			// The base constructor builds the XML element first, which lets the guid attribute be
			// written before it is used as the registry key.
			this.Guid = guid;
            // Indexer assignment replaces any earlier entry with the same guid instead of
            // throwing.
            this.dataPool.sourceInstanceIdentities[this.Guid] = this;
		}

        protected BaseInstance(DataPool dataPool, string xmlName) :
            base(dataPool, xmlName)
        {
            this.Guid = System.Guid.NewGuid();
            this.dataPool.sourceInstanceIdentities[this.Guid] = this;
        }
        
        protected BaseInstance(DataPool dataPool, XmlNode xmlNode) : 
      	  base(dataPool, xmlNode)
		{
            // Here the key is read from the existing guid attribute, so an element without one
            // registers under Guid.Empty.
            this.dataPool.sourceInstanceIdentities[this.Guid] = this;
        }

    }
}
