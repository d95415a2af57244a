using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Interface of parameter items (String or Number or Boolean).
	/// </summary>
	public interface IParam : IItem
	{
		///This member is used to read parameters in the Data View display format.<br/>
		///This string is basically stored separately from the actual value string (wihtout parentheses, quotation marks, etc.) when changing.
		#region Display
		string Display {get;}
		#endregion

		///Asks the profile interface for validity of the transferred string and sets possibly a new state parameter
		///(setState()).
		#region parse
		void parse(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify);
		#endregion

		/// <summary>
		/// Sets the string value of the parameter in the format in which it is displayed in the DrabeTix.INI.
		/// </summary>
		#region value_str
		void value_str(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify);
		#endregion
		
		#region Error
		/// <summary>
		/// Last parse or validation message for this parameter.
		/// </summary>
		string Error {get; set;}
		#endregion
		
		#region Editable
		bool Editable {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region GetPropertyDescriptor
		/// <summary>
		/// Descriptor used to show this parameter in a property grid, filtered by the given
		/// attributes.
		/// </summary>
		PropertyDescriptor GetPropertyDescriptor(Attribute[] attributes);
		#endregion
	}
}
