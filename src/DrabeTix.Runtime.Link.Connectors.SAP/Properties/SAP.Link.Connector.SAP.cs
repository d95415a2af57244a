using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP.Properties;
using SAP.Middleware.Connector;

namespace DrabeTix.Runtime.Link.Connectors.SAP.Properties
{
   /// <summary>
   ///   A strongly-typed resource class, for looking up localized strings, etc.
   /// </summary>
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   internal partial class Resources {
      /// <summary>
      /// This is created lazily by ResourceManager on first use and then shared by every lookup
      /// below.
      /// </summary>
      private static global::System.Resources.ResourceManager resourceMan;
      /// <summary>
      /// While this is null, lookups use the current thread's CurrentUICulture.
      /// </summary>
      private static global::System.Globalization.CultureInfo resourceCulture;
      
      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal Resources() {
      }
      
      /// <summary>
      ///   Returns the cached ResourceManager instance used by this class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager {
         get {
            // There is no lock here. Two threads racing on first use may each create a manager,
            // and the last assignment wins. Both managers read the same resources, so either one
            // is fine to keep.
            if (object.ReferenceEquals(resourceMan, null)) {
               // The base name must match the embedded .resources name. If the namespace or file
               // is renamed, every GetString call returns null instead of text.
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DrabeTix.Runtime.Link.Connectors.SAP.Properties.Resources", typeof(Resources).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }
      
      /// <summary>
      ///   Overrides the current thread's CurrentUICulture property for all
      ///   resource lookups using this strongly typed resource class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture {
         get {
            return resourceCulture;
         }
         set {
            resourceCulture = value;
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to A LINE .... MUST BE INSERTED IN THE ARCHIVELINK APPLICATION IN HIS TABLE (TABESTILE ON SAP SIDE) WITH CERTAIN VALUES, TO PERMIT A CORRECT TYPING OF THE DATA TYPE.
      ///(SEE DOCUMENTATION).
      ///
      ///.
      /// </summary>
      internal static string ALineIsMissingInTheApplicationTable {
         get {
            // GetString returns null when the key is missing for every culture in the fallback
            // chain. Callers that format or concatenate this text get no exception, just an empty
            // or broken message.
            return ResourceManager.GetString("ALineIsMissingInTheApplicationTable", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Name.
      /// </summary>
      internal static string ApplicationName {
         get {
            return ResourceManager.GetString("ApplicationName", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Argument must not be null.
      /// </summary>
      internal static string ArgumentConfigMustNotBeNull {
         get {
            return ResourceManager.GetString("ArgumentConfigMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Argument must not be null.
      /// </summary>
      internal static string ArgumentDocTypesMustNotBeNull {
         get {
            return ResourceManager.GetString("ArgumentDocTypesMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Argument must not be null.
      /// </summary>
      internal static string ArgumentResultFieldsMustNotBeNull {
         get {
            return ResourceManager.GetString("ArgumentResultFieldsMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Arguments (application name and application data) must not be null.
      /// </summary>
      internal static string ArgumentsApplicationNameAndApplicationDataMustNotBeNull {
         get {
            return ResourceManager.GetString("ArgumentsApplicationNameAndApplicationDataMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Arguments (data table and column names) must not be null.
      /// </summary>
      internal static string ArgumentsDataTableAndColNamesMustNotBeNull {
         get {
            return ResourceManager.GetString("ArgumentsDataTableAndColNamesMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to bad type for configuration.
      /// </summary>
      internal static string BadConfigurationType {
         get {
            return ResourceManager.GetString("BadConfigurationType", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to column name.
      /// </summary>
      internal static string ColumnName {
         get {
            return ResourceManager.GetString("ColumnName", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Column {0} not found in table defined for client system side.
      /// </summary>
      internal static string ColumnNotFoundInTable {
         get {
            return ResourceManager.GetString("ColumnNotFoundInTable", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Defined columns.
      /// </summary>
      internal static string CountOfDefinedColumns {
         get {
            return ResourceManager.GetString("CountOfDefinedColumns", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Returned columns.
      /// </summary>
      internal static string CountOfTableColumns {
         get {
            return ResourceManager.GetString("CountOfTableColumns", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Provided definition table.
      /// </summary>
      internal static string DefinedColumns {
         get {
            return ResourceManager.GetString("DefinedColumns", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Different count of columns between table and table definition.
      /// </summary>
      internal static string DifferentCountOfColumnsBetweenTableAndTableDefinition {
         get {
            return ResourceManager.GetString("DifferentCountOfColumnsBetweenTableAndTableDefinition", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Document length mismatch occurred.
      /// </summary>
      internal static string DocumentLengthMismatchOccurred {
         get {
            return ResourceManager.GetString("DocumentLengthMismatchOccurred", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Connection string must not be null or empty..
      /// </summary>
      internal static string ElementConfigConnectionStringMustNotBeNullOrEmpty {
         get {
            return ResourceManager.GetString("ElementConfigConnectionStringMustNotBeNullOrEmpty", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to enumeration value must not be null.
      /// </summary>
      internal static string EnumerationValueMustNotBeNullOrEmpty {
         get {
            return ResourceManager.GetString("EnumerationValueMustNotBeNullOrEmpty", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to FieldName must not be null or empty.
      /// </summary>
      internal static string FieldNameMustNotBeNullOrEmpty {
         get {
            return ResourceManager.GetString("FieldNameMustNotBeNullOrEmpty", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to LineIndex.
      /// </summary>
      internal static string LineIndex {
         get {
            return ResourceManager.GetString("LineIndex", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Name.
      /// </summary>
      internal static string Name {
         get {
            return ResourceManager.GetString("Name", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Data table must not be null.
      /// </summary>
      internal static string ParameterDataTableMustNotBeNull {
         get {
            return ResourceManager.GetString("ParameterDataTableMustNotBeNull", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Requested.
      /// </summary>
      internal static string Requested {
         get {
            return ResourceManager.GetString("Requested", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Returned.
      /// </summary>
      internal static string Returned {
         get {
            return ResourceManager.GetString("Returned", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Returned application name does not match requested application name..
      /// </summary>
      internal static string ReturnedApplicationNameDoesNotMatchRequestedApplicationName {
         get {
            return ResourceManager.GetString("ReturnedApplicationNameDoesNotMatchRequestedApplicationName", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to SAP-RFCTable column {0} not found in OCC table definition.
      /// </summary>
      internal static string SAPRFCTableColumnNotFoundInOCCTable {
         get {
            return ResourceManager.GetString("SAPRFCTableColumnNotFoundInOCCTable", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Table columns.
      /// </summary>
      internal static string TableColumns {
         get {
            return ResourceManager.GetString("TableColumns", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to TableName.
      /// </summary>
      internal static string TableName {
         get {
            return ResourceManager.GetString("TableName", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Type.
      /// </summary>
      internal static string Type {
         get {
            return ResourceManager.GetString("Type", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Type provided.
      /// </summary>
      internal static string TypeProvided {
         get {
            return ResourceManager.GetString("TypeProvided", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Type wanted.
      /// </summary>
      internal static string TypeWanted {
         get {
            return ResourceManager.GetString("TypeWanted", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to build ResultField.
      /// </summary>
      internal static string UnableToBuildResultField {
         get {
            return ResourceManager.GetString("UnableToBuildResultField", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to convert enumeration value.
      /// </summary>
      internal static string UnableToConvertEnumerationValue {
         get {
            return ResourceManager.GetString("UnableToConvertEnumerationValue", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to create ResultField from.
      /// </summary>
      internal static string UnableToCreateResultFieldFrom {
         get {
            return ResourceManager.GetString("UnableToCreateResultFieldFrom", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to create ResultField from.
      /// </summary>
      internal static string UnableToCreateResultFieldRow {
         get {
            return ResourceManager.GetString("UnableToCreateResultFieldRow", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to create uri by.
      /// </summary>
      internal static string UnableToCreateUriBy {
         get {
            return ResourceManager.GetString("UnableToCreateUriBy", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to deserialize FieldZone from value.
      /// </summary>
      internal static string UnableToDeserializeFieldZoneFromValue {
         get {
            return ResourceManager.GetString("UnableToDeserializeFieldZoneFromValue", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to get activities from SAP ({0}).
      /// </summary>
      internal static string UnableToGetActivitiesFromSAP {
         get {
            return ResourceManager.GetString("UnableToGetActivitiesFromSAP", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to return results.
      /// </summary>
      internal static string UnableToReturnResults {
         get {
            return ResourceManager.GetString("UnableToReturnResults", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Unable to split zone string into 5 parts.
      /// </summary>
      internal static string UnableToSplitZoneStringInto5Parts {
         get {
            return ResourceManager.GetString("UnableToSplitZoneStringInto5Parts", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to ValueName.
      /// </summary>
      internal static string Value {
         get {
            return ResourceManager.GetString("Value", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Value of rows-extfield must not be null or empty.
      /// </summary>
      internal static string ValueOfRowExtfieldMustNotBeNullOrEmpty {
         get {
            return ResourceManager.GetString("ValueOfRowExtfieldMustNotBeNullOrEmpty", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Zone must consist of exactly 6 parts separated by a colon..
      /// </summary>
      internal static string ZoneMustConsistOf {
         get {
            return ResourceManager.GetString("ZoneMustConsistOf", resourceCulture);
         }
      }
   }
}
namespace DrabeTix.Runtime.Link.Connectors.SAP
{
	/// <summary>
	/// This wraps one unit of archive work: a document to read, and optionally a work item to read
	/// or write. Every archive call is delegated to the owning SAPLink.
	/// </summary>
	public class SAPLinkActivity : ICustomActivity
   {
      private SAPLink link;
      private ActivityName activityName;
      private string documentId;
      private int activityRetryNr;
      private int documentLength;
      private System.Uri documentUri;
      private System.Uri inputWorkitemUri;
      private System.Uri outputWorkitemUri;

      private Dictionary<string, string> attributes;

      /// <summary>
      /// This constructor sets up a live activity. documentLength starts at 0 and is only filled in
      /// by ReadDocument.
      /// </summary>
      public SAPLinkActivity(SAPLink link, ActivityName activityName, string documentId, int activityRetryNr, System.Uri documentUri, System.Uri inputWorkitemUri, System.Uri outputWorkitemUri, Dictionary<string, string> attributes)
      {
         this.link = link;
         this.activityName = activityName;
         this.documentId = documentId;
         this.activityRetryNr = activityRetryNr;
         // Zero here means "not read yet". Serialize will write this 0 if it runs before
         // ReadDocument.
         this.documentLength = 0;
         this.documentUri = documentUri;
         this.inputWorkitemUri = inputWorkitemUri;
         this.outputWorkitemUri = outputWorkitemUri;
         this.attributes = attributes;
      }

      /// <summary>
      /// This constructor restores a serialized activity. It has no input work item URI and no
      /// attributes, so CanReadWorkitem is false and Attributes is null on the rebuilt object.
      /// </summary>
      public SAPLinkActivity(SAPLink link, ActivityName activityName, string documentId, int activityRetryNr,
          int documentLength, System.Uri documentUri, System.Uri outputWorkitemUri)
      {
         this.link = link;
         this.activityName = activityName;
         this.documentId = documentId;
         this.activityRetryNr = activityRetryNr;
         this.documentLength = documentLength;
         this.documentUri = documentUri;
         this.inputWorkitemUri = null;
         this.outputWorkitemUri = outputWorkitemUri;
         this.attributes = null;
      }

      public string DocumentId
      {
         get
         {
            return this.documentId;
         }
      }

      public ActivityName ActivityName
      {
         get
         {
            return this.activityName;
         }
      }

      /// <summary>
      /// Text for logs and traces. Once the documentId has been set, the label shows the activity
      /// name, the document id and the retry number, for example "SAPLink(X, DocumentId=42,
      /// ActivityRetryNr=1)".
      /// </summary>
      public string Label
      {
         get
         {
            return "SAPLink(" + this.activityName.ToString() + ", DocumentId=" + this.documentId + ", ActivityRetryNr=" + this.activityRetryNr.ToString() + ")";
         }
      }

      /// <summary>
      /// Each Can* flag only checks whether its URI was supplied. Callers should test the flag
      /// before calling the matching Read or Write method, because those methods pass the URI to
      /// SAPLink unchecked.
      /// </summary>
      public bool CanReadDocument
      {
         get
         {
            return this.documentUri != null;
         }
      }

      public bool CanReadWorkitem
      {
         get
         {
            return this.inputWorkitemUri != null;
         }
      }

      public bool CanWriteWorkitem
      {
         get
         {
            return this.outputWorkitemUri != null;
         }
      }

      public Dictionary<string, string> Attributes
      {
         get
         {
            return this.attributes;
         }
      }

      public SAPLink CustomLink
      {
         get
         {
            return this.link;
         }
      }

      /// <summary>
      /// The length is fetched before the stream is opened, so the value held for Serialize belongs
      /// to the same document. That means two archive round trips per read.
      /// </summary>
      public Stream ReadDocument(out string mimeType)
      {
         // The length is stored as a side effect of reading. It is the only place documentLength
         // changes after construction.
         this.documentLength = this.link.GetDocumentLenght(this.documentUri);
         return this.link.ReadFromArchive(this.documentUri, out mimeType);
      }

      /// <summary>
      /// inputWorkitemUri is null for activities built with the second constructor, including ones
      /// rebuilt from Serialize. Check CanReadWorkitem first.
      /// </summary>
      public Stream ReadWorkitem(out string mimeType)
      {
         return this.link.ReadFromArchive(this.inputWorkitemUri, out mimeType);
      }

      public RfcDestination GetDestination()
      {
         return link.GetDestination();
      }

      /// <summary>
      /// The documentId is passed along with the stream, so the written work item belongs to this
      /// activity's document.
      /// </summary>
      public void WriteWorkitem(Stream document, string mimeType)
      {
         this.link.CreateInArchive(this.outputWorkitemUri, document, mimeType, this.documentId);
      }

      /// <summary>
      /// This is a pass-through to the link. The activity name, document id and retry number are
      /// added from this instance, so callers supply only the payload.
      /// </summary>
      public void ReturnResults(ResultField[] resultFields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver)
      {
         this.link.ReturnResults(this.activityName, this.documentId, this.activityRetryNr, resultFields, zugferdFileStream, signaturesFileStream, zugver);
      }

      /// <summary>
      /// Only the name, id, retry number, length, document URI and output URI are persisted. The
      /// input work item URI and attributes are lost. To keep a real documentLength, serialize
      /// after ReadDocument.
      /// </summary>
      public string Serialize()
      {
         SAPLinkActivityUnit saplinkactivityunit = new SAPLinkActivityUnit(this.activityName, documentId, this.activityRetryNr, this.documentLength, this.documentUri, this.outputWorkitemUri);
         return saplinkactivityunit.SerializeToString();
      }
   }
}

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
	/// <summary>
	/// This is an activity whose data is already present: extraction result, full text, image and
	/// optional check result. It needs no archive URIs.
	/// </summary>
	public class CloudLinkActivity : SAPLinkActivity, ICloudLinkActivity
   {
      DataTable fulltext;
      DataTable result;
      DataTable checkresult;
      MemoryStream image;
      /// <summary>
      /// The regid parameter becomes DocumentId on the base. The regid property below is not set by
      /// this constructor.
      /// </summary>
      public CloudLinkActivity(SAPLink saplink, DataTable result, DataTable fulltext, byte[] image, string regid, DataTable ThumbnailImage, DataTable RenderedImage, DataTable checkResult = null)
         : base(saplink, ActivityName.ARCHIVE_PUT, regid, 0, 0, null, null)
      {
         this.result = result;
         this.fulltext = fulltext;
         this.checkresult = checkResult;
         // The bytes are copied into a stream owned by this object. A null image makes
         // image.Length throw here.
         this.image = new MemoryStream();
         this.image.Write(image, 0, image.Length);
         // The position is rewound so the first reader of Image starts at byte 0 rather than at
         // the end of the written data.
         this.image.Position = 0;
         // This is decided once, at construction. Assigning checkresult later in ReturnResults
         // does not update this flag.
         this.CheckAvailable = checkResult != null;

         this.ThumbnailImage = ThumbnailImage;
         this.RenderedImage = RenderedImage;
      }

      public DataTable FullText => fulltext;

      public DataTable Result => result;

      public DataTable CheckResult => checkresult;

      public MemoryStream Image => this.image;

      /// <summary>
      /// This is separate from DocumentId and stays null unless it is set explicitly.
      /// </summary>
      public string regid { get; set; }

      public bool CheckAvailable { get; set; }

      public bool Adhoc { get; set; }

      public DataTable RenderedImage { get; set; }

      public DataTable ThumbnailImage { get; set; }

      public CloudProfileData CloudProfileData { get; set; }

      /// <summary>
      /// The link is called first. If it throws, checkresult keeps its previous value. Only after a
      /// successful return is CheckResult replaced with the tables that were sent.
      /// </summary>
      public void ReturnResults(string regid, DataTable results, int status, RejectReason rejectreason, DataTable checkresults)
      {
         this.CustomLink.ReturnResults(regid, results, status, rejectreason, checkresults);
         this.checkresult = checkresults;
      }
   }
}
