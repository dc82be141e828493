/*
 * Second restore request type, laid out like VMRestoreExecParam: one list of
 * VMRestoreMachineExecItem under field ID 1, flagged in __isset by its setter. Read, Write and
 * ToString take the same steps; only the struct name passed to WriteStructBegin and the text
 * ToString starts with differ.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace RPC.VM
{
  /// <summary>
  /// Second form of the restore request, with the same field and ID as VMRestoreExecParam.
  /// </summary>
  [Serializable]
  public partial class VMRestoreExecParamV2 : TBase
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
            // Each arrival of field 1 starts a new list; a count of 0 leaves it empty but flagged.
            ListVMs = new List<VMRestoreMachineExecItem>();
            TList _list17 = iprot.ReadListBegin();
            for( int _i18 = 0; _i18 < _list17.Count; ++_i18)
            {
              VMRestoreMachineExecItem _elem19;
              _elem19 = new VMRestoreMachineExecItem();
              // Each item reads its own struct, nested points and storage included, before the
              // next one starts.
              _elem19.Read(iprot);
              ListVMs.Add(_elem19);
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
        // Thrift's binary and compact protocols put no struct name on the wire, so with them this
        // writes the same bytes as VMRestoreExecParam for the same list, and each type can read
        // the other's output.
        oprot.WriteStructBegin(new TStruct("VMRestoreExecParamV2"));
        if (ListVMs != null && __isset.listVMs)
        {
          oprot.WriteFieldBegin(new TField("listVMs", TType.List, 1));
          // The count in the header is taken before the items are written, and every entry must be
          // non-null because its Write is called directly.
          oprot.WriteListBegin(new TList(TType.Struct, ListVMs.Count));
          foreach (VMRestoreMachineExecItem _iter20 in ListVMs)
          {
            _iter20.Write(oprot);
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
      StringBuilder __sb = new StringBuilder("VMRestoreExecParamV2(");
      bool __first = true;
      // The list prints as its type name, so this shows whether ListVMs is set but not what it
      // holds.
      if (ListVMs != null && __isset.listVMs) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ListVMs: ").Append(ListVMs); }
      return __sb.Append(")").ToString();
    }
  }
}
