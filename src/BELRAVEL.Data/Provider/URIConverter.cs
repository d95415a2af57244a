/*
 * Normalizes a path or URL string so the Uri constructor accepts it: web and FTP URLs are escaped,
 * and anything that isn't a well-formed absolute URI becomes a full local path.
 */
using System;

using System.IO;

namespace BELRAVEL.Data.Provider
{
	internal static class URIConverter
	{
		/// <summary>
		/// Convert relative path to full path.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static string ConvertRelative(string file)
		{
			if (file.ToLower().StartsWith(Uri.UriSchemeHttp) ||
				file.ToLower().StartsWith(Uri.UriSchemeHttps) ||
				file.ToLower().StartsWith(Uri.UriSchemeFtp))
			{
				// check escaped characters
				if (!Uri.IsWellFormedUriString(file, UriKind.Absolute))
					file = Uri.EscapeUriString(file);
			}
			if (!Uri.IsWellFormedUriString(file, UriKind.Absolute))
			{
				if (file.ToLower().StartsWith(Uri.UriSchemeFile + Uri.SchemeDelimiter.ToLower()))
				{
					file = file.Substring((Uri.UriSchemeFile + Uri.SchemeDelimiter).Length);
					if (file.StartsWith("/") || file.StartsWith("\\"))
						file = file.Substring(1);
				}
				// Relative paths resolve against the current directory, so a.tif in C:\work
				// becomes C:\work\a.tif.
				file = Path.GetFullPath(file);
			}
			return file;
		}
	}
}
