/*
 * Flattens one category's attributes on a node into an array in definition order; each set
 * contributes its own entry followed by its member entries, repeated per row.
 */
using System.Collections.Generic;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
	partial class RestSessionImpl : ILapiSession, IRMSession
	{

		public ILapiAttributeInfo[] ListObjectCategory(long nodeId, long categoryId)
		{
			List<ILapiAttributeInfo> attrList = new List<ILapiAttributeInfo>();
			dynamic cat = m_categories.GetCategoryInfo(nodeId, categoryId);
			dynamic catData = cat.data;
			dynamic catDefs = cat.definitions;
			dynamic catDefOrder = cat.definitions_order;
			// The version comes from the definition keyed by the category id itself and is shared
			// by every entry.
			int category_version = catDefs[categoryId.ToString()]["version_number"];

			foreach (dynamic defId in catDefOrder)
			{
				dynamic catDef = catDefs[defId];
				attrList.Add(new RestAttrInfoImpl(catDef, category_version, catData, "", 0, this));

				if (catDef["type"] == -18)
				{
					// A set is defined by its number of rows
					try
					{
						// A missing key ends this set's expansion, keeping the entries already
						// added.
						int maxRows = GetRowCountOfSet(catDef["key"], catData);

						for (int rowNr = 0; rowNr < maxRows; rowNr++)
						{
							foreach (dynamic setCatKey in cat.definitions_map[catDef["key"]])
							{
								dynamic setCatDef = catDefs[setCatKey];
								// Member entries carry the set's name and zero-based row, so a set
								// with 2 rows and 3 members adds 6 entries.
								attrList.Add(new RestAttrInfoImpl(setCatDef, category_version, catData, catDef["name"], rowNr, this));
							}
						}
					}
					catch (KeyNotFoundException)
					{

					}
				}
			}

			return attrList.ToArray();
		}
	}
}
