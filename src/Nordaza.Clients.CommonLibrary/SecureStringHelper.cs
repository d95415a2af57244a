/*
 * Moves text between plain char arrays and SecureString: one method copies a caller's array in and
 * then clears it, the other copies the text back out through an unmanaged BSTR that is zeroed and
 * freed afterward.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Nordaza.Clients.CommonLibrary
{
	public static class SecureStringHelper
	{
		public static SecureString CreateSecureString(char[] characters)
		{
			var result = new SecureString();
			// The early return skips Array.Clear, which would throw on a null array.
			if (characters == null || characters.Length == 0) return result;
			foreach(char c in characters)
			{
				result.AppendChar(c);
			}
			// zero the characters
			Array.Clear(characters, 0, characters.Length);
			return result;
		}

		public static char[] ReadSecureString(SecureString secureString)
		{
			if (secureString == null) return new char[0];
			char[] sensitive = new char[secureString.Length];
			int pos = 0;
			if (secureString != null)
			{
				IntPtr char16Ptr = Marshal.SecureStringToBSTR(secureString);
				try
				{
					// Read the multi-byte UTF-16 string.
					short charValue;
					// Each UTF-16 unit is two bytes, so unit pos sits at byte offset pos*2;
					// reading stops at a zero unit, leaving any later slots as '\0'.
					while ((charValue = Marshal.ReadInt16(char16Ptr, pos * 2)) != 0 && pos < sensitive.Length)
					{
						sensitive[pos++] = (char)charValue;
					}
				}
				finally
				{
					// Zero and free the unmanaged text buffer.
					Marshal.ZeroFreeBSTR(char16Ptr);
				}
			}
			return sensitive;
		}
	}
}
