/*
 * Read-only, COM-visible view of a custom attribute as a name, type and value.
 */
using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
	[ComVisible(true)] 
	[GuidAttribute("13F3A66A-363B-4e30-BCE9-992110B1F5D4")]
	public interface IDalmemexCustomAttribute
	{
		string Name { get; }
		string Type { get; }
		string Value { get; }
	};
}
