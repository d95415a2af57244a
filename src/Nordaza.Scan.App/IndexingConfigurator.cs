using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The indexing mask of a profile as the processing core configures it: read from and written
	/// to the profile's indexing node; the indexing control (when one is given) is the parent of
	/// the mask dialog.
	/// </summary>
	internal class IndexingConfigurator : IIndexingConfigurator
	{
		private IndexingMaskConfig m_config;
		private IConfigNode m_node;

		public void Initialize(object indexingControl, IConfigNode node, IPersistentStock persistentStock)
		{
			m_node = node;
			m_config = Load(node);
			Control parent = indexingControl as Control;
			if (parent != null)
				m_config.Configure(parent);
		}

		public void SaveChanges()
		{
			if (m_config != null)
				m_config.Serialize(m_node);
		}

		/// <summary>The names of the index fields configured in the node.</summary>
		public string[] GetAttributes(IConfigNode node)
		{
			List<string> names = new List<string>();
			foreach (Field field in Load(node).Fields)
				names.Add(field.Name);
			return names.ToArray();
		}

		/// <summary>A mask is valid when no two fields have the same name.</summary>
		public bool Validate(ref string message)
		{
			if (m_config == null)
				return true;
			HashSet<string> names = new HashSet<string>();
			foreach (Field field in m_config.Fields)
			{
				if (!names.Add(field.Name))
				{
					message = "The field name '" + field.Name + "' is used twice.";
					return false;
				}
			}
			return true;
		}

		private static IndexingMaskConfig Load(IConfigNode node)
		{
			IndexingMaskConfig config = new IndexingMaskConfig();
			config.Deserialize(node);
			return config;
		}
	}
}
