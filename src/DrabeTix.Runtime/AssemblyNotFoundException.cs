using System;

namespace DrabeTix.Runtime
{
	/// <summary>Raised when no resolver finds the assembly of a module.</summary>
	public class AssemblyNotFoundException : Exception
	{
		public AssemblyNotFoundException(string message)
			: base(message)
		{
		}
	}
}
