/*
 * Supplies Module1 with native memory, the lifetime and connect routine of the 520-byte
 * CNetConnect, and DllImport bindings to Win32, the C and C++ runtimes, VixDiskLib and the
 * assembly's own native library. A CNetConnect needs a block of at least 520 bytes from @new,
 * which CNetConnectCtor zeroes before CNetConnectConnect reads it and which delete frees.
 * CNetConnectConnect treats the object's first 48 bytes as a Win32 NETRESOURCEW and sets only its
 * type and remote name, so every other field keeps the constructor's zero. Every remaining member
 * is an extern looked up in its library when first called.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// Module1's imports: the entry points the module imports (Win32, CRT, VixDiskLib), the routines
/// of the assembly's native half, whose source is not here, and what CNetConnectMgr reaches: new,
/// delete, CNetConnect's constructor, destructor and connect routine.
/// </summary>
internal unsafe partial class Module1
{
    // The native half is compiled into the assembly itself; its source is not here.
    private const string NativeHalf = "NetConnClr.dll";

    /// <summary>
    /// operator new: _Size bytes of native memory; OutOfMemoryException when there are none.
    /// </summary>
    internal static void* @new(ulong _Size)
    {
        // A _Size of 0 still returns a non-null block, which must not be read but must still go to
        // delete.
        return NativeMemory.Alloc((nuint)_Size);
    }

    /// <summary>
    /// Sized operator delete: frees a block from @new. A null _Block is ignored.
    /// </summary>
    internal static void delete(void* _Block, ulong _Size)
    {
        // _Size is not used, since NativeMemory.Free needs only the pointer; the block must come
        // from @new, the allocator Free pairs with.
        NativeMemory.Free(_Block);
    }

    /// <summary>
    /// CNetConnect's constructor. The object starts zeroed: its NETRESOURCEW (the first 48 bytes)
    /// names no local device, comment or provider.
    /// </summary>
    internal static CNetConnect* CNetConnectCtor(CNetConnect* h)
    {
        // Clears exactly CNetConnect's declared 520 bytes, so h needs that many writable bytes;
        // all zero leaves dwScope, dwType, dwDisplayType and dwUsage at 0 and all four string
        // pointers null, and the unaligned form puts no demand on h's alignment.
        Unsafe.InitBlockUnaligned(h, 0, 520);
        return h;
    }

    /// <summary>
    /// CNetConnect's destructor. The object holds no handle or memory of its own, and the
    /// connections it made stay until CNetConnectDisconnect cancels them.
    /// </summary>
    internal static void CNetConnectDtor(CNetConnect* h)
    {
    }

    /// <summary>
    /// Connects the share pMntPnt (\\server\share) as a disk resource with no local device, so the
    /// connection is known by its remote name, the name CNetConnectDisconnect cancels. A null user
    /// name or password uses the caller's own. Returns 0 or the error WNetAddConnection2W reports.
    /// </summary>
    internal static uint CNetConnectConnect(CNetConnect* h, char* pMntPnt, char* pUserName, char* pPassWord)
    {
        *(uint*)((byte*)h + 4) = 1u;
        *(char**)((byte*)h + 24) = pMntPnt;
        // The two stores above fill NETRESOURCEW's dwType (offset 4, where 1 is RESOURCETYPE_DISK)
        // and lpRemoteName (offset 24, after four 4-byte fields and the 8-byte lpLocalName),
        // offsets of the 64-bit layout. lpLocalName stays null, so no drive letter is redirected;
        // the Win32 signature takes the password before the user name, and dwFlags 0 asks for no
        // CONNECT_ option.
        uint result = WNetAddConnection2W(h, pPassWord, pUserName, 0u);
        // The name belongs to the caller; it is not kept past the call.
        *(char**)((byte*)h + 24) = null;
        // result is NO_ERROR (0) or the Win32 error code, passed back unchanged.
        return result;
    }

    /// <summary>
    /// The W forms take UTF-16 strings, so char* arguments cross with no marshalling.
    /// </summary>
    [DllImport("mpr")]
    internal static extern uint WNetAddConnection2W(void* lpNetResource, char* lpPassword, char* lpUserName, uint dwFlags);
    /// <summary>
    /// With fForce nonzero the connection is cancelled even while files on it are open.
    /// </summary>
    [DllImport("mpr")]
    internal static extern uint WNetCancelConnection2W(char* lpName, uint dwFlags, int fForce);
    /// <summary>
    /// Ends any impersonation on the calling thread, returning it to the process token; nonzero
    /// means success.
    /// </summary>
    [DllImport("advapi32")]
    internal static extern int RevertToSelf();
    [DllImport("kernel32")]
    internal static extern int CloseHandle(void* hObject);
    /// <summary>
    /// Returns 0 on failure, including when the directory already exists; a null
    /// lpSecurityAttributes gives the default security descriptor.
    /// </summary>
    [DllImport("kernel32")]
    internal static extern int CreateDirectoryW(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes);
    /// <summary>
    /// Blocks until the calling thread owns the section; the owner may enter again, and each entry
    /// needs its own LeaveCriticalSection on that thread.
    /// </summary>
    [DllImport("kernel32")]
    internal static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);
    [DllImport("kernel32")]
    internal static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);
    /// <summary>
    /// Returns the current time in seconds of the Unix epoch, also stored in *_Time when _Time is
    /// not null.
    /// </summary>
    [DllImport("ucrtbase")]
    internal static extern long _time64(long* _Time);
    /// <summary>
    /// Writes into the caller's tm rather than a shared buffer, returning 0 or an errno value.
    /// </summary>
    [DllImport("ucrtbase")]
    internal static extern int _localtime64_s(tm* _Tm, long* _Time);
    /// <summary>
    /// These _s copies return 0 or an errno value; _SizeInBytes is the whole destination,
    /// terminating zero included, and a source that does not fit is an error unless _MaxCount is
    /// _TRUNCATE.
    /// </summary>
    [DllImport("ucrtbase")]
    internal static extern int strcpy_s(sbyte* _Destination, ulong _SizeInBytes, sbyte* _Source);
    [DllImport("ucrtbase")]
    internal static extern int strncpy_s(sbyte* _Destination, ulong _SizeInBytes, sbyte* _Source, ulong _MaxCount);
    [DllImport("ucrtbase")]
    internal static extern int strncat_s(sbyte* _Destination, ulong _SizeInBytes, sbyte* _Source, ulong _MaxCount);
    /// <summary>
    /// exception_ptr has no layout here, so copying and destroying go through the C++ runtime; each
    /// copy needs its own __ExceptionPtrDestroy.
    /// </summary>
    [DllImport("msvcp140")]
    internal static extern void __ExceptionPtrCopy(std.exception_ptr* _Dest, std.exception_ptr* _Src);
    [DllImport("msvcp140")]
    internal static extern void __ExceptionPtrDestroy(std.exception_ptr* _Ptr);
    /// <summary>
    /// Returns a VixError, 0 on success; createParams, progressFunc and progressCallbackData are
    /// raw native pointers, and overWrite is a one-byte Bool, nonzero to replace an existing
    /// dstPath.
    /// </summary>
    [DllImport("vixDiskLib")]
    internal static extern ulong VixDiskLib_Clone(VixDiskLibConnectParam* dstConnection, sbyte* dstPath, VixDiskLibConnectParam* srcConnection, sbyte* srcPath, nint createParams, nint progressFunc, nint progressCallbackData, sbyte overWrite);

    /// <summary>
    /// Each routine from here on is bound to NativeHalf and looked up by name on first call, so a
    /// name the library lacks raises EntryPointNotFoundException only when that routine runs;
    /// pointers cross unmarshalled, so the data behind them must match the native layouts.
    /// </summary>
    [DllImport(NativeHalf)] internal static extern void* dvy(ulong _Bytes);
    [DllImport(NativeHalf)] internal static extern void* fau(ulong _Size);
    [DllImport(NativeHalf)] internal static extern void faw(void* _Ptr);
    [DllImport(NativeHalf)] internal static extern void dag(std.du* h);
    [DllImport(NativeHalf)] internal static extern void dad(std.vector_char* h);
    [DllImport(NativeHalf)] internal static extern void das(std.dx* h);
    [DllImport(NativeHalf)] internal static extern void day(std.vector_VMWARE_CLONE_PERCENT* h);
    [DllImport(NativeHalf)] internal static extern void dbb(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h);
    [DllImport(NativeHalf)] internal static extern void dbf(std.vector_VMBACKUP_DISK_INFO_ptr* h);
    [DllImport(NativeHalf)] internal static extern void dbi(std.vector_TASK_BACKUP_DISK_INFO* h);
    [DllImport(NativeHalf)] internal static extern void dbj(std.df* h);
    [DllImport(NativeHalf)] internal static extern void dby(std.vector_BACKUP_POINT_PARAM* h);
    [DllImport(NativeHalf)] internal static extern void dcf(std.eb* h);
    [DllImport(NativeHalf)] internal static extern void dcm(std.vector_VixDiskLibBlock* h);
    [DllImport(NativeHalf)] internal static extern void ebm(std.vector_uchar* h);
    [DllImport(NativeHalf)] internal static extern void ebt(std.vector_TASK_RESTORE_DISK_INFO* h);
    [DllImport(NativeHalf)] internal static extern void ecb(std.vector_TASK_DISK_INFO* h);
    [DllImport(NativeHalf)] internal static extern void cwf(std.dx* h, std.da* _Val);
    [DllImport(NativeHalf)] internal static extern void cwx(std.vector_VMBACKUP_DISK_INFO_V2_ptr* h, _tag_VMBACKUP_DISK_INFO_V2** _Val);
    [DllImport(NativeHalf)] internal static extern void cxe(std.vector_VMBACKUP_DISK_INFO_ptr* h, _tag_VMBACKUP_DISK_INFO** _Val);
    [DllImport(NativeHalf)] internal static extern void cye(std.vector_BACKUP_POINT_PARAM* h, BACKUP_POINT_PARAM* _Val);
    [DllImport(NativeHalf)] internal static extern void cyl(std.eb* h, std.dc* _Val);
    [DllImport(NativeHalf)] internal static extern void cys(std.vector_VixDiskLibBlock* h, VixDiskLibBlock* _Val);
    [DllImport(NativeHalf)] internal static extern void ean(std.vector_TASK_BACKUP_DISK_INFO* h, TASK_BACKUP_DISK_INFO* _Val);
    [DllImport(NativeHalf)] internal static extern void ear(std.vector_TASK_RESTORE_DISK_INFO* h, TASK_RESTORE_DISK_INFO* _Val);
    [DllImport(NativeHalf)] internal static extern void eaw(std.df* h, std.cy* _Val);
    [DllImport(NativeHalf)] internal static extern void eba(std.vector_TASK_DISK_INFO* h, TASK_DISK_INFO* _Val);
    [DllImport(NativeHalf)] internal static extern void ddz(std.du* h, std.du* _Right);
    [DllImport(NativeHalf)] internal static extern void djj(std.da* _First, std.da* _Last, std.ex* _Al);
    [DllImport(NativeHalf)] internal static extern void djp(std.cy* _First, std.cy* _Last, std.ft* _Al);
    [DllImport(NativeHalf)] internal static extern void djr(std.dc* _First, std.dc* _Last, std.fe* _Al);
    [DllImport(NativeHalf)] internal static extern void doo(std.da* _First, std.da* _Last, std.da* _Dest, std.ex* _Al);
    [DllImport(NativeHalf)] internal static extern std.da* dny(std.da* _First, std.da* _Last, std.da* _Dest, std.ex* _Al);
    [DllImport(NativeHalf)] internal static extern _tag_VMBACKUP_DISK_INFO_V2** dnf(_tag_VMBACKUP_DISK_INFO_V2** _First, _tag_VMBACKUP_DISK_INFO_V2** _Last, _tag_VMBACKUP_DISK_INFO_V2** _Dest, std.allocator_VMBACKUP_DISK_INFO_V2_ptr* _Al);
    [DllImport(NativeHalf)] internal static extern _tag_VMBACKUP_DISK_INFO** dnj(_tag_VMBACKUP_DISK_INFO** _First, _tag_VMBACKUP_DISK_INFO** _Last, _tag_VMBACKUP_DISK_INFO** _Dest, std.allocator_VMBACKUP_DISK_INFO_ptr* _Al);
    [DllImport(NativeHalf)] internal static extern TASK_BACKUP_DISK_INFO* egi(TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest, std.allocator_TASK_BACKUP_DISK_INFO* _Al);
    [DllImport(NativeHalf)] internal static extern TASK_BACKUP_DISK_INFO* egs(TASK_BACKUP_DISK_INFO* _First, TASK_BACKUP_DISK_INFO* _Last, TASK_BACKUP_DISK_INFO* _Dest, std.allocator_TASK_BACKUP_DISK_INFO* _Al);
    [DllImport(NativeHalf)] internal static extern TASK_RESTORE_DISK_INFO* egt(TASK_RESTORE_DISK_INFO* _First, TASK_RESTORE_DISK_INFO* _Last, TASK_RESTORE_DISK_INFO* _Dest, std.allocator_TASK_RESTORE_DISK_INFO* _Al);
    [DllImport(NativeHalf)] internal static extern std.cy* egm(std.cy* _First, std.cy* _Last, std.cy* _Dest, std.ft* _Al);
    [DllImport(NativeHalf)] internal static extern std.cy* egw(std.cy* _First, std.cy* _Last, std.cy* _Dest, std.ft* _Al);
    [DllImport(NativeHalf)] internal static extern TASK_DISK_INFO* egx(TASK_DISK_INFO* _First, TASK_DISK_INFO* _Last, TASK_DISK_INFO* _Dest, std.allocator_TASK_DISK_INFO* _Al);
    [DllImport(NativeHalf)] internal static extern BACKUP_POINT_PARAM* eik(BACKUP_POINT_PARAM* _First, BACKUP_POINT_PARAM* _Last, BACKUP_POINT_PARAM* _Dest, std.allocator_BACKUP_POINT_PARAM* _Al);
    [DllImport(NativeHalf)] internal static extern std.dc* ein(std.dc* _First, std.dc* _Last, std.dc* _Dest, std.fe* _Al);
    [DllImport(NativeHalf)] internal static extern void eac(TASK_BACKUP_DISK_INFO* _Ptr, TASK_BACKUP_DISK_INFO* _Src);
    [DllImport(NativeHalf)] internal static extern void fxc(TASK_BACKUP_DISK_INFO* _Ptr, TASK_BACKUP_DISK_INFO* _Src);
    [DllImport(NativeHalf)] internal static extern void fta(std.cy* _Ptr, std.cy* _Src);
    [DllImport(NativeHalf)] internal static extern std.dc* dtf(std.dc* h, std.dc* _Right);
    /// <summary>
    /// The native routine returns a one-byte bool; U1 reads that single byte, where default bool
    /// marshalling would read a four-byte Win32 BOOL.
    /// </summary>
    [DllImport(NativeHalf)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool dmd(std.dc* _Left, std.dc* _Right);
    [DllImport(NativeHalf)] internal static extern void epj(std.pj* h, std.pf* _Rootnode);
    [DllImport(NativeHalf)] internal static extern char* fwo(char* _String, char* _SubStr);
    [DllImport(NativeHalf)] internal static extern sbyte* fwp(sbyte* _String, sbyte* _SubString);
    [DllImport(NativeHalf)] internal static extern sbyte* fxf(sbyte* _String, int _Ch);
    [DllImport(NativeHalf)] internal static extern void dyi(CNetConnect* h);
    [DllImport(NativeHalf)] internal static extern void cui(CBackupOperater* h);
    [DllImport(NativeHalf)] internal static extern void cty(CSimpleThreadPool* h);
    [DllImport(NativeHalf)] internal static extern void cvb(long lp);
}
