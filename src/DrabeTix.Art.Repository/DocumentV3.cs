/*
 * Holds one document record as a mutable value object. It carries the document's numeric keys
 * (document, template, category, application, mandant), descriptive strings, a list of FieldV3_2
 * entries and a compiled byte image. It also tracks usage, which neither constructor sets. Strings
 * start empty and every property setter turns null into empty, but the full constructor stores its
 * arguments unchanged. Clone makes an independent copy: each field is cloned and the byte array is
 * copied, so edits to the copy's fields or image leave the source untouched. The field list is
 * hidden from COM and is reached there through FieldsCount, GetField, AddField and ClearFields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Documents
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("E58ACAEE-CC37-4a7b-8EF9-86E17346F8E5")]
	public class DocumentV3 : ICloneable {
		internal int documentId;
		internal int templateId;
		internal int version;
		internal int categoryId;
		internal int applicationId;
		internal int mandantId;
		/// <summary>
		/// Every string field defaults to empty, so a document built with the parameterless
		/// constructor returns no null from its getters unless a null is later passed to the full
		/// constructor or written to the internal field directly.
		/// </summary>
		internal string name = String.Empty;
		internal string state = String.Empty;
		internal string documentType = String.Empty;
		internal string extractionType = String.Empty;
		internal string feedbackType = String.Empty;
		internal string feedbackStateType = String.Empty;
		internal string creationDate = String.Empty;
		internal string feedbackDate = String.Empty;
		internal string description = String.Empty;
		internal string categoryName = String.Empty;
		internal string applicationName = String.Empty;
		internal string mandantName = String.Empty;
		/// <summary>
		/// Starts as an empty list rather than null, which FieldsCount, AddField and ClearFields
		/// depend on because none of them checks for null.
		/// </summary>
		internal List<FieldV3_2> fields = new List<FieldV3_2>();
		/// <summary>
		/// A zero-length array by default so that Clone, which calls compiled.Clone(), has a
		/// non-null array to copy.
		/// </summary>
		internal byte[] compiled = new byte[0];
		/// <summary>
		/// Usage tracking is private and set by neither constructor; it changes only through
		/// LastUsage and UsageCount or by being copied in Clone. A null lastUsage means no use has
		/// been recorded.
		/// </summary>
		private DateTime? lastUsage = null;
		private int usageCount = 0;


		/// <summary>
		/// ctor
		/// </summary>
		public DocumentV3() {
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="documentId">Dokument-Id</param>
		/// <param name="name">Name</param>
		/// <param name="state">Status</param>
		/// <param name="templateId">Template-Id</param>
		/// <param name="documentType">Dokumenttyp</param>
		/// <param name="extractionType">Erkennungstyp</param>
		/// <param name="feedbackType">Rueckmeldungstyp</param>
		/// <param name="feedbackStateType">Rueckmeldungsstatustyp</param>
		/// <param name="creationDate">Erzeugungszeitpunkt</param>
		/// <param name="feedbackDate">Rueckmeldezeitpunkt</param>
		/// <param name="version">Version</param>
		/// <param name="description">Bescheibung</param>
		/// <param name="categoryId">Category-Id</param>
		/// <param name="categoryName">Kategoriename</param>
		/// <param name="applicationId">Anwendung-Id</param>
		/// <param name="applicationName">Anwendungsname</param>
		/// <param name="mandantId">Mandant-Id</param>
		/// <param name="mandantName">Mandantname</param>
		/// <param name="fields">Felder</param>
		/// <param name="compiled">Compiled Image</param>
		public DocumentV3(int documentId, string name, string state, int templateId, string documentType, string extractionType, string feedbackType, string feedbackStateType, string creationDate, string feedbackDate, int version, string description, int categoryId, string categoryName, int applicationId, string applicationName, int mandantId, string mandantName, List<FieldV3_2> fields, byte[] compiled) {
			// Arguments are stored as given, so a null string stays null here, unlike the property
			// setters, which replace null with empty.
			this.documentId = documentId;
			this.name = name;
			this.state = state;
			this.templateId = templateId;
			this.documentType = documentType;
			this.extractionType = extractionType;
			this.feedbackType = feedbackType;
			this.feedbackStateType = feedbackStateType;
			this.creationDate = creationDate;
			this.feedbackDate = feedbackDate;
			this.version = version;
			this.description = description;
			this.categoryId = categoryId;
			this.categoryName = categoryName;
			this.applicationId = applicationId;
			this.applicationName = applicationName;
			this.mandantId = mandantId;
			this.mandantName = mandantName;
			// A null list is replaced with an empty one. A non-null list is kept by reference, so
			// later changes the caller makes to that list show up in this document.
			this.fields = (fields != null) ? fields : new List<FieldV3_2>();
			// Stored without a null check; Clone needs this to be non-null because it calls
			// compiled.Clone().
			this.compiled = compiled;
		}


		#region ICloneable Members
		/// <summary>
		/// Duplikat
		/// </summary>
		/// <returns>Duplikat</returns>
		public object Clone() {
			// Copies member by member so the field list and the byte array get new instances. Ints
			// are copied as values and strings are immutable, so sharing them cannot carry edits
			// from one copy to the other.
			DocumentV3 ret = new DocumentV3();
			ret.documentId = documentId;
			ret.name = name;
			ret.state = state;
			ret.templateId = templateId;
			ret.documentType = documentType;
			ret.extractionType = extractionType;
			ret.feedbackType = feedbackType;
			ret.feedbackStateType = feedbackStateType;
			ret.creationDate = creationDate;
			ret.feedbackDate = feedbackDate;
			ret.version = version;
			ret.description = description;
			ret.categoryId = categoryId;
			ret.categoryName = categoryName;
			ret.applicationId = applicationId;
			ret.applicationName = applicationName;
			ret.mandantId = mandantId;
			ret.mandantName = mandantName;
			// The new list is sized to the source count and filled with a clone of each FieldV3_2,
			// so adding, removing or editing fields on one document does not affect the other.
			// Each entry must be non-null, since Clone is called on it.
			ret.fields = new List<FieldV3_2>(fields.Count);
			foreach (FieldV3_2 field in fields)
				ret.fields.Add((FieldV3_2)field.Clone());
			// Array.Clone copies the bytes into a new array of the same length; for example, a
			// 1024-byte image yields a separate 1024-byte array.
			ret.compiled = (byte[])compiled.Clone();
			// Usage data is copied as well, so a clone starts with the same count and timestamp as
			// its source.
			ret.lastUsage = lastUsage;
			ret.usageCount = usageCount;

			return ret;
		}
		#endregion


		/// <summary>
		/// Dokument-Id
		/// </summary>
		public int DocumentId {
			get {
				return documentId;
			}
			set {
				documentId = value;
			}
		}


		/// <summary>
		/// Name
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				// Null becomes empty, the same rule that every string setter of this class
				// follows.
				name = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Status
		/// </summary>
		public string State {
			get {
				return state;
			}
			set {
				state = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Template-Id
		/// </summary>
		public int TemplateId {
			get {
				return templateId;
			}
			set {
				templateId = value;
			}
		}


		/// <summary>
		/// Dokumenttyp
		/// </summary>
		public string DocumentType {
			get {
				return documentType;
			}
			set {
				documentType = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Erkennungstyp
		/// </summary>
		public string ExtractionType {
			get {
				return extractionType;
			}
			set {
				extractionType = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Rueckmeldungstyp
		/// </summary>
		public string FeedbackType {
			get {
				return feedbackType;
			}
			set {
				feedbackType = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Rueckmeldungsstatustyp
		/// </summary>
		public string FeedbackStateType {
			get {
				return feedbackStateType;
			}
			set {
				feedbackStateType = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Erzeugungszeitpunkt
		/// </summary>
		public string CreationDate {
			get {
				return creationDate;
			}
			set {
				// The date is held as text with no parsing or format check; any string is
				// accepted, and null becomes empty.
				creationDate = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Rueckmeldezeitpunkt
		/// </summary>
		public string FeedbackDate {
			get {
				return feedbackDate;
			}
			set {
				feedbackDate = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Version
		/// </summary>
		public int Version {
			get {
				return version;
			}
			set {
				version = value;
			}
		}


		/// <summary>
		/// Beschreibung
		/// </summary>
		public string Description {
			get {
				return description;
			}
			set {
				description = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Category-Id
		/// </summary>
		public int CategoryId {
			get {
				return categoryId;
			}
			set {
				categoryId = value;
			}
		}


		/// <summary>
		/// Kategoriename
		/// </summary>
		public string CategoryName {
			get {
				return categoryName;
			}
			set {
				categoryName = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Anwendung-Id
		/// </summary>
		public int ApplicationId {
			get {
				return applicationId;
			}
			set {
				applicationId = value;
			}
		}


		/// <summary>
		/// Anwendungsname
		/// </summary>
		public string ApplicationName {
			get {
				return applicationName;
			}
			set {
				applicationName = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Mandant-Id
		/// </summary>
		public int MandantId {
			get {
				return mandantId;
			}
			set {
				mandantId = value;
			}
		}


		/// <summary>
		/// Mandantname
		/// </summary>
		public string MandantName {
			get {
				return mandantName;
			}
			set {
				mandantName = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Zeitpunkt der letzten Benutzung
		/// </summary>
		public DateTime? LastUsage {
			get {
				return lastUsage;
			}
			set {
				lastUsage = value;
			}
		}


		/// <summary>
		/// Anzahl der Benutzungen
		/// </summary>
		public int UsageCount {
			get {
				return usageCount;
			}
			set {
				usageCount = value;
			}
		}


		/// <summary>
		/// Felder
		/// </summary>
		[ComVisibleAttribute(false)]
		public List<FieldV3_2> Fields {
			get {
				// Returns the live list, not a copy, so callers can add or remove fields directly.
				// The internal setter substitutes an empty list for null.
				return fields;
			}
			internal set {
				fields = (value != null) ? value : new List<FieldV3_2>();
			}
		}


		/// <summary>
		/// Anzahl der Felder
		/// </summary>
		/// <returns>Anzahl der Felder</returns>
		public int FieldsCount() {
			return fields.Count;
		}


		/// <summary>
		/// Alle Felder loeschen
		/// </summary>
		public void ClearFields() {
			// Empties the current list in place. A list that a caller handed to the constructor is
			// emptied too, since it is the same instance.
			fields.Clear();
		}


		/// <summary>
		/// Feld hinzufuegen
		/// </summary>
		/// <param name="field">Feld</param>
		public void AddField(FieldV3_2 field) {
			// Has no null or duplicate check: a null or repeated field is appended as given, and
			// GetField returns it at its position.
			fields.Add(field);
		}


		/// <summary>
		/// Feld holen
		/// </summary>
		/// <param name="index">Feldindex</param>
		/// <returns>Feld</returns>
		public FieldV3_2 GetField(int index) {
			// Checks for a null list, which the constructor and the Fields setter never store.
			if (fields == null)
				throw new InvalidOperationException("Fields-Array is null");
			// Valid indexes run from 0 to Count-1. With 3 fields, index 2 is the last one, and
			// index 3 or -1 throws ArgumentOutOfRangeException.
			if ((index < 0) || (index >= fields.Count))
				throw new ArgumentOutOfRangeException("index");

			return fields[index];
		}


		/// <summary>
		/// Compiled Image
		/// </summary>
		public byte[] Compiled {
			get {
				return compiled;
			}
			set {
				// Accepts any array, including null, and keeps the reference; Clone then needs a
				// non-null value here.
				compiled = value;
			}
		}
	}
}
