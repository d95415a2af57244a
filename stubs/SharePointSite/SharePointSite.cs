// Stand-in for a SharePoint site (a server outside the suite): one document library, served on
// 127.0.0.1 through the SOAP calls of the Lists web service (GetList, GetListItems,
// GetListItemChanges, UpdateListItems with New and Delete) and the Copy web service
// (CopyIntoItems) that the SharePoint adapter makes, and its files by plain GET under the
// library's address. Uploaded files are kept in a folder, their items and column values in
// memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace SharePointSite
{
	/// <summary>An item of the library: its file and its column values.</summary>
	public class SiteItem
	{
		public int Id { get; internal set; }
		public string FileName { get; internal set; }
		public string FilePath { get; internal set; }
		public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
	}

	public class SharePointSite : IDisposable
	{
		const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

		readonly HttpListener listener = new HttpListener();
		readonly string folder;
		readonly string libraryId = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
		readonly string[] columns;
		readonly Thread thread;

		/// <param name="address">The site's address on this machine, such as "http://127.0.0.1:8123/sites/archive".</param>
		/// <param name="folder">Where the uploaded files are kept.</param>
		/// <param name="columns">The library's text columns besides Title.</param>
		public SharePointSite(string address, string folder, params string[] columns)
		{
			Url = address.TrimEnd('/');
			this.folder = folder;
			this.columns = columns;
			Uri uri = new Uri(Url);
			listener.Prefixes.Add(uri.Scheme + "://" + uri.Authority + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public string Url { get; private set; }

		public string LibraryTitle { get { return "Documents"; } }

		public string LibraryId { get { return libraryId; } }

		public List<SiteItem> Items { get; } = new List<SiteItem>();

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				try
				{
					if (context.Request.HttpMethod == "GET")
					{
						Download(context);
						continue;
					}
					var request = new XmlDocument();
					request.Load(context.Request.InputStream);
					var ns = new XmlNamespaceManager(request.NameTable);
					ns.AddNamespace("s", Soap);
					XmlElement call = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Body/*", ns);
					string body;
					lock (Items)
						body = Answer(call);
					Reply(context, 200, "<" + call.LocalName + "Response xmlns=\"" + Ns + "\">" + body + "</" + call.LocalName + "Response>");
				}
				catch (Exception e)
				{
					Reply(context, 500, "<s:Fault><faultcode>s:Server</faultcode><faultstring>" + SecurityElement(e.Message) + "</faultstring></s:Fault>");
				}
			}
		}

		/// <summary>Sends the file of the library item that the address names, or 404.</summary>
		void Download(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			string library = new Uri(Url).AbsolutePath.TrimEnd('/') + "/" + LibraryTitle + "/";
			SiteItem item;
			lock (Items)
				item = path.StartsWith(library, StringComparison.OrdinalIgnoreCase) ? Items.Find(i => i.FilePath != null && i.FileName == path.Substring(library.Length)) : null;
			context.Response.StatusCode = item == null ? 404 : 200;
			if (item != null)
			{
				byte[] bytes = File.ReadAllBytes(item.FilePath);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			context.Response.Close();
		}

		static void Reply(HttpListenerContext context, int status, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"" + Soap + "\"><s:Body>" + body + "</s:Body></s:Envelope>");
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string SecurityElement(string text)
		{
			return System.Security.SecurityElement.Escape(text ?? string.Empty);
		}

		static string Parameter(XmlElement call, string name)
		{
			foreach (XmlNode node in call.ChildNodes)
				if (node.LocalName == name)
					return node.InnerText;
			return null;
		}

		string Answer(XmlElement call)
		{
			string list = Parameter(call, "listName");
			if (list != null && list != libraryId && list != LibraryTitle)
				throw new ArgumentException("List does not exist: " + list);
			switch (call.LocalName)
			{
				case "GetList":
					return "<GetListResult>" + ListSchema() + "</GetListResult>";
				case "GetListItems":
					string limit = Parameter(call, "rowLimit");
					return "<GetListItemsResult>" + Rows(string.IsNullOrEmpty(limit) || limit == "0" ? int.MaxValue : int.Parse(limit)) + "</GetListItemsResult>";
				case "GetListItemChanges":
					return "<GetListItemChangesResult>" + Rows(int.MaxValue) + "</GetListItemChangesResult>";
				case "UpdateListItems":
					return "<UpdateListItemsResult>" + Update(call) + "</UpdateListItemsResult>";
				case "CopyIntoItems":
					return CopyIntoItems(call);
				default:
					throw new NotSupportedException("The site does not offer " + call.LocalName + ".");
			}
		}

		string ListSchema()
		{
			Uri uri = new Uri(Url);
			var fields = new StringBuilder();
			fields.Append("<Field ID=\"{1D22EA11-1E32-424E-89AB-9FEDBADB6CE1}\" Name=\"ID\" DisplayName=\"ID\" Type=\"Counter\" ReadOnly=\"TRUE\" />");
			fields.Append("<Field ID=\"{8553196D-EC8D-4564-9861-3DBE931050C8}\" Name=\"FileLeafRef\" DisplayName=\"Name\" Type=\"File\" Hidden=\"TRUE\" />");
			fields.Append("<Field ID=\"{FA564E0F-0C70-4AB9-B863-0177E6DDD247}\" Name=\"Title\" DisplayName=\"Title\" Type=\"Text\" />");
			foreach (string column in columns)
				fields.Append("<Field ID=\"{" + Guid.NewGuid() + "}\" Name=\"" + column + "\" DisplayName=\"" + column + "\" Type=\"Text\" />");
			return "<List ID=\"" + libraryId + "\" Title=\"" + LibraryTitle + "\" WebId=\"{" + Guid.Empty + "}\" Description=\"\" DocTemplateUrl=\"\"" +
				" DefaultViewUrl=\"" + uri.AbsolutePath.TrimEnd('/') + "/" + LibraryTitle + "/Forms/AllItems.aspx\" ItemCount=\"" + Items.Count + "\"" +
				" RootFolder=\"" + uri.AbsolutePath.TrimEnd('/') + "/" + LibraryTitle + "\" BaseType=\"1\" FeatureId=\"00BFEA71-E717-4E80-AA17-D0C71B360101\"" +
				" ServerTemplate=\"101\" Hidden=\"False\"><Fields>" + fields + "</Fields></List>";
		}

		/// <summary>The items, newest first.</summary>
		string Rows(int limit)
		{
			var rows = new StringBuilder();
			int count = 0;
			for (int i = Items.Count - 1; i >= 0 && count < limit; i--, count++)
			{
				SiteItem item = Items[i];
				rows.Append("<z:row ows_ID=\"" + item.Id + "\" ows_FileLeafRef=\"" + item.Id + ";#" + SecurityElement(item.FileName) + "\"" +
					" ows_LinkFilename=\"" + SecurityElement(item.FileName) + "\"");
				foreach (KeyValuePair<string, string> value in item.Values)
					rows.Append(" ows_" + value.Key + "=\"" + SecurityElement(value.Value) + "\"");
				rows.Append(" />");
			}
			return "<listitems xmlns:rs=\"urn:schemas-microsoft-com:rowset\" xmlns:z=\"#RowsetSchema\"><rs:data ItemCount=\"" + count + "\">" + rows + "</rs:data></listitems>";
		}

		string Update(XmlElement call)
		{
			var results = new StringBuilder("<Results>");
			foreach (XmlElement method in call.SelectNodes(".//*[local-name()='Method']"))
			{
				var values = new Dictionary<string, string>();
				foreach (XmlElement field in method.SelectNodes("*[local-name()='Field']"))
					values[field.GetAttribute("Name")] = field.InnerText;
				string id;
				values.TryGetValue("ID", out id);
				SiteItem item = method.GetAttribute("Cmd") == "New" ? Add(null, null) : Items.Find(i => i.Id.ToString() == id);
				string code = item == null ? "0x81020016" : "0x00000000";
				if (item != null && method.GetAttribute("Cmd") == "Delete")
				{
					Items.Remove(item);
					if (item.FilePath != null)
						File.Delete(item.FilePath);
				}
				else if (item != null)
					foreach (KeyValuePair<string, string> value in values)
						if (value.Key != "ID")
							item.Values[value.Key] = value.Value;
				results.Append("<Result ID=\"" + method.GetAttribute("ID") + "," + method.GetAttribute("Cmd") + "\"><ErrorCode>" + code + "</ErrorCode>" +
					(item == null ? "" : "<z:row xmlns:z=\"#RowsetSchema\" ows_ID=\"" + item.Id + "\" />") + "</Result>");
			}
			return results + "</Results>";
		}

		/// <summary>Puts a file into the library as a new item.</summary>
		public SiteItem Add(string fileName, byte[] content)
		{
			var item = new SiteItem { Id = Items.Count + 1, FileName = fileName ?? string.Empty };
			if (content != null)
			{
				item.FilePath = Path.Combine(folder, item.Id + "_" + fileName);
				File.WriteAllBytes(item.FilePath, content);
			}
			Items.Add(item);
			return item;
		}

		string CopyIntoItems(XmlElement call)
		{
			var results = new StringBuilder("<Results>");
			byte[] content = Convert.FromBase64String(Parameter(call, "Stream") ?? string.Empty);
			foreach (XmlElement destination in call.SelectNodes("*[local-name()='DestinationUrls']/*"))
			{
				string url = destination.InnerText;
				string libraryUrl = Url + "/" + LibraryTitle + "/";
				if (!url.StartsWith(libraryUrl, StringComparison.OrdinalIgnoreCase))
				{
					results.Append("<CopyResult ErrorCode=\"DestinationInvalid\" ErrorMessage=\"Not in the library: " + SecurityElement(url) + "\" DestinationUrl=\"" + SecurityElement(url) + "\" />");
					continue;
				}
				SiteItem item = Add(Uri.UnescapeDataString(url.Substring(url.LastIndexOf('/') + 1)), content);
				foreach (XmlElement field in call.SelectNodes("*[local-name()='Fields']/*"))
					item.Values[field.GetAttribute("InternalName")] = field.GetAttribute("Value");
				results.Append("<CopyResult ErrorCode=\"Success\" DestinationUrl=\"" + SecurityElement(url) + "\" />");
			}
			return "<CopyIntoItemsResult>0</CopyIntoItemsResult>" + results + "</Results>";
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
