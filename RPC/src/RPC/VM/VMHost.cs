/*
 * Carries one virtualization host across a Thrift connection: six scalar fields plus two lists of
 * nested structs, machines (VMMachine) and storages (VMHostStroage), under field IDs 1 to 8. Every
 * wire property setter raises a flag in __isset, and Write and ToString test those flags, so only
 * fields that were assigned, by code or by Read, are sent or printed. Read walks the incoming
 * fields up to the stop marker and hands each list element to that element type's own Read. The
 * VMware-side properties never pass through Read, Write or ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One virtualization host, its machines and storages.
  /// </summary>
  [Serializable]
  public partial class VMHost : TBase
  {
    /// <summary>
    /// Backing fields for the wire properties below; assigning one of these directly instead of
    /// through its property leaves the matching __isset flag false, so Write and ToString would
    /// ignore the value.
    /// </summary>
    private string _strUuid;
    private string _strName;
    private string _strIP;
    private int _iDeviceType;
    private string _strVersion;
    private string _strVersionDisplay;
    private List<VMMachine> _vecMachines;
    private List<VMHostStroage> _vecStorages;
    /// <summary>
    /// Each setter raises its flag even when given null; Write still drops a null reference, so
    /// setting a string to null is the same on the wire as never setting it.
    /// </summary>
    public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
    public string StrName { get { return _strName; } set { __isset.strName = true; this._strName = value; } }
    public string StrIP { get { return _strIP; } set { __isset.strIP = true; this._strIP = value; } }
    /// <summary>
    /// An int cannot be null, so IDeviceType is written whenever its flag is up: an assigned 0 is
    /// sent, an unassigned 0 is not.
    /// </summary>
    public int IDeviceType { get { return _iDeviceType; } set { __isset.iDeviceType = true; this._iDeviceType = value; } }
    public string StrVersion { get { return _strVersion; } set { __isset.strVersion = true; this._strVersion = value; } }
    public string StrVersionDisplay { get { return _strVersionDisplay; } set { __isset.strVersionDisplay = true; this._strVersionDisplay = value; } }
    public List<VMMachine> VecMachines { get { return _vecMachines; } set { __isset.vecMachines = true; this._vecMachines = value; } }
    public List<VMHostStroage> VecStorages { get { return _vecStorages; } set { __isset.vecStorages = true; this._vecStorages = value; } }
    // Set by the VMware side only; they are not sent.
    public string HostKey { get; set; }
    public string HostTsvcName { get; set; }
    public string HostIp { get; set; }
    public string HostUserName { get; set; }
    public string HostPassword { get; set; }
    public string VMwareVersion { get; set; }
    public string VMwareBuildNumber { get; set; }
    /// <summary>
    /// A public mutable struct field, so callers can clear one flag in place to keep a field out of
    /// Write without losing its value; a new VMHost has every flag false and writes only the stop
    /// marker.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strUuid, strName, strIP, iDeviceType, strVersion, strVersionDisplay, vecMachines, vecStorages; }

    /// <summary>
    /// Fills this object from the protocol. Fields may arrive in any order; each is matched by ID
    /// and wire type together, and a field with an unknown ID or an unexpected type is skipped
    /// whole. Fields that do not arrive keep their earlier values and flags.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // Raises the protocol's nesting counter, which Thrift checks against its recursion limit;
      // each machine and storage read inside counts one level deeper. The finally block lowers it
      // again so the counter stays balanced when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        // A field of type Stop ends the loop; no field is required, so an empty struct leaves
        // every flag as it was.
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
            // A fresh list replaces any earlier one, so if field 7 arrives twice only the second
            // list is kept; a wire count of 0 still leaves an empty list that is flagged and will
            // be written back.
            VecMachines = new List<VMMachine>();
            TList _list5 = iprot.ReadListBegin();
            // Runs exactly the count from the list header, e.g. a header of 3 reads three
            // VMMachine structs one after another, each consuming its bytes up to its own stop
            // marker.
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
          else TProtocolUtil.Skip(iprot, field.Type);
          // Called after every field, skipped ones included, so the protocol's field framing stays
          // in step.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally { iprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// Writes flagged fields in ascending ID order, then the stop marker. Reference-typed fields
    /// need both a flag and a non-null value; value-typed ones need only the flag.
    /// </summary>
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
          // The header takes the element type Struct and the count at this moment; each VMMachine
          // then writes itself, including its disk list, so every entry must be non-null.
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
        // The stop marker is what a reader's field loop waits for to end this struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// Builds one line from flagged, non-null fields, e.g. a host with only StrName = "h1" and
    /// IDeviceType = 0 assigned gives VMHost(StrName: h1, IDeviceType: 0).
    /// </summary>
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
      // StringBuilder.Append(object) calls List's ToString, which yields the list's type name
      // rather than its elements.
      if (VecMachines != null && __isset.vecMachines) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecMachines: ").Append(VecMachines); }
      if (VecStorages != null && __isset.vecStorages) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VecStorages: ").Append(VecStorages); }
      return __sb.Append(")").ToString();
    }
  }
}
