/*
 * Writes a one-element XML document to a stream, holding a profile name and the moment the
 * ZipProfile object was created.
 */
using System;
using System.Xml;
using System.IO;

// BOB: CATEGORIE OTHR

namespace DalmeVia.Common
{
    /// <summary>
    /// Description of ZipProfile.
    /// </summary>
    public class ZipProfile
    {
        private string name;
        /// <summary>
        /// Set to DateTime.Now in the constructor, so two profiles built at different times carry
        /// different versions.
        /// </summary>
        private DateTime version;

        /// <summary>
        /// Description of name.
        /// </summary>
        public ZipProfile(string name)
        {
            this.name = name;
            this.version = DateTime.Now;
        }
        /// <summary>
        /// Description of ToXML.
        /// </summary>
        public void ToXML(System.IO.Stream stream)
        {
            XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.Default);
            w.Formatting = System.Xml.Formatting.Indented;
            w.Indentation = 3;

            w.WriteStartDocument();
            w.WriteStartElement("ZipProfile");
            w.WriteAttributeString("Name", this.name);
            // The time is formatted with the current culture, so the same instant reads
            // differently on machines with different regional settings.
            w.WriteAttributeString("Version", this.version.ToString(System.Globalization.CultureInfo.CurrentCulture));
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();
            // Closing the XmlTextWriter also closes the stream passed to ToXML, so the caller
            // cannot write to it afterwards.
            w.Close();
        }
    }
}
