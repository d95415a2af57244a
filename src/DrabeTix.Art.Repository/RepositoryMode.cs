using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Repository
{
	[Guid("A50F2352-922F-4b32-8B80-995E18B76AFA")]
	[ComVisible(true)]
	//NOTE: it is impossible to have more than 32-bit flags in Win32 API, but maybe new parameter RepositoryMode64 can be added in future
	public enum RepositoryMode
	{
		/// <summary>
		/// The values are distinct bits, so they can be combined as flags.
		/// </summary>
		ART = 1,
		ACT = 2,
		Document = 4,
		DeveloperStudio = 8,
	}
}
