/*
 * Builds plain-text class models and ranks them against query text. Train joins the OCR line text,
 * or raw strings, of at most the first 20 inputs and stores it as UTF-8 bytes. The similarity
 * methods decode each model, fit a fresh TF-IDF vectorizer on the model, the query and a fixed
 * padding string, and score the first two vectors by cosine similarity. They then sort the results
 * so the score nearest to ±1 comes first. TrainTree walks a directory tree of classes into
 * TrainDocument, which returns -1, and Classify loads page full texts but returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DrabeTix.Data.Xml;

namespace CaptureEngines.NLPClassification
{
    public class NLPClassificationEngine
    {
        public NLPClassificationEngine()
        {
        }

        public void Init(string credentials)
        {
        }

        /// <summary>
        /// Each subdirectory of treePath is one class, named after the directory. Every file in it
        /// is loaded as a DataPool, and the first document of its root node, if there is one, is
        /// passed to TrainDocument with that class name.
        /// </summary>
        public void TrainTree(string treePath)
        {
            if (treePath == null)
            {
                throw new ArgumentNullException("treePath");
            }
            if (!Directory.Exists(treePath))
            {
                throw new DirectoryNotFoundException(string.Format("NLPEngine: Tree directory {0} does not exist!", treePath));
            }

            var classDirs = Directory.GetDirectories(treePath);
            foreach (var classDir in classDirs)
            {
                var files = Directory.GetFiles(classDir);
                var className = Path.GetFileName(classDir);
                foreach (var file in files)
                {
                    var pool = new DataPool();
                    pool.Load(file);
                    if (pool.RootNode.Documents.Count > 0)
                    {
                        var doc = pool.RootNode.Documents[0];
                        TrainDocument(doc, className);
                    }
                }
            }
        }

        /// <summary>
        /// Throws on a null document or class name, and otherwise returns -1 whatever the input.
        /// </summary>
        public int TrainDocument(Document doc, string className)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (className == null)
            {
                throw new ArgumentNullException("className");
            }

            return -1;
        }

        /// <summary>
        /// For each image source, the method deembeds it if it is embedded, then loads the default
        /// full-text variant of its page as XML. It throws FileNotFoundException when the file at
        /// that Url is missing. The returned result stays null.
        /// </summary>
        public NLPClassificationResult Classify(Document doc, NLPClassificationSettings settings)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Embedded images are written out to the system temp directory before their full text is
            // read.
            var tempPath = Path.GetTempPath();

            NLPClassificationResult result = null;

            foreach (var source in doc.Sources)
            {
                if(source is ImageSource)
                {
                    var imageSource = source as ImageSource;
                    if (imageSource.IsEmbedded)
                    {
                        imageSource.MakeAllDeembedded(tempPath, true);
                    }
                    var pageInstance = imageSource.PageInstance;
                    if (pageInstance != null)
                    {
                        var inst = (FullTextVariantInstance)pageInstance.Variants[FullTextVariantInstance.DefaultVariantName];
                        if (inst != null)
                        {
                            var file = inst.Url;
                            if (!File.Exists(file))
                            {
                                throw new FileNotFoundException(string.Format("NLPEngine: Fulltext file {0} does not exist!", file));
                            }
                            XmlDocument fulltext;
                            // PreserveWhitespace keeps whitespace text nodes in the loaded XML
                            // instead of dropping them.
                            fulltext = new XmlDocument() { PreserveWhitespace = true };
                            fulltext.Load(file);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the first 20 documents contribute, so 25 pages give the text of pages 1 to 20. Each
        /// OCR line value is prefixed with CRLF, and the UTF-8 bytes of the whole string form the
        /// model.
        /// </summary>
        public byte[] Train(XmlDocument[] fulltexts)
        {
            string content = "";
            if (fulltexts.Count() <= 20)
                content = GetStringsFromDocument(fulltexts);
            else if (fulltexts.Count() > 20)
                content = GetStringsFromDocument(fulltexts.Take(20).ToArray());

            byte[] bytes = Encoding.UTF8.GetBytes(content);

            return bytes;
        }

        /// <summary>
        /// Texts are appended with no separator, so "ab" and "cd" become "abcd" and the words at
        /// each boundary merge into one token. At most the first 20 texts are used.
        /// </summary>
        public byte[] Train(string[] texts)
        {
            string content = "";
            if (texts.Count() <= 20)
                content = GetStringsFromText(texts);
            else if (texts.Count() > 20)
                content = GetStringsFromText(texts.Take(20).ToArray());

            byte[] bytes = Encoding.UTF8.GetBytes(content);

            return bytes;
        }

        /// <summary>
        /// All pages are joined into one query string, which is scored against every model.
        /// </summary>
        public List<NLPClassificationResult> SimilarityClassification(Dictionary<string, byte[]> models, XmlDocument[] fulltexts)
        {
            List<NLPClassificationResult> unterbau = new List<NLPClassificationResult>();

            string current = GetStringsFromDocument(fulltexts);

            foreach (var model in models)
            {
                unterbau.Add(InstanceSimilarity(model.Key, model.Value, current));
            }

            // The sort key is |1 − |score||, so scores 0.9, 0.2 and −0.95 give keys 0.1, 0.8 and
            // 0.05, and the order becomes −0.95, 0.9, 0.2. OrderBy is stable, so ties keep the
            // dictionary's enumeration order.
            var order = unterbau.OrderBy(r => Math.Abs(1 - Math.Abs(r.Score))).ToList();

            return order;
        }

        /// <summary>
        /// Same ranking as the fulltext overload, but it uses the given string directly as the
        /// query.
        /// </summary>
        public List<NLPClassificationResult> SimilarityClassification(Dictionary<string, byte[]> models, string text)
        {
            List<NLPClassificationResult> unterbau = new List<NLPClassificationResult>();

            foreach (var model in models)
            {
                unterbau.Add(InstanceSimilarity(model.Key, model.Value, text));
            }

            var order = unterbau.OrderBy(r => Math.Abs(1 - Math.Abs(r.Score))).ToList();

            return order;
        }

        /// <summary>
        /// Each page is scored on its own, giving one ranked list per page in input order.
        /// </summary>
        public List<List<NLPClassificationResult>> MultipageSimilarityClassification(Dictionary<string, byte[]> models,
            XmlDocument[] fulltexts)
        {
            List<List<NLPClassificationResult>> results = new List<List<NLPClassificationResult>>();
            foreach (var fulltext in fulltexts)
            {
                StringBuilder builder = new StringBuilder();
                // Each line's value text is prefixed with CRLF, matching GetStringsFromDocument
                // for a single page.
                foreach (var textline in fulltext.SelectNodes("//belravel/ocr/line/value"))
                {
                    builder.Append("\r\n").Append(((XmlNode)textline).InnerText);
                }
                string current = builder.ToString();

                results.Add(SimilarityClassification(models, current));
            }
            return results;
        }

        /// <summary>
        /// A new vectorizer is fitted for every model, so the vocabulary and IDF weights depend
        /// only on these three texts. The fixed third string adds a document to the counts behind
        /// the IDF weights, but its vector is never compared.
        /// </summary>
        private static NLPClassificationResult InstanceSimilarity(string classLabel, byte[] model, string text)
        {
            string decodedModel = Encoding.UTF8.GetString(model);

            List<string> texts = new List<string>();
            texts.Add(decodedModel);
            texts.Add(text);
            texts.Add("<<_Padding Text_>>");

            // Fitting and transforming with the same vectorizer keeps both vectors on the same
            // vocabulary positions, which the position-wise dot product requires.
            TfIdfVectorizer vectorizer = new TfIdfVectorizer();

            var transformer = vectorizer.Fit(texts);

            var transformedResults = vectorizer.Transform(texts, transformer);

            double result = CosineSimilarity.CalculateCosineSimilarity(transformedResults[0], transformedResults[1]);

            return new NLPClassificationResult(classLabel, result);
        }

        private static string GetStringsFromDocument(XmlDocument[] fulltexts)
        {
            // Lines from all documents go into one string in document order.
            StringBuilder builder = new StringBuilder();
            foreach (var fulltext in fulltexts)
            {
                foreach (var textline in fulltext.SelectNodes("//belravel/ocr/line/value"))
                {
                    builder.Append("\r\n").Append(((XmlNode)textline).InnerText);
                }
            }
            return builder.ToString();
        }

        private static string GetStringsFromText(string[] texts)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var text in texts)
            {
                builder.Append(text);
            }
            return builder.ToString();
        }
    }
}
