internal partial class NativeModule {
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Allocates the given number of bytes from the native heap. AllocateWideChars and
    /// AllocateAligned use it for their blocks, and AllocateAligned treats a zero return as
    /// allocation failure.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0, uint p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReportError(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _itoa_s(int p0, sbyte* p1, uint p2, int p3);

    /// <summary>
    /// CryptoAPI handles are declared as 32-bit uint values. This matches the 4-byte slots in
    /// AESCrypt: the provider handle at offset 4, the hash at offset 8 and the key at offset 12.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int CryptReleaseContext(uint p0, uint p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int CryptDestroyKey(uint p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptGetHashParam(uint p0, uint p1, byte* p2, uint* p3, uint p4);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptAcquireContextA(uint* p0, sbyte* p1, sbyte* p2, uint p3, uint p4);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptDecrypt(uint p0, uint p1, int p2, uint p3, byte* p4, uint* p5);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptEncrypt(uint p0, uint p1, int p2, uint p3, byte* p4, uint* p5, uint p6);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int CryptDestroyHash(uint p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptDeriveKey(uint p0, uint p1, uint p2, uint p3, uint* p4);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptHashData(uint p0, byte* p1, uint p2, uint p3);

    /// <summary>
    /// AcquireContext reads this straight after each failed CryptAcquireContextA call, before any
    /// other native call can replace the thread's last error.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint* p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* NewArray(uint p0);

    /// <summary>
    /// FreeBuffer releases arrays through this single-argument overload. Blocks should be returned
    /// through the release call that pairs with how they were allocated.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0);

    /// <summary>
    /// ParseInteger passes characters as unsigned byte values (0–255), which keeps the argument
    /// within the range these C classification functions accept.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int isdigit(int p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int isspace(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* crypt(sbyte* p0, uint* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* cryptText(std.CharString* p0, uint* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* decrypt(sbyte* p0, uint* p1, byte* p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int compress(byte* p0, uint* p1, byte* p2, uint p3);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int uncompress(byte* p0, uint* p1, byte* p2, uint p3);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int fclose(_iobuf* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe _iobuf* fopen(sbyte* p0, sbyte* p1);

    /// <summary>
    /// HasAesTag uses this to compare only the first 8 bytes with the tag. The comparison stops
    /// early at a NUL in either string.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strncmp(sbyte* p0, sbyte* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _stat64i32(sbyte* p0, _stat64i32* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int QueryFlag(bool* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SplitText(sbyte* p0, std.CharString* p1, std.CharString* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool CheckBuffer(byte* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    /// <summary>
    /// Returns a fixed cap on wide string length whatever string is passed, one below the
    /// 2147483647 limit that AllocateWideChars enforces on its element count.
    /// </summary>
    internal static unsafe uint GetMaxWideStringSize(std.WideString* text) {
        return 2147483646u;
    }

    internal static unsafe char* AllocateWideChars(std.WideCharAllocator* allocator, uint _Count) {
        // Counts above 2147483647 are rejected before doubling, so `_Count * 2` cannot wrap past
        // the 32-bit range.
        if (_Count > 2147483647u) {
            ThrowBadArrayLength();
        }
        uint byteCount = _Count * 2u;
        void* block;
        if (byteCount >= 4096u) {
            block = AllocateAligned(byteCount);
        } else if (byteCount != 0u) {
            block = @new(byteCount);
        } else {
            block = null;
        }
        return (char*)block;
    }

    /// <summary>
    /// Over-allocates by 35 bytes so that a 32-byte aligned address, with 4 free bytes below it,
    /// always fits inside the block. Pointers are handled as 32-bit values, matching the 4-byte
    /// offsets used throughout.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes) {
        uint raw;
        void* aligned;
        uint total = _Bytes + 35u;
        // If adding 35 wrapped around, the sum is not greater than the request. That case is sent
        // to ThrowBadArrayLength instead of allocating a block that is too small.
        if (total <= _Bytes) {
            ThrowBadArrayLength();
        }
        raw = (uint)@new(total);
        if (raw != 0u) {
            // Adds 35 and clears the low five bits, rounding down to a multiple of 32. Example:
            // raw 4104 gives 4139, which masks to 4128. That leaves 24 bytes below the aligned
            // address, enough for the 4-byte raw pointer.
            aligned = (void*)((raw + 35u) & 4294967264u);
            *(int*)((nint)aligned - 4) = (int)raw;
            return aligned;
        }
        // A failed allocation goes to the runtime's invalid-parameter handler; the null return
        // after it is only reached if that handler returns.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasEncryptionTag(sbyte* pData, uint nDataLen) {
        if (pData == null || nDataLen < 8u) {
            return false;
        }
        for (uint index = 0u; index < 8u; index++) {
            if (((byte*)pData)[index] != ((byte*)encryptionTag)[index]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Classifies a buffer by how much of the 8-byte encryptionTag it starts with. If the first 4
    /// bytes differ, the result is None. If the first 4 match but any of bytes 4–7 differ, it is
    /// Legacy. If all 8 match, it is Aes. Buffers that are null or shorter than 8 bytes are None
    /// even if 4 bytes would match.
    /// </summary>
    internal static unsafe RsCryptThis.AESCrypt.EEncryptionType GetEncryptionType(sbyte* pData, uint nDataLen) {
        if (pData == null || nDataLen < 8u) {
            return RsCryptThis.AESCrypt.EEncryptionType.None;
        }
        for (uint index = 0u; index < 4u; index++) {
            if (((byte*)pData)[index] != ((byte*)encryptionTag)[index]) {
                return RsCryptThis.AESCrypt.EEncryptionType.None;
            }
        }
        // The loop restarts at 0, but bytes 0–3 are already known to match, so only a mismatch in
        // bytes 4–7 can return Legacy here.
        for (uint index = 0u; index < 8u; index++) {
            if (((byte*)pData)[index] != ((byte*)encryptionTag)[index]) {
                return RsCryptThis.AESCrypt.EEncryptionType.Legacy;
            }
        }
        return RsCryptThis.AESCrypt.EEncryptionType.Aes;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AcquireContext(RsCryptThis.AESCrypt* self, sbyte* szCspName, int nProviderType) {
        uint error;
        if (CryptAcquireContextA((uint*)((nint)self + 4), null, szCspName, (uint)nProviderType, 64u) != 0) {
            return true;
        }
        error = GetLastError();
        // For this specific error, retries once with a different flag value. If that also fails,
        // it records SetError(self, 5, 0) followed by the system error code.
        if (error == 2148073494u) {
            if (CryptAcquireContextA((uint*)((nint)self + 4), null, szCspName, (uint)nProviderType, 72u) != 0) {
                return true;
            }
            error = GetLastError();
            SetError(self, 5, 0);
            SetError(self, 0, (int)error);
        } else {
            // For this other error code, retries with a third flag value. Any other error, or a
            // failed retry, falls through to record SetError(self, 5, 1) followed by the latest
            // system error code.
            if (error == 2148073508u) {
                if (CryptAcquireContextA((uint*)((nint)self + 4), null, szCspName, (uint)nProviderType, 4026531904u) != 0) {
                    return true;
                }
                error = GetLastError();
            }
            SetError(self, 5, 1);
            SetError(self, 0, (int)error);
        }
        return false;
    }

    /// <summary>
    /// Releases the key (offset 12) before the hash (offset 8) and zeroes each slot after
    /// destroying it. Calling this again, or on an object whose slots are still zero, makes no
    /// CryptoAPI calls.
    /// </summary>
    internal static unsafe void DestroyKeyAndHash(RsCryptThis.AESCrypt* self) {
        uint hash;
        uint key = (uint)(*(int*)((nint)self + 12));
        if (key != 0u) {
            CryptDestroyKey(key);
            *(int*)((nint)self + 12) = 0;
        }
        hash = (uint)(*(int*)((nint)self + 8));
        if (hash != 0u) {
            CryptDestroyHash(hash);
            *(int*)((nint)self + 8) = 0;
        }
    }

    /// <summary>
    /// Reads the capacity word at offset 20. Below 16, the characters sit inline at offset 0; from
    /// 16 up, offset 0 holds a pointer to heap storage. The same test appears in AssignString,
    /// CopyFile and, with 8 for wide strings, WideStringEquals.
    /// </summary>
    internal static unsafe sbyte* GetStringData(std.CharString* text) {
        sbyte* data = (sbyte*)text;
        if (16u <= (uint)(*(int*)((nint)text + 20))) {
            data = (sbyte*)(*(int*)text);
        }
        return data;
    }

    /// <summary>
    /// Measures a NUL-terminated string by walking to its terminator, then hands pointer and length
    /// to the three-argument overload. _Ptr must be non-null and terminated.
    /// </summary>
    internal static unsafe std.CharString* AssignString(std.CharString* text, sbyte* _Ptr) {
        sbyte* end = _Ptr;
        while (*end != 0) {
            end = (sbyte*)((nint)end + 1);
        }
        int length = (int)((nint)end - (nint)_Ptr);
        return AssignString(text, _Ptr, (uint)length);
    }

    internal static unsafe std.CharString* AssignString(std.CharString* text, std.CharString* _Right) {
        sbyte* data = (sbyte*)_Right;
        if (16u <= (uint)(*(int*)((nint)_Right + 20))) {
            data = (sbyte*)(*(int*)_Right);
        }
        // Copies from another string using its data pointer and the length stored at offset 16.
        // This means embedded NULs are carried over, unlike the char-pointer overload.
        return AssignString(text, data, (uint)(*(int*)((nint)_Right + 16)));
    }

    /// <summary>
    /// Returns a fixed maximum string size whatever string is passed.
    /// </summary>
    internal static unsafe uint GetMaxStringSize(std.CharString* text) {
        return 2147483647u;
    }

    /// <summary>
    /// Writes val in the given radix into buf, NUL-terminated, and returns a pointer to that
    /// terminator. *nLength counts the characters written, excluding the NUL. Example: val 255,
    /// radix 16 writes "0xff", sets *nLength to 4 and returns buf + 4. radix must be nonzero, since
    /// it is used as a divisor. The buffer must hold the sign, the optional "0x", every digit and
    /// the NUL.
    /// </summary>
    internal static unsafe sbyte* FormatInteger(uint val, sbyte* buf, uint radix, int is_neg, int* nLength) {
        *nLength = 0;
        sbyte* cursor = buf;
        if (is_neg != 0) {
            *buf = 45;
            cursor = (sbyte*)((nint)buf + 1);
            // When is_neg is set, val is taken as a two's-complement negative and turned into its
            // magnitude. For example, 0xFFFFFFFF becomes 1, so the output is "-1".
            val = (uint)(-(int)val);
            *nLength = *nLength + 1;
        }
        // Only radix 16 gets the "0x" prefix. It is written before firstDigit is set, so the
        // reversal below leaves it in place.
        if (radix == 16u) {
            *cursor = 48;
            cursor = (sbyte*)((nint)cursor + 1);
            *cursor = 120;
            cursor = (sbyte*)((nint)cursor + 1);
            *nLength = *nLength + 2;
        }
        sbyte* firstDigit = cursor;
        uint digit;
        // Produces digits least significant first. Values 10 and above map to lowercase letters
        // ('a' is 10 + 87). The do-while makes sure 0 still yields the single digit "0".
        do {
            digit = val % radix;
            val = val / radix;
            if (digit > 9u) {
                *cursor = (sbyte)((int)digit + 87);
                cursor = (sbyte*)((nint)cursor + 1);
            } else {
                *cursor = (sbyte)((int)digit + 48);
                cursor = (sbyte*)((nint)cursor + 1);
            }
            *nLength = *nLength + 1;
        } while (val > 0u);
        sbyte swap;
        sbyte* end = cursor;
        *cursor = 0;
        // Reverses only the digit run between firstDigit and the last digit. Example: 26 in base
        // 10 is produced as "62" and swapped to "26". With a single digit, the one pass swaps the
        // character with itself.
        cursor = (sbyte*)((nint)cursor - 1);
        do {
            swap = *cursor;
            *cursor = *firstDigit;
            *firstDigit = swap;
            cursor = (sbyte*)((nint)cursor - 1);
            firstDigit = (sbyte*)((nint)firstDigit + 1);
        } while ((nuint)(nint)firstDigit < (nuint)(nint)cursor);
        return end;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ParseInteger(sbyte* nptr, int count, int* ret) {
        int current, consumed, value;
        bool valid;
        int radix = 10;
        valid = false;
        bool afterSpace = false;
        consumed = 0;
        while (isspace((byte)(*nptr)) != 0) {
            nptr = (sbyte*)((nint)nptr + 1);
            consumed = consumed + 1;
        }
        // consumed now includes the character just read. The later checks of consumed > count
        // therefore reject a character that lies past the allowed span.
        current = (byte)(*nptr);
        nptr = (sbyte*)((nint)nptr + 1);
        consumed = consumed + 1;
        int sign = current;
        if (current == 45 || current == 43) {
            current = (byte)(*nptr);
            nptr = (sbyte*)((nint)nptr + 1);
            consumed = consumed + 1;
        } else if (current == 48 && *nptr == 120) {
            radix = 16;
            nptr = (sbyte*)((nint)nptr + 1);
            current = (byte)(*nptr);
            nptr = (sbyte*)((nint)nptr + 1);
            consumed = consumed + 2;
        }
        // Rejects input whose whitespace, sign or prefix alone already runs past count.
        if (consumed > count) {
            return false;
        }
        value = 0;
        // Empty input, a lone sign, or a bare "0x" reaches here with a NUL and returns false,
        // because valid has not yet been set.
        if (current == 0) {
            return valid;
        }
        // Trace for "  42" with count 4. Two spaces are skipped and '4' is read, making consumed
        // 3. Value becomes 4; reading '2' makes consumed 4; value becomes 42; reading the NUL ends
        // the loop. The result is 42 and true. With count 3, the loop stops after the '4' and the
        // result is 4.
        while (true) {
            if (consumed > count) {
                if (!valid) {
                    return false;
                }
                break;
            }
            bool isDigit = isdigit(current) != 0
                || radix == 16 && (current >= 97 && current <= 102 || current >= 65 && current <= 70);
            if (!isDigit) {
                // Whitespace ends the digit run. Any other non-digit, such as a letter in base 10,
                // fails the whole parse.
                if (isspace(current) == 0) {
                    return false;
                }
                afterSpace = true;
            } else {
                if (afterSpace) {
                    return false;
                }
                value = value * radix;
                // Adds the digit's value: '0'–'9' subtract 48, 'a'–'f' subtract 87, and 'A'–'F'
                // subtract 55. The uppercase test is a separate if, but it cannot match a digit or
                // a lowercase letter, so each character adds exactly one value.
                if ((uint)(current - 48) <= 9u) {
                    value = current + value - 48;
                } else if ((uint)(current - 97) <= 5u) {
                    value = current + value - 87;
                }
                if ((uint)(current - 65) <= 5u) {
                    value = current + value - 55;
                }
            }
            current = (byte)(*nptr);
            nptr = (sbyte*)((nint)nptr + 1);
            consumed = consumed + 1;
            valid = true;
            if (current == 0) {
                break;
            }
        }
        // The sign is applied only at the end, to the accumulated magnitude. '+' leaves the value
        // unchanged.
        if (sign == 45) {
            *ret = -value;
        } else {
            *ret = value;
        }
        return valid;
    }

    /// <summary>
    /// Measures a NUL-terminated string and passes pointer and length to the three-argument append
    /// overload. _Ptr must be non-null.
    /// </summary>
    internal static unsafe std.CharString* AppendString(std.CharString* text, sbyte* _Ptr) {
        sbyte* end = _Ptr;
        while (*end != 0) {
            end = (sbyte*)((nint)end + 1);
        }
        int length = (int)((nint)end - (nint)_Ptr);
        return AppendString(text, _Ptr, (uint)length);
    }

    /// <summary>
    /// Returns 1 if sBuf starts with the 8-character g_pszTagAES, 0 otherwise or when sBuf is null.
    /// Being a strncmp test, unlike HasEncryptionTag, it stops comparing at a NUL.
    /// </summary>
    internal static unsafe int HasAesTag(sbyte* sBuf) {
        if (sBuf == null) {
            return 0;
        }
        byte isTagged = (byte)(strncmp(sBuf, g_pszTagAES, 8u) == 0 ? 1 : 0);
        return isTagged;
    }

    /// <summary>
    /// Null is ignored. Any other pointer is released as an array, so it should come from array
    /// allocation.
    /// </summary>
    internal static unsafe void FreeBuffer(sbyte* sBuf) {
        if (sBuf != null) {
            DeleteArray((void*)sBuf);
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetRootTarget(ManagedRoot* root) {
        nint pointer = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ManagedRoot* SetRootTarget(ManagedRoot* root, object value) {
        nint pointer = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Target = value;
        return root;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeRoot(ManagedRoot* root) {
        nint pointer = new System.IntPtr(*(int*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(int*)root = 0;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ManagedRoot* AllocateRoot(ManagedRoot* root) {
        System.IntPtr pointer = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)root = (int)pointer.ToPointer();
        return root;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CopyFile(std.CharString* s1, std.CharString* s2) {
        sbyte* source, target;
        try {
            target = (sbyte*)s2;
            if (16u <= (uint)(*(int*)((nint)s2 + 20))) {
                target = (sbyte*)(*(int*)s2);
            }
            source = (sbyte*)s1;
            if (16u <= (uint)(*(int*)((nint)s1 + 20))) {
                source = (sbyte*)(*(int*)s1);
            }
            System.IO.File.Copy(new string(source), new string(target));
            return true;
        } catch (System.Exception) {
            return false;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringEquals(std.WideString* left, std.WideString* _Right) {
        char* rightData = (char*)_Right;
        if (8u <= (uint)(*(int*)((nint)_Right + 20))) {
            rightData = (char*)(*(int*)_Right);
        }
        char* leftData = (char*)left;
        if (8u <= (uint)(*(int*)((nint)left + 20))) {
            leftData = (char*)(*(int*)left);
        }
        uint length = (uint)(*(int*)((nint)left + 16));
        return (int)length == *(int*)((nint)_Right + 16) && CompareWideChars(leftData, rightData, length) == 0;
    }

    /// <summary>
    /// Compares _Count UTF-16 code units in order and returns -1 or 1 at the first difference,
    /// based on which unit is smaller. It returns 0 when all match, including when _Count is 0. The
    /// comparison does not stop at a NUL.
    /// </summary>
    internal static unsafe int CompareWideChars(char* _First1, char* _First2, uint _Count) {
        char* left = _First1;
        char* right = _First2;
        uint remaining = _Count;
        while (0u < remaining) {
            if (*left != *right) {
                return *left < *right ? -1 : 1;
            }
            left = (char*)((nint)left + 2);
            right = (char*)((nint)right + 2);
            remaining = remaining - 1u;
        }
        return 0;
    }
}
