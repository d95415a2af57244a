/*
 * Bridges pointer-based native structs to managed RsoApi field-description objects, and walks
 * native result arrays by raw byte offsets. Each field accessor reads the int at byte 8 of the
 * native description and resolves it through ajr. It casts the result with as to the expected
 * RsoApi type and reads or writes one property, converting some values through aus and aut and
 * some enums by numeric cast or switch. Result accessors treat a container as begin and end
 * pointers at offsets 0 and 4 and index it with a fixed element stride. Cleanup helpers walk those
 * ranges and release each element's inner block.
 */
#region Imports

using System;
using System.Runtime.InteropServices;
using RsoApi;

#endregion

internal partial class Module1
{
	/// <summary>
	/// The int at byte 8 of the native description is passed to ajr, and the result is cast with
	/// as; if it is not an RsoCheckBoxFieldDescription, as yields null and the property write
	/// throws NullReferenceException. Every check-box accessor below uses this same lookup.
	/// </summary>
	internal static unsafe void SetCheckBoxMinWidth(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int minWidth)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MinWidth = aut(minWidth);
	}

	/// <summary>
	/// Reads MaxWidth and returns it through aus, which is the counterpart of the aut call in the
	/// matching setter.
	/// </summary>
	internal static unsafe int GetCheckBoxMaxWidth(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MaxWidth);
	}

	internal static unsafe void SetCheckBoxMaxWidth(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int maxWidth)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MaxWidth = aut(maxWidth);
	}

	internal static unsafe int GetCheckBoxMinHeight(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MinHeight);
	}

	internal static unsafe void SetCheckBoxMinHeight(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int minHeight)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MinHeight = aut(minHeight);
	}

	internal static unsafe int GetCheckBoxMaxHeight(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MaxHeight);
	}

	internal static unsafe void SetCheckBoxMaxHeight(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int maxHeight)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MaxHeight = aut(maxHeight);
	}

	/// <summary>
	/// MinConfidence is copied as a plain int in both directions, with no aus or aut step and no
	/// range check.
	/// </summary>
	internal static unsafe int GetCheckBoxMinConfidence(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return ((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MinConfidence;
	}

	internal static unsafe void SetCheckBoxMinConfidence(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int minConfidence)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MinConfidence = minConfidence;
	}

	/// <summary>
	/// The enum is cast by number between the RsoApi and RsoApiWrapper types, so both enums must
	/// keep matching numeric values; an out-of-range value passes through unchanged.
	/// </summary>
	internal static unsafe RsoApiWrapper.CheckBoxPreprintedMode GetCheckBoxPreprinted(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return (RsoApiWrapper.CheckBoxPreprintedMode)((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).Preprinted;
	}

	internal static unsafe void SetCheckBoxPreprinted(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, RsoApiWrapper.CheckBoxPreprintedMode preprinted)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).Preprinted = (RsoApi.CheckBoxPreprintedMode)preprinted;
	}

	internal static unsafe RsoApiWrapper.CheckBoxMarkMode GetCheckBoxMarkMode(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		return (RsoApiWrapper.CheckBoxMarkMode)((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MarkMode;
	}

	internal static unsafe void SetCheckBoxMarkMode(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, RsoApiWrapper.CheckBoxMarkMode markMode)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription).MarkMode = (RsoApi.CheckBoxMarkMode)markMode;
	}

	/// <summary>
	/// Appends a new definition each call, so adding the same distance twice stores two entries;
	/// direction 0 is the value CountHorizontalCheckBoxDistances later counts.
	/// </summary>
	internal static unsafe void AddHorizontalCheckBoxDistance(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int distance, int count)
	{
		RsoCheckBoxFieldDescription description = (object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription;
		RsoCheckBoxDistanceDefinition definition;
		// The caller's int goes through aut before being stored as a double in the definition.
		double distanceMillimeter = aut(distance);
		definition = new RsoCheckBoxDistanceDefinition((RsoApi.CheckBoxDirection)0, distanceMillimeter, count);
		description.Distances.Add(definition);
	}

	/// <summary>
	/// Same as the horizontal variant but tags the entry with direction 1, which
	/// CountVerticalCheckBoxDistances counts.
	/// </summary>
	internal static unsafe void AddVerticalCheckBoxDistance(RsoApiWrapper.CRsoCheckBoxFieldDescription* c, int distance, int count)
	{
		RsoCheckBoxFieldDescription description = (object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription;
		RsoCheckBoxDistanceDefinition definition;
		double distanceMillimeter = aut(distance);
		definition = new RsoCheckBoxDistanceDefinition((RsoApi.CheckBoxDirection)1, distanceMillimeter, count);
		description.Distances.Add(definition);
	}

	internal static unsafe int CountHorizontalCheckBoxDistances(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		RsoCheckBoxFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription;
		return CountCheckBoxDistances((RsoApi.CheckBoxDirection)0, instance);
	}

	internal static unsafe int CountVerticalCheckBoxDistances(RsoApiWrapper.CRsoCheckBoxFieldDescription* c)
	{
		RsoCheckBoxFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoCheckBoxFieldDescription;
		return CountCheckBoxDistances((RsoApi.CheckBoxDirection)1, instance);
	}

	/// <summary>
	/// Counts the entries of Distances whose Direction equals the given value. For example, entries
	/// tagged 0, 1, 0 give 2 for direction 0 and 1 for direction 1.
	/// </summary>
	internal static int CountCheckBoxDistances(RsoApi.CheckBoxDirection direction, RsoCheckBoxFieldDescription checkBoxFieldDescription)
	{
		int result = 0;
		int distanceIndex = 0;
		// With an empty list numIter is -1, the loop is skipped and 0 is returned.
		int numIter = checkBoxFieldDescription.Distances.Count - 1;
		if (0 <= numIter)
		{
			while (true)
			{
				if (checkBoxFieldDescription.Distances[distanceIndex].Direction == direction)
				{
					result = checked(result + 1);
				}
				// The loop ends after index numIter (Count - 1) has been checked, so every entry
				// is visited exactly once.
				if (distanceIndex == numIter)
				{
					break;
				}
				distanceIndex = checked(distanceIndex + 1);
			}
		}
		return result;
	}

	/// <summary>
	/// Placement form: ignores size and returns the given address unchanged, so no memory is
	/// allocated here.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where, g.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static unsafe void* @new(uint size, void* _Where, ab.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static uint ReturnLength(uint _Len)
	{
		return _Len;
	}

	/// <summary>
	/// Zeroes the four floats at offsets 0, 4, 8 and 12 and returns the same pointer so it can be
	/// used in an initializing expression; ResetZone does the same zeroing without returning.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoZone* InitZone(RsoApiWrapper.RsoZone* c)
	{
		*(float*)c = 0f;
		*(float*)((byte*)c + 4) = 0f;
		*(float*)((byte*)c + 8) = 0f;
		*(float*)((byte*)c + 12) = 0f;
		return c;
	}

	internal static unsafe void ResetZone(RsoApiWrapper.RsoZone* c)
	{
		*(float*)c = 0f;
		*(float*)((byte*)c + 4) = 0f;
		*(float*)((byte*)c + 8) = 0f;
		*(float*)((byte*)c + 12) = 0f;
	}

	/// <summary>
	/// Right edge is the float at offset 8 plus the float at offset 0; for example 10 at offset 0
	/// and 5 at offset 8 give 15.
	/// </summary>
	internal static unsafe float GetZoneRight(RsoApiWrapper.RsoZone* c)
	{
		return *(float*)((byte*)c + 8) + *(float*)c;
	}

	/// <summary>
	/// Bottom edge is the float at offset 12 plus the float at offset 4, as with GetZoneRight.
	/// </summary>
	internal static unsafe float GetZoneBottom(RsoApiWrapper.RsoZone* c)
	{
		return *(float*)((byte*)c + 12) + *(float*)((byte*)c + 4);
	}

	/// <summary>
	/// The bool is marshaled as one byte for native callers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsZoneEmpty(RsoApiWrapper.RsoZone* c)
	{
		bool result;
		// A zone counts as empty when either the float at offset 8 or the one at offset 12 is
		// zero, so a 5 by 0 zone is empty and the values at offsets 0 and 4 are ignored.
		if (*(float*)((byte*)c + 8) != 0f && *(float*)((byte*)c + 12) != 0f)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Stores the four values in the same offsets the other zone helpers read: Left at 0, Top at 4,
	/// Width at 8, Height at 12.
	/// </summary>
	internal static unsafe void SetZone(RsoApiWrapper.RsoZone* c, float Left, float Top, float Width, float Height)
	{
		*(float*)c = Left;
		*(float*)((byte*)c + 4) = Top;
		*(float*)((byte*)c + 8) = Width;
		*(float*)((byte*)c + 12) = Height;
	}

	/// <summary>
	/// Zeroes the int at offset 0 and the four floats at offsets 4 to 16, then clears the word
	/// container at offset 20.
	/// </summary>
	internal static unsafe void ClearGeoWordResult(RsoApiWrapper.RsoGeoWordResult* c)
	{
		*(int*)c = 0;
		*(float*)((byte*)c + 4) = 0f;
		*(float*)((byte*)c + 4 + 4) = 0f;
		*(float*)((byte*)c + 4 + 8) = 0f;
		*(float*)((byte*)c + 4 + 12) = 0f;
		// The container is cleared rather than freed, so its allocation stays with the object.
		ClearLogWordResults((std.lg*)((byte*)c + 20));
	}

	/// <summary>
	/// Element address is the begin pointer at offset 0 plus _Pos times the 12-byte stride; for
	/// example _Pos 3 gives begin + 36. _Pos is not checked, so callers must keep it below
	/// GetSearchObjectResultCount.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoSearchObjectResult* GetSearchObjectResultAt(std.mc* c, uint _Pos)
	{
		return (RsoApiWrapper.RsoSearchObjectResult*)(*(int*)c + (int)(_Pos * 12u));
	}

	/// <summary>
	/// Count is the byte distance from begin (offset 0) to end (offset 4) divided by the stride;
	/// for example a 120-byte span holds 10 entries.
	/// </summary>
	internal static unsafe uint GetSearchObjectResultCount(std.mc* c)
	{
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 12);
	}

	/// <summary>
	/// Same indexing as GetSearchObjectResultAt with a 48-byte stride; _Pos is unchecked.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoBarCodeResult* GetBarCodeResultAt(std.md* c, uint _Pos)
	{
		return (RsoApiWrapper.RsoBarCodeResult*)(*(int*)c + (int)(_Pos * 48u));
	}

	/// <summary>
	/// Byte span divided by 48; a 96-byte span gives 2.
	/// </summary>
	internal static unsafe uint GetBarCodeResultCount(std.md* c)
	{
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 48);
	}

	/// <summary>
	/// Same indexing with a 64-byte stride; _Pos is unchecked.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoLineResult* GetLineResultAt(std.me* c, uint _Pos)
	{
		return (RsoApiWrapper.RsoLineResult*)(*(int*)c + (int)(_Pos * 64u));
	}

	internal static unsafe uint GetLineResultCount(std.me* c)
	{
		// Shifting right by 6 divides the byte span by 64, the stride used in GetLineResultAt; a
		// 192-byte span gives 3.
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) >> 6);
	}

	internal static unsafe RsoApiWrapper.RsoGeoWordResult* GetGeoWordResultAt(std.mf* c, uint _Pos)
	{
		// Same indexing with a 32-byte stride; _Pos is unchecked.
		return (RsoApiWrapper.RsoGeoWordResult*)(*(int*)c + (int)(_Pos * 32u));
	}

	internal static unsafe uint GetGeoWordResultCount(std.mf* c)
	{
		// Shifting right by 5 divides by the 32-byte stride.
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) >> 5);
	}

	internal static unsafe RsoApiWrapper.RsoLogWordResult* GetLogWordResultAt(std.lg* c, uint _Pos)
	{
		// Same indexing with a 32-byte stride; _Pos is unchecked.
		return (RsoApiWrapper.RsoLogWordResult*)(*(int*)c + (int)(_Pos * 32u));
	}

	internal static unsafe uint GetLogWordResultCount(std.lg* c)
	{
		// Shifting right by 5 divides by the 32-byte stride, matching GetLogWordResultAt.
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) >> 5);
	}

	/// <summary>
	/// Releases the inner block at offset 20 of every 32-byte element, then sets end equal to begin
	/// so the count becomes 0; the int at offset 8 is not written.
	/// </summary>
	internal static unsafe void ClearLogWordResults(std.lg* c)
	{
		RsoApiWrapper.RsoLogWordResult* firstPos = (RsoApiWrapper.RsoLogWordResult*)(*(int*)c);
		RsoApiWrapper.RsoLogWordResult* lastPos = (RsoApiWrapper.RsoLogWordResult*)(*(int*)((byte*)c + 4));
		// An empty range (begin equal to end) skips the loop and only resets end.
		if (firstPos != lastPos)
		{
			do
			{
				// The character-result container at offset 20 of each word is passed to arn before
				// moving on.
				arn((std.lq*)((byte*)firstPos + 20));
				checked
				{
					firstPos = (RsoApiWrapper.RsoLogWordResult*)((byte*)firstPos + 32);
				}
			}
			while (firstPos != lastPos);
		}
		*(int*)((byte*)c + 4) = *(int*)c;
	}

	/// <summary>
	/// Same indexing with a 40-byte stride; _Pos is unchecked.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoCharResult* GetCharResultAt(std.lq* c, uint _Pos)
	{
		return (RsoApiWrapper.RsoCharResult*)(*(int*)c + (int)(_Pos * 40u));
	}

	/// <summary>
	/// Byte span divided by the 40-byte stride; 80 bytes gives 2.
	/// </summary>
	internal static unsafe uint GetCharResultCount(std.lq* c)
	{
		return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 40);
	}

	internal static unsafe void DestroyAltCharResultVector(std.lu* c)
	{
		aqg(c);
	}

	/// <summary>
	/// Zeroes the three ints at offsets 0, 4 and 8; afterwards begin equals end, so a count
	/// computed the Get*Count way is 0.
	/// </summary>
	internal static unsafe std.lu* InitAltCharResultVector(std.lu* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	/// <summary>
	/// The length is stored as the int at offset 16 of the string struct.
	/// </summary>
	internal static unsafe uint GetStringLength(std.ei* c)
	{
		return (uint)(*(int*)((byte*)c + 16));
	}

	internal static unsafe std.ei* AppendToString(std.ei* c, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		aqh(c, _Ch);
		return c;
	}

	/// <summary>
	/// If the int at offset 20 is 8 or more, the characters live behind the pointer at offset 0;
	/// otherwise they are stored inline at the struct's own address. The source pointer and the
	/// length at offset 16 are then passed to aql.
	/// </summary>
	internal static unsafe std.ei* AppendToString(std.ei* c, std.ei* _Right)
	{
		char* _Psrc = (char*)_Right;
		if (8u <= (uint)(*(int*)((byte*)_Right + 20)))
		{
			_Psrc = (char*)(*(int*)_Right);
		}
		return aql(c, _Psrc, (uint)(*(int*)((byte*)_Right + 16)));
	}

	internal static unsafe void DestroyLogWordRange(std.lg* c, RsoApiWrapper.RsoLogWordResult* _First, RsoApiWrapper.RsoLogWordResult* _Last)
	{
		RsoApiWrapper.RsoLogWordResult* firstPos = _First;
		if (_First != _Last)
		{
			do
			{
				arn((std.lq*)((byte*)firstPos + 20));
				checked
				{
					firstPos = (RsoApiWrapper.RsoLogWordResult*)((byte*)firstPos + 32);
				}
			}
			while (firstPos != _Last);
		}
	}

	/// <summary>
	/// Picks the source buffer with the same offset-20 test as AppendToString and passes it with
	/// the length at offset 16 to aql.
	/// </summary>
	internal static unsafe std.ei* AssignString(std.ei* c, std.ei* _Right)
	{
		char* _Psrc = (char*)_Right;
		if (8u <= (uint)(*(int*)((byte*)_Right + 20)))
		{
			_Psrc = (char*)(*(int*)_Right);
		}
		return aql(c, _Psrc, (uint)(*(int*)((byte*)_Right + 16)));
	}

	/// <summary>
	/// Returns the inline characters when the int at offset 20 is below 8, otherwise the pointer
	/// stored at offset 0; for example, a value of 7 at offset 20 returns c itself.
	/// </summary>
	internal static unsafe char* GetStringBuffer(std.go* c)
	{
		char* pchReturn = (char*)c;
		if (8u <= (uint)(*(int*)((byte*)c + 20)))
		{
			pchReturn = (char*)(*(int*)c);
		}
		return pchReturn;
	}

	/// <summary>
	/// Reinterprets the same address as another pointer type; no offset is added.
	/// </summary>
	internal static unsafe std.lj* GetLogWordAllocator(std.lg* c)
	{
		return (std.lj*)c;
	}

	internal static unsafe std.lv* GetAltCharAllocator(std.lu* c)
	{
		return (std.lv*)c;
	}

	internal static unsafe void DestroyAltCharRange(std.lu* c, RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last)
	{
	}

	/// <summary>
	/// Counts 16-bit units up to the first zero unit; for example "ab" followed by a zero advances
	/// twice, a 4-byte span, and 4 shifted right by 1 gives 2. An empty string returns 0.
	/// </summary>
	internal static unsafe uint GetWideStringLength(char* _First)
	{
		char* current = _First;
		if (*(short*)_First != 0)
		{
			do
			{
				current = (char*)((byte*)current + 2);
			}
			while (*(short*)current != 0);
		}
		return (uint)(int)(((byte*)current - (byte*)_First) >> 1);
	}

	/// <summary>
	/// memmove copies _Count shifted left by 1 bytes, two per character, so 3 characters move 6
	/// bytes; overlapping ranges are allowed. The destination pointer is returned.
	/// </summary>
	internal static unsafe char* CopyWideChars(char* _First1, char* _First2, uint _Count)
	{
		memmove((void*)_First1, (void*)_First2, _Count << 1);
		return _First1;
	}

	internal static unsafe std.lj* GetLogWordAllocatorFromStorage(std.lk* c)
	{
		return (std.lj*)c;
	}

	internal static unsafe std.lv* GetAltCharAllocatorFromStorage(std.lw* c)
	{
		return (std.lv*)c;
	}

	/// <summary>
	/// Returns the pointer to the larger value and keeps _Left on a tie; if either value is NaN the
	/// comparison is false and _Left is returned.
	/// </summary>
	internal static unsafe float* MaxFloat(float* _Left, float* _Right)
	{
		float* result;
		if (*_Left < *_Right)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// Returns the pointer to the smaller value and keeps _Left on a tie or NaN.
	/// </summary>
	internal static unsafe float* MinFloat(float* _Left, float* _Right)
	{
		float* result;
		if (*_Right < *_Left)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	/// <summary>
	/// The tag argument only selects this overload; the three ints at offsets 0, 4 and 8 are zeroed
	/// as in InitAltCharResultVector.
	/// </summary>
	internal static unsafe std.lw* InitAltCharStorage(std.lw* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	/// <summary>
	/// Same per-element walk as DestroyLogWordRange: each 32-byte element's block at offset 20 goes
	/// through arn. Nothing here frees the elements themselves.
	/// </summary>
	internal static unsafe void DestroyLogWords(RsoApiWrapper.RsoLogWordResult* _First, RsoApiWrapper.RsoLogWordResult* _Last, std.lj* _Al)
	{
		if (_First != _Last)
		{
			do
			{
				arn((std.lq*)((byte*)_First + 20));
				checked
				{
					_First = (RsoApiWrapper.RsoLogWordResult*)((byte*)_First + 32);
				}
			}
			while (_First != _Last);
		}
	}

	internal static unsafe void DestroyAltChars(RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last, std.lv* _Al)
	{
	}

	/// <summary>
	/// Zeroes the three ints at offsets 0, 4 and 8 and returns c.
	/// </summary>
	internal static unsafe std.lx* InitVectorStorage(std.lx* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe std.lv* SelectAltCharAllocator(std.lv* c)
	{
		return c;
	}

	internal static unsafe std.gu* SelectAllocator(std.gu* c)
	{
		return c;
	}

	internal static unsafe RsoApiWrapper.RsoLogWordResult* GetLogWordAddress(RsoApiWrapper.RsoLogWordResult* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Releases only the element's inner block at offset 20; the allocator argument is not used.
	/// </summary>
	internal static unsafe void DestroyLogWord(std.lj* allocator, RsoApiWrapper.RsoLogWordResult* _Ptr)
	{
		arn((std.lq*)((byte*)_Ptr + 20));
	}

	/// <summary>
	/// Always releases the inner block at offset 20; the 32-byte object itself is passed to delete
	/// only when bit 0 of flags is set. c is returned in both cases.
	/// </summary>
	internal static unsafe void* DeleteLogWordResult(RsoApiWrapper.RsoLogWordResult* c, uint flags)
	{
		arn((std.lq*)((byte*)c + 20));
		if ((flags & 1u) != 0u)
		{
			delete((void*)c, 32u);
		}
		return (void*)c;
	}

	internal static unsafe void DestructLogWordResult(RsoApiWrapper.RsoLogWordResult* c)
	{
		arn((std.lq*)((byte*)c + 20));
	}

	internal static unsafe void DestroyCharResultVector(std.lq* c)
	{
		arn(c);
	}

	internal static unsafe std.lr* GetCharResultAllocator(std.lq* c)
	{
		return (std.lr*)c;
	}

	/// <summary>
	/// Walks 40-byte elements from _First up to _Last and passes the block at offset 28 of each to
	/// aqg; an empty range does nothing.
	/// </summary>
	internal static unsafe void DestroyCharResultRange(std.lq* c, RsoApiWrapper.RsoCharResult* _First, RsoApiWrapper.RsoCharResult* _Last)
	{
		RsoApiWrapper.RsoCharResult* firstPos = _First;
		if (_First != _Last)
		{
			do
			{
				aqg((std.lu*)((byte*)firstPos + 28));
				checked
				{
					firstPos = (RsoApiWrapper.RsoCharResult*)((byte*)firstPos + 40);
				}
			}
			while (firstPos != _Last);
		}
	}

	internal static unsafe std.lr* GetCharResultAllocatorFromStorage(std.ls* c)
	{
		return (std.lr*)c;
	}

	/// <summary>
	/// Same walk as DestroyCharResultRange without the container argument.
	/// </summary>
	internal static unsafe void DestroyCharResults(RsoApiWrapper.RsoCharResult* _First, RsoApiWrapper.RsoCharResult* _Last, std.lr* _Al)
	{
		if (_First != _Last)
		{
			do
			{
				aqg((std.lu*)((byte*)_First + 28));
				checked
				{
					_First = (RsoApiWrapper.RsoCharResult*)((byte*)_First + 40);
				}
			}
			while (_First != _Last);
		}
	}

	internal static unsafe RsoApiWrapper.RsoCharResult* GetCharResultAddress(RsoApiWrapper.RsoCharResult* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void DestroyCharResult(std.lr* allocator, RsoApiWrapper.RsoCharResult* _Ptr)
	{
		aqg((std.lu*)((byte*)_Ptr + 28));
	}

	/// <summary>
	/// Always releases the block at offset 28; the 40-byte object is passed to delete only when bit
	/// 0 of flags is set.
	/// </summary>
	internal static unsafe void* DeleteCharResult(RsoApiWrapper.RsoCharResult* c, uint flags)
	{
		aqg((std.lu*)((byte*)c + 28));
		if ((flags & 1u) != 0u)
		{
			delete((void*)c, 40u);
		}
		return (void*)c;
	}

	internal static unsafe void DestructCharResult(RsoApiWrapper.RsoCharResult* c)
	{
		aqg((std.lu*)((byte*)c + 28));
	}

	internal static unsafe void* @new(uint size, void* _Where, k.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Same offset-8 lookup as the check-box accessors, cast to RsoMarkSearchFieldDescription; the
	/// enum is converted by numeric cast.
	/// </summary>
	internal static unsafe RsoApiWrapper.MarkType GetMarkType(RsoApiWrapper.CRsoMarkSearchFieldDescription* c)
	{
		return (RsoApiWrapper.MarkType)((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).Type;
	}

	internal static unsafe void SetMarkType(RsoApiWrapper.CRsoMarkSearchFieldDescription* c, RsoApiWrapper.MarkType markType)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).Type = (RsoApi.MarkType)markType;
	}

	/// <summary>
	/// Mark size accessors mirror the check-box ones: getters return through aus, setters store
	/// through aut.
	/// </summary>
	internal static unsafe int GetMarkMinWidth(RsoApiWrapper.CRsoMarkSearchFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MinWidth);
	}

	internal static unsafe void SetMarkMinWidth(RsoApiWrapper.CRsoMarkSearchFieldDescription* c, int minWidth)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MinWidth = aut(minWidth);
	}

	internal static unsafe int GetMarkMaxWidth(RsoApiWrapper.CRsoMarkSearchFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MaxWidth);
	}

	internal static unsafe void SetMarkMaxWidth(RsoApiWrapper.CRsoMarkSearchFieldDescription* c, int maxWidth)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MaxWidth = aut(maxWidth);
	}

	internal static unsafe int GetMarkMinHeight(RsoApiWrapper.CRsoMarkSearchFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MinHeight);
	}

	internal static unsafe void SetMarkMinHeight(RsoApiWrapper.CRsoMarkSearchFieldDescription* c, int minHeight)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MinHeight = aut(minHeight);
	}

	internal static unsafe int GetMarkMaxHeight(RsoApiWrapper.CRsoMarkSearchFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MaxHeight);
	}

	internal static unsafe void SetMarkMaxHeight(RsoApiWrapper.CRsoMarkSearchFieldDescription* c, int maxHeight)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoMarkSearchFieldDescription).MaxHeight = aut(maxHeight);
	}

	internal static unsafe void* @new(uint size, void* _Where, i.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Only positive values go through aut; zero and negatives are kept as they are, so -1 becomes
	/// -1.0.
	/// </summary>
	internal static double PitchToMillimeter(int pitch)
	{
		double result;
		if (pitch > 0)
		{
			result = aut(pitch);
		}
		else
		{
			result = pitch;
		}
		return result;
	}

	/// <summary>
	/// Only positive values go through aus; zero and negatives are truncated by the cast, so -1.5
	/// becomes -1.
	/// </summary>
	internal static int PitchToPixel(double pitch)
	{
		int result;
		if (pitch > 0.0)
		{
			result = aus(pitch);
		}
		else
		{
			result = (int)pitch;
		}
		return result;
	}

	/// <summary>
	/// Reader mode is converted by numeric cast in both directions.
	/// </summary>
	internal static unsafe RsoApiWrapper.ReaderMode GetTextReader(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (RsoApiWrapper.ReaderMode)((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).Reader;
	}

	internal static unsafe void SetTextReader(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.ReaderMode reader)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).Reader = (RsoApi.ReaderMode)reader;
	}

	/// <summary>
	/// The buffer is chosen with the same offset-20 test as GetStringBuffer; new string reads up to
	/// the first zero character and does not use the length at offset 16.
	/// </summary>
	internal static unsafe void SetTextCharacterSet(RsoApiWrapper.CRsoTextFieldDescription* c, std.ei* characterSet)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		char* pchCharacterSet = (char*)characterSet;
		if (8u <= (uint)(*(int*)((byte*)characterSet + 20)))
		{
			pchCharacterSet = (char*)(*(int*)characterSet);
		}
		instance.CharacterSet = new string(pchCharacterSet);
	}

	/// <summary>
	/// Returned as a one-byte bool for native callers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetTextRestrictToCharSet(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return ((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).RestrictToCharSet;
	}

	internal static unsafe void SetTextRestrictToCharSet(RsoApiWrapper.CRsoTextFieldDescription* c, [MarshalAs(UnmanagedType.U1)] bool bRestrictToCharset)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).RestrictToCharSet = bRestrictToCharset;
	}

	/// <summary>
	/// Shifting by 3 turns the font values -3, -1 and 1 to 7 into cases 0, 2 and 4 to 10, each
	/// mapped to the same number. Any other value, such as -2 or 0, falls through and returns the
	/// default -3.
	/// </summary>
	internal static unsafe RsoApiWrapper.TextFont GetTextFont(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		RsoApiWrapper.TextFont result = (RsoApiWrapper.TextFont)(-3);
		switch ((int)(instance.Font + 3))
		{
		case 0:
			result = (RsoApiWrapper.TextFont)(-3);
			break;
		case 2:
			result = (RsoApiWrapper.TextFont)(-1);
			break;
		case 4:
			result = (RsoApiWrapper.TextFont)1;
			break;
		case 5:
			result = (RsoApiWrapper.TextFont)2;
			break;
		case 6:
			result = (RsoApiWrapper.TextFont)3;
			break;
		case 7:
			result = (RsoApiWrapper.TextFont)4;
			break;
		case 8:
			result = (RsoApiWrapper.TextFont)5;
			break;
		case 9:
			result = (RsoApiWrapper.TextFont)6;
			break;
		case 10:
			result = (RsoApiWrapper.TextFont)7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same offset-by-3 switch as GetTextFont; a value outside the listed cases, such as 0, leaves
	/// Font unchanged.
	/// </summary>
	internal static unsafe void SetTextFont(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.TextFont font)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		switch ((int)(font + 3))
		{
		case 0:
			instance.Font = unchecked((RsoApi.TextFont)(-3));
			break;
		case 2:
			instance.Font = unchecked((RsoApi.TextFont)(-1));
			break;
		case 4:
			instance.Font = (RsoApi.TextFont)1;
			break;
		case 5:
			instance.Font = (RsoApi.TextFont)2;
			break;
		case 6:
			instance.Font = (RsoApi.TextFont)3;
			break;
		case 7:
			instance.Font = (RsoApi.TextFont)4;
			break;
		case 8:
			instance.Font = (RsoApi.TextFont)5;
			break;
		case 9:
			instance.Font = (RsoApi.TextFont)6;
			break;
		case 10:
			instance.Font = (RsoApi.TextFont)7;
			break;
		}
	}

	/// <summary>
	/// Shifting by 2 maps syntax values -2, -1 and 1 to 9 to cases 0, 1 and 3 to 11, each to the
	/// same number. Any other value, such as 0, returns the default 1.
	/// </summary>
	internal static unsafe RsoApiWrapper.TextSyntax GetTextSyntax(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		RsoApiWrapper.TextSyntax result = (RsoApiWrapper.TextSyntax)1;
		switch ((int)(instance.Syntax + 2))
		{
		case 0:
			result = (RsoApiWrapper.TextSyntax)(-2);
			break;
		case 1:
			result = (RsoApiWrapper.TextSyntax)(-1);
			break;
		case 3:
			result = (RsoApiWrapper.TextSyntax)1;
			break;
		case 4:
			result = (RsoApiWrapper.TextSyntax)2;
			break;
		case 5:
			result = (RsoApiWrapper.TextSyntax)3;
			break;
		case 6:
			result = (RsoApiWrapper.TextSyntax)4;
			break;
		case 7:
			result = (RsoApiWrapper.TextSyntax)5;
			break;
		case 8:
			result = (RsoApiWrapper.TextSyntax)6;
			break;
		case 9:
			result = (RsoApiWrapper.TextSyntax)7;
			break;
		case 10:
			result = (RsoApiWrapper.TextSyntax)8;
			break;
		case 11:
			result = (RsoApiWrapper.TextSyntax)9;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same offset-by-2 switch as GetTextSyntax; unlisted values such as 0 leave Syntax unchanged.
	/// </summary>
	internal static unsafe void SetTextSyntax(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.TextSyntax syntax)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		switch ((int)(syntax + 2))
		{
		case 0:
			instance.Syntax = unchecked((RsoApi.TextSyntax)(-2));
			break;
		case 1:
			instance.Syntax = unchecked((RsoApi.TextSyntax)(-1));
			break;
		case 3:
			instance.Syntax = (RsoApi.TextSyntax)1;
			break;
		case 4:
			instance.Syntax = (RsoApi.TextSyntax)2;
			break;
		case 5:
			instance.Syntax = (RsoApi.TextSyntax)3;
			break;
		case 6:
			instance.Syntax = (RsoApi.TextSyntax)4;
			break;
		case 7:
			instance.Syntax = (RsoApi.TextSyntax)5;
			break;
		case 8:
			instance.Syntax = (RsoApi.TextSyntax)6;
			break;
		case 9:
			instance.Syntax = (RsoApi.TextSyntax)7;
			break;
		case 10:
			instance.Syntax = (RsoApi.TextSyntax)8;
			break;
		case 11:
			instance.Syntax = (RsoApi.TextSyntax)9;
			break;
		}
	}

	/// <summary>
	/// Only modes 0, 1 and 2 are copied; any other value leaves LineSegmMode as it was.
	/// </summary>
	internal static unsafe void SetTextLineSegmentationMode(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.LineSegmentationMode mode)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		switch (mode)
		{
		case (RsoApiWrapper.LineSegmentationMode)0:
			instance.LineSegmMode = (RsoApi.LineSegmentationMode)0;
			break;
		case (RsoApiWrapper.LineSegmentationMode)1:
			instance.LineSegmMode = (RsoApi.LineSegmentationMode)1;
			break;
		case (RsoApiWrapper.LineSegmentationMode)2:
			instance.LineSegmMode = (RsoApi.LineSegmentationMode)2;
			break;
		}
	}

	/// <summary>
	/// NumberOfLines is copied as a plain int in both directions with no conversion.
	/// </summary>
	internal static unsafe int GetTextNumberOfLines(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return ((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).NumberOfLines;
	}

	internal static unsafe void SetTextNumberOfLines(RsoApiWrapper.CRsoTextFieldDescription* c, int numberOfLines)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).NumberOfLines = numberOfLines;
	}

	/// <summary>
	/// Height accessors return through aus and store through aut, as the size accessors do.
	/// </summary>
	internal static unsafe int GetTextHandprintHeight(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).HandprintHeight);
	}

	internal static unsafe void SetTextHandprintHeight(RsoApiWrapper.CRsoTextFieldDescription* c, int height)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).HandprintHeight = aut(height);
	}

	internal static unsafe int GetTextMachinetypeHeight(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return aus(((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).MachinetypeHeight);
	}

	internal static unsafe void SetTextMachinetypeHeight(RsoApiWrapper.CRsoTextFieldDescription* c, int height)
	{
		((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).MachinetypeHeight = aut(height);
	}

	/// <summary>
	/// Applies the same sign rule as PitchToPixel: positive pitches go through aus, zero or
	/// negative ones are truncated.
	/// </summary>
	internal static unsafe int GetTextHandprintPitch(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		double handprintPitch = ((object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription).HandprintPitch;
		int result;
		if (handprintPitch > 0.0)
		{
			result = aus(handprintPitch);
		}
		else
		{
			result = (int)handprintPitch;
		}
		return result;
	}

	/// <summary>
	/// Applies the same sign rule as PitchToMillimeter: only positive pitches go through aut before
	/// being stored.
	/// </summary>
	internal static unsafe void SetTextHandprintPitch(RsoApiWrapper.CRsoTextFieldDescription* c, int pitch)
	{
		RsoTextFieldDescription instance = (object)ajr(*(int*)((byte*)c + 8)) as RsoTextFieldDescription;
		double value;
		if (pitch > 0)
		{
			value = aut(pitch);
		}
		else
		{
			value = pitch;
		}
		instance.HandprintPitch = value;
	}
}
