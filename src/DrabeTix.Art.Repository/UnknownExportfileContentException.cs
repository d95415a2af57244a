using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Ausnahme, wenn ein enthaltenes Element im Dump unbekannt ist
	/// </summary>
	[Serializable]
	public class UnknownExportfileContentException : Exception, ISerializable {
		/// <summary>
		/// Never null in the shown constructors except when null is passed explicitly. Message
		/// reads its Length.
		/// </summary>
		private string fileName;


		/// <summary>
		/// Ctor: Neue UnknownExportfileContentException erstellen.
		/// </summary>
		public UnknownExportfileContentException() {
			// Empty means "no file name", so Message does not append the ", Filename:" suffix.
			fileName = String.Empty;
		}


		/// <summary>
		/// Ctor: Neue UnknownExportfileContentException erstellen.
		/// </summary>
		/// <param name="message">Fehlermeldung</param>
		public UnknownExportfileContentException(string message)
			: base(message) {
			fileName = String.Empty;
		}


		/// <summary>
		/// Ctor: Neue UnknownExportfileContentException erstellen.
		/// </summary>
		/// <param name="message">Fehlermeldung</param>
		/// <param name="innerException">Vorausgegangene Ausnahme</param>
		public UnknownExportfileContentException(string message, Exception innerException)
			: base(message, innerException) {
			fileName = String.Empty;
		}


		/// <summary>
		/// Ctor: Neue UnknownExportfileContentException erstellen.
		/// </summary>
		/// <param name="message">Fehlermeldung</param>
		/// <param name="fileName">Name, der den Fehler verursacht</param>
		public UnknownExportfileContentException(string message, string fileName)
			: base(message) {
			this.fileName = fileName;
		}


		/// <summary>
		/// Ctor: Neue UnknownExportfileContentException erstellen.
		/// </summary>
		/// <param name="info">Info</param>
		/// <param name="context">Context</param>
		protected UnknownExportfileContentException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			if (info == null)
				throw new ArgumentNullException("info");

			// The key must match the one written in GetObjectData, or deserialization throws.
			fileName = info.GetString("Filename");
		}


		/// <summary>
		/// Serialisierung
		/// </summary>
		/// <param name="info">Info</param>
		/// <param name="context">Context</param>
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Filename", fileName);

			// The base class adds its own entries. The "Filename" entry sits beside them in the
			// same SerializationInfo.
			base.GetObjectData(info, context);
		}


		/// <summary>
		/// detail message
		/// </summary>
		public override string Message {
			get {
				// Example: message "bad entry" with fileName "a.xml" gives "bad entry, Filename:
				// a.xml". With an empty fileName only "bad entry" comes back.
				string baseMessage = base.Message;
				if (fileName.Length > 0)
					baseMessage += ", Filename: " + fileName;
				return baseMessage;
			}
		}


		/// <summary>
		/// Filename, which caused this exception
		/// </summary>
		public string FileName {
			get {
				return fileName;
			}
		}
	}
}
