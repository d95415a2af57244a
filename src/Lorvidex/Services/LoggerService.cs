using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using DalmeVia.Common;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Services
{
	/// <summary>
	/// logger service that forwards messages to the application logger
	/// </summary>
	public class LoggerService : ILoggerService
	{
		/// <summary>
		/// Frames whose declaring type is this class are skipped, so the caller of Debug, Info and
		/// the rest is named and not the overload chain.
		/// </summary>
		private readonly ILoggerFacade logger;

		public LoggerService(IUnityContainer services)
		{
			logger = services.Resolve<ILoggerFacade>();  
		}

		/// <summary>
		/// Logs a debug message.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Debug(string message)
		{
			Debug(message, Priority.None);
		}

		/// <summary>
		/// Logs a debug message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="priority">The priority</param>
		public void Debug(string message, Priority priority)
		{
			logger.Log(PrepareMessage(message), Category.Debug, priority);
		}

		/// <summary>
		/// Logs an informational message.
		/// </summary>
		/// <param name="message">The message</param>
		/// <param name="priority">The priority</param>
		public void Info(string message, Priority priority)
		{
			logger.Log(PrepareMessage(message), Category.Info, priority);
		}

		/// <summary>
		/// Logs an informational message.
		/// </summary>
		/// <param name="message">The message</param>
		public void Info(string message)
		{
			Info(message, Priority.None);
		}

		/// <summary>
		/// Logs a warning message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="priority">The priority</param>
		public void Warning(string message, Priority priority)
		{
			logger.Log(PrepareMessage(message), Category.Warn, priority);
		}

		/// <summary>
		/// Logs a warning message.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Warning(string message)
		{
			Warning(message, Priority.None);
		}

		/// <summary>
		/// Logs an exception message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="priority">The priority</param>
		public void Exception(string message, Priority priority)
		{
			logger.Log(PrepareMessage(message), Category.Exception, priority);
		}

		/// <summary>
		/// Logs an exception message.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Exception(string message)
		{
			Exception(message, Priority.None);
		}

		public void Exception(Exception e, Priority priority)
		{
			logger.Log(PrepareMessage(GetExceptionDetails(e)), Category.Exception, priority);
		}

		public void Exception(Exception e)
		{
			Exception(e, Priority.None);
		}

		public void Exception(string message, Exception e, Priority priority)
		{
			logger.Log(PrepareMessage(string.Format("{0}: {1}", message, GetExceptionDetails(e))), Category.Exception, priority);

		}

		public void Exception(string message, Exception e)
		{
			Exception(message, e, Priority.None);
		}

        /// <summary>
        /// Log a message at a specified logging level.
        /// </summary>
        /// <param name="message">The object to log.</param>
        /// <param name="category">The category of the message (Debug, Exception, Info, or Warn).</param>
        /// <param name="priority">The priority</param>
        public void Log(string message, Category category, Priority priority)
        {
            logger.Log(PrepareMessage(message), category, priority);
        }



        /// <summary>
        /// PrepareMessage: helper method that prepends method infos to the actual log message
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private string PrepareMessage(string message)
		{
			// retrieve stack trace for currently executing method
			var stackTrace = new StackTrace(1, true);  // skip one Frame because it is this method itself

			StackFrame stackFrame = null;
			for (int i = 0; i < stackTrace.FrameCount; ++i)
			{
				StackFrame sf = stackTrace.GetFrame(i);
				// Only the exact type is compared, so a subclass's own methods would be reported
				// as the caller.
				if (sf.GetMethod().DeclaringType != GetType())
				{
					stackFrame = sf;
					break;
				}
			}
			if (stackFrame == null)
			{
				return message;
			}

			MethodBase mb = stackFrame.GetMethod();

			return string.Format("{1}.{0} (...): {2}", mb.Name, mb.DeclaringType, message);
		}


		/// <summary>
		/// Returns an empty string for a null exception. Otherwise it gives the type, message and
		/// stack trace, then numbers each inner exception from 1, from outermost to innermost.
		/// </summary>
		public static string GetExceptionDetails(Exception e)
		{
			var sb = new StringBuilder();
			if (e != null)
			{
                var newLines = Environment.NewLine + Environment.NewLine;

				sb.AppendFormat("Exception message [{0}]: ", e.GetType().FullName);
				sb.AppendLine();
				sb.Append(e.Message);
                sb.Append(newLines);

				sb.AppendLine("Exception Stacktrace:");
				sb.AppendLine(e.StackTrace);
                sb.Append(newLines);
				int indexInnerException = 1;
				for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
				{
					sb.AppendLine(string.Format("Message (InnerException {0} [{1}]):", indexInnerException, inner.GetType().FullName));
					sb.Append(inner.Message);
                    sb.Append(newLines);

					sb.AppendLine(string.Format("Stacktrace (InnerException {0} [{1}]):", indexInnerException, inner.GetType().FullName));
					sb.Append(inner.StackTrace);
                    sb.Append(newLines);

					indexInnerException++;
				}
			}

			var ui_relevant_deets = sb.ToString();

			return ui_relevant_deets;
		}

	}
}
