/*
 * Holds a managing host's connection details and its hosts, and converts them to and from the
 * Thrift wire format field by field. Each wire property's setter raises its flag in __isset. Write
 * and ToString emit a field only when its flag is set and, for reference types, its value is
 * non-null. Read assigns through the same setters, so fields that arrive are written again on a
 * round trip. The VMware-only properties have no field ID, so Read, Write and ToString never touch
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;
using RPC.CMN;

namespace RPC.VM
{
  /// <summary>
  /// A managing host and its hosts.
  /// </summary>
  [Serializable]
  public partial class VMCenter : TBase
  {
    private RpcHeader _header;
    private string _strUuid;
    private string _strIP;
    private int _iPort;
    private string _strUserName;
    private string _strPassword;
    private List<VMHost> _vecHosts;
    /// <summary>
    /// Any assignment raises the flag, even one of null or 0, so presence depends on assignment and
    /// not on the value.
    /// </summary>
    public RpcHeader Header { get { return _header; } set { __isset.header = true; this._header = value; } }
    public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
    public string StrIP { get { return _strIP; } set { __isset.strIP = true; this._strIP = value; } }
    public int IPort { get { return _iPort; } set { __isset.iPort = true; this._iPort = value; } }
    public string StrUserName { get { return _strUserName; } set { __isset.strUserName = true; this._strUserName = value; } }
    public string StrPassword { get { return _strPassword; } set { __isset.strPassword = true; this._strPassword = value; } }
    public List<VMHost> VecHosts { get { return _vecHosts; } set { __isset.vecHosts = true; this._vecHosts = value; } }
    // Set by the VMware side only; they are not sent.
    public string VCenterIp { get; set; }
    public int VCenterPort { get; set; }
    public string VCenterUserName { get; set; }
    public string VCenterPassword { get; set; }
    public int Version { get; set; }
    public string BuildNumber { get; set; }
    /// <summary>
    /// The flag struct is a public field, so a caller can clear a flag to leave a field out of
    /// Write without changing its value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool header, strUuid, strIP, iPort, strUserName, strPassword, vecHosts; }

    public void Read(TProtocol iprot)
    {
      // The depth counter is kept in try/finally so nested header and host reads count against the
      // protocol's recursion limit, and the counter is restored when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        // Fields may come in any order until the Stop marker. A field whose ID and type do not
        // both match, such as ID 4 sent as a string, is skipped rather than rejected.
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.Struct)
          {
            Header = new RpcHeader();
            Header.Read(iprot);
          }
          else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.String) StrIP = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.I32) IPort = iprot.ReadI32();
          else if (field.ID == 5 && field.Type == TType.String) StrUserName = iprot.ReadString();
          else if (field.ID == 6 && field.Type == TType.String) StrPassword = iprot.ReadString();
          else if (field.ID == 7 && field.Type == TType.List)
          {
            // Field 7 replaces the list rather than appending to it. If field 7 arrives twice,
            // first with 2 hosts and then with 3, VecHosts ends with 3.
            VecHosts = new List<VMHost>();
            TList _list1 = iprot.ReadListBegin();
            // The count comes from the list header, and each element is read as a whole VMHost
            // struct in order.
            for( int _i2 = 0; _i2 < _list1.Count; ++_i2)
            {
              VMHost _elem3;
              _elem3 = new VMHost();
              _elem3.Read(iprot);
              VecHosts.Add(_elem3);
            }
            iprot.ReadListEnd();
          }
          else TProtocolUtil.Skip(iprot, field.Type);
          // ReadFieldEnd runs after every field, including skipped ones, so the protocol stays
          // aligned.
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
        oprot.WriteStructBegin(new TStruct("VMCenter"));
        if (Header != null && __isset.header) { oprot.WriteFieldBegin(new TField("header", TType.Struct, 1)); Header.Write(oprot); oprot.WriteFieldEnd(); }
        if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
        if (StrIP != null && __isset.strIP) { oprot.WriteFieldBegin(new TField("strIP", TType.String, 3)); oprot.WriteString(StrIP); oprot.WriteFieldEnd(); }
        // IPort is a value type, so only its flag is checked: a port never assigned is left out,
        // while one set to 0 is written.
        if (__isset.iPort) { oprot.WriteFieldBegin(new TField("iPort", TType.I32, 4)); oprot.WriteI32(IPort); oprot.WriteFieldEnd(); }
        if (StrUserName != null && __isset.strUserName) { oprot.WriteFieldBegin(new TField("strUserName", TType.String, 5)); oprot.WriteString(StrUserName); oprot.WriteFieldEnd(); }
        if (StrPassword != null && __isset.strPassword) { oprot.WriteFieldBegin(new TField("strPassword", TType.String, 6)); oprot.WriteString(StrPassword); oprot.WriteFieldEnd(); }
        if (VecHosts != null && __isset.vecHosts)
        {
          oprot.WriteFieldBegin(new TField("vecHosts", TType.List, 7));
          // The count precedes the elements so the reader knows how many VMHost structs follow. An
          // empty list is still sent as field 7 with count 0.
          oprot.WriteListBegin(new TList(TType.Struct, VecHosts.Count));
          foreach (VMHost _iter4 in VecHosts)
          {
            _iter4.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        // The Stop marker is what ends the field loop in Read.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMCenter(");
      // __first decides whether a separator is needed. If only StrUuid and IPort are set, the
      // result is "VMCenter(StrUuid: x, IPort: 443)".
      bool __first = true;
      if (Header != null && __isset.header) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("Header: ").Append(Header); }
      if (StrUuid != null && __isset.strUuid) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUuid: ").Append(StrUuid); }
      if (StrIP != null && __isset.strIP) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrIP: ").Append(StrIP); }
      if (__isset.iPort) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IPort: ").Append(IPort); }
      if (StrUserName != null && __isset.strUserName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUserName: ").Append(StrUserName); }
      if (StrPassword != null && __isset.strPassword) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrPassword: ").Append(StrPassword); }
      // The list object itself is appended, so its text comes from List<T>.ToString rather than
      // from each host.
      if (VecHosts != null && __isset.vecHosts) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecHosts: ").Append(VecHosts); }
      return __sb.Append(")").ToString();
    }
  }
}
