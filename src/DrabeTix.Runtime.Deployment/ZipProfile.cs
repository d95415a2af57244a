/*
 * Writes a short indented XML document whose ZipProfile root holds a name and the time the object
 * was created, formatted in the current culture. ToXML uses the system's default encoding and
 * three-space indentation.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;


namespace DrabeTix.Runtime.Deployment
{
	internal class ZipProfile
	{
		string name;
		DateTime version;

		public ZipProfile(string name)
		{
			this.name=name;
			this.version=DateTime.Now;
		}
  
		public void ToXML(Stream stream)
		{
			XmlTextWriter tw = new XmlTextWriter(stream,Encoding.Default);
			tw.Formatting=Formatting.Indented;
			tw.Indentation=3;
			tw.WriteStartDocument();
			tw.WriteStartElement("ZipProfile");
			tw.WriteAttributeString("Name",this.name);
      tw.WriteAttributeString("Version", this.version.ToString(CultureInfo.CurrentCulture));
			tw.WriteEndElement();
			tw.WriteEndDocument();
			tw.Flush();
			tw.Close();
		}

	}
}
