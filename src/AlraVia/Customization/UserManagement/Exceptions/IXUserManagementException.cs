/*
 * Exception that carries a numbered message from the user management resources, filled with
 * parameters and optionally wrapping an inner exception. When the inner exception is a
 * SoapException, Message appends the server's own text to the resource text. ErrorId tries to read
 * a number out of the inner exception's message and gives 0 when it cannot.
 */
using AlraVia.Cafe.Exceptions;
using System.Web.Services.Protocols;
using System;
namespace AlraVia.Customization.UserManagement.Exceptions
{
	/// <summary>
	/// Specialized exception type for the user management class library which will be processed by Café server exception handling.
	/// By design every exception thrown to the user will reference a specific resource string. The string is loaded using the client region used.
	/// A message ID wit variable parameters must be given to the exception.
	/// </summary>
	public class IXUserManagementException : CafeException
	{
		/// <summary>
		/// Constructor with inner exception and parameters.
		/// </summary>
		/// <param name="msgid">The message id refering to a resource string containing variable parameters</param>
		/// <param name="ex">An inner exception to be one as inner exception.</param>
		/// <param name="parameter">Optional parameters to be used in the message string every parameter will replace its appropriate variable in the message string.</param>
		public IXUserManagementException(int msgid, Exception ex, params object[] parameter) : 
			base(msgid, IXUserManagement.ResourceManager, ex, CafeExceptionOptions.None, parameter)
		{

		}

		/// <summary>
		/// Simple constructor with parameters.
		/// </summary>
		/// <param name="msgid">The message id refering to a resource string containing variable parameters</param>
		/// <param name="parameter">Optional parameters to be used in the message string every parameter will replace its appropriate variable in the message string.</param>
		public IXUserManagementException(int msgid, params object[] parameter) : 
			base(msgid, IXUserManagement.ResourceManager, null, CafeExceptionOptions.None, parameter)
		{

		}

		/// <summary>
		/// Null when there is no inner exception or when it is not a SoapException.
		/// </summary>
		private SoapException SoapException
		{
			get
			{
				return this.InnerException as SoapException;
			}
		}

		private const string ENDSTR =" The server reports following error: ";
		public override string Message
		{
			get
			{
				// Starts from the resource text built by the base class.
				string resultString = base.Message;
				if (SoapException != null)
				{
					// Ends the sentence before appending, so "Login failed" becomes "Login failed.
					// The server reports following error: " followed by the inner message.
					if (!resultString.EndsWith(".") && !resultString.EndsWith("!"))
					{
						resultString = resultString + ".";
					}
					resultString = resultString + ENDSTR + base.InnerException.Message;
				}

				return resultString;
			}

		}

		/// <summary>
		/// Reads the inner exception's message up to its first space and takes the part after the
		/// first colon as the number. For example, "code:42 denied" gives 42. A message without a
		/// space or without a colon gives 0.
		/// </summary>
		public long ErrorId
		{
			get
			{
				long id = 0;
				try
				{
					string innerMessage = this.InnerException.Message;
					string[] messagePart = innerMessage.Split(new char[] { ' ' }, 2);
					if (messagePart.Length > 1)
					{
						string[] numberPart = messagePart[0].Split(new char[] { ':' }, 2);
						if (numberPart.Length > 1)
						{
							id = Convert.ToInt64(numberPart[1]);
						}
					}
					return id;
				}
				catch (Exception)
				{
					return id;
				}
			}
		}
	}
}
