using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Request to restore machines.
  /// </summary>
  [Serializable]
  public partial class VMRestoreExecParam : TBase
  {
    private List<VMRestoreMachineExecItem> _listVMs;
    public List<VMRestoreMachineExecItem> ListVMs { get { return _listVMs; } set { __isset.listVMs = true; this._listVMs = value; } }
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool listVMs; }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.List)
          {
            ListVMs = new List<VMRestoreMachineExecItem>();
            TList _list21 = iprot.ReadListBegin();
            for( int _i22 = 0; _i22 < _list21.Count; ++_i22)
            {
              VMRestoreMachineExecItem _elem23;
              _elem23 = new VMRestoreMachineExecItem();
              _elem23.Read(iprot);
              ListVMs.Add(_elem23);
            }
            iprot.ReadListEnd();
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
        oprot.WriteStructBegin(new TStruct("VMRestoreExecParam"));
        if (ListVMs != null && __isset.listVMs)
        {
          oprot.WriteFieldBegin(new TField("listVMs", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Struct, ListVMs.Count));
          foreach (VMRestoreMachineExecItem _iter24 in ListVMs)
          {
            _iter24.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMRestoreExecParam(");
      bool __first = true;
      if (ListVMs != null && __isset.listVMs) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ListVMs: ").Append(ListVMs); }
      return __sb.Append(")").ToString();
    }
  }
}
