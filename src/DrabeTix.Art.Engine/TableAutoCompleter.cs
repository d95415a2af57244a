/*
 * Runs table completion on a document through the kernel completion service handed to the
 * constructor. Depending on the requested process degree, it returns the completed table as is,
 * passes it through postprocessing, or hands it to a voter together with a postprocessed table.
 * The two shorter Process overloads default to all tables and to the Postprocess degree. Kernel
 * wrapper exceptions are converted before leaving the class.
 */
using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// This class manages all table completion related stuff such as
    ///  * Postprocessing
    ///  * Table Completion
    ///  * Vote(TAC,Postprocessed Table)
    /// </summary>
    public class TableAutoCompleter
    {
        private ITableAutoCompletion kernelTableAutoCompletion;

        public TableAutoCompleter(ITableAutoCompletion kernelTableAutoCompletion)
        {
            this.kernelTableAutoCompletion = kernelTableAutoCompletion;
        }

        public DataPool Process(DocumentData document)
        {
            return Process(document, null);
        }

        public DataPool Process(DocumentData document, string tableName)
        {
            return Process(document, tableName, IEEProcessDegree.Postprocess);
        }

        /// <summary>
        /// Calls Kernel.TableAutocompletion.CompleteTable.
        /// Afterwards performs postprocessing and vote
        /// </summary>
        /// <param name="document"></param>
        /// <param name="tableName">Tablename or null for allTables</param>
        /// <returns>Voted and Postprocessed Datapool.</returns>
        public DataPool Process(DocumentData document, string tableName, IEEProcessDegree degree)
        {
            DataPool result = null;

            // Degrees not listed in this switch leave result null, so callers get null back.
            switch (degree)
            {
                case IEEProcessDegree.None:
                    result = CompleteTable(document, tableName);
                    break;
                case IEEProcessDegree.Postprocess:
                    DataPool newPool = CompleteTable(document, tableName);
                    // The completed document replaces document.Doc before postprocessing, so the
                    // caller's DocumentData is changed and postprocessing works on the completed
                    // tables.
                    document.Doc = newPool.RootNode.Documents[0];
                    result = IEEHelper.PostprocessTable(document, tableName);
                    break;
                //Both are simply TAC without any postprocessing
                case IEEProcessDegree.TAC:
                case IEEProcessDegree.Table:                    
                    // These two degrees go through IEEHelper instead of the kernel service held by
                    // this instance.
                    result = IEEHelper.CompleteTable(document, tableName);
                    break;
                case IEEProcessDegree.VoteTAC:
                    DataPool tac = CompleteTable(document, tableName);
                    // Here document.Doc is not replaced, so postprocessing runs on the input
                    // document and both independently derived pools are passed to a new
                    // TableVoter.
                    DataPool postproc = IEEHelper.PostprocessTable(document, tableName);
                    TableVoter voter = new TableVoter();
                    result = voter.Vote(tac, postproc);
                    break;
            }

            return result;
        }

        private DataPool CompleteTable(DocumentData document, string tableName)
        {
            try
            {
                // A null or empty table name completes every table in the document.
                if (!string.IsNullOrEmpty(tableName))
                {
                    return kernelTableAutoCompletion.CompleteTable(document.Doc, document.Compiled, tableName);
                }
                return kernelTableAutoCompletion.CompleteAllTables(document.Doc, document.Compiled);
            }
            catch (DsArtKernelWrprException exc)
            {
                DsArtEngineException.RethrowConvertedException(exc);
                // This line is reached only if the conversion call returns without throwing.
                return null;
            }
        }
    }
}
