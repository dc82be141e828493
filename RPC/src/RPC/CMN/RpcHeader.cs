/*
 * Carries a reply's error number and text through a Thrift protocol, field 1 as an i32 and field 2
 * as a string. Each property setter raises its flag in __isset; Write and ToString emit only
 * flagged fields, strings only when also non-null, and Read assigns through the setters, so each
 * field read is flagged.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace RPC.CMN
{
  /// <summary>
  /// Reply header: the error number (0 is success) and its text.
  /// </summary>
  [Serializable]
  public partial class RpcHeader : TBase
  {
    private int _iError;
    private string _strDescribe;
    public int IError { get { return _iError; } set { __isset.iError = true; this._iError = value; } }
    public string StrDescribe { get { return _strDescribe; } set { __isset.strDescribe = true; this._strDescribe = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool iError, strDescribe; }

    public void Read(TProtocol iprot)
    {
      // Raises the protocol's nesting count, which throws past the protocol's limit; the finally
      // lowers it again even when reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          // A field must match both id and type, else it is skipped; fields absent from the input
          // keep whatever value and flag the object had.
          if (field.ID == 1 && field.Type == TType.I32) IError = iprot.ReadI32();
          else if (field.ID == 2 && field.Type == TType.String) StrDescribe = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("RpcHeader"));
        // iError goes out whenever flagged, 0 included, so a success reply states 0; left unset,
        // the field is omitted.
        if (__isset.iError) { oprot.WriteFieldBegin(new TField("iError", TType.I32, 1)); oprot.WriteI32(IError); oprot.WriteFieldEnd(); }
        if (StrDescribe != null && __isset.strDescribe) { oprot.WriteFieldBegin(new TField("strDescribe", TType.String, 2)); oprot.WriteString(StrDescribe); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("RpcHeader(");
      bool __first = true;
      // With IError 5 and StrDescribe "busy" set, the result is RpcHeader(IError: 5, StrDescribe:
      // busy).
      if (__isset.iError) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IError: ").Append(IError); }
      if (StrDescribe != null && __isset.strDescribe) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrDescribe: ").Append(StrDescribe); }
      return __sb.Append(")").ToString();
    }
  }
}
