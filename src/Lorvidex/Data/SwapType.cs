using BELRAVEL;

namespace Lorvidex.Data
{
	/// <summary>
	/// Defines the different ways of swaping day, month and year values.
	/// </summary>
	public enum SwapType
	{
		/// <summary>
		/// Switches the day with the month value. 
		/// </summary>
		DayMonth,

		/// <summary>
		/// Switches the day with the year value. 
		/// </summary>
		DayYear,

		/// <summary>
		/// Switches the comma of an amount between the first and last number.
		/// </summary>
		Amount,
	}
}
