/*
 * Low-level helpers that work on raw native memory by fixed byte offsets. Range copies move bytes
 * with memmove and return the destination end, and counting and stepping helpers convert byte
 * distances to or from element counts of 1, 4 or 8 bytes. Buffer setup writes three pointers at
 * offsets 0, 4 and 8, choosing aon or @new by requested size. Trace helpers resolve a GCHandle
 * stored 4 bytes into a tracer to an ITrace and forward level checks and messages, first turning
 * native wide strings into managed strings. Facet nodes are pushed onto a list rooted at yj, and
 * bnx frees that list.
 */
using DrabeTix.Diagnostics.Tracing;
using std;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;

internal partial class Module1
{
    /// <summary>
    /// Forwards to bkm with the same range and destination, passing self reinterpreted as the last
    /// argument.
    /// </summary>
    internal static unsafe jq._Grp_t* bit(js* self, jq._Grp_t* _First, jq._Grp_t* _Last, jq._Grp_t* _Dest)
    {
        return bkm(_First, _Last, _Dest, (jv*)self);
    }

    /// <summary>
    /// Returns the byte size for _Count 12-byte elements. Counts above 357913941 go to aaf first,
    /// because 357913941 * 12 = 4294967292 still fits in a uint while 357913942 * 12 = 4294967304
    /// would wrap.
    /// </summary>
    internal static uint biu(uint _Count)
    {
        if (_Count > 357913941u)
        {
            aaf();
        }
        return _Count * 12u;
    }

    /// <summary>
    /// Compares two byte buffers by value. Any length mismatch returns false before any byte is
    /// read. Two zero-length buffers compare equal, whatever their pointers are.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool biv(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        if (_Left_size != _Right_size)
        {
            return false;
        }
        for (uint index = 0; index < _Left_size; index++)
        {
            // Casting both sides to byte makes the comparison unsigned. Only equality is tested,
            // so the result is the same as with signed bytes.
            if ((byte)_Left[index] != (byte)_Right[index])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Copies the byte range [_First, _Last) to _Dest and returns the end of the copied elements.
    /// Because memmove is used, source and destination may overlap.
    /// </summary>
    internal static unsafe jq._Grp_t* biw(jq._Grp_t* _First, jq._Grp_t* _Last, jq._Grp_t* _Dest, jv* _Al)
    {
        int byteCount = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)byteCount);
        // Rounds the byte count down to whole 8-byte elements before adding it to _Dest. For
        // example, 24 bytes gives _Dest + 24.
        return (jq._Grp_t*)((byteCount >> 3) * 8 + (nint)_Dest);
    }

    internal static unsafe jq._Grp_t* bix(jq._Grp_t** _It)
    {
        return *_It;
    }

    internal static unsafe jj* biz(jj** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Same copy as biw, but for 4-byte elements. The end pointer is _Dest plus the byte count
    /// rounded down to a multiple of 4.
    /// </summary>
    internal static unsafe uint* bja(uint* _First, uint* _Last, uint* _Dest, it* _Al)
    {
        int byteCount = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)byteCount);
        return (uint*)((byteCount >> 2) * 4 + (nint)_Dest);
    }

    internal static unsafe void bjb(sbyte* _First, sbyte* _Last, gx* _Al)
    {
    }

    internal static unsafe kq* bjd(kk* self)
    {
        return (kq*)self;
    }

    internal static unsafe sbyte* bjf(dg* self)
    {
        return *(sbyte**)self;
    }

    /// <summary>
    /// Passes the range and value on to bkz. The last argument is the int stored 4 bytes into self
    /// plus 20.
    /// </summary>
    internal static unsafe void bji(je* self, sbyte* first, sbyte* last, int value)
    {
        bkz(self, first, last, value, *(int*)((nint)self + 4) + 20);
    }

    internal static unsafe _Node_base** bjj(_Node_base** _Arg)
    {
        return _Arg;
    }

    internal static unsafe _Node_type* bjk(_Node_type* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores _Ptr in the first pointer-sized slot of self and returns self, so the call can be
    /// chained.
    /// </summary>
    internal static unsafe kk* bhq(kk* self, _Node_assert* _Ptr)
    {
        *(_Node_assert**)self = _Ptr;
        return self;
    }

    internal static unsafe kq* bjl(kq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Only the pointer read from _Vals is stored. _Val1 and the tag argument do not affect the
    /// result.
    /// </summary>
    internal static unsafe kp* bjm(kp* self, _One_then_variadic_args_t _, kq* _Val1, _Node_assert** _Vals)
    {
        *(_Node_assert**)self = *_Vals;
        return self;
    }

    internal static unsafe sbyte* bjo(sbyte** _It, int _Off)
    {
        return *_It;
    }

    /// <summary>
    /// True when the byte at _Val is in 0..127, meaning its high bit is clear. The
    /// pointer-to-pointer argument is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bjp(sbyte** _Ptr, byte* _Val)
    {
        return *_Val <= 127;
    }

    /// <summary>
    /// Zeroes three consecutive ints at offsets 0, 4 and 8 of self. The allocator argument is not
    /// stored.
    /// </summary>
    internal static unsafe kt* bjq(kt* self, _One_then_variadic_args_t _, gx* _Val1)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    internal static unsafe void bjr(dg* _First, dg* _Last)
    {
    }

    internal static unsafe void* bjt(_Loop_vals_t* _It)
    {
        return _It;
    }

    internal static unsafe jq._Grp_t* bju(jq._Grp_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe jj* bjw(jj* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Zeroes the two ints at offsets 0 and 4 and the byte at offset 8. The bytes between offset 9
    /// and the end of the object are left untouched.
    /// </summary>
    internal static unsafe void bjx(jl* _Al, jj* _Ptr)
    {
        *(int*)_Ptr = 0;
        *(int*)((nint)_Ptr + 4) = 0;
        *(sbyte*)((nint)_Ptr + 8) = 0;
    }

    /// <summary>
    /// Number of 8-byte elements between the two pointers, computed from the byte distance shifted
    /// right by 3. For example, 40 bytes gives 5.
    /// </summary>
    internal static unsafe int bjy(jq._Grp_t* _First, jq._Grp_t* _Last)
    {
        return (int)((nint)_Last - (nint)_First >> 3);
    }

    /// <summary>
    /// Copies the range with memmove and returns _Dest advanced by the exact byte count, with no
    /// rounding to an element size.
    /// </summary>
    internal static unsafe jq._Grp_t* bjz(jq._Grp_t* _First, jq._Grp_t* _Last, jq._Grp_t* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, byteCount);
        return (jq._Grp_t*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe jq._Grp_t* bka(jq._Grp_t** _Val)
    {
        return *_Val;
    }

    internal static unsafe jq._Grp_t* bkb(jq._Grp_t* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Advances _First by _Off elements of 8 bytes each. For example, _Off = 3 moves it 24 bytes,
    /// and a negative _Off moves it backwards.
    /// </summary>
    internal static unsafe jq._Grp_t* bkc(jq._Grp_t* _First, int _Off)
    {
        return (jq._Grp_t*)(_Off * 8 + (nint)_First);
    }

    internal static unsafe jq._Grp_t* bkd(jq._Grp_t* _First, jq._Grp_t* _Last, jq._Grp_t* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, byteCount);
        return (jq._Grp_t*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe _Loop_vals_t* bke(_Loop_vals_t* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Number of 4-byte elements between the two pointers. For example, 12 bytes gives 3.
    /// </summary>
    internal static unsafe int bkg(uint* _First, uint* _Last)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    internal static unsafe uint* bkh(uint* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Advances _First by _Off 4-byte elements.
    /// </summary>
    internal static unsafe uint* bki(uint* _First, int _Off)
    {
        return (uint*)(_Off * 4 + (nint)_First);
    }

    internal static unsafe uint* bkj(uint* _First, uint* _Last, uint* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, byteCount);
        return (uint*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe jv* bkl(jv* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Carries out the copy for bit. It moves the range with memmove and returns the end rounded
    /// down to whole 8-byte elements.
    /// </summary>
    internal static unsafe jq._Grp_t* bkm(jq._Grp_t* _First, jq._Grp_t* _Last, jq._Grp_t* _Dest, jv* _Al)
    {
        int byteCount = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)byteCount);
        return (jq._Grp_t*)((byteCount >> 3) * 8 + (nint)_Dest);
    }

    internal static unsafe jq._Grp_t* bkn(jq._Grp_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe jj* bkp(jj* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the first uint of self and passes it to bgm only when it is nonzero, so an object
    /// whose first word is zero is skipped.
    /// </summary>
    internal static unsafe void bks(ku* self)
    {
        uint storage = *(uint*)self;
        if (storage != 0)
        {
            bgm(storage);
        }
    }

    /// <summary>
    /// Zeroes the three ints at offsets 0, 4 and 8 and returns self.
    /// </summary>
    internal static unsafe kv* bkt(kv* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Capacities above int.MaxValue go to bkw before any allocation is attempted. Everything else
    /// is handed to bkx.
    /// </summary>
    internal static unsafe void bku(kl* _Al, uint _Newcapacity)
    {
        if (_Newcapacity > int.MaxValue)
        {
            bkw();
        }
        bkx(_Al, _Newcapacity);
    }

    /// <summary>
    /// Allocates _Newcapacity bytes and records three pointers. Offset 0 and offset 4 both get the
    /// buffer start, and offset 8 gets start plus capacity. A zero capacity stores null in all
    /// three.
    /// </summary>
    internal static unsafe void bkx(kl* self, uint _Newcapacity)
    {
        void* buffer;
        sbyte** last = (sbyte**)((nint)self + 4);
        sbyte** end = (sbyte**)((nint)self + 8);
        // Requests of 4096 bytes or more are routed to aon, and smaller nonzero ones to @new. For
        // example, 4096 takes the aon path and 4095 the @new path.
        if (_Newcapacity >= 4096)
        {
            buffer = aon(_Newcapacity);
        }
        else if (_Newcapacity != 0)
        {
            buffer = @new(_Newcapacity);
        }
        else
        {
            buffer = null;
        }
        *(void**)self = buffer;
        *last = (sbyte*)buffer;
        *end = (sbyte*)buffer + _Newcapacity;
    }

    /// <summary>
    /// Returns a fixed upper bound of int.MaxValue whatever self holds. This matches the limit that
    /// bku checks.
    /// </summary>
    internal static unsafe uint bky(kl* self)
    {
        return int.MaxValue;
    }

    internal static unsafe gx* bsh(kl* self)
    {
        return (gx*)self;
    }

    internal static unsafe gx* bsi(kt* self)
    {
        return (gx*)self;
    }

    internal static unsafe kf** blc(kf** _Val)
    {
        return _Val;
    }

    internal static unsafe kp* bld(kp* self, _Zero_then_variadic_args_t _, _Node_assert** _Val)
    {
        *(_Node_assert**)self = *_Val;
        return self;
    }

    internal static unsafe _Node_assert** ble(_Node_assert** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same 0..127 test as bjp. The extra tag arguments are ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool blf(byte* _Val, ct _, cx _1, cx _2, cx _3)
    {
        return *_Val <= 127;
    }

    /// <summary>
    /// Byte distance between two byte pointers. It is negative if _Last precedes _First.
    /// </summary>
    internal static unsafe int blg(sbyte* _First, sbyte* _Last)
    {
        return (int)((nint)_Last - (nint)_First);
    }

    /// <summary>
    /// Forwards to bma, passing self reinterpreted as the last argument.
    /// </summary>
    internal static unsafe sbyte* blh(kl* self, sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        return bma(_First, _Last, _Dest, (gx*)self);
    }

    internal static unsafe void* bli(jq._Grp_t* _It)
    {
        return _It;
    }

    internal static unsafe void* blj(jj* _It)
    {
        return _It;
    }

    /// <summary>
    /// Moves the pointer stored at _Where forward by _Off elements of 8 bytes, updating it in
    /// place.
    /// </summary>
    internal static unsafe void blk(jq._Grp_t** _Where, int _Off)
    {
        *_Where = (jq._Grp_t*)((nint)(*_Where) + (_Off << 3));
    }

    /// <summary>
    /// Moves the stored pointer forward by _Off elements of 4 bytes. For example, _Off = 2 adds 8
    /// bytes.
    /// </summary>
    internal static unsafe void bll(uint** _Where, int _Off)
    {
        *_Where = (uint*)((nint)(*_Where) + (_Off << 2));
    }

    internal static unsafe uint* blm(uint* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies one uint from _Ptr2 into _Ptr. The first argument is not used.
    /// </summary>
    internal static unsafe void bln(it* _Al, uint* _Ptr, uint* _Ptr2)
    {
        *_Ptr = *_Ptr2;
    }

    internal static unsafe jq._Grp_t* blp(jq._Grp_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe jj* blr(jj* _Arg)
    {
        return _Arg;
    }

    internal static unsafe uint* blt(uint* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void blu(it* _Al, uint* _Ptr, uint* _Ptr2)
    {
        *_Ptr = *_Ptr2;
    }

    /// <summary>
    /// Writes _Len as an int at offset 0, then zeroes the three ints that follow, at offsets 4, 8
    /// and 12.
    /// </summary>
    internal static unsafe kf* blv(kf* self, uint _Len)
    {
        *(int*)self = (int)_Len;
        kb* result = (kb*)((nint)self + 4);
        *(int*)result = 0;
        *(int*)((nint)result + 4) = 0;
        *(int*)((nint)result + 8) = 0;
        return self;
    }

    /// <summary>
    /// Hands each byte of [_First, _Last) to axj in order. An empty range makes no calls.
    /// </summary>
    internal static unsafe void blw(kb* self, sbyte* _First, sbyte* _Last)
    {
        while (_First != _Last)
        {
            axj(self, *_First);
            _First++;
        }
    }

    /// <summary>
    /// Zeroes the three header words first, so that bmi fills the object starting from an empty
    /// state.
    /// </summary>
    internal static unsafe kl* blx(kl* self, sbyte* _First, sbyte* _Last, gx* _Al)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        bmi(self, _First, _Last, default(forward_iterator_tag));
        return self;
    }

    /// <summary>
    /// Same setup as blx, but the range is filled through bjs instead of bmi.
    /// </summary>
    internal static unsafe kl* bly(kl* self, sbyte* _First, sbyte* _Last, gx* _Al)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        bjs(self, _First, _Last, default(forward_iterator_tag));
        return self;
    }

    internal static unsafe _Node_assert** blz(_Node_assert** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Byte-range copy with memmove. It returns _Dest plus the number of bytes copied.
    /// </summary>
    internal static unsafe sbyte* bma(sbyte* _First, sbyte* _Last, sbyte* _Dest, gx* _Al)
    {
        int byteCount = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)byteCount);
        return (sbyte*)(byteCount + (nint)_Dest);
    }

    internal static unsafe sbyte* bmb(sbyte** _It)
    {
        return *_It;
    }

    internal static unsafe jq._Grp_t* bmc(jq._Grp_t* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer stored at offset 4 into offset 0 and returns it. After the call both
    /// slots hold the same value.
    /// </summary>
    internal static unsafe sbyte* bmf(kw* self)
    {
        sbyte* next = *(sbyte**)((nint)self + 4);
        *(sbyte**)self = next;
        return next;
    }

    internal static unsafe void bmg(kw* self)
    {
    }

    /// <summary>
    /// Sets both pointer slots to _Dest and keeps _Al_ at offset 8, so bmf later resets offset 0 to
    /// _Dest.
    /// </summary>
    internal static unsafe kw* bmh(kw* self, sbyte* _Dest, gx* _Al_)
    {
        *(sbyte**)self = _Dest;
        *(sbyte**)((nint)self + 4) = _Dest;
        *(gx**)((nint)self + 8) = _Al_;
        return self;
    }

    /// <summary>
    /// Copies the byte range with memmove and returns the destination end.
    /// </summary>
    internal static unsafe sbyte* bmj(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, byteCount);
        return (sbyte*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe sbyte* bmk(sbyte** _Val)
    {
        return *_Val;
    }

    /// <summary>
    /// Forwards to bmp, passing self reinterpreted as the last argument.
    /// </summary>
    internal static unsafe sbyte* bmm(kl* self, sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        return bmp(_First, _Last, _Dest, (gx*)self);
    }

    internal static unsafe sbyte* bmn(sbyte* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies a single byte from _Ptr2 to _Ptr. The first argument is not read.
    /// </summary>
    internal static unsafe void bmo(gx* _Al, sbyte* _Ptr, sbyte* _Ptr2)
    {
        *_Ptr = *_Ptr2;
    }

    internal static unsafe sbyte* bmp(sbyte* _First, sbyte* _Last, sbyte* _Dest, gx* _Al)
    {
        int byteCount = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)byteCount);
        return (sbyte*)(byteCount + (nint)_Dest);
    }

    internal static unsafe void* bmq(sbyte* _It)
    {
        return _It;
    }

    internal static unsafe sbyte* bmr(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, byteCount);
        return (sbyte*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe sbyte* bmt(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void bmu(gx* _Al, sbyte* _Ptr, sbyte* _Ptr2)
    {
        *_Ptr = *_Ptr2;
    }

    /// <summary>
    /// Placement overload: it returns _Where unchanged and allocates nothing. _Count is not used.
    /// </summary>
    internal static unsafe void* @new(uint _Count, void* _Where, i.__clr_placement_new_t _)
    {
        return _Where;
    }

    /// <summary>
    /// Each level check below reads the handle slot 4 bytes into the tracer, resolves it to an
    /// ITrace through bnl, and returns that level's enabled flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bmx(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsFinestEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bmy(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsFinerEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bmz(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsFineEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bna(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsInfoEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bnb(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsWarningEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bnc(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsErrorEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bnd(drabetix.diagnostics.tracing.Tracer* self)
    {
        return bnl((ga*)((nint)self + 4)).IsFatalEnabled;
    }

    /// <summary>
    /// If the uint at offset 20 of message is 8 or more, the characters are reached through the
    /// pointer stored at offset 0. Otherwise they lie inline at the start of the object. The text
    /// is copied into a managed string up to its first null character.
    /// </summary>
    internal static unsafe void bne(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteFinest(new string(text));
    }

    /// <summary>
    /// Resolves details and then message by the same offset-20 rule. Both strings are wrapped in
    /// one MessageDetails and written at the finest level.
    /// </summary>
    internal static unsafe void bne(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteFinest(messageDetails);
    }

    /// <summary>
    /// Same string resolution as bne, but written at the finer level.
    /// </summary>
    internal static unsafe void bnf(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteFiner(new string(text));
    }

    internal static unsafe void bnf(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteFiner(messageDetails);
    }

    /// <summary>
    /// Same string resolution, written at the fine level.
    /// </summary>
    internal static unsafe void bng(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteFine(new string(text));
    }

    internal static unsafe void bng(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteFine(messageDetails);
    }

    /// <summary>
    /// Same string resolution, written at the info level.
    /// </summary>
    internal static unsafe void bnh(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteInfo(new string(text));
    }

    internal static unsafe void bnh(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteInfo(messageDetails);
    }

    /// <summary>
    /// Same string resolution, written at the warning level.
    /// </summary>
    internal static unsafe void bni(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteWarning(new string(text));
    }

    internal static unsafe void bni(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteWarning(messageDetails);
    }

    /// <summary>
    /// Same string resolution, written at the error level.
    /// </summary>
    internal static unsafe void bnj(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteError(new string(text));
    }

    internal static unsafe void bnj(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteError(messageDetails);
    }

    /// <summary>
    /// Same string resolution, written at the fatal level.
    /// </summary>
    internal static unsafe void bnk(drabetix.diagnostics.tracing.Tracer* self, ee* message)
    {
        char* text = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            text = *(char**)message;
        }
        bnl((ga*)((nint)self + 4)).WriteFatal(new string(text));
    }

    internal static unsafe void bnk(drabetix.diagnostics.tracing.Tracer* self, ee* message, ee* details)
    {
        char* detailsText = (char*)details;
        if (*(uint*)((nint)details + 20) >= 8u)
        {
            detailsText = *(char**)details;
        }
        char* messageText = (char*)message;
        if (*(uint*)((nint)message + 20) >= 8u)
        {
            messageText = *(char**)message;
        }
        MessageDetails messageDetails = new MessageDetails(new string(messageText), new string(detailsText));
        bnl((ga*)((nint)self + 4)).WriteFatal(messageDetails);
    }

    /// <summary>
    /// Turns the pointer stored in self back into a GCHandle and returns its target cast to ITrace.
    /// The slot must have been filled by bnm beforehand, or the conversion has no handle to work
    /// from.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ITrace bnl(ga* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (ITrace)handle.Target;
    }

    /// <summary>
    /// Replaces the target of the handle already stored in self. No new handle is allocated, so bnm
    /// must have run first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ga* afc(ga* self, ITrace t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its pointer in self. afc can then set the
    /// target and bnl can read it.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ga* bnm(ga* self)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = handle.ToPointer();
        return self;
    }

    internal static unsafe void* @new(uint _Count, void* _Where, d.__clr_placement_new_t _)
    {
        return _Where;
    }

    /// <summary>
    /// Returns the start of the characters by the same rule as the trace writers. When the uint at
    /// offset 20 is 8 or more, the characters are behind the pointer at offset 0. Otherwise they
    /// lie inline at self.
    /// </summary>
    internal static unsafe char* brq(gm* self)
    {
        char* text = (char*)self;
        if (*(uint*)((nint)self + 20) >= 8u)
        {
            text = *(char**)self;
        }
        return text;
    }

    /// <summary>
    /// Copies _Count two-byte characters, so the byte count is _Count shifted left by 1. For
    /// example, 5 characters move 10 bytes. Overlapping ranges are allowed.
    /// </summary>
    internal static unsafe char* bnq(char* _First1, char* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count << 1);
        return _First1;
    }

    internal static unsafe gw* bnu(gw* self)
    {
        return self;
    }

    internal static unsafe void* @new(uint _Count, void* _Where, l.__clr_placement_new_t _)
    {
        return _Where;
    }

    /// <summary>
    /// Stores the next-node pointer at offset 0 and the facet pointer at offset 4, which is the
    /// same two-word layout that bob writes.
    /// </summary>
    internal static unsafe _Fac_node* bnv(_Fac_node* self, _Fac_node* _Nextarg, _Facet_base* _Facptrarg)
    {
        *(_Fac_node**)self = _Nextarg;
        *(_Facet_base**)((nint)self + 4) = _Facptrarg;
        return self;
    }

    /// <summary>
    /// Pops every node from the list rooted at yj. The head is advanced before the current node
    /// goes to bnw and is freed as 8 bytes, so no freed node is read again.
    /// </summary>
    internal static unsafe void bnx(_Fac_tidy_reg_t* self)
    {
        while (yj != null)
        {
            _Fac_node* node = yj;
            yj = *(_Fac_node**)yj;
            bnw(node);
            delete(node, 8u);
        }
    }

    /// <summary>
    /// Always runs bnw on the node. The node's memory is released only when bit 0 of _Delete_flags
    /// is set. Self is returned in both cases.
    /// </summary>
    internal static unsafe void* bny(_Fac_node* self, uint _Delete_flags)
    {
        bnw(self);
        if ((_Delete_flags & 1) != 0)
        {
            delete(self, 8u);
        }
        return self;
    }

    /// <summary>
    /// Registers boa to run at exit through _atexit_m.
    /// </summary>
    internal static unsafe void bnz()
    {
        _atexit_m(&boa);
    }

    /// <summary>
    /// Allocates an 8-byte node that links to the current head of yj and holds _This, then makes it
    /// the new head. If the steps inside try throw before constructed is set, finally frees the
    /// node.
    /// </summary>
    internal static unsafe void bob(_Facet_base* _This)
    {
        _Fac_node* node = (_Fac_node*)@new(8u);
        bool constructed = false;
        _Fac_node* head;
        try
        {
            if (node != null)
            {
                *(_Fac_node**)node = yj;
                *(_Facet_base**)((nint)node + 4) = _This;
                head = node;
            }
            else
            {
                head = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(node, 8u);
            }
        }
        yj = head;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
    internal static unsafe int boc(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* record = *(EHExceptionRecord**)pExPtrs;
        if (*(int*)record != -529697949)
        {
            return 0;
        }
        *(EHExceptionRecord**)__current_exception() = record;
        *(int*)__current_exception_context() = *(int*)((nint)pExPtrs + 4);
        terminate();
        return 0;
    }

    /// <summary>
    /// Converts count to uint and forwards to the overload that takes an unsigned count.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (uint)count, destructor);
    }

    /// <summary>
    /// Returns a GCHandle built from ym when ym is set, and null otherwise.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType bod()
    {
        if (ym != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(ym));
        }
        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void boe(object value)
    {
        ym = null;
        bof(value);
    }
}
