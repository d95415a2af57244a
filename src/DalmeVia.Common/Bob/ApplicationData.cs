/*
 * Holds at most one instance of each recognition engine and passes the lifecycle calls on to
 * whichever engines exist. The Create methods build engines on demand and do nothing when the
 * engine is already there. Prepare, InitApplication, InitDocument and EndDocument then call only
 * the non-null engines, each method in its own fixed order. The ZENRATOR engine receives this
 * object, so it reaches the other engines through it. The field normalizer handed to InitDocument
 * is kept for the document and disposed together with the engines in Dispose.
 */
using CaptureEngines.AddressRecognitionEngine;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    public class ApplicationData
    {
        /// <summary>
        /// Kept from the constructor so the full-text engine can be built later by
        /// CreateFulltextEngine, GetFulltextEngine or CreateZENRATOREngine, whichever runs first.
        /// </summary>
        private FulltextParams fulltextParams;

        public ApplicationData(FulltextParams fulltextParams)
        {
            this.fulltextParams = fulltextParams;
        }

        public FulltextEngine FulltextEngine { get; private set; }

        public DSEEngine DSEEngine { get; private set; }

        public UserDSEEngine UserDSEEngine { get; private set; }

        public ZENRATOREngine ZENRATOREngine { get; private set; }

        public SnapmatchEngine SnapmatchEngine { get; private set; }

        public DalmeVia.Common.BobFieldRuleTransform FieldNormalizer { get; private set; }

        public AddressEngineCS AddressEngine { get; private set; }

        /// <summary>
        /// Each Create method is idempotent: a second call keeps the existing engine, and after
        /// Dispose has nulled it a new call builds a fresh one.
        /// </summary>
        public void CreateAddressEngine()
        {
            if (AddressEngine == null)
            {
                AddressEngine = new AddressEngineCS(null, 2048);
            }
        }

        public void CreateFulltextEngine()
        {
            if (FulltextEngine == null)
            {
                FulltextEngine = new FulltextEngine(fulltextParams);
            }
        }

        public void CreateDSEEngine()
        {
            if (DSEEngine == null)
            {
                DSEEngine = new DSEEngine();
            }
        }

        public void CreateUserDSEEngine()
        {
            if (UserDSEEngine == null)
            {
                UserDSEEngine = new UserDSEEngine();
            }
        }

        /// <summary>
        /// The ZENRATOR engine reads page text from the full-text engine, so creating it also creates
        /// that one.
        /// </summary>
        public void CreateZENRATOREngine()
        {
            if (ZENRATOREngine == null)
            {
                ZENRATOREngine = new ZENRATOREngine();
                CreateFulltextEngine();
            }
        }

        public void CreateSnapmatchEngine()
        {
            if (SnapmatchEngine == null)
            {
                SnapmatchEngine = new SnapmatchEngine();
            }
        }

        /// <summary>
        /// Same lazy creation as CreateFulltextEngine, but it returns the engine, so callers such
        /// as IcFldListBase.Usage can ask for page text without knowing whether the engine was
        /// created yet.
        /// </summary>
        public FulltextEngine GetFulltextEngine()
        {
            if (FulltextEngine == null)
            {
                FulltextEngine = new FulltextEngine(fulltextParams);
            }

            return FulltextEngine;
        }

        /// <summary>
        /// The full-text engine is prepared first; ZENRATOR receives this object so it can reach the
        /// other engines.
        /// </summary>
        public void Prepare(BobContext bobContext, System.Data.Common.DbConnection dbConn)
        {
            if (FulltextEngine != null)
            {
                FulltextEngine.Prepare(bobContext);
            }
            if (UserDSEEngine != null)
            {
                UserDSEEngine.Prepare(bobContext);
            }
            if (DSEEngine != null)
            {
                DSEEngine.Prepare(bobContext);
            }
            if (ZENRATOREngine != null)
            {
                ZENRATOREngine.Prepare(this, bobContext, dbConn);
            }
            if (SnapmatchEngine != null)
            {
                SnapmatchEngine.Prepare(bobContext);
            }
        }

        /// <summary>
        /// Runs after Prepare. The full-text engine is started first, and the DSE, user DSE,
        /// ZENRATOR and Snapmatch engines each get this object so they can look up the other
        /// engines.
        /// </summary>
        public void InitApplication()
        {
            if (FulltextEngine != null)
            {
                FulltextEngine.InitApplication();
            }
            if (DSEEngine != null)
            {
                DSEEngine.InitRuntime(this);
            }
            if (UserDSEEngine != null)
            {
                UserDSEEngine.InitRuntime(this);
            }
            if (ZENRATOREngine != null)
            {
                ZENRATOREngine.InitRuntime(this);
            }
            if (SnapmatchEngine != null)
            {
                SnapmatchEngine.InitRuntime(this);
            }
        }

        /// <summary>
        /// Per-document start; the ZENRATOR engine is not given the document here and takes part
        /// only at EndDocument.
        /// </summary>
        public void InitDocument(BobRuntimeDocument doc, IXRARIX.Base.Content[] inputContents, string profileID, string requestID, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
        {
            if (FulltextEngine != null)
            {
                FulltextEngine.InitDocument(doc, inputContents);
            }
            if (DSEEngine != null)
            {
                DSEEngine.InitDocument(doc);
            }
            if (UserDSEEngine != null)
            {
                UserDSEEngine.InitDocument(doc);
            }
            if (SnapmatchEngine != null)
            {
                SnapmatchEngine.InitDocument(doc);
            }

            // The normalizer is replaced on every document and later disposed by Dispose, so this
            // object takes ownership of the last one passed in.
            FieldNormalizer = fieldNormalizer;
        }

        /// <summary>
        /// Only the ZENRATOR and Snapmatch engines take part in ending a document, and only
        /// ZENRATOR receives the request data and the results.
        /// </summary>
        public void EndDocument(string profileID, string sessionID, string requestID, string relation, bool asian, bool saveTempData, BobResult[] results)
        {
            if (ZENRATOREngine != null)
            {
                ZENRATOREngine.EndDocument(profileID, sessionID, requestID, relation, asian, saveTempData, results);
            }
            if (SnapmatchEngine != null)
            {
                SnapmatchEngine.EndDocument();
            }
        }

        /// <summary>
        /// Each engine is disposed and its property set to null, so a second Dispose does nothing
        /// and a later Create call can rebuild it. The address engine, which none of the lifecycle
        /// methods call, is released here as well.
        /// </summary>
        public void Dispose()
        {
            if (FulltextEngine != null)
            {
                FulltextEngine.Dispose();
                FulltextEngine = null;
            }

            if (DSEEngine != null)
            {
                DSEEngine.Dispose();
                DSEEngine = null;
            }

            if (UserDSEEngine != null)
            {
                UserDSEEngine.Dispose();
                UserDSEEngine = null;
            }

            if (ZENRATOREngine != null)
            {
                ZENRATOREngine.Dispose();
                ZENRATOREngine = null;
            }

            if (SnapmatchEngine != null)
            {
                SnapmatchEngine.Dispose();
                SnapmatchEngine = null;
            }

            if (FieldNormalizer != null)
            {
                FieldNormalizer.Dispose();
                FieldNormalizer = null;
            }

            if (AddressEngine != null)
            {
                AddressEngine.Dispose();
                AddressEngine = null;
            }
        }
    }
}
