using System;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Second form of the restore request; the agent reads none of its fields.
  /// </summary>
  [Serializable]
  public partial class VMRestoreExecParamV2 : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("VMRestoreExecParamV2")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "VMRestoreExecParamV2()"; }
  }
}
