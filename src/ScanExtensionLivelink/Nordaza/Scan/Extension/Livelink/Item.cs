using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// A node of the content server tree as the folder and workflow browsers keep it in their tree
	/// nodes' tags, and as the export configuration stores its workflow: name, volume, id, object
	/// type and version. Checked is set once the node's children were listed.
	/// </summary>
	public class Item
	{
		[ConfigNodeValue("DisplayName")]
		private string m_DisplayName;
		[ConfigNodeValue("VolumeId")]
		private long m_VolumeId;
		[ConfigNodeValue("Id")]
		private long m_Id;
		[ConfigNodeValue("Type")]
		private EObjectType m_Type;
		[ConfigNodeValue("Version")]
		private int m_Version;
		private ILapiObjectInfo m_Node;
		private bool m_Checked;

		public Item(string displayName, long volumeId, long id, ILapiObjectInfo node, EObjectType type, int version)
		{
			m_DisplayName = displayName;
			m_VolumeId = volumeId;
			m_Id = id;
			m_Node = node;
			m_Type = type;
			m_Version = version;
		}

		public string DisplayName
		{
			get { return m_DisplayName; }
		}

		public long VolumeId
		{
			get { return m_VolumeId; }
		}

		public long Id
		{
			get { return m_Id; }
		}

		public ILapiObjectInfo Node
		{
			get { return m_Node; }
		}

		public EObjectType Type
		{
			get { return m_Type; }
		}

		public int Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}

		public bool Checked
		{
			get { return m_Checked; }
			set { m_Checked = value; }
		}

		public override string ToString()
		{
			return m_DisplayName;
		}
	}
}
