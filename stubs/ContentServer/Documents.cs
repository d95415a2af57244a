// The document side of the content server stand-in (see ContentServer.cs): a tree of nodes in
// memory under the Enterprise Workspace (node 2000 of volume -2000), each with its versions, and
// the low-level API calls that the scan export makes on it, and the documents linked to barcodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;

namespace ContentServer
{
	public class Node
	{
		public long Id;
		public long VolumeId;
		public long ParentId;
		public string Name;
		public int SubType;
		public List<NodeVersion> Versions = new List<NodeVersion>();
	}

	public class NodeVersion
	{
		public int Number;
		public string FileName;
		public string MimeType = "";
		public byte[] Data;
	}

	public partial class ContentServer
	{
		/// <summary>The status the low-level API gives when the parent holds an object of that name.</summary>
		public const int NameExists = 101104;

		public readonly List<Node> Nodes = new List<Node> { new Node { Id = 2000, VolumeId = -2000, ParentId = -1, Name = "Enterprise Workspace", SubType = 141 } };

		/// <summary>The barcodes that are linked to a document: barcode id, node id.</summary>
		public readonly Dictionary<int, long> Barcodes = new Dictionary<int, long>();

		private string CallDocuments(string function, LLAssoc args, LLResponseAssoc response, byte[] request, ref int status)
		{
			lock (m_lock)
			{
				switch (function)
				{
					case "ListObjectCategoryIDs":
						response.Add("CATIDLIST", new LLList());
						return null;
					case "GetObjectInfo":
					{
						Node node = NodeOf(args, "NodeID");
						if (node == null)
							return "Object not found";
						response.Add("OBJINFO", Info(node));
						return null;
					}
					case "CreateObjectEx":
					{
						Node parent = NodeOf(args, "ParentID");
						if (parent == null)
							return "Parent not found";
						string name = Text(args, "Name");
						if (Children(parent).Any(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase)))
						{
							status = NameExists;
							return "An item with the name '" + name + "' already exists";
						}
						var node = new Node { Id = Nodes.Max(n => n.Id) + 1, VolumeId = parent.VolumeId, ParentId = parent.Id, Name = name, SubType = (int)(LLInteger)args["ObjSubType"] };
						Nodes.Add(node);
						response.Add("OBJINFO", Info(node));
						return null;
					}
					case "ListObjects":
					{
						Node parent = NodeOf(args, "NodeID");
						if (parent == null)
							return "Object not found";
						// The one query form the export sends: Name = N'...' with quotes doubled.
						Match query = Regex.Match(Text(args, "QueryStr") ?? "", @"^Name = N'(.*)'$");
						var table = new LLRecArray();
						foreach (string column in new[] { "ID", "VolumeID", "ParentID", "Name", "SubType", "VersionNum" })
							table.AddColumn(column);
						foreach (Node node in Children(parent).Where(n => !query.Success || string.Equals(n.Name, query.Groups[1].Value.Replace("''", "'"), StringComparison.OrdinalIgnoreCase)))
						{
							IList<LLValue> row = table.AddRow();
							row[0] = new LLInteger(node.Id);
							row[1] = new LLInteger(node.VolumeId);
							row[2] = new LLInteger(node.ParentId);
							row[3] = new LLString(node.Name);
							row[4] = new LLInteger(node.SubType);
							row[5] = new LLInteger(node.Versions.Count);
						}
						response.Add("CHILDREN", table);
						return null;
					}
					case "CreateVersion":
					{
						Node node = NodeOf(args, "NodeID");
						string fileName;
						byte[] data = UploadedFile(request, out fileName);
						if (node == null || data == null)
							return node == null ? "Object not found" : "No file was sent";
						var version = new NodeVersion { Number = node.Versions.Count + 1, FileName = fileName, Data = data };
						node.Versions.Add(version);
						response.Add("VERSIONINFO", new LLAssoc { { "NUMBER", new LLInteger(version.Number) }, { "FILENAME", new LLString(fileName) }, { "FILEDATASIZE", new LLInteger(data.Length) }, { "MIMETYPE", new LLString("") } });
						return null;
					}
					case "UpdateVersionInfo":
					{
						Node node = NodeOf(args, "NodeID");
						int number = (int)(LLInteger)args["VersionID"];
						NodeVersion version = node == null ? null : node.Versions.FirstOrDefault(v => v.Number == number);
						if (version == null)
							return "Version not found";
						version.MimeType = (string)(LLString)((LLAssoc)args["VersionInfo"])["MIMETYPE"];
						return null;
					}
					case "DeleteObject":
					{
						Node node = NodeOf(args, "NodeID");
						if (node == null)
							return "Object not found";
						Nodes.RemoveAll(n => n == node || n.ParentId == node.Id);
						return null;
					}
					case "GetDataForBarcode":
					{
						long id;
						Node node = Barcodes.TryGetValue((int)((LLInteger)args["barcodeid"]).SafeLongValue, out id) ? Nodes.FirstOrDefault(n => n.Id == id) : null;
						if (node == null)
							return "No document is linked to the barcode";
						// the path of the folders that hold the document, from the top down
						var folders = new List<string>();
						for (Node parent = Nodes.FirstOrDefault(n => n.Id == node.ParentId); parent != null; parent = Nodes.FirstOrDefault(n => n.Id == parent.ParentId))
							folders.Insert(0, parent.Name);
						response.Add("BARCODEDATA", new LLAssoc { { "NODEID", new LLInteger(node.Id) }, { "VOLID", new LLInteger(node.VolumeId) }, { "DOCNAME", new LLString(node.Name) }, { "PATH", new LLString(string.Join("\\", folders)) } });
						return null;
					}
					default:
						return "Unknown function '" + function + "'";
				}
			}
		}

		private Node NodeOf(LLAssoc args, string key)
		{
			long id = ((LLInteger)args[key]).SafeLongValue;
			return Nodes.FirstOrDefault(n => n.Id == id);
		}

		private IEnumerable<Node> Children(Node parent)
		{
			return Nodes.Where(n => n.ParentId == parent.Id);
		}

		private static LLAssoc Info(Node node)
		{
			return new LLAssoc { { "ID", new LLInteger(node.Id) }, { "VOLUMEID", new LLInteger(node.VolumeId) }, { "PARENTID", new LLInteger(node.ParentId) }, { "NAME", new LLString(node.Name) }, { "SUBTYPE", new LLInteger(node.SubType) }, { "VERSIONNUM", new LLInteger(node.Versions.Count) } };
		}

		/// <summary>
		/// The file part of the request (form field "_LAPIfile"): its bytes between the blank line
		/// after its headers and the blank line before the closing boundary.
		/// </summary>
		private static byte[] UploadedFile(byte[] request, out string fileName)
		{
			string text = Encoding.GetEncoding(28591).GetString(request);
			int part = text.IndexOf("name=\"_LAPIfile\"; filename=\"", StringComparison.Ordinal);
			fileName = null;
			if (part < 0)
				return null;
			int nameStart = part + "name=\"_LAPIfile\"; filename=\"".Length;
			int nameEnd = text.IndexOf('"', nameStart);
			fileName = Encoding.UTF8.GetString(request, nameStart, nameEnd - nameStart);
			string newLine = text[nameEnd + 1] == '\r' ? "\r\n" : "\n";
			int start = text.IndexOf(newLine + newLine, part, StringComparison.Ordinal) + 2 * newLine.Length;
			int end = text.LastIndexOf(newLine + newLine + "---------------------------------LAPIBoundary--", StringComparison.Ordinal);
			return request.Skip(start).Take(end - start).ToArray();
		}
	}
}
