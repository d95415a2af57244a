/*
 * Defines this namespace's exception types. Each one builds its message from a localized text that
 * ResourceString.Load fetches using the exception's own type and a key made of the class name plus
 * ".Message". Some insert their arguments into that text with string.Format. Several implement
 * IHasDetails and expose extra text in Details, apart from Message.
 */
using System;
using System.IO;

using BELRAVEL;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Exceptions
{
	#region ArgumentEmptyException

	public class ArgumentEmptyException : ArgumentOutOfRangeException, IHasDetails
	{
		public ArgumentEmptyException(string paramName, object actualValue)
			: this(paramName, actualValue, string.Empty) { }

		/// <summary>
		/// The message comes from resources, not from the caller. paramName and actualValue go to
		/// ArgumentOutOfRangeException, so they remain readable as ParamName and ActualValue.
		/// </summary>
		public ArgumentEmptyException(string paramName, object actualValue, string details)
			: base(paramName, actualValue, ResourceString.Load(typeof(ArgumentEmptyException), "ArgumentEmptyException.Message"))
		{
			Details = details;
		}

		/// <summary>
		/// Holds exactly what the constructor received, null included; the one-argument constructor
		/// passes string.Empty.
		/// </summary>
		public string Details { get; } = string.Empty;
	}

	#endregion

	#region ElementAlreadyExistsException

	public class ElementAlreadyExistsException : ArgumentException, IHasDetails
	{
		public ElementAlreadyExistsException(string argument)
			: this(argument, string.Empty) { }

		/// <summary>
		/// ArgumentException takes the message first and the parameter name second, so argument
		/// ends up as ParamName.
		/// </summary>
		public ElementAlreadyExistsException(string argument, string details)
			: base(ResourceString.Load(typeof(ElementAlreadyExistsException), "ElementAlreadyExistsException.Message"), argument)
		{
			Details = details;
		}

		public string Details { get; } = string.Empty;
	}

	#endregion

	#region ElementInUseException

	public class ElementInUseException : ArgumentException, IHasDetails
	{
		public ElementInUseException(string argument)
			: this(argument, string.Empty) { }

		public ElementInUseException(string argument, string details)
			: base(ResourceString.Load(typeof(ElementInUseException), "ElementInUseException.Message"), argument)
		{
			Details = details;
		}

		public string Details { get; } = string.Empty;
	}

	#endregion

	#region ElementNotExistException

	public class ElementNotExistException : ArgumentException, IHasDetails
	{
		public ElementNotExistException(string argument)
			: this(argument, string.Empty) { }


		public ElementNotExistException(string argument, string details)
			: base(ResourceString.Load(typeof(ElementNotExistException), "ElementNotExistException.Message"), argument)
		{
			Details = details;
		}

		public string Details { get; } = string.Empty;
	}

	#endregion

	#region InvalidConvertException

	public class InvalidConvertException : InvalidCastException
	{
		/// <summary>
		/// The resource text is formatted with from.FullName as {0} and to.FullName as {1}.
		/// Convert.ToPersistString and FromPersistString throw this when no TypeConverter can
		/// convert both to and from string.
		/// </summary>
		public InvalidConvertException(Type from, Type to)
			: base(string.Format(ResourceString.Load(typeof(InvalidConvertException), "InvalidConvertException.Message"), from.FullName, to.FullName)) { }
	}

	#endregion

	#region InvalidFileException

	public class InvalidFileException : FileNotFoundException
	{
		public InvalidFileException(string fileName)
			: this(fileName, null) { }

		/// <summary>
		/// fileName is stored in FileNotFoundException.FileName; the message text is not formatted
		/// with it.
		/// </summary>
		public InvalidFileException(string fileName, Exception innerException)
			: base(ResourceString.Load(typeof(InvalidFileException), "InvalidFileException.Message"), fileName, innerException) { }
	}

	#endregion

	#region LoadManifestException

	public class LoadManifestException : Exception, IHasDetails
	{
		/// <summary>
		/// The resource text receives Environment.NewLine as {0} and the file name as {1}, and the
		/// caught exception is kept as InnerException.
		/// </summary>
		public LoadManifestException(Exception innerException, string file)
			: base(string.Format(ResourceString.Load(typeof(LoadManifestException), "LoadManifestException.Message"), Environment.NewLine, file), innerException) { }

		public string Details
		{
			get
			{
				// Without an inner exception Details is an empty string rather than null;
				// otherwise it repeats the inner exception's message.
				if (InnerException == null) return string.Empty;
				return InnerException.Message;
			}
		}
	}

	#endregion

	#region InvalidProgId

	public class InvalidProgId : InvalidOperationException
	{
		public InvalidProgId(string progId)
			: base(string.Format(ResourceString.Load(typeof(InvalidProgId), "InvalidProgId.Message"), progId)) { }
	}

	#endregion

	#region InvalidTypeException

	public class InvalidTypeException : ArgumentException
	{
		/// <summary>
		/// gotType fills {0} and expectedType fills {1} of the message, and argument becomes
		/// ParamName.
		/// </summary>
		public InvalidTypeException(Type gotType, Type expectedType, string argument)
			: base(string.Format(ResourceString.Load(typeof(InvalidTypeException), "InvalidTypeException.Message"), gotType.ToString(), expectedType.ToString()), argument) { }
	}

	#endregion

	#region NotImplementedException

	public class NotImplementedException : System.NotImplementedException
	{
		public NotImplementedException()
			: base(ResourceString.Load(typeof(NotImplementedException), "NotImplementedException.Message")) { }
	}

	#endregion

	#region ValueOutOfRangeException

	public class ValueOutOfRangeException : ArgumentOutOfRangeException
	{
		/// <summary>
		/// actualValue and range fill only {0} and {1} of the message. The base call uses the
		/// (paramName, message) overload, so ActualValue stays null.
		/// </summary>
		public ValueOutOfRangeException(string paramName, object actualValue, string range)
			: base(paramName, string.Format(ResourceString.Load(typeof(ValueOutOfRangeException), "ValueOutOfRangeException.Message"), actualValue, range)) { }
	}

	#endregion
}
