/*
 * Carries a host's address, port and sign-in, as MsgAddVCenter does, plus a virtual machine's
 * UUID, as Thrift fields 1 to 5. Each setter raises the field's flag in __isset, and Write and
 * ToString emit only flagged fields, strings only when non-null. Read assigns through the same
 * setters, so the fields it finds come out flagged, while any it does not find keep their earlier
 * value and flag.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace RPC.MSG
{
  /// <summary>
  /// Request for one virtual machine of a host.
  /// </summary>
  [Serializable]
  public partial class MsgGetVMDetailFromVHost : TBase
  {
    private string _strIP;
    private int _iPort;
    private string _strUserName;
    private string _strPassword;
    private string _strUuidVM;
    public string StrIP { get { return _strIP; } set { __isset.strIP = true; this._strIP = value; } }
    public int IPort { get { return _iPort; } set { __isset.iPort = true; this._iPort = value; } }
    public string StrUserName { get { return _strUserName; } set { __isset.strUserName = true; this._strUserName = value; } }
    public string StrPassword { get { return _strPassword; } set { __isset.strPassword = true; this._strPassword = value; } }
    public string StrUuidVM { get { return _strUuidVM; } set { __isset.strUuidVM = true; this._strUuidVM = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strIP, iPort, strUserName, strPassword, strUuidVM; }

    public void Read(TProtocol iprot)
    {
      // Counts one more nesting level against the protocol's limit; the finally undoes it even
      // when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          // Ids 1 to 5 line up with the TField ids Write uses, so a written object reads back with
          // the same fields flagged; a known id with the wrong type, such as field 5 sent as an
          // i32, is skipped and StrUuidVM stays as it was.
          if (field.ID == 1 && field.Type == TType.String) StrIP = iprot.ReadString();
          else if (field.ID == 2 && field.Type == TType.I32) IPort = iprot.ReadI32();
          else if (field.ID == 3 && field.Type == TType.String) StrUserName = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.String) StrPassword = iprot.ReadString();
          else if (field.ID == 5 && field.Type == TType.String) StrUuidVM = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("MsgGetVMDetailFromVHost"));
        // A string property set to null stays flagged yet is not written, so the reader sees it as
        // absent; IPort, having no null, goes out whenever flagged.
        if (StrIP != null && __isset.strIP) { oprot.WriteFieldBegin(new TField("strIP", TType.String, 1)); oprot.WriteString(StrIP); oprot.WriteFieldEnd(); }
        if (__isset.iPort) { oprot.WriteFieldBegin(new TField("iPort", TType.I32, 2)); oprot.WriteI32(IPort); oprot.WriteFieldEnd(); }
        if (StrUserName != null && __isset.strUserName) { oprot.WriteFieldBegin(new TField("strUserName", TType.String, 3)); oprot.WriteString(StrUserName); oprot.WriteFieldEnd(); }
        if (StrPassword != null && __isset.strPassword) { oprot.WriteFieldBegin(new TField("strPassword", TType.String, 4)); oprot.WriteString(StrPassword); oprot.WriteFieldEnd(); }
        if (StrUuidVM != null && __isset.strUuidVM) { oprot.WriteFieldBegin(new TField("strUuidVM", TType.String, 5)); oprot.WriteString(StrUuidVM); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("MsgGetVMDetailFromVHost(");
      bool __first = true;
      // Only flagged fields appear, joined by ", "; with StrIP "host1" and StrUuidVM "u1" set the
      // result is MsgGetVMDetailFromVHost(StrIP: host1, StrUuidVM: u1).
      if (StrIP != null && __isset.strIP) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrIP: ").Append(StrIP); }
      if (__isset.iPort) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IPort: ").Append(IPort); }
      if (StrUserName != null && __isset.strUserName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUserName: ").Append(StrUserName); }
      if (StrPassword != null && __isset.strPassword) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrPassword: ").Append(StrPassword); }
      if (StrUuidVM != null && __isset.strUuidVM) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUuidVM: ").Append(StrUuidVM); }
      return __sb.Append(")").ToString();
    }
  }
}
