namespace DrabeTix.IdsKernel.Exceptions
{
	/// <summary>
	/// Base of the errors the kernel wrapper reports; callers catch it around kernel calls.
	/// </summary>
	public class Exception : System.Exception
	{
		public Exception() : base("Kernel error.") {}
		public Exception(string message) : base(message) {}
	}

	/// <summary>The wrapper was asked for a kernel object it does not hold.</summary>
	public class NullPointerException : Exception
	{
		public NullPointerException() : base("The kernel object is null.") {}
	}

	/// <summary>The kernel object behind a wrapper is not of the expected class.</summary>
	public class InvalidBOException : Exception
	{
		public InvalidBOException() : base("The kernel object is not of the expected class.") {}
	}

	/// <summary>An interface object handed to the kernel was not created by it.</summary>
	public class InvalidInterfaceObjectException : Exception
	{
		public InvalidInterfaceObjectException() : base("The interface object was not created by the kernel.") {}
	}
}
