using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;

namespace BELRAVEL.Exceptions
{
	/// <summary>Each exception must hold information about itself. What exept is this, where is it from, or such things.</summary>
	public partial class ExecutionAccessException : System.Exception
	{
		/// <summary>
		/// Holds a captured stack trace, but nothing shown here ever assigns or reads it.
		/// </summary>
		private StackTrace m_StackTrace;
	}
}
