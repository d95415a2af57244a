namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	using System.Xml;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Model.Xml;

	/// <summary>
	/// External connection parameter.
	/// </summary>
	public class ExternalConnectionParameter : XmlModelItem, IExternalConnectionParameter
	{
		#region Constructors
		/// <summary>
		/// Constructs an empty connection parameter.
		/// </summary>
		public ExternalConnectionParameter()
			: base(ExternalConstants.XmlNames.NodeConnectionParameter)
		{
		}

		/// <summary>
		/// Lets a caller choose the node name instead of NodeConnectionParameter, for example when
		/// the parameter is stored under a different path.
		/// </summary>
		public ExternalConnectionParameter(string nodeName, XmlNode node)
			: base(nodeName, node)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="node">XmlNode on which connection parameter is based.</param>
		public ExternalConnectionParameter(XmlNode node)
			: base(ExternalConstants.XmlNames.NodeConnectionParameter, node)
		{
		}
		#endregion Constructors

		#region Attributes
		/// <summary>
		/// Allows derived model item to initialize the XML attribute collection during construction.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attr;

			// "Name" is the internal attribute key used by GetAttributeValue. The XML attribute is
			// "key".
			attr = AddXmlAttribute(attributeCollection, "Name", ExternalConstants.XmlNames.AttrConnectionParameterName);
			attr.Accessibility = Accessibility.ReadWrite;
			attr.IsPersistent = true;
			// New parameters start with an empty name and value rather than null, so the string
			// casts in Name and Value do not return null for fresh items.
			attr.InitialValue = "";

			// "Value" maps to the XML attribute "value".
			attr = AddXmlAttribute(attributeCollection, "Value", ExternalConstants.XmlNames.AttrConnectionParameterValue);
			attr.Accessibility = Accessibility.ReadWrite;
			attr.IsPersistent = true;
			attr.InitialValue = "";
		}
		#endregion Attributes

		#region Properties
		/// <summary>
		/// Returns the unique hash key. This is the connection parameter name.
		/// </summary>
		public override string HashKey
		{
			// Parameters are hashed by name, so two parameters with the same key collide in a
			// keyed collection.
			get { return Name; }
		}

		public string Name
		{
			// The cast assumes the attribute holds a string, which is true for the InitialValue
			// set above.
			get { return (string)GetAttributeValue("Name"); }
			set { SetAttributeValue("Name", value); }
		}

		public string Value
		{
			get { return (string)GetAttributeValue("Value"); }
			set { SetAttributeValue("Value", value); }
		}
		#endregion Properties
	}
}
