using System;

internal partial class Module1
{
	/// <summary>
	/// The copy loop of the strsafe string copy: copies at most cchToCopy characters of pszSrc
	/// into pszDest (cchDest characters) and always terminates it; a source that does not fit is
	/// cut and gives STRSAFE_E_INSUFFICIENT_BUFFER.
	/// </summary>
	internal static unsafe int StringCchCopyWorkerW(ushort* pszDest, ulong cchDest, long pcchNewDestLength, ushort* pszSrc, ulong cchToCopy)
	{
		while (cchDest > 1ul && cchToCopy > 0ul && *pszSrc != 0)
		{
			*pszDest++ = *pszSrc++;
			cchDest--;
			cchToCopy--;
		}
		*pszDest = 0;
		return (cchDest == 1ul && cchToCopy > 0ul && *pszSrc != 0) ? -2147024774 : 0;
	}

	/// <summary>
	/// Copies a .NET string into the caller's buffer of maxNumberOfChars characters; 0 on
	/// success, -1 when it does not fit or the arguments are invalid.
	/// </summary>
	internal static unsafe int CopyNetStringToNativeBuffer(string text, ushort* buffer, int maxNumberOfChars)
	{
		if (text == null || maxNumberOfChars <= 0)
			return -1;
		fixed (char* source = text)
		{
			return StringCchCopyW(buffer, (ulong)maxNumberOfChars, (ushort*)source) < 0 ? -1 : 0;
		}
	}
}
