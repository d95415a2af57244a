using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// An enumeration of strings
	/// </summary>
	public interface IStringVector : IObject, System.Collections.IEnumerable
	{
		///Add a string to enumeration.<br/>
		///<br/>
		///Notify<br/>
		///-   if true, the interface is notified about the change.<br/>
		///
		///Id / Text:<br/>
		///-   string or resource ID. If a resource ID is given, the<br/>
		///specified resource strings from the resource database<br/>
		///loads.
		#region add
		void add(uint Id, [MarshalAs(UnmanagedType.U1)] bool Notify);
		#endregion
		
		#region add
		/// <summary>
		/// The resource id is resolved to its string from the resource database.
		/// </summary>
		void add(uint Id);
		#endregion
		
		#region add
		void add(string Text, [MarshalAs(UnmanagedType.U1)] bool Notify);
		#endregion
		
		#region add
		void add(string Text);
		#endregion
		
		/// <summary>
		/// Gets the number of contained items.
		/// </summary>
		#region Count
		uint Count {get;}
		#endregion

		/// <summary>
		/// Gets the string item at the specified ordinal position.
		/// </summary>
		#region at
		string at(uint Index);
		#endregion

		/// <summary>
		/// Sets the string item at the <i>Index</i> position to the specified <i>value</i>.<br/>
		/// Sets the string item at the specified ordinal position to the specified value.
		/// </summary>
		#region change
		void change(uint Index, string value, [MarshalAs(UnmanagedType.U1)] bool Notify);
		#endregion
		
		#region change
		/// <summary>
		/// Changes the entry at Index; Index must be below Count.
		/// </summary>
		void change(uint Index, string value);
		#endregion

		/// <summary>
		/// Removes all elements in the StringVector.
		/// </summary>
		#region clear
		void clear();
		#endregion

		/// <summary>
		/// Empty checks. Returns true if the stringsvektor is empty
		/// </summary>
		#region Empty
		bool Empty {[return: MarshalAs(UnmanagedType.U1)] get;}
		#endregion

		#region destroy
		/// <summary>
		/// Frees the vector; do not use it afterwards.
		/// </summary>
		void destroy();
		#endregion
	}
}
