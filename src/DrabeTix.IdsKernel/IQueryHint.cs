/*
 * Declares a keyed store of hint values. Bool, double, string, int and IObject entries are set,
 * read, compared and removed by string key, and destroy releases the store. IMenu's item methods
 * take it as a parameter.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public interface IQueryHint : IObject
	{
		#region getBoolValue
		[return: MarshalAs(UnmanagedType.U1)] bool getBoolValue(string Key);
		#endregion
		
		#region getDoubleValue
		double getDoubleValue(string Key);
		#endregion
		
		#region getStringValue
		string getStringValue(string Key);
		#endregion
		
		#region getLongValue
		int getLongValue(string Key);
		#endregion
		
		#region getObject
		IObject getObject(string Key);
		#endregion
		
		#region setBoolValue
		void setBoolValue(string Key, [MarshalAs(UnmanagedType.U1)] bool value);
		#endregion
		
		#region setDoubleValue
		void setDoubleValue(string Key, double value);
		#endregion
		
		#region setStringValue
		void setStringValue(string Key, string value);
		#endregion
		
		#region setLongValue
		void setLongValue(string Key, int value);
		#endregion
		
		#region setObject
		void setObject(string Key, IObject Object);
		#endregion
		
		#region removeValue
		void removeValue(string Key);
		#endregion
		
		#region Index
		/// <summary>
		/// IndexerName exposes this indexer as isValue to languages that use named indexers; it
		/// yields a bool for the given key.
		/// </summary>
		[IndexerName("isValue")]
		bool this[string Key]
		{[return: MarshalAs(UnmanagedType.U1)] get;}
		#endregion
		
		#region isStringValue
		/// <summary>
		/// The is* methods take a key together with a value to compare against and answer with a
		/// bool, marshalled as one byte.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] bool isStringValue(string Key, string value);
		#endregion
		
		#region isBoolValue
		[return: MarshalAs(UnmanagedType.U1)] bool isBoolValue(string Key, [MarshalAs(UnmanagedType.U1)] bool value);
		#endregion
		
		#region isDoubleValue
		[return: MarshalAs(UnmanagedType.U1)] bool isDoubleValue(string Key, double value);
		#endregion
		
		#region isLongValue
		[return: MarshalAs(UnmanagedType.U1)] bool isLongValue(string Key, int value);
		#endregion
		
		#region isObject
		[return: MarshalAs(UnmanagedType.U1)] bool isObject(string Key, IObject Object);
		#endregion
		
		#region destroy
		void destroy();
		#endregion
	}
}
