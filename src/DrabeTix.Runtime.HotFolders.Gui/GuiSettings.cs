/*
 * Holds the GUI layout that is kept between runs: column widths and two parent values, written to
 * and read from an XML file by XmlSerializer. Load builds a new instance from a file and Save
 * writes the current one. The serializer works through the public parameterless constructor and
 * the public read/write properties. Because the backing fields are private, the XML element names
 * come from the property names.
 */
using System;

namespace DrabeTix.Runtime.HotFolders
{
    public class GuiSettings
    {
        private int wName;
        private int wProcessing;
        private int wState;
        private int wLastRun;
        private int parentX;
        private int parentY;
        private int wMessage;
        private int wLocations;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object during
        /// Load.
        /// </summary>
        public GuiSettings()
        {
        }

        public static GuiSettings Load(String fileName)
        {
            System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(GuiSettings));
            // FileMode.Open requires the file to exist and throws otherwise, so callers must
            // handle a missing settings file.
            using (System.IO.FileStream fs = System.IO.File.Open(fileName, System.IO.FileMode.Open))
            {
                return (GuiSettings)xml.Deserialize(fs);
            }
        }

        public void Save(String fileName)
        {
            System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(GuiSettings));
            // File.Create makes a new file or overwrites an existing one, so earlier contents are
            // replaced completely.
            using (System.IO.FileStream fs = System.IO.File.Create(fileName))
            {
                xml.Serialize(fs, this);
                fs.Close();
            }
        }

        // the width of the "Name" column:
        public int WName
        {
            get { return wName; }
            set { wName = value; }
        }

        // the width of the "Processing" column:
        public int WProcessing
        {
            get { return wProcessing; }
            set { wProcessing = value; }
        }

        // the width of the "Message" column:
        public int WMessage
        {
            get { return wMessage; }
            set { wMessage = value; }
        }

        // the width of the "State" column:
        public int WState
        {
            get { return wState; }
            set { wState = value; }
        }

        // the width of the "LastRun" column:
        public int WLastRun
        {
            get { return wLastRun; }
            set { wLastRun = value; }
        }

        /// <summary>
        /// Stored as given, with no range check, and saved as the ParentX element.
        /// </summary>
        public int ParentX
        {
            get { return parentX; }
            set { parentX = value; }
        }


        public int ParentY
        {
            get { return parentY; }
            set { parentY = value; }
        }

        // the width of the "Location" column:
        public int WLocation
        {
            // Backed by wLocations, but serialized under the property name WLocation.
            get { return wLocations; }
            set { wLocations = value; }
        }
    }
}
