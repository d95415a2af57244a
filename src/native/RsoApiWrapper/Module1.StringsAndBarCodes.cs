/*
 * Supplies the pointer-level helpers that managed wrapper code uses to work on native byte
 * layouts. These cover string objects whose inline-or-heap form is chosen by a capacity word at
 * offset 20, three-pointer vectors of 24-byte elements, and 32-byte-aligned allocation for
 * requests of 4096 bytes or more. Every bar-code, box-read and check-box accessor reads a GCHandle
 * slot at offset 8 of its object, resolves it through GetFieldDescription and forwards to a
 * property on the managed target. The engine and image work item slots follow a fixed order:
 * Create*Root allocates an empty handle, Set* fills its target, Get* reads it, and Free*Root
 * releases it and zeroes the slot.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Tests the uint at offset 20 against 8. Below 8 the characters sit inline, so c itself is
	/// returned. At 8 or more the first field holds the buffer pointer, and that pointer is
	/// returned. Example: a value of 7 yields c and a value of 8 yields *(char**)c.
	/// IsWideStringLarge applies the same test.
	/// </summary>
	internal static unsafe char* GetWideStringPointer(std.go* c)
	{
		char* result = (char*)c;
		if (8u <= *(uint*)((byte*)c + 20))
		{
			result = *(char**)c;
		}
		return result;
	}

	/// <summary>
	/// The allocator view is c reinterpreted with no offset, so it shares the object's address; the
	/// const variant below does the same.
	/// </summary>
	internal static unsafe std.gv* GetStringAllocator(std.eh* c)
	{
		return (std.gv*)c;
	}

	internal static unsafe std.gv* GetStringAllocatorConst(std.eh* c)
	{
		return (std.gv*)c;
	}

	/// <summary>
	/// Writes the length at offset 16 as 0 and the capacity word at offset 20 as 15, then a zero
	/// first byte. Because 15 is below the threshold of 16 used by GetStringPointer and
	/// IsStringLarge, a freshly initialized object reads as an inline buffer holding an empty
	/// terminated string.
	/// </summary>
	internal static unsafe void InitializeEmptyString(std.eh* c)
	{
		*(int*)((byte*)c + 16) = 0;
		*(int*)((byte*)c + 20) = 15;
		*(sbyte*)c = 0;
	}

	internal static unsafe void DestroyCharBuffer(std.gp._Bxty* c)
	{
	}

	/// <summary>
	/// This is the single-byte counterpart of GetWideStringPointer, with a threshold of 16 instead
	/// of 8. Example: right after InitializeEmptyString the word is 15, so c is returned.
	/// </summary>
	internal static unsafe sbyte* GetStringPointer(std.gp* c)
	{
		sbyte* result = (sbyte*)c;
		if (16u <= *(uint*)((byte*)c + 20))
		{
			result = *(sbyte**)c;
		}
		return result;
	}

	internal static unsafe std.gv* CopyCharAllocator(std.gv* c, std.gv* _Al)
	{
		return c;
	}

	/// <summary>
	/// Compares the pointed-to values, not the addresses. It returns _Left on ties, so values of 5
	/// and 5 give _Left.
	/// </summary>
	internal static unsafe uint* PointerToMax(uint* _Left, uint* _Right)
	{
		return (*_Left >= *_Right) ? _Left : _Right;
	}

	internal static unsafe std.gu* GetWideStringPairAllocator(std.gk* c)
	{
		return (std.gu*)c;
	}

	internal static unsafe std.gu* GetWideStringAllocator(std.ei* c)
	{
		return (std.gu*)c;
	}

	internal static unsafe void CopyWideStringAllocator(std.ei* c, std.ei* _Right)
	{
	}

	internal static unsafe bool IsWideStringLarge(std.go* c)
	{
		return 8u <= *(uint*)((byte*)c + 20);
	}

	internal static unsafe std.gu* CopyWideCharAllocator(std.gu* c, std.gu* _Al)
	{
		return c;
	}

	internal static unsafe std.gv* GetStringPairAllocator(std.gl* c)
	{
		return (std.gv*)c;
	}

	internal static unsafe std.gv* GetStringPairAllocatorConst(std.gl* c)
	{
		return (std.gv*)c;
	}

	internal static unsafe void CopyStringAllocator(std.eh* c, std.eh* _Right)
	{
	}

	internal static unsafe uint GetStringMaxSize(std.eh* c)
	{
		return 2147483647u;
	}

	internal static unsafe bool IsStringLarge(std.gp* c)
	{
		return 16u <= *(uint*)((byte*)c + 20);
	}

	internal static unsafe sbyte* AllocateChars(std.gv* c, uint _Count)
	{
		void* result;
		if (_Count >= 4096u)
		{
			result = AllocateAlignedBytes(_Count);
		}
		else if (_Count != 0u)
		{
			result = @new(_Count);
		}
		else
		{
			result = null;
		}
		return (sbyte*)result;
	}

	internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Copies the two bytes of one char through a short.
	/// </summary>
	internal static unsafe void AssignWideChar(char* _Left, char* _Right)
	{
		*(short*)_Left = *(short*)_Right;
	}

	internal static unsafe std.gu* GetWideStringPairAllocatorConst(std.gk* c)
	{
		return (std.gu*)c;
	}

	internal static unsafe uint GetWideStringMaxSize(std.ei* c)
	{
		return 2147483646u;
	}

	internal static unsafe char* AllocateWideChars(std.gu* c, uint _Count)
	{
		// Counts above 2147483647 are sent to adc before the shift. 2147483647 << 1 = 4294967294
		// still fits in a uint, but any larger count would lose its top bit.
		if (_Count > 2147483647u)
		{
			adc();
		}
		// Uses two bytes per char. Example: 3000 chars give 6000 bytes and take the aligned path,
		// while 2000 chars give 4000 bytes and use @new.
		uint byteCount = _Count << 1;
		void* result;
		if (byteCount >= 4096u)
		{
			result = AllocateAlignedBytes(byteCount);
		}
		else if (byteCount != 0u)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (char*)result;
	}

	internal static unsafe uint GetCharAllocatorMaxSize(std.gv* allocator)
	{
		return uint.MaxValue;
	}

	internal static unsafe uint GetWideCharAllocatorMaxSize(std.gu* allocator)
	{
		return 2147483647u;
	}

	/// <summary>
	/// Compares the values and returns _Left on ties, just like PointerToMax.
	/// </summary>
	internal static unsafe uint* PointerToMin(uint* _Left, uint* _Right)
	{
		return (*_Right >= *_Left) ? _Left : _Right;
	}

	internal static unsafe std.gu* ForwardWideCharAllocator(std.gu* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.gv* ForwardCharAllocator(std.gv* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyWidePointer(char** _Obj)
	{
	}

	/// <summary>
	/// Copies the 4-byte value stored at c into _Obj and leaves c unchanged. ConstructCharPointer
	/// and both Moved variants do the same.
	/// </summary>
	internal static unsafe void ConstructWidePointer(char** _Obj, char** c)
	{
		*(int*)_Obj = (int)(*(uint*)c);
	}

	internal static unsafe char* ToWidePointer(char* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void DestroyCharPointer(sbyte** _Obj)
	{
	}

	internal static unsafe void ConstructCharPointer(sbyte** _Obj, sbyte** c)
	{
		*(int*)_Obj = (int)(*(uint*)c);
	}

	internal static unsafe sbyte* ToCharPointer(sbyte* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void ConstructCharPointerMoved(sbyte** _Obj, sbyte** c)
	{
		*(int*)_Obj = (int)(*(uint*)c);
	}

	internal static unsafe std.go* AddressOfWideStringValue(std.go* _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructWidePointerMoved(char** _Obj, char** c)
	{
		*(int*)_Obj = (int)(*(uint*)c);
	}

	internal static unsafe std.go* ForwardWideStringValue(std.go* _Val)
	{
		return _Val;
	}

	internal static unsafe std.gp* AddressOfStringValue(std.gp* _Val)
	{
		return _Val;
	}

	internal static unsafe std.gp* ForwardStringValue(std.gp* _Val)
	{
		return _Val;
	}

	internal static uint GetCharByteCount(uint _Count)
	{
		return _Count;
	}

	/// <summary>
	/// Uses the same three-way split as AllocateChars, applied to a raw byte count.
	/// </summary>
	internal static unsafe void* AllocateBytes(uint _Bytes)
	{
		if (_Bytes >= 4096u)
		{
			return AllocateAlignedBytes(_Bytes);
		}
		if (_Bytes != 0u)
		{
			return @new(_Bytes);
		}
		return null;
	}

	internal static uint GetWideCharByteCount(uint _Count)
	{
		// Uses the same guard as AllocateWideChars, then doubles the count; 5 chars give 10 bytes.
		if (_Count > 2147483647u)
		{
			adc();
		}
		return _Count << 1;
	}

	/// <summary>
	/// Zeroes only the first 4 bytes of the buffer; InitializeCharBuffer below does the same.
	/// </summary>
	internal static unsafe std.go._Bxty* InitializeWideBuffer(std.go._Bxty* c)
	{
		*(int*)c = 0;
		return c;
	}

	internal static unsafe std.gp._Bxty* InitializeCharBuffer(std.gp._Bxty* c)
	{
		*(int*)c = 0;
		return c;
	}

	internal static unsafe std.gu* MoveWideCharAllocator(std.gu* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.gv* MoveCharAllocator(std.gv* _Arg)
	{
		return _Arg;
	}

	internal static unsafe char** AddressOfWidePointer(char** _Val)
	{
		return _Val;
	}

	internal static unsafe void* VoidifyWidePointer(char** _It)
	{
		return _It;
	}

	internal static unsafe char** ForwardWidePointer(char** _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte** AddressOfCharPointer(sbyte** _Val)
	{
		return _Val;
	}

	internal static unsafe void* VoidifyCharPointer(sbyte** _It)
	{
		return _It;
	}

	internal static unsafe sbyte** ForwardCharPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte** MoveCharPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe char** MoveWidePointer(char** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void* AllocateAlignedBytes(uint _Bytes)
	{
		// The 35 extra bytes cover up to 31 bytes of alignment slack plus the 4-byte slot just
		// below the result that stores the raw address.
		uint paddedSize = _Bytes + 35;
		// Relies on unsigned wraparound: if _Bytes + 35 overflowed, the sum is smaller than _Bytes
		// and adc is called. Example: _Bytes = 4294967290 wraps to 29.
		if (paddedSize <= _Bytes)
		{
			adc();
		}
		uint rawBlock = (uint)@new(paddedSize);
		// A null block goes to _invalid_parameter_noinfo_noreturn. The null return after it runs
		// only if that call comes back.
		if (rawBlock == 0U)
		{
			_invalid_parameter_noinfo_noreturn();
			return null;
		}
		// Adding 35 and masking with 4294967264 (every bit set except the low five) gives the
		// first 32-byte boundary at least 4 bytes past rawBlock. Example: rawBlock 0x1004 becomes
		// 0x1027, then 0x1020, and the raw address is written at 0x101C. The usable range from
		// 0x1020 plus _Bytes ends at or before rawBlock + paddedSize.
		void* result = (void*)(rawBlock + 35U & 4294967264U);
		*(int*)((byte*)result - 4) = (int)rawBlock;
		return result;
	}

	internal static unsafe void* @new(uint size, void* _Where, aa.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Reads the handle slot pointer at offset 8 of c, resolves it with GetFieldDescription and
	/// casts with as. If the target is not an RsoBarCodeFieldDescription, the cast yields null and
	/// the property access throws NullReferenceException. barCodeType is used directly as the
	/// BarCodeTypes index. Every bar-code accessor below follows this pattern.
	/// </summary>
	internal static unsafe bool IsBarCodeTypeEnabled(RsoApiWrapper.CRsoBarCodeFieldDescription* c, RsoApiWrapper.BarCodeType barCodeType)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).BarCodeTypes[(int)barCodeType];
	}

	internal static unsafe void EnableBarCodeType(RsoApiWrapper.CRsoBarCodeFieldDescription* c, RsoApiWrapper.BarCodeType barCodeType)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).BarCodeTypes[(int)barCodeType] = true;
	}

	internal static unsafe void DisableBarCodeType(RsoApiWrapper.CRsoBarCodeFieldDescription* c, RsoApiWrapper.BarCodeType barCodeType)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).BarCodeTypes[(int)barCodeType] = false;
	}

	internal static unsafe void DisableAllBarCodeTypes(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		RsoApi.RsoBarCodeFieldDescription rsoBarCodeFieldDescription = GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription;
		// Clears indices 0 through 24, which is 25 entries.
		for (int i = 0; i < 25; i++)
		{
			rsoBarCodeFieldDescription.BarCodeTypes[i] = false;
		}
	}

	internal static unsafe int GetNumberBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).NumberBarCodes;
	}

	internal static unsafe void SetNumberBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c, int numberBarCodes)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).NumberBarCodes = numberBarCodes;
	}

	internal static unsafe bool GetVerifyChecksum(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).VerifyChecksum;
	}

	internal static unsafe void SetVerifyChecksum(RsoApiWrapper.CRsoBarCodeFieldDescription* c, bool verifyChecksum)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).VerifyChecksum = verifyChecksum;
	}

	internal static unsafe bool GetFixedLength(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).FixedLength;
	}

	internal static unsafe void SetFixedLength(RsoApiWrapper.CRsoBarCodeFieldDescription* c, bool fixedLength)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).FixedLength = fixedLength;
	}

	internal static unsafe int GetBarCodeLength(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).Length;
	}

	internal static unsafe void SetBarCodeLength(RsoApiWrapper.CRsoBarCodeFieldDescription* c, int length)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).Length = length;
	}

	internal static unsafe int GetImageQuality(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).ImageQuality;
	}

	internal static unsafe void SetImageQuality(RsoApiWrapper.CRsoBarCodeFieldDescription* c, int imageQuality)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).ImageQuality = imageQuality;
	}

	internal static unsafe RsoApiWrapper.SpotFilterMode GetSpotFilter(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SpotFilter;
	}

	internal static unsafe void SetSpotFilter(RsoApiWrapper.CRsoBarCodeFieldDescription* c, RsoApiWrapper.SpotFilterMode spotFilter)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SpotFilter = spotFilter;
	}

	internal static unsafe RsoApiWrapper.BarCodeSearchOrder GetSearchOrder(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SearchOrder;
	}

	internal static unsafe void SetSearchOrder(RsoApiWrapper.CRsoBarCodeFieldDescription* c, RsoApiWrapper.BarCodeSearchOrder searchOrder)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SearchOrder = searchOrder;
	}

	internal static unsafe bool GetHorizontalBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).HorizontalBarCodes;
	}

	internal static unsafe void SetHorizontalBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c, bool horizontalBarCodes)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).HorizontalBarCodes = horizontalBarCodes;
	}

	internal static unsafe bool GetVerticalBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).VerticalBarCodes;
	}

	internal static unsafe void SetVerticalBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c, bool verticalBarCodes)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).VerticalBarCodes = verticalBarCodes;
	}

	internal static unsafe bool GetSkewedBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SkewedBarCodes;
	}

	internal static unsafe void SetSkewedBarCodes(RsoApiWrapper.CRsoBarCodeFieldDescription* c, bool skewedBarCodes)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).SkewedBarCodes = skewedBarCodes;
	}

	internal static unsafe double GetUserDefinedWidth(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		// Scales by 10 on read, and the setter divides by 10 on write, so a round trip keeps the
		// caller's value. Example: SetUserDefinedWidth(25.0) stores 2.5 and this getter returns
		// 25.0. The height and BoxMinSpace accessors use the same factor.
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).UserDefinedWidth * 10.0;
	}

	internal static unsafe void SetUserDefinedWidth(RsoApiWrapper.CRsoBarCodeFieldDescription* c, double userDefinedWidth)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).UserDefinedWidth = userDefinedWidth / 10.0;
	}

	internal static unsafe double GetUserDefinedHeight(RsoApiWrapper.CRsoBarCodeFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).UserDefinedHeight * 10.0;
	}

	internal static unsafe void SetUserDefinedHeight(RsoApiWrapper.CRsoBarCodeFieldDescription* c, double userDefinedHeight)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBarCodeFieldDescription).UserDefinedHeight = userDefinedHeight / 10.0;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RsoApi.RsoFieldDescription GetFieldDescription(er* c)
	{
		// Treats the first 4 bytes at c as the GCHandle value and rebuilds the handle with
		// FromIntPtr. A handle with no target returns null, and a target that is not an
		// RsoFieldDescription throws InvalidCastException.
		return (RsoApi.RsoFieldDescription)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe er* SetFieldDescription(er* c, RsoApi.RsoFieldDescription t)
	{
		// GCHandle is a struct, but setting Target on this copy changes the target of the
		// underlying handle itself. The slot value at c therefore stays the same.
		System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		handle.Target = t;
		return c;
	}

	internal static unsafe void* @new(uint size, void* _Where, o.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static unsafe RecoStar.PImageWorkItem GetImageWorkItem(RsoApiWrapper.CImageWorkItem* c)
	{
		// Offset 8 of the wrapper holds the slot that GetImageWorkItemRoot resolves.
		// SaveImageToFile and HasEText read the same offset.
		return GetImageWorkItemRoot((kx*)((byte*)c + 8));
	}

	internal static unsafe void SaveImageToFile(RsoApiWrapper.IRsoImageWorkItem* c, char* path)
	{
		// path is read as a null-terminated UTF-16 string through new string(char*), and the
		// format argument is always "TIFF".
		GetImageWorkItemRoot((kx*)((byte*)c + 8)).SaveToFile(new string(path), "TIFF");
	}

	internal static unsafe bool HasEText(RsoApiWrapper.IRsoImageWorkItem* c)
	{
		return GetImageWorkItemRoot((kx*)((byte*)c + 8)).HasEText();
	}

	internal static unsafe RsoApiWrapper.IRsoImageWorkItem* GetImageWorkItemPointer(kw* c)
	{
		// The object pointer is the first field of kw.
		return *(RsoApiWrapper.IRsoImageWorkItem**)c;
	}

	internal static unsafe void ReleaseImageWorkItemPointer(kw* c)
	{
		akn(c);
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RecoStar.PImageWorkItem DereferenceImageWorkItemRoot(kx* c)
	{
		return (RecoStar.PImageWorkItem)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RecoStar.PImageWorkItem GetImageWorkItemRoot(kx* c)
	{
		return (RecoStar.PImageWorkItem)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe kx* SetImageWorkItemRoot(kx* c, RecoStar.PImageWorkItem t)
	{
		System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		handle.Target = t;
		return c;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeImageWorkItemRoot(kx* c)
	{
		// Frees the handle first and then zeroes the slot, so the slot stops holding the released
		// handle value.
		System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Free();
		*(int*)c = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static unsafe kx* CreateImageWorkItemRoot(kx* c)
	{
		// Alloc(null) creates a handle with no target yet, and its value is written into the slot.
		// SetImageWorkItemRoot fills in the target afterwards.
		IntPtr intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(void**)c = intPtr.ToPointer();
		return c;
	}

	internal static unsafe void* @new(uint size, void* _Where, ac.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static unsafe CRsoException* AssignException(CRsoException* c, CRsoException* source)
	{
		// On self-assignment it returns at once. Otherwise offset 4 receives the result of
		// copyString applied to source's pointer at the same offset.
		if (source == c)
		{
			return c;
		}
		*(char**)((byte*)c + 4) = copyString(*(char**)((byte*)source + 4));
		return c;
	}

	internal static unsafe void LoadEngineLicense(RsoApiWrapper.CRsoEngine* c)
	{
		GetEngine((lf*)((byte*)c + 8)).LoadLicense();
	}

	internal static unsafe RsoApiWrapper.IRsoEngine* CreateEngine()
	{
		// Allocates a 12-byte block and constructs through akv inside the try. constructed turns
		// true only after that call returns. If it throws, the finally block hands the block to
		// delete with the same size of 12. A null allocation skips construction and returns null.
		RsoApiWrapper.CRsoEngine* ptr = (RsoApiWrapper.CRsoEngine*)@new(12u);
		bool constructed = false;
		RsoApiWrapper.CRsoEngine* result;
		try
		{
			if (ptr != null)
			{
				result = akv(ptr);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(ptr, 12u);
			}
		}
		return (RsoApiWrapper.IRsoEngine*)result;
	}

	internal static unsafe void PushBackWideString(std.le* c, std.ei* _Val)
	{
		// Offset 4 holds the last-element pointer and offset 8 holds the end of storage. When the
		// two differ, alj is called. When they are equal there is no spare slot, and amh also
		// receives the last position.
		std.ei* last = *(std.ei**)((byte*)c + 4);
		if (last != *(std.ei**)((byte*)c + 8))
		{
			alj(c, _Val);
		}
		else
		{
			amh(c, last, _Val);
		}
	}

	internal static unsafe void EmplaceBackWideString(std.le* c, std.ei* value)
	{
		// Uses the same branch on offsets 4 and 8 as PushBackWideString.
		std.ei* last = *(std.ei**)((byte*)c + 4);
		if (last != *(std.ei**)((byte*)c + 8))
		{
			alj(c, value);
		}
		else
		{
			amh(c, last, value);
		}
	}

	internal static unsafe void DestroyWideStringVector(std.le* c)
	{
		alx(c);
	}

	internal static unsafe std.le* ConstructWideStringVector(std.le* c, std.le* _Right)
	{
		// Takes all three pointers from _Right and zeroes each of its slots. This leaves _Right
		// empty and makes c the only holder of the buffer.
		std.ei* end = *(std.ei**)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		std.ei* last = *(std.ei**)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		std.ei* first = *(std.ei**)_Right;
		*(int*)_Right = 0;
		*(std.ei**)c = first;
		*(std.ei**)((byte*)c + 4) = last;
		*(std.ei**)((byte*)c + 8) = end;
		return c;
	}

	/// <summary>
	/// Zeroes all three slots, giving an empty vector whose capacity reads as 0.
	/// </summary>
	internal static unsafe std.le* ConstructWideStringVector(std.le* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe RsoApiWrapper.CRsoFieldDescription* GetFieldDescriptionPointer(ld* c)
	{
		return *(RsoApiWrapper.CRsoFieldDescription**)c;
	}

	internal static unsafe void ReleaseFieldDescriptionPointer(ld* c)
	{
		aly(c);
	}

	internal static unsafe kw* ConstructImageWorkItemPointer(kw* c, RsoApiWrapper.IRsoImageWorkItem* pData)
	{
		*(int*)c = 0;
		if (pData != null)
		{
			ack((CRefCount*)pData);
		}
		*(RsoApiWrapper.IRsoImageWorkItem**)c = pData;
		return c;
	}

	internal static unsafe void ReleaseTagWorkItemPointer(lc* c)
	{
		alz(c);
	}

	internal static unsafe lc* ConstructTagWorkItemPointer(lc* c, RsoApiWrapper.ITagWorkItem* pData)
	{
		*(int*)c = 0;
		if (pData != null)
		{
			ack((CRefCount*)pData);
		}
		*(RsoApiWrapper.ITagWorkItem**)c = pData;
		return c;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RsoApi.IRsoEngine GetEngine(lf* c)
	{
		return (RsoApi.IRsoEngine)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe lf* SetEngine(lf* c, RsoApi.IRsoEngine t)
	{
		System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		handle.Target = t;
		return c;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeEngineRoot(lf* c)
	{
		System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(*(int*)c)).Free();
		*(int*)c = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe lf* CreateEngineRoot(lf* c)
	{
		// Follows the same order as CreateImageWorkItemRoot: an empty handle is created here,
		// SetEngine fills its target, GetEngine reads it, and FreeEngineRoot frees it and zeroes
		// the slot.
		IntPtr intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(void**)c = intPtr.ToPointer();
		return c;
	}

	internal static unsafe std.lh* GetWideStringVectorAllocator(std.le* c)
	{
		return (std.lh*)c;
	}

	internal static unsafe void OrphanWideStringRange(std.le* c, std.ei* first, std.ei* last)
	{
	}

	internal static unsafe std.lh* GetWideStringVectorPairAllocator(std.li* c)
	{
		return (std.lh*)c;
	}

	internal static unsafe std.ei* AddressOfWideString(std.ei* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ei* ForwardWideString(std.ei* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ei* ToWideStringPointer(std.ei* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe std.lh* ForwardWideStringVectorAllocator(std.lh* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ei* ExchangeWideStringPointer(std.ei** _Val, void** _New_val)
	{
		// Returns the previous value and stores the new one. Example: if the slot holds A and
		// _New_val points to B, the slot becomes B and A is returned.
		std.ei* result = (std.ei*)(*(uint*)_Val);
		*(uint*)_Val = (uint)(*_New_val);
		return result;
	}

	/// <summary>
	/// Copies the three pointers from the given addresses into offsets 0, 4 and 8. _Val1 and the
	/// tag are not used.
	/// </summary>
	internal static unsafe std.li* ConstructWideStringVectorPair(std.li* c, std._One_then_variadic_args_t tag, std.lh* _Val1, std.ei** first, std.ei** last, std.ei** end)
	{
		*(std.ei**)c = *first;
		*(std.ei**)((byte*)c + 4) = *last;
		*(std.ei**)((byte*)c + 8) = *end;
		return c;
	}

	internal static unsafe std.li* ConstructWideStringVectorPair(std.li* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe std.lm* ConstructWideStringVectorValue(std.lm* c, std.ei* _First, std.ei* _Last, std.ei* _End)
	{
		*(std.ei**)c = _First;
		*(std.ei**)((byte*)c + 4) = _Last;
		*(std.ei**)((byte*)c + 8) = _End;
		return c;
	}

	internal static unsafe std.lm* ConstructWideStringVectorValue(std.lm* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe uint CalculateWideStringVectorGrowth(std.le* c, uint _Newsize)
	{
		// Capacity is the span from offset 0 to offset 8 divided by 24 bytes per element.
		uint capacity = (uint)((*(int*)((byte*)c + 8) - *(int*)c) / 24);
		// Catches a 1.5x growth that would pass 178956970 without computing the sum, and returns
		// the limit instead.
		if (capacity > 178956970 - (capacity >> 1))
		{
			return 178956970u;
		}
		// Grows by half and returns the larger of that and _Newsize. Example: capacity 10 grows to
		// 15, so _Newsize 12 returns 15 and _Newsize 20 returns 20. Capacity 0 grows to 0, so
		// _Newsize is returned.
		uint grown = (capacity >> 1) + capacity;
		return (grown >= _Newsize) ? grown : _Newsize;
	}

	internal static unsafe void TransferWideStrings(std.le* c, std.ei* _First, std.ei* _Last, std.ei* _Dest)
	{
		ane(_First, _Last, _Dest, (std.lh*)c);
	}

	internal static unsafe std.ei* MoveWideStrings(std.le* c, std.ei* _First, std.ei* _Last, std.ei* _Dest)
	{
		return ane(_First, _Last, _Dest, (std.lh*)c);
	}

	internal static unsafe uint GetWideStringVectorMaxSize(std.le* c)
	{
		return 178956970u;
	}

	internal unsafe static std.ei* AllocateWideStrings(std.lh* c, uint _Count)
	{
		// Each element takes 24 bytes. 178956970 * 24 = 4294967280 still fits in a uint, so larger
		// counts go to adc before the multiply.
		if (_Count > 178956970)
		{
			adc();
		}
		// Example: 200 elements give 4800 bytes and take the aligned path, while 100 give 2400 and
		// use @new.
		uint byteCount = _Count * 24;
		void* result;
		if (byteCount >= 4096u)
		{
			result = AllocateAlignedBytes(byteCount);
		}
		else if (byteCount != 0u)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (std.ei*)result;
	}

	internal static unsafe std.lh* ReferenceWideStringAllocator(std.lh* c)
	{
		return c;
	}

	internal static unsafe std.lh* GetWideStringVectorAllocatorConst(std.le* c)
	{
		return (std.lh*)c;
	}

	internal static unsafe void TransferWideStrings(std.le* c, std.ei* _First, std.ei* _Last, std.ei* _Dest, std.dn tag)
	{
		ane(_First, _Last, _Dest, (std.lh*)c);
	}

	internal static unsafe uint GetWideStringVectorCapacity(std.le* c)
	{
		// Uses the same capacity formula as CalculateWideStringVectorGrowth.
		return (uint)((*(int*)((byte*)c + 8) - *(int*)c) / 24);
	}

	internal static unsafe uint GetWideStringAllocatorMaxSize(std.lh* allocator)
	{
		return 178956970u;
	}

	internal static unsafe std.lh* GetWideStringVectorPairAllocatorConst(std.li* c)
	{
		return (std.lh*)c;
	}

	internal static unsafe void* VoidifyWideString(std.ei* _It)
	{
		return _It;
	}

	internal static unsafe std.lh* MoveWideStringVectorAllocator(std.lh* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ei** ForwardWideStringPointer(std.ei** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ei* DereferenceWideStringPointer(std.ei** _It)
	{
		return (std.ei*)(*(uint*)_It);
	}

	internal static uint GetWideStringByteCount(uint _Count)
	{
		// Uses the same guard and 24-byte factor as AllocateWideStrings.
		if (_Count > 178956970)
		{
			adc();
		}
		return _Count * 24;
	}

	internal static unsafe std.ei* ReleaseUninitializedBackout(std.lp* c)
	{
		// Copies the pointer at offset 4 into offset 0 and returns it.
		std.ei* last = *(std.ei**)((byte*)c + 4);
		*(std.ei**)c = last;
		return last;
	}

	/// <summary>
	/// Starts both offset 0 and offset 4 at _Dest and keeps the allocator pointer at offset 8.
	/// </summary>
	internal static unsafe std.lp* ConstructUninitializedBackout(std.lp* c, std.ei* _Dest, std.lh* _Al_)
	{
		*(std.ei**)c = _Dest;
		*(std.ei**)((byte*)c + 4) = _Dest;
		*(std.lh**)((byte*)c + 8) = _Al_;
		return c;
	}

	internal static unsafe void* @new(uint size, void* _Where, z.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static unsafe double GetBoxMinSpace(RsoApiWrapper.CRsoBoxReadFieldDescription* c)
	{
		// Follows the same offset-8 lookup and ×10 read scaling as the bar-code width, with a
		// failing cast if the target is not an RsoBoxReadFieldDescription.
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBoxReadFieldDescription).BoxMinSpace * 10.0;
	}

	internal static unsafe void SetBoxMinSpace(RsoApiWrapper.CRsoBoxReadFieldDescription* c, double boxMinSpace)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBoxReadFieldDescription).BoxMinSpace = boxMinSpace / 10.0;
	}

	internal static unsafe bool GetClosed(RsoApiWrapper.CRsoBoxReadFieldDescription* c)
	{
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBoxReadFieldDescription).Closed;
	}

	internal static unsafe void SetClosed(RsoApiWrapper.CRsoBoxReadFieldDescription* c, bool closed)
	{
		(GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBoxReadFieldDescription).Closed = closed;
	}

	internal static unsafe int GetBoxAreaCount(RsoApiWrapper.CRsoBoxReadFieldDescription* c)
	{
		// Returns the number of entries in BoxAreas on the resolved description.
		return (GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoBoxReadFieldDescription).BoxAreas.Count;
	}

	internal static unsafe void* @new(uint size, void* _Where, h.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static unsafe int GetCheckBoxMinWidth(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		// Returns MinWidth after passing it through aus, instead of the ×10 scaling the double
		// getters use.
		return aus((GetFieldDescription(*(er**)((byte*)c + 8)) as RsoApi.RsoCheckBoxFieldDescription).MinWidth);
	}
}
