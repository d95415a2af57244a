using System.Reflection;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The Interface of the parameter class StringEx
	/// </summary>
	[DefaultMember("Value")]
	public interface IString : IParam
	{
		///Returns and sets a string without markup class-sensitive of the item.
		#region Value
		string Value {get; set;}
		#endregion

		///Sets an unformatted string without markup class-sensitive of the item.
		#region setValue
		void setValue(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify);
		#endregion
	}
}
