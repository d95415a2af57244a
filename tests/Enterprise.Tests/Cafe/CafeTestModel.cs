using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;

namespace Enterprise.Tests
{
	/// <summary>
	/// A small model over an xml document for the Cafe tests: a library holds its books as an
	/// xml model item collection, the way the suite's models are built on XmlModelItem.
	/// </summary>
	public class CafeTestLibrary : XmlModelItem
	{
		public CafeTestLibrary() : base("library") { }
		public CafeTestLibrary(XmlNode node) : base(node) { }

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			AddXmlAttribute(attributeCollection, "Identifier", "name");
			AddGenericXmlModelItemCollection(attributeCollection, "Books", "book", typeof(CafeTestBook),
				typeof(CafeTestBook).Assembly.FullName, typeof(CafeTestBook).FullName);
		}

		public IModelItemCollection Books { get { return GetAttributeValue("Books") as IModelItemCollection; } }

		public static CafeTestLibrary Load(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return new CafeTestLibrary(doc.DocumentElement);
		}
	}

	public class CafeTestBook : XmlModelItem
	{
		public CafeTestBook() : base("book") { }
		public CafeTestBook(XmlNode node) : base(node) { }

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);
			AddXmlAttribute(attributeCollection, "Identifier", "name");
			AddXmlAttribute(attributeCollection, "Title", "title");
			AddXmlAttribute(attributeCollection, "Note", "note", false);
		}

		public string Title { get { return GetAttributeValue("Title") as string; } set { SetAttributeValue("Title", value); } }

		/// <summary>A text kept in a child element rather than in an xml attribute.</summary>
		public string Note { get { return GetAttributeValue("Note") as string; } set { SetAttributeValue("Note", value); } }
	}
}
