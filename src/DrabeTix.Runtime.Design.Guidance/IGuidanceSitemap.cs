namespace DrabeTix.Runtime.Design.Guidance
{
	/// <summary>
	/// Interface to access the Sitemap oft the WebApviser
	/// </summary>
	public interface IGuidanceSitemap
	{		
		/// <summary>
		/// Takes the same project and settings objects that packages receive.
		/// </summary>
		void Init(object sitemapProject, IGuidanceSitemapSettings gss);

		string SchemaDocument 
		{
			get;
			set;
		}

		/// <summary>
		/// Identifier available for a pipeline not yet in the sitemap.
		/// </summary>
		string NewPipelineID 
		{
			get;
		}
	}
}
