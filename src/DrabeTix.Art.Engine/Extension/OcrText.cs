using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine.Extension
{
    /// <summary>
    /// The OCR text of a document: one page per image source, read from the page's full text
    /// (characterdetails/line/geoword with its logword/char boxes). Each page's words are
    /// deskewed: its transformation is the full text's image transform after a rotation that
    /// undoes the skew measured on the words, and every word and character keeps its zone on the
    /// image as OriginalZone.
    /// </summary>
    public class OcrText
    {
        private readonly List<OcrPage> pages = new List<OcrPage>();

        public OcrText(Document document) : this(ReadFulltexts(document))
        {
        }

        /// <summary>
        /// A document without full texts is read from its compiled data.
        /// </summary>
        public OcrText(DocumentData document) : this(ArtDataPoolHelper.GetFulltextCount(document.Doc) == 0 && document.Compiled != null
            ? new FulltextConverter().ConvertToFulltexts(document.Compiled) : ReadFulltexts(document.Doc))
        {
        }

        private OcrText(XmlDocument[] fulltexts)
        {
            for (int pageIndex = 0; pageIndex < fulltexts.Length; pageIndex++)
                pages.Add(new OcrPage(pageIndex, fulltexts[pageIndex]));
        }

        public List<OcrPage> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// The words of all pages, page by page.
        /// </summary>
        public List<OcrWord> GetAllWords()
        {
            List<OcrWord> words = new List<OcrWord>();
            foreach (OcrPage page in pages)
                words.AddRange(page.Words);
            return words;
        }

        private static XmlDocument[] ReadFulltexts(Document document)
        {
            List<XmlDocument> fulltexts = new List<XmlDocument>();
            foreach (ImageSource imageSource in document.Sources)
                fulltexts.Add(ArtDataHelper.ReadFulltext(imageSource));
            return fulltexts.ToArray();
        }
    }

    /// <summary>
    /// The words of one page and the transformation into the page's deskewed coordinates.
    /// </summary>
    public class OcrPage
    {
        private readonly List<OcrWord> words = new List<OcrWord>();
        private readonly Transform2D transformation;

        /// <summary>
        /// A page without full text has no words and the identity as transformation.
        /// </summary>
        internal OcrPage(int pageIndex, XmlDocument fulltext)
        {
            XmlElement transform = fulltext == null ? null : (XmlElement)fulltext.SelectSingleNode("//image/transform");
            transformation = transform != null && transform.SelectSingleNode("stepx/x") != null
                ? Transform2D.LoadFromDSEXml(transform) : new Transform2D { A00 = 1, A11 = 1 };
            if (fulltext == null)
                return;
            foreach (XmlNode geoword in fulltext.SelectNodes("//characterdetails/line/geoword"))
            {
                OcrWord word = (OcrWord)new OcrWord().Init(pageIndex, geoword.SelectSingleNode("value").InnerText, geoword.SelectSingleNode("box").InnerText);
                foreach (XmlNode character in geoword.SelectNodes("logword/char"))
                {
                    // choices: "count character confidence"
                    string[] choices = character.SelectSingleNode("choices").InnerText.Split(' ');
                    OcrChar ocrChar = (OcrChar)new OcrChar().Init(pageIndex, choices[1], character.SelectSingleNode("box").InnerText);
                    ocrChar.Confidence = int.Parse(choices[2], CultureInfo.InvariantCulture);
                    word.Chars.Add(ocrChar);
                }
                words.Add(word);
            }
            SkewComputer.RotateTransforamtion(transformation, SkewComputer.ComputeSkew(words));
            SkewComputer.ApplyTransformations(words, transformation);
        }

        public List<OcrWord> Words
        {
            get { return words; }
        }

        public Transform2D Transformation
        {
            get { return transformation; }
        }
    }

    /// <summary>
    /// A word with its characters; Location holds the deskewed zone.
    /// </summary>
    public class OcrWord : Word
    {
        private readonly List<OcrChar> chars = new List<OcrChar>();

        public List<OcrChar> Chars
        {
            get { return chars; }
        }

        /// <summary>
        /// The word's zone on the image.
        /// </summary>
        public System.Drawing.Rectangle OriginalZone { get; set; }
    }

    /// <summary>
    /// A character (WordValue) with its OCR confidence; Location holds the deskewed zone.
    /// </summary>
    public class OcrChar : Word
    {
        public int Confidence { get; set; }

        /// <summary>
        /// The character's zone on the image.
        /// </summary>
        public System.Drawing.Rectangle OriginalZone { get; set; }
    }
}
