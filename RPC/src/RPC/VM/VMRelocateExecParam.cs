using System;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Request to move a machine; the agent reads none of its fields.
  /// </summary>
  [Serializable]
  public partial class VMRelocateExecParam : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("VMRelocateExecParam")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "VMRelocateExecParam()"; }
  }
}
