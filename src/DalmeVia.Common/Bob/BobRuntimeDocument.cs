/*
 * Holds one document's runtime state while functions run: the pool document, a result per
 * function, a normalizer and several settings. Dispose clears the pool document's sub-documents
 * and disposes every stored result. The page helpers work out which zero-based page indices a
 * function should look at.
 */
using System;
using System.Collections.Generic;
using ZENRATOR.IntelligentNormalization;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
    public class BobRuntimeDocument
    {
        public BobRuntimeDocument(Document poolDoc)
        {
            PoolDoc = poolDoc;
        }

        /// <summary>
        /// Repeated calls do nothing more, because each released member is nulled; the other
        /// properties keep their values.
        /// </summary>
        public void Dispose()
        {
            if (PoolDoc != null)
            {
                PoolDoc.Documents.Clear();
                PoolDoc = null;
            }
            if (BobResultDict != null)
            {
                foreach (var kv in BobResultDict)
                {
                    kv.Value.Dispose();
                }
                BobResultDict.Clear();
                BobResultDict = null;
            }
            Repo = null;
        }

        public Document PoolDoc { get; private set; }
        public DecimalNormalizer DecimalNormalizer { get; set; }
        public Dictionary<BobFunction, BobResult> BobResultDict { get; set; }
        public string DseCacheDir { get; set; }
        public Repository.IRepo Repo { get; set; }
        public BobOcrClassifierType BobOcrClassifier { get; set; }
        public string EngineBaseDir { get; set; }
        public string Template { get; set; }
        public bool KnowledgebaseOnly { get; set; }

        public bool Asian
        {
            // True only for the ko, ja, zh and th classifiers.
            get { return BobOcrClassifier == BobOcrClassifierType.ko
                || BobOcrClassifier == BobOcrClassifierType.ja
                || BobOcrClassifier == BobOcrClassifierType.zh
                || BobOcrClassifier == BobOcrClassifierType.th;
            } 
        }

        public IEnumerable<int> GetUsedPageNumbers(UsedPages usedPages)
        {
            return GetUsedPageNumbers(PoolDoc.Sources.Count, usedPages);
        }

        /// <summary>
        /// An explicit Enumeration takes precedence, and entries at or above pageCount are dropped.
        /// Otherwise the first and last pages are taken in a single pass, each at most once:
        /// pageCount 10, NumFirstPages 2 and NumLastPages 1 give 0, 1, 9.
        /// </summary>
        public static IEnumerable<int> GetUsedPageNumbers(int pageCount, UsedPages usedPages)
        {
            if (usedPages.Enumeration != null)
            {
                foreach (var pageNo in usedPages.Enumeration)
                {
                    if (pageNo < pageCount)
                    {
                        yield return pageNo;
                    }
                }
            }
            else
            {
                for (var i = 0; i < pageCount; i++)
                {
                    if (i < usedPages.NumFirstPages || i >= pageCount - usedPages.NumLastPages)
                    {
                        yield return i;
                    }
                }
            }
        }
        
        /// <summary>
        /// Only NumFirstPages and NumLastPages are checked here; Enumeration is not consulted.
        /// </summary>
        public bool PageIsUsed(UsedPages usedPages, int pageNo)
        {
            if (pageNo < usedPages.NumFirstPages)
                return true;
            if (pageNo >= PoolDoc.Sources.Count - usedPages.NumLastPages)
                return true;
            return false;
        }

        /// <summary>
        /// Runs the rules at the Reading point, with tableName as parent, and returns whatever
        /// value they leave, whatever the resulting state.
        /// </summary>
        public string Normalize(string rawValue, string fieldName, string tableName, ApplicationData appData)
        {
            Field rawField = new Field(new DataPool(), fieldName, rawValue);
            appData.FieldNormalizer.Transform(rawField, tableName, NormActionPoint.Reading);
            return rawField.Value;            
        }
    }
}
