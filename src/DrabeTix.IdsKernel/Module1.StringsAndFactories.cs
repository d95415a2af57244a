/*
 * Bridges native kernel objects to managed wrapper objects and supplies the low-level string,
 * memory and reference-count helpers that native-style code in this class calls. Each Get* lookup
 * takes a native object and an interface id and asks eor for an interface holder. It then reads
 * the managed object from a GCHandle whose integer value sits 20 bytes into that holder; the
 * overloads without an id take it from IIMIdHolder.Instance(). AllocHandle, GetHandleTarget and
 * FreeHandle create, read and release those handle slots. The wide and narrow string helpers share
 * one layout (size at offset 16, capacity at offset 20, inline characters while capacity is
 * small), and their allocations go through a size switch that moves to a 32-byte-aligned block at
 * 4096 bytes.
 */
using System;
using System.Collections.Generic;

internal partial class Module1
{
    /// <summary>
    /// Resolves the managed IMenu for a native object. A null object returns null before any
    /// lookup. A non-null object with no holder for id throws InvalidInterfaceObjectException. If
    /// the handle's target is some other type, the cast throws InvalidCastException.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IMenu GetMenu(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        DrabeTix.IdsKernel.IMenu result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        // When eor returns null for this object and id, the method falls through to the exception
        // below instead of reading a handle.
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            // The managed object sits behind a GCHandle whose integer value is stored 20 bytes
            // into the holder; GetHandleTarget rebuilds the handle from that integer and returns
            // its Target.
            result = (DrabeTix.IdsKernel.IMenu)GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    /// <summary>
    /// Takes the id from IIMIdHolder.Instance() and defers to the two-argument overload, so null
    /// and missing-holder cases behave the same way.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IMenu GetMenu(idskernel.Object* pObject)
    {
        DrabeTix.IdsKernel.IMenu result;
        idskernel.IIMId* id = DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId();
        result = Module1.GetMenu(pObject, id);
        return result;
    }
    
    /// <summary>
    /// Same holder lookup as GetMenu, with the target cast to IEvent.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IEvent GetEvent(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        DrabeTix.IdsKernel.IEvent result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            result = (DrabeTix.IdsKernel.IEvent)GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    /// <summary>
    /// Overload that uses the default id from IIMIdHolder.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IEvent GetEvent(idskernel.Object* pObject)
    {
        DrabeTix.IdsKernel.IEvent result;
        idskernel.IIMId* id = DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId();
        result = Module1.GetEvent(pObject, id);
        return result;
    }
    
    /// <summary>
    /// Same holder lookup as GetMenu, with the target cast to IItem.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IItem GetItem(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        DrabeTix.IdsKernel.IItem result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            result = (DrabeTix.IdsKernel.IItem)GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    /// <summary>
    /// Overload that uses the default id from IIMIdHolder.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IItem GetItem(idskernel.Object* pObject)
    {
        DrabeTix.IdsKernel.IItem result;
        idskernel.IIMId* id = DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId();
        result = Module1.GetItem(pObject, id);
        return result;
    }
    
    /// <summary>
    /// Returns the allocator pointer as is; no field of it is read or written.
    /// </summary>
    internal static unsafe std.es* WideAllocatorIdentity(std.es* self)
    {
        return self;
    }
    
    /// <summary>
    /// Zeroes the first 4 bytes of the buffer. This clears the first two inline wide chars, and
    /// also the first pointer-sized field that GetWideStringPtr reads as a heap pointer once
    /// capacity reaches 8.
    /// </summary>
    internal static unsafe std.ep._Bxty* InitWideBuffer(std.ep._Bxty* self)
    {
        *(int*)self = 0;
        return (std.ep._Bxty*)self;
    }
    
    /// <summary>
    /// Ignores allocator and container and returns self, so constructing a proxy writes no memory.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* InitProxy(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container)
    {
        return (std._Fake_proxy_ptr_impl*)self;
    }
    
    /// <summary>
    /// Resets a wide string to the empty inline state: size (offset 16) 0, capacity (offset 20) 7,
    /// which is below the 8 that GetWideStringPtr tests, and a zero first char. The fields are
    /// overwritten without releasing any heap buffer the string held.
    /// </summary>
    internal static unsafe void TidyWideString(std.bf* self)
    {
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 7;
        *(short*)self = 0;
    }
    
    /// <summary>
    /// Picks where the characters live. Below capacity 8 they sit inline at the start of the
    /// object; otherwise the first field holds a heap pointer. For example, capacity 7 returns self
    /// and capacity 15 returns the stored pointer.
    /// </summary>
    internal static unsafe char* GetWideStringPtr(std.ep* self)
    {
        char* ptr = (char*)self;
        if (8u <= (uint)*(int*)((byte*)self + 20))
        {
            ptr = *(char**)self;
        }
        return ptr;
    }
    
    internal static unsafe char* CopyWideChars(char* _First1, char* _First2, uint _Count)
    {
        // Moves _Count chars at 2 bytes each, hence the shift; memmove copes with overlapping
        // source and destination.
        memmove((void*)_First1, (void*)_First2, _Count << 1);
        return _First1;
    }
    
    /// <summary>
    /// Fixed limit that does not depend on the allocator passed in.
    /// </summary>
    internal static unsafe uint WideAllocatorMaxSize(std.es* allocator)
    {
        return 2147483647u;
    }
    
    /// <summary>
    /// Returns the same address typed as the allocator, so the allocator is treated as starting at
    /// the beginning of the pair.
    /// </summary>
    internal static unsafe std.es* WideAllocatorOfPair(std.er* self)
    {
        return (std.es*)self;
    }
    
    /// <summary>
    /// Returns the same address typed as the allocator, so the allocator is treated as starting at
    /// the beginning of the string.
    /// </summary>
    internal static unsafe std.es* WideAllocatorOfString(std.bf* self)
    {
        return (std.es*)self;
    }
    
    /// <summary>
    /// Returns the pointer to the larger unsigned value. On a tie _Left wins because the test is
    /// &gt;=. Values compare as unsigned, so 0xFFFFFFFF beats 1.
    /// </summary>
    internal static unsafe uint* MaxOf(uint* _Left, uint* _Right)
    {
        uint* result;
        if (((uint)*(int*)_Left >= (uint)*(int*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }
    
    /// <summary>
    /// Returns the pointer to the smaller value; on a tie _Left is returned because the test is
    /// _Right &gt;= _Left.
    /// </summary>
    internal static unsafe uint* MinOf(uint* _Left, uint* _Right)
    {
        uint* result;
        if (((uint)*(int*)_Right >= (uint)*(int*)_Left))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }
    
    internal static int IntMax()
    {
        return 2147483647;
    }
    
    /// <summary>
    /// One below the value WideAllocatorMaxSize reports.
    /// </summary>
    internal static unsafe uint WideStringMaxSize(std.bf* self)
    {
        return 2147483646u;
    }
    
    /// <summary>
    /// Gives _Bytes usable bytes on a 32-byte boundary by over-allocating 35 bytes: 31 for rounding
    /// plus 4 for the saved raw pointer.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes)
    {
        // The sum is formed in 64 bits and truncated, so a wrap past 32 bits shows up as
        // paddedSize <= _Bytes. For example, 0xFFFFFFF0 + 35 truncates to 0x13.
        uint paddedSize = (uint)((ulong)_Bytes + 35uL);
        if (paddedSize <= _Bytes)
        {
            // On that wrap csv is called before any allocation is tried.
            csv();
        }
        void* rawBlock = @new(paddedSize);
        if (((void*)rawBlock != (void*)null))
        {
            // This rounds up to a 32-byte boundary while always leaving at least 4 bytes in front.
            // For example, with rawBlock 0x1000, adding 35 gives 0x1023, masking gives 0x1020, and the
            // original pointer is saved at 0x101C. Pointers are handled as 32-bit values here.
            void* result = (void*)((uint)((byte*)rawBlock + 35) & 0xffffffe0u);
            *(int*)((byte*)result - 4) = (int)rawBlock;
            return result;
        }
        // Reached only when @new returns null; _invalid_parameter_noinfo_noreturn is called, and
        // null follows it.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }
    
    internal static unsafe void* AllocateRaw(uint _Bytes)
    {
        return @new(_Bytes);
    }
    
    internal static unsafe void* Allocate(uint _Bytes)
    {
        if (4096u <= _Bytes)
        {
            return AllocateAligned(_Bytes);
        }
        if (_Bytes != 0u)
        {
            return @new(_Bytes);
        }
        return null;
    }
    
    /// <summary>
    /// Converts a wide-char count to bytes at 2 per char. Counts above 2147483647 would wrap the
    /// shift past 32 bits, so csv is called for them first.
    /// </summary>
    internal static uint WideByteCount(uint _Count)
    {
        if (2147483647u < _Count)
        {
            csv();
        }
        return _Count << 1;
    }
    
    internal static unsafe char* AllocateWideChars(std.es* self, uint _Count)
    {
        if (2147483647u < _Count)
        {
            csv();
        }
        // Formed in 64 bits and truncated; the check above keeps counts up to 2147483647, whose
        // doubled value 4294967294 still fits in 32 bits.
        uint byteCount = (uint)((ulong)_Count * 2uL);
        void* ptr;
        if (4096u <= byteCount)
        {
            ptr = AllocateAligned(byteCount);
        }
        else if (byteCount != 0u)
        {
            ptr = @new(byteCount);
        }
        else
        {
            ptr = null;
        }
        return (char*)ptr;
    }
    
    /// <summary>
    /// Placement form: _Size is ignored and _Where comes back unchanged, so nothing is allocated.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        return _Where;
    }
    
    /// <summary>
    /// Returns the address of the iterator itself, typed as void*.
    /// </summary>
    internal static unsafe void* WideIteratorAddress(char** _It)
    {
        return (void*)_It;
    }
    
    internal static unsafe char** WidePointerIdentity(char** _Val)
    {
        return _Val;
    }
    
    internal static unsafe char** ForwardWidePointer(char** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copies the 4-byte pointer value from value into _Obj.
    /// </summary>
    internal static unsafe void ConstructWidePointer(char** _Obj, char** value)
    {
        *(int*)_Obj = *(int*)value;
    }
    
    /// <summary>
    /// Returns _Len with no adjustment.
    /// </summary>
    internal static uint ComputeLength(uint _Len)
    {
        return _Len;
    }
    
    /// <summary>
    /// Counts the wide chars before the first zero char by walking a pointer and halving the byte
    /// distance. For example, "ab" followed by 0 leaves ptr 4 bytes ahead, giving 2. An empty
    /// string skips the loop and gives 0.
    /// </summary>
    internal static unsafe uint WideStringLength(char* _First)
    {
        char* ptr = _First;
        if (*(short*)_First != 0)
        {
            do
            {
                ptr += 1;
            }
            while (*(short*)ptr != 0);
        }
        return (uint)((int)ptr - (int)_First >> 1);
    }
    
    /// <summary>
    /// No body, so destroying a proxy has no effect.
    /// </summary>
    internal static unsafe void DestroyProxy(std._Fake_proxy_ptr_impl* self)
    {
    }
    
    /// <summary>
    /// No body; parent is not recorded anywhere.
    /// </summary>
    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent)
    {
    }
    
    /// <summary>
    /// Creates a GCHandle with a null target and stores its integer value in the first 4 bytes of
    /// self, where GetHandleTarget and FreeHandle read it back. GCHandle.Alloc with one argument
    /// makes a Normal handle, which keeps any target it holds alive until freed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe hi* AllocHandle(hi* self)
    {
        // The handle's IntPtr value is converted to a pointer and then truncated to int when
        // stored.
        IntPtr intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)self = (int)intPtr.ToPointer();
        return self;
    }
    
    /// <summary>
    /// Allocates a handle into the first 4 bytes of the holder, so each holder set up here starts
    /// with a live handle whose target is null.
    /// </summary>
    internal static unsafe interfacecore.hj* InitHolder(interfacecore.hj* self)
    {
        AllocHandle((hi*)self);
        return self;
    }
    
    /// <summary>
    /// Rebuilds the GCHandle from the stored integer, frees it and zeroes the slot. Converting a
    /// zero IntPtr to a GCHandle throws InvalidOperationException, so a second call on the same
    /// slot fails.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeHandle(hi* self)
    {
        IntPtr intPtr = new IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
        gcHandle.Free();
        *(int*)self = 0;
    }
    
    /// <summary>
    /// Returns the current Target of the stored handle, which is null for a handle fresh from
    /// AllocHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetHandleTarget(hi* self)
    {
        IntPtr intPtr = new IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
        return gcHandle.Target;
    }
    
    /// <summary>
    /// Unwraps the native node pointer from a managed wrapper. A null wrapper throws
    /// NullPointerException, and a null handle throws InvalidBOException, so a return always
    /// carries a non-null pointer.
    /// </summary>
    internal static unsafe idskernel.Node* GetNodeHandle(DrabeTix.IdsKernel.ObjectImpl pInterface)
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Node* handle = pInterface.GetHandle();
        if ((idskernel.Node*)handle == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    
    /// <summary>
    /// Same holder lookup as GetMenu, with the target cast to IEnumerator.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IEnumerator GetEnumerator(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        DrabeTix.IdsKernel.IEnumerator result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            result = (DrabeTix.IdsKernel.IEnumerator)GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    /// <summary>
    /// Overload that uses the default id from IIMIdHolder.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.IEnumerator GetEnumerator(idskernel.Object* pObject)
    {
        DrabeTix.IdsKernel.IEnumerator result;
        idskernel.IIMId* id = DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId();
        result = Module1.GetEnumerator(pObject, id);
        return result;
    }
    
    /// <summary>
    /// Takes the default id and defers to the two-argument GetClassContext below.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.ClassContextImpl GetClassContext(idskernel.Object* pObject)
    {
        DrabeTix.IdsKernel.ClassContextImpl result;
        idskernel.IIMId* id = DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId();
        result = Module1.GetClassContext(pObject, id);
        return result;
    }
    
    /// <summary>
    /// Same two null checks as GetNodeHandle, returning the handle as an idskernel.Object*.
    /// </summary>
    internal static unsafe idskernel.Object* GetObjectHandle(DrabeTix.IdsKernel.ObjectImpl pInterface)
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Object* handle = pInterface.GetHandle();
        if ((idskernel.Object*)handle == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    
    /// <summary>
    /// Same holder lookup as GetMenu, with the target cast to ClassContextImpl.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.ClassContextImpl GetClassContext(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        DrabeTix.IdsKernel.ClassContextImpl result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            result = (DrabeTix.IdsKernel.ClassContextImpl)GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    /// <summary>
    /// Untyped form of the lookups above: the handle target is returned as object with no cast, so
    /// no type mismatch can throw here. A null object still gives null, and a missing holder still
    /// throws.
    /// </summary>
    internal static unsafe object GetInterface(idskernel.Object* pObject, idskernel.IIMId* id)
    {
        object result;
        if (((idskernel.Object*)pObject == (idskernel.Object*)null))
        {
            result = null;
            return result;
        }
        interfacecore.InterfaceHolder* ptr = (interfacecore.InterfaceHolder*)eor(pObject, id);
        if (((interfacecore.InterfaceHolder*)ptr != (interfacecore.InterfaceHolder*)null))
        {
            result = GetHandleTarget((hi*)((byte*)ptr + 20));
            return result;
        }
        throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
    }
    
    internal static unsafe std.es* ForwardWideAllocator(std.es* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Returns self and ignores _Al, so copying an allocator writes nothing.
    /// </summary>
    internal static unsafe std.es* CopyWideAllocator(std.es* self, std.es* _Al)
    {
        return self;
    }
    
    /// <summary>
    /// Same two null checks as GetNodeHandle, returning the handle as an idskernel.Item*.
    /// </summary>
    internal static unsafe idskernel.Item* GetItemHandle(DrabeTix.IdsKernel.ObjectImpl pInterface)
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }
        idskernel.Item* handle = pInterface.GetHandle();
        if ((idskernel.Item*)handle == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }
        return handle;
    }
    
    /// <summary>
    /// Looks up an Int entry under pParent by luid through fbi and epk. A missing entry gives 0, so
    /// a caller cannot tell an absent value from a stored 0.
    /// </summary>
    internal static unsafe int GetIntValue(idskernel.Node* pParent, uint luid)
    {
        idskernel.Int* ptr = (idskernel.Int*)epk(fbi(pParent), luid);
        if (((idskernel.Int*)ptr == (idskernel.Int*)null))
        {
            return 0;
        }
        // Only a non-null entry reaches epj, whose result is returned as the value.
        return epj((idskernel.ho*)ptr);
    }
    
    /// <summary>
    /// Reads the size field at offset 16, the same field TidyWideString resets to 0.
    /// </summary>
    internal static unsafe uint WideStringSize(std.bf* self)
    {
        return (uint)*(int*)((byte*)self + 16);
    }
    
    /// <summary>
    /// Writes _Marker into the first 4 bytes of the block and returns a pointer 8 bytes further on,
    /// so the caller's data starts after an 8-byte header; a null block comes back as null
    /// untouched.
    /// </summary>
    internal static unsafe void* _MarkAllocaS(void* _Ptr, uint _Marker)
    {
        if (((void*)_Ptr != (void*)null))
        {
            *(int*)_Ptr = (int)_Marker;
            _Ptr = (void*)((byte*)_Ptr + 8uL);
        }
        return _Ptr;
    }
    
    /// <summary>
    /// Adds room for that 8-byte header, or returns 0 if the sum wraps past 32 bits. For example,
    /// 0xFFFFFFFA + 8 truncates to 2, which is not above the input, so the result is 0.
    /// </summary>
    internal static uint _MallocaComputeSize(uint _Size)
    {
        uint size = (uint)((ulong)_Size + 8uL);
        int result;
        if (size <= _Size)
        {
            result = 0;
        }
        else
        {
            result = (int)size;
        }
        return (uint)result;
    }
    
    /// <summary>
    /// Same inline-or-heap choice as GetWideStringPtr, made on the string object: capacity 8 or
    /// more means the first field is a heap pointer.
    /// </summary>
    internal static unsafe char* GetWideStringBuffer(std.bf* self)
    {
        char* ptr = (char*)self;
        if (8u <= (uint)*(int*)((byte*)self + 20))
        {
            ptr = *(char**)self;
        }
        return ptr;
    }
    
    internal static unsafe std.hp* NarrowAllocatorIdentity(std.hp* self)
    {
        return self;
    }
    
    /// <summary>
    /// Narrow counterpart with a 16-byte inline buffer: capacity 16 or more at offset 20 means the
    /// first field is a heap pointer, while capacity 15 returns self.
    /// </summary>
    internal static unsafe sbyte* GetNarrowStringPtr(std.hr* self)
    {
        sbyte* ptr = (sbyte*)self;
        if (16u <= (uint)*(int*)((byte*)self + 20))
        {
            ptr = *(sbyte**)self;
        }
        return ptr;
    }
    
    internal static unsafe sbyte* CopyNarrowChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        // Narrow chars are one byte each, so _Count is passed as the byte count without scaling.
        memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }
    
    internal static unsafe uint NarrowAllocatorMaxSize(std.hp* allocator)
    {
        // Reports the largest 32-bit count, independent of the allocator passed in.
        return uint.MaxValue;
    }
    
    internal static unsafe std.hp* NarrowAllocatorOfPair(std.hq* self)
    {
        return (std.hp*)self;
    }
    
    internal static unsafe std.hp* NarrowAllocatorOfString(std.hn* self)
    {
        return (std.hp*)self;
    }
    
    internal static unsafe uint NarrowStringMaxSize(std.hn* self)
    {
        return 2147483647u;
    }
    
    /// <summary>
    /// One byte per char, so the count is already the byte count and no multiplication can wrap.
    /// </summary>
    internal static uint NarrowByteCount(uint _Count)
    {
        return _Count;
    }
    
    /// <summary>
    /// Same size routing as Allocate, with _Count used directly as bytes: 4096 or more aligned, 1
    /// to 4095 plain, 0 null.
    /// </summary>
    internal static unsafe sbyte* AllocateNarrowChars(std.hp* self, uint _Count)
    {
        void* ptr;
        if (4096u <= _Count)
        {
            ptr = AllocateAligned(_Count);
        }
        else if (_Count != 0u)
        {
            ptr = @new(_Count);
        }
        else
        {
            ptr = null;
        }
        return (sbyte*)ptr;
    }
    
    internal static unsafe sbyte* NarrowPointerIdentity(sbyte* _Ptr)
    {
        return _Ptr;
    }
    
    internal static unsafe sbyte** ForwardNarrowPointerRef(sbyte** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copies the 4-byte pointer value from value into _Obj.
    /// </summary>
    internal static unsafe void ConstructNarrowPointer(sbyte** _Obj, sbyte** value)
    {
        *(int*)_Obj = *(int*)value;
    }
    
    /// <summary>
    /// Counts the bytes before the first zero. For example, "abc" followed by 0 returns 3; an empty
    /// string returns 0 without entering the loop.
    /// </summary>
    internal static unsafe uint NarrowStringLength(sbyte* _First)
    {
        sbyte* ptr = _First;
        if ((sbyte)(*_First) != 0)
        {
            do
            {
                ptr++;
            }
            while ((sbyte)(*ptr) != 0);
        }
        return (uint)((int)ptr - (int)_First);
    }
    
    /// <summary>
    /// Measures the zero-terminated _Ptr as NarrowStringLength does and hands pointer and length to
    /// cva, returning cva's result. The terminator is not counted, so "hi" passes length 2.
    /// </summary>
    internal static unsafe std.hn* AssignNarrowString(std.hn* self, sbyte* _Ptr)
    {
        sbyte* ptr = _Ptr;
        if ((sbyte)(*_Ptr) != 0)
        {
            do
            {
                ptr++;
            }
            while ((sbyte)(*ptr) != 0);
        }
        int length = (int)((int)ptr - (int)_Ptr);
        return cva(self, _Ptr, (uint)length);
    }
    
    internal static unsafe std.hp* ForwardNarrowAllocator(std.hp* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Zeroes the first 4 bytes so the inline buffer reads as an empty string.
    /// </summary>
    internal static unsafe std.hr._Bxty* InitNarrowBuffer(std.hr._Bxty* self)
    {
        *(int*)self = 0;
        return (std.hr._Bxty*)self;
    }
    
    internal static unsafe std.hp* MoveNarrowAllocator(std.hp* _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// No body; neither allocator nor container is touched.
    /// </summary>
    internal static unsafe void AllocateProxy(std._Container_base0* self, std._Fake_allocator* allocator)
    {
    }
    
    internal static unsafe std.hr* NarrowStringIdentity(std.hr* _Val)
    {
        return _Val;
    }
    
    internal static unsafe std.hr* ForwardNarrowString(std.hr* _Val)
    {
        return _Val;
    }
    
    internal static unsafe void* NarrowIteratorAddress(sbyte** _It)
    {
        return (void*)_It;
    }
    
    internal static unsafe sbyte** NarrowPointerRefIdentity(sbyte** _Val)
    {
        return _Val;
    }
    
    internal static unsafe sbyte** ForwardNarrowPointer(sbyte** _Arg)
    {
        return _Arg;
    }
    
    /// <summary>
    /// Copies the 4-byte pointer value from value into _Obj.
    /// </summary>
    internal static unsafe void StoreNarrowPointer(sbyte** _Obj, sbyte** value)
    {
        *(int*)_Obj = *(int*)value;
    }
    
    /// <summary>
    /// No body, so nothing is exchanged between the two containers.
    /// </summary>
    internal static unsafe void SwapContainer(std._Container_base0* self, std._Container_base0* other)
    {
    }
    
    /// <summary>
    /// No body; both strings are left as they are.
    /// </summary>
    internal static unsafe void SwapNarrowString(std.hn* self, std.hn* _Right)
    {
    }
    
    /// <summary>
    /// Resets a narrow string to the empty inline state: size 0, capacity 15 (below the 16 that
    /// IsNarrowLarge and GetNarrowStringPtr test) and a zero first byte. Any heap pointer in the
    /// first field is overwritten without being released.
    /// </summary>
    internal static unsafe void TidyNarrowString(std.hn* self)
    {
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 15;
        *(sbyte*)self = 0;
    }
    
    internal static unsafe void DestroyNarrowBuffer(std.hr._Bxty* self)
    {
    }
    
    internal static unsafe void DestroyNarrowString(std.hr* self)
    {
    }
    
    internal static unsafe void DestroyNarrowPair(std.hq* self)
    {
    }
    
    /// <summary>
    /// True when capacity at offset 20 is 16 or more, the same test GetNarrowStringPtr uses to pick
    /// the heap pointer. The MarshalAs attribute returns the bool as a single byte to native
    /// callers.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNarrowLarge(std.hr* self)
    {
        bool result = 16u <= (uint)*(int*)((byte*)self + 20);
        return result;
    }
    
    /// <summary>
    /// Returns the same address typed as the allocator.
    /// </summary>
    internal static unsafe std.hp* GetNarrowAllocatorOfPair(std.hq* self)
    {
        return (std.hp*)self;
    }
    
    internal static unsafe std.hp* GetNarrowAllocatorOfString(std.hn* self)
    {
        return (std.hp*)self;
    }
    
    internal static unsafe void DestroyNarrowPointer(sbyte** _Obj)
    {
    }
    
    /// <summary>
    /// Copies one byte from _Right to _Left.
    /// </summary>
    internal static unsafe void AssignNarrowChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }
    
    /// <summary>
    /// Zeroes the reference count at offset 0, which AddModuleRef and ReleaseModuleRef adjust,
    /// along with the int at offset 4 and the bytes at offsets 8 and 9.
    /// </summary>
    internal static unsafe DrabeTix.IdsKernel.Module* InitModule(DrabeTix.IdsKernel.Module* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(sbyte*)((byte*)self + 8) = 0;
        *(sbyte*)((byte*)self + 9) = 0;
        return (DrabeTix.IdsKernel.Module*)self;
    }
    
    /// <summary>
    /// Increments the count and calls cwj only on the step from 0 to 1, so later adds do not repeat
    /// it.
    /// </summary>
    internal static unsafe void AddModuleRef(DrabeTix.IdsKernel.Module* self)
    {
        *(int*)self += 1;
        if (1 == *(int*)self)
        {
            cwj(self);
        }
    }
    
    /// <summary>
    /// Decrements the count and calls dqz only when it reaches exactly 0. Calls must pair with
    /// AddModuleRef: two adds then two releases run cwj once (0 to 1) and dqz once (1 to 0).
    /// </summary>
    internal static unsafe void ReleaseModuleRef(DrabeTix.IdsKernel.Module* self)
    {
        *(int*)self -= 1;
        if (0 == *(int*)self)
        {
            dqz(self);
        }
    }
    
    /// <summary>
    /// Each DestroyFactory overload passes its factory pointer to epn typed as
    /// idskernel.InterfaceFactory*. The overloads differ only in parameter type, so the caller's
    /// static pointer type picks the overload.
    /// </summary>
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ib* self)
    {
        // The explicit pointer cast changes only the static type and applies no offset, so the
        // InterfaceFactory data must begin at the very start of the factory object.
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ic* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ie* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ig* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ih* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ii* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ij* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ik* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.il* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.im* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.io* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ip* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iq* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ir* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.it* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iu* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iv* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iw* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ix* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iy* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.iz* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ja* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jb* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jc* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jd* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.je* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jf* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jg* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jh* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ji* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jj* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jk* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jl* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jm* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jn* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jo* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jp* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jq* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jr* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.js* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jt* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ju* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jv* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jw* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jx* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jy* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.jz* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ka* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kb* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kc* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kd* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ke* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kf* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kg* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kh* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ki* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kj* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kk* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kl* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.km* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kn* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ko* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kp* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kq* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kr* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ks* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kt* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ku* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kv* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kw* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kx* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ky* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.kz* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.la* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lb* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lc* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ld* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.le* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lf* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lg* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lh* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.li* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lj* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lk* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ll* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lm* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ln* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lo* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lp* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lq* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lr* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ls* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lt* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lu* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lv* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lw* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lx* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ly* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.lz* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.ma* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.mb* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.mc* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.md* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.me* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
    
    /// <summary>
    /// C# has no implicit conversion between distinct struct pointer types. Supporting another
    /// factory type therefore needs one more overload of this same shape.
    /// </summary>
    internal static unsafe void DestroyFactory(DrabeTix.IdsKernel.mf* self)
    {
        epn((idskernel.InterfaceFactory*)self);
    }
}
