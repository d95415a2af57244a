using System;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// A livelink folder
	/// </summary>
	public class LivelinkFolder
	{
		/// <summary>
		/// the folder name
		/// </summary>
		[ConfigNodeValue]
		public readonly string Name = "";
		/// <summary>
		/// true if this folder is a placeholder
		/// </summary>
		[ConfigNodeValue]
		public readonly bool IsPlaceholder = false;
		/// <summary>
		/// the node id of this folder
		/// </summary>
		[ConfigNodeValue]
		public readonly long NodeID = 0;
		/// <summary>
		/// the volume id of this folder
		/// </summary>
		[ConfigNodeValue]
		public readonly long VolID = 0;
		/// <summary>
		/// the type of this folder
		/// </summary>
		[ConfigNodeValue]
		public readonly long Type = 0;
		/// <summary>
		/// creates a folder object
		/// </summary>
		/// <param name="name">the name of the folder</param>
		/// <param name="isPlacehoder">true if this folder is a placeholder</param>
		public LivelinkFolder(string name, bool isPlacehoder)
		{
			// Only the name and the placeholder flag are set here, so NodeID, VolID and Type keep
			// their default of 0.
			Name = name;
			IsPlaceholder = isPlacehoder;
		}

		/// <summary>
		/// creates a livelink folder
		/// </summary>
		/// <param name="name">the name of the folder</param>
		/// <param name="isPlacehoder">true if this folder is a placeholder</param>
		/// <param name="nodeId">the node id</param>
		/// <param name="volId">the volume id</param>
		/// <param name="type">the type of the folder</param>
		public LivelinkFolder(string name, bool isPlacehoder, long nodeId, long volId, long type)
		{
			// All five values are readonly, so a constructor is the only place they can be set.
			// The browser fills them from the tree node's Item, one entry per path level.
			Name = name;
			IsPlaceholder = isPlacehoder;
			NodeID = nodeId;
			VolID = volId;
			Type = type;
		}
	}
}
