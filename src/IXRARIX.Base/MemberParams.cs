/*
 * Holds the shared string constants and static values that act as keys and codes: content
 * identifiers, action and reply ids, MIME types and file extensions, configuration keys, metadata
 * field names, log texts, scenario codes and ready-made Error objects. None of the members
 * computes anything. The const members are copied into each assembly that references them when
 * that assembly is compiled. The static fields (the encoding, the scenario array and the Error
 * instances) are read at run time, and every caller in the process shares the same objects.
 * Changing a const therefore needs the dependent assemblies rebuilt, while changing a static field
 * takes effect at once everywhere.
 */
using System;
using System.Linq;
using System.Text;

namespace IXRARIX.Base
{
    /// <summary>
    /// Has only const and static members, so an instance has nothing of its own and members are
    /// reached through the type name.
    /// </summary>
    public class MemberParams
    {
        /// <summary>
        /// Public, static and not readonly, so assigning another Encoding here changes it for every
        /// later reader in the process. Encoding.UTF8 is the instance whose GetPreamble returns the
        /// UTF-8 byte order mark; GetBytes output does not include it.
        /// </summary>
        public static System.Text.Encoding defaultEncoding = System.Text.Encoding.UTF8;

        // Identifier for accessing to content
        public const string contentIdentifierPrefix = "extraction";
        /// <summary>
        /// Each identifier is its own literal and acts as a lookup key, so two members with the
        /// same text would collide; the result group uses three separate keys to tell whole, layout
        /// and field results apart.
        /// </summary>
        public const string trigramContentIdentifier = "TrigramList";
        public const string selectorContentIdentifier = "SelectorList";
        public const string imageContentIdentifier = "Image";
        public const string metadataContentIdentifier = "Metadata";
        public const string documentContentIdentifier = "Document";
        public const string repositoryContentIdentifier = "Repository";
        public const string resultContentIdentifier = "Result";
        public const string resultLayoutContentIdentifier = "LayoutResult";
        public const string resultFieldContentIdentifier = "FieldResult";

        public const string fulltextContentIdentifier = "Fulltext";

        public const string feedbackContentIdentifier = "Feedback";
        public const string configContentIdentifier = "Configuration";
        public const string dataContentIdentifier = "Data";

        /// <summary>
        /// These keys use lower camel case while the content identifiers above use Pascal case; an
        /// ordinal comparison treats the two casings as different keys, so the exact spelling
        /// matters.
        /// </summary>
        public const string layoutIDIdentifier = "layoutId";
        public const string renderPageContentIdentifier = "renderedPage";
        public const string renderThumbContentIdentifier = "renderedThumbnail";


        public const string cultureInfoSAPName = "login-SAP";

        // Product identifier
        public const string IESProductName = "Information Extraction Service";
        /// <summary>
        /// As a const, this text is baked into referencing assemblies at their compile time, so an
        /// assembly that is not rebuilt keeps reporting the old value.
        /// </summary>
        public const string IESProductVersion = "16.7";
        public const string IESProductNameShort = "IES";
        public const string IESProductNameWithoutBlanks = "InformationExtractionService";
        public const string IEEProductNameWithoutBlanks = "InformationExtractionEngine";

        // Ids for load manager part
        public const string clusterClientIdentifiersVIM = "sVIMCloudServer";
        public const string clusterClientIdentifierIES = "IESServer";

        /// <summary>
        /// The unsuffixed pair and the pair ending in Cloud are two parallel sets of operation type
        /// and service type. LoadManagerServiceType has the same text as
        /// IEEProductNameWithoutBlanks, but they are separate constants, so editing one leaves the
        /// other unchanged.
        /// </summary>
        public const string LoadManagerOperationTypeName = "IESReco";
        public const string LoadManagerServiceType = "InformationExtractionEngine";

        public const string LoadManagerOperationTypeNameCloud = "IES";
        public const string LoadManagerServiceTypeCloud = "IES.Runtime.InformationExtractionEngine";

        /// <summary>
        /// operationLabelConfig and operationLabelLearn share their text with
        /// configContentIdentifier and feedbackContentIdentifier, yet they are independent
        /// constants.
        /// </summary>
        public const string operationLabelReco = "Extraction";
        public const string operationLabelConfig = "Configuration";
        public const string operationLabelLearn = "Feedback";
        public const string operationLabelOther = "OtherOperation";

        /// <summary>
        /// The prefix ends in an underscore, so prepending it to a field name such as Amount gives
        /// Custom_Amount; both namespace values are lower case.
        /// </summary>
        public const string customFieldPrefix = "Custom_";
        public const string customNamespace = "custom";
        public const string scenarioNamespace = "scenario";

        // Ids for repository and result mime types
        public const string repContentMimeTypeJson = "application/json";
        public const string repContentMimeType = "application/xml";
        public const string repContentFileExtension = "xml";
        public const string repContentMimeTypeCompress = "application/zip";
        public const string repContentFileExtensionCompress = "zip";
        public const string repContentFileEncodingCompress = "gzip";
        public const string repContentMimeTypePdf = "application/pdf";
        public const string repContentMimeTypeJpg = "image/jpeg";
        public const string repContentMimeTypePng = "image/png";
        public const string repContentFileExtensionJpg = "jpg";
        public const string repContentFileExtensionPng = "png";
        public const string repContentMimeTypeStream = "application/octet-stream";

        /// <summary>
        /// Unlike the two short lower-case values beside it, repConnMssqlDirect holds text equal to
        /// its own member name.
        /// </summary>
        public const string repConnHttp = "http";
        public const string repConnMssql = "mssql";
        public const string repConnMssqlDirect = "repConnMssqlDirect";

        public const string repLayoutGetIdentifier = "GetLayout";
        public const string repLayoutSetIdentifier = "SetLayout";

        // Identifiers for RepositoryAgent interface as well assignments to configs and tables
        public const string layoutMethodName = "DoLayout";
        public const string fieldsMethodName = "DoFields";
        public const string applicationMethodName = "DoApplication";

        public const string documentParamsName = "DocumentParams";
        public const string repositoryParamsName = "RepositoryParams";

        public const string feedbackParamsName = "FeedbackParams";

        public const string configParamsName = "ConfigParams";

        /// <summary>
        /// Built from const fields declared further down. This works at any position because const
        /// values are fixed at compile time and do not depend on the order of static
        /// initialization. The array holds five codes: travel, the two invoice steps and the two
        /// sales order steps; the other scenario constants are not in it. It is a public mutable
        /// array, so a caller can replace it or overwrite its elements for the whole process.
        /// </summary>
        public static string[] ocrScenarios = new string[] { ocrScenarioTravel,   ocrScenarioInvoiceStep1, ocrScenarioInvoiceStep2, ocrScenarioSalesOrder, ocrScenarioSalesOrderStep2 };

        // Ids for OCR Services, MUST be identical to content list object names
        public const string actionIdExtract = "extract";
        public const string actionIdFeedback = "feedback";
        public const string actionIdPing = "ping";

        /// <summary>
        /// Requests and replies use separate ids; for example, get_profile_data is answered under
        /// return_profile_data. The create, delete and alter profile ids have the same text as the
        /// repository profile actions further down.
        /// </summary>
        public const string actionIdGetProfileData = "get_profile_data";
        public const string returnIdGetProfileData = "return_profile_data";
        public const string actionIdCreateProfile = "create_profile";
        public const string actionIdDeleteProfile = "delete_profile";
        public const string actionIdAlterProfile = "alter_profile";

        public const string actionIdGetSnapshotInfo = "get_snapshot_info";
        public const string returnIdGetSnapshotInfo = "return_snapshot_info";
        public const string actionIdSetSnapshotData = "set_snapshot_data";
        public const string actionIdGetSnapshotData = "get_snapshot_data";
        public const string returnIdGetSnapshotData = "return_snapshot_data";

        /// <summary>
        /// The create and get layout ids have the same text as actionIdRepositorySetLayouts and
        /// actionIdRepositoryGetLayouts. A C# switch cannot use both members of such a pair as case
        /// labels, because duplicate constant labels do not compile.
        /// </summary>
        public const string actionIdSetLayoutIds = "create_layouts";
        public const string actionIdGetLayoutIds = "get_layouts";
        public const string returnIdGetLayoutIds = "return_layouts";

        public const string actionIdCreateWebImages = "create_web_images";
        public const string actionIdResetModelData = "reset_model_data";

        public const string actionIdGetSystemInfo = "get_system_info";
        public const string actionIdGetTraceFiles = "get_trace_files";
        /// <summary>
        /// These reply ids are single camel-case words rather than the return_ prefixed snake case
        /// used by the profile, snapshot and layout replies.
        /// </summary>
        public const string returnIdGetTraceFiles = "traceFiles";
        public const string returnIdGetSystemInfo = "systemInfo";
        public const string returnIdWebConfig = "webConfig";

        public const string actionIdRepositorySetModel = "set_model_data";
        public const string actionIdRepositoryGetModel = "get_model_data";
        public const string actionIdReqositoryDeleteModel = "delete_model_data";

        public const string actionIdRepositoryCreateProfile = "create_profile";
        public const string actionIdRepositoryGetProfile = "get_profile";
        public const string actionIdRepositoryGetAllProfileIds = "get_all_profile_ids";
        public const string actionIdRepositoryDeleteProfile = "delete_profile";
        public const string actionIdRepositoryAlterProfile = "alter_profile";

        public const string actionIdRepositorySetTemp = "set_temp_data";
        public const string actionIdRepositoryGetTemp = "get_temp_data";
        public const string actionIdRepositoryDeleteTemp = "delete_temp_data";
        public const string actionIdRepositoryDeleteTempByDate = "delete_temp_by_date";

        public const string actionIdRepositorySetLayout = "create_layout";
        public const string actionIdRepositorySetLayouts = "create_layouts";
        /// <summary>
        /// The single-layout lookup is search_layout rather than a get_ form, while the plural
        /// lookup uses get_layouts.
        /// </summary>
        public const string actionIdRepositoryGetLayout = "search_layout";
        public const string actionIdRepositoryGetLayouts = "get_layouts";

        public const string actionIdRepositoryGetSnapshotInfo = "get_snapshot_info";
        public const string actionIdRepositorySetSnapshotData = "set_snapshot_data";
        public const string actionIdRepositoryGetSnapshotData = "get_snapshot_data";

        public const string actionIdRepositoryExportData = "export_data";
        public const string actionIdRepositoryImportData = "import_data";

        /// <summary>
        /// Each value is an extraction option name; the image attachment option is the bare word
        /// attachment rather than an include_ name like its neighbours.
        /// </summary>
        public const string extractOptionIncludeFulltext = "include_fulltext";
        public const string extractOptionIncludeImgData = "include_image_data";
        public const string extractOptionIncludeImgAttachment = "attachment";
        public const string extractOptionRenderPages = "render_pages";
        public const string extractOptionExtractLineItems = "extract_line_items";

        public const string actionIdRepositoryDeleteLearningData = "delete_all_trained_data";

        public const string actionIdSendHttp = "send_http";
        public const string actionIdExportStatistics = "get_statistics";
        public const string actionIdDeleteStatistics = "delete_statistics";

        /// <summary>
        /// Five part names, one per kind of content carried: request, response, image, feedback and
        /// blob.
        /// </summary>
        public const string contentDispositionNameRequest = "request";
        public const string contentDispositionNameResponse = "response";
        public const string contentDispositionNameImage = "image";
        public const string contentDispositionNameFeedback = "feedback";
        public const string contentDispositionNameBlob = "blob";

        // Ids for configuration settings in queue and repository
        public const string configResultAddFulltext = "AddFulltextDataToResult";
        public const string configResultCompressMultipart = "CompressMultipartResponse";
        public const string configResultSendExternalProcess = "SendResponseInExternalProcess";
        public const string configRepositoryMSSQLDatabase = "RepositoryMSSQLDatabase";
        public const string configRepositoryConnectionString = "RepositoryTestParamConnection";
        public const string configResultStoreToFolderOnly = "StoreResultDataToFolderOnly";
        public const string configReadNFirstPages = "read_first_n_pages";
        public const string configReadNLastPages = "read_last_n_pages";
        public const string configEtextMode = "etext";

        // metadata url parameter field names
        public const string metadataUrlVersionId = "pVersion";
        public const string metadataUrlClientId = "sap-client";

        // metadata request parameter field names
        public const string metadataBasicRequestId = "request_id";
        public const string metadataBasicSessionId = "session_id";
        public const string metadataBasicActionId = "action_id";

        // metadata query parameter field names
        public const string metadataRequestId = "callbackId";
        public const string metadataCallbackUrl = "callbackUrl";
        public const string metadataOcrQuality = "ocrQuality";
        public const string metadataProcessType = "processType";
        public const string metadataWorkflowStep = "workflowStep";

        public const string metadataImageId = "imageId";
        public const string metadataEndOfSession = "endOfSession";

        // callback model identification
        public const string callbackModelName = "sVIMCloudReco";
        public const string callbackModelNameConcur = "ConcurOcrCallbackAPI";


        public const string callbackModelVersion = "1.0";

        /// <summary>
        /// Each Error is a single shared static instance set up with an object initializer, so its
        /// properties have setters. A caller that changes Id, Message or Identifier on one of them
        /// changes it for every later user in the process. Ids 101 to 113 cover request validation.
        /// </summary>
        public static Error requestMetadataError = new Error { Id = "101", Message = "Invalid or missing metadata information 'Name' or 'Version'" };
        public static Error requestIdentifierError = new Error { Id = "102", Message = "Invalid or missing content identifier 'Name'" };
        public static Error requestImageNoError = new Error { Id = "103", Message = "Invalid no. of images" };
        public static Error requestImageSizeError = new Error { Id = "104", Message = "Invalid image size" };
        public static Error requestCallbackUrlError = new Error { Id = "105", Message = "Callback URL is not valid" };
        public static Error requestWorkflowIdentifierError = new Error { Id = "106", Message = "Invalid or missing metadata information 'WorkflowStep'" };
        public static Error requestUndefinedError = new Error { Id = "107", Message = "undefined Error" };
        /// <summary>
        /// Identifier is set to the action_id and pVersion constants, naming the request field the
        /// error refers to; the other validation errors in this group leave it unset.
        /// </summary>
        public static Error requestUnsupportedActionError = new Error { Id = "108", Message = "unsupported or missing action identifier" , Identifier = metadataBasicActionId };
        public static Error requestUnsupportedVersionError = new Error { Id = "109", Message = "unsupported or missing version", Identifier = metadataUrlVersionId };
        public static Error requestBasicMetadataError = new Error { Id = "110", Message = "Invalid or missing metadata information" };

        public static Error requestFormattingError = new Error { Id = "111", Message = "Data Model not valid" };
        public static Error requestFeedbackError = new Error { Id = "112", Message = "Feedback data is missing or invalid" };
        public static Error requestProfileError = new Error { Id = "113", Message = "Profile data is missing or invalid" };

        public static Error requestSynchronSuccess = new Error { Id = "202", Message = "Accepted" };
        public static Error requestAsynchronSuccess = new Error { Id = "200", Message = "OK" };

        /// <summary>
        /// These reuse standard HTTP status codes as Id strings, each with its usual reason phrase
        /// as the Message.
        /// </summary>
        public static Error requestHttp400Error = new Error { Id = "400", Message = "Bad Request" };
        public static Error requestHttp409Error = new Error { Id = "409", Message = "Conflict" };
        public static Error requestHttp500Error = new Error { Id = "500", Message = "Internal Server Error" };
        public static Error requestHttp501Error = new Error { Id = "501", Message = "Not Implemented" };
        public static Error requestHttp503Error = new Error { Id = "503", Message = "Service Unavailable" };

        /// <summary>
        /// Here Identifier holds descriptive text rather than a field name, and ocrOtherError sets
        /// no Identifier.
        /// </summary>
        public static Error ocrTimeoutError = new Error { Id = "201", Message = "OCR Timeout - you may send the request later", Identifier = "Operation proxy timed out" };
        public static Error ocrImageError = new Error { Id = "202", Message = "OCR Image error - please do not resend the image", Identifier = "Splitter" };
        public static Error ocrOtherError = new Error { Id = "203", Message = "Undefined OCR error" };

        // background IES application information 
        public const string callbackModelCreated = "IESServiceREST";
        public const string callbackModelUpdated = "IESEngine";

        /// <summary>
        /// Fixed log texts for the stages of a request, from receipt through the job to sending the
        /// response.
        /// </summary>
        public const string traceImported = "Request received having basic data";
        public const string traceReceivedContent = "Action request";
        public const string traceWorkitemInfo = "Request details";
        public const string traceStartOcr = "Starting job";
        public const string traceEndOcr = "Job finished";
        public const string traceExporting = "Sending result data";
        public const string traceExported = "Response has been successful";
        public const string traceExportFailed = "Response has NOT been successful";

        public const string traceSendSynchron = "Sending result data with service response";
        public const string traceSendAsynchron = "Adding result structure to content list";

        /// <summary>
        /// Each of these texts ends in a space, so a value can be appended directly; appending 42
        /// to traceRepositoryResponse gives "Response received from Repository call 42".
        /// </summary>
        public const string traceRepositoryMetadata = "Repository metadata param ";
        public const string traceRepositoryContent = "Repository content structure ";
        public const string traceRepositoryResponse = "Response received from Repository call ";

        // OCR Scenario identifier
        public const string ocrScenarioTravel = "TRAVEL";
        public const string ocrScenarioInvoiceStep1 = "PS08_INVOICE_PARTNER";
        public const string ocrScenarioInvoiceStep2 = "PS08_INVOICE_FIELDS";
        public const string ocrScenarioInvoiceValidation = "PS08_INVOICE";
        public const string ocrScenarioSalesOrder = "PS02_ORDER";
        public const string ocrScenarioSalesOrderStep2 = "PS02_ORDER_STEP2";
        public const string ocrScenarioDeliveryNote = "PS01_DELIVERY";
        public const string ocrScenarioDeliveryNoteStep2 = "PS01_DELIVERY_STEP2";
        public const string ocrScenarioOrderConfirmation = "PS09_ORDERCONF";
        public const string ocrScenarioOrderConfirmationStep2 = "PS09_ORDERCONF_STEP2";
        public const string ocrScenarioRemittanceAdvice = "PS07_REMITTANCE";
        public const string ocrScenarioRemittanceAdviceStep2 = "PS07_REMITTANCE_STEP2";
        public const string ocrScenarioIncomingQuotation = "PS10_QUOTATION";
        public const string ocrScenarioCustom = "PF11_CUSTOM";
        public const string ocrScenarioCustomStep2 = "PF11_CUSTOM_STEP2";
        public const string ocrScenarioOCCInvoice = "OCC_INVOICE";
        public const string ocrScenarioKnowledgeService_EL = "KS_ENTITYLINKER";
        public const string ocrScenarioKnowledgeService_SE = "KS_STRONGINDICATOR_EXTRACTOR";
        /// <summary>
        /// Expression-bodied and without a setter, so each access reads
        /// FormatInterpretationList.formatInterpretationList at that moment rather than capturing
        /// it once when this type is initialized.
        /// </summary>
        public static string[] formatInterpretationList => FormatInterpretationList.formatInterpretationList;
    }
}
