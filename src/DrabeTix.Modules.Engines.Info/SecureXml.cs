using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrabeTix.Modules.Engines.Info
{
    /// <summary>
    /// Reads and writes a project XML file while keeping numeric character references such as
    /// "&amp;#228;" unchanged across a load and a save.
    /// </summary>
    public class SecureXml
    {


        private string filename;
        /// <summary>
        /// This is only the first guess. Load replaces it with the encoding named in the XML
        /// declaration.
        /// </summary>
        private Encoding fileEncoding = Encoding.GetEncoding("iso-8859-1");

        private System.Xml.XmlDocument xmlDoc;
        private bool loaded = false;

        private Dictionary<string, string> protectList = new Dictionary<string, string>();

        /// <summary>
        /// XML document used to handle the project
        /// </summary>
        public System.Xml.XmlDocument XmlDoc
        {
            get
            {
                // Loads lazily on first access. Load() also marks the document as loaded.
                if (!loaded)
                    return Load();
                return xmlDoc;
            }
        }


        public SecureXml()
        {
        }

        public SecureXml(string filename)
            : this()
        {
            this.filename = filename;
        }

        public SecureXml(string filename, Encoding fileEncoding)
            : this(filename)
        {
            this.fileEncoding = fileEncoding;
        }

        public void AddValueToProtect(string protectValue)
        {
            // Duplicates are ignored so that each reference maps to one GUID. Save depends on this
            // one-to-one mapping to restore the text.
            if (protectList.ContainsKey(protectValue))
                return;
            Guid securityString = Guid.NewGuid();
            string randVal = securityString.ToString();
            protectList.Add(protectValue, randVal);
        }

        /// <summary>
        /// Encoding to read and write the xml file
        /// </summary>
        public Encoding FileEncoding
        {
            get
            {
                return fileEncoding;
            }
            set
            {
                fileEncoding = value;
            }
        }

        /// <summary>
        /// Loads the project xml file
        /// </summary>
        public System.Xml.XmlDocument Load()
        {
            xmlDoc = new System.Xml.XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;

            string xmlText;
            // Often it's not know if a xml file is unicode coded.
            //  -> Extract the encoding out of comment part of the xml comment that comes with any xml document
            try
            {
                using (StreamReader sr = new StreamReader(filename, fileEncoding))
                {
                    //read first line with Streamreader in default codepage
                    string firstLine = sr.ReadLine();
                    //encoding Parsen
                    //<?xml version="1.0" encoding="ISO-8859-1" ?>
                    string codePage = System.Text.RegularExpressions.Regex.Replace(firstLine, ".*encoding\\s*=\\s*['\"]([^'\"]*)['\"].*", "$1");
                    // If the first line has no encoding attribute, the regex matches nothing and
                    // returns the whole line unchanged. GetEncoding then fails on that line, and
                    // the catch below reports it as a missing encoding.
                    if (!string.IsNullOrEmpty(codePage))
                        fileEncoding = Encoding.GetEncoding(codePage);                     
                    //close the Streamreader -> use standard with correct codepage
                }
            }
            catch (Exception e)
            {
                throw new Exception("Loading extraction project failed, no or wrong encoding specified in XML declaration.");
            }

            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filename, fileEncoding))
                {
                    xmlText = sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Loading extraction project failed.", e);
            }


            // replace spezial characters like german Umlaute with protected character sequence
            for (int pi = 0; pi < xmlText.Length; pi++)
            {
                // The lookahead xmlText[pi + 1] assumes '&' is never the last character; a
                // trailing '&' would index past the end.
                if (xmlText[pi] == '&' && xmlText[pi + 1] == '#')
                {
                    int endIndexProtect = pi + 2;
                    // Scans at most six characters after "&#" for the ';', so references with more
                    // than five digits are left alone.
                    for (; endIndexProtect < pi + 8; endIndexProtect++)
                    {
                        if (xmlText[endIndexProtect] == ';')
                            break;
                    }
                    int specialCharLength = endIndexProtect - pi - 2; // -2 because starts with "&#", endIndexProtect is relativ to pi at " "

                    // Only three to five characters between "&#" and ';' are accepted. For example
                    // "&#228;" gives a length of 3 and "&#8364;" gives 4.
                    if (specialCharLength >2 && specialCharLength<6)
                    {
                        string specialChar = xmlText.Substring(pi + 2, specialCharLength);
                        short result;
                        // A short holds up to 32767, so a reference like "&#40000;" is not
                        // protected. Hex forms such as "&#x41;" also fail to parse and are passed
                        // to the XML parser as they are.
                        if (short.TryParse(specialChar, out result))
                        {
                            var count = specialCharLength + 3; // + 3 because there are 2 more characters at the beginning and one for the semicolon
                            
                            var specialString = xmlText.Substring(pi, count);
                            AddValueToProtect(specialString);
                            // Skips past the whole reference. The loop's own increment supplies
                            // the final +1.
                            pi = pi + count - 1;
                        }
                    }                    
                }
            }
            // Replaces each reference with its GUID before parsing, so XmlDocument does not decode
            // it into a character. Save reverses the swap.
            foreach (var protectString in protectList.Keys)
            {
                xmlText = xmlText.Replace(protectString, protectList[protectString]);
            }

            xmlDoc.LoadXml(xmlText);


            loaded = true;
            return xmlDoc;
        }


        /// <summary>
        /// Saves the project xml file
        /// </summary>
        public void Save()
        {
            Save(filename);
        }
        
        /// <summary>
        /// Saves the project xml file in the given file
        /// </summary>
        /// <param name="fileName">File to save the project</param>
        public void Save(string fileName)
        {
            Save(fileName, fileEncoding);
        }


        /// <summary>
        /// Saves the project xml file in the given file with the given encoding
        /// </summary>
        /// <param name="fileName">File to save the project</param>
        public void Save(string fileName, Encoding encode)
        {
            // An empty name falls back to the file given to the constructor.
            if (String.IsNullOrEmpty(fileName))
                fileName = filename;

            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter tWriter = new System.Xml.XmlTextWriter(stringWriter);
            tWriter.Formatting = System.Xml.Formatting.Indented;
            xmlDoc.WriteTo(tWriter);

            string xmlString = stringWriter.ToString();
            stringWriter.Close();


            //replace protected
            foreach (var protectString in protectList.Keys)
            {
                // Turns each GUID placeholder back into its original reference, for example
                // "&#228;", before writing.
                xmlString = xmlString.Replace(protectList[protectString], protectString);
            }



            //Save Project
            System.IO.StreamWriter sw = null;
            try
            {
                // If the file cannot be opened, the exception is passed to the caller and nothing is saved.
                sw = new System.IO.StreamWriter(fileName, false, encode);
            }
            catch (Exception)
            {
                throw;
            }
            sw.Write(xmlString);
            sw.Close();
        }
    }
}
