/*
 * Pipeline contract that is initialised with a project object and exposes a read-write schema
 * document string.
 */
namespace DrabeTix.Runtime.Design.Guidance
{
	public interface IGuidancePipeline
	{
		void Init(object sitemapProject);
		
		string SchemaDocument
		{
			get;
			set;
		}
	}
}
