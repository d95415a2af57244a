using System;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The interface of parameter items of type TFilename.<br/>
	/// The interface of parameter items of type TPath.
	/// </summary>
	public interface IPath : IParam
	{
		///Returns and sets the unformatted value class-sensitive of the item.
		#region Value
		string Value {get; set;}
		#endregion

		///Determines (and sets) an unformatted string (RelativeOrAbsolute) class-sensitive of the item,<br/>
		///where the value String is referred to the profile path or ini directory if necessary.
		#region setValue
		void setValue(string value, [MarshalAs(UnmanagedType.U1)] bool NotifyAndVerify);
		#endregion

		/// <summary>
		/// Returns the absolute directory path.
		/// </summary>
		#region Absolute
		string Absolute {get;}
		#endregion

		/// <summary>
		/// Returns the unformatted filename class-sensitive for the item as it was last used at the profile.
		/// </summary>
		#region Relative
		string Relative {get;}
		#endregion

		/// <summary>
		/// true: Absolute path specification allowed (as specification filename). If false, then the assignment is interpreted as a local given directory and the "RELATIVE + name-of-the-profile.ini" added.<br/>
		/// false: Absolute path specification is forbidden (as filename specification). If absolute path is specified, then set NotInitialised until correction.
		/// </summary>
		#region AllowAbsolute
		bool AllowAbsolute {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion

		/// <summary>
		/// true: The file for this filename must exist.<br/>
		/// false: The file need not exist.
		/// </summary>
		#region FileMustExist
		bool FileMustExist {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
