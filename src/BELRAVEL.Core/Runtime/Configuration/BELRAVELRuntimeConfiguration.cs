/*
 * Root object for the runtime configuration XML, holding the directory and manifest entries as two
 * arrays of child elements.
 */
namespace BELRAVEL.Runtime.Configuration
{
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="BELRAVEL.Runtime.Configuration")]
	[System.Xml.Serialization.XmlRootAttribute("BELRAVEL.Runtime.Configuration", IsNullable=false)]
	public class BELRAVELRuntimeConfiguration 
	{
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
		public Directory[] Directories;
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
		public Manifest[] Manifests;
	}
}
