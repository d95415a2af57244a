/*
 * Startup modes with explicit values from 0 to 4.
 */
namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public enum StartUpMode
	{
		Remote = 0,
		Local = 1,
		Silent = 2,
		Complete = 3,
		Publisher = 4,
	}
}
