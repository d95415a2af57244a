/*
 * COM-visible interface with a fixed Guid that builds query-string URLs from a root address and
 * parameter values.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace SelbeVan
{
	[Guid("02120038-0CBD-4C8D-BC22-205E4A76B9BE")]
	public interface IURLEncoder
	{
		string CreateEncodedPELBETORUrl(string root, string product, string version, string locale, string context, string module, string type);

		string CreateOFHUrl(string root, List<string> Input, string tenant, string type, string locale, bool preserve);
	}
}
