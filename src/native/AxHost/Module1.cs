/*
 * Static helpers over raw pointers: property accessors for a native control-host object, string
 * and buffer utilities, and managed start-up support. The accessors read and write fixed byte
 * offsets in the host. A flag word at offset 124 holds one boolean per bit, and other offsets hold
 * colours, locale, document-host flags and an option-key string; many setters then call ffb from
 * an address 76 bytes earlier. The string and buffer helpers manage BSTR fields, a pair of
 * parallel key/value arrays and heap buffers, and report allocation failures through cli. A
 * reference-counted lock object guards the encoded exit-callback lists that _initatexit_m and
 * _initatexit_app_domain create and _atexit_helper extends, so the lock must exist before
 * callbacks can be added.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

internal unsafe partial class Module1
{
	/// <summary>
	/// OnDataChange, OnViewChange, OnRename, OnSave and OnClose have empty bodies, so these
	/// notifications are accepted and ignored.
	/// </summary>
	unsafe internal static void OnDataChange(ATL.CAxHostWindow* self, tagFORMATETC* format, tagSTGMEDIUM* medium)
	{
	}
	unsafe internal static void OnViewChange(ATL.CAxHostWindow* self, uint aspect, int index)
	{
	}
	unsafe internal static void OnRename(ATL.CAxHostWindow* self, IMoniker* moniker)
	{
	}
	unsafe internal static void OnSave(ATL.CAxHostWindow* self)
	{
	}
	unsafe internal static void OnClose(ATL.CAxHostWindow* self)
	{
	}
	/// <summary>
	/// Writes a count of 1 through pctinfo. When pctinfo is null it writes nothing and returns a
	/// fixed failure code; the getters below use the same null check and the same code.
	/// </summary>
	unsafe internal static int GetTypeInfoCount(ATL.uf* self, uint* pctinfo)
	{
		int hr;
		if (pctinfo == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)pctinfo = 1;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// The string pointer is the first field of the entry, so self is read as a char** to reach it.
	/// </summary>
	unsafe internal static void FreeDispIdName(ATL.CComTypeInfoHolder.stringdispid* self)
	{
		SysFreeString(*(char**)self);
	}
	/// <summary>
	/// Copies only the low bit of bAllowWindowless into bit 0 of the flag word at offset 124; x ^
	/// ((v ^ x) &amp; 1) keeps every other bit. With flags 0b1010 and v = -1, (v ^ x) &amp; 1 is 1,
	/// so the flags become 0b1011; with v = 0, bit 0 is cleared. The setters for bits 1, 2, 3, 5
	/// and 6 shift v into place first.
	/// </summary>
	unsafe internal static int put_AllowWindowlessActivation(ATL.CAxHostWindow* self, Int16 bAllowWindowless)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bAllowWindowless ^ *(int*)((nint)self + 124)) & 1;
		return 0;
	}
	/// <summary>
	/// Returns -1 when bit 0 is set and 0 when it is clear, because state starts at -1 and ~(-1) is
	/// 0. The other flag getters repeat this with their own bit.
	/// </summary>
	unsafe internal static int get_AllowWindowlessActivation(ATL.CAxHostWindow* self, Int16* pbAllowWindowless)
	{
		int hr;
		if (pbAllowWindowless == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 1) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbAllowWindowless = value;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Passes the int stored 40 bytes before self as the window argument of InvalidateRect, so self
	/// must point into a larger object laid out that way. The result of InvalidateRect is ignored
	/// and 0 is returned.
	/// </summary>
	unsafe internal static int InvalidateHostRect(ATL.CAxHostWindow* self, tagRECT* pRect, int fErase)
	{
		InvalidateRect(*(int*)((nint)self - 40), pRect, fErase);
		return 0;
	}
	unsafe internal static int get_BackColor(ATL.CAxHostWindow* self, uint* pclrBackground)
	{
		int hr;
		if (pclrBackground == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)pclrBackground = *(int*)((nint)self + 128);
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Stores the colour at offset 132, then calls ffb with self moved back 76 bytes and a negative
	/// constant for this property. put_LocaleID, put_UserMode, put_DisplayAsDefault, put_Font,
	/// put_MessageReflect and put_DocHostFlags follow the same store-then-call order, each with its
	/// own constant.
	/// </summary>
	unsafe internal static int put_ForeColor(ATL.CAxHostWindow* self, uint clrForeground)
	{
		*(int*)((nint)self + 132) = (int)clrForeground;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -704);
		return 0;
	}
	unsafe internal static int get_ForeColor(ATL.CAxHostWindow* self, uint* pclrForeground)
	{
		int hr;
		if (pclrForeground == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)pclrForeground = *(int*)((nint)self + 132);
			hr = 0;
		}
		return hr;
	}
	unsafe internal static int put_LocaleID(ATL.CAxHostWindow* self, uint lcidLocaleID)
	{
		*(int*)((nint)self + 136) = (int)lcidLocaleID;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -705);
		return 0;
	}
	unsafe internal static int get_LocaleID(ATL.CAxHostWindow* self, uint* plcidLocaleID)
	{
		int hr;
		if (plcidLocaleID == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)plcidLocaleID = *(int*)((nint)self + 136);
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Bit 1 of the flag word: bUserMode &lt;&lt; 1 moves its low bit into place before the mask of
	/// 2.
	/// </summary>
	unsafe internal static int put_UserMode(ATL.CAxHostWindow* self, Int16 bUserMode)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bUserMode << 1 ^ *(int*)((nint)self + 124)) & 2;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -709);
		return 0;
	}
	unsafe internal static int get_UserMode(ATL.CAxHostWindow* self, Int16* pbUserMode)
	{
		int hr;
		if (pbUserMode == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 2) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbUserMode = value;
			hr = 0;
		}
		return hr;
	}
	unsafe internal static int put_DisplayAsDefault(ATL.CAxHostWindow* self, Int16 bDisplayAsDefault)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bDisplayAsDefault << 2 ^ *(int*)((nint)self + 124)) & 4;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -713);
		return 0;
	}
	unsafe internal static int get_DisplayAsDefault(ATL.CAxHostWindow* self, Int16* pbDisplayAsDefault)
	{
		int hr;
		if (pbDisplayAsDefault == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 4) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbDisplayAsDefault = value;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// The font is not stored directly; it is handed to fes together with the field at offset 140.
	/// </summary>
	unsafe internal static int put_Font(ATL.CAxHostWindow* self, IFontDisp* pFont)
	{
		fes((ATL.us*)((nint)self + 140), pFont);
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -703);
		return 0;
	}
	unsafe internal static int put_MessageReflect(ATL.CAxHostWindow* self, Int16 bMessageReflect)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bMessageReflect << 3 ^ *(int*)((nint)self + 124)) & 8;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -706);
		return 0;
	}
	unsafe internal static int get_MessageReflect(ATL.CAxHostWindow* self, Int16* pbMessageReflect)
	{
		int hr;
		if (pbMessageReflect == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 8) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbMessageReflect = value;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Writes 0 and returns 0 whatever the host state.
	/// </summary>
	unsafe internal static int get_ShowGrabHandles(ATL.CAxHostWindow* self, Int16* pbShowGrabHandles)
	{
		*pbShowGrabHandles = 0;
		return 0;
	}
	unsafe internal static int get_ShowHatching(ATL.CAxHostWindow* self, Int16* pbShowHatching)
	{
		int hr;
		if (pbShowHatching == null)
		{
			hr = -2147467261;
		}
		else
		{
			*pbShowHatching = 0;
			hr = 0;
		}
		return hr;
	}
	unsafe internal static int put_DocHostFlags(ATL.CAxHostWindow* self, uint dwDocHostFlags)
	{
		*(int*)((nint)self + 148) = (int)dwDocHostFlags;
		ffb((ATL.CAxHostWindow*)((nint)self - 76), -1);
		return 0;
	}
	unsafe internal static int get_DocHostFlags(ATL.CAxHostWindow* self, uint* pdwDocHostFlags)
	{
		int hr;
		if (pdwDocHostFlags == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)pdwDocHostFlags = *(int*)((nint)self + 148);
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Only stores the value at offset 152 and makes no ffb call. put_AllowContextMenu and
	/// put_AllowShowUI also skip that call.
	/// </summary>
	unsafe internal static int put_DocHostDoubleClickFlags(ATL.CAxHostWindow* self, uint dwDocHostDoubleClickFlags)
	{
		*(int*)((nint)self + 152) = (int)dwDocHostDoubleClickFlags;
		return 0;
	}
	unsafe internal static int get_DocHostDoubleClickFlags(ATL.CAxHostWindow* self, uint* pdwDocHostDoubleClickFlags)
	{
		int hr;
		if (pdwDocHostDoubleClickFlags == null)
		{
			hr = -2147467261;
		}
		else
		{
			*(int*)pdwDocHostDoubleClickFlags = *(int*)((nint)self + 152);
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Bit 5 of the flag word, mask 32.
	/// </summary>
	unsafe internal static int put_AllowContextMenu(ATL.CAxHostWindow* self, Int16 bAllowContextMenu)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bAllowContextMenu << 5 ^ *(int*)((nint)self + 124)) & 32;
		return 0;
	}
	unsafe internal static int get_AllowContextMenu(ATL.CAxHostWindow* self, Int16* pbAllowContextMenu)
	{
		int hr;
		if (pbAllowContextMenu == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 32) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbAllowContextMenu = value;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Bit 6 of the flag word, mask 64.
	/// </summary>
	unsafe internal static int put_AllowShowUI(ATL.CAxHostWindow* self, Int16 bAllowShowUI)
	{
		*(int*)((nint)self + 124) = *(int*)((nint)self + 124) ^ (bAllowShowUI << 6 ^ *(int*)((nint)self + 124)) & 64;
		return 0;
	}
	unsafe internal static int get_AllowShowUI(ATL.CAxHostWindow* self, Int16* pbAllowShowUI)
	{
		int hr;
		if (pbAllowShowUI == null)
		{
			hr = -2147467261;
		}
		else
		{
			int state = -1;
			if ((*(int*)((nint)self + 124) & 64) == 0)
			{
				state = ~state;
			}
			short value = (short)state;
			*pbAllowShowUI = value;
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Replaces the string held in self with a fresh copy of pSrc and returns self. Assigning the
	/// pointer already held does nothing, so self-assignment cannot free the source before it is
	/// copied. Otherwise the old string is freed first, and a null pSrc leaves the field null. A
	/// failed copy calls cli with an error code; if cli returns, the field is set to null.
	/// </summary>
	unsafe internal static ATL.CComBSTR* AssignBstr(ATL.CComBSTR* self, char* pSrc)
	{
		char* copy;
		char* current = *(char**)self;
		if (pSrc != current)
		{
			SysFreeString(current);
			if (pSrc != null)
			{
				copy = SysAllocString(pSrc);
				*(char**)self = copy;
				if (copy != null)
				{
					return self;
				}
				cli(-2147024882);
			}
			*(char**)self = null;
		}
		return self;
	}
	/// <summary>
	/// The option key path lives in the string field at offset 156 and is replaced through
	/// AssignBstr. The method returns 0 even when the copy fails and cli returns.
	/// </summary>
	unsafe internal static int put_OptionKeyPath(ATL.CAxHostWindow* self, char* bstrOptionKeyPath)
	{
		AssignBstr((ATL.CComBSTR*)((nint)self + 156), bstrOptionKeyPath);
		return 0;
	}
	unsafe internal static int get_OptionKeyPath(ATL.CAxHostWindow* self, char** pbstrOptionKeyPath)
	{
		int hr;
		if (pbstrOptionKeyPath == null)
		{
			hr = -2147467261;
		}
		else
		{
			char* path = *(char**)((nint)self + 156);
			*pbstrOptionKeyPath = SysAllocString(path);
			hr = 0;
		}
		return hr;
	}
	/// <summary>
	/// Passes the field at offset 8 and pDispatch to ffn, and returns 0 whatever ffn does.
	/// </summary>
	unsafe internal static int SetExternalDispatch(ATL.CAxHostWindow* self, IDispatch* pDispatch)
	{
		ffn((ATL.up*)((nint)self + 8), pDispatch);
		return 0;
	}
	/// <summary>
	/// Compares the GUID as four 32-bit words against fixed constants, read in the GUID's in-memory
	/// byte order. Returns 1 on a full match and 0 otherwise.
	/// </summary>
	unsafe internal static int IsEqualIUnknown(_GUID* rguid1)
	{
		int result;
		if (*(int*)rguid1 == 0 && *(int*)((nint)rguid1 + 4) == 0 && *(int*)((nint)rguid1 + 8) == 192 && *(int*)((nint)rguid1 + 12) == 1174405120)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}
	/// <summary>
	/// Compares all 16 bytes as four 32-bit words and returns 1 only when every word matches.
	/// </summary>
	unsafe internal static int InlineIsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		int result;
		if (*(int*)rguid1 == *(int*)rguid2 && *(int*)((nint)rguid1 + 4) == *(int*)((nint)rguid2 + 4) && *(int*)((nint)rguid1 + 8) == *(int*)((nint)rguid2 + 8) && *(int*)((nint)rguid1 + 12) == *(int*)((nint)rguid2 + 12))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}
	/// <summary>
	/// Increments the count at offset 4 and returns the new value: a count of 1 becomes 2, and 2 is
	/// returned.
	/// </summary>
	unsafe internal static uint IncrementRefCount(ATL.wq* self)
	{
		*(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1;
		return (uint)(*(int*)((nint)self + 4));
	}
	unsafe internal static void EmptyDestructor(ATL.vy* self)
	{
	}
	/// <summary>
	/// The thunk sits 8 bytes into self, and its data handle is at offset 12 of the thunk. A zero
	/// handle means there is nothing to free, so AtlThunk_FreeData is skipped.
	/// </summary>
	unsafe internal static void FreeWndProcThunk(ATL.ud* self)
	{
		uint data;
		ATL.CWndProcThunk* thunk = (ATL.CWndProcThunk*)((nint)self + 8);
		data = (uint)(*(int*)((nint)thunk + 12));
		if (data != 0u)
		{
			AtlThunk_FreeData(data);
		}
	}
	unsafe internal static void DestroyHost(ATL.uw* self)
	{
		fgl((ATL.CAxHostWindow*)self);
	}
	/// <summary>
	/// Unlike AssignBstr, this writes the field without freeing anything, so it suits a field that
	/// holds no string yet. A null pSrc gives a null field, and a failed copy calls cli.
	/// </summary>
	unsafe internal static ATL.CComBSTR* CreateBstr(ATL.CComBSTR* self, char* pSrc)
	{
		if (pSrc == null)
		{
			*(char**)self = null;
		}
		else
		{
			char* copy = SysAllocString(pSrc);
			*(char**)self = copy;
			if (copy == null)
			{
				cli(-2147024882);
			}
		}
		return self;
	}
	/// <summary>
	/// Frees the held string but leaves the pointer in place, so the field must not be used
	/// afterwards.
	/// </summary>
	unsafe internal static void FreeBstr(ATL.CComBSTR* self)
	{
		SysFreeString(*(char**)self);
	}
	unsafe internal static void EmptyDestructor(ATL._ATL_MODULE70* self)
	{
	}
	/// <summary>
	/// Both D overloads, by resource ID and by name, return the same fixed failure code without
	/// touching the registry; the S overloads forward to fhk.
	/// </summary>
	unsafe internal static int UpdateRegistryFromResourceD(ATL.CComModule* self, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
	{
		return -2147467259;
	}
	unsafe internal static int UpdateRegistryFromResourceD(ATL.CComModule* self, char* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
	{
		return -2147467259;
	}
	unsafe internal static int UpdateRegistryFromResourceS(ATL.CComModule* self, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
	{
		return fhk((ATL.CAtlModule*)self, nResID, bRegister, pMapEntries);
	}
	/// <summary>
	/// QueryInterface returns a fixed failure code without writing ppvObject. AddRef and Release
	/// return 1 and 0 without counting, so these calls do not govern the object's lifetime.
	/// </summary>
	unsafe internal static int QueryInterface(ATL.CRegObject* self, _GUID* riid, void** ppvObject)
	{
		return -2147467263;
	}
	unsafe internal static uint AddRef(ATL.CRegObject* self)
	{
		return 1u;
	}
	unsafe internal static uint Release(ATL.CRegObject* self)
	{
		return 0u;
	}
	unsafe internal static void DestroyMap(ATL.wx* self)
	{
		RemoveAllEntries(self);
	}
	/// <summary>
	/// Frees the key array at offset 0 and the value array at offset 4, zeroing each pointer so a
	/// repeat call frees nothing twice, then resets the count at offset 8. Only the arrays are
	/// freed, not the strings their slots point to. The pointers are held as 32-bit ints, matching
	/// the 4-byte slots AddEntry allocates.
	/// </summary>
	unsafe internal static void RemoveAllEntries(ATL.wx* self)
	{
		uint values;
		uint keys = (uint)(*(int*)self);
		if (keys != 0u)
		{
			free(keys);
			*(int*)self = 0;
		}
		values = (uint)(*(int*)((nint)self + 4));
		if (values != 0u)
		{
			free(values);
			*(int*)((nint)self + 4) = 0;
		}
		*(int*)((nint)self + 8) = 0;
	}
	unsafe internal static int ClearReplacements(ATL.CRegObject* self)
	{
		return fht((ATL.CExpansionVector*)((nint)self + 4));
	}
	/// <summary>
	/// Copies lp into lpDest, doubling each character 39 (an apostrophe), and writes a terminator
	/// whenever destSizeInChars is nonzero. count tracks the characters written; both the doubling
	/// and the loop stop at destSizeInChars - 1, which leaves room for the terminator. With a size
	/// of 1, only the terminator is written.
	/// </summary>
	unsafe internal static void CopyEscapingQuotes(char* lpDest, uint destSizeInChars, char* lp)
	{
		if (destSizeInChars != 0u)
		{
			uint count = 0u;
			if (0u < destSizeInChars - 1u)
			{
				for (; ; )
				{
					ushort ch = *(ushort*)lp;
					if (ch == 0)
					{
						break;
					}
					*(ushort*)lpDest = ch;
					lpDest = (char*)((nint)lpDest + 2);
					// Size 5, source a'b: copying a makes count 1. The quote is copied, and count
					// 2 is below 4, so a second quote is added and count becomes 3. Copying b
					// makes count 4 and ends the loop, giving a''b plus the terminator.
					if (*(ushort*)lp == 39)
					{
						count += 1u;
						if (count < destSizeInChars - 1u)
						{
							*(short*)lpDest = 39;
							lpDest = (char*)((nint)lpDest + 2);
						}
					}
					lp = (char*)((nint)lp + 2);
					count += 1u;
					if (count >= destSizeInChars - 1u)
					{
						break;
					}
				}
			}
			*(short*)lpDest = 0;
		}
	}
	/// <summary>
	/// Measures src in characters, then calls fio with the destination size and the source size in
	/// bytes, both doubled from characters, the source size including the terminator. A length of 3
	/// gives 3 * 2 + 2 = 8 bytes. Returns true only when fio returns 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool ocscpy_s(char* dest, uint maxSize, char* src)
	{
		char* end = src;
		int length;
		if (src == null)
		{
			length = 0;
		}
		else
		{
			end = src;
			if (*(short*)src != 0)
			{
				do
				{
					end = (char*)((nint)end + 2);
				}
				while (*(short*)end != 0);
			}
			length = (int)end - (int)src >> 1;
		}
		return (byte)(0 == fio((void*)dest, checked(maxSize << 1), (void*)src, MultiplyOrThrow(checked((uint)length), 2u) + 2u) ? 1 : 0) != 0;
	}
	/// <summary>
	/// Passes the stored key to fqd, then zeroes the field so the same key is not passed again.
	/// </summary>
	unsafe internal static void CloseKey(ATL.xa* self)
	{
		fqd(*(int*)self);
		*(int*)self = 0;
	}
	/// <summary>
	/// Has an empty body; AddEntry calls it only when storing a slot did not complete.
	/// </summary>
	unsafe internal static void PlacementDelete(void* pointer, char** location)
	{
	}
	/// <summary>
	/// Appends key and val as a new pair at index count. _recalloc grows each array to count + 1
	/// slots of 4 bytes, and each new array is stored back before the next step. If either growth
	/// fails, 0 is returned; the count rises only after both slots are filled, so a failure leaves
	/// the existing pairs and the count intact. The string pointers are copied, not the strings.
	/// With count 2, the pair goes to byte offset 8 and count becomes 3.
	/// </summary>
	unsafe internal static int AddEntry(ATL.wx* self, char** key, char** val)
	{
		ATL.wx* count = (ATL.wx*)((nint)self + 8);
		char** keys = (char**)_recalloc(*(int*)self, (uint)(*(int*)count + 1), 4u);
		int result;
		if (keys == null)
		{
			result = 0;
		}
		else
		{
			*(char***)self = keys;
			ATL.wx* valuesField = (ATL.wx*)((nint)self + 4);
			char** values = (char**)_recalloc(*(int*)valuesField, (uint)(*(int*)count + 1), 4u);
			if (values == null)
			{
				result = 0;
			}
			else
			{
				*(char***)valuesField = values;
				int index = *(int*)count;
				int offset = index * 4;
				ATL.wx.wy* keySlot = (ATL.wx.wy*)(offset + *(int*)self);
				bool keyConstructed = false;
				try
				{
					if (keySlot != null)
					{
						*(int*)keySlot = *(int*)key;
					}
					keyConstructed = true;
				}
				finally
				{
					if (!keyConstructed)
					{
						PlacementDelete(keySlot, (char**)(*(int*)self + index * 4));
					}
				}
				ATL.wx.wy* valueSlot = (ATL.wx.wy*)(*(int*)valuesField + offset);
				bool valueConstructed = false;
				try
				{
					if (valueSlot != null)
					{
						*(int*)valueSlot = *(int*)val;
					}
					valueConstructed = true;
				}
				finally
				{
					if (!valueConstructed)
					{
						PlacementDelete(valueSlot, (char**)(*(int*)((nint)self + 4) + index * 4));
					}
				}
				*(int*)count = *(int*)count + 1;
				result = 1;
			}
		}
		return result;
	}
	unsafe internal static void FreeHeapBuffer(ATL.xb* self)
	{
		free(*(int*)self);
	}
	/// <summary>
	/// The pointer equals self + 4 when it points at the storage just after the pointer field; only
	/// a pointer elsewhere came from malloc and is freed. The xe and xg variants below work the
	/// same way.
	/// </summary>
	unsafe internal static void ReleaseHeapBuffer(ATL.xb* self)
	{
		if (*(int*)self != (nint)self + 4)
		{
			FreeHeapBuffer(self);
		}
	}
	/// <summary>
	/// Allocates nBytes with malloc. On failure cli is called with an error code, and if cli
	/// returns, a null pointer is stored.
	/// </summary>
	unsafe internal static void AllocateHeapBuffer(ATL.xb* self, uint nBytes)
	{
		char* buffer = (char*)malloc(nBytes);
		if (buffer == null)
		{
			cli(-2147024882);
		}
		*(char**)self = buffer;
	}
	/// <summary>
	/// Values of zero or below, read as a signed int, pass through unchanged. Positive values keep
	/// their low 16 bits under 0x80070000, so error 5 becomes 0x80070005.
	/// </summary>
	internal static int HResultFromLastError()
	{
		uint error = GetLastError();
		int result;
		if ((int)error <= 0)
		{
			result = (int)error;
		}
		else
		{
			result = (int)(unchecked(error & 65535u) | 2147942400u);
		}
		return result;
	}
	/// <summary>
	/// Multiplies in 64 bits and returns null when the product exceeds uint.MaxValue, rather than
	/// allocating a wrapped size; 0x10000 * 0x10000 yields null.
	/// </summary>
	unsafe internal static void* TaskMemCalloc(uint nCount, uint nSize)
	{
		ulong size = (ulong)nCount * nSize;
		uint bytes;
		if (size <= (ulong)uint.MaxValue)
		{
			bytes = (uint)size;
		}
		else
		{
			return null;
		}
		return (void*)CoTaskMemAlloc(bytes);
	}
	/// <summary>
	/// Requests below 100 characters are raised to 1000: 50 gives 1000, and 200 stays 200. The
	/// position at offset 0 starts at 0, the capacity in characters goes at offset 4 and the buffer
	/// at offset 8. A successful allocation gets a terminator in its first character; a failed one
	/// leaves the buffer field null while the capacity still holds the request.
	/// </summary>
	unsafe internal static ATL.CRegParser.CParseBuffer* InitParseBuffer(ATL.CRegParser.CParseBuffer* self, int nInitial)
	{
		int size = (nInitial >= 100) ? nInitial : 1000;
		nInitial = size;
		*(int*)self = 0;
		*(int*)((nint)self + 4) = nInitial;
		void* buffer = TaskMemCalloc((uint)nInitial, 2u);
		*(void**)((nint)self + 8) = buffer;
		if (buffer != null)
		{
			*(short*)buffer = 0;
		}
		return self;
	}
	unsafe internal static void FreeParseBuffer(ATL.CRegParser.CParseBuffer* self)
	{
		CoTaskMemFree(*(int*)((nint)self + 8));
	}
	/// <summary>
	/// Applies the same overflow rule as TaskMemCalloc, then reallocates pvMemory to the new byte
	/// count.
	/// </summary>
	unsafe internal static void* TaskMemRecalloc(void* pvMemory, uint nCount, uint nSize)
	{
		ulong size = (ulong)nCount * nSize;
		uint bytes;
		if (size <= (ulong)uint.MaxValue)
		{
			bytes = (uint)size;
		}
		else
		{
			return null;
		}
		return (void*)CoTaskMemRealloc(pvMemory, bytes);
	}
	unsafe internal static void FreeHeapBuffer(ATL.xe* self)
	{
		free(*(int*)self);
	}
	unsafe internal static void ReleaseHeapBuffer(ATL.xe* self)
	{
		if (*(int*)self != (nint)self + 4)
		{
			FreeHeapBuffer(self);
		}
	}
	unsafe internal static void AllocateHeapBuffer(ATL.xe* self, uint nBytes)
	{
		char* buffer = (char*)malloc(nBytes);
		if (buffer == null)
		{
			cli(-2147024882);
		}
		*(char**)self = buffer;
	}
	/// <summary>
	/// Walks pszValue as a run of terminated strings that ends with an empty one, adding each
	/// length plus its terminator in bytes, then writes that many bytes with RegSetValueExW as
	/// value type 7. For a, bc and the closing empty string the lengths are 2, 3 and 1 characters,
	/// so 12 bytes are written. A null pszValue returns 13 without calling the registry.
	/// </summary>
	unsafe internal static int SetMultiStringValue(ATL.CRegKey* self, char* pszValueName, char* pszValue)
	{
		int result;
		if (pszValue != null)
		{
			uint totalBytes = 0u;
			char* current = pszValue;
			uint length;
			do
			{
				char* end = current;
				if (*(short*)current != 0)
				{
					do
					{
						end = (char*)((nint)end + 2);
					}
					while (*(short*)end != 0);
				}
				length = (uint)((int)((nint)end - (nint)current >> 1) + 1);
				current = (char*)((nint)current + (int)(length * 2u));
				totalBytes += length * 2u;
			}
			while (length != 1u);
			result = RegSetValueExW(*(int*)self, pszValueName, 0u, 7u, (byte*)pszValue, totalBytes);
		}
		else
		{
			result = 13;
		}
		return result;
	}
	unsafe internal static void FreeHeapBuffer(ATL.xg* self)
	{
		free(*(int*)self);
	}
	unsafe internal static void ReleaseHeapBuffer(ATL.xg* self)
	{
		if (*(int*)self != (nint)self + 4)
		{
			FreeHeapBuffer(self);
		}
	}
	unsafe internal static void AllocateHeapBuffer(ATL.xg* self, uint nBytes)
	{
		byte* buffer = (byte*)malloc(nBytes);
		if (buffer == null)
		{
			cli(-2147024882);
		}
		*(byte**)self = buffer;
	}
	/// <summary>
	/// Computes the product in 64 bits: 2 * 5 gives 10. If the product exceeds uint.MaxValue, as
	/// 0x10000 * 0x10000 does, cli is called with an error code, and 0 is returned if cli returns.
	/// </summary>
	internal static uint MultiplyOrThrow(uint tLeft, uint tRight)
	{
		ulong product = (ulong)tLeft * tRight;
		uint result;
		if (product <= (ulong)uint.MaxValue)
		{
			result = (uint)product;
		}
		else
		{
			cli(-2147024362);
			result = 0u;
		}
		return result;
	}
	/// <summary>
	/// Maps 0-9, A-F and a-f to 0-15, so 'c' gives 12. Any other character gives 0, the same as
	/// '0', so the result alone cannot tell the two apart.
	/// </summary>
	internal static byte HexDigitValue([MarshalAs(UnmanagedType.U2)] char ch)
	{
		if (ch >= '0' && ch <= '9')
		{
			return (byte)(ch - '0');
		}
		if (ch >= 'A' && ch <= 'F')
		{
			return (byte)(ch - 'A' + 10);
		}
		if (ch >= 'a' && ch <= 'f')
		{
			return (byte)(ch - 'a' + 10);
		}
		return 0;
	}
	/// <summary>
	/// Maps a code the same way HResultFromLastError does, so 0 stays 0 and 2 becomes 0x80070002.
	/// </summary>
	internal static int HResultFromWin32(uint nError)
	{
		int result;
		if ((int)nError <= 0)
		{
			result = (int)nError;
		}
		else
		{
			result = (int)(unchecked(nError & 65535u) | 2147942400u);
		}
		return result;
	}
	unsafe internal static int UpdateRegistryFromResourceS(ATL.CComModule* self, char* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
	{
		return fhk((ATL.CAtlModule*)self, lpszRes, bRegister, pMapEntries);
	}
	/// <summary>
	/// Registers fju through _atexit_m; RegisterSecondExitHandler does the same for fkk.
	/// </summary>
	unsafe internal static void RegisterFirstExitHandler()
	{
		_atexit_m((delegate*<void>)&fju);
	}
	/// <summary>
	/// Compares the first 32-bit field of the exception record, its exception code, with one
	/// constant, and returns 0 on a mismatch. On a match it stores the record, and the context read
	/// from offset 4 of pExPtrs, in the current-exception slots, then calls terminate.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[SecurityCritical]
	[SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
	unsafe internal static int FrameUnwindFilter(_EXCEPTION_POINTERS* pExPtrs)
	{
		EHExceptionRecord* record = *(EHExceptionRecord**)pExPtrs;
		int result;
		if (*(int*)record != -529697949)
		{
			result = 0;
		}
		else
		{
			*(EHExceptionRecord**)__current_exception() = record;
			int context = *(int*)((nint)pExPtrs + 4);
			*(int*)__current_exception_context() = context;
			terminate();
			result = 0;
		}
		return result;
	}
	unsafe internal static void RegisterSecondExitHandler()
	{
		_atexit_m((delegate*<void>)&fkk);
	}
	/// <summary>
	/// Pushes _This onto the front of the list headed by cfd. The 8-byte node holds the previous
	/// head at offset 0 and the facet at offset 4. The done flag lets the finally block delete the
	/// node only if an exception escapes before the node is built.
	/// </summary>
	unsafe internal static void RegisterFacet(std._Facet_base* _This)
	{
		std._Fac_node* node = (std._Fac_node*)@new(8u);
		bool done = false;
		std._Fac_node* registered;
		try
		{
			if (node != null)
			{
				*(std._Fac_node**)node = cfd;
				*(std._Facet_base**)((nint)node + 4) = _This;
				registered = node;
				done = true;
			}
			else
			{
				registered = null;
				done = true;
			}
		}
		finally
		{
			if (!done)
			{
				@delete((void*)node, 8u);
			}
		}
		cfd = registered;
	}
	/// <summary>
	/// Turns the native pointer in cfg back into a GCHandle and boxes it; returns null when cfg is
	/// null.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	unsafe internal static ValueType GetLockHandle()
	{
		ValueType result;
		if (cfg != null)
		{
			IntPtr handle = new IntPtr(cfg);
			result = (ValueType)GCHandle.FromIntPtr(handle);
		}
		else
		{
			result = null;
		}
		return result;
	}
	/// <summary>
	/// Clears cfg before passing value to fko.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static void SetLockObject(object value)
	{
		cfg = null;
		fko(value);
	}
	/// <summary>
	/// The lock counts as initialised when fkp returns an object.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		return (byte)((fkp() != null) ? 1 : 0) != 0;
	}
	/// <summary>
	/// Creates the lock object on first use and restarts the count cfh at 0, then counts this
	/// reference, so the first call leaves cfh at 1. Each call needs a matching
	/// RemoveLockReference, which calls fkq when the count returns to zero.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void AddLockReference()
	{
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			cfh = 0;
		}
		cfh++;
	}
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void RemoveLockReference()
	{
		cfh--;
		if (cfh == 0)
		{
			fkq();
		}
	}
	/// <summary>
	/// EnterLock and ExitLock run Monitor on the object from fkp, so the lock must already be
	/// initialised. TryEnterLock and TryExitLock check this first and return false instead.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void EnterLock()
	{
		global::System.Threading.Monitor.Enter(fkp());
	}
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void ExitLock()
	{
		global::System.Threading.Monitor.Exit(fkp());
	}
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			EnterLock();
			result = true;
		}
		return result;
	}
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			ExitLock();
			result = true;
		}
		return result;
	}
	/// <summary>
	/// Adds a reference and reports whether the lock object now exists; UninitializeLock drops one
	/// reference.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return IsLockInitialized();
	}
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void UninitializeLock()
	{
		RemoveLockReference();
	}
	/// <summary>
	/// Appends func to an exit list whose begin and end pointers are stored encoded and whose
	/// capacity in entries is at __pexit_list_size. Returns -1 for a null func, for an
	/// uninitialised lock or when memory runs out, and 0 once func is stored. The pointers are
	/// decoded and re-encoded under the lock, so every reader must decode them the same way.
	/// </summary>
	[System.Security.SecurityCritical]
	unsafe internal static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool expected = true;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock() == expected)
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					int usedBytes = (int)((nint)end - (nint)begin);
					uint lastIndex = *__pexit_list_size - 1;
					// Grows only when the list is full. With 32 slots and 31 entries used, 31 < 31
					// is false, and the append fills slot 32; the next call sees 31 < 32 and
					// grows.
					if (lastIndex < ((uint)usedBytes >> 2))
					{
						try
						{
							// Grows by the current byte size, capped at 2048 bytes: 32 entries of
							// 4 bytes go from 128 to 256 bytes, and the recorded size rises by the
							// matching 32 entries, capped at 512.
							uint currentBytes = *__pexit_list_size * 4;
							uint growth = (currentBytes < 2048u) ? currentBytes : 2048u;
							IntPtr newSize = new IntPtr((int)(currentBytes + growth));
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), newSize);
							end = (delegate*<void>*)((nint)grown.ToPointer() + usedBytes);
							begin = (delegate*<void>*)grown.ToPointer();
							uint listSize = *__pexit_list_size;
							uint extra = (512u < listSize) ? 512u : listSize;
							*__pexit_list_size = listSize + extra;
						}
						catch (global::System.OutOfMemoryException)
						{
							// If that reallocation throws, a smaller increase is tried, and end is
							// rebased onto the new block at its old offset.
							IntPtr newSize = new IntPtr((int)(*__pexit_list_size * 4 + 8));
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), newSize);
							end = (delegate*<void>*)((nint)grown.ToPointer() - (nint)begin + (nint)end);
							begin = (delegate*<void>*)grown.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 4;
						}
					}
					*end = func;
					end = (delegate*<void>*)((nint)end + 4);
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(end);
				}
				catch (global::System.OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released on every path. When an out-of-memory exception was
				// swallowed, registered stays null and -1 is returned.
				TryExitLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}
	/// <summary>
	/// Sets up the exit list in a 128-byte block, room for 32 entries of 4 bytes. begin and end
	/// both hold the encoded start, so the list is empty, and cff records 32. Returns 1 only when
	/// the lock could be initialised; otherwise it returns 0 and allocates nothing.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	unsafe internal static int _initatexit_m()
	{
		int result = 0;
		if (InitializeLock())
		{
			IntPtr exitListBuffer = Marshal.AllocHGlobal(128);
			cfe = (delegate*<void>*)EncodePointer(exitListBuffer.ToPointer());
			cfi = cfe;
			cff = 32u;
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// Sets up the app-domain list the same way, but returns 1 even when the lock was not
	/// initialised and nothing was allocated.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	unsafe internal static int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			IntPtr exitListBuffer = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(exitListBuffer.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}
	/// <summary>
	/// These helpers always throw; the nested variant keeps both the first exception and the later
	/// one.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new global::c.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}
	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new global::c.ModuleLoadException(errorMessage);
	}
	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new global::c.ModuleLoadException(errorMessage, innerException);
	}
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		global::c.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}
	/// <summary>
	/// Builds a Guid from the native layout: a 32-bit field, two 16-bit fields, then eight single
	/// bytes at offsets 8 to 15.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	unsafe internal static Guid ToGuid(_GUID* guid)
	{
		Guid result = new global::System.Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
		return result;
	}
	/// <summary>
	/// Returns false while the recorded reason is 0 or 1, and true for any other value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint reason = __scrt_native_dllmain_reason;
		bool result;
		switch (reason)
		{
			case 0u:
			case 1u:
			{
				result = false;
				break;
			}
			default:
			{
				result = true;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Ignores cookie and returns 0.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static int DoNothing(void* cookie)
	{
		global::System.GC.KeepAlive((object)int.MaxValue);
		return 0;
	}
	/// <summary>
	/// True when both halves hold: flh() is false or cfp is set, and fli() is false, cfw is set or
	/// the native startup state is nonzero. If flh() is true and cfp is clear, the result is false
	/// whatever the rest.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsNativeInitialization()
	{
		return (byte)((!flh() || cfp) && (!fli() || cfw || (int)__scrt_current_native_startup_state != 0) ? 1 : 0) != 0;
	}
}
