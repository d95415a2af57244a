namespace AlraVia.Imaging.LLAPI
{
	using System;
	using System.Collections.Generic;
	using Base;

	/// <summary>
	/// API wrapper for physical objects commands.
	/// </summary>
	public class LapiPhysicalObjects : LLSessionHolder
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="session">LLSession</param>
		public LapiPhysicalObjects(LLSession session)
			: base(session)
		{}

		/// <summary>
		/// Gets the list of object identification codes
		/// </summary>
		/// <returns>LLAssoc of objectCode keys</returns>
		public LLAssoc GetObjCodes()
		{
			// The whole response is returned as is, unlike the other calls, which extract a single
			// key.
			LLAssoc result = Session.Execute("PhysObjGetCodes");

			return result;
		}

		/// <summary>
		/// Gets the list of available media types of physical objects
		/// </summary>
		/// <returns>LLRecArray of media types</returns>
		public LLRecArray GetMediaTypes()
		{
			LLResponseAssoc result = Session.Execute("PhysObjGetMediaType");
			// The response key is upper case although the command name is mixed case; the other
			// calls follow the same pattern.
			return (LLRecArray) result["MEDIATYPE"];
		}

		/// <summary>
		/// Gets the physical info about the item provided
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the info</param>
		/// <returns>LLAssoc</returns>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public LLAssoc GetItemInfo(int itemId)
		{
			return this.GetItemInfo((long) itemId);
		}

		/// <summary>
		/// Gets the physical info about the item provided
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the info</param>
		/// <returns>LLAssoc</returns>
		public LLAssoc GetItemInfo(long itemId)
		{
			// IDs are sent as LLInteger of a long, so the int overloads only widen and forward.
			LLResponseAssoc result = Session.Execute("PhysObjGetInfo", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("ItemID", new LLInteger(itemId))
			});
			return (LLAssoc) result["PHYSITEMINFO"];
		}

		/// <summary>
		/// Gets the item location, checkin and checkout history
		/// </summary>
		/// <param name="itemIds">LLList Containing Item and/or Container Id's</param>
		/// <returns>The item location and checkin/checkout history</returns>
		public LLAssoc GetItemsHistory(LLList itemIds)
		{
			LLResponseAssoc result = Session.Execute("PhysObjGetItemsHistory", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("NodeIDList", itemIds)
			});
			return (LLAssoc) result["ITEMSHISTORY"];
		}
		
		/// <summary>
		/// Gets the requests entry associated with the current item, it's parent container, and the item's box
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the requests</param>
		/// <param name="itemRequests">Requests entries associated with the current item (itemId)</param>
		/// <param name="parentRequests">Requests entries associated with the current item's container (itemId)</param>
		/// <param name="boxRequests">Requests entries associated with the current item's box (itemId)</param>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void GetAllItemRequests(int itemId, out LLRecArray itemRequests, out LLRecArray parentRequests, out LLRecArray boxRequests)
		{
			this.GetAllItemRequests((long)itemId, out itemRequests, out parentRequests, out boxRequests);
		}

		/// <summary>
		/// Gets the requests entry associated with the current item, it's parent container, and the item's box
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the requests</param>
		/// <param name="itemRequests">Requests entries associated with the current item (itemId)</param>
		/// <param name="parentRequests">Requests entries associated with the current item's container (itemId)</param>
		/// <param name="boxRequests">Requests entries associated with the current item's box (itemId)</param>
		public void GetAllItemRequests(long itemId, out LLRecArray itemRequests, out LLRecArray parentRequests, out LLRecArray boxRequests)
		{
			LLResponseAssoc result = Session.Execute("PhysObjGetAllRequests", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(itemId))
			});
			// All three arrays come from one server call; the cast throws InvalidCastException if
			// a key is missing or holds another type.
			itemRequests = ((LLRecArray) result["ITEMREQUESTS"]);
			parentRequests = ((LLRecArray) result["PARENTREQUESTS"]);
			boxRequests = ((LLRecArray) result["BOXREQUESTS"]);
		}

		/// <summary>
		/// Gets the item's context menu commands
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the context commands</param>
		/// <param name="nextUrl">Next URL passed along with the context commands request</param>
		/// <returns>LLList Containing an Assoc for each command available</returns>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public LLList GetItemFunctionMenu(int itemId, string nextUrl)
		{
			return this.GetItemFunctionMenu((long)itemId, nextUrl);
		}
		
		/// <summary>
		/// Gets the item's context menu commands
		/// </summary>
		/// <param name="itemId">Container or Item's ID for the context commands</param>
		/// <param name="nextUrl">Next URL passed along with the context commands request</param>
		/// <returns>LLList Containing an Assoc for each command available</returns>
		public LLList GetItemFunctionMenu(long itemId, string nextUrl)
		{
			LLResponseAssoc result = Session.Execute("PhysObjFunctionMenu", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(itemId)),
				LLDictionaryBase.CreateKeyValuePair("nextUrl", nextUrl)
			});
			return (LLList) result["MENUCMDS"];
		}
		
		/// <summary>
		/// Sends a physical object request to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container or item the request is for</param>
		/// <param name="requestInfo">Assoc containing RequestTo, RequestedFor, RequiredAt, RequiredByDate information</param>
		/// <param name="action">Action to perform on the item</param>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void RequestItem(int itemId, LLAssoc requestInfo, int action)
		{
			this.RequestItem((long)itemId, requestInfo, action);
		}

		/// <summary>
		/// Sends a physical object request to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container or item the request is for</param>
		/// <param name="requestInfo">Assoc containing RequestTo, RequestedFor, RequiredAt, RequiredByDate information</param>
		/// <param name="action">Action to perform on the item</param>
		public void RequestItem(long itemId, LLAssoc requestInfo, int action)
		{
			// No result is read. Failures surface only as exceptions thrown by Session.Execute.
			Session.Execute("PhysObjRequest", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(itemId)),
				LLDictionaryBase.CreateKeyValuePair("RequestInfo", requestInfo),
				LLDictionaryBase.CreateKeyValuePair("Action", action)
			});
		}
		/// <summary>
		/// Sends a physical object charge out to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container the charge out is for</param>
		/// <param name="borrowInfo">Assoc containing borrower information</param>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void ChargeItemOut(int itemId, LLAssoc borrowInfo)
		{
			this.ChargeItemOut((long)itemId, borrowInfo);
		}

		/// <summary>
		/// Sends a physical object charge out to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container the charge out is for</param>
		/// <param name="borrowInfo">Assoc containing borrower information</param>
		public void ChargeItemOut(long itemId, LLAssoc borrowInfo)
		{
			Session.Execute("PhysObjChargeOut", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(itemId)),
				LLDictionaryBase.CreateKeyValuePair("BorrowInfo", borrowInfo)
			});
		}

		/// <summary>
		/// Sends a physical object charge in to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container the charge in is for</param>
		/// <param name="borrowInfo">Assoc containing borrower information</param>
		/// <param name="action">Action to perform on the item</param>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void ChargeItemIn(int itemId, LLAssoc borrowInfo, int action)
		{
			this.ChargeItemIn((long)itemId, borrowInfo, action);
		}

		/// <summary>
		/// Sends a physical object charge in to LAPI
		/// </summary>
		/// <param name="itemId">NodeID of the container the charge in is for</param>
		/// <param name="borrowInfo">Assoc containing borrower information</param>
		/// <param name="action">Action to perform on the item</param>
		public void ChargeItemIn(long itemId, LLAssoc borrowInfo, int action)
		{
			Session.Execute("PhysObjChargeIn", new KeyValuePair<LLValue, LLValue>[]
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(itemId)),
				LLDictionaryBase.CreateKeyValuePair("BorrowInfo", borrowInfo),
				LLDictionaryBase.CreateKeyValuePair("Action", action)
			});
		}

		/// <summary>
		/// Sends Physical Objects to the user's pickup list
		/// </summary>
		/// <param name="itemIds">List of node IDs to add to a user's pickup list</param>
		/// <param name="add">true to Add, false to Remove</param>
		public void FlagItemsForPickUp(LLList itemIds, bool add)
		{
			// The same command both adds and removes items, depending on bAdd. The list is sent
			// under the key DataIDList, not NodeIDList.
			Session.Execute("PhysObjFlagForPickUp", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("DataIDList", itemIds),
				LLDictionaryBase.CreateKeyValuePair("bAdd", add)
			});
		}

		/// <summary>
		/// Gets the physical objects borrowed by the user
		/// </summary>
		/// <param name="userId">RequestInfo.RequestedForID</param>
		/// <returns>LLRecArray of Nodes checked out to the user</returns>
		[Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public LLRecArray GetBorrowedItems(int userId)
		{
			return this.GetBorrowedItems((long) userId);
		}

		/// <summary>
		/// Gets the physical objects borrowed by the user
		/// </summary>
		/// <param name="userId">RequestInfo.RequestedForID</param>
		/// <returns>LLRecArray of Nodes checked out to the user</returns>
		public LLRecArray GetBorrowedItems(long userId)
		{
			LLResponseAssoc result = Session.Execute("PhysObjBorrowedItems", new KeyValuePair<LLValue, LLValue>[] 
			{
				LLDictionaryBase.CreateKeyValuePair("userID", new LLInteger(userId))
			});
			// The response key must be BORROWEDITEMS; a missing key or a value of another type
			// makes the cast throw.
			return (LLRecArray) result["BORROWEDITEMS"];
		}
	}
}
