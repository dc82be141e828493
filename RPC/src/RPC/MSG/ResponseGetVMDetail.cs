/*
 * Holds a result header and a machine as two nested Thrift structs, ids 1 and 2. Each is read or
 * written by handing the protocol to that struct's own Read or Write between this struct's field
 * markers, and, as in the other messages, only flagged, non-null members are written.
 */
using System;
using System.Text;
using Thrift.Protocol;
using RPC.CMN;
using RPC.VM;

namespace RPC.MSG
{
  /// <summary>
  /// Reply to MsgGetVMDetailFromVHost.
  /// </summary>
  [Serializable]
  public partial class ResponseGetVMDetail : TBase
  {
    private RpcHeader _header;
    private VMMachine _vmDetail;
    public RpcHeader Header { get { return _header; } set { __isset.header = true; this._header = value; } }
    public VMMachine VmDetail { get { return _vmDetail; } set { __isset.vmDetail = true; this._vmDetail = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool header, vmDetail; }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.Struct)
          {
            // A new RpcHeader is made for each header field read, replacing any earlier one; its
            // Read raises the nesting count again, so the protocol's depth limit counts nesting.
            Header = new RpcHeader();
            Header.Read(iprot);
          }
          else if (field.ID == 2 && field.Type == TType.Struct)
          {
            VmDetail = new VMMachine();
            VmDetail.Read(iprot);
          }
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
        oprot.WriteStructBegin(new TStruct("ResponseGetVMDetail"));
        // Each member needs a non-null object as well as its flag; with only Header set, no field
        // 2 is written.
        if (Header != null && __isset.header) { oprot.WriteFieldBegin(new TField("header", TType.Struct, 1)); Header.Write(oprot); oprot.WriteFieldEnd(); }
        if (VmDetail != null && __isset.vmDetail) { oprot.WriteFieldBegin(new TField("vmDetail", TType.Struct, 2)); VmDetail.Write(oprot); oprot.WriteFieldEnd(); }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("ResponseGetVMDetail(");
      bool __first = true;
      // Append(Header) embeds the nested struct's own ToString, giving for example
      // ResponseGetVMDetail(Header: RpcHeader(IError: 0)).
      if (Header != null && __isset.header) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("Header: ").Append(Header); }
      if (VmDetail != null && __isset.vmDetail) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("VmDetail: ").Append(VmDetail); }
      return __sb.Append(")").ToString();
    }
  }
}
