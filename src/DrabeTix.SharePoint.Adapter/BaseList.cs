using DrabeTix.SharePoint.Adapter.SharepointCopy;
using DrabeTix.SharePoint.Adapter.SharepointDws;
using DrabeTix.SharePoint.Adapter.SharepointLists;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>
	/// This abstract class represents a Microsoft Office SharePoint Server
	/// 2007 list and defines methods and data that child classes for specialized
	/// list implementations should implement or overload.
	/// </summary>
	public abstract class BaseList
	{
		/// <summary>
		/// List service from Microsoft Office SharePoint Server 2007 consumed as a webservice.
		/// </summary>
		protected Lists listService = new Lists();

		/// <summary>
		/// Copy service from Microsoft Office SharePoint Server 2007 consumed as a webservice.
		/// </summary>
		protected Copy copyService = new Copy();

		/// <summary>
		/// Dws service from Microsoft Office SharePoint Server 2007 consumed as a webservice.
		/// </summary>
		protected Dws dwsService = new Dws();

		/// <summary>
		/// Hierarchy settings as provided from outside consumer.
		/// </summary>
		protected HierarchySettings hierarchySettings = new HierarchySettings();

		/// <summary>
		/// Microsoft Office SharePoint Server specific id of the list that is bound to this object.
		/// </summary>
		protected string listId = string.Empty;

		/// <summary>
		/// Microsoft Office SharePoint Server specific URL of the list that is bound to this object.
		/// </summary>
		protected string URL = string.Empty;

		/// <summary>
		/// Folder name that is currently used in hierarchy as a storage location.
		/// </summary>
		protected string hierarchyFolder = string.Empty;

		/// <summary>
		/// List property that holds the item id.
		/// </summary>
		protected const string SP_ID = "ows_ID";

		/// <summary>
		/// List property that holds the file system object type of an item.
		/// </summary>
		protected const string SP_FSObjType = "ows_FSObjType";

		/// <summary>
		/// List property that holds the linked file name of an item.
		/// </summary>
		protected const string SP_LinkFilename = "ows_LinkFilename";

		/// <summary>
		/// List property that holds the name or title of an item.
		/// </summary>
		protected const string SP_NameOrTitle = "ows_NameOrTitle";

		/// <summary>
		/// Microsoft Office SharePoint Server server that holds this list.
		/// </summary>
		protected SharePointServer server;

		/// <summary>
		/// Cached columns of the whole list.
		/// </summary>
		protected ColumnList allColumns;

		/// <summary>
		/// Cached visible and writable columns of the list.
		/// </summary>
		protected ColumnList visibleAndWritableColumns;

		public List<string> TraceLog { get; protected set; } = new List<string>();

		/// <summary>
		/// Relative path of the folder that is currently used in hierarchy as a storage location. The path starts with a slash, e.g. /2009-7-28
		/// </summary>
		public string HierarchyFolder
		{
			get { return hierarchyFolder; }
		}

		/// <summary>
		/// Absolute path of the folder that is currently used in hierarchy as a storage location. The path starts with a slash, e.g. /2009-7-28
		/// </summary>
		public string HierarchyFolderPath
		{
			get
			{
				// This is empty when no folder is set, so callers can append it directly after the
				// list path. Example: "2009-7-28" gives "/2009-7-28".
				if (!string.IsNullOrEmpty(hierarchyFolder))
				{
					return "/" + hierarchyFolder;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// The Microsoft Office SharePoint Server server that holds this list.
		/// </summary>
		protected SharePointServer Server
		{
			get { return server; }
			set { server = value; }
		}

		/// <summary>
		/// Initializes this list object with default network credentials.
		/// </summary>
		/// <param name="url">The URI of the server. Example: http://localhost</param>
		/// <param name="listId">The Guid of the list that should be used write information to.</param>
		public void Init(string url, string listId)
		{
			// All three services share one account, so list, copy and document downloads run under
			// the same identity.
			listService.Credentials = CredentialCache.DefaultNetworkCredentials;
			copyService.Credentials = CredentialCache.DefaultNetworkCredentials;
			dwsService.Credentials = CredentialCache.DefaultNetworkCredentials;

			InitInternal(url, listId);
		}

		/// <summary>
		/// Initializes this list object with special credentials.
		/// </summary>
		/// <param name="url">The URI of the server. Example: http://localhost</param>
		/// <param name="listId">The guid of the list that should be used write information to.</param>
		/// <param name="user">The username for credentials. It is allowed to use a "dollar sign" ($) within usernames.</param>
		/// <param name="password">The password that should be used for external credentials.</param>
		public void Init(string url, string listId, string user, string password)
		{
			if (user.IndexOf('\\') != -1)
			{
				string[] strDat = user.Split('\\');
				if (strDat.Length == 2)
				{
					listService.Credentials = new NetworkCredential(strDat[1], password, strDat[0]);
					copyService.Credentials = new NetworkCredential(strDat[1], password, strDat[0]);
					dwsService.Credentials = new NetworkCredential(strDat[1], password, strDat[0]);
				}
			}
			else
			{
				listService.Credentials = new NetworkCredential(user, password);
				copyService.Credentials = new NetworkCredential(user, password);
				dwsService.Credentials = new NetworkCredential(user, password);
			}
			InitInternal(url, listId);
		}

		/// <summary>
		/// Performs the logic needed for initialization.
		/// </summary>
		/// <param name="url">A string defining the web service URL.</param>
		/// <param name="listId">A string defining the list id.</param>
		private void InitInternal(string url, string listId)
		{
			// the standard url of the SharePoint services
			listService.Url = $"{url}/_vti_bin/Lists.asmx";
			copyService.Url = $"{url}/_vti_bin/Copy.asmx";
			dwsService.Url = $"{url}/_vti_bin/Dws.asmx";

			URL = url;
			this.listId = listId;
		}

		/// <summary>
		/// Prepares data that should be stored in the SharePoint server list.
		/// </summary>
		/// <param name="data">Data that should be prepared for storage. Keys are SharePoint server internal names of fields. Values are the values that should be saved.</param>
		/// <returns>The prepared data ready for SharePoint server storage.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
			"CA1062:Validate arguments of public methods", MessageId = "0")]
		public Hashtable PrepareData(Hashtable data)
		{
			Hashtable newData = new Hashtable();
			// Every value must be non-null, because ToString is called on each one. Keys are
			// copied unchanged.
			foreach (string key in data.Keys)
			{
				string temp = data[key].ToString();
				// '&' is escaped first. Otherwise the ampersands added by the later replacements
				// would be escaped again, so "<" would become "&amp;lt;" instead of "&lt;".
				temp = temp.Replace("&", "&amp;");
				temp = temp.Replace("<", "&lt;");
				temp = temp.Replace(">", "&gt;");
				temp = temp.Replace("'", "&apos;");
				temp = temp.Replace("\"", "&quot;");
				newData.Add(key, temp);
			}
			return newData;
		}

		/// <summary>
		/// Replaces the illegal characters.
		/// </summary>
		/// <param name="s">The string.</param>
		/// <param name="illegalChars">The illegal chars.</param>
		/// <param name="replacementChar">The replacement char.</param>
		/// <returns>The replaced.</returns>
		public string ReplaceIllegalCharacters(string s, char[] illegalChars, char replacementChar)
		{
			// The replacement char should not be in illegalChars, or the output depends on the
			// order of the array. Example: "a:b?c" with '_' gives "a_b_c".
			foreach (char illegalChar in illegalChars)
			{
				s = s.Replace(illegalChar, replacementChar);
			}

			return s;
		}

		/// <summary>
		/// Replaces the illegal file name characters.
		/// </summary>
		/// <param name="s">The file name.</param>
		/// <returns>The replaced.</returns>
		public string ReplaceIllegalCharacters(string s)
		{
			return ReplaceIllegalCharacters(s, illegalFilenameChars, '_');
		}

		// Microsoft Office SharePoint Server service connections are done with this temporary object. Holds the XML data from the server services for this list.
		protected XmlDocument schema;

		/// <summary>
		/// The Microsoft Office SharePoint Server service connections are done with this temporary object.
		/// </summary>
		/// <returns>The XML data from the server services for this list.</returns>
		public XmlDocument Schema
		{
			get
			{
				// The schema is fetched once and reused until GetItemCount clears it for a fresh count.
				if (schema != null)
				{
					return schema;
				}
				XmlNode list = listService.GetList(listId);
				if (list == null)
				{
					throw new NullReferenceException(Properties.Resources.MOSSListInfoNotAvailable);
				}
				schema = new XmlDocument();

				// add the processing instruction first
				XmlProcessingInstruction pi =
					schema.CreateProcessingInstruction("xml", "version='1.0'");
				// The declaration must come before the document element. The list node belongs to
				// the service's document, so it has to be imported before it can be appended.
				schema.AppendChild(pi);

				// set up the imported node
				XmlNode importNode = schema.ImportNode(list, true);

				// finally append the document element node
				schema.AppendChild(importNode);

				return schema;
			}
		}

		protected ListInformation information;

		/// <summary>
		/// Gets the information.
		/// </summary>
		/// <value>The information.</value>
		public ListInformation Information
		{
			get
			{
				if (information != null)
				{
					return information;
				}
				information = GetInformation();
				return information;
			}
		}

		/// <summary>
		/// Gets the information.
		/// </summary>
		/// <returns>Holds general information about a list.</returns>
		private ListInformation GetInformation()
		{
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(Schema.NameTable);
			nsMgr.AddNamespace("cap", "http://schemas.microsoft.com/sharepoint/soap/");

			// set up URL parts
			XmlNode listNode = Schema.SelectSingleNode("//cap:List", nsMgr);
			// A fresh ListInformation is built from the schema on every call, so the base path is
			// prefixed exactly once. It also replaces the cached Information.
			information = new ListInformation(listNode);

			int startAt = URL.ToUpper().StartsWith("HTTPS") ? 8 : 7;
			int stopAt = URL.IndexOf('/', startAt);

			string basePath = stopAt > 0 ? URL.Substring(0, stopAt) : URL;
			information.DefaulViewURL = basePath + information.DefaulViewURL;

			return information;
		}

		/// <summary>
		/// Gets the item count.
		/// </summary>
		/// <returns>The item count.</returns>
		public int GetItemCount()
		{
			// we will not use the fast and reliable GetInformation() method, if
			// a hierarchy folder is set. This is because the item count
			// only gives correct results if all items are located in the
			// root folder. Thus, we have to select the items which are located
			// in the hierarchy and count those items manually.
			if (string.IsNullOrEmpty(HierarchyFolder))
			{
				// get item count for root folder
				schema = null;
				ListInformation temp = GetInformation();
				return temp.ItemCount;
			}
			// get item count for sub folder
			XmlDocument doc = new XmlDocument();

			XmlNode viewFields = doc.CreateNode(XmlNodeType.Element, "ViewFields", "");
			viewFields.InnerXml = "<FieldRef Name='ID' />";

			XmlNode queryOptions = doc.CreateNode(XmlNodeType.Element, "QueryOptions", "");
			queryOptions.InnerXml =
				"<IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns>";
			// The query is restricted to the current hierarchy folder, e.g. the default view URL
			// followed by "/2009-7-28", so only that folder's items are counted.
			if (hierarchySettings.Mode != HierarchyMode.None)
			{
				queryOptions.InnerXml += "<Folder>" + Information.DefaulViewURLShort2 +
					HierarchyFolderPath + "</Folder>";
			}
			XmlNode list = listService.GetListItems(listId,
				string.Empty, null, null, "0", queryOptions, string.Empty);

			// found out the item count
			XmlDocument result = new XmlDocument();
			result.InnerXml = list.InnerXml;

			// An empty ItemCount attribute counts as zero items.
			string sItemCount = result.DocumentElement.Attributes["ItemCount"].Value;
			if (string.IsNullOrEmpty(sItemCount))
			{
				return 0;
			}
			return int.Parse(sItemCount);
		}

		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>The columns.</returns>
		public virtual ColumnList GetColumns(ColumnList.Range range)
		{
			// There are two separate caches. Any range other than All shares the
			// visible-and-writable cache.
			if (range == ColumnList.Range.All)
			{
				if (allColumns != null)
				{
					return allColumns;
				}
			}
			else if (visibleAndWritableColumns != null)
			{
				return visibleAndWritableColumns;
			}

			XmlNamespaceManager nsMgr = new XmlNamespaceManager(Schema.NameTable);
			nsMgr.AddNamespace("cap", "http://schemas.microsoft.com/sharepoint/soap/");

			XmlNode fields = Schema.SelectSingleNode("//cap:Fields", nsMgr);
			if (range == ColumnList.Range.All)
			{
				allColumns = new ColumnList(fields, range);
				return allColumns;
			}
			visibleAndWritableColumns = new ColumnList(fields, range);
			return visibleAndWritableColumns;
		}

		/// <summary>
		/// Gets the document.
		/// </summary>
		/// <param name="fileURL">The file URL.</param>
		/// <returns>The document.</returns>
		public byte[] GetDocument(string fileURL)
		{
			if (string.IsNullOrEmpty(fileURL))
			{
				throw new ArgumentException(
					string.Format(Properties.Resources.ValueIsNullOrEmpty, "fileURL"));
			}

			WebClient client = new WebClient();
			// The download reuses the list service credentials, so Init must have run first.
			client.Credentials = listService.Credentials;
			return client.DownloadData(fileURL);
		}

		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <returns>The items.</returns>
		protected XmlNodeList GetRows()
		{
			XmlDocument doc = new XmlDocument();

			XmlNode viewFields = doc.CreateNode(XmlNodeType.Element, "ViewFields", "");
			viewFields.InnerXml = "<FieldRef Name='ID' />";

			XmlNode queryOptions = doc.CreateNode(XmlNodeType.Element, "QueryOptions", "");
			queryOptions.InnerXml =
				"<IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns>" +
				"<DateInUtc>TRUE</DateInUtc>";
			if (hierarchySettings.Mode != HierarchyMode.None)
			{
				queryOptions.InnerXml += "<Folder>" + Information.DefaulViewURLShort2 +
					HierarchyFolderPath + "</Folder>";
			}

			XmlNode list = listService.GetListItems(listId,
				string.Empty, null, null, "0", queryOptions, string.Empty);
			// local-name() matches the row elements whatever namespace prefix the service uses.
			return list.SelectNodes("//*[local-name()='row']");
		}

		/// <summary>
		/// Called by the outside consumer right after creating this list for initial hierarchy creation.
		/// </summary>
		/// <param name="hierarchySettings">Parameter object which includes all hierarchy information.</param>
		public void InitHierarchy(HierarchySettings hierarchySettings)
		{
			this.hierarchySettings = hierarchySettings;
			string folderName = string.Empty;

			if (hierarchySettings.Mode != HierarchyMode.None)
			{
				// The local date is used. ByDay gives "2009-7-28" without padding, ByYearMonthDay
				// gives "2009/07/28", and ByCapacity uses the configured base name.
				DateTime dt = DateTime.Today;

				if (hierarchySettings.Mode == HierarchyMode.ByDay)
				{
					folderName = string.Format(
						"{0}-{1}-{2}", dt.Year, dt.Month, dt.Day);
				}

				if (hierarchySettings.Mode == HierarchyMode.ByCapacity)
				{
					folderName = hierarchySettings.BaseFolderName;
				}

				// month and day with two digits, e.g. "08"
				string monthAsString = dt.Month.ToString("00");
				string dayAsString = dt.Day.ToString("00");

				if (hierarchySettings.Mode == HierarchyMode.ByYearMonthDay)
				{
					folderName = string.Format(
						"{0}/{1}/{2}", dt.Year, monthAsString, dayAsString);
				}

				// Creation errors are ignored so an existing folder can be reused. The folder name
				// is stored even if creation failed.
				try
				{
					CreateFolder(folderName);
				}
				#pragma warning disable CC0004 // Catch block cannot be empty
			catch (Exception)
				{
					// may already exist
				}
				#pragma warning restore CC0004 // Catch block cannot be empty
			}
			hierarchyFolder = folderName;
		}

		/// <summary>
		/// Called right before adding an item into a list that has a hierarchy.
		/// </summary>
		public void BuildHierarchy()
		{
			if (hierarchySettings.Mode == HierarchyMode.None)
			{
				hierarchyFolder = string.Empty;
				return;
			}

			// check daily folder storage
			if ((hierarchySettings.Mode == HierarchyMode.ByDay) &&
				(hierarchySettings.ControlFolderLoad) &&
				(GetItemCount() >= hierarchySettings.FolderCapacity))
			{
				CreateAdditionalSubfolder(hierarchySettings.FolderCapacity);
			}

			// check "by capacity folder" storage
			if ((hierarchySettings.Mode == HierarchyMode.ByCapacity) &&
				(GetItemCount() >= hierarchySettings.FolderCapacity))
			{
				CreateAdditionalSubfolder(hierarchySettings.FolderCapacity);
			}
		}

		/// <summary>
		/// Creates an additional sub folder if it doesn't exist.
		/// </summary>
		/// <param name="folderCapacity">The number of items that should be allowed in one folder.</param>
		/// <returns>The additional folder name that have been created.</returns>
		private string CreateAdditionalSubfolder(int folderCapacity)
		{
			int itemCount = 0;
			string newFolderName = hierarchyFolder;
			do
			{
				newFolderName = GenerateAdditionalFoldername(newFolderName);

				try
				{
					// create new folder
					CreateFolder(newFolderName);
				}
				#pragma warning disable CC0004 // Catch block cannot be empty
			catch (Exception)
				{
					// might already exist
				}
				#pragma warning restore CC0004 // Catch block cannot be empty

				// switch hierarchy folder - also used as base folder for next iteration
				hierarchyFolder = newFolderName;

				// retrieve the number of items within the folder
				itemCount = GetItemCount();
			} while (itemCount >= folderCapacity);
			return newFolderName;
		}

		/// <summary>
		/// Generates a new folder name which has never been used in a list environment.
		/// </summary>
		/// <param name="inputFoldername">The input foldername.</param>
		/// <returns>The generated additional foldername.</returns>
		private string GenerateAdditionalFoldername(string inputFoldername)
		{
			string newFolderName = inputFoldername;
			int variationCount;
			// A numeric suffix after the last underscore is incremented: "Day" becomes "Day_1" and
			// "Day_1" becomes "Day_2". A non-numeric suffix gets a new one appended: "my_folder"
			// becomes "my_folder_1".
			if (inputFoldername.IndexOf('_') == -1 ||
				!int.TryParse(inputFoldername.Remove(0, inputFoldername.LastIndexOf("_") + 1), out variationCount))
			{
				newFolderName = inputFoldername + "_1";
			}
			else
			{
				string baseFolderName = inputFoldername.Substring(0,
					inputFoldername.LastIndexOf("_"));
				variationCount++;
				newFolderName = baseFolderName + "_" + variationCount;
			}
			return newFolderName;
		}

		/// <summary>
		/// Gets a column definition by its column name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>The column.</returns>
		public Column GetColumn(string name)
		{
			// Only visible and writable columns are searched. The name match is case-sensitive,
			// and null is returned when nothing matches.
			ColumnList fieldList = GetColumns(ColumnList.Range.VisibleAndWriteable);
			foreach (Column col in fieldList)
			{
				if (col.Name == name)
				{
					return col;
				}
			}
			return null;
		}

		/// <summary>
		/// Override if available by the adapter. Removes all documents (i.e. files/images) from this list.
		/// </summary>
		public virtual void RemoveAllDocuments()
		{
			// Left as default
		}

		#region Abstract methods of base class

		/// <summary>
		/// Creates a folder.
		/// </summary>
		/// <param name="newFolder">The new folder.</param>
		public abstract void CreateFolder(string newFolder);

		/// <summary>
		/// Inserts a new item into the current library.
		/// </summary>
		/// <param name="sourceFile">The streaming content of the source file (i.e. image, document, etc..).</param>
		/// <param name="targetFileName">The target name of the document.</param>
		/// <param name="fileProperties">Additional file properties for insertion.</param>
		/// <returns>Returns the library item id of the inserted item on the hosting server.</returns>
		public abstract string InsertItem(string sourceFile, string targetFileName, Hashtable fileProperties);

		/// <summary>
		/// Updates an existing item within the document library.
		/// </summary>
		/// <param name="itemID">The item id of the item to be updated.</param>
		/// <param name="fileProperties">File properties for update.</param>
		public abstract void UpdateItem(string itemID, Hashtable fileProperties);

		/// <summary>
		/// Gets the item infos.
		/// </summary>
		/// <param name="itemIDs">The item ids.</param>
		/// <param name="itemNames">The item names.</param>
		public abstract void GetItemInfos(out string[] itemIDs, out string[] itemNames);

		#endregion
		#pragma warning disable CC0012 // Ternary operator usage can be simplified
	/// <summary>
	/// List of all characters which are not allowed for file system storage.
	/// </summary>
	protected char[] illegalFilenameChars = { '%', ':', '>', '<', '?', '#', '{', '}', '~', '&' };
		#pragma warning restore CC0012 // Ternary operator usage can be simplified
	}
}
