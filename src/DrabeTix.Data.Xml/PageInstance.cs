using System;
using System.Globalization;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// One page of an image source instance: its number, side and sheet, its transformations and
	/// the variant instances (image, OCR image, full text...) made of it.
	/// </summary>
	[XmlName(XMLNAME)]
	public class PageInstance : BaseInstance, IPage
	{
		private const string XMLNAME = "pageInstance";

		private static string[] sequence = new string[] { "transformation", "uprightTransformation", "variantInstances" };

		public PageInstance(DataPool dataPool, string id, int pageNumber)
			: base(dataPool, XMLNAME)
		{
			Id = id;
			PageNumber = pageNumber;
		}

		public PageInstance(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}

		public override string[] Sequence
		{
			get { return sequence; }
		}

		public override Source GetSource()
		{
			return new ImageSource(this);
		}

		public string Id
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("id"); }
			set { ((XmlElement)innerXmlNode).SetAttribute("id", value); }
		}

		public int PageNumber
		{
			get { return GetInt("pageNumber", 0); }
			set { SetInt("pageNumber", value); }
		}

		public Side Side
		{
			get { return (Side)GetInt("side", (int)Side.Undefined); }
			set { SetInt("side", (int)value); }
		}

		public int Sheet
		{
			get { return GetInt("sheet", 0); }
			set { SetInt("sheet", value); }
		}

		public bool MarkedAsDeleted
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("deleted") == "true"; }
			set { ((XmlElement)innerXmlNode).SetAttribute("deleted", value ? "true" : "false"); }
		}

		public bool MarkedAsSurrogate
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("surrogate") == "true"; }
			set { ((XmlElement)innerXmlNode).SetAttribute("surrogate", value ? "true" : "false"); }
		}

		public TransformationData Transformation
		{
			get { return GetTransformation("transformation"); }
			set { SetTransformation("transformation", value); }
		}

		public TransformationData UprightTransformation
		{
			get { return GetTransformation("uprightTransformation"); }
			set { SetTransformation("uprightTransformation", value); }
		}

		public VariantSourceInstanceCollection Variants
		{
			get { return new VariantSourceInstanceCollection(dataPool, this); }
		}

		public SourceInstance SelectInstance(string variantName)
		{
			return Variants[variantName];
		}

		/// <summary>Gets the variant of the type under the name, or under the type's default name when none is given.</summary>
		public SourceInstance SelectInstance(Type variantType, string variantName)
		{
			if (string.IsNullOrEmpty(variantName))
				variantName = VariantSourceInstance.GetDefaultVariantName(variantType);
			SourceInstance instance = Variants[variantName];
			return (instance != null && variantType.IsInstanceOfType(instance)) ? instance : null;
		}

		/// <summary>Gets the image source instance whose page this is, or null.</summary>
		public ImageSourceInstance Origin
		{
			get { return ParentInstance as ImageSourceInstance; }
		}

		/// <summary>Gets the reference (OCR image) variant of the page, else its first variant.</summary>
		public SourceInstance GetDefaultVariant()
		{
			VariantSourceInstanceCollection variants = Variants;
			SourceInstance instance = variants[SourceInstance.DefaultVariantName_Reference];
			if (instance == null && variants.Count > 0)
				instance = variants[0];
			return instance;
		}

		private int GetInt(string attributeName, int defaultValue)
		{
			string text = ((XmlElement)innerXmlNode).GetAttribute(attributeName);
			return text.Length == 0 ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
		}

		private void SetInt(string attributeName, int value)
		{
			((XmlElement)innerXmlNode).SetAttribute(attributeName, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Reads "m11 m12 m21 m22 dx dy width height" from the child element; the identity when it is missing.</summary>
		private TransformationData GetTransformation(string elementName)
		{
			XmlNode node = innerXmlNode.SelectSingleNode(elementName);
			if (node == null)
				return new TransformationData();
			string[] values = node.InnerText.Split(' ');
			return new TransformationData(
				float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture),
				float.Parse(values[2], CultureInfo.InvariantCulture), float.Parse(values[3], CultureInfo.InvariantCulture),
				float.Parse(values[4], CultureInfo.InvariantCulture), float.Parse(values[5], CultureInfo.InvariantCulture),
				int.Parse(values[6], CultureInfo.InvariantCulture), int.Parse(values[7], CultureInfo.InvariantCulture));
		}

		private void SetTransformation(string elementName, TransformationData value)
		{
			GetSequencedXmlChildNode(elementName).InnerText = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7}",
				value.M11, value.M12, value.M21, value.M22, value.Dx, value.Dy, value.Width, value.Height);
		}
	}
}
