/*
 * Reads an OCR XML document and returns the text of the first direct "value" child of its "ocr"
 * element. While walking every element, it also stores the third and fourth space-separated
 * numbers of each "box" under an "image" element in doc_x and doc_y. When there are several boxes
 * or several "ocr" elements, the last one found wins.
 */
using System;
using System.Xml.Linq;

namespace CaptureEngines.NLPClassification
{
    public class FeatureExtractor
    {
        private double doc_x;
        private double doc_y;
        public FeatureExtractor()
        {

        }

        public string ParseStructure(XDocument fullText)
        {
            XElement ocr = null;
            string text = "";
            foreach (XElement node in fullText.Descendants())
            {
                if (node.Name == "image")
                {
                    foreach (XElement subNode in node.Descendants())
                    {
                        if(subNode.Name == "box")
                        {
                            // For a box value of "0 0 2480 3508", doc_x becomes 2480 and doc_y
                            // becomes 3508.
                            var doc_dims = subNode.Value.ToString().Split(' ');
                            this.doc_x = double.Parse(doc_dims[2]);
                            this.doc_y = double.Parse(doc_dims[3]);
                        }
                    }
                }
                if (node.Name == "ocr")
                    ocr = node;
            }
            // The document must contain an "ocr" element. If it has no "value" child, the empty
            // string is returned.
            foreach (XElement line in ocr.Nodes())
            {
                if (line.Name == "value")
                {
                    text = line.Value;
                    break;
                }
            }
            return text;
        }
    }
}
