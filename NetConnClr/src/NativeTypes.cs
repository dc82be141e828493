// The native types Module1 points at. The module's native half (whose source is not here) defines
// their layouts; here they are opaque value types, sized where Module1 shows the size.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size gives each empty struct its native byte size, so sizeof and pointer arithmetic in C# agree
/// with the native half; CNetConnect's 520 must equal the 520 bytes CNetConnectCtor clears, and its
/// first 48 bytes are the NETRESOURCEW that CNetConnectConnect fills.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 520), NativeCppClass] internal struct CNetConnect { }
[StructLayout(LayoutKind.Sequential, Size = 264), NativeCppClass] internal struct CBackupOperater { }
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass] internal struct CDataMemory { }
[StructLayout(LayoutKind.Sequential, Size = 288), NativeCppClass] internal struct VMWARE_CLONE_PERCENT { }
/// <summary>
/// These task types, BACKUP_POINT_PARAM and VixDiskLibBlock reach routines such as egx, egt, egi,
/// egs and eik as _First, _Last and _Dest pointers; C# arithmetic on them steps by this Size, so
/// _First + 2 for TASK_DISK_INFO lands 2 × 7880 = 15760 bytes further on, and a Size unlike the
/// native one would miscount a range.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7880), NativeCppClass] internal struct TASK_DISK_INFO { }
[StructLayout(LayoutKind.Sequential, Size = 7912), NativeCppClass] internal struct TASK_RESTORE_DISK_INFO { }
[StructLayout(LayoutKind.Sequential, Size = 96), NativeCppClass] internal struct TASK_BACKUP_DISK_INFO { }
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass] internal struct BACKUP_POINT_PARAM { }
/// <summary>
/// 16 bytes, matching VixDiskLib's block of a 64-bit sector offset and a 64-bit sector length.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass] internal struct VixDiskLibBlock { }
/// <summary>
/// No Size is given from here on, and an empty C# struct has size 1, so these must stay behind
/// pointers, as in every Module1 signature that names them; with no fields, nothing of them is read
/// or written in C#.
/// </summary>
[NativeCppClass] internal struct VixDiskLibConnectParam { }
[NativeCppClass] internal struct CAMHandle { }
[NativeCppClass] internal struct CAMFile { }
[NativeCppClass] internal struct CScopedLock { }
[NativeCppClass] internal struct CSimpleThreadPool { }
[NativeCppClass] internal struct CVDisk { }
[NativeCppClass] internal struct _tag_VMBACKUP_DISK_INFO { }
[NativeCppClass] internal struct _tag_VMBACKUP_DISK_INFO_V2 { }
/// <summary>
/// The real sizes of these Win32 and C runtime structures come from their own headers, so any C#
/// code that allocates one must take the size from there and not from sizeof here.
/// </summary>
[NativeCppClass] internal struct _RTL_CRITICAL_SECTION { }
[NativeCppClass] internal struct _SECURITY_ATTRIBUTES { }
[NativeCppClass] internal struct tm { }

namespace std
{
    /// <summary>
    /// Of the types in this namespace only cy and dc carry a Size; those Module1 uses reach the
    /// NativeHalf routines by address.
    /// </summary>
    [NativeCppClass] internal struct _Container_base0 { }
    [NativeCppClass] internal struct _Container_base12 { }
    [NativeCppClass] internal struct _Iterator_base12 { }
    [NativeCppClass] internal struct _Really_trivial_ptr_iterator_tag { }
    [NativeCppClass] internal struct aa { }
    [NativeCppClass] internal struct am { }
    [NativeCppClass] internal struct br { }
    /// <summary>
    /// 32 bytes, so cy* arithmetic in C# steps one native element, as the first/last ranges given
    /// to egm, egw and djp need.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass] internal struct cy { }
    [NativeCppClass] internal struct cz { }
    [NativeCppClass] internal struct da { }
    /// <summary>
    /// The same 32-byte stride holds for the dc ranges given to djr and ein.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass] internal struct dc { }
    /// <summary>
    /// The vector_, allocator_ and iterator types carry no size, so a container must not be copied
    /// by value in C#; routines such as ecb and eba get its address and act on it natively.
    /// </summary>
    [NativeCppClass] internal struct vector_TASK_DISK_INFO { }
    [NativeCppClass] internal struct vector_TASK_DISK_INFO_iterator { }
    [NativeCppClass] internal struct df { }
    [NativeCppClass] internal struct vector_TASK_RESTORE_DISK_INFO { }
    [NativeCppClass] internal struct vector_TASK_BACKUP_DISK_INFO { }
    [NativeCppClass] internal struct vector_VMBACKUP_DISK_INFO_ptr { }
    [NativeCppClass] internal struct vector_VMBACKUP_DISK_INFO_V2_ptr { }
    [NativeCppClass] internal struct vector_VixDiskLibBlock { }
    [NativeCppClass] internal struct vector_TASK_RESTORE_DISK_INFO_const_iterator { }
    [NativeCppClass] internal struct vector_TASK_RESTORE_DISK_INFO_iterator { }
    [NativeCppClass] internal struct vector_char { }
    [NativeCppClass] internal struct allocator_char { }
    [NativeCppClass] internal struct du { }
    [NativeCppClass] internal struct dw { }
    [NativeCppClass] internal struct dx { }
    [NativeCppClass] internal struct vector_VMWARE_CLONE_PERCENT { }
    [NativeCppClass] internal struct vector_TASK_DISK_INFO_const_iterator { }
    [NativeCppClass] internal struct vector_BACKUP_POINT_PARAM { }
    [NativeCppClass] internal struct eb { }
    [NativeCppClass] internal struct ek { }
    [NativeCppClass] internal struct el { }
    [NativeCppClass] internal struct allocator_VMBACKUP_DISK_INFO_V2_ptr { }
    [NativeCppClass] internal struct eo { }
    [NativeCppClass] internal struct allocator_VMBACKUP_DISK_INFO_ptr { }
    [NativeCppClass] internal struct er { }
    [NativeCppClass] internal struct es { }
    [NativeCppClass] internal struct et { }
    [NativeCppClass] internal struct eu { }
    [NativeCppClass] internal struct ev { }
    [NativeCppClass] internal struct ew { }
    [NativeCppClass] internal struct ex { }
    [NativeCppClass] internal struct exception_ptr { }
    [NativeCppClass] internal struct ey { }
    [NativeCppClass] internal struct ez { }
    [NativeCppClass] internal struct fa { }
    [NativeCppClass] internal struct fb { }
    [NativeCppClass] internal struct allocator_BACKUP_POINT_PARAM { }
    [NativeCppClass] internal struct fd { }
    [NativeCppClass] internal struct fe { }
    [NativeCppClass] internal struct ff { }
    [NativeCppClass] internal struct allocator_VixDiskLibBlock { }
    [NativeCppClass] internal struct fh { }
    [NativeCppClass] internal struct fj { }
    [NativeCppClass] internal struct fk { }
    [NativeCppClass] internal struct fl { }
    [NativeCppClass] internal struct fm { }
    [NativeCppClass] internal struct fn { }
    [NativeCppClass] internal struct fo { }
    [NativeCppClass] internal struct fp { }
    [NativeCppClass] internal struct fq { }
    [NativeCppClass] internal struct allocator_TASK_BACKUP_DISK_INFO { }
    [NativeCppClass] internal struct fs { }
    [NativeCppClass] internal struct ft { }
    [NativeCppClass] internal struct fu { }
    [NativeCppClass] internal struct fx { }
    [NativeCppClass] internal struct fy { }
    [NativeCppClass] internal struct allocator_VMWARE_CLONE_PERCENT { }
    [NativeCppClass] internal struct ga { }
    [NativeCppClass] internal struct gb { }
    [NativeCppClass] internal struct gc { }
    [NativeCppClass] internal struct gd { }
    [NativeCppClass] internal struct ge { }
    [NativeCppClass] internal struct gf { }
    [NativeCppClass] internal struct gg { }
    [NativeCppClass] internal struct gl { }
    [NativeCppClass] internal struct gm { }
    [NativeCppClass] internal struct gn { }
    [NativeCppClass] internal struct go { }
    [NativeCppClass] internal struct gp { [NativeCppClass] internal struct _Bxty { } }
    [NativeCppClass] internal struct gz { }
    [NativeCppClass] internal struct hc { }
    [NativeCppClass] internal struct hj { }
    [NativeCppClass] internal struct vector_uchar { }
    [NativeCppClass] internal struct allocator_uchar { }
    [NativeCppClass] internal struct allocator_TASK_RESTORE_DISK_INFO { }
    [NativeCppClass] internal struct nx { }
    [NativeCppClass] internal struct allocator_TASK_DISK_INFO { }
    [NativeCppClass] internal struct nz { }
    [NativeCppClass] internal struct oa { }
    [NativeCppClass] internal struct vector_VixDiskLibBlock_const_iterator { }
    [NativeCppClass] internal struct ow { }
    [NativeCppClass] internal struct vector_VixDiskLibBlock_iterator { }
    [NativeCppClass] internal struct oz { }
    [NativeCppClass] internal struct pa { }
    [NativeCppClass] internal struct pb { }
    [NativeCppClass] internal struct pe { }
    [NativeCppClass] internal struct pf { }
    [NativeCppClass] internal struct pg { }
    [NativeCppClass] internal struct ph { }
    [NativeCppClass] internal struct pi { }
    [NativeCppClass] internal struct pj { }
    [NativeCppClass] internal struct random_access_iterator_tag { }
    /// <summary>
    /// Nested types keep the nesting of their native names and are reached through their outer
    /// type, as v.__l2.cr and gp._Bxty.
    /// </summary>
    [NativeCppClass] internal struct v { internal struct __l2 { [NativeCppClass] internal struct cr { } } }
}

namespace msclr.interop.details
{
    [NativeCppClass] internal struct char_buffer { }
}

namespace ArrayTypes
{
    /// <summary>
    /// Size counts bytes, so Char260 spans 260 bytes whatever element type a pointer reads it with;
    /// having no fields, both buffers are reached only through their address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 260), NativeCppClass] internal struct Char260 { }
    [StructLayout(LayoutKind.Sequential, Size = 128), NativeCppClass] internal struct Char128 { }
}
