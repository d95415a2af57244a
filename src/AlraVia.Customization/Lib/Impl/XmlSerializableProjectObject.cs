/*
 * Base class whose virtual ParseXmlNode and WriteXmlNode do nothing unless a subclass overrides
 * them.
 */
using System.Xml;

using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Lib.Impl
{
	public class XmlSerializableProjectObject
	{
		public XmlSerializableProjectObject()
		{
		}

		public virtual void ParseXmlNode(XmlNode XmlNode) {
		}

		public virtual void WriteXmlNode(XmlNode XmlNode) {
		}

	}
}
