using System;
using System.Collections.Generic;

using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
	/// <summary>
	/// RestSessionImpl class that implements ILapi/IRMSession.
	/// </summary>
	internal partial class RestSessionImpl : ILapiSession, IRMSession
	{
		// Get the categories assigned to the specified node
		public long[] GetCategoryIds( long nodeId )
		{
			List<long> categoryIds = new List<long>();

			// 1. Get field "categories_inheritance" of node.
			dynamic categoriesInheritance = m_nodes.GetNodeFieldValue( nodeId, "categories_inheritance" );
			// When the node field is null, an empty array is returned.
			if (categoriesInheritance != null)
			{
				// 2. Iterate through results.data.categories_inheritance.
				dynamic data = categoriesInheritance.results.data;
				foreach (dynamic item in data.categories_inheritance)
				{
					// 3. Extract category ids from item keys.
					foreach (dynamic key in item.Keys)
					{
						string id = (string)key;
						if (!string.IsNullOrEmpty( id ) & System.Convert.ToBoolean( item[id] ))
						{
							// Extract category id from the key.
							// Category keys have formats like 14310_2, 16030_8 or just a number.
							long categoryId = 0;
							// A key like "14310_2" yields 14310. A key with no leading digits, or
							// digits too long for a long, fails to parse and leaves 0.
							long.TryParse( System.Text.RegularExpressions.Regex.Match( id, @"^\d+" ).Value, out categoryId );
							// Zero is rejected, so unparsed keys are never added. Keys with the
							// same number before the underscore collapse to one entry, kept in
							// first-seen order.
							if (categoryId > 0 && !categoryIds.Contains( categoryId ))
							{
								categoryIds.Add( categoryId );
							}
						}
					}
				}
			}

			return categoryIds.ToArray();
		}
	}
}
