/*
 * Native helpers for the export module. COM holders are filled by Create* routines, which zero the
 * 8-byte slot first. Matching Get* routines read that slot back and issue E_POINTER when it is
 * still zero. The vector helpers treat the first 8 bytes of a container as its begin pointer and
 * step through elements 32 bytes apart; the same stride is used in DeallocateElements and in the
 * size limit of ReserveCapacity. The rest is SAFEARRAY, VARIANT and BSTR cleanup, a translation of
 * open-mode bits, and export element callbacks that return fixed results.
 */
using System.Runtime.InteropServices;
using ATL;
using ClientsExport;
using ClientsSettings;
using ComCommonTypes;
using ScanDocumentModel;
using ScanExport;
using ScanExportFileSystem;
using ScanExtensionLivelink;
using com;
using dconf;

internal partial class Module1
{
	/// <summary>
	/// Passes the same object to dpi under two pointer views; no state is read or changed here.
	/// </summary>
	internal unsafe static void ForwardToBaseInit(std.ay* self)
	{
		dpi((std.bi*)self, (std.bj*)self);
	}

	/// <summary>
	/// Passes the same object to dph under two pointer views, the same pattern as
	/// ForwardToBaseInit.
	/// </summary>
	internal unsafe static void ForwardToHeaderInit(TArchiveMap* self)
	{
		dph((std.bg*)self, (std.bh*)self);
	}

	internal unsafe static void DisposeEmptyBlock(std.bb* self)
	{
	}

	/// <summary>
	/// Reads the first 8 bytes of self as the interface pointer. When that value is zero it issues
	/// E_POINTER through _com_issue_error and then returns null, so a caller never gets a null
	/// pointer without the error path running first.
	/// </summary>
	internal unsafe static ClientsSettings.IServerConnectionSettings* GetServerConnectionSettings(BufferCountRecord* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ClientsSettings.IServerConnectionSettings*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// The holder is zeroed before dop so a failed creation leaves null rather than an old value. A
	/// negative HRESULT goes to _com_issue_error, except E_NOINTERFACE, which is let through with
	/// whatever dop stored; a later GetServerConnectionSettings on a still-null holder then reports
	/// E_POINTER. Returns self so it can be chained.
	/// </summary>
	internal unsafe static BufferCountRecord* CreateComObject(BufferCountRecord* self, _GUID* clsid, IUnknown* outer, uint clsContext)
	{
		*(long*)self = 0L;
		int hr = dop(self, clsid, outer, clsContext);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	/// <summary>
	/// Forwards to dow, the same routine FreeGbBuffer calls on the vector it points to.
	/// </summary>
	internal unsafe static void ClearVectorStorage(std.bf* self)
	{
		dow(self);
	}

	internal unsafe static std.bh* CastToBaseString(std.aw* self)
	{
		return (std.bh*)self;
	}

	/// <summary>
	/// Self-assignment is skipped, because dpd would otherwise tear down the data that is about to
	/// be copied. The order is: dpd on self, CopyBaseSlot (which has an empty body), then dpm with
	/// a default copy tag.
	/// </summary>
	internal unsafe static std.aw* AssignString(std.aw* self, std.aw* right)
	{
		if (self != right)
		{
			dpd(self);
			CopyBaseSlot((std.bh*)self, (std.bh*)right);
			std.aw._Copy_tag copyTag = default(std.aw._Copy_tag);
			dpm(self, right, copyTag);
		}
		return self;
	}

	internal unsafe static std.bj* CastToBufferType(std.be* self)
	{
		return (std.bj*)self;
	}

	internal unsafe static std.bl* CastToIteratorBase(std.bf* self)
	{
		return (std.bl*)self;
	}

	internal unsafe static void DestroyElementRange(std.bf* self, std.ba* first, std.ba* last)
	{
		// Hands the half-open range from first up to last to dpn, with self seen as its allocator
		// block.
		dpn(first, last, (std.bl*)self);
	}

	/// <summary>
	/// Converts an element count to bytes at 32 bytes each (count &lt;&lt; 5). For example, 4
	/// elements gives 128 bytes. This matches the stride in GetElementAtPosition.
	/// </summary>
	internal unsafe static void DeallocateElements(std.bl* self, std.ba* pointer, ulong count)
	{
		drm(pointer, count << 5);
	}

	internal unsafe static void DeallocateContainerProxy(std.bo* allocator, std._Container_proxy* proxy)
	{
		FreeContainerProxyBlock(allocator, proxy);
	}

	internal unsafe static void ReleaseArchivingItem(CArchivingItem** item)
	{
	}

	internal unsafe static void CheckKeyOwnership(std.bk* left, std.bk* right)
	{
	}

	internal unsafe static void CopyBaseSlot(std.bh* left, std.bh* right)
	{
	}

	/// <summary>
	/// The proxy block is released with a fixed size of 16 bytes.
	/// </summary>
	internal unsafe static void FreeContainerProxyBlock(std.bo* allocator, std._Container_proxy* proxy)
	{
		drm(proxy, 16uL);
	}

	internal unsafe static void ReleaseNodeHandle(std.bn** handle)
	{
	}

	internal unsafe static void ReleaseIndexerHandle(std.bq** handle)
	{
	}

	/// <summary>
	/// Copies only the 8-byte pointer value, with no reference counting, so target and source then
	/// point at the same object.
	/// </summary>
	internal unsafe static void AssignNodeHandle(std.bn** target, std.bn** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void AssignNodeHandleFromSource(std.bn** target, std.bn** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void ResetIteratorBase(std._Iterator_base12* self)
	{
	}

	internal unsafe static ulong GetMaxElementCount(std.ba* self)
	{
		return 9223372036854775806uL;
	}

	internal unsafe static void* AllocateBytes(ulong bytes)
	{
		if (bytes >= 4096)
		{
			return dqn(bytes);
		}
		if (bytes != 0L)
		{
			return @new(bytes);
		}
		return null;
	}

	internal unsafe static void AssignWideStringHandle(ushort** target, ushort** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void ReleaseCObject(CObject* self)
	{
	}

	internal unsafe static void FreeMemory(void* p)
	{
		delete(p);
	}

	internal unsafe static void ValidateKeyOwnership(std.bk* left, std.bk* right)
	{
	}

	internal unsafe static void ReleaseBlockType(std.dc._Bxty* self)
	{
	}

	internal unsafe static void ReleaseGuardBlock(std.dg* self)
	{
	}

	internal unsafe static void ReleaseWideStringHandle(ushort** handle)
	{
	}

	internal unsafe static IDeviceConfig* ReturnDeviceConfig(IDeviceConfig* left, IDeviceConfig* right)
	{
		return left;
	}

	internal unsafe static IDeviceConfig* PassThroughDeviceConfig(IDeviceConfig* left, IDeviceConfig* right)
	{
		return left;
	}

	/// <summary>
	/// The length comes from lstrlenA, so content must be NUL-terminated. Only the bytes before the
	/// terminator are counted and passed to dsy.
	/// </summary>
	internal unsafe static int InsertNarrowContent(ArchivingBase* self, ushort* fileName, sbyte* content)
	{
		return dsy(self, fileName, (byte*)content, lstrlenA(content));
	}

	internal unsafe static void CopyTypeSlot(std.ew* self)
	{
		eap((std.ga*)self, (std.gg*)self);
	}

	internal unsafe static void FreeRawBuffer(std.ey* self)
	{
		// Frees the pointer held in the first 8 bytes of self, passing a size of 1.
		delete((void*)*(long*)self, 1uL);
	}

	/// <summary>
	/// Forwards to dyw, the same routine FreeGeBuffer calls on the storage it points to.
	/// </summary>
	internal unsafe static void ClearIndexingStorage(std.fa* self)
	{
		dyw(self);
	}

	internal unsafe static void ClearSafeArrayWrapper(ATL.fe* self)
	{
		UnlockAndDestroySafeArray(self);
	}

	/// <summary>
	/// A nonzero nullValue issues E_POINTER before anything else. The result is true exactly when
	/// the held pointer is nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CheckNullStatus(fj* self, int nullValue)
	{
		if (nullValue != 0)
		{
			_com_issue_error(-2147467261);
		}
		return *(long*)self != 0L;
	}

	/// <summary>
	/// Same null check as GetServerConnectionSettings: a zero slot issues E_POINTER and returns
	/// null.
	/// </summary>
	internal unsafe static ScanExport.IExportPageCount* GetExportPageCount(fj* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExport.IExportPageCount*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Forwards to dzm, the same routine FreeGdBuffer calls on the buffer it points to.
	/// </summary>
	internal unsafe static void ClearTypeBuffer(std.et* self)
	{
		dzm(self);
	}

	/// <summary>
	/// Builds the iterator as begin + offset * 32, with no bounds check. For example, begin 0x1000
	/// and offset 3 give 0x1060.
	/// </summary>
	internal unsafe static std.dv* ComputeIteratorAtOffset(std.bf* self, std.dv* result, ulong offset)
	{
		*(long*)result = (long)offset * 32L + *(long*)self;
		return result;
	}

	internal unsafe static std.dv* MakeIteratorAtPointer(std.bf* self, std.dv* result, std.ba* pointer)
	{
		*(long*)result = (long)pointer;
		return result;
	}

	internal unsafe static std.bl* CastToBlockPointer(std.bf* self)
	{
		return (std.bl*)self;
	}

	internal unsafe static void ClearElementRange(std.bf* self, std.ba* first, std.ba* last)
	{
	}

	/// <summary>
	/// Capacities above 576460752303423487, which is 2^59 − 1 and the value GetMaxVectorSize
	/// returns, route to dvy before dwb runs. At 32 bytes per element that limit keeps the byte
	/// total below 2^64.
	/// </summary>
	internal unsafe static void ReserveCapacity(std.bf* self, ulong newCapacity)
	{
		if (newCapacity > 576460752303423487uL)
		{
			dvy();
		}
		dwb(self, newCapacity);
	}

	/// <summary>
	/// MoveRangeTo, MoveRangeOrdered and CopyRangeTo all forward to eat; only CopyRangeTo returns
	/// eat's result, the end of the written range as eat reports it.
	/// </summary>
	internal unsafe static void MoveRangeTo(std.bf* self, std.ba* first, std.ba* last, std.ba* dest)
	{
		eat(first, last, dest, (std.bl*)self);
	}

	/// <summary>
	/// This variant calls eas rather than eat.
	/// </summary>
	internal unsafe static void MoveRangeSequential(std.bf* self, std.ba* first, std.ba* last, std.ba* dest, std.an tag)
	{
		eas(first, last, dest, (std.bl*)self);
	}

	internal unsafe static void MoveRangeOrdered(std.bf* self, std.ba* first, std.ba* last, std.ba* dest, std.ah tag)
	{
		eat(first, last, dest, (std.bl*)self);
	}

	internal unsafe static std.ba* CopyRangeTo(std.bf* self, std.ba* first, std.ba* last, std.ba* dest)
	{
		return eat(first, last, dest, (std.bl*)self);
	}

	/// <summary>
	/// Passes dest and count to eau; the returned pointer comes straight from eau.
	/// </summary>
	internal unsafe static std.ba* FillDefaultValues(std.bf* self, std.ba* dest, ulong count, std._Value_init_tag tag)
	{
		return eau(dest, count, (std.bl*)self);
	}

	/// <summary>
	/// Like FillDefaultValues, but passes value so eav fills with copies of that element.
	/// </summary>
	internal unsafe static std.ba* FillWithValue(std.bf* self, std.ba* dest, ulong count, std.ba* value)
	{
		return eav(dest, count, value, (std.bl*)self);
	}

	/// <summary>
	/// Returns the allocator argument as given, without looking at self.
	/// </summary>
	internal unsafe static std.bl* CastToBufferPointer(std.bf* self, std.bl* allocator)
	{
		return allocator;
	}

	internal unsafe static std.ba* GetFirstElement(std.bf* self)
	{
		return (std.ba*)*(long*)self;
	}

	internal unsafe static std.ba* GetFirstElementAlt(std.bf* self)
	{
		return (std.ba*)*(long*)self;
	}

	/// <summary>
	/// Adds position * 32 to the begin pointer, with no bounds check. For example, position 2 gives
	/// begin + 64.
	/// </summary>
	internal unsafe static std.ba* GetElementAtPosition(std.bf* self, ulong position)
	{
		return (std.ba*)((long)position * 32L + *(long*)self);
	}

	internal unsafe static std.ba* GetElementAtPositionAlt(std.bf* self, ulong position)
	{
		return (std.ba*)((long)position * 32L + *(long*)self);
	}

	internal unsafe static ulong GetMaxVectorSize(std.bf* self)
	{
		return 576460752303423487uL;
	}

	internal unsafe static std.ba* GetBeginPointer(std.bf* self)
	{
		return (std.ba*)*(long*)self;
	}

	internal unsafe static std.ba* GetBeginPointerAlt(std.bf* self)
	{
		return (std.ba*)*(long*)self;
	}

	/// <summary>
	/// Writes the begin pointer into result and returns result; CopyIteratorTo and
	/// CopyTypedIteratorTo do the same.
	/// </summary>
	internal unsafe static std.ek* CopyIteratorOut(std.bf* self, std.ek* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal unsafe static std.ek* CopyIteratorTo(std.bf* self, std.ek* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal unsafe static std.dv* CopyTypedIteratorTo(std.bf* self, std.dv* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Returns the same begin pointer as GetBeginPointer, passed unchanged through
	/// GetIdentityPointer.
	/// </summary>
	internal unsafe static std.ba* GetLastElement(std.bf* self)
	{
		return GetIdentityPointer((std.ba*)*(long*)self);
	}

	internal unsafe static std.ba* GetLastElementAlt(std.bf* self)
	{
		return GetIdentityPointer((std.ba*)*(long*)self);
	}

	/// <summary>
	/// A swap with itself is skipped. SwapBuffers has an empty body, so only dzp exchanges the two
	/// containers.
	/// </summary>
	internal unsafe static void SwapContainers(std.bf* self, std.bf* right)
	{
		if (self != right)
		{
			SwapBuffers((std.bl*)self, (std.bl*)right);
			dzp((std.db*)self, (std.db*)right);
		}
	}

	internal unsafe static void ResizeAndFill(std.bf* self, ulong newSize, std.ba* value)
	{
		eaz(self, newSize, value);
	}

	/// <summary>
	/// ebh writes the resulting iterator into result, which is then returned; InsertAtPositionAlt
	/// does the same through ebi.
	/// </summary>
	internal unsafe static std.dv* InsertAtPosition(std.bf* self, std.dv* result, std.ek where, std.ba* value)
	{
		ebh(self, result, where, value);
		return result;
	}

	internal unsafe static std.dv* InsertAtPositionAlt(std.bf* self, std.dv* result, std.ek where, std.ba* value)
	{
		ebi(self, result, where, value);
		return result;
	}

	/// <summary>
	/// Same null check as the other accessors: a zero slot issues E_POINTER and returns null.
	/// </summary>
	internal unsafe static ScanExport.IImageExportFactory* GetImageExportFactory(fq* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExport.IImageExportFactory*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Same create pattern as CreateComObject, through dzq: zero first, raise every failure except
	/// E_NOINTERFACE.
	/// </summary>
	internal unsafe static fq* CreateImageExportFactory(fq* self, _GUID* clsid, IUnknown* outer, uint clsContext)
	{
		*(long*)self = 0L;
		int hr = dzq(self, clsid, outer, clsContext);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	internal unsafe static ScanExport.IImageExport* GetImageExport(eq* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExport.IImageExport*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	internal unsafe static ScanExport.IFilenameGenerator* GetFilenameGenerator(fr* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExport.IFilenameGenerator*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Same create pattern through dzr.
	/// </summary>
	internal unsafe static fr* CreateFilenameGenerator(fr* self, _GUID* clsid, IUnknown* outer, uint clsContext)
	{
		*(long*)self = 0L;
		int hr = dzr(self, clsid, outer, clsContext);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	internal unsafe static ScanExport.IExportConfig* GetExportConfig(fs* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExport.IExportConfig*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	internal unsafe static ScanDocumentModel.IAttrBinary* GetAttributeBinary(FontTableRecord* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanDocumentModel.IAttrBinary*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Same create pattern, but builds the holder from a VARIANT through dzs instead of from a
	/// CLSID.
	/// </summary>
	internal unsafe static FontTableRecord* CreateAttributeFromVariant(FontTableRecord* self, _variant_t* varSrc)
	{
		*(long*)self = 0L;
		int hr = dzs(self, varSrc);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	internal unsafe static ScanDocumentModel.IDocument* GetDocument(OracleHandle* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanDocumentModel.IDocument*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	internal unsafe static ScanDocumentModel.IPage* GetPage(er* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanDocumentModel.IPage*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	internal unsafe static ScanDocumentModel.IAttrImage* GetAttributeImage(FuncTableRecord* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanDocumentModel.IAttrImage*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	internal unsafe static ScanDocumentModel.IDocumentIndex* GetDocumentIndex(FileViewRecord* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanDocumentModel.IDocumentIndex*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Calls dow on the held vector only when the pointer is nonzero.
	/// </summary>
	internal unsafe static void FreeGbBuffer(std.gb* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			dow((std.bf*)pointer);
		}
	}

	/// <summary>
	/// Calls dzm on the held buffer only when the pointer is nonzero.
	/// </summary>
	internal unsafe static void FreeGdBuffer(std.gd* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			dzm((std.et*)pointer);
		}
	}

	/// <summary>
	/// Calls dyw on the held storage only when the pointer is nonzero.
	/// </summary>
	internal unsafe static void FreeGeBuffer(std.ge* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			dyw((std.fa*)pointer);
		}
	}

	/// <summary>
	/// Unlocks before destroying, because SafeArrayDestroy refuses a locked array. The holder is
	/// set to zero only when both calls succeed. A failure keeps the pointer and returns that
	/// HRESULT, and an empty holder returns 0 (S_OK).
	/// </summary>
	internal unsafe static int UnlockAndDestroySafeArray(ATL.fe* self)
	{
		int hr = 0;
		ulong array = (ulong)(*(long*)self);
		if (array != 0L)
		{
			hr = SafeArrayUnlock((tagSAFEARRAY*)array);
			if (hr >= 0)
			{
				hr = SafeArrayDestroy((tagSAFEARRAY*)*(long*)self);
				if (hr >= 0)
				{
					*(long*)self = 0L;
				}
			}
		}
		return hr;
	}

	internal unsafe static std.ek* InitIteratorFromPointer(std.ek* self, std.ba* pointer, std._Container_base0* vector)
	{
		*(long*)self = (long)pointer;
		return self;
	}

	internal unsafe static void DestroyDescriptorRange(std.fa* self, ArchivingBase.IndexingEntryDescriptor* first, ArchivingBase.IndexingEntryDescriptor* last)
	{
		ebs(first, last, (std.gf*)self);
	}

	/// <summary>
	/// Descriptors take 48 bytes each, so 3 of them free 144 bytes.
	/// </summary>
	internal unsafe static void DeallocateDescriptors(std.gf* self, ArchivingBase.IndexingEntryDescriptor* pointer, ulong count)
	{
		drm(pointer, count * 48);
	}

	/// <summary>
	/// Bit 1 clear sets 4, and bit 2 clear adds 2. Bit 8 passes through as 8, and bit 4 becomes
	/// 0x10. For example, mode 0 gives 6, mode 3 gives 0, and mode 13 (1|4|8) gives 2|8|0x10 = 26.
	/// </summary>
	internal static int ConvertOpenModeFlags(int mode)
	{
		int flags = 0;
		flags = (((mode & 1) != 0) ? flags : 4);
		if ((mode & 2) == 0)
		{
			flags |= 2;
		}
		if ((mode & 8) != 0)
		{
			flags |= 8;
		}
		if ((mode & 4) != 0)
		{
			flags |= 0x10;
		}
		return flags;
	}

	/// <summary>
	/// Gives the same result as ConvertOpenModeFlags for every input.
	/// </summary>
	internal static int ConvertOpenModeFlagsAlt(int mode)
	{
		int flags = 0;
		flags = (((mode & 1) != 0) ? flags : 4);
		if ((mode & 2) == 0)
		{
			flags |= 2;
		}
		if ((mode & 8) != 0)
		{
			flags |= 8;
		}
		if ((mode & 4) != 0)
		{
			flags |= 0x10;
		}
		return flags;
	}

	internal unsafe static void DestroyDqRange(std.et* self, PathString* first, PathString* last)
	{
		ebu(first, last, (std.gi*)self);
	}

	internal unsafe static void DeallocateDqElements(std.gi* self, PathString* pointer, ulong count)
	{
		// PathString elements take 8 bytes each (count << 3), so 5 of them free 40 bytes.
		drm(pointer, count << 3);
	}

	/// <summary>
	/// Same create pattern, but starts from an IDispatch through ecl.
	/// </summary>
	internal unsafe static fs* CreateFromDispatch(fs* self, IDispatch* dispatch)
	{
		*(long*)self = 0L;
		int hr = ecl(self, dispatch);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsWideString(std.ba* left, ushort* right)
	{
		return ecc(left, right);
	}

	internal unsafe static std.ba* GetIdentityPointer(std.ba* pointer)
	{
		return pointer;
	}

	internal unsafe static void SwapBuffers(std.bl* left, std.bl* right)
	{
	}

	/// <summary>
	/// NeverEqualBuffers always reports false and AlwaysEqualBuffers always reports true; neither
	/// reads its arguments.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NeverEqualBuffers(std.bl* left, std.bl* right)
	{
		return false;
	}

	internal unsafe static void MoveBuffers(std.bl* left, std.bl* right)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysEqualBuffers(std.bl* left, std.bl* right)
	{
		return true;
	}

	internal unsafe static void MoveBlocks(std.bl* left, std.bl* right)
	{
	}

	internal unsafe static void AssignZHandle(std.fz** target, std.fz** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void ReleaseZHandle(std.fz** handle)
	{
	}

	internal unsafe static void AssignZHandleCopy(std.fz** target, std.fz** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void delete(void* pointer, void* place, c.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// When copy is true, the VARIANT is initialised and then deep-copied with VariantCopy, and a
	/// failed copy goes to _com_issue_error.
	/// </summary>
	internal unsafe static _variant_t* CopyVariant(_variant_t* self, tagVARIANT* source, [MarshalAs(UnmanagedType.U1)] bool copy)
	{
		if (copy)
		{
			VariantInit((tagVARIANT*)self);
			int hr = VariantCopy((tagVARIANT*)self, source);
			if (hr >= 0)
			{
				return self;
			}
			_com_issue_error(hr);
		}
		// When copy is false, the 24-byte VARIANT is handed to ehd with both sizes. The source's
		// vt field is then set to 0 (VT_EMPTY), so the source no longer owns the value and
		// clearing it frees nothing twice.
		ehd(self, 24uL, source, 24uL);
		*(short*)source = 0;
		return self;
	}

	internal unsafe static void ClearVariant(_variant_t* self)
	{
		VariantClear((tagVARIANT*)self);
	}

	internal unsafe static ulong GetMaxStringLength(std.fh* self)
	{
		return 9223372036854775807uL;
	}

	internal unsafe static void AssignNarrowStringHandle(sbyte** target, sbyte** source)
	{
		*(long*)target = *(long*)source;
	}

	internal unsafe static void ReleaseNarrowStringHandle(sbyte** handle)
	{
	}

	internal unsafe static void ReleaseGqBlock(std.gq._Bxty* self)
	{
	}

	internal unsafe static void ReleaseHuBlock(std.hu* self)
	{
	}

	/// <summary>
	/// The string is released through egv only when it is present. The slot is then zeroed, so a
	/// second call does nothing.
	/// </summary>
	internal unsafe static void FreeBstr(_bstr_t* self)
	{
		ulong data = (ulong)(*(long*)self);
		if (data != 0L)
		{
			egv(data);
			*(long*)self = 0L;
		}
	}

	/// <summary>
	/// E_OUTOFMEMORY is routed to AfxThrowMemoryException, and any other HRESULT goes to
	/// AfxThrowOleException.
	/// </summary>
	internal static void ThrowOnFailure(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	/// <summary>
	/// Returns E_INVALIDARG when destinationLength is 0 or above maxLength, and S_OK otherwise. For
	/// example, with maxLength 10, a length of 10 passes and 11 fails.
	/// </summary>
	internal unsafe static int ValidateBufferSize(ushort* destination, ulong destinationLength, ulong maxLength)
	{
		int hr = 0;
		if (destinationLength == 0L || destinationLength > maxLength)
		{
			hr = -2147024809;
		}
		return hr;
	}

	internal unsafe static sbyte* GetIdentityNarrowPointer(sbyte* pointer)
	{
		return pointer;
	}

	/// <summary>
	/// Hands the package to ehq viewed as its ArchivingDPCommon part.
	/// </summary>
	internal unsafe static void ReleaseDataPackage(ArchivingDP* self)
	{
		ehq((ArchivingDPCommon*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAttributeUtilNull(IXATTRUtilSAP* self)
	{
		return false;
	}

	internal unsafe static void ReleaseSafeArrayJp(ATL.jp* self)
	{
		UnlockSafeArrayJp(self);
	}

	/// <summary>
	/// Same unlock-then-destroy sequence as UnlockAndDestroySafeArray: the slot is zeroed only on
	/// full success, and an empty slot gives 0.
	/// </summary>
	internal unsafe static int UnlockSafeArrayJp(ATL.jp* self)
	{
		int hr = 0;
		ulong array = (ulong)(*(long*)self);
		if (array != 0L)
		{
			hr = SafeArrayUnlock((tagSAFEARRAY*)array);
			if (hr >= 0)
			{
				hr = SafeArrayDestroy((tagSAFEARRAY*)*(long*)self);
				if (hr >= 0)
				{
					*(long*)self = 0L;
				}
			}
		}
		return hr;
	}

	internal unsafe static void NoOpFromR3(ArchivingFromR3* self)
	{
	}

	/// <summary>
	/// free is reached only for a non-null pointer; IAAFreeW follows the same rule.
	/// </summary>
	internal unsafe static void IAAFreeA(sbyte* pszPtr)
	{
		if (pszPtr != null)
		{
			free(pszPtr);
		}
	}

	internal unsafe static void IAAFreeW(ushort* pszPtr)
	{
		if (pszPtr != null)
		{
			free(pszPtr);
		}
	}

	internal unsafe static int GetContextStatus(ArchivingFromR3Context* self)
	{
		return 0;
	}

	/// <summary>
	/// Returns E_FAIL without looking at self; the other ArchivingFromR3Context callbacks around it
	/// return S_OK, a null icon or the Node type.
	/// </summary>
	internal unsafe static int GetContextNotImplemented(ArchivingFromR3Context* self)
	{
		return -2147467259;
	}

	internal unsafe static int SetContextName(ArchivingFromR3Context* self, ushort* name, uint length)
	{
		return 0;
	}

	internal unsafe static HICON__* GetContextIcon(ArchivingFromR3Context* self)
	{
		return null;
	}

	internal unsafe static EExportElementType GetContextElementType(ArchivingFromR3Context* self)
	{
		return EExportElementType.Node;
	}

	internal unsafe static int ProcessContextConfig(ArchivingFromR3Context* self, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int ProcessContextTransaction(ArchivingFromR3Context* self, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int CommitContext(ArchivingFromR3Context* self)
	{
		return 0;
	}

	internal unsafe static int RollbackContext(ArchivingFromR3Context* self)
	{
		return 0;
	}

	internal unsafe static int SelectContextDocuments(ArchivingFromR3Context* self, int first, int last, ScanDocumentModel.IDocumentSelection* selection)
	{
		return 0;
	}

	internal unsafe static int GetContextDocumentSlot(ArchivingFromR3Context* self, ScanDocumentModel.ITransaction* transaction, ScanDocumentModel.IDocument* document, ushort** slot)
	{
		return 0;
	}

	internal static int _AfxInitManaged()
	{
		return 0;
	}

	internal unsafe static AFX_MSGMAP* GetModeComboMessageMap(CArchivingModeCombo* self)
	{
		return ekw();
	}

	internal unsafe static int CompareModeItems(CArchivingModeCombo* self, tagCOMPAREITEMSTRUCT* compareItem)
	{
		return 0;
	}

	internal unsafe static void* AllocateRaw(ulong size)
	{
		return @new(size);
	}

	internal unsafe static void DoModeDataExchange(CWnd* self, CDataExchange* exchange)
	{
	}

	/// <summary>
	/// Same create pattern through elp: the holder is zeroed, and any failure except E_NOINTERFACE
	/// is raised.
	/// </summary>
	internal unsafe static fs* CreateExportConfig(fs* self, _GUID* clsid, IUnknown* outer, uint clsContext)
	{
		*(long*)self = 0L;
		int hr = elp(self, clsid, outer, clsContext);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	internal unsafe static int InitFileSystemAttributes(CElementFactoryFileSystem* self, IAttributeTable* table)
	{
		return 0;
	}

	internal unsafe static ScanExportFileSystem.IExportFileSystemConfig* GetFileSystemConfig(ko* self)
	{
		ulong pointer = (ulong)(*(long*)self);
		if (pointer != 0L)
		{
			return (ScanExportFileSystem.IExportFileSystemConfig*)pointer;
		}
		_com_issue_error(-2147467261);
		return null;
	}

	/// <summary>
	/// Same create pattern, built from an IUnknown through emf.
	/// </summary>
	internal unsafe static kp* CreateFromUnknown(kp* self, IUnknown* unknown)
	{
		*(long*)self = 0L;
		int hr = emf(self, unknown);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	/// <summary>
	/// Hands the held BSTR to SysFreeString, which accepts null; the slot itself is not changed.
	/// </summary>
	internal unsafe static void FreeComBstr(ATL.CComBSTR* self)
	{
		SysFreeString((ushort*)*(long*)self);
	}

	/// <summary>
	/// Each of these element predicates returns a constant. IsEContextElement returns false, while
	/// the external storage, pipeline, bookmark, Livelink, Oracle, custom and file-system ones
	/// return true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsExternalStorageElement(CElementFactoryExternalStorage.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDocumentPipelineElement(CElementFactoryDocumentPipeline.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDocumentPipelineSapElement(CElementFactoryDocumentPipelineSAP.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEContextElement(CElementFactoryEContext.CElement* self)
	{
		return false;
	}

	/// <summary>
	/// Hands the wrapper to gmq viewed as its COleDispatchDriver part.
	/// </summary>
	internal unsafe static void ReleaseIndexDispatch(IIndex* self)
	{
		gmq((COleDispatchDriver*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDeleteBookmarkedElement(CElementFactoryDeleteBookmarked.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLivelinkElement(CElementFactoryDPLivelink.CElement* self)
	{
		return true;
	}

	internal unsafe static int InitOracleAttributes(CElementFactoryOracle* self, IAttributeTable* table)
	{
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOracleElement(CElementFactoryOracle.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDpCustomElement(CElementFactoryDPCustom.CElement* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFileSystemElement(CElementFactoryFileSystem.CElement* self)
	{
		return true;
	}

	internal unsafe static AFX_MSGMAP* GetBasicAppMessageMap(CExportBasicApp* self)
	{
		return erp();
	}

	internal unsafe static void ShutdownBasicApp(CExportBasicApp* self)
	{
		gmo((CWinApp*)self);
	}

	/// <summary>
	/// Winsock cleanup runs before the call to gml, and gml's result becomes the value returned
	/// from exit.
	/// </summary>
	internal unsafe static int ExitBasicApp(CExportBasicApp* self)
	{
		WSACleanup();
		return gml((CWinApp*)self);
	}

	/// <summary>
	/// The km, lq, lm and lk export callbacks return S_OK without reading their arguments.
	/// </summary>
	internal unsafe static int PrepareKmExport(km* self)
	{
		return 0;
	}

	internal unsafe static int FinalizeKmExport(km* self)
	{
		return 0;
	}

	internal unsafe static int ConfigureKmContext(km* self, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int ValidateKmExport(km* self)
	{
		return 0;
	}

	internal unsafe static int RunKmExport(km* self, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
	{
		return 0;
	}

	/// <summary>
	/// Reports E_NOTIMPL for every call, as FailLpProcessing, FailLlProcessing and FailLjProcessing
	/// do.
	/// </summary>
	internal unsafe static int FailAttributeProcessing(KeyListRecord* self, CAttrContainer* attributes, CCRMessageSink* sink)
	{
		return -2147467263;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsKlEnabled(KeyListRecord* self)
	{
		return false;
	}

	/// <summary>
	/// Load and Save share eov and differ only in the action value, which picks the direction. self
	/// is reinterpreted as a CElementFactoryFileSystem.CElement for that call.
	/// </summary>
	internal unsafe static int LoadKlConfig(KeyListRecord* self, IConfigNode* a_pNode)
	{
		return eov((CElementFactoryFileSystem.CElement*)self, a_pNode, KeyListRecord.EConfigProcAction.Load);
	}

	internal unsafe static int SaveKlConfig(KeyListRecord* self, IConfigNode* a_pNode)
	{
		return eov((CElementFactoryFileSystem.CElement*)self, a_pNode, KeyListRecord.EConfigProcAction.Save);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsKvEnabled(KeyStateRecord* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsKvDisabled(KeyStateRecord* self)
	{
		return false;
	}

	internal unsafe static EExportElementType GetKvElementType(KeyStateRecord* self)
	{
		return EExportElementType.Node;
	}

	internal unsafe static int PrepareLqExport(lq* self)
	{
		return 0;
	}

	internal unsafe static int FinalizeLqExport(lq* self)
	{
		return 0;
	}

	internal unsafe static int ConfigureLqContext(lq* self, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int ValidateLqExport(lq* self)
	{
		return 0;
	}

	internal unsafe static int RunLqExport(lq* self, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int FailLpProcessing(PairRecord* self, CAttrContainer* attributes, CCRMessageSink* sink)
	{
		return -2147467263;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLpDisabled(PairRecord* self)
	{
		return false;
	}

	/// <summary>
	/// Same load/save pairing, through eoo with self viewed as a CElementFactoryDPCustom.CElement.
	/// </summary>
	internal unsafe static int LoadLpConfig(PairRecord* self, IConfigNode* a_pNode)
	{
		return eoo((CElementFactoryDPCustom.CElement*)self, a_pNode, PairRecord.EConfigProcAction.Load);
	}

	internal unsafe static int SaveLpConfig(PairRecord* self, IConfigNode* a_pNode)
	{
		return eoo((CElementFactoryDPCustom.CElement*)self, a_pNode, PairRecord.EConfigProcAction.Save);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsMgEnabled(FrameStateRecord* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsMgDisabled(FrameStateRecord* self)
	{
		return false;
	}

	internal unsafe static EExportElementType GetMgElementType(FrameStateRecord* self)
	{
		return EExportElementType.Node;
	}

	internal unsafe static int PrepareLmExport(lm* self)
	{
		return 0;
	}

	internal unsafe static int FinalizeLmExport(lm* self)
	{
		return 0;
	}

	internal unsafe static int ConfigureLmContext(lm* self, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int ValidateLmExport(lm* self)
	{
		return 0;
	}

	internal unsafe static int RunLmExport(lm* self, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int FailLlProcessing(LinkListRecord* self, CAttrContainer* attributes, CCRMessageSink* sink)
	{
		return -2147467263;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLlDisabled(LinkListRecord* self)
	{
		return false;
	}

	/// <summary>
	/// Same load/save pairing, through eoh with self viewed as a CElementFactoryOracle.CElement.
	/// </summary>
	internal unsafe static int LoadLlConfig(LinkListRecord* self, IConfigNode* a_pNode)
	{
		return eoh((CElementFactoryOracle.CElement*)self, a_pNode, LinkListRecord.EConfigProcAction.Load);
	}

	internal unsafe static int SaveLlConfig(LinkListRecord* self, IConfigNode* a_pNode)
	{
		return eoh((CElementFactoryOracle.CElement*)self, a_pNode, LinkListRecord.EConfigProcAction.Save);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsMeEnabled(MenuStateRecord* self)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsMeDisabled(MenuStateRecord* self)
	{
		return false;
	}

	internal unsafe static EExportElementType GetMeElementType(MenuStateRecord* self)
	{
		return EExportElementType.Node;
	}

	/// <summary>
	/// Same create pattern through ezu: the slot is zeroed, and failures other than E_NOINTERFACE
	/// are raised.
	/// </summary>
	internal unsafe static LivelinkConfigHandle* CreateLoObject(LivelinkConfigHandle* self, _GUID* clsid, IUnknown* outer, uint clsContext)
	{
		*(long*)self = 0L;
		int hr = ezu(self, clsid, outer, clsContext);
		if (hr < 0 && hr != -2147467262)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	internal unsafe static int PrepareLkExport(lk* self)
	{
		return 0;
	}

	internal unsafe static int FinalizeLkExport(lk* self)
	{
		return 0;
	}

	internal unsafe static int ConfigureLkContext(lk* self, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int ValidateLkExport(lk* self)
	{
		return 0;
	}

	internal unsafe static int RunLkExport(lk* self, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
	{
		return 0;
	}

	internal unsafe static int FailLjProcessing(JoinRecord* self, CAttrContainer* attributes, CCRMessageSink* sink)
	{
		return -2147467263;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLjDisabled(JoinRecord* self)
	{
		return false;
	}

	/// <summary>
	/// Same load/save pairing, through enz with self viewed as a
	/// CElementFactoryDPLivelink.CElement.
	/// </summary>
	internal unsafe static int LoadLjConfig(JoinRecord* self, IConfigNode* a_pNode)
	{
		return enz((CElementFactoryDPLivelink.CElement*)self, a_pNode, JoinRecord.EConfigProcAction.Load);
	}

	internal unsafe static int SaveLjConfig(JoinRecord* self, IConfigNode* a_pNode)
	{
		return enz((CElementFactoryDPLivelink.CElement*)self, a_pNode, JoinRecord.EConfigProcAction.Save);
	}
}
