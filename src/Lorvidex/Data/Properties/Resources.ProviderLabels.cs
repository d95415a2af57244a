/*
 * Exposes localized strings as static read-only properties of the internal Resources class. Each
 * property looks up its own name as the key in the class's ResourceManager for resourceCulture.
 * Nothing is cached here: every read calls GetString again, so a read made after the culture
 * changes can return different text. SapLearningDataProvider uses several of them:
 * SubmitTheCurrentDocument as its close prompt, WaitingForData as its polling text, and
 * ContinuePolling and Error in the message box it shows when the connector reports an error.
 */
namespace Lorvidex.Data.Properties {
    // The rest of this class (the shared resource manager and the other strings) stands in
    // 014's Data/Properties/Resources.Designer.cs.
    internal partial class Resources {
        
        // the label of Lorvidex.Data's (009) provider factory
        internal static string LoadFiles {
            // Runs on every read. Lookup is by name, so the key passed to GetString must match the
            // resource entry exactly; a key missing from every fallback culture yields null rather
            // than an exception.
            get {
                // When resourceCulture is null, GetString uses the thread's current UI culture and
                // then falls back through parent cultures to the neutral resources.
                return ResourceManager.GetString("LoadFiles", resourceCulture);
            }
        }
        
        // the label of Lorvidex.Data's (009) provider factory
        internal static string OpenDirectory {
            get {
                // Uses the same pattern as LoadFiles: the property name and the key string are
                // identical, so renaming one without the other breaks the lookup.
                return ResourceManager.GetString("OpenDirectory", resourceCulture);
            }
        }
        
        // the label of Lorvidex.Data's (009) provider factory
        internal static string SampleBatchData {
            get {
                // A missing entry gives null here, not an empty string, so callers that
                // concatenate or display the result get nothing shown for it.
                return ResourceManager.GetString("SampleBatchData", resourceCulture);
            }
        }
        
        // the label of Lorvidex.Data's (009) provider factory
        internal static string SampleSingleData {
            get {
                return ResourceManager.GetString("SampleSingleData", resourceCulture);
            }
        }
        
        /// <summary>
        /// CancelError and CancelErrorReturn are separate resource entries, each looked up on its
        /// own; one can be present while the other is missing.
        /// </summary>
        internal static string CancelError {
            get {
                return ResourceManager.GetString("CancelError", resourceCulture);
            }
        }
        
        internal static string CancelErrorReturn {
            get {
                return ResourceManager.GetString("CancelErrorReturn", resourceCulture);
            }
        }
        
        internal static string CannotEstablishSAPConnection {
            get {
                return ResourceManager.GetString("CannotEstablishSAPConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key repeats the long property name verbatim, and the resource entry has to carry the
        /// same spelling, casing included.
        /// </summary>
        internal static string CannotOpenJobSForDataInputNoDestinationsHaveBeenDefinedSoFar {
            get {
                return ResourceManager.GetString("CannotOpenJobSForDataInputNoDestinationsHaveBeenDefinedSoFar", resourceCulture);
            }
        }
        
        internal static string CloseAndForwardCurrentJob {
            get {
                return ResourceManager.GetString("CloseAndForwardCurrentJob", resourceCulture);
            }
        }
        
        /// <summary>
        /// SapLearningDataProvider appends this text after two newlines to the connector's error
        /// message. The Yes/No answer to that box decides whether the provider keeps running.
        /// </summary>
        internal static string ContinuePolling {
            get {
                return ResourceManager.GetString("ContinuePolling", resourceCulture);
            }
        }
        
        internal static string DocumentNumber {
            get {
                return ResourceManager.GetString("DocumentNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// SapLearningDataProvider uses this as the caption of that same error message box.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string ErrorReturn {
            get {
                return ResourceManager.GetString("ErrorReturn", resourceCulture);
            }
        }
        
        /// <summary>
        /// It follows the same lookup rule as the other getters: no text is formatted or
        /// substituted here, and any placeholders in the resource text are left for the caller to
        /// fill.
        /// </summary>
        internal static string ErrorWhenTryingToLoadProjectMaybeItNeedsToBeUpdated {
            get {
                return ResourceManager.GetString("ErrorWhenTryingToLoadProjectMaybeItNeedsToBeUpdated", resourceCulture);
            }
        }
        
        internal static string ErrorWhileDeembeddingDatapool {
            get {
                return ResourceManager.GetString("ErrorWhileDeembeddingDatapool", resourceCulture);
            }
        }
        
        internal static string ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP {
            get {
                return ResourceManager.GetString("ErrorWhileTryingToGetInvoiceImageAndRecognitionResultsFromSAP", resourceCulture);
            }
        }
        
        internal static string ErrorWhileTryingToGetJobsFromSAP {
            get {
                return ResourceManager.GetString("ErrorWhileTryingToGetJobsFromSAP", resourceCulture);
            }
        }
        
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        internal static string IfYouWantToCancelInsteadAndPossiblyLooseChangesPressButtonNo {
            get {
                return ResourceManager.GetString("IfYouWantToCancelInsteadAndPossiblyLooseChangesPressButtonNo", resourceCulture);
            }
        }
        
        internal static string ImageFilesTifTifAllFiles {
            get {
                return ResourceManager.GetString("ImageFilesTifTifAllFiles", resourceCulture);
            }
        }
        
        internal static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        internal static string NoCurrentProject {
            get {
                return ResourceManager.GetString("NoCurrentProject", resourceCulture);
            }
        }
        
        internal static string OpenJob {
            get {
                return ResourceManager.GetString("OpenJob", resourceCulture);
            }
        }
        
        internal static string OpenTestFile {
            get {
                return ResourceManager.GetString("OpenTestFile", resourceCulture);
            }
        }
        
        internal static string PleaseSaveOrCancelCurrentJobInDataInputFirst {
            get {
                return ResourceManager.GetString("PleaseSaveOrCancelCurrentJobInDataInputFirst", resourceCulture);
            }
        }
        
        internal static string ProcessImage {
            get {
                return ResourceManager.GetString("ProcessImage", resourceCulture);
            }
        }
        
        internal static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        internal static string RejectError {
            get {
                return ResourceManager.GetString("RejectError", resourceCulture);
            }
        }
        
        internal static string RejectErrorReturn {
            get {
                return ResourceManager.GetString("RejectErrorReturn", resourceCulture);
            }
        }
        
        internal static string SAPLogin {
            get {
                return ResourceManager.GetString("SAPLogin", resourceCulture);
            }
        }
        
        internal static string SaveTheCurrentDocumentS {
            get {
                return ResourceManager.GetString("SaveTheCurrentDocumentS", resourceCulture);
            }
        }
        
        /// <summary>
        /// SubmitError, SubmitErrorCaption and SubmitErrorReturn are three distinct keys; a caller
        /// needing all three reads each property separately, and each read is a fresh lookup.
        /// </summary>
        internal static string SubmitError {
            get {
                return ResourceManager.GetString("SubmitError", resourceCulture);
            }
        }
        
        internal static string SubmitErrorCaption {
            get {
                return ResourceManager.GetString("SubmitErrorCaption", resourceCulture);
            }
        }
        
        internal static string SubmitErrorReturn {
            get {
                return ResourceManager.GetString("SubmitErrorReturn", resourceCulture);
            }
        }
        
        /// <summary>
        /// SapLearningDataProvider reads this once, in its constructor, and stores it in
        /// askOnClose. Later culture changes therefore do not update that stored prompt.
        /// </summary>
        internal static string SubmitTheCurrentDocument {
            get {
                return ResourceManager.GetString("SubmitTheCurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key differs from SubmitTheCurrentDocument only by the trailing S, so the two are
        /// separate entries and must not be confused when editing the resource file.
        /// </summary>
        internal static string SubmitTheCurrentDocumentS {
            get {
                return ResourceManager.GetString("SubmitTheCurrentDocumentS", resourceCulture);
            }
        }
        
        internal static string SubmitTheCurrentDocumentToSAPAndCloseTheApplication {
            get {
                return ResourceManager.GetString("SubmitTheCurrentDocumentToSAPAndCloseTheApplication", resourceCulture);
            }
        }
        
        /// <summary>
        /// SapLearningDataProvider.PollingText reads this on every access, so unlike the close
        /// prompt, the polling text follows the current culture.
        /// </summary>
        internal static string WaitingForData {
            get {
                return ResourceManager.GetString("WaitingForData", resourceCulture);
            }
        }
    }
}
