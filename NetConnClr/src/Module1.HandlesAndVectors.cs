/*
 * Works on native objects through raw pointers, reading or writing the first 8 bytes of each
 * object as either a handle or a data pointer. Handle and file slots use -1 to mean empty. The
 * constructors write -1, while the two-argument constructor and Detach hand ownership on by
 * resetting the source slot. Dtor and Close call CloseHandle and then reset the slot, so closing
 * it again does nothing. Vector helpers read a buffer start from a vector's first 8 bytes and
 * index it with a fixed byte stride for each element type, and iterators hold one element address
 * that increment moves by that same stride. The many one-line casts give one address another type,
 * and the Allocate overloads turn an element count into bytes, clamping overflow before choosing
 * dvy, @new or null.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Returns h and never reads _Right, so nothing in _Right reaches h and h's bytes stay as they
    /// were.
    /// </summary>
    [SpecialName]
    internal static unsafe std.cz* cth(std.cz* h, std.cz* _Right)
    {
        return h;
    }

    /// <summary>
    /// Marks the slot empty by writing -1 into its first 8 bytes, the value that Dtor, Close and
    /// Attach test for before they act.
    /// </summary>
    internal static unsafe CAMHandle* CAMHandleCtor(CAMHandle* h)
    {
        *(long*)h = -1L;
        return h;
    }

    /// <summary>
    /// Moves the handle from h into s. The value is read first, then h is reset to -1 so that its
    /// later Dtor closes nothing, and then s takes the value. Because the read comes before the
    /// reset, passing the same slot as both s and h still leaves it holding its handle. A handle
    /// that s held before is overwritten without being closed, so s should be empty on entry.
    /// </summary>
    [SpecialName]
    internal static unsafe CAMHandle* CAMHandleCtor(CAMHandle* s, CAMHandle* h)
    {
        void* value = (void*)(*(long*)h);
        *(long*)h = -1L;
        *(long*)s = (long)value;
        return s;
    }

    internal static unsafe void CAMHandleDtor(CAMHandle* h)
    {
        // Read as ulong, the empty value -1L equals ulong.MaxValue, which is why the test below
        // compares against ulong.MaxValue instead of -1.
        ulong handle = (ulong)(*(long*)h);
        if (handle != ulong.MaxValue)
        {
            // CloseHandle is reached only for a live value, and the reset that follows makes a
            // second Dtor, or a Dtor after Close, skip this branch.
            Module1.CloseHandle((void*)handle);
            *(long*)h = -1L;
        }
    }

    /// <summary>
    /// Adopts h only into an empty slot. If s already holds a handle, s keeps it, h is dropped
    /// here, and the caller still owns h and must close it.
    /// </summary>
    internal static unsafe void CAMHandleAttach(CAMHandle* s, void* h)
    {
        if (*(long*)s == -1L)
        {
            *(long*)s = (long)h;
        }
    }

    /// <summary>
    /// Gives up ownership: the stored value is returned and the slot is emptied, so no later Dtor
    /// or Close on it calls CloseHandle. On an empty slot the returned pointer is the -1 value
    /// itself, not null.
    /// </summary>
    internal static unsafe void* CAMHandleDetach(CAMHandle* h)
    {
        long result = *(long*)h;
        *(long*)h = -1L;
        return (void*)result;
    }

    /// <summary>
    /// Applies the same test and reset as CAMHandleDtor. Close may therefore run early, and the
    /// later Dtor finds -1 and skips CloseHandle.
    /// </summary>
    internal static unsafe void CAMHandleClose(CAMHandle* h)
    {
        ulong handle = (ulong)(*(long*)h);
        if (handle != ulong.MaxValue)
        {
            Module1.CloseHandle((void*)handle);
            *(long*)h = -1L;
        }
    }

    /// <summary>
    /// A file slot uses the same -1 empty value as the handle slots above, and CAMFileClose closes it
    /// by the same rule.
    /// </summary>
    internal static unsafe CAMFile* CAMFileCtor(CAMFile* h)
    {
        *(long*)h = -1L;
        return h;
    }

	internal unsafe static uint CSimpleThreadPoolThreadProc(void* param)
    {
        // A null param skips the call to cty. Both paths return 0, so the return code says nothing
        // about what cty did.
        if (param != null)
        {
            Module1.cty((CSimpleThreadPool*)param);
        }
        return 0U;
    }

    internal static unsafe void cuf(std.da* h)
    {
        // Gives the std.da pointer the std.du type for dag. The same cast-and-dag step appears in
        // dhk and djt, and cvz passes its std.du straight to dag.
        dag((std.du*)h);
    }

    internal static unsafe void CAMFileClose(CAMFile* h)
    {
        // After CloseHandle the slot goes back to -1, the value CAMFileCtor writes, so a second
        // CAMFileClose does nothing.
        ulong handle = (ulong)(*(long*)h);
        if (handle != ulong.MaxValue)
        {
            Module1.CloseHandle((void*)handle);
            *(long*)h = -1L;
        }
    }

    internal static unsafe int cvf(long lp)
    {
        // The value cvb produces is not used. The method returns 0 in every case, so callers get
        // no status from it.
        Module1.cvb(lp);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h, std.vector_TASK_RESTORE_DISK_INFO_const_iterator* _Right)
    {
        // Two iterators are unequal when the element addresses in their first 8 bytes differ. Only
        // the address is compared, so the owning vector plays no part.
        return *(long*)h != *(long*)_Right;
    }

    internal static unsafe TASK_RESTORE_DISK_INFO* IteratorDeref(std.vector_TASK_RESTORE_DISK_INFO_iterator* h)
    {
        // The iterator's first 8 bytes are the element address itself, so dereferencing is a
        // single load with no check against the vector's end.
        return (TASK_RESTORE_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe TASK_RESTORE_DISK_INFO* cvv(TASK_RESTORE_DISK_INFO* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe sbyte* VectorAt(std.vector_char* h, ulong _Pos)
    {
        // Indexes a char vector. The vector's first 8 bytes hold the buffer start and each element
        // is one byte, so _Pos 5 returns start + 5. _Pos is not compared with the size here, so it
        // must already be below it.
        return (sbyte*)(*(long*)h + (long)_Pos);
    }

    internal static unsafe void VectorDtor(std.vector_char* h)
    {
        dad(h);
    }

    internal static unsafe void cvz(std.du* h)
    {
        dag(h);
    }

    internal static unsafe std.da* cwa(std.dw* h)
    {
        // Reads the element address stored at the start of a std.dw iterator. This is the same
        // one-load dereference that IteratorDeref performs.
        return (std.da*)(*(long*)h);
    }

    /// <summary>
    /// Copies the vector's buffer start into the iterator s and returns s. s then addresses element
    /// 0 without any check that the vector has elements.
    /// </summary>
    internal static unsafe std.dw* VectorBegin(std.dx* h, std.dw* s)
    {
        *(long*)s = *(long*)h;
        return s;
    }

    internal static unsafe void VectorPushBack(std.dx* h, std.da* _Val)
    {
        cwf(h, _Val);
    }

    internal static unsafe void VectorDtor(std.dx* h)
    {
        das(h);
    }

    internal static unsafe VMWARE_CLONE_PERCENT* VectorAt(std.vector_VMWARE_CLONE_PERCENT* h, ulong _Pos)
    {
        // Each VMWARE_CLONE_PERCENT takes 288 bytes, so _Pos 2 lands 576 bytes past the buffer
        // start. The product is formed in ulong and cast to long before the add, so only a
        // position inside the vector gives a usable address.
        return (VMWARE_CLONE_PERCENT*)((long)(_Pos * 288UL) + *(long*)h);
    }

    internal static unsafe VMWARE_CLONE_PERCENT* cwo(std.vector_VMWARE_CLONE_PERCENT* h)
    {
        // Returns the buffer start, which is the address of element 0, without checking whether
        // the vector is empty.
        return (VMWARE_CLONE_PERCENT*)(*(long*)h);
    }

    internal static unsafe std.v.__l2.cr* cwr(std.v.__l2.cr* h, std.vector_VMWARE_CLONE_PERCENT* _This)
    {
        *(long*)h = (long)_This;
        return h;
    }

    internal static unsafe void VectorDtor(std.vector_VMWARE_CLONE_PERCENT* h)
    {
        day(h);
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2** VectorAt(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, ulong _Pos)
    {
        // Elements are 8-byte pointers, so _Pos 3 gives the slot 24 bytes in. The result is the
        // address of the slot, not the pointer it holds, so writing through it replaces the stored
        // pointer.
        return (_tag_VMBACKUP_DISK_INFO_V2**)((long)(_Pos * 8UL) + *(long*)h);
    }

    internal static unsafe void VectorPushBack(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, _tag_VMBACKUP_DISK_INFO_V2** _Val)
    {
        cwx(h, _Val);
    }

    internal static unsafe void VectorDtor(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h)
    {
        dbb(h);
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO** VectorAt(std.vector_VMBACKUP_DISK_INFO_ptr* h, ulong _Pos)
    {
        return (_tag_VMBACKUP_DISK_INFO**)((long)(_Pos * 8UL) + *(long*)h);
    }

    internal static unsafe void VectorPushBack(std.vector_VMBACKUP_DISK_INFO_ptr* h, _tag_VMBACKUP_DISK_INFO** _Val)
    {
        cxe(h, _Val);
    }

    internal static unsafe void VectorDtor(std.vector_VMBACKUP_DISK_INFO_ptr* h)
    {
        dbf(h);
    }

    internal static unsafe TASK_BACKUP_DISK_INFO* VectorAt(std.vector_TASK_BACKUP_DISK_INFO* h, ulong _Pos)
    {
        // Each TASK_BACKUP_DISK_INFO takes 96 bytes, so _Pos 4 is 384 bytes in.
        return (TASK_BACKUP_DISK_INFO*)((long)(_Pos * 96UL) + *(long*)h);
    }

    internal static unsafe void VectorDtor(std.vector_TASK_BACKUP_DISK_INFO* h)
    {
        dbi(h);
    }

    internal static unsafe TASK_RESTORE_DISK_INFO* VectorAt(std.vector_TASK_RESTORE_DISK_INFO* h, ulong _Pos)
    {
        // The stride is 7912 bytes per restore record. For example, _Pos 3 is 23736 bytes in. This
        // stride must match the one its two iterators advance by in IteratorIncrement.
        return (TASK_RESTORE_DISK_INFO*)((long)(_Pos * 7912UL) + *(long*)h);
    }

    internal static unsafe std.vector_TASK_RESTORE_DISK_INFO_iterator* VectorBegin(std.vector_TASK_RESTORE_DISK_INFO* h, std.vector_TASK_RESTORE_DISK_INFO_iterator* s)
    {
        *(long*)s = *(long*)h;
        return s;
    }

    internal static unsafe std.cy* VectorAt(std.df* h, ulong _Pos)
    {
        // Each std.cy element takes 32 bytes, so _Pos 1 is 32 bytes in and _Pos 3 is 96 bytes in.
        return (std.cy*)((long)(_Pos * 32UL) + *(long*)h);
    }

    internal static unsafe void VectorDtor(std.df* h)
    {
        dbj(h);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(std.vector_TASK_DISK_INFO_const_iterator* h, std.vector_TASK_DISK_INFO_const_iterator* _Right)
    {
        // Equality is by element address only, the same rule the restore-record iterators use.
        return *(long*)h != *(long*)_Right;
    }

    internal static unsafe TASK_DISK_INFO* IteratorDeref(std.vector_TASK_DISK_INFO_iterator* h)
    {
        return (TASK_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe TASK_DISK_INFO* cxu(TASK_DISK_INFO* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe TASK_DISK_INFO* IteratorArrow(std.vector_TASK_DISK_INFO_iterator* h)
    {
        // Arrow and deref return the same address, because the iterator holds the element pointer
        // directly.
        return (TASK_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe TASK_DISK_INFO* VectorAt(std.vector_TASK_DISK_INFO* h, ulong _Pos)
    {
        // The stride is 7880 bytes per record. For example, _Pos 2 is 15760 bytes in. It must
        // match the step of its two iterators' IteratorIncrement.
        return (TASK_DISK_INFO*)((long)(_Pos * 7880UL) + *(long*)h);
    }

    internal static unsafe std.vector_TASK_DISK_INFO_iterator* VectorBegin(std.vector_TASK_DISK_INFO* h, std.vector_TASK_DISK_INFO_iterator* s)
    {
        *(long*)s = *(long*)h;
        return s;
    }

    internal static unsafe BACKUP_POINT_PARAM* VectorAt(std.vector_BACKUP_POINT_PARAM* h, ulong _Pos)
    {
        // Each BACKUP_POINT_PARAM takes 16 bytes, so _Pos 3 is 48 bytes in.
        return (BACKUP_POINT_PARAM*)((long)(_Pos * 16UL) + *(long*)h);
    }

    internal static unsafe void VectorPushBack(std.vector_BACKUP_POINT_PARAM* h, BACKUP_POINT_PARAM* _Val)
    {
        cye(h, _Val);
    }

    internal static unsafe void VectorDtor(std.vector_BACKUP_POINT_PARAM* h)
    {
        dby(h);
    }

    internal static unsafe std.dc* VectorAt(std.eb* h, ulong _Pos)
    {
        // Each std.dc element takes 32 bytes, so _Pos 2 is 64 bytes in.
        return (std.dc*)((long)(_Pos * 32UL) + *(long*)h);
    }

    internal static unsafe void VectorPushBack(std.eb* h, std.dc* _Val)
    {
        cyl(h, _Val);
    }

    internal static unsafe void VectorDtor(std.eb* h)
    {
        dcf(h);
    }

    internal static unsafe VixDiskLibBlock* VectorAt(std.vector_VixDiskLibBlock* h, ulong _Pos)
    {
        // Each VixDiskLibBlock takes 16 bytes, so _Pos 10 is 160 bytes in.
        return (VixDiskLibBlock*)((long)(_Pos * 16UL) + *(long*)h);
    }

    internal static unsafe void VectorPushBack(std.vector_VixDiskLibBlock* h, VixDiskLibBlock* _Val)
    {
        cys(h, _Val);
    }

    internal static unsafe void VectorDtor(std.vector_VixDiskLibBlock* h)
    {
        dcm(h);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h, std.vector_TASK_RESTORE_DISK_INFO_const_iterator* _Right)
    {
        return *(long*)h == *(long*)_Right;
    }

    internal static unsafe TASK_RESTORE_DISK_INFO* IteratorDeref(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h)
    {
        return (TASK_RESTORE_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe std.vector_TASK_RESTORE_DISK_INFO_iterator* IteratorIncrement(std.vector_TASK_RESTORE_DISK_INFO_iterator* h)
    {
        *(long*)h = *(long*)h + 7912L;
        return h;
    }

    internal static unsafe std.vector_TASK_RESTORE_DISK_INFO_iterator* IteratorCtor(std.vector_TASK_RESTORE_DISK_INFO_iterator* h, TASK_RESTORE_DISK_INFO* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe TASK_RESTORE_DISK_INFO** czl(std.ek* h)
    {
        // These one-line methods return the same address under another type. Each is valid only
        // while the returned field sits at offset 0 of the source object.
        return (TASK_RESTORE_DISK_INFO**)h;
    }

    internal static unsafe std.el* czm(std.ek* h)
    {
        return (std.el*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_V2_ptr* czn(std.allocator_VMBACKUP_DISK_INFO_V2_ptr* h, std.allocator_VMBACKUP_DISK_INFO_V2_ptr* _Al)
    {
        // Returns h and ignores _Al entirely.
        return h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2*** czp(std.eo* h)
    {
        // czp and ftf perform the identical cast, and either gives the same pointer.
        return (_tag_VMBACKUP_DISK_INFO_V2***)h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2*** ftf(std.eo* h)
    {
        return (_tag_VMBACKUP_DISK_INFO_V2***)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_V2_ptr* czq(std.eo* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_V2_ptr*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_V2_ptr* ftg(std.eo* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_V2_ptr*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_ptr* czs(std.allocator_VMBACKUP_DISK_INFO_ptr* h, std.allocator_VMBACKUP_DISK_INFO_ptr* _Al)
    {
        return h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO*** czu(std.er* h)
    {
        return (_tag_VMBACKUP_DISK_INFO***)h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO*** fti(std.er* h)
    {
        return (_tag_VMBACKUP_DISK_INFO***)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_ptr* czv(std.er* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_ptr*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_ptr* ftj(std.er* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_ptr*)h;
    }

    internal static unsafe TASK_BACKUP_DISK_INFO** czy(std.es* h)
    {
        return (TASK_BACKUP_DISK_INFO**)h;
    }

    internal static unsafe TASK_BACKUP_DISK_INFO** ftl(std.es* h)
    {
        return (TASK_BACKUP_DISK_INFO**)h;
    }

    internal static unsafe std.cy** daa(std.et* h)
    {
        return (std.cy**)h;
    }

    internal static unsafe std.cy** ftn(std.et* h)
    {
        return (std.cy**)h;
    }

    internal static unsafe sbyte** dac(std.eu* h)
    {
        return (sbyte**)h;
    }

    internal static unsafe std.da* dak(std.br* h)
    {
        // Reads the element address from the first 8 bytes of a std.br, the same layout that
        // IteratorCtor below fills in.
        return (std.da*)(*(long*)h);
    }

    internal static unsafe std.dw* IteratorCtor(std.dw* h, std.da* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe std.da** dan(std.ev* h)
    {
        return (std.da**)h;
    }

    internal static unsafe std.da** ftq(std.ev* h)
    {
        return (std.da**)h;
    }

    internal static unsafe std.ew* dao(std.ev* h)
    {
        return (std.ew*)h;
    }

    internal static unsafe std.ex* dap(std.ev* h)
    {
        return (std.ex*)h;
    }

    internal static unsafe void dar(std.dx* h, std.da* _First, std.da* _Last)
    {
    }

    internal static unsafe void dau(std.da* h, std.da* _Right)
    {
        // Both arguments go to ddz as std.du, so this hands ddz two objects under the std.du type.
        ddz((std.du*)h, (std.du*)_Right);
    }

    internal static unsafe VMWARE_CLONE_PERCENT** daw(std.ey* h)
    {
        return (VMWARE_CLONE_PERCENT**)h;
    }

    internal static unsafe VMWARE_CLONE_PERCENT** ftu(std.ey* h)
    {
        return (VMWARE_CLONE_PERCENT**)h;
    }

    internal static unsafe void dba(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, _tag_VMBACKUP_DISK_INFO_V2** _First, _tag_VMBACKUP_DISK_INFO_V2** _Last)
    {
    }

    internal static unsafe void dbe(std.vector_VMBACKUP_DISK_INFO_ptr* h, _tag_VMBACKUP_DISK_INFO** _First, _tag_VMBACKUP_DISK_INFO** _Last)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(std.vector_TASK_DISK_INFO_const_iterator* h, std.vector_TASK_DISK_INFO_const_iterator* _Right)
    {
        return *(long*)h == *(long*)_Right;
    }

    internal static unsafe TASK_DISK_INFO* IteratorDeref(std.vector_TASK_DISK_INFO_const_iterator* h)
    {
        return (TASK_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe TASK_DISK_INFO* IteratorArrow(std.vector_TASK_DISK_INFO_const_iterator* h)
    {
        return (TASK_DISK_INFO*)(*(long*)h);
    }

    internal static unsafe std.vector_TASK_DISK_INFO_iterator* IteratorIncrement(std.vector_TASK_DISK_INFO_iterator* h)
    {
        *(long*)h = *(long*)h + 7880L;
        return h;
    }

    internal static unsafe std.vector_TASK_DISK_INFO_iterator* IteratorCtor(std.vector_TASK_DISK_INFO_iterator* h, TASK_DISK_INFO* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe TASK_DISK_INFO** dbp(std.ez* h)
    {
        return (TASK_DISK_INFO**)h;
    }

    internal static unsafe TASK_DISK_INFO** ftw(std.ez* h)
    {
        return (TASK_DISK_INFO**)h;
    }

    internal static unsafe std.fa* dbq(std.ez* h)
    {
        return (std.fa*)h;
    }

    internal static unsafe BACKUP_POINT_PARAM** dbt(std.fb* h)
    {
        return (BACKUP_POINT_PARAM**)h;
    }

    internal static unsafe BACKUP_POINT_PARAM** fua(std.fb* h)
    {
        return (BACKUP_POINT_PARAM**)h;
    }

    internal static unsafe std.allocator_BACKUP_POINT_PARAM* dbu(std.fb* h)
    {
        return (std.allocator_BACKUP_POINT_PARAM*)h;
    }

    internal static unsafe void dbv(std.fb* h, std.fb* _Right)
    {
    }

    internal static unsafe void dbx(std.vector_BACKUP_POINT_PARAM* h, BACKUP_POINT_PARAM* _First, BACKUP_POINT_PARAM* _Last)
    {
    }

    internal static unsafe std.dc** dcb(std.fd* h)
    {
        return (std.dc**)h;
    }

    internal static unsafe std.dc** fud(std.fd* h)
    {
        return (std.dc**)h;
    }

    internal static unsafe std.fe* dcc(std.fd* h)
    {
        return (std.fe*)h;
    }

    internal static unsafe void dce(std.eb* h, std.dc* _First, std.dc* _Last)
    {
    }

    internal static unsafe VixDiskLibBlock** dci(std.ff* h)
    {
        return (VixDiskLibBlock**)h;
    }

    internal static unsafe VixDiskLibBlock** fug(std.ff* h)
    {
        return (VixDiskLibBlock**)h;
    }

    internal static unsafe std.allocator_VixDiskLibBlock* dcj(std.ff* h)
    {
        return (std.allocator_VixDiskLibBlock*)h;
    }

    internal static unsafe void dcl(std.vector_VixDiskLibBlock* h, VixDiskLibBlock* _First, VixDiskLibBlock* _Last)
    {
    }

    internal static unsafe std.fj* dcp(std.fj* h, std.fj* _Al)
    {
        return h;
    }

    internal static unsafe std.allocator_char* dcs(std.dc* h, std.allocator_char* s)
    {
        // Returns s as passed and never reads h.
        return s;
    }

    internal static unsafe std.el* dct(std.fl* h)
    {
        return (std.el*)h;
    }

    internal static unsafe void IteratorCompat(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h, std.vector_TASK_RESTORE_DISK_INFO_const_iterator* _Right)
    {
    }

    internal static unsafe std.vector_TASK_RESTORE_DISK_INFO_const_iterator* IteratorIncrement(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h)
    {
        *(long*)h = *(long*)h + 7912L;
        return h;
    }

    internal static unsafe std.vector_TASK_RESTORE_DISK_INFO_const_iterator* IteratorCtor(std.vector_TASK_RESTORE_DISK_INFO_const_iterator* h, TASK_RESTORE_DISK_INFO* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_V2_ptr* dcx(std.fm* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_V2_ptr*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_V2_ptr* fuj(std.fm* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_V2_ptr*)h;
    }

    internal static unsafe std.fn* dcz(std.eo* h)
    {
        return (std.fn*)h;
    }

    internal static unsafe std.fn* ful(std.eo* h)
    {
        return (std.fn*)h;
    }

    internal static unsafe void dda(std.eo* h)
    {
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_ptr* ddb(std.fo* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_ptr*)h;
    }

    internal static unsafe std.allocator_VMBACKUP_DISK_INFO_ptr* fum(std.fo* h)
    {
        return (std.allocator_VMBACKUP_DISK_INFO_ptr*)h;
    }

    internal static unsafe std.fp* ddd(std.er* h)
    {
        return (std.fp*)h;
    }

    internal static unsafe std.fp* fuo(std.er* h)
    {
        return (std.fp*)h;
    }

    internal static unsafe void dde(std.er* h)
    {
    }

    internal static unsafe std.fq* ddg(std.es* h)
    {
        return (std.fq*)h;
    }

    internal static unsafe std.fq* fuq(std.es* h)
    {
        return (std.fq*)h;
    }

    internal static unsafe std.allocator_TASK_BACKUP_DISK_INFO* ddh(std.es* h)
    {
        return (std.allocator_TASK_BACKUP_DISK_INFO*)h;
    }

    internal static unsafe void ddi(std.es* h)
    {
    }

    internal static unsafe std.fs* ddk(std.et* h)
    {
        return (std.fs*)h;
    }

    internal static unsafe std.fs* fut(std.et* h)
    {
        return (std.fs*)h;
    }

    internal static unsafe std.ft* ddl(std.et* h)
    {
        return (std.ft*)h;
    }

    internal static unsafe void ddm(std.et* h)
    {
    }

    internal static unsafe std.fu* ddo(std.eu* h)
    {
        return (std.fu*)h;
    }

    internal static unsafe std.allocator_char* ddp(std.eu* h)
    {
        return (std.allocator_char*)h;
    }

    internal static unsafe void ddq(std.eu* h)
    {
    }

    internal static unsafe void dds(std.vector_char* h, sbyte* _First, sbyte* _Last)
    {
    }

    internal static unsafe ulong VectorMaxSize(std.vector_char* h)
    {
        // ulong.MaxValue shifted right once equals long.MaxValue, so any size up to this limit
        // still fits in a signed 64-bit value.
        return ulong.MaxValue >> 1;
    }

    internal static unsafe void* ddv(std.du* h)
    {
        // Returns the object's own address as void*, and fuy does the same.
        return h;
    }

    internal static unsafe std.ew* deb(std.fx* h)
    {
        return (std.ew*)h;
    }

    internal static unsafe std.ex* dec(std.fx* h)
    {
        return (std.ex*)h;
    }

    internal static unsafe std.br* IteratorCtor(std.br* h, std.da* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe std.ew* ftr(std.ev* h)
    {
        return (std.ew*)h;
    }

    internal static unsafe void def(std.ev* h)
    {
    }

    internal static unsafe void deg(std.dx* h, std.da* _First, std.da* _Last)
    {
        // The range is passed to djj along with h itself, given the std.ex type.
        djj(_First, _Last, (std.ex*)h);
    }

    internal static unsafe std.fy* dek(std.ey* h)
    {
        return (std.fy*)h;
    }

    internal static unsafe std.fy* fvd(std.ey* h)
    {
        return (std.fy*)h;
    }

    internal static unsafe std.allocator_VMWARE_CLONE_PERCENT* del(std.ey* h)
    {
        return (std.allocator_VMWARE_CLONE_PERCENT*)h;
    }

    internal static unsafe void dem(std.ey* h)
    {
    }

    internal static unsafe void den(std.vector_VMWARE_CLONE_PERCENT* h, VMWARE_CLONE_PERCENT* _First, VMWARE_CLONE_PERCENT* _Last)
    {
    }

    internal static unsafe void der(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, _tag_VMBACKUP_DISK_INFO_V2** _First, _tag_VMBACKUP_DISK_INFO_V2** _Last)
    {
    }

    internal static unsafe ulong VectorMaxSize(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h)
    {
        // ulong.MaxValue >> 3 is the largest count whose size in 8-byte slots fits in a ulong. The
        // same limit is used in Allocate, GetSizeOfN8 and AllocatorMaxSize.
        return ulong.MaxValue >> 3;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2** Allocate(std.allocator_VMBACKUP_DISK_INFO_V2_ptr* h, ulong _Count)
    {
        // _Count 100 gives 800 bytes here. _Count 2^61 makes the product wrap to 0, which the next
        // test catches.
        ulong bytes = _Count * 8UL;
        // Counts above ulong.MaxValue >> 3 would have wrapped. Forcing bytes to ulong.MaxValue
        // keeps them out of the zero branch, so they reach dvy instead of quietly returning null.
        if ((ulong.MaxValue >> 3) < _Count)
        {
            bytes = ulong.MaxValue;
        }
        void* value;
        // Requests of 4096 bytes or more go to dvy: _Count 600 gives 4800 bytes and takes this
        // path. Smaller nonzero sizes go to @new.
        if (bytes >= 4096UL)
        {
            value = dvy(bytes);
        }
        else if (bytes == 0UL)
        {
            // A zero count allocates nothing and returns null, so null is the expected result for
            // an empty request, not a sign of failure.
            value = null;
        }
        else
        {
            value = @new(bytes);
        }
        return (_tag_VMBACKUP_DISK_INFO_V2**)value;
    }

    internal static unsafe void dex(std.vector_VMBACKUP_DISK_INFO_ptr* h, _tag_VMBACKUP_DISK_INFO** _First, _tag_VMBACKUP_DISK_INFO** _Last)
    {
    }

    internal static unsafe ulong VectorMaxSize(std.vector_VMBACKUP_DISK_INFO_ptr* h)
    {
        return ulong.MaxValue >> 3;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO** Allocate(std.allocator_VMBACKUP_DISK_INFO_ptr* h, ulong _Count)
    {
        ulong bytes = _Count * 8UL;
        // The same overflow clamp as in the Allocate above applies here. A size that would wrap
        // becomes ulong.MaxValue, and the request fails.
        if ((ulong.MaxValue >> 3) < _Count)
        {
            bytes = ulong.MaxValue;
        }
        void* value;
        // This uses the same split as the V2 overload: _Count 512 is exactly 4096 bytes and takes
        // dvy, while 511 gives 4088 bytes and takes @new.
        if (bytes >= 4096UL)
        {
            value = dvy(bytes);
        }
        else if (bytes == 0UL)
        {
            value = null;
        }
        else
        {
            value = @new(bytes);
        }
        return (_tag_VMBACKUP_DISK_INFO**)value;
    }

    internal static unsafe void dff(std.df* h, std.cy* _First, std.cy* _Last)
    {
        // Forwards the range to djp, with h given the std.ft type.
        djp(_First, _Last, (std.ft*)h);
    }

    internal static unsafe std.fa* dfi(std.ga* h)
    {
        return (std.fa*)h;
    }

    internal static unsafe void IteratorCompat(std.vector_TASK_DISK_INFO_const_iterator* h, std.vector_TASK_DISK_INFO_const_iterator* _Right)
    {
    }

    internal static unsafe std.vector_TASK_DISK_INFO_const_iterator* IteratorIncrement(std.vector_TASK_DISK_INFO_const_iterator* h)
    {
        *(long*)h = *(long*)h + 7880L;
        return h;
    }

    internal static unsafe std.vector_TASK_DISK_INFO_const_iterator* IteratorCtor(std.vector_TASK_DISK_INFO_const_iterator* h, TASK_DISK_INFO* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)h = (long)_Parg;
        return h;
    }

    internal static unsafe std.fa* ftx(std.ez* h)
    {
        return (std.fa*)h;
    }

    internal static unsafe std.allocator_BACKUP_POINT_PARAM* dfm(std.gb* h)
    {
        return (std.allocator_BACKUP_POINT_PARAM*)h;
    }

    internal static unsafe std.gc* dfn(std.fb* h)
    {
        return (std.gc*)h;
    }

    internal static unsafe std.gc* fvh(std.fb* h)
    {
        return (std.gc*)h;
    }

    internal static unsafe void dfo(std.fb* h)
    {
    }

    internal static unsafe void dfp(std.vector_BACKUP_POINT_PARAM* h, BACKUP_POINT_PARAM* _First, BACKUP_POINT_PARAM* _Last)
    {
    }

    internal static unsafe std.fe* dfs(std.gd* h)
    {
        return (std.fe*)h;
    }

    internal static unsafe std.ge* dfu(std.fd* h)
    {
        return (std.ge*)h;
    }

    internal static unsafe std.ge* fvk(std.fd* h)
    {
        return (std.ge*)h;
    }

    internal static unsafe void dfv(std.fd* h)
    {
    }

    internal static unsafe void dfw(std.eb* h, std.dc* _First, std.dc* _Last)
    {
        // Forwards the range to djr, with h given the std.fe type.
        djr(_First, _Last, (std.fe*)h);
    }

    internal static unsafe std.allocator_VixDiskLibBlock* dfz(std.gf* h)
    {
        return (std.allocator_VixDiskLibBlock*)h;
    }

    internal static unsafe std.gg* dgb(std.ff* h)
    {
        return (std.gg*)h;
    }

    internal static unsafe std.gg* fvn(std.ff* h)
    {
        return (std.gg*)h;
    }

    internal static unsafe void dgc(std.ff* h)
    {
    }

    internal static unsafe void dgd(std.vector_VixDiskLibBlock* h, VixDiskLibBlock* _First, VixDiskLibBlock* _Last)
    {
    }

    internal static unsafe std.fn* dgh(std.fm* h)
    {
        return (std.fn*)h;
    }

    internal static unsafe std.fn* fvo(std.fm* h)
    {
        return (std.fn*)h;
    }

    internal static unsafe ulong AllocatorMaxSize(std.allocator_VMBACKUP_DISK_INFO_V2_ptr* allocator)
    {
        // Returns the same 8-byte-element limit as VectorMaxSize and the overflow test in
        // Allocate, so a count within it never trips the clamp.
        return ulong.MaxValue >> 3;
    }

    internal static unsafe std.fp* dgj(std.fo* h)
    {
        return (std.fp*)h;
    }

    internal static unsafe std.fp* fvp(std.fo* h)
    {
        return (std.fp*)h;
    }

    internal static unsafe ulong AllocatorMaxSize(std.allocator_VMBACKUP_DISK_INFO_ptr* allocator)
    {
        return ulong.MaxValue >> 3;
    }

    internal static unsafe std.fq* dgl(std.gl* h)
    {
        return (std.fq*)h;
    }

    internal static unsafe std.fq* fvq(std.gl* h)
    {
        return (std.fq*)h;
    }

    internal static unsafe std.allocator_TASK_BACKUP_DISK_INFO* dgm(std.gl* h)
    {
        return (std.allocator_TASK_BACKUP_DISK_INFO*)h;
    }

    internal static unsafe std.fs* dgn(std.gm* h)
    {
        return (std.fs*)h;
    }

    internal static unsafe std.fs* fvs(std.gm* h)
    {
        return (std.fs*)h;
    }

    internal static unsafe std.ft* dgo(std.gm* h)
    {
        return (std.ft*)h;
    }

    internal static unsafe std.fu* dgp(std.gn* h)
    {
        return (std.fu*)h;
    }

    internal static unsafe std.allocator_char* dgq(std.gn* h)
    {
        return (std.allocator_char*)h;
    }

    internal static unsafe sbyte** fto(std.eu* h)
    {
        return (sbyte**)h;
    }

    internal static unsafe std.allocator_char* fux(std.eu* h)
    {
        return (std.allocator_char*)h;
    }

    internal static unsafe void* fuy(std.du* h)
    {
        return h;
    }

    internal static unsafe std.ew* fuz(std.fx* h)
    {
        return (std.ew*)h;
    }

    internal static unsafe std.fy* dgr(std.go* h)
    {
        return (std.fy*)h;
    }

    internal static unsafe std.fy* fvw(std.go* h)
    {
        return (std.fy*)h;
    }

    internal static unsafe std.allocator_VMWARE_CLONE_PERCENT* dgs(std.go* h)
    {
        return (std.allocator_VMWARE_CLONE_PERCENT*)h;
    }

    internal static unsafe std.fa* fvf(std.ga* h)
    {
        return (std.fa*)h;
    }

    internal static unsafe std.gc* dgt(std.gb* h)
    {
        return (std.gc*)h;
    }

    internal static unsafe std.gc* fvy(std.gb* h)
    {
        return (std.gc*)h;
    }

    internal static unsafe std.ge* dgu(std.gd* h)
    {
        return (std.ge*)h;
    }

    internal static unsafe std.ge* fvz(std.gd* h)
    {
        return (std.ge*)h;
    }

    internal static unsafe std.gg* dgv(std.gf* h)
    {
        return (std.gg*)h;
    }

    internal static unsafe std.gg* fwa(std.gf* h)
    {
        return (std.gg*)h;
    }

    internal static unsafe std.allocator_char* fvv(std.gn* h)
    {
        return (std.allocator_char*)h;
    }

    internal static unsafe std.fu* fuw(std.eu* h)
    {
        return (std.fu*)h;
    }

    internal static unsafe std.fu* fvu(std.gn* h)
    {
        return (std.fu*)h;
    }

    internal static unsafe int strcpy_s(ArrayTypes.Char260* _Destination, sbyte* _Source)
    {
        // Fixes the capacity at 260 to match the Char260 buffer, so the size passed to strcpy_s
        // always equals the real buffer length. strcpy_s's result is returned unchanged.
        return Module1.strcpy_s((sbyte*)_Destination, 260UL, _Source);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dhf(std.dc* _Left, std.dc* _Right)
    {
        // Returns dmd's answer for the two std.dc values as is.
        return dmd(_Left, _Right);
    }

    internal static unsafe std.ew* dhh(std.ew* _Val)
    {
        return _Val;
    }

    internal static unsafe std.da* dhj(std.da* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void dhk(std.ex* allocator, std.da* _Ptr)
    {
        // The allocator argument is not read. The element is handed to dag under the std.du type,
        // the same step cuf takes.
        dag((std.du*)_Ptr);
    }

    internal static unsafe std.da* dhl(std.da* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.da* dho(std.da* _Arg)
    {
        return _Arg;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2** dhq(_tag_VMBACKUP_DISK_INFO_V2** _Arg)
    {
        return _Arg;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2** dhr(_tag_VMBACKUP_DISK_INFO_V2** _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void dhs(std.allocator_VMBACKUP_DISK_INFO_V2_ptr* allocator, _tag_VMBACKUP_DISK_INFO_V2** _Ptr, _tag_VMBACKUP_DISK_INFO_V2** h)
    {
        *(long*)_Ptr = *(long*)h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO_V2** dhv(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, _tag_VMBACKUP_DISK_INFO_V2** _First, _tag_VMBACKUP_DISK_INFO_V2** _Last, _tag_VMBACKUP_DISK_INFO_V2** _Dest)
    {
        // Forwards the source range and destination to dnf, using the vector's own address as the
        // allocator argument, and returns dnf's result.
        return dnf(_First, _Last, _Dest, (std.allocator_VMBACKUP_DISK_INFO_V2_ptr*)h);
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO** dhw(_tag_VMBACKUP_DISK_INFO** _Arg)
    {
        return _Arg;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO** dhx(_tag_VMBACKUP_DISK_INFO** _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void dhy(std.allocator_VMBACKUP_DISK_INFO_ptr* allocator, _tag_VMBACKUP_DISK_INFO** _Ptr, _tag_VMBACKUP_DISK_INFO** h)
    {
        *(long*)_Ptr = *(long*)h;
    }

    internal static unsafe _tag_VMBACKUP_DISK_INFO** dib(std.vector_VMBACKUP_DISK_INFO_ptr* h, _tag_VMBACKUP_DISK_INFO** _First, _tag_VMBACKUP_DISK_INFO** _Last, _tag_VMBACKUP_DISK_INFO** _Dest)
    {
        // Forwards to dnj with the vector's address as the allocator and returns dnj's result.
        return dnj(_First, _Last, _Dest, (std.allocator_VMBACKUP_DISK_INFO_ptr*)h);
    }

    internal static unsafe std.el* dic(std.el* _Val)
    {
        return _Val;
    }

    internal static unsafe std.fa* did(std.fa* _Val)
    {
        return _Val;
    }

    internal static unsafe std.vector_BACKUP_POINT_PARAM* die(std.vector_BACKUP_POINT_PARAM* _Val)
    {
        return _Val;
    }

    internal static unsafe void dif(std.allocator_BACKUP_POINT_PARAM* _Left, std.allocator_BACKUP_POINT_PARAM* _Right)
    {
    }

    internal static unsafe void Swap(BACKUP_POINT_PARAM** _Left, BACKUP_POINT_PARAM** _Right)
    {
        // The temporary holds _Left's pointer before it is overwritten; without it, _Right would
        // receive its own old value. Swapping a slot with itself leaves it unchanged.
        BACKUP_POINT_PARAM* ptr = (BACKUP_POINT_PARAM*)(*(long*)_Left);
        *(long*)_Left = *(long*)_Right;
        *(long*)_Right = (long)ptr;
    }

    internal static unsafe BACKUP_POINT_PARAM* dih(BACKUP_POINT_PARAM* _Arg)
    {
        return _Arg;
    }

    internal static unsafe BACKUP_POINT_PARAM* dii(BACKUP_POINT_PARAM* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.dc* dil(std.dc* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.dc* dim(std.dc* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe VixDiskLibBlock* dip(VixDiskLibBlock* _Arg)
    {
        return _Arg;
    }

    internal static unsafe VixDiskLibBlock* diq(VixDiskLibBlock* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Leaves the byte range as it is; char elements need no per-element teardown.
    /// </summary>
    internal static unsafe void DestroyRange(sbyte* _First, sbyte* _Last, std.allocator_char* _Al)
    {
    }

    internal static unsafe std.du* dji(std.du* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void DestroyRange(VMWARE_CLONE_PERCENT* _First, VMWARE_CLONE_PERCENT* _Last, std.allocator_VMWARE_CLONE_PERCENT* _Al)
    {
    }

    internal static unsafe void DestroyRange(_tag_VMBACKUP_DISK_INFO_V2** _First, _tag_VMBACKUP_DISK_INFO_V2** _Last, std.allocator_VMBACKUP_DISK_INFO_V2_ptr* _Al)
    {
    }

    internal static unsafe ulong GetSizeOfN8(ulong _Count)
    {
        // _Count 10 gives 80. _Count 2^61 wraps to 0, so the test below returns ulong.MaxValue
        // instead for any count above ulong.MaxValue >> 3, the same clamp Allocate applies.
        ulong bytes = _Count * 8UL;
        ulong result;
        if ((ulong.MaxValue >> 3) >= _Count)
        {
            result = bytes;
        }
        else
        {
            result = ulong.MaxValue;
        }
        return result;
    }

    internal static unsafe void DestroyRange(_tag_VMBACKUP_DISK_INFO** _First, _tag_VMBACKUP_DISK_INFO** _Last, std.allocator_VMBACKUP_DISK_INFO_ptr* _Al)
    {
    }

    internal static unsafe void DestroyRange(BACKUP_POINT_PARAM* _First, BACKUP_POINT_PARAM* _Last, std.allocator_BACKUP_POINT_PARAM* _Al)
    {
    }

    internal static unsafe void DestroyRange(VixDiskLibBlock* _First, VixDiskLibBlock* _Last, std.allocator_VixDiskLibBlock* _Al)
    {
    }

    /// <summary>
    /// This destroys the 64-byte object in place, and frees its memory only when bit 0 of flags is
    /// set. With the bit clear, the caller keeps ownership of the storage.
    /// </summary>
    internal static unsafe void* djt(std.da* h, uint flags)
    {
        // dag runs before any free, so it works on memory that is still allocated.
        dag((std.du*)h);
        if ((flags & 1U) != 0U)
        {
            // When bit 0 is set, the object is released as 64 bytes, and h is still returned but
            // must not be dereferenced afterwards.
            Module1.delete(h, 64UL);
        }
        return h;
    }

    internal static unsafe void dka(std.dx* h, std.da* _First, std.da* _Last, std.da* _Dest)
    {
        // Forwards to doo with h given the std.ex type. No result comes back to the caller.
        doo(_First, _Last, _Dest, (std.ex*)h);
    }

    internal static unsafe std.da* dkb(std.dx* h, std.da* _First, std.da* _Last, std.da* _Dest)
    {
        // Forwards to dny with h given the std.ex type and returns dny's pointer.
        return dny(_First, _Last, _Dest, (std.ex*)h);
    }

    internal static unsafe ulong VectorMaxSize(std.dx* h)
    {
        // ulong.MaxValue >> 6 is the largest count of 64-byte elements whose byte size fits in a
        // ulong. 64 is the size djt frees for one std.da, the element type that VectorPushBack
        // adds to a std.dx.
        return ulong.MaxValue >> 6;
    }
}
