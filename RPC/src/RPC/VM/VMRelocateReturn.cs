using System;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Reply to a move; no field is filled.
  /// </summary>
  [Serializable]
  public partial class VMRelocateReturn : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("VMRelocateReturn")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "VMRelocateReturn()"; }
  }
}
