using System;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One storage of a host, sizes in bytes.
  /// </summary>
  [Serializable]
  public partial class VMHostStroage : TBase
  {
    private string _strName;
    private string _strPath;
    private long _llSizeTotal;
    private long _llSizeUsed;
    /// <summary>
    /// Setting a property, even to null, raises its flag; strings go out only when also non-null.
    /// </summary>
    public string StrName { get { return _strName; } set { __isset.strName = true; this._strName = value; } }
    public string StrPath { get { return _strPath; } set { __isset.strPath = true; this._strPath = value; } }
    public long LlSizeTotal { get { return _llSizeTotal; } set { __isset.llSizeTotal = true; this._llSizeTotal = value; } }
    public long LlSizeUsed { get { return _llSizeUsed; } set { __isset.llSizeUsed = true; this._llSizeUsed = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strName, strPath, llSizeTotal, llSizeUsed; }

    /// <summary>
    /// Fields match on ID and wire type; a mismatch is skipped and leaves the default, and a
    /// repeated ID keeps the last value.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.String) StrName = iprot.ReadString();
          else if (field.ID == 2 && field.Type == TType.String) StrPath = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.I64) LlSizeTotal = iprot.ReadI64();
          else if (field.ID == 4 && field.Type == TType.I64) LlSizeUsed = iprot.ReadI64();
          else TProtocolUtil.Skip(iprot, field.Type);
          // Closes every field, read or skipped, so the next field header is found.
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
        oprot.WriteStructBegin(new TStruct("VMHostStroage"));
        if (StrName != null && __isset.strName) { oprot.WriteFieldBegin(new TField("strName", TType.String, 1)); oprot.WriteString(StrName); oprot.WriteFieldEnd(); }
        if (StrPath != null && __isset.strPath) { oprot.WriteFieldBegin(new TField("strPath", TType.String, 2)); oprot.WriteString(StrPath); oprot.WriteFieldEnd(); }
        // Sizes are sent whenever flagged, zero included, since a long cannot be null.
        if (__isset.llSizeTotal) { oprot.WriteFieldBegin(new TField("llSizeTotal", TType.I64, 3)); oprot.WriteI64(LlSizeTotal); oprot.WriteFieldEnd(); }
        if (__isset.llSizeUsed) { oprot.WriteFieldBegin(new TField("llSizeUsed", TType.I64, 4)); oprot.WriteI64(LlSizeUsed); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// Only flagged, non-null fields appear, e.g. "VMHostStroage(StrName: d1, LlSizeTotal: 0)".
    /// </summary>
    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMHostStroage(");
      bool __first = true;
      if (StrName != null && __isset.strName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrName: ").Append(StrName); }
      if (StrPath != null && __isset.strPath) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrPath: ").Append(StrPath); }
      if (__isset.llSizeTotal) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("LlSizeTotal: ").Append(LlSizeTotal); }
      if (__isset.llSizeUsed) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("LlSizeUsed: ").Append(LlSizeUsed); }
      return __sb.Append(")").ToString();
    }
  }
}
