/*
 * Counts the rows of a set by scanning a dynamic object's Keys for names shaped like
 * setKey_row_column and keeping the largest row number.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Alravia.REST;

#pragma warning disable AsyncFixer01

namespace Nordaza.Scan.Extension.Livelink.Rest
{
	internal partial class RestSessionImpl : ILapiSession, IRMSession
	{
		#region Private Methods

		private int GetRowCountOfSet(string setKey, dynamic data)
		{
			// Starting at 1 means null data, missing Keys or no matching key still yields one row.
			var res = 1;
			if (data != null && data.Keys != null)
			{
				var setKeys = (IEnumerable) data.Keys;
				var regex = new Regex($"{setKey}_([\\d]+)_[\\d]+");

				foreach (string key in setKeys)
				{
					// Extract row number from property key
					var m = regex.Match(key);
					if (m.Success)
					{
						var row = 0;
						if (int.TryParse(m.Groups[1].Value, out row))
						{
							// For example, keys addr_3_1 and addr_2_5 with setKey addr give 3.
							if (row > res)
							{
								// New max row
								res = row;
							}
						}
					}
				}
			}

			return res;
		}
		#endregion
	}
}
