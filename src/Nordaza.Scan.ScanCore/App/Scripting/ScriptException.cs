/*
 * Defines two ApplicationException types, one for a requested shutdown and one for a failed
 * validation, each with instance methods that throw a new exception of its own type.
 */
using System;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.App.Scripting
{
	public class ShutdownException : ApplicationException
	{
		public ShutdownException() 
			: base("Application shutdown requested")
		{
		}

		public ShutdownException(string message) : base(message) {}

		public void Request(string message)
		{
			throw new ShutdownException(message);
		}
	}

	public class ValidationException : ApplicationException
	{
		public ValidationException() 
			: base(StringTable.GetString("Validation failed."))
		{
		}

		public ValidationException(string message) : base(message) {}

		public void Fail(string message)
		{
			throw new ValidationException(message);
		}

		public void Fail()
		{
			// Reuses the same localized default text as the parameterless constructor.
			Fail(StringTable.GetString("Validation failed."));
		}
	}
}
