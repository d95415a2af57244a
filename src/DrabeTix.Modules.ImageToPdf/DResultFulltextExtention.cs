/*
 * Turns the OCR section of a DResult XML document into a tree of typed objects: fulltext, then
 * lines, geo words, log words and characters, where characters carry ranked choices. Every node
 * keeps its own XmlNode and reads its "box" child into a Rectangle when it is constructed, while
 * "value" text is read lazily and cached. DFulltext builds its line list only on first access, but
 * each line, geo word and log word parses all its children in its constructor, so that first
 * access parses the whole subtree at once. GetFulltext is the entry point and returns null when
 * the OCR section is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using DrabeTix.Data.Xml;
using DrabeTix.Extraction.Result;

namespace DrabeTix.Modules.ImageToPdf
{
    public static class DResultFulltextExtention
    {
        public static DFulltext GetFulltext(this DResult dseResult)
        {
            // The path starts with '/', so it is evaluated from the root of the document that owns
            // ThisXmlNode, not relative to that node; only the first match is used.
            XmlNode xmlNode = dseResult.ThisXmlNode.SelectSingleNode("/drabetix/result/belravel/ocr") as XmlElement;

            if (xmlNode == null)
            {
                // A missing OCR section is not an error here; callers must handle null, and
                // Convert does so by tracing and producing a result without text.
                return null;
            }

            return new DFulltext(xmlNode);
        }
    }

    public class BaseZone
    {
        /// <summary>
        /// Kept so that subclasses can query their own child elements, either in their constructors
        /// or lazily in property getters.
        /// </summary>
        protected XmlNode innerXmlNode;

        private Rectangle zone;

        protected BaseZone(XmlNode xmlNode)
        {
            innerXmlNode = xmlNode;

            zone = ReadZone(xmlNode);
        }

        public Rectangle Zone
        {
            get { return zone; }
        }

        /// <summary>
        /// The box text is split on spaces and read as x, y, width and height in Rectangle
        /// constructor order; for example "10 20 30 40" gives X=10, Y=20, Right=40, Bottom=60. A
        /// missing box gives an empty rectangle at the origin, fewer than four parts throw
        /// IndexOutOfRangeException, and non-numeric parts throw FormatException.
        /// </summary>
        public static Rectangle ReadZone(XmlNode xmlNode)
        {
            XmlElement boxXmlElement = xmlNode.SelectSingleNode("box") as XmlElement;

            if (boxXmlElement == null)
            {
                return new Rectangle(0, 0, 0, 0);
            }

            string boxtext = boxXmlElement.InnerText;

            string[] boxparts = boxtext.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            return new Rectangle(
                Convert.ToInt32(boxparts[0]),
                Convert.ToInt32(boxparts[1]),
                Convert.ToInt32(boxparts[2]),
                Convert.ToInt32(boxparts[3])
                );
        }
    }


    public class BaseValueZone : BaseZone
    {
        private string value;

        protected BaseValueZone(XmlNode xmlNode) :
            base(xmlNode)
        {
        }

        public string Value
        {
            get
            {
                // A missing value element caches an empty string rather than null, so the lookup
                // runs at most once per node and callers never get null.
                if (value == null)
                {
                    XmlElement valueXmlElement = innerXmlNode.SelectSingleNode("value") as XmlElement;

                    value = valueXmlElement != null ? valueXmlElement.InnerText : string.Empty;
                }

                return value;
            }
        }
    }


    public class DFulltext : BaseValueZone
    {
        private List<CharacterDetailsLine> characterDetailsLines;

        public DFulltext(XmlNode xmlNode) :
            base(xmlNode)
        {
        }

        public List<CharacterDetailsLine> CharacterDetailsLines
        {
            get
            {
                // Built on first access and then cached; the same list instance is returned every
                // time, so changes made by a caller remain visible to later callers.
                if (characterDetailsLines == null)
                {
                    characterDetailsLines = new List<CharacterDetailsLine>();

                    foreach (XmlNode characterDetailsLineXmlNode in innerXmlNode.SelectNodes("characterdetails/line"))
                    {
                        characterDetailsLines.Add(new CharacterDetailsLine(characterDetailsLineXmlNode));
                    }
                }

                return characterDetailsLines;
            }
        }
    }


    public class CharacterDetailsLine : BaseValueZone
    {
        private List<GeoWord> geoWords = new List<GeoWord>();

        public CharacterDetailsLine(XmlNode xmlNode) :
            base(xmlNode)
        {
            // Children are parsed eagerly, so constructing a line also constructs all of its geo
            // words, log words and characters.
            foreach (XmlNode geoWordXmlNode in innerXmlNode.SelectNodes("geoword"))
            {
                geoWords.Add(new GeoWord(geoWordXmlNode));
            }
        }

        public List<GeoWord> GeoWords
        {
            get { return geoWords; }
        }
    }


    public class GeoWord : BaseValueZone
    {
        private List<LogWord> logWords = new List<LogWord>();

        public GeoWord(XmlNode xmlNode) :
            base(xmlNode)
        {
            foreach (XmlNode logWordXmlNode in innerXmlNode.SelectNodes("logword"))
            {
                logWords.Add(new LogWord(logWordXmlNode));
            }
        }

        public List<LogWord> LogWords
        {
            get { return logWords; }
        }
    }


    public class LogWord : BaseValueZone
    {
        private List<Character> characters = new List<Character>();

        public LogWord(XmlNode xmlNode) :
            base(xmlNode)
        {
            foreach (XmlNode charXmlNode in innerXmlNode.SelectNodes("char"))
            {
                characters.Add(new Character((charXmlNode)));
            }
        }

        public List<Character> Characters
        {
            get { return characters; }
        }
    }


    public class Character : BaseZone
    {
        private int shurely;
        private int position;

        private List<Choice> choices = new List<Choice>();

        public Character(XmlNode xmlNode) :
            base(xmlNode)
        {
            XmlElement choicesXmlElement = xmlNode.SelectSingleNode("choices") as XmlElement;

            string choicesString = choicesXmlElement != null ? choicesXmlElement.InnerText : string.Empty;

            string[] choicesStringParts = choicesString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // The choices text is a leading integer (stored as Shurely) followed by
            // character/quality pairs; for example "95 a 95 o 40" gives Shurely 95 and the choices
            // (a,95) and (o,40). An empty or missing element leaves Shurely at 0 with no choices.
            if (choicesStringParts.Length > 0)
            {
                shurely = Convert.ToInt32(choicesStringParts[0]);
            }

            // The bound Length - 1 stops before a trailing token that has no partner, so that
            // token is ignored; any character token longer than one char throws instead.
            for (int i = 1; i < choicesStringParts.Length - 1; i += 2)
            {
                if (choicesStringParts[i].Length != 1)
                {
                    throw new Exception("Wrong choices format");
                }

                Choice choice = new Choice(choicesStringParts[i][0], Convert.ToInt32(choicesStringParts[i + 1]));
                choices.Add(choice);
            }

            // The position is optional and stays 0 when the "pos" element is absent.
            choicesXmlElement = xmlNode.SelectSingleNode("pos") as XmlElement;

            if (choicesXmlElement != null)
            {
                position = Convert.ToInt32(choicesXmlElement.InnerText);
            }
        }

        public List<Choice> Choices
        {
            get { return choices; }
        }

        public int Shurely
        {
            get { return shurely; }
        }

        public int Position
        {
            get { return position; }
        }
    }


    public class Choice
    {
        private char character;
        private int quality;

        public Choice(char character, int quality)
        {
            this.character = character;
            this.quality = quality;
        }

        public char Character
        {
            get { return character; }
        }

        public int Quality
        {
            get { return quality; }
        }
    }
}
