using System;
using DrabeTix.Runtime.Link;


namespace DrabeTix.Runtime.Link.Connectors.SAP
{
		/// <summary>
		/// This is a public record with public fields and a parameterless constructor, which lets
		/// it serialize to XML and be restored through DeserializeFromString.
		/// </summary>
		public class SAPLinkActivityUnit : XmlSerializableBase
		{
		/// <summary>
		/// The step in the Step1/2/3 activity
		/// </summary>
			public ActivityName ActivityName;

		/// <summary>
		/// See above.
		/// </summary>
			public string DocumentId;

		/// <summary>
		/// See above.
		/// </summary>
			public int ActivityRetryNr;

		/// <summary>
		/// See above.
		/// </summary>
			public int DocumentLength;

		/// <summary>
		/// See above.
		/// </summary>
			public string DocumentUri;

		/// <summary>
		/// See above.
		/// </summary>
			public string OutputWorkitemUri;


			/// <summary>
			/// Impliziter Default-Ctor. Für COM (SAP) muss ein nicht
			/// parametrisierter Konstruktor existieren - sonst wird der
			/// Aufruf mit der Exception
			/// System.Runtime.InteropServices.InvalidComObjectException 
			/// quittiert
			/// </summary>
			public SAPLinkActivityUnit()
			{}


			/// <summary>
			/// Constructs a SAPLinkActivityUnit.
			/// </summary>
			/// <param name="activityName">the activity name</param>
			/// <param name="documentId">the item identifier in the archive</param>
			/// <param name="activityRetryNr">how often was this activity retried</param>
			/// <param name="documentLength">how big is the document</param>
			/// <param name="documentUri">the address at which the document can be retrieved from the archive</param>
			/// <param name="outputWorkitemUri">the address at which can will be written</param>
			public SAPLinkActivityUnit( 
				ActivityName activityName,
				string documentId,
				int activityRetryNr,
				int documentLength,
				Uri documentUri,
				Uri outputWorkitemUri
				)
			{
				// The URI parameters are stored as strings because public string fields serialize
				// directly, while Uri has no parameterless constructor.
				this.ActivityName = activityName;
				this.DocumentId = documentId;
				this.ActivityRetryNr = activityRetryNr;
				this.DocumentLength = documentLength;
				// The original string of each URI is kept so the value round-trips unchanged
				// through XML serialization; a null URI stays null.
				this.DocumentUri = documentUri==null ? null : documentUri.OriginalString;
				this.OutputWorkitemUri = outputWorkitemUri==null ? null : outputWorkitemUri.OriginalString;
			}


			/// <summary>
			/// Deserializes a serialized SAPLinkActivityUnit from a string.
			/// </summary>
			/// <param name="serialized">the string form</param>
			/// <returns>a SAPLinkActivityUnit object</returns>
			static public SAPLinkActivityUnit DeserializeFromString(string serialized)
			{
				// This forwards to the generic base method with this type so callers can
				// deserialize without naming the type argument.
				return DeserializeFromString<SAPLinkActivityUnit>(serialized);
			}
	} // class
} // NS 
