using System.IO;

namespace DrabeTix.Runtime
{
	/// <summary>Finds an assembly file in one folder.</summary>
	public class PathAssemblyResolver : IAssemblyResolver
	{
		private readonly string folder;

		public PathAssemblyResolver(string folder)
		{
			this.folder = folder;
		}

		public string Folder
		{
			get { return folder; }
		}

		public string Resolve(string assembly)
		{
			return Path.Combine(folder, assembly);
		}
	}
}
