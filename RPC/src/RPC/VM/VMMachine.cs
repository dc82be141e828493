/*
 * Carries one virtual machine over Thrift: identity and names, CPU core count, memory size, two
 * 64-bit sizes and a list of VMDisk structs, under field IDs 1 to 9. Setters flag each field in
 * __isset; Read sets fields through those setters and Write emits only flagged ones, so a machine
 * read from the wire writes back the same set of fields. VMHost reads and writes these inside its
 * machine list, and each VMMachine in turn hands its disks to VMDisk's own Read and Write. The
 * VMware-side auto-properties carry no flags and stay out of all three methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One virtual machine.
  /// </summary>
  [Serializable]
  public partial class VMMachine : TBase
  {
    /// <summary>
    /// Backing fields; assigning one directly bypasses its property and so leaves its __isset flag
    /// unset.
    /// </summary>
    private string _strUuid;
    private string _strName;
    private string _strNameFriendly;
    private string _strNameOS;
    private int _iCpuCore;
    private int _iMemorySize;
    private long _llSizeAlloc;
    private long _llSizeReal;
    private List<VMDisk> _vecDisks;
    public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
    public string StrName { get { return _strName; } set { __isset.strName = true; this._strName = value; } }
    public string StrNameFriendly { get { return _strNameFriendly; } set { __isset.strNameFriendly = true; this._strNameFriendly = value; } }
    public string StrNameOS { get { return _strNameOS; } set { __isset.strNameOS = true; this._strNameOS = value; } }
    /// <summary>
    /// ICpuCore and IMemorySize are 32-bit and LlSizeAlloc and LlSizeReal 64-bit; Read demands the
    /// matching wire type I32 or I64 and skips a mismatch rather than converting it.
    /// </summary>
    public int ICpuCore { get { return _iCpuCore; } set { __isset.iCpuCore = true; this._iCpuCore = value; } }
    public int IMemorySize { get { return _iMemorySize; } set { __isset.iMemorySize = true; this._iMemorySize = value; } }
    public long LlSizeAlloc { get { return _llSizeAlloc; } set { __isset.llSizeAlloc = true; this._llSizeAlloc = value; } }
    public long LlSizeReal { get { return _llSizeReal; } set { __isset.llSizeReal = true; this._llSizeReal = value; } }
    public List<VMDisk> VecDisks { get { return _vecDisks; } set { __isset.vecDisks = true; this._vecDisks = value; } }
    // Set by the VMware side only; they are not sent.
    public string MachineName { get; set; }
    /// <summary>
    /// VirtualDisk is a separate list from VecDisks; filling one does not fill the other, and only
    /// VecDisks is written.
    /// </summary>
    public List<VMDisk> VirtualDisk { get; set; }
    public string NetworkAdapter { get; set; }
    public long CPUNum { get; set; }
    public long Memory { get; set; }
    public int DiskMode { get; set; }
    /// <summary>
    /// All flags start false, so a VMMachine with nothing assigned writes an empty struct.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strUuid, strName, strNameFriendly, strNameOS, iCpuCore, iMemorySize, llSizeAlloc, llSizeReal, vecDisks; }

    /// <summary>
    /// Matches each incoming field by ID and wire type together; for example an ID 5 field sent as
    /// I64 fails the I32 test and is skipped, leaving ICpuCore and its flag unchanged.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // Counts this struct as one nesting level more than the enclosing VMHost and releases the
      // level in finally, even when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.String) StrUuid = iprot.ReadString();
          else if (field.ID == 2 && field.Type == TType.String) StrName = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.String) StrNameFriendly = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.String) StrNameOS = iprot.ReadString();
          else if (field.ID == 5 && field.Type == TType.I32) ICpuCore = iprot.ReadI32();
          else if (field.ID == 6 && field.Type == TType.I32) IMemorySize = iprot.ReadI32();
          else if (field.ID == 7 && field.Type == TType.I64) LlSizeAlloc = iprot.ReadI64();
          else if (field.ID == 8 && field.Type == TType.I64) LlSizeReal = iprot.ReadI64();
          else if (field.ID == 9 && field.Type == TType.List)
          {
            // Replaces any earlier disk list; a count of 0 gives an empty list that is still
            // flagged and so is written back as an empty list.
            VecDisks = new List<VMDisk>();
            TList _list13 = iprot.ReadListBegin();
            for( int _i14 = 0; _i14 < _list13.Count; ++_i14)
            {
              VMDisk _elem15;
              _elem15 = new VMDisk();
              // Each disk reads its own bytes up to its stop marker before the next element
              // starts.
              _elem15.Read(iprot);
              VecDisks.Add(_elem15);
            }
            iprot.ReadListEnd();
          }
          else TProtocolUtil.Skip(iprot, field.Type);
          // Closes every field, skipped ones included, to keep the protocol's framing in step.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally { iprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// Emits fields 1 to 9 in order, skipping unflagged fields and null references; numeric fields
    /// go out whenever flagged, zero included.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("VMMachine"));
        if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 1)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
        if (StrName != null && __isset.strName) { oprot.WriteFieldBegin(new TField("strName", TType.String, 2)); oprot.WriteString(StrName); oprot.WriteFieldEnd(); }
        if (StrNameFriendly != null && __isset.strNameFriendly) { oprot.WriteFieldBegin(new TField("strNameFriendly", TType.String, 3)); oprot.WriteString(StrNameFriendly); oprot.WriteFieldEnd(); }
        if (StrNameOS != null && __isset.strNameOS) { oprot.WriteFieldBegin(new TField("strNameOS", TType.String, 4)); oprot.WriteString(StrNameOS); oprot.WriteFieldEnd(); }
        if (__isset.iCpuCore) { oprot.WriteFieldBegin(new TField("iCpuCore", TType.I32, 5)); oprot.WriteI32(ICpuCore); oprot.WriteFieldEnd(); }
        if (__isset.iMemorySize) { oprot.WriteFieldBegin(new TField("iMemorySize", TType.I32, 6)); oprot.WriteI32(IMemorySize); oprot.WriteFieldEnd(); }
        if (__isset.llSizeAlloc) { oprot.WriteFieldBegin(new TField("llSizeAlloc", TType.I64, 7)); oprot.WriteI64(LlSizeAlloc); oprot.WriteFieldEnd(); }
        if (__isset.llSizeReal) { oprot.WriteFieldBegin(new TField("llSizeReal", TType.I64, 8)); oprot.WriteI64(LlSizeReal); oprot.WriteFieldEnd(); }
        if (VecDisks != null && __isset.vecDisks)
        {
          oprot.WriteFieldBegin(new TField("vecDisks", TType.List, 9));
          // The header records the count before any element is written; VecDisks must hold no null
          // entries because each element's Write is called directly.
          oprot.WriteListBegin(new TList(TType.Struct, VecDisks.Count));
          foreach (VMDisk _iter16 in VecDisks)
          {
            _iter16.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        // Marks the end of this struct for the reader's field loop.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// A machine with only StrName = "vm1" and ICpuCore = 2 assigned prints VMMachine(StrName: vm1,
    /// ICpuCore: 2); the disk list prints as its type name only.
    /// </summary>
    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMMachine(");
      bool __first = true;
      if (StrUuid != null && __isset.strUuid) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUuid: ").Append(StrUuid); }
      if (StrName != null && __isset.strName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrName: ").Append(StrName); }
      if (StrNameFriendly != null && __isset.strNameFriendly) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrNameFriendly: ").Append(StrNameFriendly); }
      if (StrNameOS != null && __isset.strNameOS) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrNameOS: ").Append(StrNameOS); }
      if (__isset.iCpuCore) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ICpuCore: ").Append(ICpuCore); }
      if (__isset.iMemorySize) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IMemorySize: ").Append(IMemorySize); }
      if (__isset.llSizeAlloc) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("LlSizeAlloc: ").Append(LlSizeAlloc); }
      if (__isset.llSizeReal) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("LlSizeReal: ").Append(LlSizeReal); }
      if (VecDisks != null && __isset.vecDisks) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecDisks: ").Append(VecDisks); }
      return __sb.Append(")").ToString();
    }
  }
}
