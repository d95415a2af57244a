using System;
using System.Xml;


namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// Wrapper that gives an element an id attribute when it has none, unless the element belongs
	/// to the shared scratch document.
	/// </summary>
	public class UniqueXmlElement : InternalXmlElement, IUniqueXmlElement
	{
		/// <summary>
		/// The <see cref="System.Xml.XmlAttribute"/> name used to store element ids.
		/// </summary>
		public static readonly string XmlIdName = "id";

		/// <summary>
		/// Create a new instance of the container <see cref="BELRAVEL.Data.Xml.UniqueXmlElement"/> class.
		/// </summary>
		/// <param name="element">A <see cref="System.Xml.XmlElement"/> to bee innclused 
		///	into it and wich will get a unique id if non already exist. </param>
		internal UniqueXmlElement(System.Xml.XmlElement element)
			: base(element)
		{
			// An existing id is kept, so wrapping the same element twice yields the same Id.
			if (Id == null) {
				CreateId ();
			}
		}

		/// <summary>
		/// Gets the unique element id.
		/// </summary>
		public string Id
		{
			get 
			{
				// The element belongs to the shared scratch document, so we 
				// cannot guranty that it's got a valid ID.
				if (element == null || element.OwnerDocument == document)
				{
					return null;
				}
				return GetAttribute (XmlIdName);
			}
		}

		/// <summary>
		/// Create a unique id for the element.
		/// </summary>
		protected void CreateId()
		{
			if(element != null) {
				// Each call writes a new GUID string and replaces any previous value.
				this.GetOrCreateAttribute(XmlIdName).Value =  Guid.NewGuid().ToString();
			}
		}
	}
}
