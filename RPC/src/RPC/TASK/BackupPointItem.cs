/*
 * Holds one backup point as three optional Thrift fields and converts it to and from a TProtocol
 * stream and a readable string. Each property setter also marks its field in __isset, and Write
 * and ToString emit only marked fields, so a field never assigned is simply absent from the
 * output.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace RPC.TASK
{
  /// <summary>
  /// One backup point: its time as a number and as "yyyy-MM-dd HH-mm-ss", and its mode (1 full, 2 or 3 incremental).
  /// </summary>
  [Serializable]
  public partial class BackupPointItem : TBase
  {
    private int _iBackupTime;
    private string _strBackupTime;
    private int _iBackupMode;
    public int IBackupTime { get { return _iBackupTime; } set { __isset.iBackupTime = true; this._iBackupTime = value; } }
    public string StrBackupTime { get { return _strBackupTime; } set { __isset.strBackupTime = true; this._strBackupTime = value; } }
    public int IBackupMode { get { return _iBackupMode; } set { __isset.iBackupMode = true; this._iBackupMode = value; } }
    /// <summary>
    /// Records which fields were assigned through their setters or by Read; a field whose flag
    /// stays false is neither written nor printed, even if its backing value is non-default.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool iBackupTime, strBackupTime, iBackupMode; }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        // A field is accepted only when both its ID and its wire type match, so field 2 arriving
        // as I32 is skipped and StrBackupTime stays null with its flag false; the loop ends at the
        // Stop marker.
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.I32) IBackupTime = iprot.ReadI32();
          else if (field.ID == 2 && field.Type == TType.String) StrBackupTime = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.I32) IBackupMode = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("BackupPointItem"));
        if (__isset.iBackupTime) { oprot.WriteFieldBegin(new TField("iBackupTime", TType.I32, 1)); oprot.WriteI32(IBackupTime); oprot.WriteFieldEnd(); }
        // The string is written only when it is flagged and also not null, so assigning
        // StrBackupTime = null leaves field 2 out entirely.
        if (StrBackupTime != null && __isset.strBackupTime) { oprot.WriteFieldBegin(new TField("strBackupTime", TType.String, 2)); oprot.WriteString(StrBackupTime); oprot.WriteFieldEnd(); }
        if (__isset.iBackupMode) { oprot.WriteFieldBegin(new TField("iBackupMode", TType.I32, 3)); oprot.WriteI32(IBackupMode); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("BackupPointItem(");
      bool __first = true;
      // A ", " separator is added only after the first printed field; with only IBackupMode = 1
      // set, the result is "BackupPointItem(IBackupMode: 1)".
      if (__isset.iBackupTime) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IBackupTime: ").Append(IBackupTime); }
      if (StrBackupTime != null && __isset.strBackupTime) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrBackupTime: ").Append(StrBackupTime); }
      if (__isset.iBackupMode) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IBackupMode: ").Append(IBackupMode); }
      return __sb.Append(")").ToString();
    }
  }
}
