/*
 * Trains and applies a page-level document separator whose model is a byte array kept as the
 * binary model under "global". Learn collects the XML of every page from the training reader,
 * turns the validated result into one document number per page, trains a separation controller on
 * both and stores the bytes it returns. Usage gathers the fulltext XML of the document's used
 * pages and runs a separator built from the stored model, returning one character per page.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;
using ProjectBaseIEE;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;
using CaptureEngines.SeparationEngine;

namespace Bob
{
    public class ZENRATOR_DocumentSeparation_Op : ZENRATOR_Instance
    {
        #region private fields
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion


        #region classes and methods
        public ZENRATOR_DocumentSeparation_Op(string name)
            : base(name)
        {
        }

        public void Learn(string recResult, string valResult,ZENRATOR_TempReaderExt tempReader)
        {
            // build usable xml documents
            XmlDocument[] xmlPages = new XmlDocument[tempReader.GetD_PageDataCount()];
            for(int i=0;i< tempReader.GetD_PageDataCount(); i++)
            {
              xmlPages[i] = tempReader.GetPageDataXml(i);
            }
            // build index
            byte[] serializedModel = GetIndexFromDb();
            // Each character of the validated result must be a digit, one per page, or int.Parse
            // throws; document numbers are therefore limited to 0 to 9, e.g. "1122" for two
            // documents of two pages each.
            int[] documentNumbers = valResult.ToCharArray().Select(x => int.Parse(x.ToString())).ToArray();
            SeparationTrainingController trainingController = new SeparationTrainingController();
            serializedModel = trainingController.OptimizeTraining(xmlPages.ToArray(), documentNumbers);
            // save
            SaveIndexToDb(serializedModel);
        }

        public string Usage(ApplicationData applicationData,BobRuntimeDocument bobRuntimeDocument, UsedPages usedPages)
        {
            List<XmlDocument> xmlDocuements = new List<XmlDocument>();
            foreach (int pageNumber in bobRuntimeDocument.GetUsedPageNumbers(usedPages))
            {
                XmlDocument doc = applicationData.GetFulltextEngine().WorkPage(pageNumber).DseFulltext;
                xmlDocuements.Add(doc);
            }

            byte[] serializedModel = GetIndexFromDb();
            // With no trained model every page is marked '1', e.g. "111" for three pages.
            if (serializedModel.Length==0)
            {
                return new string('1', xmlDocuements.Count);
            }

            // The stored bytes end with the x and y block counts; the bytes before them are the
            // index data handed to Separate.
            int xBlockNumber = Convert.ToInt32(serializedModel[serializedModel.Length - 2]);
            int yBlockNumber = Convert.ToInt32(serializedModel[serializedModel.Length - 1]);
            byte[] binnedIndexedData = serializedModel.ToList().GetRange(0, serializedModel.Length - 2).ToArray();
            Separator separator = new Separator(xBlockNumber, yBlockNumber);
            string result = separator.Separate(xmlDocuements.ToArray(), binnedIndexedData);
            return result;
        }

        /// <summary>
        /// A missing binary model becomes an empty array, which Usage treats as untrained.
        /// </summary>
        private byte[] GetIndexFromDb()
        {
            byte[] modelString = GetBinModel("global");
            if (modelString == null)
                modelString = new byte[0];
            return modelString;
        }

        private void SaveIndexToDb(byte[] model)
        {
            SetBinModel(model, "global");
        }
        #endregion
    }
}
