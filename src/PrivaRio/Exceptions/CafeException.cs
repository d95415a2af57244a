/*
 * Application exception that logs itself and builds readable text from its chain of inner
 * exceptions. Option flags decide whether the message comes from this exception or from the
 * innermost one, whether an options-based constructor logs, and whether inner entries are labelled
 * as server errors. Every constructor goes through Initialize, which sets HelpLink and the message
 * id and may log. GetDetailsMessage counts the chain with ExceptionCount and then walks it with
 * GetInnerChainDetailsText.
 */
using System;
using System.Text;
using System.Resources;

using AlraVia.Cafe.Events;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Exceptions {
	/// <summary>
	/// Summary description for CafeException.
	/// </summary>
	public class CafeException : ApplicationException {
		private const string helpUrl = "http://www.vendor.example";

		/// <summary>
		/// Zero unless the resource-based constructor supplied an id.
		/// </summary>
		private int messageId;
		private string messageKey = "";
		private CafeExceptionOptions exceptionOptions;

		public CafeException() {
			Initialize(CafeLog.LogAllExceptions, 0);
		}

		public CafeException(string message) : base(message) {
			Initialize(CafeLog.LogAllExceptions, 0);
		}

		public CafeException(string message, Exception innerException) : base(message, innerException) {
			Initialize(CafeLog.LogAllExceptions, 0);
		}

		/// <summary>
		/// exceptionOptions is assigned before Initialize because the LogIt argument reads those
		/// flags. Reversed, the flags would still be zero and the exception would not log.
		/// </summary>
		public CafeException(string message, CafeExceptionOptions exceptionOptions) : base(message) {
			this.exceptionOptions = exceptionOptions;
			Initialize(LogIt, 0);
		}

		public CafeException(string message, Exception innerException, CafeExceptionOptions exceptionOptions)
			: base(message, innerException) {
			this.exceptionOptions = exceptionOptions;
			Initialize(LogIt, 0);
		}

		/// <summary>
		/// The message is looked up by id and formatted with args before the base constructor runs.
		/// Logging here follows the global CafeLog setting, not the LogIt flag.
		/// </summary>
		public CafeException(int messageId, ResourceManager resourceManager, Exception innerException, CafeExceptionOptions exceptionOptions, params object[] args)
			: base(Util.Common.GetLocalizedMessage(messageId, resourceManager, args), innerException) {
			this.exceptionOptions = exceptionOptions;
			Initialize(CafeLog.LogAllExceptions, messageId);
		}

		#region public

		public int MessageId { get { return messageId; } }
		public string MessageKey { get { return messageKey; } set { messageKey = value; } }
		public CafeExceptionOptions ExceptionOptions { get { return exceptionOptions; } }

		/// <summary>
		/// Numbers the entries downward from the chain length. For a chain of this exception, A and
		/// B, ExceptionCount is 3, so the entries are labelled 3, 2 and 1.
		/// </summary>
		public virtual string GetDetailsMessage() {
			StringBuilder sb = new StringBuilder("");
			sb.Append(IXCafe.GetString("CafeException.ExceptionChain"));
			sb.Append(GetInnerChainDetailsText(this, false, ExceptionCount));
			sb.Append("\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// With no inner exception, InnermostException is this, so the text falls back to the base
		/// message. With inner exceptions and the flag clear, the deepest exception's message is
		/// shown instead.
		/// </summary>
		public override string Message {
			get {
				string res = "";
				if (UseMessageFromOutermostException || InnermostException == null ||
						InnermostException == this) {
					res = MessageFromOutermostException;
				}
				else {
					res = InnermostException.Message;
				}
				return res;
			}
		}

		public Exception InnermostException {
			get { return GetInnermostException(this); }
		}
		#endregion

		#region protected
		/// <summary>
		/// The server flag comes from the nearest enclosing CafeException and passes unchanged
		/// through plain exceptions. For example, an outer CafeException with
		/// InnerExceptionIsServerException, followed by two plain exceptions, is labelled
		/// MessageText 3, ServerException 2 and ServerException 1.
		/// </summary>
		protected string GetInnerChainDetailsText(Exception exception, bool isServerException,
				int counter) {
			StringBuilder sb = new StringBuilder();
			sb.Append("\r\n\r\n");
			if (isServerException) {
				sb.Append(IXCafe.FormatString("CafeException.ServerException",
					new object[] {counter }));
			}
			else {
				sb.Append(IXCafe.FormatString("CafeException.MessageText",
					new object[] { counter }));
			}
			sb.Append("\r\n");
			// Uses the base message here, so the flag in the Message override cannot redirect one
			// entry to a deeper exception's text.
			if (exception is CafeException) {
				CafeException cafeException = exception as CafeException;
				isServerException = cafeException.InnerExceptionIsServerException;
				sb.Append(cafeException.MessageFromOutermostException);
				if (string.IsNullOrEmpty(cafeException.MessageKey) == false) {
					sb.Append("\r\n");
					sb.Append(IXCafe.FormatString("CafeException.MessageKeyText", 
						new object[] { cafeException.MessageKey }));
				}
			}
			else {
				sb.Append(exception.Message);
			}
			if (exception.InnerException != null) {
				sb.Append(GetInnerChainDetailsText(exception.InnerException,
					isServerException, counter - 1));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Runs for every instance. Because logging happens at construction, an exception is logged
		/// even if it is never thrown.
		/// </summary>
		protected void Initialize(bool logIt, int messageId) {
			HelpLink = helpUrl;

			this.messageId = messageId;
			if (logIt) {
				CafeLog.WriteMessage(LogType.Error, this, true);
			}
		}

		protected bool UseMessageFromOutermostException {
			get { return (exceptionOptions & CafeExceptionOptions.UseMessageFromOutermostException) != 0; }
			set {
				if (value) {
					exceptionOptions |= CafeExceptionOptions.UseMessageFromOutermostException;
				}
				else {
					exceptionOptions &= ~CafeExceptionOptions.UseMessageFromOutermostException;
				}
			}
		}

		protected bool LogIt {
			get { return (exceptionOptions & CafeExceptionOptions.LogIt) != 0; }
		}

		public bool InnerExceptionIsServerException {
			get { return (exceptionOptions & CafeExceptionOptions.InnerExceptionIsServerException) != 0; }
		}

		protected string MessageFromOutermostException {
			get { return base.Message; }
		}

		/// <summary>
		/// Starts at 1 for this exception and adds one per inner link, so the result is always at
		/// least 1.
		/// </summary>
		protected int ExceptionCount {
			get {
				int count = 1; // count this exception - which is the first one in the chain
				Exception innerException = InnerException;
				while (innerException != null) {
					count++;	// count the current inner exception - which is not the first one in the chain
					innerException = innerException.InnerException;
				}
				return count;
			}
		}
		#endregion

		/// <summary>
		/// Recurses down InnerException links and returns the argument itself when it has no inner
		/// exception, so the result is never null.
		/// </summary>
		private static Exception GetInnermostException(Exception exception) {
			if (exception.InnerException != null) {
				return GetInnermostException(exception.InnerException);
			}
			else {
				return exception;
			}
		}
	}
}
