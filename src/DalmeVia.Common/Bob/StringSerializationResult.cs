/*
 * Wraps a string result for XML serialization, writing the text as element content and the
 * confidence attribute only when asked.
 */
using System;
using System.Xml.Serialization;

namespace Bob
{
	[XmlType("string")]
	public class StringSerializationResult : SerializationResult
	{
		private readonly bool shouldSerializeConfidence;
		private string _value;

		public StringSerializationResult()
			: base()
		{
		}

		public StringSerializationResult(BobResult bobResult)
			: base(bobResult)
		{
		}

		public StringSerializationResult(BobStringResult bobResult, bool shouldSerializeConf)
			: base(bobResult)
		{
			// A result whose state is not Ok serializes as an empty string, which also makes
			// value_found "false".
			this.value = bobResult.State == BobResultState.Ok ? bobResult.Value : String.Empty;
			this.confidence = bobResult.Confidence;
			this.shouldSerializeConfidence = shouldSerializeConf;
		}

		public StringSerializationResult(BobStringResult bobResult)
			: this(bobResult, false)
		{
		}

		[XmlText]
		public string value 
		{
			get { return _value; }
			// Carriage returns are stripped, so "a\r\nb" is stored as "a\nb"; null stays null.
			set { _value = value?.Replace("\r", ""); }
		}
		[XmlAttribute]
		public int confidence { get; set; }

		[XmlAttribute]
		public override string value_found
		{
			// Yields "true" or "false" from whether value is non-empty; the empty setter discards
			// any input.
			get { return (!string.IsNullOrEmpty(value)).ToString().ToLower(); }
			set { /* nothing to do */ }
		}

		/// <summary>
		/// XmlSerializer calls this by name before writing confidence, so the attribute appears
		/// only when the constructor flag was true; the other constructors leave it false.
		/// </summary>
		public bool ShouldSerializeconfidence()
		{
			return this.shouldSerializeConfidence;
		}
	}
}
