/*
 * Wraps a DrabeTix ACT text classifier for one instance. The classifier's inverted index lives in
 * binary model storage under the key "global". Every public operation first loads that index into
 * the classifier and then trains, classifies or removes categories. Operations that change the
 * index write it back afterwards. Learn adds a single document labelled with the corrected class,
 * Usage classifies page text, and RemoveClasses drops categories. Because no index is kept between
 * calls, each call pays for one load, and a changing call also pays for one save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Drawing;
using ContSelfAdapt;

using DrabeTix.Act.Core;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Act.Engine;
using ProjectBaseIEE;

namespace Bob
{
    public class ZENRATOR_ACT_Op : ZENRATOR_Instance
    {
        #region Attributes

        private DrabeTix.Act.Core.IClassifierFactory actFactory;
        /// <summary>
        /// Initialized inside the constructor, so the current method's declaring type is this
        /// class.
        /// </summary>
        private DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);


        #endregion 


        #region constructor
        public ZENRATOR_ACT_Op(string instanceName)
            : base(instanceName)
        {
            // Both constructors create the classifier factory, so actFactory is never null after
            // construction.
            Init();
        }

        public ZENRATOR_ACT_Op(string columnName, string instanceName)
            : base(columnName,instanceName)
        {
            Init();
        }

#endregion

        #region ZENRATOR_Instance

        /// <summary>
        /// Builds the instance reference from the instance name and the table name
        /// </summary>
        /// <param name="ColIndex"></param>
        /// <returns></returns>
        public override string GetInstRef(int ColIndex = -1)
        {
            string pTableName = this.TableName;
            // With InstanceName "Inv", an empty TableName gives "Inv.Inv.", while TableName "T"
            // gives "Inv.T.".
            if ( pTableName =="") pTableName = InstanceName; 

            string pInstName = InstanceName+"."+pTableName+ ".";

            return pInstName;
        }

        #endregion


        public void Learn(ClassificationInput fulltext, String classRec, String classVal)
        {
            try
            {
                // Every trained document gets this same name; only its class label and text vary.
                string document = "dummy";

                if (classVal == string.Empty)
                {
                    trace.WriteWarning("Empty class field in Analyze");
                    return;
                }

                // Nothing is trained when the recognized class already equals the corrected class,
                // so the index is neither loaded nor saved.
                if (classVal == classRec) // no action, same class 
                {
                    return;
                }

                ITraining actTraining = actFactory.GetTrainingInterface();
                IPersistence actPersistence = actFactory.GetPersistenceInterface();

                actTraining.StartTraining();

                // read index from database
                byte[] invertedIndex = GetIndexFromDb();
                // The stored index is applied after StartTraining, so the new document is added on
                // top of the stored knowledge; with no stored index, the classifier keeps its
                // fresh state.
                SetActIndex(actPersistence, invertedIndex);

                TrainOneDocument(fulltext, classVal, document);

                // Training is finished inside TrainOneDocument, so the index saved here already
                // holds the new document.
                SaveIndexToDb(actPersistence);


                IClassification actClassification = actFactory.GetClassificationInterface();
                trace.WriteInfo("Trained one ACT result: old '" + classRec + "', new '" + classVal
                    + "'. Number of docs in ACT index: " + actClassification.NoOfDocuments);

            }
            catch (Exception e)
            {
                trace.WriteError("Exception in ACT_Analyze: " + e);
                // A bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }

        }



        public BobClassificationResult Usage(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, UsedPages usedPages)
        {
            trace.WriteFine("Calling ZENRATOR_ACT_Op:Usage");
            var fulltext = GetFulltext(applicationData, bobRuntimeDocument, usedPages);

            return Usage(fulltext);
        }


        /// <summary>
        /// Classifies the fulltext with the index stored in the database
        /// </summary>
        /// <param name="fulltext"></param>
        /// <returns></returns>
        public BobClassificationResult Usage(ClassificationInput fulltext)
        {
            // Loads the stored index into the classifier on every call, so the result reflects the
            // most recently saved training.
            byte[] invertedIndex = GetIndexFromDb();
            SetActIndex(actFactory.GetPersistenceInterface(), invertedIndex);



            IClassification actClassification = actFactory.GetClassificationInterface();
            // With at most one trained document there is nothing to tell apart, and callers get
            // null instead of a result.
            if (actClassification.NoOfDocuments <= 1)
            {
                // ACT does not know any category/class today
                return null;
            }



            DocumentResult docResult = actClassification.ClassifyText(fulltext);


            return new BobClassificationResult(InstanceName, docResult.ClassificationResults);
        }


        public void RemoveClasses(String[] classesToRemove)
        {
            try
            {
                byte[] invertedIndex = GetIndexFromDb();
                IPersistence actPersistence = actFactory.GetPersistenceInterface();
                SetActIndex(actPersistence, invertedIndex);

                ITraining actTraining = actFactory.GetTrainingInterface();
                actTraining.StartTraining();

                // Each name is removed within one training session, and the index is saved once
                // after FinishTraining.
                foreach (var classClass in classesToRemove)
                {
                    actTraining.RemoveCategory(classClass);
                    trace.WriteInfo("Removed ACT class '" + classClass + "'");
                }

                actTraining.FinishTraining();

                // The persistence interface is fetched again after training before the updated
                // index is read from it.
                actPersistence = actFactory.GetPersistenceInterface();
                SaveIndexToDb(actPersistence);
            }
            catch (Exception e)
            {
                trace.WriteError("Exception in ACT_RemoveClass: " + e);
                throw;
            }
        }


        #region private methods

        private void Init()
        {

            actFactory = InitAct();
        }

        private static IClassifierFactory InitAct()
        {
            // Loads the classifier by assembly file and type name and turns off n-gram features
            // before the factory is used.
            var classifierFactory = DrabeTix.Act.Core.ClassifierFactory.CreateClassifier("DrabeTix.Act.Core.dll", "DrabeTix.Act.Core.ClassifyEngine");
            classifierFactory.GetBaseInterface().SetParameter("UseNGrammFeatures", "false");
            return classifierFactory;
        }

        private static ClassificationInput GetFulltext(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, UsedPages usedPages)
        {
            var contentProv = ContentProvider.GetContentProvider();
            ClassificationInput fulltext;
            FulltextEngine fullE = applicationData.GetFulltextEngine();
            // Only page 0 decides the source: if it has plain text, the whole document's plain
            // text joined by CRLF is used; otherwise the DSE fulltext of the used pages is
            // converted.
            if (fullE.GetPlainPageText(0).Length > 0)
            {
                fulltext = new ClassificationInput(fullE.GetPlainDocumentText("\r\n"));
            }
            else
            {
                List<XmlDocument> docList = new List<XmlDocument>();
                var usedPageNumbers = bobRuntimeDocument.GetUsedPageNumbers(usedPages);
                foreach (var page in usedPageNumbers)
                {
                    Page currentPage = fullE.WorkPage(page);
                    docList.Add(currentPage.DseFulltext);
                }

                // No rectangles are passed, and int.MaxValue is given as the last argument.
                fulltext = contentProv.ContentFromFulltext(docList.ToArray(), new Rectangle[] { }, int.MaxValue);
            }
            return fulltext;
        }

        private static bool IsOcrQualityLine(string line)
        {
            // The listed single characters are treated as real content and never as quality lines.
            switch (line)
            {
                // we do not want to remove one OCR quality lines with capital i or with l in case of arial font
                case "I":
                // we do not want to remove one OCR quality lines with 1
                case "1":
                // we do not want to remove one OCR quality lines with l
                case "l":
                // we do not want to remove one OCR quality lines with |
                case "|":
                // we do not want to remove one OCR quality lines with ?
                case "?":
                    return false;
            }

            // Returns true as soon as one character is outside '-', '.' and space; "--- ..." and
            // "" give false, while "a-" gives true.
            foreach (var lChar in line)
            {
                if ( "-. ".IndexOf(lChar) < 0)
                {
                    return true;
                }
            }

            return false;
        }

        public byte[] GetIndexFromDb()
        {
            // A missing stored model becomes an empty array, which SetActIndex then skips.
            byte[] invertedIndex = GetBinModel("global");
            if (invertedIndex == null)
            {
                invertedIndex = new byte[0];
            }

            return invertedIndex;
        }

        private void SaveIndexToDb(IPersistence actPersistence)
        {
            byte[] invertedIndex = actPersistence.GetIndex();
            SaveIndexToDb(invertedIndex);
        }

        public void SaveIndexToDb(byte[] invertedIndex)
        {
            SetBinModel(invertedIndex, "global");
        }

        private static void SetActIndex(IPersistence actPersistence, byte[] invertedIndex)
        {
            // Applying an empty index is skipped, so a first training starts from the classifier's
            // own initial state.
            if (invertedIndex.Length != 0)
            {
                actPersistence.SetIndex(invertedIndex);
            }
        }

        private void TrainOneDocument(ClassificationInput classificationInput, String className, String docName)
        {
            ITraining actTraining = actFactory.GetTrainingInterface();

            // Called before each added document, ahead of FinishTraining, which closes the session
            // that the caller started.
            actTraining.PreventClassifierOverflow();
            actTraining.AddDocument(className, docName, classificationInput /* '= text */, true /* '= is one of training document */);
            actTraining.FinishTraining();
        }

        #endregion
    }
}
