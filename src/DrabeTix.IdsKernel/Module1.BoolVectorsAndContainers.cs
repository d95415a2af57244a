/*
 * Moves boolean flags between an IBoolVector and typed flag collections for six enum kinds; reads
 * walk the vector's BoolPair entries, and writes push one value per enum member through change.
 * The unsafe helpers turn an ObjectImpl handle into a native pointer, and they map a native object
 * plus an id to a managed interface through eor and ctr. The rest work on native structures by
 * fixed byte offsets: comparing a counted character buffer against another, unlinking and freeing
 * 12-byte list nodes, and sizing, allocating and growing buffers of 24-byte elements. One cursor
 * (ejz, ekr, ejx) fills 60-byte elements, and ekr advances its end pointer by 60 bytes each time.
 */
using System.Runtime.InteropServices;
using DrabeTix.IdsKernel;
using DrabeTix.IdsKernel.Exceptions;
using imaginghm;
using interfacecore;

internal partial class Module1
{
	/// <summary>
	/// Builds a typed flag collection from whatever pairs the vector enumerates, so it only assigns
	/// the ids the vector reports.
	/// </summary>
	internal static AmountCurrencies ToAmountCurrencies(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		// Entries the vector does not report are not assigned here, so they keep the value the new
		// collection starts with.
		AmountCurrencies result = new AmountCurrencies();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				// Each element is cast to BoolPair, so an element of any other type throws
				// InvalidCastException and ends the loop, though the finally block still disposes
				// the enumerator.
				boolPair = (BoolPair)enumerator.Current;
				// The cast to AmountCurrency does not check that the id is a declared member. If
				// an id appears twice, the later pair overwrites the earlier one, for example
				// (3,true) then (3,false) leaves member 3 false.
				result[(AmountCurrency)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			// This matches what foreach does: the enumerator is disposed only if it implements
			// IDisposable, and on both normal exit and exception.
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Writes the flags the opposite way from ToAmountCurrencies. It walks every declared member,
	/// not just the ones that are set, so each member's current value overwrites the vector's slot.
	/// </summary>
	internal static void CopyAmountCurrencies(AmountCurrencies bools, IBoolVector boolVector)
	{
		int index;
		// Enum.GetValues gives every declared member, ordered by the members' unsigned values.
		// Each member's numeric value is passed to change as a uint index.
		AmountCurrency[] members = (AmountCurrency[])System.Enum.GetValues(typeof(AmountCurrency));
		index = 0;
		// A do-while would touch members[0] even when the array is empty, so this guard skips the
		// loop for an enum with no members.
		if (0 < members.Length)
		{
			do
			{
				AmountCurrency amountCurrency = members[index];
				boolVector.change((uint)amountCurrency, bools[amountCurrency]);
				index++;
			} while (index < members.Length);
		}
	}

	/// <summary>
	/// Same read pattern as ToAmountCurrencies, for AmountAncientCurrency.
	/// </summary>
	internal static AmountAncientCurrencies ToAmountAncientCurrencies(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		AmountAncientCurrencies result = new AmountAncientCurrencies();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				boolPair = (BoolPair)enumerator.Current;
				result[(AmountAncientCurrency)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Same write pattern as CopyAmountCurrencies, for AmountAncientCurrency.
	/// </summary>
	internal static void CopyAmountAncientCurrencies(AmountAncientCurrencies bools, IBoolVector boolVector)
	{
		int index;
		AmountAncientCurrency[] members = (AmountAncientCurrency[])System.Enum.GetValues(typeof(AmountAncientCurrency));
		index = 0;
		if (0 < members.Length)
		{
			do
			{
				AmountAncientCurrency amountAncientCurrency = members[index];
				boolVector.change((uint)amountAncientCurrency, bools[amountAncientCurrency]);
				index++;
			} while (index < members.Length);
		}
	}

	/// <summary>
	/// Same read pattern as ToAmountCurrencies, for AmountInputFormat.
	/// </summary>
	internal static AmountInputFormats ToAmountInputFormats(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		AmountInputFormats result = new AmountInputFormats();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				boolPair = (BoolPair)enumerator.Current;
				result[(AmountInputFormat)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Same write pattern as CopyAmountCurrencies, for AmountInputFormat.
	/// </summary>
	internal static void CopyAmountInputFormats(AmountInputFormats bools, IBoolVector boolVector)
	{
		int index;
		AmountInputFormat[] members = (AmountInputFormat[])System.Enum.GetValues(typeof(AmountInputFormat));
		index = 0;
		if (0 < members.Length)
		{
			do
			{
				AmountInputFormat amountInputFormat = members[index];
				boolVector.change((uint)amountInputFormat, bools[amountInputFormat]);
				index++;
			} while (index < members.Length);
		}
	}

	/// <summary>
	/// Same read pattern as ToAmountCurrencies, for PatchcodeType.
	/// </summary>
	internal static PatchcodeTypes ToPatchcodeTypes(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		PatchcodeTypes result = new PatchcodeTypes();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				boolPair = (BoolPair)enumerator.Current;
				result[(PatchcodeType)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Same write pattern as CopyAmountCurrencies, for PatchcodeType.
	/// </summary>
	internal static void CopyPatchcodeTypes(PatchcodeTypes bools, IBoolVector boolVector)
	{
		int index;
		PatchcodeType[] members = (PatchcodeType[])System.Enum.GetValues(typeof(PatchcodeType));
		index = 0;
		if (0 < members.Length)
		{
			do
			{
				PatchcodeType patchcodeType = members[index];
				boolVector.change((uint)patchcodeType, bools[patchcodeType]);
				index++;
			} while (index < members.Length);
		}
	}

	/// <summary>
	/// Same read pattern as ToAmountCurrencies, for BarcodeType.
	/// </summary>
	internal static BarcodeTypes ToBarcodeTypes(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		BarcodeTypes result = new BarcodeTypes();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				boolPair = (BoolPair)enumerator.Current;
				result[(BarcodeType)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Same write pattern as CopyAmountCurrencies, for BarcodeType.
	/// </summary>
	internal static void CopyBarcodeTypes(BarcodeTypes bools, IBoolVector boolVector)
	{
		int index;
		BarcodeType[] members = (BarcodeType[])System.Enum.GetValues(typeof(BarcodeType));
		index = 0;
		if (0 < members.Length)
		{
			do
			{
				BarcodeType barcodeType = members[index];
				boolVector.change((uint)barcodeType, bools[barcodeType]);
				index++;
			} while (index < members.Length);
		}
	}

	/// <summary>
	/// Same read pattern as ToAmountCurrencies, for Barcode2DType.
	/// </summary>
	internal static Barcode2DTypes ToBarcode2DTypes(IBoolVector boolVector)
	{
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		BoolPair boolPair;
		Barcode2DTypes result = new Barcode2DTypes();
		enumerator = boolVector.GetEnumerator();
        try
		{
			while (enumerator.MoveNext())
			{
				boolPair = (BoolPair)enumerator.Current;
				result[(Barcode2DType)boolPair.Id] = boolPair.Value;
			}
		}
		finally
		{
			disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Same write pattern as CopyAmountCurrencies, for Barcode2DType.
	/// </summary>
	internal static void CopyBarcode2DTypes(Barcode2DTypes bools, IBoolVector boolVector)
	{
		int index;
		Barcode2DType[] members = (Barcode2DType[])System.Enum.GetValues(typeof(Barcode2DType));
		index = 0;
		if (0 < members.Length)
		{
			do
			{
				Barcode2DType barcode2DType = members[index];
				boolVector.change((uint)barcode2DType, bools[barcode2DType]);
				index++;
			} while (index < members.Length);
		}
	}
    
    /// <summary>
    /// Turns a managed wrapper into its native ImageSizeOperator pointer. A null wrapper throws
    /// NullPointerException, and a wrapper whose handle is zero throws InvalidBOException, so
    /// callers never get a null pointer back.
    /// </summary>
    internal unsafe static ImageSizeOperator* ehq(ObjectImpl pInterface)
	{
		if (pInterface == null)
		{
			throw new NullPointerException();
		}
		ImageSizeOperator* ptr = (ImageSizeOperator*)pInterface.GetHandle();
		if (null == ptr)
		{
			throw new InvalidBOException();
		}
		return ptr;
	}

	/// <summary>
	/// Looks up a child by luid in two steps: fbi is applied to the parent node, epk is called with
	/// that result and the luid, and the pointer it returns is cast to Size.
	/// </summary>
	internal unsafe static idskernel.Size* ehr(idskernel.Node* pParent, uint luid)
	{
		return (idskernel.Size*)epk(fbi(pParent), luid);
	}

	/// <summary>
	/// Passes straight through to ejc, so it is true only when the string's stored length equals
	/// the null-terminated text's length and every character matches.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool eht(std.bf* _Left, char* _Right)
	{
		return ejc(_Left, _Right);
	}

	/// <summary>
	/// Applies the same null and zero-handle checks as ehq, then returns the handle as an
	/// OcrDetails pointer.
	/// </summary>
	internal unsafe static ocrengines.OcrDetails* ehu(ObjectImpl pInterface)
	{
		if (pInterface == null)
		{
			throw new NullPointerException();
		}
		ocrengines.OcrDetails* ptr = (ocrengines.OcrDetails*)pInterface.GetHandle();
		if (null == ptr)
		{
			throw new InvalidBOException();
		}
		return ptr;
	}

	/// <summary>
	/// Applies the same two checks as ehq, then returns the handle as a ValueDetails pointer.
	/// </summary>
	internal unsafe static ocrengines.ValueDetails* ehv(ObjectImpl pInterface)
	{
		if (pInterface == null)
		{
			throw new NullPointerException();
		}
		ocrengines.ValueDetails* ptr = (ocrengines.ValueDetails*)pInterface.GetHandle();
		if (null == ptr)
		{
			throw new InvalidBOException();
		}
		return ptr;
	}

	/// <summary>
	/// Sets the first three 4-byte words of b to zero and returns b. The tag and _Val1 are never
	/// read.
	/// </summary>
	internal unsafe static std.wi* ehw(std.wi* b, std._One_then_variadic_args_t __unnamed000, std.vw* _Val1)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 0;
		return b;
	}

	/// <summary>
	/// Passes the source range, the destination and b (reinterpreted as a vw pointer) to ejh, and
	/// returns whatever destination pointer ejh returns.
	/// </summary>
	internal unsafe static ocrengines.CharPosCompact* ehx(std.sr* b, ocrengines.CharPosCompact* _First, ocrengines.CharPosCompact* _Last, ocrengines.CharPosCompact* _Dest)
	{
		return ejh(_First, _Last, _Dest, (std.vw*)b);
	}

	/// <summary>
	/// Gives back its argument unchanged.
	/// </summary>
	internal unsafe static std.sw* ehy(std.sw* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Sets the first three 4-byte words of b to zero and returns b, just as ehw does. The tag is
	/// not used.
	/// </summary>
	internal unsafe static std.xd* ehz(std.xd* b, std._Zero_then_variadic_args_t _Tag)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 0;
		return b;
	}

	internal unsafe static std.tc* eia(std.tc* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Sets only the first two 4-byte words of b to zero, which is 8 bytes in total, unlike the 12
	/// bytes cleared by ehz.
	/// </summary>
	internal unsafe static std.xg* eib(std.xg* b, std._Zero_then_variadic_args_t _Tag)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static std.ep* eic(std.ep* _Val)
	{
		return _Val;
	}

	internal unsafe static std.bf* eid(std.bf* _Val)
	{
		return _Val;
	}

	internal unsafe static std.es* eie(std.es* _Arg)
	{
		return _Arg;
	}

    /// <summary>
    /// Takes no action; both arguments are ignored.
    /// </summary>
    internal unsafe static void eif(std.wj* _Left, std.wj* _Right)
	{
	}

	/// <summary>
	/// Builds a default forward_iterator_tag and passes it to ejk along with the range, so the
	/// overload taken is the one for forward iterators.
	/// </summary>
	internal unsafe static void eig(std.sw* b, ManagedOperators.CharDescription* _First, ManagedOperators.CharDescription* _Last)
	{
		std.forward_iterator_tag category = default(std.forward_iterator_tag);
		ejk(b, _First, _Last, category);
	}

	internal unsafe static ManagedOperators.CharDescription* eih(ManagedOperators.CharDescription** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Copies the pointer value stored at _Val into the slot at _Obj. It copies only the pointer
	/// and does not copy the node it points to.
	/// </summary>
	internal unsafe static void eii(std.wp** _Obj, std.wp** _Val)
	{
		*_Obj = *_Val;
	}

	/// <summary>
	/// Frees the node as a block of 12 bytes, the same node size that ekh frees. The allocator
	/// argument is not used.
	/// </summary>
	internal unsafe static void eik(std.wo* _Al, std.wp* _Ptr)
	{
		delete((void*)_Ptr, 12u);
	}

	internal unsafe static void eil(std.wo* _Left, std.wo* _Right)
	{
	}

	internal unsafe static void eim(std.tc* b, std.bm _First, std.bm _Last)
	{
		ejq(b, _First, _Last);
	}

	internal unsafe static std.bm* ein(std.bm* _It)
	{
		return _It;
	}

	internal unsafe static void eio(std.es* _Left, std.es* _Right)
	{
	}

	internal unsafe static void eip(char** _Obj, char** _Val)
	{
		*_Obj = *_Val;
	}

	/// <summary>
	/// Turns an element count into a byte count for 60-byte elements. The limit keeps the product
	/// inside uint range: 71582788 × 60 = 4,294,967,280, which is no more than 4,294,967,295. csv
	/// is called for larger counts, and if csv returns, the multiplication still runs.
	/// </summary>
	internal static uint eir(uint _Count)
	{
		if (_Count > 71582788u)
		{
			csv();
		}
		return _Count * 60u;
	}

	internal unsafe static void eis(ManagedOperators.CharDescription* _First, ManagedOperators.CharDescription* _Last, std.wj* _Al)
	{
	}

	/// <summary>
	/// Does the same overflow check as eir, but for 12-byte elements: 357913941 × 12 =
	/// 4,294,967,292, which still fits in a uint.
	/// </summary>
	internal static uint eit(uint _Count)
	{
		if (_Count > 357913941u)
		{
			csv();
		}
		return _Count * 12u;
	}

	internal unsafe static std.ep* eiu(std.ep* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Sets three 4-byte words of b to zero, which is 12 bytes in total.
	/// </summary>
	internal unsafe static std.yc* eiw(std.yc* b)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 0;
		return b;
	}

	internal unsafe static std.yd* eix(std.yd* b)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 0;
		return b;
	}

	internal unsafe static std.wj* eiy(std.wj* b)
	{
		return b;
	}

	/// <summary>
	/// Sets two 4-byte words of b to zero, which is 8 bytes in total, and returns b.
	/// </summary>
	internal unsafe static std.xc* eiz(std.xc* b)
	{
		*(int*)b = 0;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	internal unsafe static std.wo* ejb(std.wo* b)
	{
		return b;
	}

	/// <summary>
	/// Checks whether a string structure holds exactly the given null-terminated text. Both the
	/// length and every character must match, so a prefix match is not enough.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ejc(std.bf* str, char* _Ptr)
	{
		// Counts the characters up to the terminator, so for "abc" the value of length becomes 3.
		char* end = _Ptr;
		while (*end != '\0')
		{
			end++;
		}
		int length = (int)(end - _Ptr);
		char* data = (char*)str;
		// The field at offset 20 picks where the characters live. If it is 8 or more, the first
		// word is a pointer to them; otherwise they are stored inside the structure from offset 0.
		if (*(uint*)((byte*)str + 20) >= 8u)
		{
			data = *(char**)str;
		}
		uint size = *(uint*)((byte*)str + 16);
		// The lengths are compared first, so ejd is only reached when the sizes match. Because the
		// comparison is counted, it cannot run past the end of either buffer.
		return (int)size == length && ejd(data, _Ptr, size) == 0;
	}

	/// <summary>
	/// Compares _Count characters in order and returns at the first one that differs: for "ab"
	/// against "ac" it gets -1, and for "ac" against "ab" it gets 1. A count of zero returns 0
	/// straight away. Characters are compared as unsigned 16-bit values.
	/// </summary>
	internal unsafe static int ejd(char* _First1, char* _First2, uint _Count)
	{
		for (; _Count > 0u; _Count--, _First1++, _First2++)
		{
			if (*_First1 != *_First2)
			{
				return *_First1 < *_First2 ? -1 : 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Maps a native object to the managed interface registered for id. A null object returns null,
	/// but a lookup that finds nothing throws, so null only ever means the input was null.
	/// </summary>
	internal unsafe static IObject edz(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		// eor finds the holder for this id, and the managed object is then read through ctr from
		// the field 20 bytes into that holder.
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			// A plain cast is used, so a holder whose object does not implement IObject throws
			// InvalidCastException instead of returning null.
			return (IObject)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	/// <summary>
	/// Uses the same lookup and the same null and exception rules as edz, and casts the result to
	/// INode.
	/// </summary>
	internal unsafe static INode eea(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (INode)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IClassContext eef(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IClassContext)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IFactory eeg(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IFactory)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static RasterEnumeratorImpl eev(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (RasterEnumeratorImpl)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	/// <summary>
	/// Follows the edz pattern and returns IBoolVector, which has the type that ToAmountCurrencies
	/// and the other readers accept.
	/// </summary>
	internal unsafe static IBoolVector efe(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IBoolVector)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static ILibrary efk(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (ILibrary)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IWorkItem efq(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IWorkItem)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static ISelector efr(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (ISelector)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IProject egg(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IProject)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	/// <summary>
	/// Same lookup as edz, cast to IDrabeTixOperator.
	/// </summary>
	internal unsafe static IDrabeTixOperator egk(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IDrabeTixOperator)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static ISettings egl(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (ISettings)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IBox egr(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IBox)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IToolkitOperator egv(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IToolkitOperator)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static ILinkField egy(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (ILinkField)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IResourceDatabase eha(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IResourceDatabase)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IVersionDatabase ehb(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IVersionDatabase)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IFileDatabase ehc(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IFileDatabase)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static IApplication ehd(idskernel.Object* pObject, idskernel.IIMId* id)
	{
		if (pObject == null)
		{
			return null;
		}
		InterfaceHolder* ptr = (InterfaceHolder*)eor(pObject, id);
		if (ptr != null)
		{
			return (IApplication)ctr((hi*)((byte*)ptr + 20));
		}
		throw new InvalidInterfaceObjectException();
	}

	internal unsafe static std.vw* ejg(std.vw* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ocrengines.CharPosCompact* eji(ocrengines.CharPosCompact** _It)
	{
		return *_It;
	}

	internal unsafe static void ejj(ManagedOperators.CharDescription** _First, ManagedOperators.CharDescription** _Last)
	{
	}

	internal unsafe static std.wp** ejl(std.wp** _Val)
	{
		return _Val;
	}

	internal unsafe static void* ejm(std.wp** _It)
	{
		return _It;
	}

	internal unsafe static std.wp** ejn(std.wp** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ejo(std.wo* _Al, std.wp* _Ptr)
	{
		delete((void*)_Ptr, 12u);
	}

	internal unsafe static void ejp(std.wp** _Obj)
	{
	}

	internal unsafe static char** ejr(char** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ocrengines.CharPosCompact* ejs(ocrengines.CharPosCompact* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Works like ejc, except both lengths are given by the caller; no terminator is searched for,
	/// so embedded null characters are compared like any other character.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool eju(char* _Left, uint _Left_size, char* _Right, uint _Right_size)
	{
		return _Left_size == _Right_size && ejd(_Left, _Right, _Left_size) == 0;
	}

	/// <summary>
	/// Stores the allocator pointer in the first word and zero in the second.
	/// </summary>
	internal unsafe static std.yy* ejw(std.yy* b, std.wo* _Al_)
	{
		*(std.wo**)b = _Al_;
		*(int*)((byte*)b + 4) = 0;
		return b;
	}

	/// <summary>
	/// Copies the end pointer (offset 4) over the start pointer (offset 0) and returns it. After
	/// this, start and end are equal again at the last constructed position.
	/// </summary>
	internal unsafe static ocrengines.CharPosCompact* ejx(std.yz* b)
	{
		ocrengines.CharPosCompact* last = *(ocrengines.CharPosCompact**)((byte*)b + 4);
		*(ocrengines.CharPosCompact**)b = last;
		return last;
	}

	/// <summary>
	/// Sets up a fill cursor in which start and end both point at _Dest and the allocator is kept
	/// at offset 8. ekr then moves the end forward as elements are built, and ejx records the end
	/// reached.
	/// </summary>
	internal unsafe static std.yz* ejz(std.yz* b, ocrengines.CharPosCompact* _Dest, std.vw* _Al_)
	{
		*(ocrengines.CharPosCompact**)b = _Dest;
		*(ocrengines.CharPosCompact**)((byte*)b + 4) = _Dest;
		*(std.vw**)((byte*)b + 8) = _Al_;
		return b;
	}

	/// <summary>
	/// Reads the byte at offset 4 and treats any value other than zero as true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool eka(std.hh.sentry* b)
	{
		return *((byte*)b + 4) != 0;
	}

	/// <summary>
	/// Two iterators count as equal when their first 4-byte words match, which means they point at
	/// the same node.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ekd(std.bm* b, std.bm* _Right)
	{
		return *(int*)b == *(int*)_Right;
	}

	/// <summary>
	/// Follows the node pointer stored in the iterator and returns the address 8 bytes into that
	/// node as an int pointer.
	/// </summary>
	internal unsafe static int* ekf(std.bm* b)
	{
		return (int*)(*(byte**)b + 8);
	}

	/// <summary>
	/// Takes the nodes from _First up to, but not including, _Last out of a doubly linked list and
	/// frees them. For an empty range it returns _Last and leaves everything unchanged.
	/// </summary>
	internal unsafe static std.wp* ekh(std.tc* b, std.wp* _First, std.wp* _Last)
	{
		if (_First == _Last)
		{
			return _Last;
		}
		// Offset 4 in each node is the link to the previous node and offset 0 is the link to the
		// next one. The neighbours are joined before anything is freed, so the list stays
		// consistent while the loop deletes nodes.
		std.wp* previous = *(std.wp**)((byte*)_First + 4);
		*(std.wp**)previous = _Last;
		*(std.wp**)((byte*)_Last + 4) = previous;
		uint count = 0u;
		std.wp* next;
		// The next link is read before each node is deleted, because the memory cannot be read
		// after delete. For example, erasing two nodes runs the loop twice and ends when next
		// reaches _Last.
		do
		{
			next = *(std.wp**)_First;
			delete((void*)_First, 12u);
			_First = next;
			count++;
		} while (next != _Last);
		*(int*)((byte*)b + 4) -= (int)count;
		return _Last;
	}

	/// <summary>
	/// Points begin and end at fresh storage for _Newcapacity 24-byte elements, leaving the buffer
	/// empty. The capacity end goes at offset 8, for example 10 elements put it 240 bytes past the
	/// start.
	/// </summary>
	internal unsafe static void ekl(std.sw* b, uint _Newcapacity)
	{
		ManagedOperators.CharDescription* ptr = ekq((std.wj*)b, _Newcapacity);
		*(ManagedOperators.CharDescription**)b = ptr;
		*(ManagedOperators.CharDescription**)((byte*)b + 4) = ptr;
		*(ManagedOperators.CharDescription**)((byte*)b + 8) = (ManagedOperators.CharDescription*)((byte*)ptr + (int)_Newcapacity * 24);
	}

	/// <summary>
	/// Chooses the next capacity by adding half of the current one to it. For example, capacity 10
	/// becomes 15; if _Newsize is 20, the result is 20 instead.
	/// </summary>
	internal unsafe static uint ekm(std.sw* b, uint _Newsize)
	{
		uint capacity = (uint)((*(int*)((byte*)b + 8) - *(int*)b) / 24);
		uint half = capacity >> 1;
		// The check is written as a subtraction so that capacity + half cannot overflow; if
		// growing would go past the limit, the limit itself is returned.
		if (capacity > 178956970u - half)
		{
			return 178956970u;
		}
		uint grown = half + capacity;
		return grown >= _Newsize ? grown : _Newsize;
	}

	/// <summary>
	/// Gives the same fixed maximum element count that ekq and ekm enforce; b is not used.
	/// </summary>
	internal unsafe static uint ekn(std.sw* b)
	{
		return 178956970u;
	}

	/// <summary>
	/// Reads the capacity as the bytes between begin and capacity end divided by 24, for example
	/// 480 bytes gives 20.
	/// </summary>
	internal unsafe static uint eko(std.sw* b)
	{
		return (uint)((*(int*)((byte*)b + 8) - *(int*)b) / 24);
	}

	internal unsafe static uint ekp(std.wj* _Al)
	{
		return 178956970u;
	}

	/// <summary>
	/// Allocates room for _Count 24-byte elements. The limit keeps the byte count within uint
	/// range: 178956970 × 24 = 4,294,967,280.
	/// </summary>
	internal unsafe static ManagedOperators.CharDescription* ekq(std.wj* b, uint _Count)
	{
		if (_Count > 178956970u)
		{
			csv();
		}
		uint byteCount = _Count * 24u;
		void* result;
		// Large requests use a separate allocation path from small ones: 200 elements (4800 bytes)
		// go to csi, 10 elements (240 bytes) go to @new, and zero elements give null without
		// allocating anything.
		if (byteCount >= 4096u)
		{
			result = csi(byteCount);
		}
		else if (byteCount != 0u)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (ManagedOperators.CharDescription*)result;
	}

	/// <summary>
	/// eaj is called with the cursor's current end and e, and the end then moves 60 bytes forward
	/// to the next free slot.
	/// </summary>
	internal unsafe static void ekr(std.yz* b, ocrengines.CharPosCompact* e)
	{
		eaj(*(ocrengines.CharPosCompact**)((byte*)b + 4), e);
		*(int*)((byte*)b + 4) += 60;
	}

	/// <summary>
	/// Calls ell with b, the list data and the first word read from that list data.
	/// </summary>
	internal unsafe static void eks(std.yy* b, std.xc* _List_data)
	{
		ell(b, _List_data, *(int*)_List_data);
	}

	/// <summary>
	/// Counts the elements between two pointers by dividing the byte distance by 24, for example 72
	/// bytes gives 3.
	/// </summary>
	internal unsafe static int ekt(ManagedOperators.CharDescription* _First, ManagedOperators.CharDescription* _Last)
	{
		return (int)(((byte*)_Last - (byte*)_First) / 24);
	}

	/// <summary>
	/// Moves forward by _Off elements of 24 bytes each; a negative offset moves backward.
	/// </summary>
	internal unsafe static ManagedOperators.CharDescription* eku(ManagedOperators.CharDescription* _First, int _Off)
	{
		return (ManagedOperators.CharDescription*)((byte*)_First + _Off * 24);
	}

	/// <summary>
	/// Passes the range, the destination and b (reinterpreted as an allocator) to eln, and returns
	/// the destination pointer eln gives back.
	/// </summary>
	internal unsafe static ManagedOperators.CharDescription* ekw(std.sw* b, ManagedOperators.CharDescription* _First, ManagedOperators.CharDescription* _Last, ManagedOperators.CharDescription* _Dest)
	{
		return eln(_First, _Last, _Dest, (std.wj*)b);
	}

	internal unsafe static int* ekx(int* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Takes no action; both arguments are ignored.
	/// </summary>
	internal unsafe static void eky(std.wo* __unnamed000, int* _Ptr)
	{
	}
}
