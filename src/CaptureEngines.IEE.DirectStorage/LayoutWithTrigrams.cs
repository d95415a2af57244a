using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaptureEngines.IEE.DirectStorage
{
	/// <summary>
	/// The XML shape of a layout: its id, class and trigram list, with the trigrams wrapped in a
	/// trigram_set element. Trigrams starts out as an empty list, so GetLayouts can add to it
	/// directly.
	/// </summary>
	[XmlType(TypeName = "layout")]
	public class LayoutWithTrigrams
	{
		[XmlElement(ElementName = "layout_id")]
		public String LayoutID { get; set; }

		[XmlElement(ElementName = "layout_class")]
		public string LayoutClass { get; set; }

		[XmlArray("trigram_set")]
		[XmlArrayItem("trigram", IsNullable = false)]
		public List<UInt64> Trigrams { get; set; } = new List<UInt64>();
	}
}
