using System;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// Checks of method arguments.
	/// </summary>
	public static class Guard
	{
		/// <summary>
		/// Throws ArgumentNullException when the argument is null.
		/// </summary>
		public static void ArgumentNotNull(object argument, string name)
		{
			if (argument == null)
				throw new ArgumentNullException(name);
		}

		/// <summary>
		/// Throws ArgumentException when the argument is not of the type (null passes).
		/// </summary>
		public static void ArgumentIsType(object argument, string name, Type type)
		{
			if (argument != null && !type.IsInstanceOfType(argument))
				throw new ArgumentException(string.Format("Argument must be of type {0}.", type.FullName), name);
		}
	}
}
