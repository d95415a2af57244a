/*
 * One guidance package that is initialised with a project and its settings, can report whether it
 * is able to run, and runs with an untyped argument array.
 */
namespace DrabeTix.Runtime.Design.Guidance
{
	public interface IGuidancePackage
	{
		void Init(object sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings);
		
		string Name
		{
			get;
		}
		string Description
		{
			get;
		}
		string DescriptionShort
		{
			get;
		}

		bool IsExecutable();
		bool Execute(object[] parameter);
		
		string Assembly
		{
			get;
		}
		
		string Type
		{
			get;
		}
		
		string Manufacturer
		{
			get;
		}		
	}
}
