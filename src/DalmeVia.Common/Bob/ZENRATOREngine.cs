/*
 * Coordinates one document's pass through the engine and, at its end, can store its data as
 * temporary pools. Prepare or InitRuntime first takes the fulltext engine from the application
 * data, and WorkDocument then binds the runtime document and loads its model cache;
 * GetTemplatingInput and EndDocument both rely on those two fields being set in that order. When
 * temp data is requested, EndDocument adds "__"-prefixed metadata fields to the pool's first
 * document and hands it to SavePoolLocal. SavePoolLocal serializes the results, builds a CSV
 * export and writes three pools through the repository. The JSON helpers wrap
 * DataContractJsonSerializer for strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Data.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using ContSelfAdapt;
using IXRARIX.Base;
using ProjectBaseIEE;

namespace Bob
{
    /// <summary>
    /// The central engine of this batch.
    /// This class works on a single document.
    /// </summary>
    public class ZENRATOREngine : IDisposable
    {
        /// <summary>
        /// Shared by all instances, so every engine writes to the same tracer.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ZENRATOREngine));
        /// <summary>
        /// Set by WorkDocument and cleared by EndDocument, so it only holds a document between
        /// those two calls.
        /// </summary>
        private BobRuntimeDocument runtimeDoc;
        /// <summary>
        /// Replaced on each Prepare or InitRuntime call and disposed in Dispose.
        /// </summary>
        private FulltextEngine fulltextEngine;
        public ZENRATOREngine()
        {
        }

        /// <summary>
        /// Checks the databases through the connection before preparing the fulltext engine for the
        /// given context; the engine must be prepared before any page is worked.
        /// </summary>
        public void Prepare(ApplicationData applicationData, BobContext bobContext, DbConnection dbConn)
        {
            trace.WriteFinest("@start@ Prepare");
            //FB_CALLS Mediate attempt to prepare the Datebase
            ContSelfAdapt.Project.FB_DBsExist(dbConn);
            
            this.fulltextEngine = applicationData.GetFulltextEngine();
            this.fulltextEngine.Prepare(bobContext);
            
            trace.WriteFinest("@end@ Prepare");
        }

        public void InitRuntime(ApplicationData applicationData)
        {
            trace.WriteFinest("@start@ InitRuntime");

            // InitRuntime is the runtime counterpart of Prepare; either one must run before
            // GetTemplatingInput, because that method reads this field.
            this.fulltextEngine = applicationData.GetFulltextEngine();
            this.fulltextEngine.InitApplication();

            trace.WriteFinest("@end@ InitRuntime");
        }

        public void WorkDocument(BobRuntimeDocument doc, String profileID, String requestID)
        {
            trace.WriteFinest("@start@ WorkDocument");

            // Stored for GetTemplatingInput and EndDocument, which read it later without receiving
            // the document again.
            this.runtimeDoc = doc;

            runtimeDoc.Repo.LoadModelCache(profileID, requestID, Repository.RepoCacheState.UsedFb, runtimeDoc.Template);
            trace.WriteFinest("@end@ WorkDocument");
        }

        private CompactField[] GetTemplatingInput(int page)
        {
            // A page index past the last source yields an empty array instead of an exception; for
            // example, with 3 sources, page 3 returns no fields.
            if (runtimeDoc.PoolDoc.Sources.Count <= page)
            {
                return new CompactField[0];
            }

            // The page is worked on demand, and its DSE fulltext XML is what the templating input
            // is built from.
            Page current = this.fulltextEngine.WorkPage(page);

            var result = ContSelfAdapt.FB_FrameWork.BuildTemplatingInput(current.DseFulltext, page);

            return result;
        }

        /// <summary>
        /// Counts the character classes of a page text.
        /// </summary>
        /// <param name="PageData">Text of the whole page</param>
        /// <param name="Total">Count of all characters</param>
        /// <param name="Letter">Count of letter characters</param>
        /// <param name="Number">Count of digit characters</param>
        /// <param name="Punctuation">Count of punctuation characters</param>
        /// <param name="Space">Count of symbol characters</param>
        /// <param name="garbage">True if the page text could be garbage</param>
        public static void GetCharacterClasses(string PageData, out int Total,
            out int Letter, out int Number, out int Punctuation, out int Space, out bool garbage)
        {
            // Each pattern matches everything outside one Unicode category, so removing the
            // matches leaves only that category and the remaining length is its count.
            var Alfanum = new Regex(@"\P{L}", RegexOptions.Compiled);
            var Digits = new Regex(@"\P{N}", RegexOptions.Compiled);
            var Punctuation_lL9 = new Regex(@"\P{P}", RegexOptions.Compiled);
            var Space_L90 = new Regex(@"\P{S}", RegexOptions.Compiled);
            var Ignored = new Regex(@"\P{Z}", RegexOptions.Compiled);
            
            // Total also counts whitespace and any other category, so the four counts need not add
            // up to it.
            Total = PageData.Length;
            Letter = Alfanum.Replace(PageData, "").Length;
            Number = Digits.Replace(PageData, "").Length;
            Punctuation = Punctuation_lL9.Replace(PageData, "").Length;
            Space = Space_L90.Replace(PageData, "").Length;

            // For "Ab1!", Letter 2 plus Number 1 is 3, against Punctuation 1 plus symbols 0, so
            // garbage is false; for "$$--", 0 < 2 + 2, so garbage is true. Whitespace counts on
            // neither side.
            garbage = (Letter + Number) < (Punctuation + Space);
        }

        /// <summary>
        /// Ends the document.
        /// </summary>
        public void EndDocument(String profileID, String sessionID, String requestID, String relation, bool asian, bool saveTempData, BobResult[] results)
        {
            trace.WriteFinest("@start@ EndDocument");
            // Without saveTempData nothing is stored, but the document is still released and the
            // parameter list still cleared below.
            if (saveTempData)
            {
                // The pool's root node is the same object as pool.RootNode, so the fields added to
                // its first child are the ones SavePoolLocal reads back.
                Document doc = this.runtimeDoc.PoolDoc.OwnerDataPool.RootNode;
                Field pageField = (Field)doc.Documents[0];
                DataPool pool = runtimeDoc.PoolDoc.OwnerDataPool;

                String fileName = doc.Sources.Count > 0 ? ContSelfAdapt.FB_FrameWork.GetFileName(doc.Sources[0]) : "";
                if (String.IsNullOrEmpty(sessionID))
                {
                    // A missing session ID is replaced by a new GUID in 32-digit hex form without
                    // hyphens, which then fills both __FBID and __SessionID and is passed on to
                    // the save.
                    sessionID = System.Guid.NewGuid().ToString("N");
                }
                // The asian flag is stored as the text "2" or "0".
                int asianInt = asian ? 2 : 0;

                pageField.Fields.Add(new Field(pool, "__FileName", fileName, DataState.Empty));
                pageField.Fields.Add(new Field(pool, "__FBID", sessionID, DataState.Empty));
                pageField.Fields.Add(new Field(pool, "__AppName", profileID, DataState.Empty));
                pageField.Fields.Add(new Field(pool, "__Ref", relation ?? "", DataState.Empty));
                pageField.Fields.Add(new Field(pool, "__RelTriVer", asianInt.ToString(), DataState.Empty));
                pageField.Fields.Add(new Field(pool, "__SessionID", sessionID, DataState.Empty));

                SavePoolLocal(results, pool.RootNode.Documents[0], runtimeDoc.Repo, profileID, sessionID, requestID);
            }
            // Once cleared here, Dispose no longer reaches this document, and EndDocument cannot
            // run a second time with saveTempData before another WorkDocument call.
            runtimeDoc = null;
            // Erase past Request Profile and Relate Information
            ContSelfAdapt.RepoCache.FbParamList.Clear();

            trace.WriteFinest("@end@ EndDocument");
        }

        private void SavePoolLocal(BobResult[] results, Document doc, Repository.IRepo repo, String profileID, String sessionID, String requestID)
        {
            // The results are serialized to XML, and only the inner XML text goes to the export.
            string ser = IXRARIX.Base.BaseHelper.Serialize(results, false).InnerXml;

            var exportData = new ContSelfAdapt.ZENRATOR_ExportData_CSV();
            exportData.Load(doc, ser);

            // Picks up the "__" fields added in EndDocument; ToDictionary throws if two fields
            // share a name, for example when such a field already exists before EndDocument adds
            // its own.
            exportData.MetaData = doc.Fields.Cast<Field>().Where(f => f.Name.StartsWith("__")).ToDictionary(f => f.Name, f => f.Value);
            // profileID is passed twice, as the profile and as the application name of the pools.
            SavePoolLocalSql(exportData, profileID, sessionID, requestID, profileID, repo);
        }

        /// <summary>
        /// JSON DataObject serialization
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static string SerializeJStr<T>(T Data)
        {
            string Str;
            var serializer = new DataContractJsonSerializer(typeof(T));
            // The reader is created before anything is written, but it only reads after the
            // position is reset to 0; disposing the reader also closes the stream.
            using (var stream = new MemoryStream())
            using (var sr = new StreamReader(stream))
            {
                serializer.WriteObject(stream, Data);
                stream.Position = 0;
                Str = sr.ReadToEnd();

            }

            return Str;
        }

        /// <summary>
        /// Builds three pools: the binary fulltext export under the reference "FullText", then the
        /// JSON metadata and the CSV analysis result as character pools referenced by the session
        /// ID. Each pool takes its own DateTime.Now in local time.
        /// </summary>
        private static void SavePoolLocalSql(ContSelfAdapt.ZENRATOR_ExportData_CSV ExportData, string profileID, string sessionID, string requestID, String AppName, Repository.IRepo repo)
        {
            // Fulltext_Export
            var LTPool = new ContSelfAdapt.FB_TempPool()
            {
                AppName = AppName,
                Created = DateTime.Now,
                IsCharPool = 0,
                PoolBin = ExportData.ExportDataBin,
                PoolChar = null,
                Ref = "FullText",
                Source = (Byte)ContSelfAdapt.TmpDataType.FbFulltext
            };
            // MetaData_for_EXPORT
            var LTPoolMeta = new ContSelfAdapt.FB_TempPool()
            {
                AppName = AppName,
                Created = DateTime.Now,
                IsCharPool = 1,
                PoolBin = null,
                PoolChar = SerializeMetaData(ExportData.MetaData),
                Ref = sessionID,
                Source = (Byte)ContSelfAdapt.TmpDataType.FbMetaData
            };
            // Export_DataCSV !from Analyze!
            var LTPoolCsv = new ContSelfAdapt.FB_TempPool()
            {
                AppName = AppName,
                Created = DateTime.Now,
                IsCharPool = 1,
                PoolBin = null,
                PoolChar = ExportData.ExportDataCSV,
                Ref = sessionID,
                Source = (Byte)ContSelfAdapt.TmpDataType.FbAnalyseResult
            };
            // Keying by data type allows only one pool per type in a single save.
            var tfPools = new Dictionary<ContSelfAdapt.TmpDataType, ContSelfAdapt.FB_TempPool>
            {
                {ContSelfAdapt.TmpDataType.FbFulltext, LTPool},
                {ContSelfAdapt.TmpDataType.FbMetaData, LTPoolMeta},
                {ContSelfAdapt.TmpDataType.FbAnalyseResult, LTPoolCsv}
            };

            repo.SaveTemp(profileID, sessionID, requestID, tfPools);
        }

        /// <summary>
        /// Same pattern as SerializeJStr, with the type fixed to a string dictionary;
        /// DataContractJsonSerializer writes it as an array of Key/Value objects.
        /// </summary>
        protected static string SerializeMetaData(Dictionary<string, string> metaData)
        {
            string Str;
            var serializer = new DataContractJsonSerializer(typeof(Dictionary<string, string>));
            using (var stream = new MemoryStream())
            using (var sr = new StreamReader(stream))
            {
                serializer.WriteObject(stream, metaData);
                stream.Position = 0;
                Str = sr.ReadToEnd();

            }
            return Str;
        }

        /// <summary>
        /// Dispose all resources of the ZENRATOREngine
        /// </summary>
        public void Dispose()
        {
            // Each member is disposed only if still set and is then nulled, so calling Dispose
            // twice does nothing the second time.
            if (this.runtimeDoc != null)
            {
                this.runtimeDoc.Dispose();
                this.runtimeDoc = null;
            }
            if (this.fulltextEngine != null)
            {
                this.fulltextEngine.Dispose();
                this.fulltextEngine = null;
            }
        }


        internal static T DeSerializeJStr<T>(string Jdata)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            T pRes;
            // The JSON text is encoded as UTF-8 for the serializer to read; a null string fails
            // here, before deserialization starts.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Jdata.ToCharArray())))
            {
                pRes = (T)serializer.ReadObject(stream);
            }

            return pRes;
        }

    }

}
