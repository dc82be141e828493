using System;
using Thrift.Protocol;

namespace RPC.TASK
{
  /// <summary>
  /// Options of a backup task; the agent reads none of them.
  /// </summary>
  [Serializable]
  public partial class TaskOption : TBase
  {
    public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
    public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("TaskOption")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    public override string ToString() { return "TaskOption()"; }
  }
}
