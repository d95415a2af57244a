using System;

namespace Lorvidex.Data
{
	/// <summary>
	/// Contains the normalization result as returned from the ZENRATOR.In-Normalization engine.
	/// </summary>
	public class ValueVerifyResult
	{
		/// <summary>
		/// Constructs an instance of this object.
		/// </summary>
		/// <param name="value">the original value</param>
		/// <param name="success">true if the normalization was successful, false otherwise</param>
		public ValueVerifyResult(String value, bool success) : this(value, success, "") {}

		/// <summary>
		/// Construct an instance of this object.
		/// </summary>
		/// <param name="value">the original value</param>
		/// <param name="success">true if the normalization was successful, false otherwise</param>
		/// <param name="message">the message if the normaliaztion was not successful</param>
		public ValueVerifyResult(String value, bool success, String message) : this(value, success, message, value) {}

		/// <summary>
		/// Construct an instance of this object.
		/// </summary>
		/// <param name="value">the original value</param>
		/// <param name="success">true if the normalization was successful, false otherwise</param>
		/// <param name="message">the message if the normaliaztion was not successful</param>
		/// <param name="normalizedValue">If successful, the normalized value</param>
		public ValueVerifyResult(String value, bool success, String message, String normalizedValue)
		{
			// Constructors without a normalized value chain down so NormalizedValue equals Value,
			// so it is never left unset even on failure.
			Value = value;
			NormalizedValue = normalizedValue;
			Success = success;
			// Via the two-argument constructor the message is an empty string, not null; callers
			// should not rely on null meaning success.
			Message = message;
		}

		/// <summary>
		/// Gets whether the normalization was successful
		/// </summary>
		public bool Success { get; }

		/// <summary>
		/// Gets or sets the Message associated with the result.  This will be set to a string if Success is false.
		/// </summary>
		public String Message { get; set; }

		/// <summary>
		/// Gets the original value
		/// </summary>
		public String Value { get; }

		/// <summary>
		/// Gets the normalized version of the original value.  This is set on success only.
		/// </summary>
		public String NormalizedValue { get; private set; }
	}
}
