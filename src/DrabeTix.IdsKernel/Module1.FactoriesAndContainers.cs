/*
 * Connects native kernel structures to managed code through raw pointer helpers. Many
 * DestroyFactory overloads pass typed factory pointers into epn. GCHandle helpers store managed
 * objects in native 32-bit slots, from which they can later be read back or retargeted. The
 * wrapper-to-handle converters check for a null wrapper and a missing native handle before
 * returning a pointer, and interface lookups go through a holder found by id. The other helpers
 * work on fixed byte offsets: they zero, copy and step iterator words, find inline or separate
 * string text, copy query-hint payloads by type tag, and size allocations, choosing csi or @new at
 * 4096 bytes.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Every DestroyFactory overload has this same one-line body: it casts its pointer to
    /// idskernel.InterfaceFactory* and passes it to epn. The cast does not move the address, so epn
    /// receives exactly the address the caller passed. An overload for a further type should follow
    /// the same pattern.
    /// </summary>
    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mg* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mh* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mi* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mj* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mk* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ml* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mm* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mn* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mo* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mp* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mq* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mr* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ms* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mt* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mu* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mv* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mw* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mx* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.my* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.mz* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.na* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nb* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nc* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nd* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ne* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nf* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ng* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nh* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ni* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nj* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nk* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nl* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nm* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nn* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.no* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.np* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nq* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nr* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ns* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nt* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nu* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nv* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nw* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nx* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ny* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.nz* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oa* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ob* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oc* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.od* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oe* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.of* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.og* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oh* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oi* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oj* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ok* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ol* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.om* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oo* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.op* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oq* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.os* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ot* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ou* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ov* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ow* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.ox* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oy* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.oz* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.pa* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.pb* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    internal static void DestroyFactory(
        DrabeTix.IdsKernel.pc* self
    )
    {
        Module1.epn((idskernel.InterfaceFactory*)self);
    }

    /// <summary>
    /// Allocates a normal GCHandle for p, which keeps p reachable until the handle is freed, and
    /// writes the handle's value as a 32-bit int into the first word of b. dxz and dxy later
    /// rebuild the handle from that word, so the word must not be overwritten while the handle is
    /// in use. Returns b so calls can be chained.
    /// </summary>
    internal static interfacecore.hj* ctp(
        interfacecore.hj* b,
        object p
    )
    {
        void* gch = GCHandle.ToIntPtr(GCHandle.Alloc(p)).ToPointer();
        *(int*)b = (int)gch;

        return b;
    }

    /// <summary>
    /// Retargets the handle already stored in b to the object that r's handle holds, which is read
    /// through dxz. No new handle is allocated, so b must first have been filled by cto or ctp.
    /// Example: if b holds A and r holds B, both handles hold B afterwards, and A is no longer kept
    /// alive through b.
    /// </summary>
    internal static hi* dxy(
        hi* b,
        hi* r
    )
    {
        object p = Module1.dxz(r);
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)b));
        handle.Target = p;

        return b;
    }

    [SecuritySafeCritical()]
    internal static object dxz(
        hi* b
    )
    {
        // Rebuilds the GCHandle from the integer in b's first word and returns its current target;
        // the handle itself stays allocated.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)b));
        return handle.Target;
    }

    /// <summary>
    /// Same storage scheme as ctp, but typed for the hi* slots that dxz and dxy read.
    /// </summary>
    internal static hi* cto(
        hi* b,
        object t
    )
    {
        void* gch = GCHandle.ToIntPtr(GCHandle.Alloc(t)).ToPointer();
        *(int*)b = (int)gch;

        return b;
    }

    /// <summary>
    /// A null pObject yields null instead of an exception. A non-null object that eor finds no
    /// holder for under this id throws InvalidInterfaceObjectException.
    /// </summary>
    internal static DrabeTix.IdsKernel.IFactoryDatabase dya(
        idskernel.Object* pObject,
        idskernel.IIMId* id
    )
    {
        if (pObject == null)
        {
            return null;
        }

        interfacecore.InterfaceHolder* holder = (interfacecore.InterfaceHolder*)Module1.eor(pObject, id);
        if (holder != null)
        {
            // The managed interface sits 20 bytes into the holder; ctr reads it from there before
            // the cast to IFactoryDatabase.
            hi* pInterface = (hi*)((byte*)holder + 20);
            return (DrabeTix.IdsKernel.IFactoryDatabase)Module1.ctr(pInterface);
        }
        else
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidInterfaceObjectException();
        }
    }

    internal static DrabeTix.IdsKernel.IFactoryDatabase dya(
        idskernel.Object* pObject
    )
    {
        // Uses the id from the IIMIdHolder singleton as the default lookup key.
        return Module1.dya(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }

    /// <summary>
    /// This placement form ignores size and tag and returns _Where unchanged, so the caller
    /// supplies the memory and nothing is allocated.
    /// </summary>
    internal static void* @new(
        uint size,
        void* _Where,
        k.__clr_placement_new_t tag
    )
    {
        return _Where;
    }

    /// <summary>
    /// The matching placement delete does nothing, because the memory belongs to whoever supplied
    /// _Where.
    /// </summary>
    internal static void delete(
        void* pointer,
        void* where,
        k.__clr_placement_new_t tag
    )
    {
        return;
    }

    /// <summary>
    /// Compares up to _N 16-bit units as unsigned values and returns 0, -1 or 1. Example: comparing
    /// "ab" with "ac" for _N 2, the first units match and i drops to 1. Then 0x62 is below 0x63, so
    /// the loop stops and the result is -1.
    /// </summary>
    internal static int wmemcmp(
        char* _S1,
        char* _S2,
        uint _N
    )
    {
        // For an unsigned count this matches only 0, and in that case neither buffer is read.
        if (_N <= 0)
        {
            return 0;
        }

        uint i = _N;
        // The loop reads both units before it tests i, which relies on _N being at least 1 at this
        // point.
        while (*(ushort*)_S1 == *(ushort*)_S2)
        {
            _S1 = _S1 + 1;
            _S2 = _S2 + 1;
            --i;
            if (i <= 0)
            {
                return 0;
            }
        }

        // Reaching this point means the current units differ, so the >= test acts as > and gives 1
        // when _S1's unit is larger.
        int result = -1;
        if (*(ushort*)_S1 >= *(ushort*)_S2)
        {
            return -result;
        }

        return result;
    }

    internal static void dyb(
        std.exception_ptr* b
    )
    {
        // Ends the exception_ptr in place through the runtime helper __ExceptionPtrDestroy.
        __ExceptionPtrDestroy((void*)b);
    }

    [SpecialName()]
    internal static std.exception_ptr* dyc(
        std.exception_ptr* b,
        std.exception_ptr* _Rhs
    )
    {
        // Copy-assigns _Rhs into b with __ExceptionPtrCopy and returns b.
        __ExceptionPtrCopy((void*)b, (void*)_Rhs);
        return b;
    }

    internal static void dyf(
        std._Iterator_base12* b,
        std._Container_base12* _Parent
    )
    {
        // Sets the iterator's first word to the container's first word, or to 0 when there is no
        // container; no other part of b is written.
        if (_Parent != null)
        {
            *(int*)b = *(int*)_Parent;
        }
        else
        {
            *(int*)b = 0;
        }
    }

    /// <summary>
    /// Assigns one QueryHint data block to another. The type tag at offset 32 is copied first, then
    /// only the payload that the tag selects. Any tag outside 1 to 6 copies just the tag and leaves
    /// b's payload bytes as they were. Example: data with tag 3 and int 7 gives b tag 3 with 7 in
    /// its first int.
    /// </summary>
    internal static idskernel.QueryHint._data* dzg(
        idskernel.QueryHint._data* b,
        idskernel.QueryHint._data* data
    )
    {
        // Self-assignment returns b unchanged.
        if (b == data)
        {
            return b;
        }

        int queryHintType = *(int*)((byte*)data + 32);
        *(int*)((byte*)b + 32) = queryHintType;

        switch (queryHintType)
        {
            // Tag 1 copies an 8-byte double, tags 2 to 4 copy an int, and tag 5 copies a single
            // byte, all from offset 0.
            case 1:
                {
                    *(double*)b = *(double*)data;
                }
                break;
            case 2:
                {
                    *(int*)b = *(int*)data;
                }
                break;
            case 3:
                {
                    *(int*)b = *(int*)data;
                }
                break;
            case 4:
                {
                    *(int*)b = *(int*)data;
                }
                break;
            case 5:
                {
                    *(byte*)b = *(byte*)data;
                }
                break;
            case 6:
                {
                    // The string payload begins 8 bytes in, past the 8-byte slot used by the
                    // scalar payloads, and is copied with ebx.
                    Module1.ebx((std.bf*)((byte*)b + 8), (std.bf*)((byte*)data + 8));
                }
                break;
        }

        return b;
    }

    /// <summary>
    /// Returns ewf's answer for languageString against the settings of the project from euy(epl()).
    /// If there is no project, it returns false without calling ewf.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool dzi(
        std.bf* languageString
    )
    {
        idskernel.Project* pProject = Module1.euy(Module1.epl());
        if (pProject == null)
        {
            return false;
        }

        idskernel.Item* settings = (idskernel.Item*)Module1.etx(pProject);
        // edx is a plain pointer cast, so the item from etx is read as Settings at the same
        // address.
        idskernel.Settings* mappedSettings = Module1.edx(settings);
        return Module1.ewf(mappedSettings, languageString);
    }

    /// <summary>
    /// Copy-assigns the two 32-bit words of StdRun into b.
    /// </summary>
    [SpecialName()]
    internal static CStdRun* dzj(
        CStdRun* b,
        CStdRun* StdRun
    )
    {
        *(int*)b = *(int*)StdRun;
        *(int*)((byte*)b + 4) = *(int*)((byte*)StdRun + 4);
        return b;
    }

    /// <summary>
    /// Clears the stored object pointer to 0; dzm then returns null until the word is set again.
    /// </summary>
    internal static stdapi.PObject* dzk(
        stdapi.PObject* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    internal static stdapi.IObject* dzm(
        stdapi.PObject* b
    )
    {
        // Returns the pointer kept in the first word as is, with no null check.
        return (stdapi.IObject*)*(int*)b;
    }

    /// <summary>
    /// Zeroes all four 32-bit words of the zone.
    /// </summary>
    internal static ManagedOperators.Zone_t* dzu(
        ManagedOperators.Zone_t* b
    )
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        *(int*)((byte*)b + 12) = 0;
        return b;
    }

    /// <summary>
    /// Copy-assigns the four words and returns b. dzv below does the same copy without returning b.
    /// </summary>
    [SpecialName()]
    internal static ManagedOperators.Zone_t* dzu(
        ManagedOperators.Zone_t* b,
        ManagedOperators.Zone_t* zone
    )
    {
        *(int*)b = *(int*)zone;
        *(int*)((byte*)b + 4) = *(int*)((byte*)zone + 4);
        *(int*)((byte*)b + 8) = *(int*)((byte*)zone + 8);
        *(int*)((byte*)b + 12) = *(int*)((byte*)zone + 12);
        return b;
    }

    internal static void dzv(
        ManagedOperators.Zone_t* b,
        ManagedOperators.Zone_t* zone
    )
    {
        *(int*)b = *(int*)zone;
        *(int*)((byte*)b + 4) = *(int*)((byte*)zone + 4);
        *(int*)((byte*)b + 8) = *(int*)((byte*)zone + 8);
        *(int*)((byte*)b + 12) = *(int*)((byte*)zone + 12);
    }

    internal static void eac(
        ocrengines.GeoCompact* b,
        std.bf* value
    )
    {
        // The string inside a GeoCompact starts 4 bytes in; assignment goes through ebx, so its
        // self-assignment check applies here too.
        Module1.ebx((std.bf*)((byte*)b + 4), value);
    }

    internal static void ead(
        ocrengines.GeoCompact* b,
        ocrengines.GeoCompact* rhs
    )
    {
        // Copies the string at offset 4 first and then six 32-bit fields at offsets 28 through 48.
        // The string spans offsets 4 to 27, which matches the size and inline-or-pointer fields
        // that ebx reads at +16 and +20.
        Module1.ebx((std.bf*)((byte*)b + 4), (std.bf*)((byte*)rhs + 4));

        *(int*)((byte*)b + 28) = *(int*)((byte*)rhs + 28);
        *(int*)((byte*)b + 32) = *(int*)((byte*)rhs + 32);
        *(int*)((byte*)b + 36) = *(int*)((byte*)rhs + 36);
        *(int*)((byte*)b + 40) = *(int*)((byte*)rhs + 40);
        *(int*)((byte*)b + 44) = *(int*)((byte*)rhs + 44);
        *(int*)((byte*)b + 48) = *(int*)((byte*)rhs + 48);
    }

    internal static void eag(
        ocrengines.CharCompact* b,
        ocrengines.GeoCompact* rhs
    )
    {
        // Reuses the GeoCompact copy for the shared prefix, then copies the 16-bit value at 52.
        // rhs is typed GeoCompact*, but it must point to a block at least 54 bytes long, because
        // offset 52 is read from it.
        Module1.ead((ocrengines.GeoCompact*)b, rhs);
        *(ushort*)((byte*)b + 52) = *(ushort*)((byte*)rhs + 52);
    }

    internal static void eai(
        ocrengines.CharCompact* b
    )
    {
        // eai and eam pass their object to eaa as a GeoCompact, because both types begin with the
        // GeoCompact layout.
        Module1.eaa((ocrengines.GeoCompact*)b);
    }

    internal static void eak(
        ocrengines.CharPosCompact* b,
        ocrengines.GeoCompact* rhs
    )
    {
        // Adds the int at 56 to the CharCompact fields, which ends the 60-byte element that edh
        // and ecl use as their element size.
        ead((ocrengines.GeoCompact*)b, rhs);
        *(ushort*)((byte*)b + 52) = *(ushort*)((byte*)rhs + 52);
        *(int*)((byte*)b + 56) = *(int*)((byte*)rhs + 56);
    }

    internal static void eam(
        ocrengines.CharPosCompact* b
    )
    {
        Module1.eaa((ocrengines.GeoCompact*)b);
    }

    internal static Rectangle eap(
        idskernel.Box* pBox
    )
    {
        // The Rectangle constructor takes x, y, width, height, so erd gives X, ere gives Y, erg
        // gives Width and erf gives Height; swapping the last two calls would swap width and
        // height.
        return new Rectangle(
                Module1.erd(pBox),
                Module1.ere(pBox),
                Module1.erg(pBox),
                Module1.erf(pBox)
            );
    }

    internal static double ear(
        int num
    )
    {
        // Converting an int to a double is exact for every int value.
        return num;
    }

    internal static int eas(
        double measure
    )
    {
        // The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2. NaN or a value
        // outside the int range gives an unspecified int in unchecked C#.
        return (int)measure;
    }

    internal static Tuple<Point, Point> eat(
        idskernel.Line* pLine
    )
    {
        // Item1 is built from eun and euo and Item2 from eup and euq; each coordinate is cast to
        // int, which drops any fraction.
        return new Tuple<Point, Point>(
                new Point(
                    (int)Module1.eun(pLine),
                    (int)Module1.euo(pLine)
                ),
                new Point(
                    (int)Module1.eup(pLine),
                    (int)Module1.euq(pLine)
                )
            );
    }

    /// <summary>
    /// eav, eaw, eax and eay each clear the first word, the element pointer, to 0.
    /// </summary>
    internal static DrabeTix.IdsKernel.UnmanagedStringIterator* eav(
        DrabeTix.IdsKernel.UnmanagedStringIterator* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    internal static std.sm* eaw(
        std.sm* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    internal static DrabeTix.IdsKernel.UnmanagedBoolIterator* eax(
        DrabeTix.IdsKernel.UnmanagedBoolIterator* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    internal static std.sn* eay(
        std.sn* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    /// <summary>
    /// Moves the element pointer forward by 8 bytes, one element of the sequence that ebb reads as
    /// std.so.
    /// </summary>
    internal static std.sn* eba(
        std.sn* b
    )
    {
        *(int*)b = *(int*)b + 8;
        return b;
    }

    internal static std.so* ebb(
        std.sn* b
    )
    {
        // Returns the element address held in the first word.
        return (std.so*)*(int*)b;
    }

    /// <summary>
    /// ebc and ebg compare only the first words, so two iterators are equal when they hold the same
    /// element address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ebc(
        std.sp* b,
        std.sp* _Right
    )
    {
        return *(int*)b == *(int*)_Right;
    }

    internal static std.sp* ebd(
        std.sp* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    /// <summary>
    /// Moves forward by 24 bytes, one element of the sequence that ebf reads as std.bf.
    /// </summary>
    internal static std.sm* ebe(
        std.sm* b
    )
    {
        *(int*)b = *(int*)b + 24;
        return b;
    }

    internal static std.bf* ebf(
        std.sm* b
    )
    {
        return (std.bf*)*(int*)b;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ebg(
        std.sq* b,
        std.sq* _Right
    )
    {
        return *(int*)b == *(int*)_Right;
    }

    internal static std.sq* ebh(
        std.sq* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    /// <summary>
    /// Hands _Right's first two words, a begin and end address, to ejk with a forward iterator tag.
    /// The b != _Right test skips self-assignment; ecr does the same call without that test.
    /// </summary>
    internal static std.sw* ebm(
        std.sw* b,
        std.sw* _Right
    )
    {
        if (b != _Right)
        {
            std.forward_iterator_tag tag = default(std.forward_iterator_tag);
            Module1.ejk(b, *(int*)_Right, *(int*)((byte*)_Right + 4), tag);
        }

        return b;
    }

    /// <summary>
    /// ebn and ebq forward to ecq and ect respectively.
    /// </summary>
    internal static void ebn(
        std.sw* b
    )
    {
        Module1.ecq(b);
    }

    /// <summary>
    /// Zeroes the three words, leaving no begin, end or capacity address.
    /// </summary>
    internal static std.sw* ebo(
        std.sw* b
    )
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return b;
    }

    internal static void ebq(
        std.tc* b
    )
    {
        Module1.ect(b);
    }

    /// <summary>
    /// Clears both words and then has dordanor install a fresh head node, so b's first word holds
    /// that node, not 0, when this returns.
    /// </summary>
    internal static std.tc* ebr(
        std.tc* b
    )
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        Module1.dordanor(b);
        return b;
    }

    internal static stdapi.si* ebs(
        stdapi.si* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    internal static stdapi.sh* ebt(
        stdapi.sh* b
    )
    {
        *(int*)b = 0;
        return b;
    }

    /// <summary>
    /// Copy-assigns two doubles, 16 bytes in all.
    /// </summary>
    [SpecialName()]
    internal static sg* ebu(
        sg* b,
        sg* Point
    )
    {
        *(double*)b = *(double*)Point;
        *(double*)((byte*)b + 8) = *(double*)((byte*)Point + 8);
        return b;
    }

    internal static idskernel.Item* ebv(
        idslst.gs.node* b
    )
    {
        // A list node holds its Item pointer at offset 8, after the two words that dordanor uses
        // for links.
        return (idskernel.Item*)*(int*)((byte*)b + 8);
    }

    /// <summary>
    /// When the field at offset 20 of _Right is 8 or more, the characters are in a separate buffer
    /// whose address is at offset 0. Otherwise they sit inline from offset 0. That address and the
    /// count at offset 16 go to ctf. Example: a field value of 7 reads inline, and a value of 15
    /// follows the pointer.
    /// </summary>
    internal static std.bf* ebx(
        std.bf* b,
        std.bf* _Right
    )
    {
        // Self-assignment leaves b as it is and never calls ctf.
        if (b != _Right)
        {
            char* buf2 = (char*)_Right;
            if (8u <= (uint)*(int*)((byte*)_Right + 20))
            {
                buf2 = (char*)*(int*)_Right;
            }

            Module1.ctf(b, buf2, (uint)*(int*)((byte*)_Right + 16));
        }

        return b;
    }

    /// <summary>
    /// The same inline-or-pointer choice for single-byte characters, where the threshold is 16: a
    /// field at offset 20 below 16 means the text starts at b itself. fay further down does the
    /// same for std.hr.
    /// </summary>
    internal static sbyte* eby(
        std.hn* b
    )
    {
        sbyte* res = (sbyte*)b;
        if (16u <= (uint)*(int*)((byte*)b + 20))
        {
            res = (sbyte*)*(int*)b;
        }

        return res;
    }

    internal static void ecc(
        std.vv* b
    )
    {
        // Calls eck only for a non-zero stored pointer, so an empty object passes nothing on.
        uint ptr = (uint)*(int*)b;
        if (ptr != 0u)
        {
            Module1.eck(ptr);
        }
    }

    /// <summary>
    /// ecd, ecg, edk and edq accept their arguments and do nothing.
    /// </summary>
    internal static void ecd(
        std.sp* b,
        std.sp* _Right
    )
    {
    }

    /// <summary>
    /// Same 8-byte stepping as eba, for std.sp; ecf below reads the element address as std.so.
    /// </summary>
    internal static std.sp* ece(
        std.sp* b
    )
    {
        *(int*)b = *(int*)b + 8;
        return b;
    }

    internal static std.so* ecf(
        std.sp* b
    )
    {
        return (std.so*)*(int*)b;
    }

    internal static void ecg(
        std.sq* b,
        std.sq* _Right
    )
    {
    }

    /// <summary>
    /// Same 24-byte stepping as ebe, for std.sq; eci reads the element as std.bf.
    /// </summary>
    internal static std.sq* ech(
        std.sq* b
    )
    {
        *(int*)b = *(int*)b + 24;
        return b;
    }

    internal static std.bf* eci(
        std.sq* b
    )
    {
        return (std.bf*)*(int*)b;
    }

    /// <summary>
    /// ecj, fbc, edf, fbd, edj, fbe, edm, fbf, edt, fbg, edu and fbh only reinterpret b as another
    /// type at the same address.
    /// </summary>
    internal static std.vw* ecj(
        std.sr* b
    )
    {
        return (std.vw*)b;
    }

    internal static void ecl(
        std.sr* b,
        uint _Newcapacity
    )
    {
        // Gets room for _Newcapacity 60-byte elements from edh. The first two words are set to the
        // start, which means size zero, and the third to the end of capacity. Example: a capacity
        // of 3 puts the end at start + 180.
        ocrengines.CharPosCompact* newvec = Module1.edh(
                (std.vw*)b,
                _Newcapacity
            );
        *(int*)b = (int)newvec;
        *(int*)((byte*)b + 4) = (int)newvec;
        *(int*)((byte*)b + 8) = (int)newvec + (int)_Newcapacity * 60;
    }

    /// <summary>
    /// ecm and ecy return b untouched and ignore the allocator argument.
    /// </summary>
    internal static std.vw* ecm(
        std.vw* b,
        std.vw* _Al
    )
    {
        return b;
    }

    internal static void ecr(
        std.sw* b,
        std.sw* _Right,
        std.bh _Secure_partial_range_checking_tag
    )
    {
        std.forward_iterator_tag tag = default(std.forward_iterator_tag);
        Module1.ejk(b, *(int*)_Right, *(int*)((byte*)_Right + 4), tag);
    }

    internal static void dordanor(
        std.tc* b
    )
    {
        // Allocates one 12-byte node and points both of its first two words at the node itself, an
        // empty ring whose head links to itself; the node's address then becomes b's first word.
        std.wp* proxy = Module1.edp((std.wo*)b, 1u);
        *(int*)proxy = (int)proxy;
        *(int*)((byte*)proxy + 4) = (int)proxy;
        *(int*)b = (int)proxy;
    }

    internal static void ect(
        std.tc* b
    )
    {
        // eij runs on the head node before delete frees its 12 bytes; in the opposite order eij
        // would work on freed memory.
        Module1.eij((std.wo*)b, *(int*)b);
        Module1.delete(*(int*)b, 12u);
    }

    internal static void ecv(
        std.bf* b,
        std.bf* _Right,
        std.bh _Secure_partial_range_checking_tag
    )
    {
        // Same source choice as ebx, without the self-assignment check, so b and _Right are
        // expected to differ.
        char* buf2 = (char*)_Right;
        if (8u <= (uint)*(int*)((byte*)_Right + 20))
        {
            buf2 = (char*)*(int*)_Right;
        }

        Module1.ctf(b, buf2, (uint)*(int*)((byte*)_Right + 16));
    }

    internal static sbyte* fay(
        std.hr* b
    )
    {
        sbyte* res = (sbyte*)b;
        if (16u <= (uint)*(int*)((byte*)b + 20))
        {
            res = (sbyte*)*(int*)b;
        }

        return res;
    }

    internal static std.hp* ecy(
        std.hp* b,
        std.hp* _Al
    )
    {
        return b;
    }

    internal static ushort ecz()
    {
        // Returns 65535, the largest ushort value.
        return 65535;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool eda(
        ushort* _Left,
        ushort* _Right
    )
    {
        // Compares the two 16-bit values the pointers address, not the pointers themselves.
        return *_Left == *_Right;
    }

    internal static std.vw* edf(
        std.wi* b
    )
    {
        return (std.vw*)b;
    }

    internal static std.vw* fbc(
        std.sr* b
    )
    {
        return (std.vw*)b;
    }

    internal static ocrengines.CharPosCompact* edh(
        std.vw* b,
        uint _Count
    )
    {
        // Counts above 71582788 go to csv before the multiply: 71582788 * 60 is 4294967280 and
        // still fits a 32-bit uint, while 71582789 * 60 would wrap.
        if (71582788 < _Count)
        {
            Module1.csv();
        }

        uint bytes = 60 * _Count;
        // At 4096 bytes the allocation switches from @new to csi. Example: 68 elements need 4080
        // bytes and use @new, while 69 need 4140 bytes and use csi. A count of 0 returns null
        // without any call.
        if (bytes >= 4096)
        {
            return (ocrengines.CharPosCompact*)Module1.csi(bytes);
        }
        else if (bytes != 0)
        {
            return (ocrengines.CharPosCompact*)Module1.@new(bytes);
        }
        else
        {
            return (ocrengines.CharPosCompact*)null;
        }
    }

    internal static std.wj* edj(
        std.sw* b
    )
    {
        return (std.wj*)b;
    }

    internal static std.wj* fbe(
        std.sw* b
    )
    {
        return (std.wj*)b;
    }

    internal static void edk(
        std.sw* b,
        ManagedOperators.CharDescription* _First,
        ManagedOperators.CharDescription* _Last
    )
    {
    }

    internal static std.wo* edm(
        std.tc* b
    )
    {
        return (std.wo*)b;
    }

    internal static std.wo* fbf(
        std.tc* b
    )
    {
        return (std.wo*)b;
    }

    internal static std.bm* edn(
        std.tc* b,
        std.bm* e
    )
    {
        *(int*)e = *(int*)b;
        return e;
    }

    internal static std.wp* edp(
        std.wo* b,
        uint _Count
    )
    {
        // The same pattern for 12-byte nodes: 357913941 * 12 is 4294967292 and still fits. 341
        // nodes need 4092 bytes and use @new, while 342 need 4104 bytes and use csi.
        if (357913941 < _Count)
        {
            Module1.csv();
        }

        uint bytes = 12 * _Count;
        if (bytes >= 4096)
        {
            return (std.wp*)Module1.csi(bytes);
        }
        else if (bytes != 0)
        {
            return (std.wp*)Module1.@new(bytes);
        }

        return (std.wp*)null;
    }

    internal static void edq(
        std.bf* b,
        std.bf* _Right
    )
    {
    }

    internal static std.bm* eds(
        std.bm* b,
        std.wp* _Pnode,
        std.xc* _Plist
    )
    {
        *(int*)b = (int)_Pnode;
        return b;
    }

    internal static std.vw* fbd(
        std.wi* b
    )
    {
        return (std.vw*)b;
    }

    internal static std.wj* edt(
        std.xd* b
    )
    {
        return (std.wj*)b;
    }

    internal static std.wj* fbg(
        std.xd* b
    )
    {
        return (std.wj*)b;
    }

    internal static std.wo* edu(
        std.xg* b
    )
    {
        return (std.wo*)b;
    }

    internal static std.wo* fbh(
        std.xg* b
    )
    {
        return (std.wo*)b;
    }

    internal static idskernel.Settings* edx(
        idskernel.Item* pItem
    )
    {
        // A plain cast: the Settings pointer has the same address as the item.
        return (idskernel.Settings*)pItem;
    }

    internal static idskernel.Factory* edy(
        DrabeTix.IdsKernel.ObjectImpl pInterface
    )
    {
        // A null wrapper throws NullPointerException, and a wrapper whose GetHandle returns null
        // throws InvalidBOException, so a returned pointer is never null.
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }

        idskernel.Factory* pObject = pInterface.GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }

    internal static DrabeTix.IdsKernel.IObject edz(
        idskernel.Object* pObject
    )
    {
        // edz and eea overloads supply the IIMIdHolder singleton's id as the default.
        return Module1.edz(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }

    internal static idskernel.Item* cud(
        object pInterface
    )
    {
        // cud, eeb, ctu and eed apply the same two checks after casting to ObjectImpl; an argument
        // of another type makes the cast throw InvalidCastException.
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }

        idskernel.Item* pObject = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }

    internal static DrabeTix.IdsKernel.INode eea(
        idskernel.Object* pObject
    )
    {
        return Module1.eea(pObject, DrabeTix.IdsKernel.IIMIdHolder.Instance().GetId());
    }

    internal static idskernel.Event* eeb(
        object pInterface
    )
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }

        idskernel.Event* pObject = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }

    internal static idskernel.QueryHint* eec(
        object pInterface
    )
    {
        // Unlike the other converters, a null wrapper here gives a null pointer; only a wrapper
        // that has no handle throws.
        if (pInterface == null)
        {
            return null;
        }

        idskernel.QueryHint* pObject = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }

    internal static idskernel.Node* ctu(
        object pInterface
    )
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }

        idskernel.Node* pObject = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }

    internal static idskernel.ExportStream* eed(
        object pInterface
    )
    {
        if (pInterface == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.NullPointerException();
        }

        idskernel.ExportStream* pObject = ((DrabeTix.IdsKernel.ObjectImpl)pInterface).GetHandle();
        if (pObject == null)
        {
            throw new DrabeTix.IdsKernel.Exceptions.InvalidBOException();
        }

        return pObject;
    }
}
