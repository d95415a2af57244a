/*
 * Bridges native field-description objects to managed RsoApi.RsoFieldDescription instances and
 * holds the module-level state and native imports the wrapper relies on. A native
 * CRsoFieldDescription keeps a pointer at offset 8 to a one-word slot that holds a GCHandle value.
 * AllocHandle fills that slot when the descriptor is built, GetTarget turns it back into the
 * managed object for the Country, Zone and CoordinatesToOriginalImage accessors, and FreeHandle
 * releases it and zeroes it when the descriptor is torn down. The string helpers read a native
 * wide-string layout whose characters are stored inline or behind a heap pointer, depending on the
 * capacity word at offset 20. Every pointer is read as a 32-bit int, so these layouts assume a
 * 32-bit process.
 */
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Drawing;
using System.Diagnostics;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these static value-type fields at one address for its
    /// whole lifetime, so native code can hold a pointer to it.
    /// </summary>
    [FixedAddressValueType]
    internal static a.pr moduleState;

    [FixedAddressValueType]
    internal static b.Progress firstProgress;

    [FixedAddressValueType]
    internal static int firstCounter;

    [FixedAddressValueType]
    internal static b.Progress secondProgress;

    [FixedAddressValueType]
    internal static int secondCounter;

    [FixedAddressValueType]
    internal static b.Progress thirdProgress;

    [FixedAddressValueType]
    internal static bool progressFlag;

    [FixedAddressValueType]
    internal static b.Progress fourthProgress;

    /// <summary>
    /// This field and the one declared just below the size field are pointers into a list of
    /// parameterless native function pointers, with the list's size stored between them.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    [FixedAddressValueType]
    internal static unsafe void* nativePointer;

    [FixedAddressValueType]
    internal static int nativeState;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// DecodePointer reverses EncodePointer, so a value stored encoded must be decoded before it is
    /// called or dereferenced.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// The encoded result is only meaningful to DecodePointer in the same process.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Declarations marked Unmanaged with PreserveSig and no DllImport are native functions in this
    /// same module, called directly without marshalling.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);

    /// <summary>
    /// ThisCall passes the first argument as the native object, here the locale info, and the
    /// second argument is the conversion vector to fill, which is also returned.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _Cvtvec* GetConversionVector(std._Locinfo* p0, _Cvtvec* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ushort* GetLocaleNamesFirst(std._Locinfo* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe ushort* GetLocaleNamesSecond(std._Locinfo* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RaiseNativeError();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* calloc(uint p0, uint p1);

    /// <summary>
    /// Converts a multibyte sequence of at most p2 bytes from p1 into one wide char at p0, carrying
    /// shift state in p3 and using the conversion data from GetConversionVector.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _Mbrtowc(char* p0, sbyte* p1, uint p2, _Mbstatet* p3, _Cvtvec* p4);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    /// <summary>
    /// StdCall is used here because this entry point raises a native C++ exception object described
    /// by the throw info, unlike the Cdecl helpers around it.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ImgData* ImgDataUnlink(ImgData* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* malloc(uint p0);

    /// <summary>
    /// The register, unregister, detect-rethrow, size query and filter entry points together let
    /// managed frames take part in native C++ exception handling.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void RaiseNativeMessageError(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ImgRam* ImgRamUnlink(ImgRam* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ImgRam* ImgDataGetRamDirect(ImgData* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ImgDataSetInfo(ImgData* p0, ImgDataInfo* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ImgData* ImgDataCreate();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _line_image_type* res_get_line_image(ushort* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int ids_putVarPartAttr(uint p0, uint p1, void* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int ids_fssAppSon(int p0, int p1, int p2);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int ids_linkObjects(int p0, int p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int ids_fssCreAppSon(int p0, int p1, int* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ids_fssGetFather(int p0, int p1, int* p2);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void res_free_line_image(_line_image_type* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ids_fssGetNextSon(int p0, int p1, int* p2);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ids_fssGetFirstSon(int p0, int p1, int* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe IDS_DATABASE_S* ids_getDb();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void ids_fssJoinGeos(int p0, int p1, GEO_ATT* p2);

    /// <summary>
    /// The arguments follow the Win32 signature: code page, flags, source wide chars, source count,
    /// destination buffer, destination size, default char and a flag that reports whether the
    /// default was used.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* NewArray(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void RaiseNativeTextError(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0);

    /// <summary>
    /// The current exception and its context are returned as pointers to per-thread slots, not as
    /// copies.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void** __current_exception_context();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __security_init_cookie();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Increments the 32-bit count at offset 4 with a plain read and write rather than an
    /// interlocked operation, so callers on several threads need their own locking.
    /// </summary>
    internal static unsafe void AddReference(CRefCount* c)
    {
        *(int*)((nint)c + 4) = *(int*)((nint)c + 4) + 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReleaseReference(CRefCount* c)
    {
        *(int*)((nint)c + 4) = *(int*)((nint)c + 4) + -1;
        // True only when the count reaches exactly zero: a count of 1 becomes 0 and returns true,
        // and 2 becomes 1 and returns false. A count already at 0 goes to -1 and returns false.
        return (byte)((*(int*)((nint)c + 4) == 0) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Placement form: no memory is allocated and _Size is ignored; the caller's address is
    /// returned so an object can be built in storage it already owns.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        return _Where;
    }

    internal static int MaxSize()
    {
        // 2147483647, the largest value an int can hold.
        return int.MaxValue;
    }

    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* c)
    {
        // Releases whatever the exception_ptr at c refers to; c itself stays owned by the caller.
        __ExceptionPtrDestroy((void*)c);
    }

    [SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* c, std.exception_ptr* _Rhs)
    {
        // Copies _Rhs into c and returns c, so assignments can be chained as in C++.
        __ExceptionPtrCopy((void*)c, (void*)_Rhs);
        return c;
    }

    internal static unsafe void* AllocateBytes(uint _Bytes)
    {
        // Forwards to the one-argument native new; the single-argument overload is chosen, not the
        // placement form above.
        return @new(_Bytes);
    }

    /// <summary>
    /// _Container_base0 keeps no iterator bookkeeping, so initializing, copying and proxy
    /// allocation have nothing to do.
    /// </summary>
    internal static unsafe void InitContainer(std._Container_base0* c)
    {
    }

    internal static unsafe void CopyContainer(std._Container_base0* c, std._Container_base0* right)
    {
    }

    internal static unsafe void AllocContainerProxy(std._Container_base0* c, std._Fake_allocator* allocator)
    {
    }

    internal static unsafe void AdoptParent(std._Iterator_base12* c, std._Container_base12* _Parent)
    {
        // A non-null parent's first word is copied into the iterator's first word, and a null
        // parent clears it to 0, so the iterator never keeps a stale link.
        if (_Parent != null)
        {
            *(int*)((nint)c) = *(int*)((nint)_Parent);
        }
        else
        {
            *(int*)((nint)c) = 0;
        }
    }

    internal static unsafe std._Fake_proxy_ptr_impl* CreateFakeProxy(std._Fake_proxy_ptr_impl* c, std._Fake_allocator* allocator, std._Container_base0* container)
    {
        // Returns c unchanged; the allocator and container are not touched, since the fake proxy
        // holds nothing.
        return c;
    }

    internal static unsafe void DestroyFakeProxy(std._Fake_proxy_ptr_impl* c)
    {
    }

    [SpecialName]
    internal static unsafe std.eq* AssignEq(std.eq* c, std.eq* right)
    {
        // Nothing is copied from right; c is returned so chained assignment still works.
        return c;
    }

    internal static unsafe string ToManagedString(std.ei* str)
    {
        char* c = (char*)str;
        int p;
        // The word at offset 20 is the capacity. Below 8, up to 7 chars plus a terminator fit
        // inline in the 16 bytes at offset 0. For example, capacity 7 reads inline, while capacity
        // 15 reads the heap pointer stored at offset 0.
        if (8u > *(int*)((nint)str + 20))
        {
            p = 0;
        }
        else
        {
            p = 1;
        }
        if ((byte)p != 0)
        {
            c = (char*)*(int*)((nint)str);
        }
        // new string(char*) reads up to the first NUL, so the length word at offset 16 is not
        // consulted and an embedded NUL ends the result early.
        return new string(c);
    }

    internal static unsafe RsoApiWrapper.RsoFieldDescriptionManaged* ConstructFieldDescription(RsoApiWrapper.RsoFieldDescriptionManaged* c)
    {
        // The new handle has a null target, so GetTarget returns null until an object is stored in
        // the handle.
        AllocHandle((er*)c);
        return c;
    }

    /// <summary>
    /// The handle is freed in both cases. Bit 0 of flags chooses whether the storage itself is
    /// released as well, and the size 4 is that of the single handle slot.
    /// </summary>
    internal static unsafe void* DeleteFieldDescription(RsoApiWrapper.RsoFieldDescriptionManaged* c, uint flags)
    {
        FreeHandle((er*)c);
        // Only bit 0 is tested, so flags 3 deletes the storage just as flags 1 does, while flags 0
        // or 2 leaves the storage to the caller.
        if ((flags & 1u) != 0u)
        {
            delete(c, 4u);
        }
        return c;
    }

    /// <summary>
    /// Same handle release as DeleteFieldDescription with bit 0 clear; the storage at c is left
    /// untouched.
    /// </summary>
    internal static unsafe void DestroyFieldDescription(RsoApiWrapper.RsoFieldDescriptionManaged* c)
    {
        FreeHandle((er*)c);
    }

    internal static unsafe RsoApiWrapper.RsoFieldDescriptionManaged* GetManaged(RsoApiWrapper.CRsoFieldDescription* c)
    {
        // Offset 8 of the native descriptor holds a pointer to the handle slot of its managed
        // wrapper.
        return (RsoApiWrapper.RsoFieldDescriptionManaged*)*(int*)((nint)c + 8);
    }

    /// <summary>
    /// Reads value with the same inline-or-heap rule as ToManagedString, copies it into a managed
    /// string and stores it as Country on the object behind the offset-8 slot.
    /// </summary>
    internal static unsafe void SetCountry(RsoApiWrapper.CRsoFieldDescription* c, std.ei* value)
    {
        char* p = (char*)value;
        int t;
        if (8u > *(int*)((nint)value + 20))
        {
            t = 0;
        }
        else
        {
            t = 1;
        }
        if ((byte)t != 0)
        {
            p = (char*)*(int*)((nint)value);
        }
        string s = new string(p);
        GetTarget((er*)*(int*)((nint)c + 8)).Country = s;
    }

    internal static unsafe void SetZone(RsoApiWrapper.CRsoFieldDescription* c, LF_GEO* zone)
    {
        // The RectangleF that aul returns for zone is stored as Zone unchanged.
        RectangleF p = aul(zone);
        GetTarget((er*)*(int*)((nint)c + 8)).Zone = p;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetCoordinatesToOriginalImage(RsoApiWrapper.CRsoFieldDescription* c)
    {
        // Reads and writes go straight through to the managed object, so nothing is cached on the
        // native side.
        return GetTarget((er*)*(int*)((nint)c + 8)).CoordinatesToOriginalImage;
    }

    internal static unsafe void SetCoordinatesToOriginalImage(RsoApiWrapper.CRsoFieldDescription* c, [MarshalAs(UnmanagedType.U1)] bool coordinatesToOriginalImage)
    {
        GetTarget((er*)*(int*)((nint)c + 8)).CoordinatesToOriginalImage = coordinatesToOriginalImage;
    }

    /// <summary>
    /// The slot's first word is reinterpreted as a GCHandle. A null target yields null, and a
    /// target of any other type makes the cast throw InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe RsoApi.RsoFieldDescription GetTarget(er* c)
    {
        IntPtr p = new IntPtr(*(int*)((nint)c));
        GCHandle s = (GCHandle)(nint)p;
        return (RsoApi.RsoFieldDescription)s.Target;
    }

    /// <summary>
    /// After Free, the slot is set to 0, so the released handle value is not kept. A second call
    /// would then rebuild a handle from zero, which GCHandle rejects with
    /// InvalidOperationException.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(er* c)
    {
        IntPtr p = new IntPtr(*(int*)((nint)c));
        GCHandle s = (GCHandle)(nint)p;
        s.Free();
        *(int*)((nint)c) = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe er* AllocHandle(er* c)
    {
        // GCHandle.Alloc(null) creates a normal handle with no target. ToInt32 throws
        // OverflowException in a 64-bit process if the handle value does not fit in 32 bits.
        IntPtr p = (IntPtr)GCHandle.Alloc(null);
        *(int*)((nint)c) = p.ToInt32();
        return c;
    }

    /// <summary>
    /// Picks the inline or heap storage with the same capacity test as ToManagedString and returns
    /// it without copying, so writes through the result change the string itself.
    /// </summary>
    internal static unsafe char* GetBuffer(std.ei* c)
    {
        char* p = (char*)c;
        int s;
        if (8u > *(int*)((nint)c + 20))
        {
            s = 0;
        }
        else
        {
            s = 1;
        }
        if ((byte)s != 0)
        {
            p = (char*)*(int*)((nint)c);
        }
        return p;
    }

    /// <summary>
    /// These four types need no cleanup, so their destroy helpers are empty.
    /// </summary>
    internal static unsafe void DestroyFirst(std.gk* c)
    {
    }

    internal static unsafe void DestroySecond(std.gl* c)
    {
    }

    internal static unsafe void DestroyThird(std.go* c)
    {
    }

    internal static unsafe void DestroyFourth(std.gp* c)
    {
    }

    internal static unsafe std.gu* GetStringPair(std.ei* c)
    {
        // Only reinterprets the same address as the string's compressed pair; nothing is copied.
        return (std.gu*)c;
    }

    /// <summary>
    /// Writes the empty inline state: length 0 at offset 16, capacity 7 at offset 20 and a NUL
    /// first char. A later ToManagedString sees 7 &lt; 8, reads inline and returns an empty string.
    /// </summary>
    internal static unsafe void TidyString(std.ei* c)
    {
        *(int*)((nint)c + 16) = 0;
        *(int*)((nint)c + 20) = 7;
        *(short*)((nint)c) = 0;
    }

    /// <summary>
    /// The buffer union has no destructor work of its own.
    /// </summary>
    internal static unsafe void DestroyBuffer(std.go._Bxty* c)
    {
    }
}
