/*
 * Wraps a list of VMFastRestoreMachineExecItem entries as field 1 of a Thrift struct. The setter
 * marks the list present. Write emits it as a struct-typed list with a count header followed by
 * each element's own Write. Read rebuilds a new list from that header by reading each element in
 * turn, and ToString appends the list object itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace RPC.VM
{
  /// <summary>
  /// VMFastRestoreExecParam 快速恢复参数对象
  /// </summary>
  [Serializable]
  public partial class VMFastRestoreExecParam : TBase
  {
    private List<VMFastRestoreMachineExecItem> _listVMs;

    public List<VMFastRestoreMachineExecItem> ListVMs
    {
      get
      {
        return _listVMs;
      }
      set
      {
        // An empty list counts as present, so Write still emits a list header with count 0. A null
        // list is omitted.
        __isset.listVMs = true;
        this._listVMs = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool listVMs;
    }

    public VMFastRestoreExecParam()
    {
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
          {
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.List)
              {
                {
                  // A new list replaces any existing one, so entries are never appended to a list
                  // from an earlier read.
                  ListVMs = new List<VMFastRestoreMachineExecItem>();
                  TList _list3 = iprot.ReadListBegin();
                  // The loop runs exactly as many times as the header count. For a header of 3, it
                  // reads three items, each through its own Read.
                  for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                  {
                    VMFastRestoreMachineExecItem _elem5 = new VMFastRestoreMachineExecItem();
                    _elem5.Read(iprot);
                    ListVMs.Add(_elem5);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("VMFastRestoreExecParam");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (ListVMs != null && __isset.listVMs) {
          field.Name = "listVMs";
          field.Type = TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            // The header count is taken from ListVMs.Count before iterating, so the list must not
            // change while Write runs.
            oprot.WriteListBegin(new TList(TType.Struct, ListVMs.Count));
            foreach (VMFastRestoreMachineExecItem _iter6 in ListVMs)
            {
              _iter6.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VMFastRestoreExecParam(");
      bool __first = true;
      if (ListVMs != null && __isset.listVMs) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("ListVMs: ");
        __sb.Append(ListVMs);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
