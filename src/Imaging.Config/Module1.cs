/*
 * Exposes the codec configuration to native callers: functions take UTF-16 buffers, return integer
 * status codes and log each failure through Trace, which defining TRACE keeps compiled in.
 * ImgCfg_LoadCfgFile must run first, because the query functions return -2 while CodecLoader has
 * no list. Indexed queries check the index against the loaded codec list and then copy strings
 * into caller buffers. ImgCfg_Clear frees every stored library handle before it resets the handle
 * keeper and CodecLoader.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Imaging.Config;

internal partial class Module1
{
	[DllImport("kernel32.dll", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint GetModuleFileNameW(HINSTANCE__* hModule, ushort* lpFilename, uint nSize);

	[DllImport("kernel32.dll", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetModuleHandleW(ushort* lpModuleName);

	[DllImport("kernel32.dll", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryExW(ushort* lpLibFileName, void* hFile, uint dwFlags);

	[DllImport("kernel32.dll", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	/// <summary>
	/// Returns zero on failure, which ImgCfg_Clear checks before it reads GetLastError.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeLibrary(HINSTANCE__* hLibModule);

	/// <summary>
	/// Validates cchDest before copying: 0 returns a negative code and writes nothing, while a
	/// value above 2147483647 returns the same code and writes a terminator into the first slot.
	/// Any other value goes to the worker with a fixed copy limit, and the worker's result is
	/// returned.
	/// </summary>
	internal static unsafe int StringCchCopyW(ushort* pszDest, ulong cchDest, ushort* pszSrc)
	{
		int returnCode = 0;
		if (cchDest == 0ul || cchDest > 2147483647ul)
			returnCode = -2147024809;

		int hr = returnCode;
		if (returnCode >= 0)
			hr = StringCchCopyWorkerW(pszDest, cchDest, 0L, pszSrc, 2147483646ul);
		else if (cchDest > 0ul)
			*pszDest = 0;
		return hr;
	}

	/// <summary>
	/// Returns the same negative code as StringCchCopyW when cchDest is 0 or above cchMax, and 0
	/// otherwise; it checks only the sizes.
	/// </summary>
	internal static unsafe int StringValidateDestW(ushort* pszDest, ulong cchDest, ulong cchMax)
	{
		int returnCode = 0;
		if (cchDest == 0ul || cchDest > cchMax)
			returnCode = -2147024809;

		return returnCode;
	}

	/// <summary>
	/// Order matters here: handles are freed while the keeper still holds them, because Clear
	/// discards the keeper and the next GetSingleton starts empty. Zero handles are skipped, and a
	/// failed FreeLibrary is only logged, so the loop goes on.
	/// </summary>
	internal static unsafe void ImgCfg_Clear()
	{
		IEnumerator<IntPtr> libraryHandleEnum = LibraryHandleKeeper.GetSingleton().GetAllLibraryHandles().GetEnumerator();
		libraryHandleEnum.Reset();
		while (libraryHandleEnum.MoveNext())
		{
			if (libraryHandleEnum.Current != IntPtr.Zero)
			{
				IntPtr handle = libraryHandleEnum.Current;
				if (FreeLibrary((HINSTANCE__*)handle.ToPointer()) == 0)
					Trace.WriteLine(string.Format("Error during FreeLibrary: GetLastError = {0}", GetLastError()), "2.LOGSEV");
			}
		}
		LibraryHandleKeeper.Clear();

		CodecLoader.Clear();
	}

	/// <summary>
	/// Reads the path as a null-terminated UTF-16 string; returns 1 on success and 0 after logging
	/// a failure.
	/// </summary>
	internal static unsafe int ImgCfg_LoadCfgFile(ushort* szXmlFileName)
	{
		CodecLoader codecLoader = new CodecLoader();
		bool bResult = codecLoader.LoadFromFile(new string((char*)szXmlFileName));
		if (!bResult)
		{
			Trace.WriteLine(string.Format("Cannot load codec configuration from file '{0}'", new string((char*)szXmlFileName)), "2.LOGSEV");
			return 0;
		}
		return 1;
	}

	internal static int ImgCfg_GetNumberCodecs()
	{
		int iNumberOfCodecs;
		List<Codec> codecs = CodecLoader.GetCodecs();
		if (codecs == null)
		{	// It is expected to get an error return code like -2 when the codecs have not been loaded before.
			Trace.WriteLine("Codecs not loaded. Call ImgCfg_LoadCfgFile() first", "2.LOGSEV");
			return -2;
		}
		// An empty configuration returns 0, which is distinct from -2 for not loaded.
		iNumberOfCodecs = codecs.Count;
		Trace.WriteLine(string.Format("Configuration file contains {0} codecs", iNumberOfCodecs), "7.LOGSEV");
		return iNumberOfCodecs;
	}

	internal static int IsValidCodecIndex(int codecIndex)
	{
		List<Codec> codecs = CodecLoader.GetCodecs();
		if (codecs == null)
		{	// It is expected to get an error return code like -2 when the codecs have not been loaded before.
			Trace.WriteLine("Codecs not loaded. Call ImgCfg_LoadCfgFile() first", "2.LOGSEV");
			return -2;
		}
		// With 3 codecs, indexes 0 to 2 return 1, while 3 or -1 return -1.
		if (codecIndex >= 0 && codecIndex < codecs.Count)
			return 1;
		Trace.WriteLine(string.Format("Invalid codec index specified: '{0}'", codecIndex), "2.LOGSEV");
		return -1;
	}

	internal static unsafe int ImgCfg_GetCodecName(int codecIndex, ushort* szCodecName, int maxNumberOfChars)
	{
		Codec codec;

		// The pointer is checked before the index, so a null buffer returns -6 even when nothing
		// is loaded.
		if (szCodecName == null)
		{
			Trace.WriteLine("Null Pointer: szCodecName", "2.LOGSEV");
			return -6;
		}

		int ret = IsValidCodecIndex(codecIndex);
		if (ret < 0)
		{
			Trace.WriteLine(string.Format("IsValidCodecIndex() returned error code: '{0}'", ret), "2.LOGSEV");
			return ret;
		}
		codec = CodecLoader.GetCodecs()[codecIndex];
		// A null entry at a valid index is reported as -3.
		if (codec == null)
		{
			Trace.WriteLine("No valid codecs found", "2.LOGSEV");
			return -3;
		}

		// Any negative copy result is reported as -4.
		if (CopyNetStringToNativeBuffer(codec.FormatName, szCodecName, maxNumberOfChars) < 0)
		{
			Trace.WriteLine("CopyNetStringToNativeBuffer inFormat failed.", "2.LOGSEV");
			return -4;
		}

		Trace.WriteLine(string.Format("CodecIndex = '{0}' CodecName = {1} ", codecIndex, codec.FormatName), "6.LOGSEV");
		return 1;
	}

	internal static unsafe int ImgCfg_GetCodecEntryDescriptions(int codecIndex, ushort* szEncodeDescription, ushort* szDecodeDescription, int maxNumberOfChars)
	{
		Codec codec;

		// Both buffers are required; otherwise the call skips to returning -6 without touching the
		// codec list.
		if (szEncodeDescription != null && szDecodeDescription != null)
		{
			int ret = IsValidCodecIndex(codecIndex);
			if (ret < 0)
			{
				Trace.WriteLine(string.Format("IsValidCodecIndex() retuned error code: '{0}'", ret), "2.LOGSEV");
				return ret;
			}
			codec = CodecLoader.GetCodecs()[codecIndex];
			if (codec == null)
			{
				Trace.WriteLine("No valid codecs found", "2.LOGSEV");
				return -3;
			}

			// A missing Encode or Decode entry skips its copy, which leaves that buffer unchanged
			// while the call still returns 1.
			CodecEntry encodeEntry = codec.Encode;
			if (encodeEntry != null &&
			    CopyNetStringToNativeBuffer(encodeEntry.Description, szEncodeDescription, maxNumberOfChars) < 0)
			{
				Trace.WriteLine("CopyNetStringToNativeBuffer EncodeDescription failed.", "2.LOGSEV");
				return -4;
			}

			CodecEntry decodeEntry = codec.Decode;
			if (decodeEntry != null &&
			    CopyNetStringToNativeBuffer(decodeEntry.Description, szDecodeDescription, maxNumberOfChars) < 0)
			{
				Trace.WriteLine("CopyNetStringToNativeBuffer DecodeDescription failed.", "2.LOGSEV");
				return -4;
			}

			Trace.WriteLine(string.Format("CodecIndex = '{0}' CodecName = {1} ", codecIndex, codec.FormatName), "6.LOGSEV");
			return 1;
		}

		Trace.WriteLine("Null Pointer: szEncodeDescription or szDecodeDescription", "2.LOGSEV");
		return -6;
	}

	internal static int ImgCfg_GetNumberShortConversions()
	{
		int iNumberOfShortConversions;
		List<ShortConversion> shortConversions = CodecLoader.GetShortConversions();
		// Follows the same contract as ImgCfg_GetNumberCodecs: -2 when nothing is loaded,
		// otherwise the count, which may be 0.
		if (shortConversions == null)
		{	// It is expected to get an error return code like -2 when the conversions have not been loaded before.
			Trace.WriteLine("Conversions not loaded. Call ImgCfg_LoadCfgFile() first", "2.LOGSEV");
			return -2;
		}
		iNumberOfShortConversions = shortConversions.Count;
		Trace.WriteLine(string.Format("Configuration file contains {0} conversions", iNumberOfShortConversions), "7.LOGSEV");
		return iNumberOfShortConversions;
	}
}
