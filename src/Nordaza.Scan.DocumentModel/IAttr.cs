/*
 * Contract for an attribute section that serializes to and from XML under a unique ID.
 */
using System.Xml;

namespace Nordaza.Scan.DocumentModel
{
	public interface IAttr
	{
		void SectionSerialize(XmlWriter writer);
		bool SectionDeserialize(XmlReader reader);
		string SectionUniqueID { get; }
	}
}
