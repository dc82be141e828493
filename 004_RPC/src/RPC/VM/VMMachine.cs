using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One virtual machine. The Hyper-V side fills the Str*/I*/Ll*/Vec* fields, the VMware side the others.
  /// </summary>
  [Serializable]
  public partial class VMMachine : TBase
  {
    private string _strUuid;
    private string _strName;
    private string _strNameFriendly;
    private string _strNameOS;
    private int _iCpuCore;
    private int _iMemorySize;
    private long _llSizeAlloc;
    private long _llSizeReal;
    private List<VMDisk> _vecDisks;
    private string _machineName;
    private List<VMDisk> _virtualDisk;
    private string _networkAdapter;
    private long _cpuNum;
    private long _memory;
    private int _diskMode;
    public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
    public string StrName { get { return _strName; } set { __isset.strName = true; this._strName = value; } }
    public string StrNameFriendly { get { return _strNameFriendly; } set { __isset.strNameFriendly = true; this._strNameFriendly = value; } }
    public string StrNameOS { get { return _strNameOS; } set { __isset.strNameOS = true; this._strNameOS = value; } }
    public int ICpuCore { get { return _iCpuCore; } set { __isset.iCpuCore = true; this._iCpuCore = value; } }
    public int IMemorySize { get { return _iMemorySize; } set { __isset.iMemorySize = true; this._iMemorySize = value; } }
    public long LlSizeAlloc { get { return _llSizeAlloc; } set { __isset.llSizeAlloc = true; this._llSizeAlloc = value; } }
    public long LlSizeReal { get { return _llSizeReal; } set { __isset.llSizeReal = true; this._llSizeReal = value; } }
    public List<VMDisk> VecDisks { get { return _vecDisks; } set { __isset.vecDisks = true; this._vecDisks = value; } }
    public string MachineName { get { return _machineName; } set { __isset.machineName = true; this._machineName = value; } }
    public List<VMDisk> VirtualDisk { get { return _virtualDisk; } set { __isset.virtualDisk = true; this._virtualDisk = value; } }
    public string NetworkAdapter { get { return _networkAdapter; } set { __isset.networkAdapter = true; this._networkAdapter = value; } }
    public long CPUNum { get { return _cpuNum; } set { __isset.cpuNum = true; this._cpuNum = value; } }
    public long Memory { get { return _memory; } set { __isset.memory = true; this._memory = value; } }
    public int DiskMode { get { return _diskMode; } set { __isset.diskMode = true; this._diskMode = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strUuid, strName, strNameFriendly, strNameOS, iCpuCore, iMemorySize, llSizeAlloc, llSizeReal, vecDisks, machineName, virtualDisk, networkAdapter, cpuNum, memory, diskMode; }

    public void Read(TProtocol iprot)
    {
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
            VecDisks = new List<VMDisk>();
            TList _list13 = iprot.ReadListBegin();
            for( int _i14 = 0; _i14 < _list13.Count; ++_i14)
            {
              VMDisk _elem15;
              _elem15 = new VMDisk();
              _elem15.Read(iprot);
              VecDisks.Add(_elem15);
            }
            iprot.ReadListEnd();
          }
          else if (field.ID == 10 && field.Type == TType.String) MachineName = iprot.ReadString();
          else if (field.ID == 11 && field.Type == TType.List)
          {
            VirtualDisk = new List<VMDisk>();
            TList _list16 = iprot.ReadListBegin();
            for( int _i17 = 0; _i17 < _list16.Count; ++_i17)
            {
              VMDisk _elem18;
              _elem18 = new VMDisk();
              _elem18.Read(iprot);
              VirtualDisk.Add(_elem18);
            }
            iprot.ReadListEnd();
          }
          else if (field.ID == 12 && field.Type == TType.String) NetworkAdapter = iprot.ReadString();
          else if (field.ID == 13 && field.Type == TType.I64) CPUNum = iprot.ReadI64();
          else if (field.ID == 14 && field.Type == TType.I64) Memory = iprot.ReadI64();
          else if (field.ID == 15 && field.Type == TType.I32) DiskMode = iprot.ReadI32();
          else TProtocolUtil.Skip(iprot, field.Type);
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally { iprot.DecrementRecursionDepth(); }
    }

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
          oprot.WriteListBegin(new TList(TType.Struct, VecDisks.Count));
          foreach (VMDisk _iter19 in VecDisks)
          {
            _iter19.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (MachineName != null && __isset.machineName) { oprot.WriteFieldBegin(new TField("machineName", TType.String, 10)); oprot.WriteString(MachineName); oprot.WriteFieldEnd(); }
        if (VirtualDisk != null && __isset.virtualDisk)
        {
          oprot.WriteFieldBegin(new TField("virtualDisk", TType.List, 11));
          oprot.WriteListBegin(new TList(TType.Struct, VirtualDisk.Count));
          foreach (VMDisk _iter20 in VirtualDisk)
          {
            _iter20.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (NetworkAdapter != null && __isset.networkAdapter) { oprot.WriteFieldBegin(new TField("networkAdapter", TType.String, 12)); oprot.WriteString(NetworkAdapter); oprot.WriteFieldEnd(); }
        if (__isset.cpuNum) { oprot.WriteFieldBegin(new TField("cpuNum", TType.I64, 13)); oprot.WriteI64(CPUNum); oprot.WriteFieldEnd(); }
        if (__isset.memory) { oprot.WriteFieldBegin(new TField("memory", TType.I64, 14)); oprot.WriteI64(Memory); oprot.WriteFieldEnd(); }
        if (__isset.diskMode) { oprot.WriteFieldBegin(new TField("diskMode", TType.I32, 15)); oprot.WriteI32(DiskMode); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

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
      if (MachineName != null && __isset.machineName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("MachineName: ").Append(MachineName); }
      if (VirtualDisk != null && __isset.virtualDisk) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VirtualDisk: ").Append(VirtualDisk); }
      if (NetworkAdapter != null && __isset.networkAdapter) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("NetworkAdapter: ").Append(NetworkAdapter); }
      if (__isset.cpuNum) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("CPUNum: ").Append(CPUNum); }
      if (__isset.memory) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("Memory: ").Append(Memory); }
      if (__isset.diskMode) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("DiskMode: ").Append(DiskMode); }
      return __sb.Append(")").ToString();
    }
  }
}
