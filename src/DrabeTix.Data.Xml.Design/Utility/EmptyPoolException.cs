using System;

namespace DrabeTix.Data.Xml.Design.Utility
{
	/// <summary>
	/// Thrown where a data pool holds no document but one is asked for.
	/// </summary>
	[Serializable]
	public class EmptyPoolException : Exception
	{
		public EmptyPoolException()
			: base("The data pool holds no document.")
		{
		}
	}
}
