using System;

namespace BELRAVEL.Exceptions
{
	/// <summary>Demands a Details-Property from and exceptions.</summary>
	public interface IHasDetails
	{
		/// <summary>
		/// Extra diagnostic text an exception exposes beyond its Message.
		/// </summary>
		String Details { get; }
	}
}
