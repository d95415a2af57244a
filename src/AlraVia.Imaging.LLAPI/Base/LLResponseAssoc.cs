using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

namespace AlraVia.Imaging.LLAPI.Base
{
	/// <summary>
	/// Response record returned by the server after each command. It carries the status code, the
	/// error texts and the login time under fixed keys.
	/// </summary>
	public class LLResponseAssoc : LLAssoc
	{
		/// <summary>
		/// Confirms that the last command executed was succesful.
		/// </summary>
		public const long STATUS_OK = 0;

		/// <summary>
		/// User name or password parameters from last command are invalid.
		/// </summary>
		public const long STATUS_INVALID_USER_OR_PASSWORD_SPECIFIED = -2147482645;
       
		private const string OK_STRING = "OK";
		private const string TIME_LOGIN_FORMAT = "dd MM yy HHmmss";
		private const string ERROR_MESSAGE_FORMAT = "Livelink error. Status: {0}. Message: {1}";
		private const string API_ERROR_FORMAT = "API error: {0}";
		private const string ERROR_MSG_FORMAT = "Error message: {0}";
		private const string API_ERROR_KEY = "_APIERROR";
		private const string ERR_MSG_KEY = "_ERRMSG";
		private const string STATUS_KEY = "_STATUS";
		private const string STATUS_MESSAGE_KEY = "_STATUSMESSAGE";
		private const string TIME_LOGIN_KEY = "_TIMELOGIN";

		/// <summary>
		/// Serialize the known Assoc header
		/// </summary>
		/// <param name="writer"></param>
		protected override void SerializeHeader(TextWriter writer)
		{
			writer.Write(LL_ASSOC_OPEN_TAG);
			writer.Write('N');
		}

		/// <summary>
		/// DeserializeLegacy the known Assoc header
		/// </summary>
		/// <param name="streamReader"></param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "AlraVia Approved")]
		protected override void DeserializeHeader(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			char[] headerValue = streamReader.ReadChars(2);

			// The header must be exactly "A<"; if the stream ends early, fewer than two characters
			// are returned and this check rejects them.
			if (headerValue.Length < 2 || headerValue[0] != 'A' || headerValue[1] != '<')
			{
				throw new LapiDeserializationException("Error.DeserializingLLAssocHeaderFailed");
			}

			// The two header entries are read and thrown away; they are consumed only to move the
			// stream past the header.
			LLValue.CreateLivelinkObject(streamReader, deserializationParameters);

			char assocSeparator = streamReader.ReadChar();

			if (assocSeparator != ',')
			{
				throw new LapiDeserializationException("Error.DeserializingLLAssocItemSeparatorFailed", typeof(LLResponseAssoc).Name, assocSeparator);
			}

			LLValue.CreateLivelinkObject(streamReader, deserializationParameters);

			// The closing character is not checked; whatever it is, it is consumed.
			streamReader.ReadChar(); // Throw away the end bracket
		}

		/// <summary>
		/// Gets the formatted message for the status. This is assigned by the server.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Stylecop corrected code")]
		[SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails", Justification = "Stylecop corrected code")]
		public string ErrorMessage
		{
			get
			{
				// On success the server's message keys are not read at all, so they need not be
				// present.
				if (StatusLong == STATUS_OK)
				{
					return OK_STRING;
				}

				StringBuilder builder = new StringBuilder();

				//
				// APIERROR is usually a user defined error describing the command didn't complete
				// ERRMSG is usually system defined error as to why this command didn't complete
				//

				string apiError = (string)(LLString)this[API_ERROR_KEY];
				string errMsg = (string)(LLString)this[ERR_MSG_KEY];
				string statusMessage = (string)(LLString)this[STATUS_MESSAGE_KEY];

				builder.AppendFormat(ERROR_MESSAGE_FORMAT, StatusLong, statusMessage);

				// A text that is empty or repeats the status message is skipped, so no text
				// appears twice in the result.
				if (apiError.Length > 0 && apiError != statusMessage)
				{
					AppendMessage(builder, API_ERROR_FORMAT, apiError);
				}

				if (errMsg.Length > 0 && errMsg != statusMessage)
				{
					AppendMessage(builder, ERROR_MSG_FORMAT, errMsg);
				}

				// Guarantees the message ends in punctuation, for example "Livelink error. Status:
				// -2. Message: Bad." stays as it is, while "...Message: x" gains a final period.
				EnsureEndPunctuation(builder);

				return builder.ToString();
			}
		}

		private void AppendMessage(StringBuilder builder, string format, string message)
		{
			EnsureEndPunctuation(builder);
			builder.Append(' ');
			builder.AppendFormat(format, message);
		}

		private void EnsureEndPunctuation(StringBuilder builder)
		{
			// The builder is never empty here, because the status sentence is always appended
			// before this is called.
			if (!char.IsPunctuation(builder[builder.Length - 1]))
			{
				builder.Append('.');
			}
		}

		/// <summary>
		/// Gets the status code of the last command executed.
		/// </summary>
		[Obsolete("Development Marker - use StatusLong instead")]
		public Int32 Status
		{
			get
			{
				// Reads the 32-bit value directly, while StatusLong reads SafeLongValue for the
				// same key.
				return ((LLInteger)this[STATUS_KEY]).Value;
			}
		}

		/// <summary>
		/// Gets the status code of the last command executed.
		/// </summary>
		public Int64 StatusLong
		{
			get
			{
				return ((LLInteger)this[STATUS_KEY]).SafeLongValue;
			}
		}

		/// <summary>
		/// Gets the time of login
		/// </summary> 
		public DateTime TimeLogin
		{
			get
			{
				var timeLoginString = (string)GetValue<LLString>(TIME_LOGIN_KEY);
				if (timeLoginString != null)
				{
					// Format "dd MM yy HHmmss" uses a 24-hour hour, so "05 03 24 013000" parses as
					// 01:30:00 and "05 03 24 133000" parses as 13:30:00.
					DateTime timeLogin = DateTime.ParseExact(timeLoginString, TIME_LOGIN_FORMAT, CultureInfo.CurrentCulture);
					return timeLogin;
				}

				// A missing login time returns DateTime.MinValue rather than null.
				return new DateTime();					
			}
		}
	}
}
