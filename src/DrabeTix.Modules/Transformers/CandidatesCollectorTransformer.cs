/*
 * Selects document nodes from an incoming data pool and writes those that a send-to-training
 * detection approves into a collection folder, each as its own data pool file, until a configured
 * cap on the number of .data files in that folder is reached. Configure must run before transform,
 * because it stores the settings and resolves the absolute folder that both transform and the copy
 * step read. transform counts the existing files, picks candidates, and calls SendToTraining for
 * each one; SendToTraining reports a running count through SendUpdate. transform always returns
 * the same XmlDocument it received.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.ETextExtensions;
using DrabeTix.Modules.Art;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.Modules.Transformers
{
    /// <summary>
    /// Transformer TRN clone.
    /// </summary>
    [ComponentDescription("Candidates Collector", "Transformer", "Collects candidates for training with ART or ACT.", "Northwind Capture Labs")]
    [ComponentSettings(typeof(CandidatesCollectorTransformerSettings))]
    [ComponentDesigner(typeof(CandidatesCollectorTransformerDesigner))]
    public class CandidatesCollectorTransformer : BaseTransformer, IDescriptorConsumer, IConfigurable2<CandidatesCollectorTransformerSettings>, IConfigurableBase
    {

        CandidatesCollectorTransformerSettings settings;
        static readonly ITrace trace = TraceManager.GetTracer(typeof(CandidatesCollectorTransformer));
        /// <summary>
        /// Stays empty until Configure sets it; with an empty path, Directory.Exists returns false,
        /// so the existing-file count stays zero.
        /// </summary>
        string sTrainFolder = "";
        #region constructors...
        /// <summary>
        /// Constructor.
        /// </summary>
        public CandidatesCollectorTransformer()
        {
        }

        public void Configure(CandidatesCollectorTransformerSettings settings)
        {
            this.settings = settings;
            // When no processor is attached, an empty base path is passed, so the settings resolve
            // the folder without a sitemap base.
            string s = processor != null ? processor.Sitemap.BasePath : "";
            sTrainFolder = settings.GetAbsoluteCollectionFolder(s);
        }


        #endregion
        /// <summary>
        /// Reset at the start of each transform call, so the progress messages count only the
        /// documents sent during the current call.
        /// </summary>
        int iNumberOfDocumentsSendToTraining;

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            // create an DatadPool instance to allow using of XPath selection
            DataPool theDataPool = new DataPool(data);
            iNumberOfDocumentsSendToTraining = 0;
            int iCollectedTrainFiles = 0;
            if (Directory.Exists(sTrainFolder))
            {
                iCollectedTrainFiles = Directory.GetFiles(sTrainFolder, "*.data").Length;
            }
            // The remaining room in the folder, for example MaxCandidatesCount 100 with 97
            // existing .data files leaves 3 slots; if the folder already holds the maximum or
            // more, the value is zero or negative and no document is collected.
            int iMaxCounter = settings.MaxCandidatesCount - iCollectedTrainFiles;
            ArrayList alExtractedDocs = new ArrayList();

            DataNodeCollection documentcollection = theDataPool.SelectNodes(@"//*[@baseType='documentType']");
            foreach (Document doc in documentcollection)
            {
                // Skips the DrabeTix.Data root node and nodes whose class attribute is pageType,
                // so neither counts against the slots.
                if (doc.Name == "DrabeTix.Data" || doc.GetAttribute("class") == "pageType")
                    continue;
                if (iMaxCounter > 0)
                {
                    alExtractedDocs.Add(doc);
                    iMaxCounter--;
                }
                else
                {
                    // Logged once for each candidate found after the slots run out, not once per
                    // call.
                    trace.WriteInfo(string.Format(CultureInfo.InvariantCulture, "No more Candidates can be collected in Module {0}.", base.Name));
                }
            }


            // no documents found, do nothing...
            if (alExtractedDocs.Count == 0)
            {
                return data;
            }
            foreach (Document doc in alExtractedDocs)
            {
                SendToTraining(doc);
            }
            return data;
        }

        private void SendToTraining(Document doc)
        {
            // A new detection object is built from the current settings for every document, so a
            // settings change made through Configure takes effect on the next document.
            Modules.Art.SendToTrainingDetection detection = new DrabeTix.Modules.Art.SendToTrainingDetection(settings);


            bool bSendToTraining = detection.SendToTraining(doc);

            if (bSendToTraining)
            {
                CopyToTrainFolder(doc, sTrainFolder);
                iNumberOfDocumentsSendToTraining++;
                SendUpdate(string.Format("Send {0} documents to training", iNumberOfDocumentsSendToTraining));
            }
            else
            {
                // The update is sent even when the document is rejected, so the displayed count
                // advances only when a file is written.
                SendUpdate(string.Format("Send {0} documents to training", iNumberOfDocumentsSendToTraining));
            }
        }

        private void CopyToTrainFolder(Document doc, string trainfolder)
        {
            if (doc == null)
                throw new ArgumentNullException("Document");

            // The folder is created only when the first approved document is written, so a run
            // that approves nothing leaves no folder.
            if (!Directory.Exists(trainfolder))
            {
                try
                {
                    Directory.CreateDirectory(trainfolder);
                }
                catch (Exception e)
                {
                    throw new Exception("Cannot create trainfolder.", e);
                }
            }

            //copy
            DataPool trainingpool = new DataPool();
            // The document is imported into a fresh, empty pool so the saved file holds just this
            // one document under its own root.
            Document docclone = (Document)trainingpool.ImportNode(doc);
            trainingpool.RootNode.Documents.Add(docclone);

            string newFilePointer = String.Empty;
            foreach (ImageSource srcImage in trainingpool.RootNode.SelectNodes(@"//sources/image"))
            {
                var pageInstance = srcImage.PageInstance;
                if (pageInstance == null)
                    continue;

                ImageVariantInstance imgVariantInstance = pageInstance.SelectInstance(SourceInstance.DefaultVariantName_OcrImage) as ImageVariantInstance;
                
                if (imgVariantInstance != null)
                {
                    // The file name uses the origin Id of the first page that has an OCR image
                    // variant; later pages do not change it.
                    if (string.IsNullOrEmpty(newFilePointer))
                        newFilePointer = ((SourceInstance)pageInstance.Origin).Id;

                    // Embedding puts the image variant into the saved pool so that the file can be
                    // read without the external source files.
                    imgVariantInstance.MakeEmbedded();

                    // The EText is removed only from tif variants, compared case-insensitively;
                    // any exception from RemoveEText is swallowed so that the save can continue.
                    if (string.Compare(imgVariantInstance.SourceType, "tif", true) == 0)
                    {
                        try
                        {
                            imgVariantInstance.RemoveEText();
                        }
                        catch
                        {
                        }
                    }
                }

                FullTextVariantInstance fullTextVariatInstance = pageInstance.SelectInstance(SourceInstance.DefaultVariantName_FullText) as FullTextVariantInstance;
                if (fullTextVariatInstance != null)
                {
                    fullTextVariatInstance.MakeEmbedded();
                }
            }

            if (string.IsNullOrEmpty(newFilePointer))
            {
                // A GUID is used when no page supplied an origin Id, so the name part after the
                // timestamp is never empty.
                newFilePointer = Guid.NewGuid().ToString();
            }

            // generate  dpl name
            string name = string.Format("{0:yyyy}{0:MM}{0:dd} {0:HH}{0:mm}{0:ss} {1}.data",
                                    DateTime.Now,
                                    newFilePointer);

            // write the doc to file
            trace.WriteFinest(string.Format("Write DataPool for training to {0} file {1}.", trainfolder, name));
            // The name combines the current local time, down to the second, with the pointer; a
            // clash is resolved by the suffix from GetNextDisjointFileName, so an existing file is
            // never overwritten.
            trainingpool.Save(GetNextDisjointFileName(Path.Combine(trainfolder, name)));
        }

        /// <summary>
        /// Copies each distinct image URL, together with the .xml file that sits next to it, into
        /// the destination folder, then points every image node at its copy.
        /// </summary>
        private void CopyImagesAndXmls(Document doc, string destFolder)
        {
            // getting the list of image nodes
            DataNodeCollection srcImgNodes = doc.SelectNodes(@"//sources/image");
            // getting the list of unique urls
            Dictionary<string, string> uniqueSrcUrls = new Dictionary<string, string>();
            foreach (ImageSource srcImgNode in srcImgNodes)
            {
                string destImgFilepath;
                // skip if the url is already copied
                if (uniqueSrcUrls.ContainsKey(srcImgNode.Url))
                    continue;
                // copy image
                destImgFilepath = GetNextDisjointFileName(Path.Combine(destFolder, Path.GetFileName(srcImgNode.Url)));
                File.Copy(srcImgNode.Url, destImgFilepath);
                // copy xml
                File.Copy(Path.ChangeExtension(srcImgNode.Url, "xml"), Path.ChangeExtension(destImgFilepath, "xml"));
                // append to unique urls
                uniqueSrcUrls.Add(srcImgNode.Url, destImgFilepath);
            }

            // change url on copied document source images
            foreach (ImageSource srcImgNode in srcImgNodes)
            {
                // Nodes that share a URL all receive the single copy that was made for that URL.
                srcImgNode.Url = uniqueSrcUrls[srcImgNode.Url];
            }
        }

        /// <summary>
        /// Get's next disjoint filename derived from origin file path which didn't currently exists
        /// </summary>
        /// <param name="filePath">Original file path</param>
        /// <returns>Disjoint file path</returns>
        private string GetNextDisjointFileName(string filePath)
        {
            int iIteration = 0;
            string destFilePath = filePath;

            // The loop ends at the first name that does not exist yet; for example, if report.data
            // exists, the next tried is report_00000.data, then report_00001.data.
            while (File.Exists(destFilePath))
            {
                // The suffix is built from the original path each time, so suffixes are replaced
                // rather than added one after another.
                destFilePath =
                    Path.Combine(
                        Path.GetDirectoryName(filePath),
                        Path.GetFileNameWithoutExtension(filePath) +
                        iIteration.ToString("_00000", System.Globalization.CultureInfo.InvariantCulture) +
                        Path.GetExtension(filePath));
                iIteration++;
            }

            return destFilePath;
        }
    }

}
