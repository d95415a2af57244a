using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// A field of the data pool: an element with baseType "fieldType" that holds its value in a
	/// "value" child, its zone, sources, annotations and alternatives in further children, its
	/// state and confidence in attributes, and child fields and documents directly below it.
	/// </summary>
	[DebuggerDisplay("Field {Name} = {Value}")]
	public class Field : DataNode, IField
	{
		private const string XMLNAME = "fieldType";

		private static string[] sequence = new string[]
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		private FieldCollection fields;
		private DocumentCollection documents;
		private FieldCollection fieldsAndDocuments;

		public Field(DataPool dataPool, string name)
			: base(dataPool, name)
		{
			((XmlElement)InnerXmlNode).SetAttribute("baseType", XMLNAME);
		}

		public Field(DataPool dataPool, string name, string value)
			: this(dataPool, name)
		{
			Value = value;
		}

		public Field(DataPool dataPool, string name, string value, Rectangle zone)
			: this(dataPool, name, value)
		{
			Zone = zone;
		}

		public Field(DataPool dataPool, string name, string value, DataState state)
			: this(dataPool, name, value)
		{
			State = state;
		}

		public Field(DataPool dataPool, string name, string value, Rectangle zone, DataState state)
			: this(dataPool, name, value, zone)
		{
			State = state;
		}

		public Field(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}

		public override string[] Sequence
		{
			get { return sequence; }
		}

		/// <summary>
		/// Gets or sets the text of the "value" child. A field whose class provides a norm
		/// format stores the value normalised by it.
		/// </summary>
		public override string Value
		{
			get
			{
				XmlNode valueNode = InnerXmlNode.SelectSingleNode("value");
				return valueNode == null ? string.Empty : valueNode.InnerText;
			}
			set
			{
				string text = value;
				INormFormatProvider provider = this as INormFormatProvider;
				if (provider != null && !string.IsNullOrEmpty(text))
				{
					INormFormat normFormat = provider.GetNormFormat;
					CultureInfo culture = normFormat.GetDefaultCulture();
					object parsed = normFormat.Parse(normFormat.PrepareNormString(text), culture);
					text = normFormat.Format(parsed, normFormat.GetDefaultFormatString(), culture);
				}
				bool notify = IsPropertyChanged && Value != text;
				GetSequencedXmlChildNode("value").InnerText = text ?? string.Empty;
				if (notify)
					NotifyPropertyChanged("Value");
			}
		}

		public int Confidence
		{
			get
			{
				string confidence = ((XmlElement)InnerXmlNode).GetAttribute("confidence");
				return confidence.Length == 0 ? 0 : int.Parse(confidence, CultureInfo.InvariantCulture);
			}
			set { ((XmlElement)InnerXmlNode).SetAttribute("confidence", value.ToString(CultureInfo.InvariantCulture)); }
		}

		/// <summary>Gets or sets the state; a field without a "state" attribute is <see cref="DataState.None"/>.</summary>
		public DataState State
		{
			get
			{
				string state = ((XmlElement)InnerXmlNode).GetAttribute("state");
				return state.Length == 0 ? DataState.None : (DataState)Enum.Parse(typeof(DataState), state, true);
			}
			set
			{
				bool notify = IsPropertyChanged && State != value;
				((XmlElement)InnerXmlNode).SetAttribute("state", value.ToString());
				if (notify)
					NotifyPropertyChanged("State");
			}
		}

		/// <summary>Gets or sets the zone on the page, kept as "left,top,width,height" in the "zone" child.</summary>
		public Rectangle Zone
		{
			get
			{
				XmlNode zoneNode = InnerXmlNode.SelectSingleNode("zone");
				if (zoneNode == null || zoneNode.InnerText.Length == 0)
					return Rectangle.Empty;
				string[] parts = zoneNode.InnerText.Split(',');
				return new Rectangle(
					int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture),
					int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture));
			}
			set
			{
				GetSequencedXmlChildNode("zone").InnerText = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
					value.Left, value.Top, value.Width, value.Height);
			}
		}

		/// <summary>The child fields (elements with baseType other than "documentType").</summary>
		public FieldCollection Fields
		{
			get
			{
				if (fields == null)
					fields = new FieldCollection(dataPool, this, "*[@baseType and @baseType!='documentType']");
				return fields;
			}
		}

		/// <summary>The child documents (elements with baseType "documentType").</summary>
		public DocumentCollection Documents
		{
			get
			{
				if (documents == null)
					documents = new DocumentCollection(dataPool, this, "*[@baseType='documentType']");
				return documents;
			}
		}

		/// <summary>The child fields and documents in document order.</summary>
		public FieldCollection FieldsAndDocuments
		{
			get
			{
				if (fieldsAndDocuments == null)
					fieldsAndDocuments = new FieldCollection(dataPool, this, "*[@baseType]");
				return fieldsAndDocuments;
			}
		}

		public DataNodeCollection Alternatives
		{
			get { return new DataNodeXmlContainerCollection(dataPool, this, "alternatives"); }
		}

		public SourceCollection Sources
		{
			get { return new SourceCollection(dataPool, this); }
		}

		public NamedSourceDictionary NamedSources
		{
			get { return new NamedSourceDictionary(dataPool, this); }
		}

		public AnnotationCollection Annotations
		{
			get { return new AnnotationCollection(dataPool, this); }
		}

		/// <summary>Gets the nearest document above this field.</summary>
		public Document ParentDocument
		{
			get
			{
				for (IDataNode node = ParentNode; node != null; node = node.ParentNode)
				{
					if (node is Document)
						return (Document)node;
				}
				return null;
			}
		}

		/// <summary>
		/// Makes the alternative the current field: it takes this field's place and this field
		/// becomes one of its alternatives. Returns the new current field.
		/// </summary>
		public IField MakeCurrent(IField alternative)
		{
			Field newCurrent = (Field)alternative;
			XmlNode alternativesNode = InnerXmlNode.SelectSingleNode("alternatives");
			if (alternativesNode != null && newCurrent.InnerXmlNode.ParentNode == alternativesNode)
				alternativesNode.RemoveChild(newCurrent.InnerXmlNode);
			InnerXmlNode.ParentNode.ReplaceChild(newCurrent.InnerXmlNode, InnerXmlNode);
			if (alternativesNode != null)
			{
				InnerXmlNode.RemoveChild(alternativesNode);
				newCurrent.InnerXmlNode.AppendChild(alternativesNode);
			}
			newCurrent.Alternatives.Add(this);
			return newCurrent;
		}

		public string OutputImageVariant
		{
			get { return ((XmlElement)InnerXmlNode).GetAttribute("outputImageVariant"); }
			set { ((XmlElement)InnerXmlNode).SetAttribute("outputImageVariant", value); }
		}

		public string InputImageVariant
		{
			get { return ((XmlElement)InnerXmlNode).GetAttribute("inputImageVariant"); }
			set { ((XmlElement)InnerXmlNode).SetAttribute("inputImageVariant", value); }
		}

		public string OutputTextVariant
		{
			get { return ((XmlElement)InnerXmlNode).GetAttribute("outputTextVariant"); }
			set { ((XmlElement)InnerXmlNode).SetAttribute("outputTextVariant", value); }
		}

		public string InputTextVariant
		{
			get { return ((XmlElement)InnerXmlNode).GetAttribute("inputTextVariant"); }
			set { ((XmlElement)InnerXmlNode).SetAttribute("inputTextVariant", value); }
		}

		/// <summary>A field or document joins its parent after the parent's own sequenced children.</summary>
		public override XmlNode ToSequence(XmlNode xmlNode, string baseType)
		{
			return InnerXmlNode.AppendChild(xmlNode);
		}

		public override void XmlNodeInserted(XmlNodeChangedEventArgs e)
		{
			base.XmlNodeInserted(e);
			if (fields != null) fields.XmlNodeInserted(e.Node);
			if (documents != null) documents.XmlNodeInserted(e.Node);
			if (fieldsAndDocuments != null) fieldsAndDocuments.XmlNodeInserted(e.Node);
		}

		public override void XmlNodeRemoved(XmlNodeChangedEventArgs e)
		{
			base.XmlNodeRemoved(e);
			if (fields != null) fields.XmlNodeRemoved(e.Node);
			if (documents != null) documents.XmlNodeRemoved(e.Node);
			if (fieldsAndDocuments != null) fieldsAndDocuments.XmlNodeRemoved(e.Node);
		}

		protected override void XmlNodeReplaced(XmlNode oldXmlNode, XmlNode newXmlNode)
		{
			base.XmlNodeReplaced(oldXmlNode, newXmlNode);
			if (fields != null) fields.XmlNodeReplaced(oldXmlNode, newXmlNode);
			if (documents != null) documents.XmlNodeReplaced(oldXmlNode, newXmlNode);
			if (fieldsAndDocuments != null) fieldsAndDocuments.XmlNodeReplaced(oldXmlNode, newXmlNode);
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
