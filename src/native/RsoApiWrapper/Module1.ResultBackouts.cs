/*
 * Helpers over native memory for the wrapper's result containers. Most containers are three 32-bit
 * pointers (first, last, end) at byte offsets 0, 4 and 8, and the helpers size, copy, move and
 * index them by element stride. A backout record holds first, last and an allocator pointer while
 * a range is filled: elements are built at last, which then advances. A release call sets first
 * equal to last so the later destroy walk does nothing; without release, destroy tears down every
 * element built so far. Matching helpers take an engine from a GCHandle in native memory, score
 * records, and add blank characters between recognised characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal sealed partial class Module1
{
	/// <summary>
	/// Copies the byte span between _First and _Last to _Dest with memmove. The returned end
	/// pointer rounds the byte count down to a multiple of the 8-byte element size, so a 24-byte
	/// span returns _Dest plus 24. _Al is not used.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* UninitializedCopyAltCharResults(RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last, RsoApiWrapper.RsoAltCharResult* _Dest, std.lv* _Al)
	{
		int byteCount = (int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, (uint)byteCount);
		return (RsoApiWrapper.RsoAltCharResult*)((byte*)_Dest + (byteCount >> 3) * 8);
	}

	/// <summary>
	/// Reads the element pointer stored as the iterator's first 32-bit word.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* UnwrapAltCharIterator(RsoApiWrapper.RsoAltCharResult** _It)
	{
		return (RsoApiWrapper.RsoAltCharResult*)*(int*)_It;
	}

	/// <summary>
	/// Zeroes the first, last and end pointers, which leaves an empty vector. The tag and _Val1 are
	/// ignored.
	/// </summary>
	internal unsafe static std.lw* ConstructAltCharCompressedPair(std.lw* pair, std._One_then_variadic_args_t tag, std.lv* _Val1)
	{
		*(int*)pair = 0;
		*(int*)((byte*)pair + 4) = 0;
		*(int*)((byte*)pair + 8) = 0;
		return pair;
	}

	/// <summary>
	/// Delegates to UninitializedMoveAltCharResults and passes the vector itself as the allocator
	/// argument, which that method does not read.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* VectorMoveAltCharResults(std.lu* vector, RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last, RsoApiWrapper.RsoAltCharResult* _Dest)
	{
		return UninitializedMoveAltCharResults(_First, _Last, _Dest, (std.lv*)vector);
	}

	/// <summary>
	/// Turns an element count into a byte size at 8 bytes per element. Counts above 536870911 would
	/// overflow 32 bits when shifted left by 3, so adc is called first. Example: 4 elements give 32
	/// bytes.
	/// </summary>
	internal static uint GetAltCharAllocationSize(uint _Count)
	{
		if (_Count > 536870911u)
		{
			adc();
		}
		return _Count << 3;
	}

	/// <summary>
	/// Runs ayq on the member at offset 20. The 32-byte block is freed only when bit 0 of flags is
	/// set, so a caller destroying an element inside an array passes 0. The pointer is returned
	/// either way.
	/// </summary>
	internal unsafe static void* DestroyGeoWordResult(RsoApiWrapper.RsoGeoWordResult* result, uint flags)
	{
		ayq((std.lg*)((byte*)result + 20));
		if ((flags & 1u) != 0u)
		{
			delete(result, 32u);
		}
		return result;
	}

	/// <summary>
	/// Commits the filled range. Setting first to last empties the span that a destroy call would
	/// walk, and the end of the built elements is returned.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* ReleaseAltCharBackout(std.nk* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoAltCharResult*)last;
	}

	/// <summary>
	/// Has no body, so unwinding a backout over these 8-byte results tears nothing down.
	/// </summary>
	internal unsafe static void DestroyAltCharBackout(std.nk* backout)
	{
	}

	/// <summary>
	/// Starts an empty backout with first and last both at _Dest and the allocator at offset 8.
	/// Elements are then appended at last.
	/// </summary>
	internal unsafe static std.nk* ConstructAltCharBackout(std.nk* backout, RsoApiWrapper.RsoAltCharResult* _Dest, std.lv* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits like the other release helpers: first becomes last, so a later DestroyCharBackout
	/// visits no element.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoCharResult* ReleaseCharBackout(std.nl* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoCharResult*)last;
	}

	/// <summary>
	/// Walks from first to last in 40-byte steps and runs aqg on each element's member at offset
	/// 28. Only elements already built, and not yet released, are touched. Example: if first and
	/// last are 80 bytes apart, two elements are torn down.
	/// </summary>
	internal unsafe static void DestroyCharBackout(std.nl* backout)
	{
		RsoApiWrapper.RsoCharResult* last = (RsoApiWrapper.RsoCharResult*)*(int*)((byte*)backout + 4);
		RsoApiWrapper.RsoCharResult* current = (RsoApiWrapper.RsoCharResult*)*(int*)backout;
		while (current != last)
		{
			aqg((std.lu*)((byte*)current + 28));
			current = (RsoApiWrapper.RsoCharResult*)((byte*)current + 40);
		}
	}

	/// <summary>
	/// Same three-field layout as the other backouts: first and last start at _Dest, and the
	/// allocator is kept at offset 8.
	/// </summary>
	internal unsafe static std.nl* ConstructCharBackout(std.nl* backout, RsoApiWrapper.RsoCharResult* _Dest, std.lr* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits the log-word range by moving first up to last, which disarms DestroyLogWordBackout.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoLogWordResult* ReleaseLogWordBackout(std.nm* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoLogWordResult*)last;
	}

	/// <summary>
	/// Tears down each built 32-byte element from first to last by running arn on its member at
	/// offset 20. When release has been called, first equals last and the loop does not run.
	/// </summary>
	internal unsafe static void DestroyLogWordBackout(std.nm* backout)
	{
		RsoApiWrapper.RsoLogWordResult* last = (RsoApiWrapper.RsoLogWordResult*)*(int*)((byte*)backout + 4);
		RsoApiWrapper.RsoLogWordResult* current = (RsoApiWrapper.RsoLogWordResult*)*(int*)backout;
		while (current != last)
		{
			arn((std.lq*)((byte*)current + 20));
			current = (RsoApiWrapper.RsoLogWordResult*)((byte*)current + 32);
		}
	}

	/// <summary>
	/// Opens a backout at _Dest for log-word results, with the allocator at offset 8.
	/// </summary>
	internal unsafe static std.nm* ConstructLogWordBackout(std.nm* backout, RsoApiWrapper.RsoLogWordResult* _Dest, std.lj* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits the geo-word range by setting first to last and returns that end.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoGeoWordResult* ReleaseGeoWordBackout(std.nn* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoGeoWordResult*)last;
	}

	/// <summary>
	/// Walks 32-byte elements from first to last and runs ayq on each one's offset-20 member. This
	/// is the same teardown as DestroyGeoWordResult, but no memory is freed.
	/// </summary>
	internal unsafe static void DestroyGeoWordBackout(std.nn* backout)
	{
		RsoApiWrapper.RsoGeoWordResult* last = (RsoApiWrapper.RsoGeoWordResult*)*(int*)((byte*)backout + 4);
		RsoApiWrapper.RsoGeoWordResult* current = (RsoApiWrapper.RsoGeoWordResult*)*(int*)backout;
		while (current != last)
		{
			ayq((std.lg*)((byte*)current + 20));
			current = (RsoApiWrapper.RsoGeoWordResult*)((byte*)current + 32);
		}
	}

	/// <summary>
	/// Opens an empty geo-word backout at _Dest with the allocator at offset 8.
	/// </summary>
	internal unsafe static std.nn* ConstructGeoWordBackout(std.nn* backout, RsoApiWrapper.RsoGeoWordResult* _Dest, std.mw* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits the line range by setting first to last, then returns the end of the built elements.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoLineResult* ReleaseLineBackout(std.no* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoLineResult*)last;
	}

	/// <summary>
	/// Opens an empty line-result backout at _Dest, with the allocator at offset 8.
	/// </summary>
	internal unsafe static std.no* ConstructLineBackout(std.no* backout, RsoApiWrapper.RsoLineResult* _Dest, std.mv* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits the bar-code range by setting first to last.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoBarCodeResult* ReleaseBarCodeBackout(std.np* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoBarCodeResult*)last;
	}

	/// <summary>
	/// Opens an empty bar-code backout at _Dest, with the allocator at offset 8.
	/// </summary>
	internal unsafe static std.np* ConstructBarCodeBackout(std.np* backout, RsoApiWrapper.RsoBarCodeResult* _Dest, std.mu* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Commits the search-object range by setting first to last.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoSearchObjectResult* ReleaseSearchObjectBackout(std.nq* backout)
	{
		int last = *(int*)((byte*)backout + 4);
		*(int*)backout = last;
		return (RsoApiWrapper.RsoSearchObjectResult*)last;
	}

	/// <summary>
	/// Has no body, so an unreleased search-object backout leaves its elements as they are.
	/// </summary>
	internal unsafe static void DestroySearchObjectBackout(std.nq* backout)
	{
	}

	/// <summary>
	/// Opens an empty search-object backout at _Dest, with the allocator at offset 8.
	/// </summary>
	internal unsafe static std.nq* ConstructSearchObjectBackout(std.nq* backout, RsoApiWrapper.RsoSearchObjectResult* _Dest, std.mt* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((byte*)backout + 4) = (int)_Dest;
		*(int*)((byte*)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// The Unfancy, Forward and AddressOf overloads below each return their argument unchanged.
	/// They only pass a raw pointer through.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoSearchObjectResult* Unfancy(RsoApiWrapper.RsoSearchObjectResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Moves the whole byte range with memmove, which allows overlapping source and destination. It
	/// returns _Dest advanced by the same byte count. An empty range copies nothing and returns
	/// _Dest.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoSearchObjectResult* CopySearchObjectResults(RsoApiWrapper.RsoSearchObjectResult* _First, RsoApiWrapper.RsoSearchObjectResult* _Last, RsoApiWrapper.RsoSearchObjectResult* _Dest)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (RsoApiWrapper.RsoSearchObjectResult*)((byte*)_Dest + (int)byteCount);
	}

	/// <summary>
	/// Reads the pointer stored at _Val.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoSearchObjectResult* LoadSearchObjectPointer(RsoApiWrapper.RsoSearchObjectResult** _Val)
	{
		return (RsoApiWrapper.RsoSearchObjectResult*)*(int*)_Val;
	}

	internal unsafe static RsoApiWrapper.RsoBarCodeResult* Unfancy(RsoApiWrapper.RsoBarCodeResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds the new element at the current last with byp, and only then advances last by the
	/// 48-byte element size. If construction fails, the half-built slot is therefore outside the
	/// range a destroy call would walk.
	/// </summary>
	internal unsafe static void EmplaceBackBarCode(std.np* backout, RsoApiWrapper.RsoBarCodeResult* value)
	{
		byp((RsoApiWrapper.RsoBarCodeResult*)*(int*)((byte*)backout + 4), value);
		*(int*)((byte*)backout + 4) = *(int*)((byte*)backout + 4) + 48;
	}

	internal unsafe static RsoApiWrapper.RsoLineResult* Unfancy(RsoApiWrapper.RsoLineResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same order as EmplaceBackBarCode: byo builds the element at last, then last advances by one
	/// 64-byte line result.
	/// </summary>
	internal unsafe static void EmplaceBackLine(std.no* backout, RsoApiWrapper.RsoLineResult* value)
	{
		byo((RsoApiWrapper.RsoLineResult*)*(int*)((byte*)backout + 4), value);
		*(int*)((byte*)backout + 4) = *(int*)((byte*)backout + 4) + 64;
	}

	internal unsafe static RsoApiWrapper.RsoGeoWordResult* Unfancy(RsoApiWrapper.RsoGeoWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoLogWordResult* Unfancy(RsoApiWrapper.RsoLogWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.lj* Unfancy(std.lj* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoCharResult* Unfancy(RsoApiWrapper.RsoCharResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoAltCharResult* Unfancy(RsoApiWrapper.RsoAltCharResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same byte-wise memmove copy as CopySearchObjectResults. The returned end is _Dest plus the
	/// exact byte count.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* CopyAltCharResults(RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last, RsoApiWrapper.RsoAltCharResult* _Dest)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (RsoApiWrapper.RsoAltCharResult*)((byte*)_Dest + (int)byteCount);
	}

	/// <summary>
	/// Reads the pointer stored at _Val.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* LoadAltCharPointer(RsoApiWrapper.RsoAltCharResult** _Val)
	{
		return (RsoApiWrapper.RsoAltCharResult*)*(int*)_Val;
	}

	/// <summary>
	/// Identical to UninitializedCopyAltCharResults: a memmove of the span, with the end rounded
	/// down to whole 8-byte elements. The allocator is unused.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoAltCharResult* UninitializedMoveAltCharResults(RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last, RsoApiWrapper.RsoAltCharResult* _Dest, std.lv* _Al)
	{
		int byteCount = (int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, (uint)byteCount);
		return (RsoApiWrapper.RsoAltCharResult*)((byte*)_Dest + (byteCount >> 3) * 8);
	}

	internal unsafe static RsoApiWrapper.RsoSearchObjectResult* Forward(RsoApiWrapper.RsoSearchObjectResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoBarCodeResult* Forward(RsoApiWrapper.RsoBarCodeResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs a copy of source at _Ptr through byp. The allocator argument is ignored.
	/// </summary>
	internal unsafe static void ConstructBarCodeAt(std.mu* allocator, RsoApiWrapper.RsoBarCodeResult* _Ptr, RsoApiWrapper.RsoBarCodeResult* source)
	{
		byp(_Ptr, source);
	}

	internal unsafe static RsoApiWrapper.RsoLineResult* Forward(RsoApiWrapper.RsoLineResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs a copy of source at _Ptr through byo. The allocator argument is ignored.
	/// </summary>
	internal unsafe static void ConstructLineAt(std.mv* allocator, RsoApiWrapper.RsoLineResult* _Ptr, RsoApiWrapper.RsoLineResult* source)
	{
		byo(_Ptr, source);
	}

	internal unsafe static RsoApiWrapper.RsoGeoWordResult* Forward(RsoApiWrapper.RsoGeoWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoLogWordResult* Forward(RsoApiWrapper.RsoLogWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoCharResult* Forward(RsoApiWrapper.RsoCharResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoAltCharResult* Forward(RsoApiWrapper.RsoAltCharResult* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Takes over _Right's three pointers and zeroes them, so _Right's later destruction frees
	/// nothing. All three values are read before vector is written, so passing the same vector
	/// twice leaves it intact.
	/// </summary>
	internal unsafe static std.lg* MoveConstructWordVector(std.lg* vector, std.lg* _Right)
	{
		int end = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		int last = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		int first = *(int*)_Right;
		*(int*)_Right = 0;
		*(int*)vector = first;
		*(int*)((byte*)vector + 4) = last;
		*(int*)((byte*)vector + 8) = end;
		return vector;
	}

	internal unsafe static RsoApiWrapper.RsoGeoWordResult* AddressOf(RsoApiWrapper.RsoGeoWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoLogWordResult* AddressOf(RsoApiWrapper.RsoLogWordResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoCharResult* AddressOf(RsoApiWrapper.RsoCharResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RsoApiWrapper.RsoAltCharResult* AddressOf(RsoApiWrapper.RsoAltCharResult* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.lj* AddressOf(std.lj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores *_New_val into *_Val and returns the value it replaced.
	/// </summary>
	internal unsafe static RsoApiWrapper.RsoLogWordResult* ExchangeLogWordPointer(RsoApiWrapper.RsoLogWordResult** _Val, void** _New_val)
	{
		int previous = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (RsoApiWrapper.RsoLogWordResult*)previous;
	}

	/// <summary>
	/// Copies the three pointers out of first, last and end. The tag and _Val1 are not read.
	/// </summary>
	internal unsafe static std.lk* ConstructLogWordCompressedPair(std.lk* pair, std._One_then_variadic_args_t tag, std.lj* _Val1, RsoApiWrapper.RsoLogWordResult** first, RsoApiWrapper.RsoLogWordResult** last, RsoApiWrapper.RsoLogWordResult** end)
	{
		*(int*)pair = *(int*)first;
		*(int*)((byte*)pair + 4) = *(int*)last;
		*(int*)((byte*)pair + 8) = *(int*)end;
		return pair;
	}

	/// <summary>
	/// Stores the three pointers in first, last, end order at offsets 0, 4 and 8.
	/// </summary>
	internal unsafe static std.ln* ConstructLogWordVectorValues(std.ln* values, RsoApiWrapper.RsoLogWordResult* _First, RsoApiWrapper.RsoLogWordResult* _Last, RsoApiWrapper.RsoLogWordResult* _End)
	{
		*(int*)values = (int)_First;
		*(int*)((byte*)values + 4) = (int)_Last;
		*(int*)((byte*)values + 8) = (int)_End;
		return values;
	}

	internal unsafe static RsoApiWrapper.RsoLogWordResult** Forward(RsoApiWrapper.RsoLogWordResult** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Placement form: allocates nothing and returns _Where, ignoring size. The overload below
	/// behaves the same way.
	/// </summary>
	internal unsafe static void* @new(uint size, void* _Where, l.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static void* @new(uint size, void* _Where, w.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Scans at most _N characters and returns a pointer to the first one equal to _C, or null if
	/// none matches. When _N is 0, nothing is read.
	/// </summary>
	internal unsafe static char* wmemchr(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
	{
		while (0u < _N)
		{
			if (*_S == _C)
			{
				return _S;
			}
			_S++;
			_N--;
		}
		return null;
	}

	/// <summary>
	/// Has no body; the iterator is not linked to any parent.
	/// </summary>
	internal unsafe static void AdoptIterator(std._Iterator_base0* iterator, void* parent)
	{
	}

	/// <summary>
	/// A zone is four ints: x, y, width and height, in that order. This overload zeroes all four.
	/// </summary>
	internal unsafe static ManagedOperators.Zone_t* ConstructZone(ManagedOperators.Zone_t* zone)
	{
		*(int*)zone = 0;
		*(int*)((byte*)zone + 4) = 0;
		*(int*)((byte*)zone + 8) = 0;
		*(int*)((byte*)zone + 12) = 0;
		return zone;
	}

	/// <summary>
	/// Copies all four zone fields from source.
	/// </summary>
	internal unsafe static ManagedOperators.Zone_t* ConstructZone(ManagedOperators.Zone_t* zone, ManagedOperators.Zone_t* source)
	{
		*(int*)zone = *(int*)source;
		*(int*)((byte*)zone + 4) = *(int*)((byte*)source + 4);
		*(int*)((byte*)zone + 8) = *(int*)((byte*)source + 8);
		*(int*)((byte*)zone + 12) = *(int*)((byte*)source + 12);
		return zone;
	}

	/// <summary>
	/// Writes x0, y0, width and height into the four fields in order.
	/// </summary>
	internal unsafe static void SetZone(ManagedOperators.Zone_t* zone, int x0, int y0, int width, int height)
	{
		*(int*)zone = x0;
		*(int*)((byte*)zone + 4) = y0;
		*(int*)((byte*)zone + 8) = width;
		*(int*)((byte*)zone + 12) = height;
	}

	/// <summary>
	/// Overwrites the four fields of zone with those of source.
	/// </summary>
	internal unsafe static void SetZone(ManagedOperators.Zone_t* zone, ManagedOperators.Zone_t* source)
	{
		*(int*)zone = *(int*)source;
		*(int*)((byte*)zone + 4) = *(int*)((byte*)source + 4);
		*(int*)((byte*)zone + 8) = *(int*)((byte*)source + 8);
		*(int*)((byte*)zone + 12) = *(int*)((byte*)source + 12);
	}

	/// <summary>
	/// The engine's GCHandle is stored at byte offset 4 of the field. InitializeMatching runs
	/// before every Match call, so each call starts from a freshly initialised engine.
	/// </summary>
	internal unsafe static DrabeTix.SnapMatch.Core.MatchResult[] MatchRecords(ManagedOperators.CDbMatchField* field, DrabeTix.SnapMatch.Core.MatchInput matchInput)
	{
		oj* engineHandle = (oj*)((byte*)field + 4);
		GetEngine(engineHandle).InitializeMatching();
		return GetEngine(engineHandle).Match(matchInput);
	}

	/// <summary>
	/// Sets each record's confidence to the average, over all input columns, of (length - distance)
	/// / length for its matched cells. Example: with 3 input columns, a cell with a 10-character
	/// value and distance 2 adds 0.8 / 3, about 0.267. Columns without a matched cell add nothing.
	/// With zero columns, no record is changed.
	/// </summary>
	internal unsafe static void ComputeRecordConfidences(ManagedOperators.CDbMatchField* field, System.Collections.Generic.Dictionary<int, ManagedOperators.RecordMatchResult> matchedRecordsDict, int nofInputColumns)
	{
		if (nofInputColumns != 0)
		{
			double columnWeight = 1.0 / nofInputColumns;
			foreach (ManagedOperators.RecordMatchResult recordMatchResult in matchedRecordsDict.Values)
			{
				double confidence = 0.0;
				foreach (ManagedOperators.ExtendedMatchCellResult extendedMatchCellResult in recordMatchResult.MatchedCellResults)
				{
					int matchDistance = extendedMatchCellResult.MatchDistance;
					int length = extendedMatchCellResult.RecordValue.Length;
					confidence += (double)(length - matchDistance) / (double)length * columnWeight;
				}
				recordMatchResult.Confidence = confidence;
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MatchesRequiredValue(ManagedOperators.CDbMatchField* field, DrabeTix.SnapMatch.Core.MatchResult matchRes, ManagedOperators.DbMatchInput* pInput)
	{
		// The first int of the input is the column index; a negative value means no value is
		// required, so every match passes.
		int columnIndex = *(int*)pInput;
		if (columnIndex < 0)
		{
			return true;
		}
		// The match fails when the engine found no value in that column.
		string foundValue = ((DrabeTix.SnapMatch.Core.MatchCellResultAlternative)matchRes.MatchCellResults[columnIndex]).FoundValue;
		if (foundValue == null)
		{
			return false;
		}
		// The required value is a wide std::string at offset 4. When its capacity at offset 20 is
		// 8 or more, the characters live in a heap buffer whose pointer is the first word;
		// otherwise they sit inline. The managed string is read up to the terminating null.
		// Equality uses string.CompareTo, which is culture-sensitive.
		std.ei* requiredValue = (std.ei*)((byte*)pInput + 4);
		char* data = (char*)requiredValue;
		if (*(uint*)((byte*)requiredValue + 20) >= 8u)
		{
			data = (char*)*(int*)requiredValue;
		}
		string text = new string(data);
		return foundValue.CompareTo(text) == 0;
	}

	internal unsafe static void InsertBlankCharacters(char[] resBlanksArr, int* resBlanksIdx, ManagedOperators.Zone_t* prevCharZone, ManagedOperators.Zone_t* nextCharZone, System.Collections.Generic.List<DrabeTix.SnapMatch.Core.Character> matchInputCharacters)
	{
		// Counts consecutive spaces starting at *resBlanksIdx and advances the index past them.
		// Counting stops at the first non-space or at the array end. If the index already points
		// at a non-space or past the end, the count stays 0 and the index does not move.
		int blankCount = 0;
		if (*resBlanksIdx < resBlanksArr.Length)
		{
			int index;
			while (resBlanksArr[index = *resBlanksIdx] == ' ')
			{
				blankCount++;
				*resBlanksIdx = index + 1;
				if (index + 1 >= resBlanksArr.Length)
				{
					break;
				}
			}
		}
		// Computes the gap between the end of the previous character (x plus width) and the start
		// of the next, shared evenly among the blanks. Example: prev x=100, width=20, next x=160,
		// 2 blanks gives (160-100-20)/2 = 20. When no blank was found, the gap is divided by 1
		// and the width goes unused.
		int blankWidth = (*(int*)nextCharZone - *(int*)prevCharZone - *(int*)((byte*)prevCharZone + 8)) / ((blankCount > 0) ? blankCount : 1);
		// Clamps the width to at least 1, so overlapping zones, where the gap is negative, still
		// give visible blanks.
		blankWidth = (blankWidth > 0) ? blankWidth : 1;
		int height = *(int*)((byte*)prevCharZone + 12);
		// Each blank starts where the previous one ends, counting from the previous character's
		// right edge. It shares that character's y and height. Example: a right edge of 120 and a
		// width of 20 place blanks at 120 and 140.
		if (0 < blankCount)
		{
			for (int i = 0; i <= blankCount - 1; i++)
			{
				AddCharacter(' ', *(int*)prevCharZone + *(int*)((byte*)prevCharZone + 8) + i * blankWidth, *(int*)((byte*)prevCharZone + 4), blankWidth, height, matchInputCharacters);
			}
		}
	}

	/// <summary>
	/// Wraps the coordinates in a Zone, then appends a Character with that zone's Rect and 0 as its
	/// third argument.
	/// </summary>
	internal static void AddCharacter([MarshalAs(UnmanagedType.U2)] char charMeaning, int zone_x, int zone_y, int zone_width, int zone_height, System.Collections.Generic.List<DrabeTix.SnapMatch.Core.Character> matchInputCharacters)
	{
		DrabeTix.SnapMatch.Core.Zone zone = new DrabeTix.SnapMatch.Core.Zone();
		zone.Left = zone_x;
		zone.Top = zone_y;
		zone.Width = zone_width;
		zone.Height = zone_height;
		DrabeTix.SnapMatch.Core.Character item = new DrabeTix.SnapMatch.Core.Character(charMeaning, zone.Rect, 0);
		matchInputCharacters.Add(item);
	}

	/// <summary>
	/// Grows the page size so it covers the zone's right edge (x + width) and bottom edge (y +
	/// height). It never shrinks the page. Example: x 50 and width 30 give 80, so a page width of
	/// 70 becomes 80.
	/// </summary>
	internal unsafe static void ExtendPageZone(ManagedOperators.Zone_t* actInputZone, DrabeTix.SnapMatch.Core.Zone pageZone)
	{
		int right = *(int*)((byte*)actInputZone + 8) + *(int*)actInputZone;
		int bottom = *(int*)((byte*)actInputZone + 12) + *(int*)((byte*)actInputZone + 4);
		if (right > pageZone.Width)
		{
			pageZone.Width = right;
		}
		if (bottom > pageZone.Height)
		{
			pageZone.Height = bottom;
		}
	}

	/// <summary>
	/// Averages SubResultConfidence over the cells whose Confidence is positive. The sum is an int
	/// and is converted to double before dividing. If no cell qualifies, 0.0 / 0.0 yields NaN.
	/// </summary>
	internal static double AverageSubResultConfidence(System.Collections.Generic.List<ManagedOperators.ExtendedMatchCellResult> cellResults)
	{
		int sum = 0;
		int count = 0;
		foreach (ManagedOperators.ExtendedMatchCellResult extendedMatchCellResult in cellResults)
		{
			if (((DrabeTix.SnapMatch.Core.MatchCellResultAlternative)extendedMatchCellResult).Confidence > 0.0)
			{
				sum = extendedMatchCellResult.SubResultConfidence + sum;
				count++;
			}
		}
		return (double)sum / (double)count;
	}

	/// <summary>
	/// Returns the value held 8 bytes into the list node the iterator points at.
	/// </summary>
	internal unsafe static ManagedOperators.DbMatchResult* GetResultListValue(std.og* iterator)
	{
		return (ManagedOperators.DbMatchResult*)(*(int*)iterator + 8);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorNotEquals(std.nv* iterator, std.nv* _Right)
	{
		return *(int*)iterator != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorEquals(std.nv* iterator, std.nv* _Right)
	{
		return *(int*)iterator == *(int*)_Right;
	}

	/// <summary>
	/// Returns the element address held in the iterator.
	/// </summary>
	internal unsafe static ManagedOperators.DbMatchInput** DereferenceInputIterator(std.oh* iterator)
	{
		return (ManagedOperators.DbMatchInput**)*(int*)iterator;
	}

	/// <summary>
	/// Bounds-checked access to 8-byte entries: the size is (last - first) &gt;&gt; 3, and bnd is
	/// called when _Pos is not below it. Example: 24 bytes hold 3 entries, so _Pos 3 triggers bnd.
	/// </summary>
	internal unsafe static std.oi* EntryVectorAt(std.od* vector, uint _Pos)
	{
		int first = *(int*)vector;
		if ((uint)(*(int*)((byte*)vector + 4) - first >> 3) <= _Pos)
		{
			bnd();
		}
		return (std.oi*)((int)(_Pos * 8u) + first);
	}

	internal unsafe static std.oi* EntryVectorEnd(std.od* vector)
	{
		return (std.oi*)*(int*)((byte*)vector + 4);
	}

	internal unsafe static std.oi* EntryVectorBegin(std.od* vector)
	{
		return (std.oi*)*(int*)vector;
	}

	/// <summary>
	/// The elements are 4-byte pointers, so the byte span shifted right by 2 gives the count.
	/// </summary>
	internal unsafe static uint InputVectorSize(std.oc* vector)
	{
		return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InputVectorEmpty(std.oc* vector)
	{
		return *(int*)vector == *(int*)((byte*)vector + 4);
	}

	internal unsafe static ManagedOperators.DbMatchInput** InputVectorEnd(std.oc* vector)
	{
		return (ManagedOperators.DbMatchInput**)*(int*)((byte*)vector + 4);
	}

	internal unsafe static ManagedOperators.DbMatchInput** InputVectorBegin(std.oc* vector)
	{
		return (ManagedOperators.DbMatchInput**)*(int*)vector;
	}

	/// <summary>
	/// Copies the vector's first pointer into the caller's iterator storage.
	/// </summary>
	internal unsafe static std.oh* GetInputVectorBegin(std.oc* vector, std.oh* result)
	{
		*(int*)result = *(int*)vector;
		return result;
	}

	/// <summary>
	/// Passes the list's first word as the insertion position, together with the value, to boq.
	/// </summary>
	internal unsafe static void ResultListPushBack(std.of* list, ManagedOperators.DbMatchResult* _Val)
	{
		boq(list, *(int*)list, _Val);
	}

	/// <summary>
	/// Stores the list's first word into result as its end iterator.
	/// </summary>
	internal unsafe static std.og* GetResultListEnd(std.of* list, std.og* result)
	{
		*(int*)result = *(int*)list;
		return result;
	}

	/// <summary>
	/// Rebuilds the GCHandle from the int stored in native memory and returns its target as an
	/// Engine. The handle must have been made by AllocateEngine and not yet freed.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DrabeTix.SnapMatch.Engine.Engine GetEngine(oj* handle)
	{
		IntPtr pointer = new IntPtr(*(int*)handle);
		GCHandle gcHandle = (GCHandle)pointer;
		return (DrabeTix.SnapMatch.Engine.Engine)gcHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static oj* SetEngine(oj* handle, DrabeTix.SnapMatch.Engine.Engine engine)
	{
		// Replaces the handle's target in place. The stored handle value does not change.
		IntPtr pointer = new IntPtr(*(int*)handle);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Target = engine;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeEngine(oj* handle)
	{
		// Frees the GCHandle and zeroes the stored value, so the slot no longer refers to a
		// released handle.
		IntPtr pointer = new IntPtr(*(int*)handle);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)handle = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static oj* AllocateEngine(oj* handle)
	{
		// Allocates a handle with a null target and stores it as a 32-bit value. SetEngine must
		// assign the engine before GetEngine can return one.
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)handle = (int)pointer.ToPointer();
		return handle;
	}

	/// <summary>
	/// Stores the two int pointers as first and last.
	/// </summary>
	internal unsafe static std.nt* ConstructIntRange(std.nt* range, int* _First_arg, int* _Last_arg)
	{
		*(int*)range = (int)_First_arg;
		*(int*)((byte*)range + 4) = (int)_Last_arg;
		return range;
	}

	internal unsafe static void DestroyIndexContainer(std.ok* container)
	{
		bnk(container);
	}

	/// <summary>
	/// Zeroes the first two words before bnj runs on the container.
	/// </summary>
	internal unsafe static std.ok* ConstructIndexContainer(std.ok* container)
	{
		*(int*)container = 0;
		*(int*)((byte*)container + 4) = 0;
		bnj(container);
		return container;
	}

	internal unsafe static ManagedOperators.CharDescription* CharVectorBack(std.oe* vector)
	{
		// Returns the last 24-byte element by stepping one element back from last. It assumes the
		// vector is not empty.
		return (ManagedOperators.CharDescription*)(*(int*)((byte*)vector + 4) - 24);
	}

	/// <summary>
	/// Unchecked index: first + _Pos * 24, with no comparison against the size.
	/// </summary>
	internal unsafe static ManagedOperators.CharDescription* CharVectorAt(std.oe* vector, uint _Pos)
	{
		return (ManagedOperators.CharDescription*)((int)(_Pos * 24u) + *(int*)vector);
	}

	internal unsafe static uint CharVectorSize(std.oe* vector)
	{
		// Divides the byte span by the 24-byte element size; 72 bytes give 3.
		return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 24);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CharVectorEmpty(std.oe* vector)
	{
		return *(int*)vector == *(int*)((byte*)vector + 4);
	}

	internal unsafe static ManagedOperators.CharDescription* CharVectorEnd(std.oe* vector)
	{
		return (ManagedOperators.CharDescription*)*(int*)((byte*)vector + 4);
	}

	internal unsafe static ManagedOperators.CharDescription* CharVectorBegin(std.oe* vector)
	{
		return (ManagedOperators.CharDescription*)*(int*)vector;
	}

	/// <summary>
	/// Skips self-assignment. Otherwise brc replaces the contents with _Right's range, tagged as
	/// forward iterators.
	/// </summary>
	internal unsafe static std.oe* CharVectorAssign(std.oe* vector, std.oe* _Right)
	{
		if (vector != _Right)
		{
			std.forward_iterator_tag iteratorCategory = default(std.forward_iterator_tag);
			brc(vector, (ManagedOperators.CharDescription*)*(int*)_Right, (ManagedOperators.CharDescription*)*(int*)((byte*)_Right + 4), iteratorCategory);
		}
		return vector;
	}

	internal unsafe static void DestroyCharVector(std.oe* vector)
	{
		bnm(vector);
	}

	/// <summary>
	/// Zeroes first, last and end, which gives an empty vector.
	/// </summary>
	internal unsafe static std.oe* ConstructCharVector(std.oe* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static int* IntVectorAt(std.ob* vector, uint _Pos)
	{
		// Unchecked index over 4-byte ints.
		return (int*)((int)(_Pos * 4u) + *(int*)vector);
	}

	internal unsafe static uint IntVectorSize(std.ob* vector)
	{
		return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IntVectorEmpty(std.ob* vector)
	{
		return *(int*)vector == *(int*)((byte*)vector + 4);
	}

	internal unsafe static void DestroyIntVector(std.ob* vector)
	{
		bnp(vector);
	}

	/// <summary>
	/// Same steal-and-zero as MoveConstructWordVector: vector receives the three pointers and
	/// _Right is left empty.
	/// </summary>
	internal unsafe static std.ob* MoveConstructIntVector(std.ob* vector, std.ob* _Right)
	{
		int end = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		int last = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		int first = *(int*)_Right;
		*(int*)_Right = 0;
		*(int*)vector = first;
		*(int*)((byte*)vector + 4) = last;
		*(int*)((byte*)vector + 8) = end;
		return vector;
	}

	/// <summary>
	/// Hands the buffer to the caller and zeroes the slot, so DestroyCharBuffer then passes 0 to
	/// bxb instead of the live buffer.
	/// </summary>
	internal unsafe static sbyte* ReleaseCharBuffer(msclr.interop.details.oa* buffer)
	{
		int data = *(int*)buffer;
		*(int*)buffer = 0;
		return (sbyte*)data;
	}

	internal unsafe static sbyte* GetCharBuffer(msclr.interop.details.oa* buffer)
	{
		return (sbyte*)*(int*)buffer;
	}

	internal unsafe static void DestroyCharBuffer(msclr.interop.details.oa* buffer)
	{
		bxb((sbyte*)*(int*)buffer);
	}

	/// <summary>
	/// Stores the pointer returned by bxh for _size bytes.
	/// </summary>
	internal unsafe static msclr.interop.details.oa* ConstructCharBuffer(msclr.interop.details.oa* buffer, uint _size)
	{
		*(int*)buffer = (int)bxh(_size);
		return buffer;
	}

	/// <summary>
	/// Measures the null-terminated needle by scanning to its zero character. It picks the string's
	/// inline or heap characters by the capacity at offset 20, takes the length at offset 16, and
	/// passes all of these with _Off to bpd. Example: the needle "ab" has length 2.
	/// </summary>
	internal unsafe static uint WideStringFind(std.ei* text, char* _Ptr, uint _Off)
	{
		char* ptr = _Ptr;
		if (*(short*)_Ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		uint length = (uint)(ptr - _Ptr);
		char* data = (char*)text;
		if (8u <= *(uint*)((byte*)text + 20))
		{
			data = (char*)*(int*)text;
		}
		std.dn traits = default(std.dn);
		return bpd(data, *(uint*)((byte*)text + 16), _Off, _Ptr, length, traits);
	}

	/// <summary>
	/// Same needle length and storage choice as WideStringFind, but the search is done by bpe.
	/// </summary>
	internal unsafe static uint WideStringReverseFind(std.ei* text, char* _Ptr, uint _Off)
	{
		char* ptr = _Ptr;
		if (*(short*)_Ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		uint length = (uint)(ptr - _Ptr);
		char* data = (char*)text;
		if (8u <= *(uint*)((byte*)text + 20))
		{
			data = (char*)*(int*)text;
		}
		std.dn traits = default(std.dn);
		return bpe(data, *(uint*)((byte*)text + 16), _Off, _Ptr, length, traits);
	}

	/// <summary>
	/// The character count is stored at offset 16, next to the capacity at offset 20.
	/// </summary>
	internal unsafe static uint WideStringSize(std.ei* text)
	{
		return *(uint*)((byte*)text + 16);
	}
}
