using System.Diagnostics;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// A document of the data pool: a field with baseType "documentType" that holds the fields
	/// and sub-documents of one business document, and the name of the module that produced it.
	/// </summary>
	[DebuggerDisplay("Document {Name}")]
	public class Document : Field
	{
		/// <summary>
		/// Every field below the document, in document order: its own, those of its tables and sub-documents.
		/// </summary>
		public IField[] GetAllFields()
		{
			System.Collections.Generic.List<IField> fields = new System.Collections.Generic.List<IField>();
			foreach (IDataNode node in SelectNodes(".//*[@baseType]"))
			{
				if (node is IField && !(node is Document))
					fields.Add((IField)node);
			}
			return fields.ToArray();
		}

		private const string XMLNAME = "documentType";

		public Document(DataPool dataPool, string name)
			: base(dataPool, name)
		{
			((XmlElement)InnerXmlNode).SetAttribute("baseType", XMLNAME);
		}

		public Document(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}

		/// <summary>Gets or sets the name of the module that produced the document.</summary>
		public string Producer
		{
			get { return ((XmlElement)InnerXmlNode).GetAttribute("producer"); }
			set { ((XmlElement)InnerXmlNode).SetAttribute("producer", value); }
		}
	}
}
