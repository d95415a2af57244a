/*
 * Supplies the lists of group, scan batch and scan folder names shown to the user, and converts
 * between stored names and display text. Each settings class keeps its names as one '|'-joined
 * string that its Set method builds and its Get method splits back. Each enumerator reads the
 * matching property of every document in a stock under a read lock and adds the names from its
 * settings argument. It then drops the empty name in favour of the localized "none" text and
 * returns the distinct names sorted. DisplayNameConvertor maps null or empty names to that "none"
 * text and back, and exposes instance forwarders for COM.
 */
using System;
using System.Runtime.InteropServices;
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.CommonLibrary;
using System.Collections;

namespace Nordaza.Scan.ScanCore
{
	#region GroupSettings
	public class GroupSettings
	{
		[Nordaza.Clients.ConfigManager.ConfigNodeValue()]
		public bool Visible = true;
		[Nordaza.Clients.ConfigManager.ConfigNodeValue()]
		protected string Groups = "";

		public const string SubNodeName = "Groups";

		/// <summary>
		/// An empty stored string yields an empty array, not Split's one-element array holding "";
		/// otherwise "A|B" gives {"A", "B"}.
		/// </summary>
		public string[] GetGroups()
		{
			if (Groups == "")
				return new string[0];
			else
				return Groups.Split('|');
		}

		/// <summary>
		/// Joins with '|' and adds no trailing separator, so {"A", "B"} stores "A|B". A name
		/// containing '|' is read back by GetGroups as two names, and {""} is read back as an empty
		/// array.
		/// </summary>
		public void SetGroups(string[] groups)
		{
			Groups = "";
			for (int i = 0; i < groups.Length; i++)
			{
				Groups += groups[i];
				if (i < groups.Length - 1) Groups += '|';
			}
		}
	}
	#endregion

	#region ScanBatchSettings
	public class ScanBatchSettings
	{
		[Nordaza.Clients.ConfigManager.ConfigNodeValue()]
		public bool Visible = true;
		[Nordaza.Clients.ConfigManager.ConfigNodeValue()]
		protected string ScanBatches = "";

		public const string SubNodeName = "Batches";

		/// <summary>
		/// Same '|'-joined storage and empty-string rule as GroupSettings.GetGroups.
		/// </summary>
		public string[] GetScanBatches()
		{
			if (ScanBatches == "")
				return new string[0];
			else
				return ScanBatches.Split('|');
		}

		/// <summary>
		/// Same joining as GroupSettings.SetGroups, with the same round-trip limits for '|' and for
		/// a single empty name.
		/// </summary>
		public void SetScanBatches(string[] sBatches)
		{
			ScanBatches = "";
			for (int i = 0; i < sBatches.Length; i++)
			{
				ScanBatches += sBatches[i];
				if (i < sBatches.Length - 1) ScanBatches += '|';
			}
		}
	}
    #endregion

    #region ScanFolderSettings
    public class ScanFolderSettings
    {
        [Nordaza.Clients.ConfigManager.ConfigNodeValue()]
        public bool Visible = true;
        [Nordaza.Clients.ConfigManager.ConfigNodeValue()]
        protected string ScanFolders = "";

        public const string SubNodeName = "Folders";

        /// <summary>
        /// Same '|'-joined storage and empty-string rule as GroupSettings.GetGroups.
        /// </summary>
        public string[] GetScanFolders()
        {
            if (ScanFolders == "")
                return new string[0];
            else
                return ScanFolders.Split('|');
        }

        /// <summary>
        /// Same joining as GroupSettings.SetGroups.
        /// </summary>
        public void SetScanFolders(string[] sFolders)
        {
            ScanFolders = "";
            for (int i = 0; i < sFolders.Length; i++)
            {
                ScanFolders += sFolders[i];
                if (i < sFolders.Length - 1) ScanFolders += '|';
            }
        }
    }
    #endregion

    #region GroupEnumerator
    [Guid("9AAAA1EE-60E6-4288-9026-158A7C145D1D")]
	[ComVisible(true)]
	public class GroupEnumerator : IGroupEnumerator
	{
		#region Constructors

		public GroupEnumerator()
		{
		}

		#endregion

		#region IGroupEnumerator Members

		/// <summary>
		/// The Hashtable is used as a set, so a name found in several documents or also in settings
		/// appears once. Example: documents in groups "B" and "", with settings {"A", "B"}, give
		/// the keys B, "" and A. Removing "" and adding the none text leaves three names, returned
		/// in Array.Sort order. The none text is added even when no document or setting has an
		/// empty name.
		/// </summary>
		public string[] Enumerate(IGroupSettings settings, IPersistentStock stock)
		{
			// collect all groups in a hashtable
			Hashtable hashTable = new Hashtable();

			if(stock != null)
			{
				// The read lock is held across the whole loop, so DocumentCount and each
				// DocumentAt are read under the same lock. It is released when the using block
				// ends.
				using(new StockReadLock(stock))
				{
					IStock st = stock.Stock;
					for (int i = 0; i < st.DocumentCount; ++i)
					{
						IDocument doc = st.DocumentAt(i);
						hashTable[doc.Group] = true;
					}
				}
			}

			if (settings != null)
			{
				foreach (string s in settings.Groups)
				{
					hashTable[s] = true;
				}
			}		

			// Die "" Eintraege vom UI abfangen und duch <keine Gruppe> ersetzen
			hashTable.Remove("");
			// This runs after the Remove, so an existing key equal to the none text simply merges
			// with it.
			hashTable[DisplayNameConvertor.GroupToDisplayString("")] = true;

			int j = 0;
			// Array.CreateInstance with typeof(string) builds a real string[], so the 'as
			// string[]' cast at the end does not yield null.
			Array keys = Array.CreateInstance(typeof(string), hashTable.Keys.Count);
			foreach (string s in hashTable.Keys )
			{
				keys.SetValue(s, j);
				j++;
			}

			// With no comparer given, Array.Sort orders the strings by the default string
			// comparison.
			Array.Sort(keys);
			return keys as string[];
		}

		#endregion
	}
	#endregion

	#region BatchEnumerator
	[Guid("D80ACA7F-5CED-4939-BED0-809B2E2EC3B3")]
	[ComVisible(true)]
	public class BatchEnumerator : IBatchEnumerator
	{
		#region Constructors

		public BatchEnumerator()
		{
		}

		#endregion

		#region IGroupEnumerator Members

		/// <summary>
		/// Same steps as GroupEnumerator.Enumerate, using each document's ScanBatch and the
		/// settings' ScanBatches.
		/// </summary>
		public string[] Enumerate(IScanBatchSettings settings, IPersistentStock stock)
		{
			// collect all groups in a hashtable
			Hashtable hashTable = new Hashtable();

			if(stock != null)
			{
				using(new StockReadLock(stock))
				{
					IStock st = stock.Stock;
					for (int i = 0; i < st.DocumentCount; ++i)
					{
						IDocument doc = st.DocumentAt(i);
						hashTable[doc.ScanBatch] = true;
					}
				}
			}

			if (settings != null)
			{
				foreach (string s in settings.ScanBatches)
				{
					hashTable[s] = true;
				}
			}

			// Die "" Eintraege vom UI abfangen und duch <keine Gruppe> ersetzen
			hashTable.Remove("");
			hashTable[DisplayNameConvertor.GroupToDisplayString("")] = true;

			int j = 0;
			Array keys = Array.CreateInstance(typeof(string), hashTable.Keys.Count);
			foreach (string s in hashTable.Keys )
			{
				keys.SetValue(s, j);
				j++;
			}

			Array.Sort(keys);
			return keys as string[];
		}
		#endregion
    }
    #endregion

    #region FolderEnumerator
    [Guid("5136EAF4-1A0D-41a6-AAB6-848D309186E4")]
    [ComVisible(true)]
    public class FolderEnumerator : IFolderEnumerator
    {
        #region Constructors

        public FolderEnumerator()
        {
        }

        #endregion

        #region IGroupEnumerator Members

        /// <summary>
        /// Same steps as GroupEnumerator.Enumerate, using each document's ScanFolder and the
        /// settings' ScanFolders.
        /// </summary>
        public string[] Enumerate(IScanFolderSettings settings, IPersistentStock stock)
        {
            // collect all groups in a hashtable
            Hashtable hashTable = new Hashtable();

            if (stock != null)
            {
                using (new StockReadLock(stock))
                {
                    IStock st = stock.Stock;
                    for (int i = 0; i < st.DocumentCount; ++i)
                    {
                        IDocument doc = st.DocumentAt(i);
                        hashTable[doc.ScanFolder] = true;
                    }
                }
            }

            if (settings != null)
            {
                foreach (string s in settings.ScanFolders)
                {
                    hashTable[s] = true;
                }
            }

            // Clear the "" en listview and replace it with <none>
            hashTable.Remove("");
            hashTable[DisplayNameConvertor.GroupToDisplayString("")] = true;

            int j = 0;
            Array keys = Array.CreateInstance(typeof(string), hashTable.Keys.Count);
            foreach (string s in hashTable.Keys)
            {
                keys.SetValue(s, j);
                j++;
            }

            Array.Sort(keys);
            return keys as string[];
        }
        #endregion
    }
    #endregion

    #region DisplayNameConvertor

    [Guid("2b29c41a-794a-3e49-82d1-6e190feba056")]
	[ComVisible(true)]
	public sealed class DisplayNameConvertor : IDisplayNameConvertor
	{
		#region Constructors
		public DisplayNameConvertor()
		{
        }
        #endregion

        #region IDisplayNameConvertor Members

        /// <summary>
        /// Both null and "" map to the localized "none" string from StringTable. Any other name,
        /// including one of only spaces, is returned unchanged.
        /// </summary>
        public static string GroupToDisplayString(string groupName)
        {
            if (groupName == null || groupName == "")
                return StringTable.GetString("none");
            else
                return groupName;
        }

        /// <summary>
        /// Inverse of GroupToDisplayString by exact, case-sensitive comparison with the none text.
        /// A real name spelled exactly like that text also comes back as "".
        /// </summary>
        public static string GroupFromDisplayString(string groupName)
        {
            if (groupName == StringTable.GetString("none"))
                return "";
            else
                return groupName;
        }

		/// <summary>
		/// The batch and folder methods repeat the group pair's mapping unchanged.
		/// </summary>
		public static string BatchFromDispalyString(string batchName)
		{
            if (batchName == StringTable.GetString("none"))
				return "";
			else
				return batchName;
        }
        public static string FolderToDispalyString(string folderName)
        {
            if (folderName == null || folderName == "")
                return StringTable.GetString("none");
            else
                return folderName;
        }

        public static string FolderFromDispalyString(string folderName)
        {
            if (folderName == StringTable.GetString("none"))
                return "";
            else
                return folderName;
        }

        public static string BatchToDispalyString(string batchName)
		{
			if (batchName == null || batchName == "")
				return StringTable.GetString("none");
			else
				return batchName;
        }

        #endregion

        #region IDisplayNameConvertor Members

        /// <summary>
        /// Records which callback HandleWrongRecognized chose by storing the matching StringTable
        /// text. Text stays "" if no callback is called.
        /// </summary>
        class WrongRecognizedIndex : IWrongRecognizedIndexHandler
		{
			public void OnBadChecksum()
			{
				m_text = StringTable.GetString("BadChecksum");
			}
			public void OnRegularExpression()
			{
				m_text = StringTable.GetString("RegEx");
			}
			public void OnNotRecognized()
			{
				m_text = StringTable.GetString("NotRecognized");
			}

			public string Text
			{
				get { return m_text; }
			}

			private string m_text = "";
		}

		/// <summary>
		/// When HandleWrongRecognized returns true, the text set by its callback is shown.
		/// Otherwise the raw Index goes through GroupToDisplayString, so an empty index shows as
		/// the none text.
		/// </summary>
		public static string IndexToDisplayString(IDocumentIndex index)
		{
			WrongRecognizedIndex wrong = new WrongRecognizedIndex();
			if(index.HandleWrongRecognized(wrong))
				return wrong.Text;
			return GroupToDisplayString(index.Index);
		}

		#endregion

		#region IDisplayNameConvertor Members

		/// <summary>
		/// Static members cannot be reached through a COM interface, so these instance methods
		/// forward to the static ones for COM callers.
		/// </summary>
		public string GroupToDisplayStringCOM(string groupName)
		{
			return GroupToDisplayString(groupName);
		}

		public string IndexToDisplayStringCOM(IDocumentIndex index)
		{
			return IndexToDisplayString(index);
		}
		#endregion
    }
    #endregion
}
