namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IAssemblyResolver
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		string Resolve(string assembly);
	}
}
