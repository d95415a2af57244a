/*
 * Keeps one trained text-classification model per class label in a dictionary, stored as a single
 * binary blob under the model key "global". Learn, Usage and MultipageUsage each start by
 * reloading that blob through GetIndexFromDb and SetModelsData, so nlpModels holds the stored
 * state before any training or classifying. Learn retrains a class only when the validated class
 * differs from the recognized one, then writes the whole dictionary back. Usage classifies all
 * used pages of a document in one call, while MultipageUsage classifies each used page on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Reflection;
using System.Xml;
using ContSelfAdapt;
using CaptureEngines.NLPClassification;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;

namespace Bob
{
    //interfacing methods as described in the chart "ContSelfAdapt_Interaction"
    public class ZENRATOR_NLPClassification_Op : ZENRATOR_Instance
    {
        private readonly ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
        private NLPClassificationEngine nlpClassificationEngine;
        /// <summary>
        /// Maps a class label to that class's trained model bytes; the whole dictionary is replaced
        /// whenever a non-empty stored blob is deserialized.
        /// </summary>
        private Dictionary<string, byte[]> nlpModels;

        public ZENRATOR_NLPClassification_Op(string name) : base(name)
        {
            nlpClassificationEngine = new NLPClassificationEngine();
            nlpModels = new Dictionary<string, byte[]>();
        }

        public void Learn(XmlDocument[] fulltexts, string classRec, string classVal)
        {
            // An empty validated class gives no label to train under, so nothing is loaded,
            // trained or saved.
            if (classVal == string.Empty)
            {
                trace.WriteWarning("Empty class field in NLP Learn");
                return;
            }

            // Training happens only on a mismatch: if recognition already produced the validated
            // class, the stored models are left untouched.
            if (classVal != classRec)
            {
                try
                {
                    // Reload before training so the new entry is merged into the latest stored
                    // dictionary rather than into an older in-memory one.
                    byte[] nlpModelsData = GetIndexFromDb();
                    SetModelsData(nlpModelsData);
                    byte[] newModel = nlpClassificationEngine.Train(fulltexts);
                    // An empty trained model leaves the dictionary as it was, though it is still
                    // written back below.
                    if (newModel.Length > 0)
                    {
                        if (nlpModels.ContainsKey(classVal))
                        {
                            nlpModels[classVal] = newModel;
                        }
                        else
                        {
                            nlpModels.Add(classVal, newModel);
                        }
                    }
                    // The whole dictionary, every class, is serialized and saved, not just the
                    // changed entry.
                    nlpModelsData = GetModelsData();
                    SaveIndexToDb(nlpModelsData);
                }
                catch (Exception e)
                {
                    // Logged and rethrown, so the caller still sees the failure and nothing is
                    // saved after it.
                    trace.WriteError("Exception in NLP Learn: " + e);
                    throw;
                }
            }
        }

        public BobClassificationResult Usage(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, UsedPages usedPages)
        {
            List<XmlDocument> fulltexts = new List<XmlDocument>();
            // One fulltext XML per used page; all of them go into a single classification call
            // below.
            foreach (int pageNo in bobRuntimeDocument.GetUsedPageNumbers(usedPages))
            {
                var page = applicationData.GetFulltextEngine().WorkPage(pageNo);
                XmlDocument fulltext = page.DseFulltext;
                fulltexts.Add(fulltext);
            }

            byte[] nlpModelsData = GetIndexFromDb();
            SetModelsData(nlpModelsData);

            BobClassificationResult classificationResult = new BobClassificationResult();

            // With no stored models, Classes and Confidences are never set on the returned result.
            if (nlpModels.Count > 0)
            {
                var results = nlpClassificationEngine.SimilarityClassification(nlpModels, fulltexts.ToArray());

                // Both arrays are sized to the result count, so index s pairs each class label
                // with its score cast to float.
                classificationResult.Classes = new string[results.Count];
                classificationResult.Confidences = new float[results.Count];
                foreach (var result in results)
                {
                    for (int s = 0; s < results.Count; s++)
                    {
                        classificationResult.Classes[s] = results[s].ClassLabel;
                        classificationResult.Confidences[s] = (float)results[s].Score;
                    }
                }
            }

            return classificationResult;
        }

        public List<BobClassificationResult> MultipageUsage(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, UsedPages usedPages)
        {
            List<BobClassificationResult> output = new List<BobClassificationResult>();

            byte[] nlpModelsData = GetIndexFromDb();
            SetModelsData(nlpModelsData);

            // With no stored models the returned list is empty, with no entry for any page.
            if (nlpModels.Count > 0)
            {
                foreach (int pageNo in bobRuntimeDocument.GetUsedPageNumbers(usedPages))
                {
                    var pageoutput = new BobClassificationResult();
                    XmlDocument fulltext = applicationData.GetFulltextEngine().WorkPage(pageNo).DseFulltext;
                    var fulltextBuilder = new StringBuilder();
                    // Each OCR line value is prefixed with CRLF, so the joined text starts with a
                    // line break; lines "A" and "B" give "\r\nA\r\nB".
                    foreach (XmlNode _value in fulltext.SelectNodes("//belravel/ocr/line/value"))
                    {
                        fulltextBuilder.Append("\r\n").Append(_value.InnerText);
                    }
                    string fulltextString = fulltextBuilder.ToString();

                    // Unlike Usage, each page is classified on its own text, giving one result per
                    // used page in the order the page numbers are returned.
                    IList<NLPClassificationResult> resultList = nlpClassificationEngine.SimilarityClassification(nlpModels, fulltextString);

                    pageoutput.Classes = new string[resultList.Count];
                    pageoutput.Confidences = new float[resultList.Count];
                    foreach (NLPClassificationResult result in resultList)
                    {
                        for (int s = 0; s < resultList.Count; s++)
                        {
                            pageoutput.Classes[s] = resultList[s].ClassLabel;
                            pageoutput.Confidences[s] = (float)resultList[s].Score;
                        }
                    }

                    output.Add(pageoutput);
                }
            }

            return output;
        }

        #region Index I/O
        #region Overridden index input and output methods (db version) for using the db

        public byte[] GetIndexFromDb()
        {
            // A missing stored model becomes an empty array, which SetModelsData treats as nothing
            // to load, so nlpModels keeps its current content.
            byte[] nlpModelsData = GetBinModel("global");
            if (nlpModelsData == null)
            {
                nlpModelsData = new byte[0];
            }
            return (nlpModelsData);
        }

        public void SaveIndexToDb(byte[] nlpModelsData)
        {
            SetBinModel(nlpModelsData, "global");
        }

        #endregion Overridden index input and output methods (db version) for using the db

        #region Model to byte[] and byte[] to Model

        /// <summary>
        /// converting Model (Dict<class_name, modeldata>) to byte[]
        /// </summary>
        /// <returns></returns>
        private byte[] GetModelsData()
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            // Serializes the dictionary's current state; the returned array is what Learn passes
            // to SaveIndexToDb.
            binaryFormatter.Serialize(memoryStream, nlpModels);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// converting byte[](nlpIndexData) to model(Dict<Class_name, modeldata>)
        /// </summary>
        /// <param name="nlpModelsData"></param>
        private void SetModelsData(byte[] nlpModelsData)
        {
            // Null or empty input leaves nlpModels unchanged rather than clearing it.
            if (nlpModelsData != null && nlpModelsData.Length > 0)
            {
                MemoryStream memoryStream = new MemoryStream();
                memoryStream.Write(nlpModelsData, 0, nlpModelsData.Length);
                // Rewind after writing so deserialization reads the copied bytes from the start.
                memoryStream.Position = 0;
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                nlpModels = binaryFormatter.Deserialize(memoryStream) as Dictionary<string, byte[]>;
            }
        }
        #endregion
        #endregion Index I/O
    }
}
