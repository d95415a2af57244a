/*
 * Records each document's export outcome (state, message, retry count and retry delay) as named
 * annotations on the document, and reads them back either per document or summed up over all
 * documents of a pool. A caller fills an ExportStateParams, passes it to HandleExportStateParams,
 * which runs the retry policy in ManageRetry and then writes the result through SetExportState. On
 * each retry the stored count goes up by one and the stored delay doubles, until the count reaches
 * the caller's limit and the state becomes Escalate. Pool-level readers combine document values:
 * the worst state, the first non-empty message, the highest count and the smallest positive delay.
 */
using System;
using System.Security.Policy;
using System.Xml.XPath;

namespace DrabeTix.Data.Xml.WorkflowExtensions
{
    /// <summary>
    /// Each member is stored by its ToString name and read back by matching that name, so renaming
    /// a member makes annotations already written under the old name throw when read.
    /// </summary>
    public enum ExportState
    {
        Succeeded,
        ToBeProcessed,
        Escalate
    }

    /// <summary>
    /// Mutable carrier passed by reference through the retry logic, which rewrites its fields in
    /// place; a new instance defaults to ToBeProcessed, no message, count 0 and a 60 second delay.
    /// </summary>
    public class ExportStateParams
    {
        public ExportState state;
        public string message;
        public int repetitionCount;
        public int delaySeconds;

        public ExportStateParams()
        {
            Init(ExportState.ToBeProcessed, null, 0, 60);
        }

        public ExportStateParams(ExportState exportState)
        {
            Init(exportState, null, 0, 60);
        }

        public ExportStateParams(ExportState exportState, string message, int delaySeconds)
        {
            Init(exportState, message, 0, delaySeconds);
        }

        public void Init(ExportState exportState, string message, int repetitionCount, int delaySeconds)
        {
            this.state = exportState;
            this.message = message;
            this.repetitionCount = repetitionCount;
            this.delaySeconds = delaySeconds;
        }
    }

    public static class DataPoolWorkflowStateExtensions
    {
        /// <summary>
        /// For ToBeProcessed, the retry policy may turn the state into Escalate before it is
        /// written; Succeeded also clears the message, while Escalate keeps the caller's message
        /// without any prefix.
        /// </summary>
        public static void HandleExportStateParams(this Document document, int maxRepetitionCount, ExportStateParams exportStateParams)
        {
            switch (exportStateParams.state)
            {
                case ExportState.Succeeded:
                    exportStateParams.message = "";
                    break;
                case ExportState.ToBeProcessed:
                    ManageRetry(document, maxRepetitionCount, exportStateParams);
                    break;
                case ExportState.Escalate:
                    break;
            }
            SetExportStateParams(document, exportStateParams);
        }


        public static void ManageRetry(DataPool dataPool, int maxRepetitionCount, ExportStateParams exportStateParams)
        {
            // A first failure has no stored count, so the count is 0 and the caller's delay is
            // kept; only later retries take over the previously stored delay so it can be doubled.
            exportStateParams.repetitionCount = GetRepetitionCount(dataPool);
            if (exportStateParams.repetitionCount > 0)
                exportStateParams.delaySeconds = GetRetryDelaySeconds(dataPool);
            ManageRetry(maxRepetitionCount, exportStateParams);
        }

        public static void ManageRetry(Document document, int maxRepetitionCount, ExportStateParams exportStateParams)
        {
            exportStateParams.repetitionCount = GetRepetitionCount(document);
            if (exportStateParams.repetitionCount > 0)
                exportStateParams.delaySeconds = GetRetryDelaySeconds(document);
            ManageRetry(maxRepetitionCount, exportStateParams);
        }

        /// <summary>
        /// Worked case with max 3 and a starting delay of 60: call 1 reads count 0 and keeps 60;
        /// call 2 reads count 1 and a stored 60, giving 120 and the prefix "Retry 1"; call 3 reads
        /// count 2 and a stored 120, giving 240; call 4 reads count 3, and because 3 &gt;= 3 the
        /// state becomes Escalate. With a max of 0 the first call escalates.
        /// </summary>
        private static void ManageRetry(int maxRepetitionCount, ExportStateParams exportStateParams)
        {
            if (exportStateParams.repetitionCount >= maxRepetitionCount)
            {
                exportStateParams.state = ExportState.Escalate;
                exportStateParams.message = String.Format("{0}: {1}", Properties.Resources.TooManyRetries, exportStateParams.message);
            }
            else
            {
                exportStateParams.state = ExportState.ToBeProcessed;
                if (exportStateParams.repetitionCount > 0)
                {
                    exportStateParams.message = String.Format("{0} {1}: {2}", Properties.Resources.Retry, exportStateParams.repetitionCount, exportStateParams.message);
                    exportStateParams.delaySeconds = exportStateParams.delaySeconds * 2;
                }
            }
        }

        public static void SetExportStateParams(DataPool dataPool, ExportStateParams exportStateParams)
        {
            SetExportState(dataPool, exportStateParams.state, exportStateParams.message, exportStateParams.delaySeconds);
            // SetExportState has already raised the stored count, so the in-memory count is raised
            // as well to keep both equal.
            UpdateRepetitionCount(exportStateParams);
        }

        public static void SetExportStateParams(Document document, ExportStateParams exportStateParams)
        {
            SetExportState(document, exportStateParams.state, exportStateParams.message, exportStateParams.delaySeconds);
            UpdateRepetitionCount(exportStateParams);
        }

        public static ExportStateParams GetExportStateParams(DataPool dataPool)
        {
            ExportStateParams exportStateParams = new ExportStateParams();
            exportStateParams.state = GetExportState(dataPool);
            exportStateParams.message = GetExportStateMessage(dataPool);
            exportStateParams.repetitionCount = GetRepetitionCount(dataPool);
            exportStateParams.delaySeconds = GetRetryDelaySeconds(dataPool);
            return exportStateParams;
        }

        public static ExportStateParams GetExportStateParams(this Document document)
        {
            ExportStateParams exportStateParams = new ExportStateParams();
            exportStateParams.state = GetExportState(document);
            exportStateParams.message = GetExportStateMessage(document);
            exportStateParams.repetitionCount = GetRepetitionCount(document);
            exportStateParams.delaySeconds = GetRetryDelaySeconds(document);
            return exportStateParams;
        }

        /// <summary>
        /// Writes to each document separately, so each document's own stored count is incremented
        /// on ToBeProcessed.
        /// </summary>
        public static void SetExportState(DataPool dataPool, ExportState workflowState, string message = null, int retryDelaySeconds = 0)
        {
            foreach (Document doc in dataPool.RootNode.Documents)
            {
                SetExportState(doc, workflowState, message, retryDelaySeconds);
            }
        }

        public static void SetExportState(Document document, ExportState workflowState, string message = null, int retryDelaySeconds = 0)
        {
            // Checked before anything is written, so a negative delay leaves the document
            // unchanged; zero is allowed.
            if (retryDelaySeconds < 0)
                throw new ArgumentOutOfRangeException(Properties.Resources.RetryDelayTimeMustBeGreaterThanZero);
            SetExportStateMessage(document, message);

            IDataNode exportAnnotation = document.Annotations[annotationNameState];
            if (exportAnnotation == null)
            {
                exportAnnotation = new Annotation(document.OwnerDataPool, annotationNameState);
                document.Annotations.Add(exportAnnotation);
            }
            if (exportAnnotation != null) exportAnnotation.Value = workflowState.ToString();

            // Only ToBeProcessed keeps retry bookkeeping; any other state resets the count and
            // delay, so a later ToBeProcessed starts counting from 1 again.
            if (workflowState == ExportState.ToBeProcessed)
            {
                IncrementRepetitionCount(document);
                SetRetryDelaySeconds(document, retryDelaySeconds);
            }
            else
            {
                ClearRepetitionCount(document);
                SetRetryDelaySeconds(document, 0);
            }
        }

        public static ExportState GetExportState(DataPool dataPool)
        {
            return GetExportState(dataPool, ExportState.ToBeProcessed);
        }

        /// <summary>
        /// Escalate on any document outranks ToBeProcessed, which outranks Succeeded; a pool
        /// without documents yields Succeeded. Documents with no state annotation count as
        /// exportStateIfUndefined.
        /// </summary>
        public static ExportState GetExportState(DataPool dataPool, ExportState exportStateIfUndefined)
        {
            bool existsEscalate = false;
            bool existsToBeProcessed = false;

            foreach (Document doc in dataPool.RootNode.Documents)
            {
                ExportState state = GetExportState(doc, exportStateIfUndefined);
                switch (state)
                {
                    case ExportState.Escalate:
                        existsEscalate = true;
                        break;
                    case ExportState.ToBeProcessed:
                        existsToBeProcessed = true;
                        break;
                }
            }

            if (existsEscalate) return ExportState.Escalate;
            if (existsToBeProcessed) return ExportState.ToBeProcessed;
            return ExportState.Succeeded;
        }

        public static ExportState GetExportState(Document document)
        {
            return GetExportState(document, ExportState.ToBeProcessed);
        }

        public static ExportState GetExportState(Document document, ExportState exportStateIfUndefined)
        {
            IDataNode exportAnnotation = document.Annotations[annotationNameState];
            if (exportAnnotation == null)
            {
                // for backward compatibility only:
                return exportStateIfUndefined;
            }

            var exportStates = Enum.GetValues(typeof(ExportState));
            foreach (ExportState exportState in exportStates)
            {
                if (exportState.ToString() == exportAnnotation.Value) return exportState;
            }

            // A stored value that matches no member name ends here, so hand-edited or foreign
            // annotation values make every reader of the state throw.
            throw new Exception(String.Format("{0}: {1}", Properties.Resources.UnknownExportState, exportAnnotation.Value));
        }

        public static void CopyExportState(Document src, Document dest)
        {
            // A source without a state annotation leaves the destination untouched.
            if (ExportStateIsSet(src))
            {
                var exportStateParams = GetExportStateParams(src);
                SetExportState(dest, exportStateParams.state, exportStateParams.message, exportStateParams.delaySeconds);
                // SetExportState has just incremented the destination count for ToBeProcessed, so
                // it is overwritten here to equal the source count exactly.
                SetRepetitionCount(dest, exportStateParams.repetitionCount);
            }
        }

        /// <summary>
        /// A missing annotation gives an empty string; an existing annotation returns whatever
        /// value was last stored.
        /// </summary>
        public static string GetExportStateMessage(Document document)
        {
            IDataNode messageAnnotation = document.Annotations[annotationNameMessage];
            if (messageAnnotation == null) return String.Empty;
            return messageAnnotation.Value;
        }

        public static string GetExportStateMessage(DataPool dataPool)
        {
            foreach (Document doc in dataPool.RootNode.Documents)
            {
                string message = GetExportStateMessage(doc);
                if (message.Length > 0) return message;
            }
            return String.Empty;
        }

        /// <summary>
        /// Picks the smallest positive delay, for example documents storing 120, 0 and 60 give 60;
        /// int.MaxValue marks that no positive delay was found and is mapped back to 0.
        /// </summary>
        public static int GetRetryDelaySeconds(DataPool dataPool)
        {
            int minDelay = int.MaxValue;
            foreach (Document doc in dataPool.RootNode.Documents)
            {
                int delay = GetRetryDelaySeconds(doc);
                if ((delay > 0) && (delay < minDelay)) minDelay = delay;
            }
            if (minDelay == int.MaxValue) minDelay = 0;
            return minDelay;
        }

        public static int GetRetryDelaySeconds(Document document)
        {
            IDataNode delayAnnotation = document.Annotations[annotationNameDelay];
            if (delayAnnotation == null) return 0;
            // int.Parse throws on a value that is not a whole number, so the annotation must only
            // hold text written by SetRetryDelaySeconds.
            return int.Parse(delayAnnotation.Value);
        }

        /// <summary>
        /// The highest count of any document rules, so one document that retried often can push the
        /// whole pool toward Escalate; no documents give 0.
        /// </summary>
        public static int GetRepetitionCount(DataPool dataPool)
        {
            int maxCount = 0;
            foreach (Document doc in dataPool.RootNode.Documents)
            {
                int count = GetRepetitionCount(doc);
                if (count > maxCount) maxCount = count;
            }
            return maxCount;
        }

        public static int GetRepetitionCount(Document document)
        {
            IDataNode countAnnotation = document.Annotations[annotationNameCount];
            if (countAnnotation == null) return 0;
            return int.Parse(countAnnotation.Value);
        }

        public static bool ExportStateIsSet(DataPool dataPool)
        {
            foreach (Document document in dataPool.RootNode.Documents)
            {
                if (ExportStateIsSet(document)) return true;
            }
            return false;
        }

        public static bool ExportStateIsSet(Document document)
        {
            IDataNode exportAnnotation = document.Annotations[annotationNameState];
            return exportAnnotation != null;
        }

        /// <summary>
        /// Only documents that carry no state annotation are set to Succeeded; documents that
        /// already hold any state keep it.
        /// </summary>
        public static void ChangeDefaultToSucceeded(DataPool dataPool)
        {
            foreach (Document doc in dataPool.RootNode.Documents)
            {
                ChangeDefaultToSucceeded(doc);
            }
        }

        private static void UpdateRepetitionCount(ExportStateParams exportStateParams)
        {
            if (exportStateParams.state == ExportState.ToBeProcessed) exportStateParams.repetitionCount++;
        }

        /// <summary>
        /// An absent count annotation is left absent instead of being created with 0, which reads
        /// back as 0 all the same.
        /// </summary>
        private static void ClearRepetitionCount(Document document)
        {
            var repetitionCountAnnotation = document.Annotations[annotationNameCount];
            if (repetitionCountAnnotation != null)
            {
                int count = 0;
                repetitionCountAnnotation.Value = count.ToString();
            }
        }

        private static void IncrementRepetitionCount(Document document)
        {
            int repetitionCount = GetRepetitionCount(document);
            int incrementedCount = repetitionCount + 1;

            // Gets or creates the annotation, so the first increment stores "1" on a document that
            // had none.
            IDataNode repetitionCountAnnotation = CreateAnnotation(document, annotationNameCount);
            repetitionCountAnnotation.Value = incrementedCount.ToString();
        }

        private static void SetRepetitionCount(Document document, int count)
        {
            IDataNode repetitionCountAnnotation = CreateAnnotation(document, annotationNameCount);
            repetitionCountAnnotation.Value = count.ToString();
        }

        /// <summary>
        /// A null or empty message does not create a new annotation, but an existing one is
        /// overwritten with it, clearing the old text.
        /// </summary>
        private static void SetExportStateMessage(Document document, string message)
        {
            IDataNode exportMessageAnnotation = document.Annotations[annotationNameMessage];
            if (exportMessageAnnotation == null)
            {
                if (String.IsNullOrEmpty(message)) return;
                exportMessageAnnotation = new Annotation(document.OwnerDataPool, annotationNameMessage);
                document.Annotations.Add(exportMessageAnnotation);
            }
            exportMessageAnnotation.Value = message;
        }

        /// <summary>
        /// Zero does not create a new annotation, but an existing one is set to "0", which the
        /// readers treat the same as absence.
        /// </summary>
        private static void SetRetryDelaySeconds(Document document, int retryDelaySeconds)
        {
            IDataNode delayAnnotation = document.Annotations[annotationNameDelay];
            if (delayAnnotation == null)
            {
                if (retryDelaySeconds == 0) return;
                delayAnnotation = new Annotation(document.OwnerDataPool, annotationNameDelay);
                document.Annotations.Add(delayAnnotation);
            }
            delayAnnotation.Value = retryDelaySeconds.ToString();
        }

        /// <summary>
        /// Get-or-create by name, returning the existing annotation when one is already present so
        /// no duplicate names are added.
        /// </summary>
        private static IDataNode CreateAnnotation(Document document, string annotationName)
        {
            IDataNode countAnnotation = document.Annotations[annotationName];
            if (countAnnotation == null)
            {
                countAnnotation = new Annotation(document.OwnerDataPool, annotationName);
                document.Annotations.Add(countAnnotation);
            }
            return countAnnotation;
        }

        private static void ChangeDefaultToSucceeded(Document document)
        {
            if (!ExportStateIsSet(document))
            {
                SetExportState(document, ExportState.Succeeded);
            }
        }

        /// <summary>
        /// These strings are the keys under which the values are stored in the document
        /// annotations; changing one leaves values written under the old key unread.
        /// </summary>
        private static string annotationNameState = "ExportState";
        private static string annotationNameCount = "ExportRepetitionCount";
        private static string annotationNameDelay = "ExportRepetitionDelay";
        private static string annotationNameMessage = "ExportStateMessage";
    }
}
