using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One virtualization host, its machines and storages. The Hyper-V side fills the Str*/I*/Vec* fields, the VMware side the Host*/VMware* ones.
  /// </summary>
  [Serializable]
  public partial class VMHost : TBase
  {
    private string _strUuid;
    private string _strName;
    private string _strIP;
    private int _iDeviceType;
    private string _strVersion;
    private string _strVersionDisplay;
    private List<VMMachine> _vecMachines;
    private List<VMHostStroage> _vecStorages;
    private string _hostKey;
    private string _hostTsvcName;
    private string _hostIp;
    private string _hostUserName;
    private string _hostPassword;
    private string _vmwareVersion;
    private string _vmwareBuildNumber;
    public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
    public string StrName { get { return _strName; } set { __isset.strName = true; this._strName = value; } }
    public string StrIP { get { return _strIP; } set { __isset.strIP = true; this._strIP = value; } }
    public int IDeviceType { get { return _iDeviceType; } set { __isset.iDeviceType = true; this._iDeviceType = value; } }
    public string StrVersion { get { return _strVersion; } set { __isset.strVersion = true; this._strVersion = value; } }
    public string StrVersionDisplay { get { return _strVersionDisplay; } set { __isset.strVersionDisplay = true; this._strVersionDisplay = value; } }
    public List<VMMachine> VecMachines { get { return _vecMachines; } set { __isset.vecMachines = true; this._vecMachines = value; } }
    public List<VMHostStroage> VecStorages { get { return _vecStorages; } set { __isset.vecStorages = true; this._vecStorages = value; } }
    public string HostKey { get { return _hostKey; } set { __isset.hostKey = true; this._hostKey = value; } }
    public string HostTsvcName { get { return _hostTsvcName; } set { __isset.hostTsvcName = true; this._hostTsvcName = value; } }
    public string HostIp { get { return _hostIp; } set { __isset.hostIp = true; this._hostIp = value; } }
    public string HostUserName { get { return _hostUserName; } set { __isset.hostUserName = true; this._hostUserName = value; } }
    public string HostPassword { get { return _hostPassword; } set { __isset.hostPassword = true; this._hostPassword = value; } }
    public string VMwareVersion { get { return _vmwareVersion; } set { __isset.vmwareVersion = true; this._vmwareVersion = value; } }
    public string VMwareBuildNumber { get { return _vmwareBuildNumber; } set { __isset.vmwareBuildNumber = true; this._vmwareBuildNumber = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strUuid, strName, strIP, iDeviceType, strVersion, strVersionDisplay, vecMachines, vecStorages, hostKey, hostTsvcName, hostIp, hostUserName, hostPassword, vmwareVersion, vmwareBuildNumber; }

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
          else if (field.ID == 3 && field.Type == TType.String) StrIP = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.I32) IDeviceType = iprot.ReadI32();
          else if (field.ID == 5 && field.Type == TType.String) StrVersion = iprot.ReadString();
          else if (field.ID == 6 && field.Type == TType.String) StrVersionDisplay = iprot.ReadString();
          else if (field.ID == 7 && field.Type == TType.List)
          {
            VecMachines = new List<VMMachine>();
            TList _list5 = iprot.ReadListBegin();
            for( int _i6 = 0; _i6 < _list5.Count; ++_i6)
            {
              VMMachine _elem7;
              _elem7 = new VMMachine();
              _elem7.Read(iprot);
              VecMachines.Add(_elem7);
            }
            iprot.ReadListEnd();
          }
          else if (field.ID == 8 && field.Type == TType.List)
          {
            VecStorages = new List<VMHostStroage>();
            TList _list8 = iprot.ReadListBegin();
            for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
            {
              VMHostStroage _elem10;
              _elem10 = new VMHostStroage();
              _elem10.Read(iprot);
              VecStorages.Add(_elem10);
            }
            iprot.ReadListEnd();
          }
          else if (field.ID == 9 && field.Type == TType.String) HostKey = iprot.ReadString();
          else if (field.ID == 10 && field.Type == TType.String) HostTsvcName = iprot.ReadString();
          else if (field.ID == 11 && field.Type == TType.String) HostIp = iprot.ReadString();
          else if (field.ID == 12 && field.Type == TType.String) HostUserName = iprot.ReadString();
          else if (field.ID == 13 && field.Type == TType.String) HostPassword = iprot.ReadString();
          else if (field.ID == 14 && field.Type == TType.String) VMwareVersion = iprot.ReadString();
          else if (field.ID == 15 && field.Type == TType.String) VMwareBuildNumber = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("VMHost"));
        if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 1)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
        if (StrName != null && __isset.strName) { oprot.WriteFieldBegin(new TField("strName", TType.String, 2)); oprot.WriteString(StrName); oprot.WriteFieldEnd(); }
        if (StrIP != null && __isset.strIP) { oprot.WriteFieldBegin(new TField("strIP", TType.String, 3)); oprot.WriteString(StrIP); oprot.WriteFieldEnd(); }
        if (__isset.iDeviceType) { oprot.WriteFieldBegin(new TField("iDeviceType", TType.I32, 4)); oprot.WriteI32(IDeviceType); oprot.WriteFieldEnd(); }
        if (StrVersion != null && __isset.strVersion) { oprot.WriteFieldBegin(new TField("strVersion", TType.String, 5)); oprot.WriteString(StrVersion); oprot.WriteFieldEnd(); }
        if (StrVersionDisplay != null && __isset.strVersionDisplay) { oprot.WriteFieldBegin(new TField("strVersionDisplay", TType.String, 6)); oprot.WriteString(StrVersionDisplay); oprot.WriteFieldEnd(); }
        if (VecMachines != null && __isset.vecMachines)
        {
          oprot.WriteFieldBegin(new TField("vecMachines", TType.List, 7));
          oprot.WriteListBegin(new TList(TType.Struct, VecMachines.Count));
          foreach (VMMachine _iter11 in VecMachines)
          {
            _iter11.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (VecStorages != null && __isset.vecStorages)
        {
          oprot.WriteFieldBegin(new TField("vecStorages", TType.List, 8));
          oprot.WriteListBegin(new TList(TType.Struct, VecStorages.Count));
          foreach (VMHostStroage _iter12 in VecStorages)
          {
            _iter12.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (HostKey != null && __isset.hostKey) { oprot.WriteFieldBegin(new TField("hostKey", TType.String, 9)); oprot.WriteString(HostKey); oprot.WriteFieldEnd(); }
        if (HostTsvcName != null && __isset.hostTsvcName) { oprot.WriteFieldBegin(new TField("hostTsvcName", TType.String, 10)); oprot.WriteString(HostTsvcName); oprot.WriteFieldEnd(); }
        if (HostIp != null && __isset.hostIp) { oprot.WriteFieldBegin(new TField("hostIp", TType.String, 11)); oprot.WriteString(HostIp); oprot.WriteFieldEnd(); }
        if (HostUserName != null && __isset.hostUserName) { oprot.WriteFieldBegin(new TField("hostUserName", TType.String, 12)); oprot.WriteString(HostUserName); oprot.WriteFieldEnd(); }
        if (HostPassword != null && __isset.hostPassword) { oprot.WriteFieldBegin(new TField("hostPassword", TType.String, 13)); oprot.WriteString(HostPassword); oprot.WriteFieldEnd(); }
        if (VMwareVersion != null && __isset.vmwareVersion) { oprot.WriteFieldBegin(new TField("vmwareVersion", TType.String, 14)); oprot.WriteString(VMwareVersion); oprot.WriteFieldEnd(); }
        if (VMwareBuildNumber != null && __isset.vmwareBuildNumber) { oprot.WriteFieldBegin(new TField("vmwareBuildNumber", TType.String, 15)); oprot.WriteString(VMwareBuildNumber); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMHost(");
      bool __first = true;
      if (StrUuid != null && __isset.strUuid) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUuid: ").Append(StrUuid); }
      if (StrName != null && __isset.strName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrName: ").Append(StrName); }
      if (StrIP != null && __isset.strIP) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrIP: ").Append(StrIP); }
      if (__isset.iDeviceType) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IDeviceType: ").Append(IDeviceType); }
      if (StrVersion != null && __isset.strVersion) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrVersion: ").Append(StrVersion); }
      if (StrVersionDisplay != null && __isset.strVersionDisplay) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrVersionDisplay: ").Append(StrVersionDisplay); }
      if (VecMachines != null && __isset.vecMachines) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecMachines: ").Append(VecMachines); }
      if (VecStorages != null && __isset.vecStorages) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecStorages: ").Append(VecStorages); }
      if (HostKey != null && __isset.hostKey) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("HostKey: ").Append(HostKey); }
      if (HostTsvcName != null && __isset.hostTsvcName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("HostTsvcName: ").Append(HostTsvcName); }
      if (HostIp != null && __isset.hostIp) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("HostIp: ").Append(HostIp); }
      if (HostUserName != null && __isset.hostUserName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("HostUserName: ").Append(HostUserName); }
      if (HostPassword != null && __isset.hostPassword) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("HostPassword: ").Append(HostPassword); }
      if (VMwareVersion != null && __isset.vmwareVersion) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VMwareVersion: ").Append(VMwareVersion); }
      if (VMwareBuildNumber != null && __isset.vmwareBuildNumber) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VMwareBuildNumber: ").Append(VMwareBuildNumber); }
      return __sb.Append(")").ToString();
    }
  }
}
