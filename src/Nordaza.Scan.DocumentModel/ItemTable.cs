/*
 * A Hashtable that holds stored items keyed by UniqueID, so adding an item with an existing ID
 * replaces the old entry. Items that are not IPersistableItemImpl are traced and skipped.
 */
using System;
using System.Diagnostics;
using System.Collections;



namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Summary description for ItemTable.
	/// </summary>
	/// 
	internal class ItemTable: Hashtable
	{
		// f³gt ein item in diese Liste ein
		public void Add( IPersistableItem item)
		{
			IPersistableItemImpl impl = item as IPersistableItemImpl;
			if (impl == null) 
			{
				Trace.WriteLine("ItemTable::Add: impl = null", "2.LOGSEV");
				return ;
			}
			this[impl.UniqueID] = item;
		}

		public Array ToArray(Type type)
		{
			// Elements follow the Hashtable's Values order, which is unspecified. type must accept
			// every item, or SetValue throws.
			Array result = Array.CreateInstance(type, Values.Count);
			int i = 0;
			foreach(System.Object docObject in Values)
			{
				result.SetValue(docObject, i++);
			}
			return result;
		}
	}
}
