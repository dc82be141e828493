/*
 * Holds a storage target's type code, URI path, user name and password, and moves them to and from
 * a Thrift protocol stream as a struct with field IDs 1 to 4. Each property setter raises its flag
 * in __isset. Write and ToString emit only fields whose flag is set and, for strings, whose value
 * is non-null, so a field never assigned is left off the wire rather than sent as 0 or empty.
 */
using System;
using System.Text;
using Thrift.Protocol;
using RPC.CMN;

namespace RPC.TASK
{
  /// <summary>
  /// Where backups are kept: storage kind (emStorageType), path and sign-in.
  /// </summary>
  [Serializable]
  public partial class TaskStorage : TBase
  {
    private int _iTargetType;
    private string _strUriPath;
    private string _strUserName;
    private string _strPassword;
    /// <summary>
    /// Assigning a property, even to 0 or null, marks it as set; Read goes through these setters,
    /// so any field decoded from the wire ends up flagged.
    /// </summary>
    public int ITargetType { get { return _iTargetType; } set { __isset.iTargetType = true; this._iTargetType = value; } }
    public string StrUriPath { get { return _strUriPath; } set { __isset.strUriPath = true; this._strUriPath = value; } }
    public string StrUserName { get { return _strUserName; } set { __isset.strUserName = true; this._strUserName = value; } }
    public string StrPassword { get { return _strPassword; } set { __isset.strPassword = true; this._strPassword = value; } }
    /// <summary>
    /// Public flags: clearing one by hand drops that field from Write and ToString while the stored
    /// value stays.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool iTargetType, strUriPath, strUserName, strPassword; }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        // Reads fields until the Stop marker; a field whose ID and wire type don't both match,
        // e.g. ID 1 sent as a string, is skipped and its property stays unflagged.
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.I32) ITargetType = iprot.ReadI32();
          else if (field.ID == 2 && field.Type == TType.String) StrUriPath = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.String) StrUserName = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.String) StrPassword = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("TaskStorage"));
        // The int is written whenever flagged, even when it is 0, because it has no null state to
        // test.
        if (__isset.iTargetType) { oprot.WriteFieldBegin(new TField("iTargetType", TType.I32, 1)); oprot.WriteI32(ITargetType); oprot.WriteFieldEnd(); }
        if (StrUriPath != null && __isset.strUriPath) { oprot.WriteFieldBegin(new TField("strUriPath", TType.String, 2)); oprot.WriteString(StrUriPath); oprot.WriteFieldEnd(); }
        if (StrUserName != null && __isset.strUserName) { oprot.WriteFieldBegin(new TField("strUserName", TType.String, 3)); oprot.WriteString(StrUserName); oprot.WriteFieldEnd(); }
        if (StrPassword != null && __isset.strPassword) { oprot.WriteFieldBegin(new TField("strPassword", TType.String, 4)); oprot.WriteString(StrPassword); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("TaskStorage(");
      bool __first = true;
      // __first keeps a comma from preceding the first printed field, e.g. only StrUriPath set
      // gives "TaskStorage(StrUriPath: x)".
      if (__isset.iTargetType) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ITargetType: ").Append(ITargetType); }
      if (StrUriPath != null && __isset.strUriPath) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUriPath: ").Append(StrUriPath); }
      if (StrUserName != null && __isset.strUserName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrUserName: ").Append(StrUserName); }
      if (StrPassword != null && __isset.strPassword) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrPassword: ").Append(StrPassword); }
      return __sb.Append(")").ToString();
    }
  }
}
