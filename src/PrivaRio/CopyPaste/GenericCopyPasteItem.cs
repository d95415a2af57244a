/*
 * Holds the runtime ids of copied items together with their model item type and the server they
 * came from. It is marked Serializable so it can be placed on the clipboard, and
 * GetItemFromClipboard discards it when the type or server differs.
 */
using System;
using System.Collections.Generic;

namespace AlraVia.Cafe.CopyPaste
{
	/// <summary>
	/// Represents an Item that was copied to the clipboard.
	/// </summary>
	[Serializable]
	public class GenericCopyPasteItem
	{
		private List<string> runtimeIds;
		private Type type;
		private string connectedServer;

		public GenericCopyPasteItem(List<string> runtimeIds, 
			Type type, string connectedServer)
		{
			this.runtimeIds = runtimeIds;
			this.type = type;
			this.connectedServer = connectedServer;
		}

        public List<string> RuntimeIds
		{
			get { return runtimeIds; }
		}

        public Type Type
		{
			get { return type; }
		}

        public string ConnectedServer
		{
			get { return connectedServer; }
		}
	}
}
