using System;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// One machine of an instant restore; the agent reads none of its fields.
  /// </summary>
  [Serializable]
  public partial class VMFastRestoreMachineExecItem : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("VMFastRestoreMachineExecItem")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "VMFastRestoreMachineExecItem()"; }
  }
}
