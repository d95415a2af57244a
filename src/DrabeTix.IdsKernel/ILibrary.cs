namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Accesses a language resource library dynamic link.
	/// </summary>
	public interface ILibrary : INode
	{
		///Load a dynamic link library for language resources.
		///
		///Name: Name of the dynamic link library
		#region loadLibrary
		void loadLibrary(string Name);
		#endregion
		
		///Expels a dynamic link library from the working memory
		#region freeLibrary
		void freeLibrary();
		#endregion
	}
}
