/*
 * Shares a block of memory with other processes through a named memory-mapped file in the Global
 * namespace, keyed by the guid string, and reads or writes ints, ulongs and byte arrays at byte
 * offsets. Allocate creates the mapping, or opens an existing one, and must run before any read or
 * write because only Allocate sets _mmf.
 */
using System.IO.MemoryMappedFiles;

namespace CSharpRPC 
{
    public class CVMDiskShareMemory
    {
        public CVMDiskShareMemory(string strGuid)
        {
            _shareName = "Global\\Share_" + strGuid;
            _size = 0;
        }

        public void Read(int offset, ref int value)
        {
            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor())
            {
                value = accessor.ReadInt32(offset);
            }
        }

        public void Read(int offset, ref ulong value)
        {
            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor())
            {
                value = accessor.ReadUInt64(offset);
            }
        }

        public void Write(int offset, int buffer)
        {
            // Offsets up to 4092 are written; at 4093 or beyond the int is skipped without any
            // error.
            if ((offset + 4) <= 4096)
            {
                using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor())
                {
                    accessor.Write(offset, buffer);
                }
            }
        }


        public void Write(int offset, byte[] buffer)
        {
            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor())
            {
                accessor.WriteArray(offset, buffer, 0, buffer.Length);
            }
        }

        public void Allocate(int size)
        {
            _size=size;
            _mmf = MemoryMappedFile.CreateOrOpen(_shareName, _size);                
        }

        string _shareName;
        MemoryMappedFile _mmf;
        int _size;
    }
}
