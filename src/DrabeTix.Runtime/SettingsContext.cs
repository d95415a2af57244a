using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// What a component designer is configured with beside the settings: the schema designer of
	/// the project, the sitemap (its folder, name and normalization) and the descriptor of the
	/// component whose settings are edited.
	/// </summary>
	public class SettingsContext
	{
		private DataSchemaDesigner schema;
		private Sitemap.Sitemap sitemap;
		private IComponentDescriptor relatedDescriptor;

		public SettingsContext(DataSchemaDesigner schema, Sitemap.Sitemap sitemap, IComponentDescriptor relatedDescriptor)
		{
			this.schema = schema;
			this.sitemap = sitemap;
			this.relatedDescriptor = relatedDescriptor;
		}

		public DataSchemaDesigner Schema
		{
			get { return schema; }
		}

		public Sitemap.Sitemap Sitemap
		{
			get { return sitemap; }
		}

		public IComponentDescriptor RelatedDescriptor
		{
			get { return relatedDescriptor; }
		}

		/// <summary>
		/// A proxy for a schema path that follows the edits of the schema designer.
		/// </summary>
		public SchemaProxy CreateSchemaProxy()
		{
			return new SchemaProxy(schema, string.Empty);
		}
	}
}
