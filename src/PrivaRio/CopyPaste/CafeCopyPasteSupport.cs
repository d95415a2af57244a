using System;
using System.Windows.Forms;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.CopyPaste
{
	/// <summary>
	/// Allows easy handling of clipboard functions.
	/// </summary>
	public sealed class CafeCopyPasteSupport
	{
		private CafeCopyPasteSupport()
		{}

		#region Static Methods

		/// <summary>
		/// Writes the GenericCopyPasteItem to the clipboard.
		/// </summary>
		/// <param name="controller">The Controller for which the CopyPasteprocess belongs to.</param>
		/// <param name="copyPasteItem">The CopyPasteItem to the write to the clipboard</param>
		public static void CopyToClipboard(IController controller, GenericCopyPasteItem copyPasteItem)
		{
			try
			{
				// Clipboard failures are logged, not thrown; the caller is not told the copy
				// failed.
				Clipboard.SetDataObject(copyPasteItem);
			}
			catch (System.Exception e)
			{
				string msg = IXCafe.FormatString("CafeCopyPasteSupport.ClipboardError", e.Message);
				CafeLog.WriteMessage(LogType.ImpNote, e, msg, false);
			}
		}

		/// <summary>
		/// Reads the GenericCopyPasteItem from the clipboard.
		/// </summary>
		/// <param name="controller">The Controller for which the CopyPasteprocess belongs to.</param>
		/// <param name="modelItemType">The Type of the IXCafe ModelItem.</param>
		/// <param name="currentServer">The Servername of the currently connected IXCafe Server.</param>
		/// <returns>A GenericCopyPasteItem</returns>
		public static GenericCopyPasteItem GetItemFromClipboard(IController controller, Type modelItemType, string currentServer)
		{
			// Returns null when the clipboard holds no GenericCopyPasteItem or reading fails;
			// exceptions are only logged.
			GenericCopyPasteItem copyPasteItem = null;

			try
			{
				IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();

				if(dataObject != null && dataObject.GetDataPresent(typeof(GenericCopyPasteItem)))
				{
					copyPasteItem = 
						(GenericCopyPasteItem)dataObject.GetData(typeof(GenericCopyPasteItem));

					if(copyPasteItem != null)
					{
						// Items copied for another model type or from another server are dropped,
						// so the paste yields null.
						if(copyPasteItem.Type != modelItemType ||
							copyPasteItem.ConnectedServer != currentServer)
						{
							copyPasteItem = null;	
						}
					}
				}
			}
			catch (System.Exception e)
			{
				string msg = IXCafe.FormatString("CafeCopyPasteSupport.ClipboardError", e.Message);
				CafeLog.WriteMessage(LogType.ImpNote, e, msg, false);
			}

			return copyPasteItem;
		}

		#endregion
	}
}
