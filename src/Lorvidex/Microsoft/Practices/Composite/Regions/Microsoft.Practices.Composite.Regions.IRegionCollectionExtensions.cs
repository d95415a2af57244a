/*
 * Adds a dictionary-style TryGetValue to region collections, checking the name first so a missing
 * region gives false and null.
 */
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Regions
{
	public static class IRegionCollectionExtensions
	{
		public static bool TryGetValue(this IRegionCollection regions, string name, out IRegion region)
		{
			region = null;

			if (regions.ContainsRegionWithName(name))
			{
				region = regions[name];
				return true;
			}

			return false;
		}
	}
}
