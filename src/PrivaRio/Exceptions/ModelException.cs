using System;

namespace AlraVia.Cafe.Exceptions
{
	/// <summary>
	/// A failure of the model: reading, writing, cloning or updating a model item or one of its
	/// attributes.
	/// </summary>
	public class ModelException : CafeException
	{
		public ModelException(string message) : base(message) {
		}

		public ModelException(string message, Exception innerException, CafeExceptionOptions exceptionOptions)
			: base(message, innerException, exceptionOptions) {
		}
	}
}
