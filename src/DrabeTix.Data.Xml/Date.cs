using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// A date field: its value is normalized by <see cref="DateNormFormat"/>.
	/// </summary>
	[XmlName("dateType")]
	[FieldParameter(XmlName="dateType")]
	public class Date : Field, INormFormatProvider
	{
		private const string XMLNAME = "dateType";

		private static DateNormFormat normFormat = new DateNormFormat();
		public virtual INormFormat GetNormFormat
		{
			get { return normFormat; }
		}

		public Date(DataPool dataPool, string name) : base(dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Date(DataPool dataPool, XmlNode xmlNode) : base(dataPool, xmlNode)
		{
		}
	}
}
