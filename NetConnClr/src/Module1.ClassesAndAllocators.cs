/*
 * Low-level helpers behind the module's native-style objects and containers. Most are pointer
 * reinterpretations and pass-throughs that read or write the pointer stored in an object's first
 * eight bytes, or forward a range and allocator to a copy routine such as egs or egm. Allocate
 * sizes a request from an element count with a per-type overflow limit, then sends requests of
 * 4096 bytes or more to dvy, smaller nonzero ones to @new, and zero to null. The destructor
 * helpers release an owned buffer with faw and the object itself with delete, using fixed object
 * sizes. The rest are thin wrappers over CRT and Win32 calls, a scoped critical-section lock, and
 * iterators that step over 16-byte blocks.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// The body is empty, as are those of dxf through dxj below, so a call leaves the object at h
    /// unchanged.
    /// </summary>
    internal static void dxe(std.gp._Bxty* h)
    {
    }
    internal static void dxf(std.gp* h)
    {
    }
    internal static void dxg(std.hc* h)
    {
    }
    internal static void dxh(std.gz* h)
    {
    }
    internal static void dxi(std._Container_base0* h)
    {
    }
    internal static void dxj(std.gz* h)
    {
    }
    /// <summary>
    /// Returns the same address under another type. This relies on the std.gp part sitting at
    /// offset zero of std.hc and of std.gz (the same holds for dxl).
    /// </summary>
    internal static std.gp* dxk(std.hc* h)
    {
        return (std.gp*)h;
    }
    internal static std.gp* dxl(std.gz* h)
    {
        return (std.gp*)h;
    }
    /// <summary>
    /// Same address reinterpreted as the char allocator. The allocator is read in place and is not
    /// copied.
    /// </summary>
    internal static std.allocator_char* fwi(std.hc* h)
    {
        return (std.allocator_char*)h;
    }
    internal static std.allocator_char* fwj(std.gz* h)
    {
        return (std.allocator_char*)h;
    }
    /// <summary>
    /// The body is empty, so neither the container nor the pointer slot is touched.
    /// </summary>
    internal static void dxm(std.allocator_char* container, sbyte** _Ptr)
    {
    }
    internal static sbyte** dxn(sbyte** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Copies a single byte from _Right into _Left. Both pointers must be valid, because nothing is
    /// checked.
    /// </summary>
    internal static void dxr(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }
    /// <summary>
    /// Returns its argument unchanged, as dxy and dxn do for their pointer types.
    /// </summary>
    internal static char* dxv(char* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Reinterprets a std.hj or std.fk at the same address as std.fh, so both must start with the
    /// std.fh layout.
    /// </summary>
    internal static std.fh* fwk(std.hj* h)
    {
        return (std.fh*)h;
    }
    internal static std.fh* fwl(std.fk* h)
    {
        return (std.fh*)h;
    }
    internal static sbyte* dxy(sbyte* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Same reinterpretation as dxk and dxl under other names. Callers may use either pair.
    /// </summary>
    internal static std.gp* fwm(std.hc* h)
    {
        return (std.gp*)h;
    }
    internal static std.gp* fwn(std.gz* h)
    {
        return (std.gp*)h;
    }
    /// <summary>
    /// The buffer pointer is the first eight bytes of CDataMemory, so any non-null value counts as
    /// holding a buffer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CDataMemoryHasBuffer(CDataMemory* h)
    {
        return (*(byte**)h != null);
    }
    /// <summary>
    /// Returns the stored pointer without passing ownership. It stays valid until one of the three
    /// release helpers below runs.
    /// </summary>
    internal static byte* CDataMemoryBuffer(CDataMemory* h)
    {
        return (*(byte**)h);
    }
    /// <summary>
    /// A null h makes this a no-op. Otherwise the buffer goes through faw and then the 16-byte
    /// object goes through delete, so h must not be used afterwards.
    /// </summary>
    internal static void CDataMemoryFree(CDataMemory* h)
    {
        if (h != null)
        {
            faw(*(void**)h);
            delete(h, 16);
        }
    }
    /// <summary>
    /// Bit 0 of flags decides whether the object's own 16 bytes are freed too. For example, flags 1
    /// frees the buffer and the object, while flags 0 frees only the buffer. Unlike
    /// CDataMemoryFree, h is not null-checked. h is returned even when it has just been freed.
    /// </summary>
    internal static void* CDataMemoryDeletingDtor(CDataMemory* h, uint flags)
    {
        faw(*(void**)h);
        if ((flags & 1) != 0)
        {
            delete(h, 16);
        }
        return (h);
    }
    /// <summary>
    /// Frees only the buffer and leaves the stored pointer as it is. Each object should therefore
    /// go through just one of these three release paths, once.
    /// </summary>
    internal static void CDataMemoryDtor(CDataMemory* h)
    {
        faw(*(void**)h);
    }
    /// <summary>
    /// Removes the connection named by pMntPnt with both flag arguments set to 1, then RevertToSelf
    /// ends any impersonation on the calling thread. The user name and password are not read. The
    /// result is always 0 whatever the two calls return, so callers cannot detect a failure from
    /// it.
    /// </summary>
    internal static uint CNetConnectDisconnect(CNetConnect* h, char* pMntPnt, char* pUserName, char* pPassWord)
    {
        WNetCancelConnection2W(pMntPnt, 1u, 1);
        RevertToSelf();
        return 0;
    }
    /// <summary>
    /// Forwards to fwo. strstr and strrchr below forward to fwp and fxf in the same way.
    /// </summary>
    internal static char* wcsstr(char* _String, char* _SubStr)
    {
        return fwo(_String, _SubStr);
    }
    internal static sbyte* strstr(sbyte* _String, sbyte* _SubString)
    {
        return fwp(_String, _SubString);
    }
    /// <summary>
    /// Maps to the 64-bit CRT time function. The result is also stored through _Time when that
    /// pointer is non-null.
    /// </summary>
    internal static long time(long* _Time)
    {
        return _time64( _Time);
    }
    /// <summary>
    /// Fills _Tm from the 64-bit time at _Time and returns the CRT's error code, where 0 means
    /// success.
    /// </summary>
    internal static int localtime_s(tm* _Tm, long* _Time)
    {
        return _localtime64_s(_Tm, _Time);
    }
    /// <summary>
    /// Releases the exception reference held by h through the CRT helper.
    /// </summary>
    internal static void ExceptionPtrDtor(std.exception_ptr* h)
    {
        __ExceptionPtrDestroy(h);
    }
    /// <summary>
    /// Copies _Rhs into h through the CRT helper and returns h so that assignments can be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* h, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(h, _Rhs);
        return h;
    }
    /// <summary>
    /// Assignment that clears h's first pointer instead of copying from other, so the target ends
    /// up with no link after any copy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static std._Container_base12* dyw(std._Container_base12* h, std._Container_base12* other)
    {
        *(void**)h = null;
        return h;
    }
    /// <summary>
    /// Links the iterator to its container by copying the container's first pointer. With a null
    /// _Parent, h keeps whatever it held.
    /// </summary>
    internal static void dyz(std._Iterator_base12* h, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(void**)h = *(void**)_Parent;
        }
    }
    /// <summary>
    /// Enters the critical section and keeps its pointer in the lock object, so CScopedLockDtor
    /// leaves the same section. The caller blocks here until the section is free.
    /// </summary>
    internal static CScopedLock* CScopedLockCtor(CScopedLock* h, _RTL_CRITICAL_SECTION* cs)
    {
        *(_RTL_CRITICAL_SECTION**)h = cs;
        EnterCriticalSection(cs);
        return h;
    }
    /// <summary>
    /// Must be paired with one earlier CScopedLockCtor on the same lock object. Otherwise the
    /// section is left more times than it was entered.
    /// </summary>
    internal static void CScopedLockDtor(CScopedLock* h)
    {
        LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)h);
    }
    /// <summary>
    /// Passes 128 as the destination size, the length of Char128, so the CRT checks the copy
    /// against the whole array.
    /// </summary>
    internal static int strncpy_s(ArrayTypes.Char128* _Destination, sbyte* _Source, ulong _Count)
    {
        return strncpy_s((sbyte*)_Destination, 128ul, _Source, _Count);
    }
    /// <summary>
    /// Here 128 is the total array size. The space left for appending is 128 minus the current
    /// string length minus one byte for the terminator.
    /// </summary>
    internal static int strncat_s(ArrayTypes.Char128* _Destination, sbyte* _Source, ulong _Count)
    {
        return strncat_s((sbyte*)_Destination, 128ul, _Source, _Count);
    }
    /// <summary>
    /// cui runs the object's cleanup first. Then bit 0 of flags also frees the 264-byte object, for
    /// example only when flags is 1 or 3.
    /// </summary>
    internal static void* CBackupOperaterDeletingDtor(CBackupOperater* h, uint flags)
    {
        cui(h);
        if ((flags & 1) != 0)
        {
            delete(h, 264);
        }
        return (h);
    }
    /// <summary>
    /// Same pattern as above: dyi cleans up, and the 520-byte object is freed only when bit 0 of
    /// flags is set.
    /// </summary>
    internal static void* CNetConnectDeletingDtor(CNetConnect* h, uint flags)
    {
        dyi(h);
        if ((flags & 1) != 0)
        {
            delete(h, 520);
        }
        return (h);
    }
    /// <summary>
    /// Adds _Pos to the begin pointer held in the vector's first field, one byte per element.
    /// Nothing checks the size, so _Pos must already be in range.
    /// </summary>
    internal static byte* VectorAt(std.vector_uchar* h, ulong _Pos)
    {
        return *(byte**)h + (long)_Pos;
    }
    /// <summary>
    /// Forwards the whole teardown to ebm.
    /// </summary>
    internal static void VectorDtor(std.vector_uchar* h)
    {
        ebm(h);
    }
    /// <summary>
    /// Returns the allocator unchanged. ege, egg and the other single-argument allocator helpers
    /// below do the same.
    /// </summary>
    internal static std.allocator_uchar* eah(std.allocator_uchar* h)
    {
        return h;
    }
    /// <summary>
    /// Hands over ownership of the buffer. The stored pointer is cleared before returning, so a
    /// later CharBufferDtor frees nothing and the caller becomes responsible for the memory.
    /// </summary>
    internal static sbyte* CharBufferRelease(msclr.interop.details.char_buffer* h)
    {
        sbyte* memory = *(sbyte**)h;
        *(sbyte**)h = null;
        return memory;
    }
    internal static sbyte* CharBufferGet(msclr.interop.details.char_buffer* h)
    {
        return (*(sbyte**)h);
    }
    /// <summary>
    /// Frees the buffer still owned. After CharBufferRelease has run, this frees only the cleared
    /// pointer.
    /// </summary>
    internal static void CharBufferDtor(msclr.interop.details.char_buffer* h)
    {
        faw(*(void**)h);
    }
    /// <summary>
    /// Stores fau(_size) as the owned buffer. The memory is later handed back to faw by
    /// CharBufferDtor unless CharBufferRelease has taken it.
    /// </summary>
    internal static msclr.interop.details.char_buffer* CharBufferCtor(msclr.interop.details.char_buffer* h, ulong _size)
    {
        *(void**)h = fau(_size);
        return h;
    }
    /// <summary>
    /// Each push_back overload forwards to its own routine (ean, ear, eaw and eba), which does the
    /// growth and copy.
    /// </summary>
    internal static void VectorPushBack(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _Val)
    {
        ean(h, _Val);
    }
    internal static void VectorPushBack(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _Val)
    {
        ear(h, _Val);
    }
    internal static void VectorDtor(std.vector_TASK_RESTORE_DISK_INFO* h)
    {
        ebt(h);
    }
    internal static void VectorPushBack(std.df* h, std.cy* _Val)
    {
        eaw(h, _Val);
    }
    internal static void VectorPushBack(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _Val)
    {
        eba(h, _Val);
    }
    internal static void VectorDtor(std.vector_TASK_DISK_INFO* h)
    {
        ecb(h);
    }
    /// <summary>
    /// The allocator copy returns h and does not read _Al, so these allocators carry no state to
    /// copy. ebg below behaves the same way.
    /// </summary>
    internal static std.allocator_TASK_BACKUP_DISK_INFO* ebe(std.allocator_TASK_BACKUP_DISK_INFO* h, std.allocator_TASK_BACKUP_DISK_INFO* _Al)
    {
        return h;
    }
    /// <summary>
    /// Casts of the same address to allocator or pointer views. Each relies on that part sitting at
    /// offset zero of the source type.
    /// </summary>
    internal static std.allocator_TASK_BACKUP_DISK_INFO* fur(std.es* h)
    {
        return (std.allocator_TASK_BACKUP_DISK_INFO*)h;
    }
    internal static std.ft* ebg(std.ft* h, std.ft* _Al)
    {
        return h;
    }
    internal static std.ft* fuu(std.et* h)
    {
        return (std.ft*)h;
    }
    internal static std.allocator_TASK_RESTORE_DISK_INFO* ebi(std.ek* h)
    {
        return (std.allocator_TASK_RESTORE_DISK_INFO*)h;
    }
    internal static byte** ebl(std.nx* h)
    {
        return (byte**)h;
    }
    /// <summary>
    /// ebp, ebs, ebv and eca have empty bodies, so calling them leaves the given ranges untouched.
    /// </summary>
    internal static void ebp(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* first, TASK_BACKUP_DISK_INFO* last)
    {
    }
    internal static void ebs(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* first, TASK_RESTORE_DISK_INFO* last)
    {
    }
    internal static void ebv(std.df* h, std.cy* first, std.cy* last)
    {
    }
    internal static std.allocator_TASK_DISK_INFO* eby(std.ez* h)
    {
        return (std.allocator_TASK_DISK_INFO*)h;
    }
    internal static void eca(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* first, TASK_DISK_INFO* last)
    {
    }
    /// <summary>
    /// The body is empty; neither argument is read.
    /// </summary>
    internal static void ecd(std.fk* h, std.fj* _Al)
    {
    }
    internal static std.allocator_TASK_BACKUP_DISK_INFO* fvr(std.gl* h)
    {
        return (std.allocator_TASK_BACKUP_DISK_INFO*)h;
    }
    internal static std.ft* fvt(std.gm* h)
    {
        return (std.ft*)h;
    }
    internal static std.allocator_TASK_RESTORE_DISK_INFO* ece(std.fl* h)
    {
        return (std.allocator_TASK_RESTORE_DISK_INFO*)h;
    }
    /// <summary>
    /// ecg, eck, edc and ecm have empty bodies and change nothing.
    /// </summary>
    internal static void ecg(std.ek* h)
    {
    }
    /// <summary>
    /// Reinterprets std.nx at the same address. fww below returns the same value.
    /// </summary>
    internal static std.nz* eci(std.nx* h)
    {
        return (std.nz*)h;
    }
    internal static std.allocator_uchar* ecj(std.nx* h)
    {
        return (std.allocator_uchar*)h;
    }
    internal static void eck(std.nx* h)
    {
    }
    internal static void ecm(std.vector_uchar* h, byte* _First, byte* _Last)
    {
    }
    /// <summary>
    /// Returns long.MaxValue, while the byte allocator's AllocatorMaxSize returns ulong.MaxValue,
    /// so this smaller value is the vector's limit.
    /// </summary>
    internal static ulong VectorMaxSize(std.vector_uchar* h)
    {
        return (long.MaxValue);
    }
    internal static byte* Allocate(std.allocator_uchar* h, ulong _Count)
    {
        return (byte*)((4096 <= _Count) ? dvy(_Count) : ((_Count == 0) ? null : @new(_Count)));
    }
    /// <summary>
    /// Largest backup entry count, equal to ulong.MaxValue / 96. It must stay in step with the
    /// limit used in their Allocate and GetSizeOfN96.
    /// </summary>
    internal static ulong VectorMaxSize(std.vector_TASK_BACKUP_DISK_INFO* h)
    {
        return (192153584101141162);
    }
    internal static TASK_BACKUP_DISK_INFO* Allocate(std.allocator_TASK_BACKUP_DISK_INFO* h, ulong _Count)
    {
        // The product can wrap for huge counts. It is replaced just below whenever the count
        // exceeds the limit.
        ulong bytes = _Count * 96;
        // Above 192153584101141162, count times 96 would not fit in 64 bits. Asking for
        // ulong.MaxValue bytes keeps a wrapped, too-small size from reaching the allocator.
        if (192153584101141162 < _Count)
        {
            bytes = ulong.MaxValue;
        }

        void* memory;
        // 4096 bytes is the split point. For example, 42 entries (4032 bytes) go to @new, while 43
        // entries (4128 bytes) and 50 entries (4800 bytes) go to dvy.
        if (bytes >= 4096)
        {
            memory = dvy(bytes);
        }
        else if (bytes != 0)
        {
            memory = @new(bytes);
        }
        else
        {
            // A zero count yields null, so callers must treat a null result as empty storage
            // rather than as a failure.
            memory = null;
        }
        return (TASK_BACKUP_DISK_INFO*)memory;
    }
    internal static void ecu(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last)
    {
    }
    /// <summary>
    /// Largest count for 32-byte entries. It must stay in step with their Allocate.
    /// </summary>
    internal static ulong VectorMaxSize(std.df* h)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Same scheme as the Allocate above, for 32-byte std.cy entries. The count limit
    /// 576460752303423487 is ulong.MaxValue / 32. For example, 200 entries take 6400 bytes and go
    /// through dvy.
    /// </summary>
    internal static std.cy* Allocate(std.ft* h, ulong _Count)
    {
        ulong bytes = _Count * 32;
        if (576460752303423487 < _Count)
        {
            bytes = ulong.MaxValue;
        }

        void* memory;
        // For example, 127 entries (4064 bytes) go to @new, while 128 entries (exactly 4096 bytes)
        // go to dvy.
        if (bytes >= 4096)
        {
            memory = dvy(bytes);
        }
        else if (bytes != 0)
        {
            memory = @new(bytes);
        }
        else
        {
            memory = null;
        }
        return (std.cy*)memory;
    }
    internal static std.allocator_TASK_DISK_INFO* eda(std.ga* h)
    {
        return (std.allocator_TASK_DISK_INFO*)h;
    }
    internal static void edc(std.ez* h)
    {
    }
    internal static void edd(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last)
    {
    }
    /// <summary>
    /// Same limit as VectorMaxSize for backup entries, so the vector and its allocator agree.
    /// </summary>
    internal static ulong AllocatorMaxSize(std.allocator_TASK_BACKUP_DISK_INFO* allocator)
    {
        return (192153584101141162);
    }
    internal static ulong AllocatorMaxSize(std.ft* allocator)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Reads the start of std.ek as its pointer slot for restore entries. ftd and fui below are
    /// further same-address views.
    /// </summary>
    internal static TASK_RESTORE_DISK_INFO** ftc(std.ek* h)
    {
        return (TASK_RESTORE_DISK_INFO**)h;
    }
    internal static std.el* ftd(std.ek* h)
    {
        return (std.el*)h;
    }
    internal static std.nz* edi(std.oa* h)
    {
        return (std.nz*)h;
    }
    internal static std.allocator_uchar* edj(std.oa* h)
    {
        return (std.allocator_uchar*)h;
    }
    internal static ulong AllocatorMaxSize(std.allocator_uchar* allocator)
    {
        return (ulong.MaxValue);
    }
    internal static byte** fwr(std.nx* h)
    {
        return (byte**)h;
    }
    internal static std.allocator_uchar* fwx(std.nx* h)
    {
        return (std.allocator_uchar*)h;
    }
    internal static std.el* fui(std.fl* h)
    {
        return (std.el*)h;
    }
    internal static std.allocator_uchar* fxb(std.oa* h)
    {
        return (std.allocator_uchar*)h;
    }
    internal static std.nz* fww(std.nx* h)
    {
        return (std.nz*)h;
    }
    internal static std.nz* fxa(std.oa* h)
    {
        return (std.nz*)h;
    }
    /// <summary>
    /// Returns its argument unchanged, as edr, eds, edv, eea, eeb and eee below do.
    /// </summary>
    internal static TASK_BACKUP_DISK_INFO* edm(TASK_BACKUP_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Forwards _Ptr and h to eac. The allocator argument is not read.
    /// </summary>
    internal static void edn(std.allocator_TASK_BACKUP_DISK_INFO* allocator, TASK_BACKUP_DISK_INFO* _Ptr, TASK_BACKUP_DISK_INFO* h)
    {
        eac(_Ptr, h);
    }
    /// <summary>
    /// Passes the vector's own address as the allocator, which relies on the allocator sitting at
    /// offset zero, and returns what egi returns.
    /// </summary>
    internal static TASK_BACKUP_DISK_INFO* edq(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest)
    {
        return egi(_First, _Last, _Dest, (std.allocator_TASK_BACKUP_DISK_INFO*)h);
    }
    internal static TASK_RESTORE_DISK_INFO* edr(TASK_RESTORE_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    internal static TASK_RESTORE_DISK_INFO* eds(TASK_RESTORE_DISK_INFO* _Ptr)
    {
        return _Ptr;
    }
    internal static std.cy* edv(std.cy* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same pattern as edq: vector address as allocator, and egm's result is returned.
    /// </summary>
    internal static std.cy* edz(std.df* h, std.cy* _First, std.cy* _Last, std.cy* _Dest)
    {
        return egm(_First, _Last, _Dest, (std.ft*)h);
    }
    internal static TASK_DISK_INFO* eea(TASK_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    internal static TASK_DISK_INFO* eeb(TASK_DISK_INFO* _Ptr)
    {
        return _Ptr;
    }
    internal static std.cy* eee(std.cy* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// The body is empty, so neither argument is touched.
    /// </summary>
    internal static void eek(std.fj* _Left, std.fj* _Right)
    {
    }
    /// <summary>
    /// The body is empty; nothing is destroyed and the allocator is not used. The two DestroyRange
    /// overloads below are also empty.
    /// </summary>
    internal static void DestroyRange(byte* _First, byte* _Last, std.allocator_uchar* _Al)
    {
    }
    /// <summary>
    /// For example, 10 entries give 960 bytes. Any count above the limit, such as
    /// 200000000000000000, gives ulong.MaxValue instead of a wrapped product.
    /// </summary>
    internal static ulong GetSizeOfN96(ulong _Count)
    {
        return ((_Count <= 192153584101141162) ? _Count * 96 : ulong.MaxValue);
    }
    internal static void DestroyRange(TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last, std.allocator_TASK_RESTORE_DISK_INFO* _Al)
    {
    }
    internal static void DestroyRange(TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last, std.allocator_TASK_DISK_INFO* _Al)
    {
    }
    /// <summary>
    /// eeu and eev both call egs with the vector used as allocator. eev returns egs's result and
    /// eeu discards it.
    /// </summary>
    internal static void eeu(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest)
    {
        egs(_First, _Last, _Dest, (std.allocator_TASK_BACKUP_DISK_INFO*)h);
    }
    internal static TASK_BACKUP_DISK_INFO* eev(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest)
    {
        return egs(_First, _Last, _Dest, (std.allocator_TASK_BACKUP_DISK_INFO*)h);
    }
    internal static std.allocator_TASK_BACKUP_DISK_INFO* eew(std.allocator_TASK_BACKUP_DISK_INFO* h)
    {
        return (h);
    }
    /// <summary>
    /// Restore-entry counterpart of eeu and eev, using egt.
    /// </summary>
    internal static void efa(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last, TASK_RESTORE_DISK_INFO* _Dest)
    {
        egt(_First, _Last, _Dest, (std.allocator_TASK_RESTORE_DISK_INFO*)h);
    }
    internal static TASK_RESTORE_DISK_INFO* efb(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last, TASK_RESTORE_DISK_INFO* _Dest)
    {
        return egt(_First, _Last, _Dest, (std.allocator_TASK_RESTORE_DISK_INFO*)h);
    }
    /// <summary>
    /// Largest restore entry count. It must stay in step with their Allocate and GetSizeOfN7912.
    /// </summary>
    internal static ulong VectorMaxSize(std.vector_TASK_RESTORE_DISK_INFO* h)
    {
        return (2331489392531540);
    }
    internal static TASK_RESTORE_DISK_INFO* Allocate(std.allocator_TASK_RESTORE_DISK_INFO* h, ulong _Count)
    {
        ulong bytes = _Count * 7912;
        if (2331489392531540 < _Count)
        {
            bytes = ulong.MaxValue;
        }

        void* memory;
        if (bytes >= 4096)
        {
            memory = dvy(bytes);
        }
        else if (bytes != 0)
        {
            memory = @new(bytes);
        }
        else
        {
            memory = null;
        }
        return (TASK_RESTORE_DISK_INFO*)memory;
    }
    internal static std.allocator_TASK_RESTORE_DISK_INFO* eff(std.allocator_TASK_RESTORE_DISK_INFO* h)
    {
        return (h);
    }
    /// <summary>
    /// Counterpart of eeu and eev for 32-byte std.cy entries, using egw.
    /// </summary>
    internal static void efi(std.df* h, std.cy* _First, std.cy* _Last, std.cy* _Dest)
    {
        egw(_First, _Last, _Dest, (std.ft*)h);
    }
    internal static std.cy* efj(std.df* h, std.cy* _First, std.cy* _Last, std.cy* _Dest)
    {
        return egw(_First, _Last, _Dest, (std.ft*)h);
    }
    internal static std.ft* efk(std.ft* h)
    {
        return (h);
    }
    /// <summary>
    /// Disk-entry counterpart, using egx.
    /// </summary>
    internal static void efp(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last, TASK_DISK_INFO* _Dest)
    {
        egx(_First, _Last, _Dest, (std.allocator_TASK_DISK_INFO*)h);
    }
    internal static TASK_DISK_INFO* efq(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last, TASK_DISK_INFO* _Dest)
    {
        return egx(_First, _Last, _Dest, (std.allocator_TASK_DISK_INFO*)h);
    }
    /// <summary>
    /// Largest disk entry count. It must stay in step with their Allocate and GetSizeOfN7880.
    /// </summary>
    internal static ulong VectorMaxSize(std.vector_TASK_DISK_INFO* h)
    {
        return (2340957369760095);
    }
    /// <summary>
    /// One entry is 7880 bytes, so, as with restore entries, every nonzero count goes to dvy.
    /// </summary>
    internal static TASK_DISK_INFO* Allocate(std.allocator_TASK_DISK_INFO* h, ulong _Count)
    {
        ulong bytes = _Count * 7880;
        if (2340957369760095 < _Count)
        {
            bytes = ulong.MaxValue;
        }

        void* memory;
        if (bytes >= 4096)
        {
            memory = dvy(bytes);
        }
        else if (bytes != 0)
        {
            memory = @new(bytes);
        }
        else
        {
            memory = null;
        }
        return (TASK_DISK_INFO*)memory;
    }
    internal static std.allocator_TASK_DISK_INFO* eft(std.allocator_TASK_DISK_INFO* h)
    {
        return (h);
    }
    /// <summary>
    /// Matches VectorMaxSize for restore entries. The disk-entry limit below also matches its
    /// VectorMaxSize.
    /// </summary>
    internal static ulong AllocatorMaxSize(std.allocator_TASK_RESTORE_DISK_INFO* allocator)
    {
        return (2331489392531540);
    }
    internal static std.allocator_TASK_RESTORE_DISK_INFO* fwq(std.ek* h)
    {
        return (std.allocator_TASK_RESTORE_DISK_INFO*)h;
    }
    /// <summary>
    /// The category tag is ignored. This is the same call as eeu, and efw, efx and efz follow the
    /// same rule for their types.
    /// </summary>
    internal static void efv(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest, std.aa category)
    {
        egs(_First, _Last, _Dest, (std.allocator_TASK_BACKUP_DISK_INFO*)h);
    }
    internal static void efw(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last, TASK_RESTORE_DISK_INFO* _Dest, std.aa category)
    {
        egt(_First, _Last, _Dest, (std.allocator_TASK_RESTORE_DISK_INFO*)h);
    }
    internal static void efx(std.df* h, std.cy* _First, std.cy* _Last, std.cy* _Dest, std.aa category)
    {
        egw(_First, _Last, _Dest, (std.ft*)h);
    }
    internal static ulong AllocatorMaxSize(std.allocator_TASK_DISK_INFO* allocator)
    {
        return (2340957369760095);
    }
    internal static std.allocator_TASK_DISK_INFO* fws(std.ez* h)
    {
        return (std.allocator_TASK_DISK_INFO*)h;
    }
    internal static void efz(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last, TASK_DISK_INFO* _Dest, std.aa category)
    {
        egx(_First, _Last, _Dest, (std.allocator_TASK_DISK_INFO*)h);
    }
    /// <summary>
    /// The allocator copies ega and egc return h without reading _Al.
    /// </summary>
    internal static std.allocator_BACKUP_POINT_PARAM* ega(std.allocator_BACKUP_POINT_PARAM* h, std.allocator_BACKUP_POINT_PARAM* _Al)
    {
        return (h);
    }
    internal static std.fe* egc(std.fe* h, std.fe* _Al)
    {
        return (h);
    }
    internal static std.allocator_TASK_RESTORE_DISK_INFO* fwt(std.fl* h)
    {
        return (std.allocator_TASK_RESTORE_DISK_INFO*)h;
    }
    internal static std.allocator_TASK_DISK_INFO* fwy(std.ga* h)
    {
        return (std.allocator_TASK_DISK_INFO*)h;
    }
    internal static std.allocator_uchar* ege(std.allocator_uchar* _Arg)
    {
        return _Arg;
    }
    internal static std.allocator_TASK_BACKUP_DISK_INFO* egg(std.allocator_TASK_BACKUP_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// _First and _Last point at stored element pointers, so each is dereferenced before
    /// subtracting. For example, a 480-byte gap gives 5 entries. Both must point into the same
    /// array.
    /// </summary>
    internal static long Distance(TASK_BACKUP_DISK_INFO** _First, TASK_BACKUP_DISK_INFO** _Last)
    {
        return ((byte*)*_Last - (byte*)*_First) / 96;
    }
    internal static std.ft* egk(std.ft* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// A shift by 5 divides by 32 for std.cy entries. For gaps that are multiples of 32 this equals
    /// division, for example a 96-byte gap gives 3. For a negative gap that is not a multiple of
    /// 32, the shift rounds toward negative infinity where division would not.
    /// </summary>
    internal static long Distance(std.cy** _First, std.cy** _Last)
    {
        return ((byte*)*_Last - (byte*)*_First) >> 5;
    }
    internal static void eek(std.fj* left, std.fj* right, std.am tag)
    {
    }
    /// <summary>
    /// egp, egq and egr have empty bodies, so the range and allocator are left as they are.
    /// </summary>
    internal static void egp(byte* first, byte* last, std.allocator_uchar* allocator, std.aa category)
    {
    }
    internal static void egq(TASK_RESTORE_DISK_INFO* first, TASK_RESTORE_DISK_INFO* last, std.allocator_TASK_RESTORE_DISK_INFO* allocator, std.aa category)
    {
    }
    internal static void egr(TASK_DISK_INFO* first, TASK_DISK_INFO* last, std.allocator_TASK_DISK_INFO* allocator, std.aa category)
    {
    }
    /// <summary>
    /// For example, a gap of 15824 bytes gives 2 restore entries.
    /// </summary>
    internal static long Distance(TASK_RESTORE_DISK_INFO** _First, TASK_RESTORE_DISK_INFO** _Last)
    {
        return ((byte*)*_Last - (byte*)*_First) / 7912;
    }
    /// <summary>
    /// For example, 3 entries give 23736 bytes, and any count above the limit gives ulong.MaxValue.
    /// </summary>
    internal static ulong GetSizeOfN7912(ulong _Count)
    {
        return ((_Count <= 2331489392531540) ? _Count * 7912 : ulong.MaxValue);
    }
    internal static long Distance(TASK_DISK_INFO** _First, TASK_DISK_INFO** _Last)
    {
        return ((byte*)*_Last - (byte*)*_First) / 7880;
    }
    /// <summary>
    /// For example, 2 entries give 15760 bytes, and any count above the limit gives ulong.MaxValue.
    /// </summary>
    internal static ulong GetSizeOfN7880(ulong _Count)
    {
        return ((_Count <= 2340957369760095) ? _Count * 7880 : ulong.MaxValue);
    }
    /// <summary>
    /// Reuses the vector's address as its allocator and returns what eik returns.
    /// </summary>
    internal static BACKUP_POINT_PARAM* ehb(std.vector_BACKUP_POINT_PARAM* h, BACKUP_POINT_PARAM* _First, BACKUP_POINT_PARAM* _Last, BACKUP_POINT_PARAM* _Dest)
    {
        return eik(_First, _Last, _Dest, (std.allocator_BACKUP_POINT_PARAM*)h);
    }
    /// <summary>
    /// Same pattern as ehb, forwarding to ein.
    /// </summary>
    internal static std.dc* ehd(std.eb* h, std.dc* _First, std.dc* _Last, std.dc* _Dest)
    {
        return ein(_First, _Last, _Dest, (std.fe*)h);
    }
    internal static TASK_BACKUP_DISK_INFO* ehf(TASK_BACKUP_DISK_INFO* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// The tagged overloads compute exactly what the untagged Distance overloads do. The tag is not
    /// read.
    /// </summary>
    internal static long Distance(TASK_BACKUP_DISK_INFO** _First, TASK_BACKUP_DISK_INFO** _Last, std.random_access_iterator_tag tag)
    {
        return ((byte*)*_Last - (byte*)*_First) / 96;
    }
    /// <summary>
    /// offset is ignored and _Src is returned as it is. ehn, ehw and eie below behave the same way.
    /// </summary>
    internal static TASK_BACKUP_DISK_INFO* ehh(TASK_BACKUP_DISK_INFO* _Src, long offset)
    {
        return (_Src);
    }
    /// <summary>
    /// Writes the raw pointer back into the iterator slot. ehq, ehz and eih do the same for their
    /// types.
    /// </summary>
    internal static void ehk(TASK_BACKUP_DISK_INFO** _It, TASK_BACKUP_DISK_INFO* _UIt)
    {
        *_It = _UIt;
    }
    internal static std.cy* ehl(std.cy* _Ptr)
    {
        return (_Ptr);
    }
    internal static long Distance(std.cy** _First, std.cy** _Last, std.random_access_iterator_tag tag)
    {
        return ((byte*)*_Last - (byte*)*_First) >> 5;
    }
    internal static std.cy* ehn(std.cy* _Src, long offset)
    {
        return (_Src);
    }
    internal static void ehq(std.cy** _It, std.cy* _UIt)
    {
        *_It = _UIt;
    }
    internal static TASK_RESTORE_DISK_INFO* ehu(TASK_RESTORE_DISK_INFO* _Ptr)
    {
        return (_Ptr);
    }
    internal static long Distance(TASK_RESTORE_DISK_INFO** _First, TASK_RESTORE_DISK_INFO** _Last, std.random_access_iterator_tag tag)
    {
        return ((byte*)*_Last - (byte*)*_First) / 7912;
    }
    internal static TASK_RESTORE_DISK_INFO* ehw(TASK_RESTORE_DISK_INFO* _Src, long offset)
    {
        return (_Src);
    }
    /// <summary>
    /// Returns h without reading the range. ejb below behaves the same way.
    /// </summary>
    internal static std._Really_trivial_ptr_iterator_tag* ehx(std._Really_trivial_ptr_iterator_tag* h, TASK_RESTORE_DISK_INFO** first, TASK_RESTORE_DISK_INFO** last)
    {
        return (h);
    }
    internal static void ehz(TASK_RESTORE_DISK_INFO** _It, TASK_RESTORE_DISK_INFO* _UIt)
    {
        *_It = _UIt;
    }
    internal static TASK_DISK_INFO* eic(TASK_DISK_INFO* _Ptr)
    {
        return (_Ptr);
    }
    internal static long Distance(TASK_DISK_INFO** _First, TASK_DISK_INFO** _Last, std.random_access_iterator_tag tag)
    {
        return ((byte*)*_Last - (byte*)*_First) / 7880;
    }
    internal static TASK_DISK_INFO* eie(TASK_DISK_INFO* _Src, long offset)
    {
        return (_Src);
    }
    internal static std._Really_trivial_ptr_iterator_tag* eif(std._Really_trivial_ptr_iterator_tag* h, TASK_DISK_INFO** first, TASK_DISK_INFO** last)
    {
        return (h);
    }
    internal static void eih(TASK_DISK_INFO** _It, TASK_DISK_INFO* _UIt)
    {
        *_It = _UIt;
    }
    /// <summary>
    /// Pass-through helpers. Each returns its argument unchanged.
    /// </summary>
    internal static std.allocator_BACKUP_POINT_PARAM* eii(std.allocator_BACKUP_POINT_PARAM* _Arg)
    {
        return _Arg;
    }
    internal static std.fe* eil(std.fe* _Arg)
    {
        return _Arg;
    }
    internal static TASK_BACKUP_DISK_INFO* eiu(TASK_BACKUP_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    internal static std._Really_trivial_ptr_iterator_tag* ejb(std._Really_trivial_ptr_iterator_tag* h, BACKUP_POINT_PARAM** first, BACKUP_POINT_PARAM** last)
    {
        return (h);
    }
    internal static TASK_BACKUP_DISK_INFO* ejf(TASK_BACKUP_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same forward to eac as edn.
    /// </summary>
    internal static void ejg(std.allocator_TASK_BACKUP_DISK_INFO* allocator, TASK_BACKUP_DISK_INFO* _Ptr, TASK_BACKUP_DISK_INFO* h)
    {
        eac(_Ptr, h);
    }
    internal static std.cy* ejh(std.cy* _Arg)
    {
        return _Arg;
    }
    internal static TASK_BACKUP_DISK_INFO* ejj(TASK_BACKUP_DISK_INFO* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Forwards to fxc instead of eac. Which one a caller reaches depends on whether it uses ejk or
    /// ejg.
    /// </summary>
    internal static void ejk(std.allocator_TASK_BACKUP_DISK_INFO* allocator, TASK_BACKUP_DISK_INFO* _Ptr, TASK_BACKUP_DISK_INFO* h)
    {
        fxc(_Ptr, h);
    }
    internal static std.cy* ejl(std.cy* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Forwards _Ptr and h to fta. The allocator is not read.
    /// </summary>
    internal static void ejm(std.ft* allocator, std.cy* _Ptr, std.cy* h)
    {
        fta(_Ptr, h);
    }
    /// <summary>
    /// The body is empty; neither argument is touched.
    /// </summary>
    internal static void ejq(std.fd* h, std.fd* _Right)
    {
    }
    internal static std.dc* ejr(std.dc* _Arg)
    {
        return _Arg;
    }
    internal static std.allocator_BACKUP_POINT_PARAM* ejt(std.allocator_BACKUP_POINT_PARAM* _Arg)
    {
        return _Arg;
    }
    internal static std.vector_BACKUP_POINT_PARAM* eju(std.vector_BACKUP_POINT_PARAM* _Arg)
    {
        return _Arg;
    }
    internal static std.fe* ejv(std.fe* _Arg)
    {
        return _Arg;
    }
    internal static std.eb* ejw(std.eb* _Arg)
    {
        return _Arg;
    }
    internal static sbyte* strrchr(sbyte* _String, int _Ch)
    {
        return fxf(_String, _Ch);
    }
    /// <summary>
    /// Returns what dtf returns for h and _Right.
    /// </summary>
    internal static std.dc* ejy(std.dc* h, std.dc* _Right)
    {
        return dtf(h, _Right);
    }
    /// <summary>
    /// Wide-character form. The Win32 call returns nonzero on success and zero on failure.
    /// </summary>
    internal static int CreateDirectory(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
    {
       return CreateDirectoryW(lpPathName, lpSecurityAttributes);
    }
    internal static std.cz* cth(std.cz* h)
    {
        return h;
    }
    /// <summary>
    /// h is not read. Zero is passed for the three arguments between the source path and the
    /// overwrite flag, and the library's result is returned as an int.
    /// </summary>
    internal static int CVDiskClone(CVDisk* h, VixDiskLibConnectParam* dstConn, sbyte* dstPath, VixDiskLibConnectParam* srcConn, sbyte* srcPath, sbyte overwrite)
    {
         return (int)VixDiskLib_Clone(dstConn, dstPath, srcConn, srcPath, 0, 0, 0, overwrite);
    }
    /// <summary>
    /// Returns the pointer stored in the first field of the std.eb object.
    /// </summary>
    internal static std.dc* elc(std.eb* h)
    {
      return (*(std.dc**)h);
    }
    /// <summary>
    /// Compares only the stored element pointers. Two default-constructed iterators, both holding
    /// null, compare equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorNotEquals(std.vector_VixDiskLibBlock_const_iterator* h, std.vector_VixDiskLibBlock_const_iterator* _Right)
    {
      return (*(void**)h != *(void**)_Right);
    }
    /// <summary>
    /// No null check is made, so an iterator from the default IteratorCtor yields null here.
    /// </summary>
    internal static VixDiskLibBlock* IteratorDeref(std.vector_VixDiskLibBlock_iterator* h)
    {
        return *(VixDiskLibBlock**)h;
    }
    internal static VixDiskLibBlock* elg(VixDiskLibBlock* _Ptr)
    {
        return (_Ptr);
    }
    internal static std.vector_VixDiskLibBlock_iterator* IteratorCtor(std.vector_VixDiskLibBlock_iterator* h)
    {
        *(VixDiskLibBlock**)h = null;
        return h;
    }
    /// <summary>
    /// Copies the vector's first field, its begin pointer, into the caller-supplied iterator s and
    /// returns s.
    /// </summary>
    internal static std.vector_VixDiskLibBlock_iterator* VectorBegin(std.vector_VixDiskLibBlock* h, std.vector_VixDiskLibBlock_iterator* s)
    {
        *(void**)s = *(void**)h;
        return (s);
    }
    /// <summary>
    /// Reads the pointer stored at h and returns the address 32 bytes past it. enh below computes
    /// the same value.
    /// </summary>
    internal static std.pa* emk(std.oz* h)
    {
        return (std.pa*)(*(byte**)h + 32);
    }
    /// <summary>
    /// Passes h, cast to std.pj, and the pointer stored in h's first field to epj. enj below does
    /// the same with an explicit pointer.
    /// </summary>
    internal static void eml(std.pb* h)
    {
        epj((std.pj*)h, *(std.pf**)h);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorEquals(std.vector_VixDiskLibBlock_const_iterator* h, std.vector_VixDiskLibBlock_const_iterator* _Right)
    {
        return *(void**)h == *(void**)_Right;
    }
    internal static VixDiskLibBlock* IteratorDeref(std.vector_VixDiskLibBlock_const_iterator* h)
    {
        return (*(VixDiskLibBlock**)h);
    }
    internal static std.vector_VixDiskLibBlock_const_iterator* IteratorCtor(std.vector_VixDiskLibBlock_const_iterator* h)
    {
        *(VixDiskLibBlock**)h = null;
        return h;
    }
    /// <summary>
    /// Each step moves 16 bytes, one VixDiskLibBlock. Nothing checks for the end, so callers must
    /// compare against the end iterator before dereferencing.
    /// </summary>
    internal static std.vector_VixDiskLibBlock_iterator* IteratorIncrement(std.vector_VixDiskLibBlock_iterator* h)
    {
        *(byte**)h += 16;
        return (h);
    }
    /// <summary>
    /// Stores _Parg. _Pvector is not read, so the iterator keeps no link to its vector.
    /// </summary>
    internal static std.vector_VixDiskLibBlock_iterator* IteratorCtor(std.vector_VixDiskLibBlock_iterator* h, VixDiskLibBlock* _Parg, std._Container_base0* _Pvector)
    {
        *(VixDiskLibBlock**)h = _Parg;
        return h;
    }
    internal static std.allocator_VixDiskLibBlock* emr(std.allocator_VixDiskLibBlock* h, std.allocator_VixDiskLibBlock* _Al)
    {
        return h;
    }
    internal static std.pa* eng(std.pa* _Val)
    {
        return _Val;
    }
    internal static std.pa* enh(std.oz* h)
    {
        return (std.pa*)(*(byte**)h + 32);
    }
    internal static std.pe* eni(std.pb* h)
    {
        return (std.pe*)h;
    }
    internal static void enj(std.pb* h, std.pf* _Pnode)
    {
        epj((std.pj*)h, _Pnode);
    }
    /// <summary>
    /// Copies the first pointer of std.ow into s and returns s.
    /// </summary>
    internal static std.oz* enm(std.ow* h, std.oz* s)
    {
        *(void**)s = *(void**)h;
        return s;
    }
    /// <summary>
    /// The body is empty, so iterators from different vectors are not checked against each other.
    /// </summary>
    internal static void IteratorCompat(std.vector_VixDiskLibBlock_const_iterator* h, std.vector_VixDiskLibBlock_const_iterator* _Right)
    {
    }
    /// <summary>
    /// Moves forward one 16-byte block, as the other block iterator's IteratorIncrement does.
    /// </summary>
    internal static std.vector_VixDiskLibBlock_const_iterator* IteratorIncrement(std.vector_VixDiskLibBlock_const_iterator* h)
    {
        *(byte**)h += 16;
        return (h);
    }
    internal static std.vector_VixDiskLibBlock_const_iterator* IteratorCtor(std.vector_VixDiskLibBlock_const_iterator* h, VixDiskLibBlock* _Parg, std._Container_base0* _Pvector)
    {
        *(VixDiskLibBlock**)h = _Parg;
        return h;
    }
    /// <summary>
    /// Returns the pointer held in std.pg's first field. enu below is a same-address cast.
    /// </summary>
    internal static sbyte* enq(std.pg* h)
    {
        return (*(sbyte**)h);
    }
    internal static std.pi* enu(std.ph* h)
    {
        return (std.pi*)h;
    }
}
