/*
 * Bridges structs with a fixed byte layout to managed objects. Description wrappers keep an int at
 * offset 8, which ajr resolves to a managed description whose properties the getters and setters
 * read or write, converting millimetres and tenths where needed. Work-item wrappers keep a
 * GCHandle, stored as an int at offset 8, that must be created by AllocHandle, filled by
 * SetHandleTarget, read while live, and released once by FreeHandle. Vector records are three ints
 * (first, last, end) that are zeroed on construction, filled in place while capacity remains, and
 * moved by taking the source's pointers and zeroing them. Every stored pointer is an int, so the
 * offsets hold only for 4-byte pointers.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Positive pitches are millimetres and come back as rounded tenths, so 2.54 gives 25. Zero and
	/// negative values skip conversion and are truncated toward zero, so -1.7 gives -1.
	/// </summary>
	internal static unsafe int GetMachinetypePitch(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		double pitch = (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).MachinetypePitch;
		if (pitch > 0d)
		{
			return MillimetersToTenths(pitch);
		}
		return (int)pitch;
	}

	/// <summary>
	/// Mirrors GetMachinetypePitch: a positive input such as 25 is stored as 2.5 mm, and zero or
	/// negative inputs are stored unchanged as doubles.
	/// </summary>
	internal static unsafe void SetMachinetypePitch(RsoApiWrapper.CRsoTextFieldDescription* c, int pitch)
	{
		RsoApi.RsoTextFieldDescription description = ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription;
		double value;
		if (pitch > 0)
		{
			value = TenthsToMillimeters(pitch);
		}
		else
		{
			value = pitch;
		}
		description.MachinetypePitch = value;
	}

	internal static unsafe int GetHandprintMinConfidence(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).HandprintMinConfidence;
	}

	internal static unsafe void SetHandprintMinConfidence(RsoApiWrapper.CRsoTextFieldDescription* c, int minConf)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).HandprintMinConfidence = minConf;
	}

	internal static unsafe int GetMachinetypeMinConfidence(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).MachinetypeMinConfidence;
	}

	internal static unsafe void SetMachinetypeMinConfidence(RsoApiWrapper.CRsoTextFieldDescription* c, int minConf)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).MachinetypeMinConfidence = minConf;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetBoundaryHandling(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).BounderyHandling;
	}

	internal static unsafe void SetBoundaryHandling(RsoApiWrapper.CRsoTextFieldDescription* c, [MarshalAs(UnmanagedType.U1)] bool boundaryHandling)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).BounderyHandling = boundaryHandling;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetUseLogicalContext(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).UseLogicalContext;
	}

	internal static unsafe void SetUseLogicalContext(RsoApiWrapper.CRsoTextFieldDescription* c, [MarshalAs(UnmanagedType.U1)] bool useLogicalContext)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).UseLogicalContext = useLogicalContext;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetUseTrigrams(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).UseTrigrams;
	}

	internal static unsafe void SetUseTrigrams(RsoApiWrapper.CRsoTextFieldDescription* c, [MarshalAs(UnmanagedType.U1)] bool useTrigrams)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).UseTrigrams = useTrigrams;
	}

	/// <summary>
	/// The uint at offset 20 picks where the characters live. At 8 or more, the first field holds a
	/// pointer to the text. Below 8, the characters sit inline at the start of the struct. In both
	/// cases the text must be zero-terminated, because new string(char*) reads up to the first
	/// '\0'.
	/// </summary>
	internal static unsafe void SetDictionaryFileName(RsoApiWrapper.CRsoTextFieldDescription* c, std.ei* dictionaryFileName)
	{
		RsoApi.RsoTextFieldDescription description = ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription;
		char* text = (char*)dictionaryFileName;
		if (*(uint*)((byte*)dictionaryFileName + 20) >= 8u)
		{
			text = *(char**)dictionaryFileName;
		}
		description.DictionaryFileName = new string(text);
	}

	internal static unsafe RsoApiWrapper.ETextProcessingMode GetTextMode(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).ETextMode;
	}

	internal static unsafe void SetTextMode(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.ETextProcessingMode eTextMode)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).ETextMode = eTextMode;
	}

	internal static unsafe RsoApiWrapper.LineImagesProduceMode GetLineImagesMode(RsoApiWrapper.CRsoTextFieldDescription* c)
	{
		return (ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).LineImagesMode;
	}

	internal static unsafe void SetLineImagesMode(RsoApiWrapper.CRsoTextFieldDescription* c, RsoApiWrapper.LineImagesProduceMode lineImagesMode)
	{
		(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoTextFieldDescription).LineImagesMode = lineImagesMode;
	}

	/// <summary>
	/// Returns _Where unchanged and ignores size, so construction happens in storage the caller
	/// already owns.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where, q.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Uses the same inline-or-pointer text extraction as SetDictionaryFileName and stores the text
	/// as given, without touching the file system.
	/// </summary>
	internal static unsafe void SetProjectString(RsoApiWrapper.CRsoFromStringFieldDescription* c, std.ei* projectFilePath)
	{
		RsoApi.RsoFromStringFieldDescription description = ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoFromStringFieldDescription;
		char* text = (char*)projectFilePath;
		if (*(uint*)((byte*)projectFilePath + 20) >= 8u)
		{
			text = *(char**)projectFilePath;
		}
		description.ProjectString = new string(text);
	}

	/// <summary>
	/// ProjectString is replaced only when the path is non-empty and names an existing file;
	/// otherwise the description keeps its previous value. The project is loaded, made absolute,
	/// and serialized with ToString before it is stored.
	/// </summary>
	internal static unsafe void SetProjectFilePath(RsoApiWrapper.CRsoFromStringFieldDescription* c, std.ei* projectFilePath)
	{
		char* text = (char*)projectFilePath;
		if (*(uint*)((byte*)projectFilePath + 20) >= 8u)
		{
			text = *(char**)projectFilePath;
		}
		string path = new string(text);
		if (!string.IsNullOrEmpty(path) && File.Exists(path))
		{
			RecoStar.PProject project = RecoStar.PProject.LoadFromFile(path);
			project.MakeAbsolute();
			string projectString = project.ToString();
			(ajr(*(int*)((byte*)c + 8)) as RsoApi.RsoFromStringFieldDescription).ProjectString = projectString;
		}
	}

	internal static unsafe void* @new(uint size, void* _Where, ae.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Reads four consecutive ints in tenths and divides each by 10, so a stored 125 becomes 12.5
	/// in the rectangle.
	/// </summary>
	internal static unsafe RectangleF GeoToRectangle(LF_GEO* geom)
	{
		int* values = (int*)geom;
		return new RectangleF((float)(values[0] / 10d), (float)(values[1] / 10d), (float)(values[2] / 10d), (float)(values[3] / 10d));
	}

	internal static unsafe PointF PointToPointF(RsoApiWrapper.RsoPoint* point)
	{
		float x = *(float*)point / 10f;
		float y = *((float*)point + 1) / 10f;
		return new PointF(x, y);
	}

	/// <summary>
	/// Math.Round rounds midpoints to even, so 0.25 mm gives 2 tenths and 0.35 mm gives 4.
	/// </summary>
	internal static int MillimetersToTenths(double coordMM)
	{
		return (int)Math.Round(coordMM * 10d);
	}

	internal static double TenthsToMillimeters(int coord10thMM)
	{
		return coord10thMM / 10d;
	}

	/// <summary>
	/// 254 is the number of tenths of a millimetre in one inch, so with resol in pixels per inch,
	/// 300 pixels at 300 gives 254. A resol of 0 yields infinity or NaN rather than an exception.
	/// </summary>
	internal static double PixelsToTenths(double coordPixel, int resol)
	{
		return coordPixel * 254d / resol;
	}

	/// <summary>
	/// Computes in double and narrows the result to float at the end.
	/// </summary>
	internal static float PixelsToTenths(float coordPixel, int resol)
	{
		return (float)(coordPixel * 254d / (float)resol);
	}

	/// <summary>
	/// Maps a 0–255 scale to 0–100 percent: 255 gives 100, and 128 gives 50.196, which rounds to
	/// 50.
	/// </summary>
	internal static int ConfidenceToPercent(int recostarConfidence)
	{
		return (int)Math.Round(recostarConfidence / 2.55);
	}

	internal static int RoundToInt(double val)
	{
		return (int)Math.Round(val);
	}

	internal static unsafe std.eh* AppendString(std.eh* c, sbyte* _Ptr)
	{
		return aux(c, _Ptr, StringLength(_Ptr));
	}

	/// <summary>
	/// Same inline-or-pointer rule as the wide readers, but the threshold is 16 because these
	/// characters take one byte each.
	/// </summary>
	internal static unsafe sbyte* GetCString(std.gp* c)
	{
		sbyte* text = (sbyte*)c;
		if (*(uint*)((byte*)c + 20) >= 16u)
		{
			text = *(sbyte**)c;
		}
		return text;
	}

	/// <summary>
	/// Counts bytes up to the first zero byte; an empty string gives 0.
	/// </summary>
	internal static unsafe uint StringLength(sbyte* _First)
	{
		sbyte* end = _First;
		while (*end != 0)
		{
			end++;
		}
		return (uint)(end - _First);
	}

	/// <summary>
	/// Uses memmove, so the two ranges may overlap.
	/// </summary>
	internal static unsafe sbyte* CopyChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}

	internal static unsafe std.gv* Self(std.gv* c)
	{
		return c;
	}

	internal static unsafe void* @new(uint size, void* _Where, f.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Writes each swapped pair into pImgDataLine, so bytes 12 34 become 34 12. The output must not
	/// alias the input: index+1 is written first, which would overwrite the byte that index still
	/// needs.
	/// </summary>
	internal static unsafe void SwapBytePairs(byte* pImgDataLine, byte* pPixImageLine, int BytesPerLine)
	{
		for (int index = 0; index < BytesPerLine; index += 2)
		{
			pImgDataLine[index + 1] = pPixImageLine[index];
			pImgDataLine[index] = pPixImageLine[index + 1];
		}
	}

	/// <summary>
	/// Writes _N copies of _C and returns the start; an _N of 0 writes nothing.
	/// </summary>
	internal static unsafe char* wmemset(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
	{
		char* ptr = _S;
		while (_N > 0u)
		{
			*ptr = _C;
			ptr++;
			_N--;
		}
		return _S;
	}

	internal static unsafe RsoApiWrapper.RsoZone* ConstructZone(RsoApiWrapper.RsoZone* c, float Left, float Top, float Width, float Height)
	{
		apa(c, Left, Top, Width, Height);
		return c;
	}

	/// <summary>
	/// Zeroes the leading int, passes an all-zero zone at offset 4 to apa, and zeroes the three-int
	/// record at offset 20. That record is the one DestroyGeoWordResult later hands to ayq.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoGeoWordResult* ConstructGeoWordResult(RsoApiWrapper.RsoGeoWordResult* c)
	{
		*(int*)c = 0;
		apa((RsoApiWrapper.RsoZone*)((byte*)c + 4), 0f, 0f, 0f, 0f);
		int* words = (int*)((byte*)c + 20);
		words[0] = 0;
		words[1] = 0;
		words[2] = 0;
		return c;
	}

	/// <summary>
	/// Disposes only the embedded record at offset 20; the leading int and the zone need no
	/// teardown here.
	/// </summary>
	internal static unsafe void DestroyGeoWordResult(RsoApiWrapper.RsoGeoWordResult* c)
	{
		ayq((std.lg*)((byte*)c + 20));
	}

	internal static unsafe RsoApiWrapper.RsoLogWordResult* ConstructLogWordResult(RsoApiWrapper.RsoLogWordResult* c)
	{
		apa((RsoApiWrapper.RsoZone*)((byte*)c + 4), 0f, 0f, 0f, 0f);
		int* chars = (int*)((byte*)c + 20);
		chars[0] = 0;
		chars[1] = 0;
		chars[2] = 0;
		return c;
	}

	internal static unsafe RecoStar.PTagWorkItem GetTagWorkItem(RsoApiWrapper.CTagWorkItem* c)
	{
		return GetHandleTargetConst((ms*)((byte*)c + 8));
	}

	internal static void FreeLineImages(int imageID)
	{
		RsoApiWrapper.DasiWriter.FreeLineImages(imageID);
	}

	internal static unsafe void SaveWorkItemToFile(RsoApiWrapper.CTagWorkItem* c, std.ei* path)
	{
		char* text = (char*)path;
		if (*(uint*)((byte*)path + 20) >= 8u)
		{
			text = *(char**)path;
		}
		GetHandleTarget((ms*)((byte*)c + 8)).SaveToFile(new string(text));
	}

	internal static unsafe void* GetWorkItemBytes(RsoApiWrapper.CTagWorkItem* c)
	{
		IntPtr bytes = GetHandleTarget((ms*)((byte*)c + 8)).Bytes;
		return bytes.ToPointer();
	}

	internal static unsafe int GetWorkItemByteCount(RsoApiWrapper.CTagWorkItem* c)
	{
		return GetHandleTarget((ms*)((byte*)c + 8)).ByteCount;
	}

	/// <summary>
	/// Runs in Image mode with the caller's OCR parameters, while ProcessResultOnDocument uses
	/// Result mode and passes null for them.
	/// </summary>
	internal static unsafe void ProcessImageOnDocument(RsoApiWrapper.CTagWorkItem* c, int imageId, RsoApiWrapper.ResultConversionParameters* @params, void* pOCRParam)
	{
		new RsoApiWrapper.DasiWriter(RsoApiWrapper.DasiWriterMode.Image).ProcessOnDocument(GetHandleTargetConst((ms*)((byte*)c + 8)), imageId, @params, pOCRParam);
	}

	internal static unsafe void ProcessResultOnDocument(RsoApiWrapper.CTagWorkItem* c, int resultId, RsoApiWrapper.ResultConversionParameters* @params)
	{
		new RsoApiWrapper.DasiWriter(RsoApiWrapper.DasiWriterMode.Result).ProcessOnDocument(GetHandleTargetConst((ms*)((byte*)c + 8)), resultId, @params, null);
	}

	/// <summary>
	/// Sets byte 2 of the caller's parameters to 1 before processing, and the change is still there
	/// after the call returns.
	/// </summary>
	internal static unsafe void ProcessOnLine(RsoApiWrapper.CTagWorkItem* c, int layLineId, int recoLineId, RsoApiWrapper.ResultConversionParameters* @params)
	{
		*((sbyte*)@params + 2) = 1;
		new RsoApiWrapper.DasiWriter().ProcessOnLine(GetHandleTargetConst((ms*)((byte*)c + 8)), layLineId, recoLineId, @params);
	}

	/// <summary>
	/// The record's first int is the stored result pointer; 0 reads back as null.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoResult* GetResult(mn* c)
	{
		return (RsoApiWrapper.RsoResult*)*(int*)c;
	}

	internal static unsafe RsoApiWrapper.RsoResult* GetResultConst(mn* c)
	{
		return (RsoApiWrapper.RsoResult*)*(int*)c;
	}

	internal static unsafe void AssignResult(mn* c, mn* p)
	{
		ayb(c, (RsoApiWrapper.RsoResult*)*(int*)p);
	}

	internal static unsafe void AssignResult(mn* c, RsoApiWrapper.RsoResult* p)
	{
		ayb(c, p);
	}

	internal static unsafe void ReleaseResult(mn* c)
	{
		ayc(c);
	}

	/// <summary>
	/// Clears the slot first. A non-null pData is passed to ack as a CRefCount and then stored;
	/// null is stored as 0 without that call.
	/// </summary>
	internal static unsafe mn* ConstructResultPointer(mn* c, RsoApiWrapper.RsoResult* pData)
	{
		*(int*)c = 0;
		if (pData != null)
		{
			ack((CRefCount*)pData);
		}
		*(int*)c = (int)pData;
		return c;
	}

	/// <summary>
	/// Rebuilds the GCHandle from the stored int. After FreeHandle the slot holds 0, and
	/// GCHandle.FromIntPtr then throws InvalidOperationException. A handle whose target was never
	/// set yields null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe RecoStar.PTagWorkItem GetHandleTarget(ms* c)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		return (RecoStar.PTagWorkItem)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe RecoStar.PTagWorkItem GetHandleTargetConst(ms* c)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		return (RecoStar.PTagWorkItem)handle.Target;
	}

	/// <summary>
	/// Changes the target of the existing handle in place, so the stored int stays valid and no new
	/// handle is allocated.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ms* SetHandleTarget(ms* c, RecoStar.PTagWorkItem t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		handle.Target = t;
		return c;
	}

	/// <summary>
	/// Zeroes the slot after freeing, so a later read throws instead of reusing a freed handle; a
	/// second call to free also throws.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeHandle(ms* c)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)c));
		handle.Free();
		*(int*)c = 0;
	}

	/// <summary>
	/// Allocates a normal handle with a null target and stores it as a 32-bit int. This must run
	/// before SetHandleTarget or any read of the handle.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe ms* AllocHandle(ms* c)
	{
		IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)c = handle.ToInt32();
		return c;
	}

	internal static unsafe void PushBack(std.mc* c, RsoApiWrapper.RsoSearchObjectResult* _Val)
	{
		awv(c, _Val);
	}

	internal static unsafe void DestroyVector(std.mc* c)
	{
		ayf(c);
	}

	/// <summary>
	/// An empty vector is three zero ints: first, last and end.
	/// </summary>
	internal static unsafe std.mc* ConstructVector(std.mc* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void PushBack(std.md* c, RsoApiWrapper.RsoBarCodeResult* _Val)
	{
		EmplaceBack(c, _Val);
	}

	/// <summary>
	/// When last differs from end there is spare capacity, so avr constructs the copy at last and
	/// last advances by one 48-byte element. When they are equal the vector is full, and azq
	/// receives the insertion position instead.
	/// </summary>
	internal static unsafe void EmplaceBack(std.md* c, RsoApiWrapper.RsoBarCodeResult* p)
	{
		int* last = (int*)((byte*)c + 4);
		if (*last != *(int*)((byte*)c + 8))
		{
			avr((RsoApiWrapper.RsoBarCodeResult*)*last, p);
			*last += 48;
		}
		else
		{
			azq(c, (RsoApiWrapper.RsoBarCodeResult*)*last, p);
		}
	}

	/// <summary>
	/// Skips the capacity check, so the caller must already know that last is before end.
	/// </summary>
	internal static unsafe void EmplaceBackUnchecked(std.md* c, RsoApiWrapper.RsoBarCodeResult* p)
	{
		avr((RsoApiWrapper.RsoBarCodeResult*)*(int*)((byte*)c + 4), p);
		*(int*)((byte*)c + 4) += 48;
	}

	internal static unsafe void DestroyVector(std.md* c)
	{
		ayi(c);
	}

	internal static unsafe std.md* ConstructVector(std.md* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void PushBack(std.me* c, RsoApiWrapper.RsoLineResult* _Val)
	{
		EmplaceBack(c, _Val);
	}

	/// <summary>
	/// Follows the same pattern as the barcode version, with 64-byte elements.
	/// </summary>
	internal static unsafe void EmplaceBack(std.me* c, RsoApiWrapper.RsoLineResult* p)
	{
		int* last = (int*)((byte*)c + 4);
		if (*last != *(int*)((byte*)c + 8))
		{
			avp((RsoApiWrapper.RsoLineResult*)*last, p);
			*last += 64;
		}
		else
		{
			azv(c, (RsoApiWrapper.RsoLineResult*)*last, p);
		}
	}

	internal static unsafe void EmplaceBackUnchecked(std.me* c, RsoApiWrapper.RsoLineResult* p)
	{
		avp((RsoApiWrapper.RsoLineResult*)*(int*)((byte*)c + 4), p);
		*(int*)((byte*)c + 4) += 64;
	}

	internal static unsafe void DestroyVector(std.me* c)
	{
		ayl(c);
	}

	internal static unsafe std.me* ConstructVector(std.me* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	/// <summary>
	/// The spare-capacity case goes to axl and the full case to baa, so any advance of last happens
	/// in those routines rather than here.
	/// </summary>
	internal static unsafe void PushBack(std.mf* c, RsoApiWrapper.RsoGeoWordResult* _Val)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axl(c, _Val);
		}
		else
		{
			baa(c, (RsoApiWrapper.RsoGeoWordResult*)last, _Val);
		}
	}

	internal static unsafe void EmplaceBack(std.mf* c, RsoApiWrapper.RsoGeoWordResult* p)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axl(c, p);
		}
		else
		{
			baa(c, (RsoApiWrapper.RsoGeoWordResult*)last, p);
		}
	}

	internal static unsafe void DestroyVector(std.mf* c)
	{
		ayo(c);
	}

	/// <summary>
	/// All three source fields are read into locals and zeroed before c is written. The source is
	/// left empty, so destroying both records does not release the storage twice. Passing the same
	/// record as c and _Right leaves it intact.
	/// </summary>
	internal static unsafe std.mf* MoveConstructVector(std.mf* c, std.mf* _Right)
	{
		int end = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		int last = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		int first = *(int*)_Right;
		*(int*)_Right = 0;
		*(int*)c = first;
		*(int*)((byte*)c + 4) = last;
		*(int*)((byte*)c + 8) = end;
		return c;
	}

	internal static unsafe std.mf* ConstructVector(std.mf* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void PushBack(std.lg* c, RsoApiWrapper.RsoLogWordResult* _Val)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axq(c, _Val);
		}
		else
		{
			bah(c, (RsoApiWrapper.RsoLogWordResult*)last, _Val);
		}
	}

	internal static unsafe void EmplaceBack(std.lg* c, RsoApiWrapper.RsoLogWordResult* p)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axq(c, p);
		}
		else
		{
			bah(c, (RsoApiWrapper.RsoLogWordResult*)last, p);
		}
	}

	internal static unsafe void DestroyVector(std.lg* c)
	{
		ayq(c);
	}

	internal static unsafe std.lg* ConstructVector(std.lg* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void PushBack(std.lq* c, RsoApiWrapper.RsoCharResult* _Val)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axv(c, _Val);
		}
		else
		{
			bal(c, (RsoApiWrapper.RsoCharResult*)last, _Val);
		}
	}

	internal static unsafe void EmplaceBack(std.lq* c, RsoApiWrapper.RsoCharResult* p)
	{
		int last = *(int*)((byte*)c + 4);
		if (last != *(int*)((byte*)c + 8))
		{
			axv(c, p);
		}
		else
		{
			bal(c, (RsoApiWrapper.RsoCharResult*)last, p);
		}
	}

	internal static unsafe std.lq* MoveConstructVector(std.lq* c, std.lq* _Right)
	{
		int end = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		int last = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		int first = *(int*)_Right;
		*(int*)_Right = 0;
		*(int*)c = first;
		*(int*)((byte*)c + 4) = last;
		*(int*)((byte*)c + 8) = end;
		return c;
	}

	internal static unsafe std.lq* ConstructVector(std.lq* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void PushBack(std.lu* c, RsoApiWrapper.RsoAltCharResult* _Val)
	{
		axy(c, _Val);
	}

	internal static unsafe std.lu* MoveConstructVector(std.lu* c, std.lu* _Right)
	{
		int end = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_Right + 8) = 0;
		int last = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_Right + 4) = 0;
		int first = *(int*)_Right;
		*(int*)_Right = 0;
		*(int*)c = first;
		*(int*)((byte*)c + 4) = last;
		*(int*)((byte*)c + 8) = end;
		return c;
	}

	/// <summary>
	/// Skips the release and copy when both pointers name the same string, which keeps
	/// self-assignment from releasing the source before it is copied.
	/// </summary>
	internal static unsafe std.ei* AssignString(std.ei* c, std.ei* _Right)
	{
		if (c != _Right)
		{
			afp(c);
			afr(c, _Right);
		}
		return c;
	}

	internal static unsafe std.mt* GetAllocator(std.mc* c)
	{
		return (std.mt*)c;
	}

	/// <summary>
	/// Has no body, so releasing a range of these elements does no per-element work.
	/// </summary>
	internal static unsafe void ReleaseRange(std.mc* c, RsoApiWrapper.RsoSearchObjectResult* _First, RsoApiWrapper.RsoSearchObjectResult* _Last)
	{
	}

	internal static unsafe std.mu* GetAllocator(std.md* c)
	{
		return (std.mu*)c;
	}

	internal static unsafe void ReleaseRange(std.md* c, RsoApiWrapper.RsoBarCodeResult* _First, RsoApiWrapper.RsoBarCodeResult* _Last)
	{
	}

	internal static unsafe std.mv* GetAllocator(std.me* c)
	{
		return (std.mv*)c;
	}

	internal static unsafe void ReleaseRange(std.me* c, RsoApiWrapper.RsoLineResult* _First, RsoApiWrapper.RsoLineResult* _Last)
	{
	}

	internal static unsafe std.mw* GetAllocator(std.mf* c)
	{
		return (std.mw*)c;
	}

	internal static unsafe void ReleaseRange(std.mf* c, RsoApiWrapper.RsoGeoWordResult* _First, RsoApiWrapper.RsoGeoWordResult* _Last)
	{
	}

	internal static unsafe void ReleaseRange(std.lg* c, RsoApiWrapper.RsoLogWordResult* _First, RsoApiWrapper.RsoLogWordResult* _Last)
	{
	}

	internal static unsafe void ReleaseRange(std.lq* c, RsoApiWrapper.RsoCharResult* _First, RsoApiWrapper.RsoCharResult* _Last)
	{
	}

	internal static unsafe void ReleaseRange(std.lu* c, RsoApiWrapper.RsoAltCharResult* _First, RsoApiWrapper.RsoAltCharResult* _Last)
	{
	}

	/// <summary>
	/// Writes _Count copies of _Ch and then a '\0' at index _Count, so the buffer needs room for
	/// _Count + 1 characters.
	/// </summary>
	internal static unsafe void FillAndTerminate(std.an.__l2.cx* c, char* _New_ptr, uint _Count, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		char* ptr = _New_ptr;
		for (uint remaining = _Count; remaining > 0u; remaining--)
		{
			*ptr = _Ch;
			ptr++;
		}
		_New_ptr[_Count] = '\0';
	}

	/// <summary>
	/// Has no self check, so the two arguments must be different strings.
	/// </summary>
	internal static unsafe void AssignString(std.ei* c, std.ei* _Right, std._Equal_allocators equalAllocators)
	{
		afp(c);
		afr(c, _Right);
	}

	internal static unsafe std.mt* GetAllocator(std.mx* c)
	{
		return (std.mt*)c;
	}

	internal static unsafe void DestroyRange(std.mc* c, RsoApiWrapper.RsoSearchObjectResult* _First, RsoApiWrapper.RsoSearchObjectResult* _Last)
	{
	}

	internal static unsafe std.mu* GetAllocator(std.my* c)
	{
		return (std.mu*)c;
	}

	internal static unsafe std.mv* GetAllocator(std.mz* c)
	{
		return (std.mv*)c;
	}

	internal static unsafe std.mw* GetAllocator(std.na* c)
	{
		return (std.mw*)c;
	}

	/// <summary>
	/// Steps through the range in 32-byte elements and disposes each element's record at offset 20,
	/// as DestroyGeoWordResult does. An empty range does nothing. The distance between the two
	/// pointers must be a multiple of 32, or the loop never reaches _Last.
	/// </summary>
	internal static unsafe void DestroyRange(std.mf* c, RsoApiWrapper.RsoGeoWordResult* _First, RsoApiWrapper.RsoGeoWordResult* _Last)
	{
		for (byte* word = (byte*)_First; word != (byte*)_Last; word += 32)
		{
			ayq((std.lg*)(word + 20));
		}
	}

	internal static unsafe std.mx* ConstructVector(std.mx* c, std._Zero_then_variadic_args_t args)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void Construct(std.mu* allocator, RsoApiWrapper.RsoBarCodeResult* _Ptr, RsoApiWrapper.RsoBarCodeResult* c)
	{
		avr(_Ptr, c);
	}

	internal static unsafe std.my* ConstructVector(std.my* c, std._Zero_then_variadic_args_t args)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe void Construct(std.mv* allocator, RsoApiWrapper.RsoLineResult* _Ptr, RsoApiWrapper.RsoLineResult* c)
	{
		avp(_Ptr, c);
	}

	internal static unsafe std.mz* ConstructVector(std.mz* c, std._Zero_then_variadic_args_t args)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal static unsafe std.mw* Self(std.mw* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the new pointer and returns the one it replaced.
	/// </summary>
	internal static unsafe RsoApiWrapper.RsoGeoWordResult* Exchange(RsoApiWrapper.RsoGeoWordResult** _Val, void** _New_val)
	{
		RsoApiWrapper.RsoGeoWordResult* old = *_Val;
		*_Val = (RsoApiWrapper.RsoGeoWordResult*)*_New_val;
		return old;
	}
}
