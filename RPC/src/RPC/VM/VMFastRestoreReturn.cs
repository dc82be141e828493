using System;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Reply to an instant restore; no field is filled.
  /// </summary>
  [Serializable]
  public partial class VMFastRestoreReturn : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("VMFastRestoreReturn")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "VMFastRestoreReturn()"; }
  }
}
