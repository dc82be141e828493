/*
 * Describes one virtual machine within a backup: two strings, a list of VMDisk structs and an
 * integer, with conversion to and from the Thrift wire format. Each setter raises a flag in
 * __isset, and Write and ToString include only flagged fields, and reference fields only when they
 * are non-null. Read takes fields by ID until a Stop marker and lets each VMDisk read itself.
 * Write emits fields 1 to 4 in order, then the Stop marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace RPC.VM
{
  /// <summary>
  /// Implementing TBase lets the Thrift runtime treat this as a struct; the Isset flags are
  /// serializable along with it.
  /// </summary>
  [Serializable]
  public class VMBackupMachineDetail : TBase
  {
    private string _strUuid;
    private string _strName;
    private List<VMDisk> _listDisks;
    /// <summary>
    /// Because this is an int, whether it is sent depends only on its flag, so an explicit 0 is
    /// sent while an unassigned 0 is not.
    /// </summary>
    private int _iDataFormat;

    public string StrUuid
    {
      get
      {
        return _strUuid;
      }
      set
      {
        // The flag is raised even for null; Write and ToString then skip the field because they
        // also test for null.
        __isset.strUuid = true;
        this._strUuid = value;
      }
    }

    public string StrName
    {
      get
      {
        return _strName;
      }
      set
      {
        __isset.strName = true;
        this._strName = value;
      }
    }

    public List<VMDisk> ListDisks
    {
      get
      {
        return _listDisks;
      }
      set
      {
        __isset.listDisks = true;
        this._listDisks = value;
      }
    }

    public int IDataFormat
    {
      get
      {
        return _iDataFormat;
      }
      set
      {
        __isset.iDataFormat = true;
        this._iDataFormat = value;
      }
    }


    /// <summary>
    /// The flags start false and are only ever set to true by the setters; clearing one means
    /// resetting the flag on this public field.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool strUuid;
      public bool strName;
      public bool listDisks;
      public bool iDataFormat;
    }

    /// <summary>
    /// A new instance has no flags set, so Write sends an empty struct with only the Stop marker.
    /// </summary>
    public VMBackupMachineDetail()
    {
    }

    public void Read (TProtocol iprot)
    {
      // The decrement in finally undoes this even when reading throws, and each nested VMDisk Read
      // adds its own level.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // For each case, a wire type other than the expected one is skipped, and unknown IDs are
          // skipped by the default case.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.String) {
                StrUuid = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String) {
                StrName = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.List) {
                {
                  // A new list is made each time field 3 arrives, so a repeated field replaces the
                  // earlier disks rather than adding to them.
                  ListDisks = new List<VMDisk>();
                  TList _list8 = iprot.ReadListBegin();
                  // The count comes from the list header, and each VMDisk must read exactly its
                  // own bytes for the next one to start in the right place.
                  for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                  {
                    VMDisk _elem10;
                    _elem10 = new VMDisk();
                    _elem10.Read(iprot);
                    ListDisks.Add(_elem10);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.I32) {
                IDataFormat = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // ReadFieldEnd runs after every field, skipped ones included, to keep the field framing
          // balanced.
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
        TStruct struc = new TStruct("VMBackupMachineDetail");
        oprot.WriteStructBegin(struc);
        // One TField is reused for all four fields, so each block resets Name, Type and ID before
        // writing.
        TField field = new TField();
        // Empty strings are still written; only null values or unset flags are left out.
        if (StrUuid != null && __isset.strUuid) {
          field.Name = "strUuid";
          field.Type = TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrUuid);
          oprot.WriteFieldEnd();
        }
        if (StrName != null && __isset.strName) {
          field.Name = "strName";
          field.Type = TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrName);
          oprot.WriteFieldEnd();
        }
        if (ListDisks != null && __isset.listDisks) {
          field.Name = "listDisks";
          field.Type = TType.List;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, ListDisks.Count));
            foreach (VMDisk _iter11 in ListDisks)
            {
              _iter11.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // No null test is possible for an int, so the flag alone decides whether field 4 is
        // written.
        if (__isset.iDataFormat) {
          field.Name = "iDataFormat";
          field.Type = TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(IDataFormat);
          oprot.WriteFieldEnd();
        }
        // Read's loop depends on this Stop marker to know that the struct has ended.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Prints only the assigned fields; with StrName set to "vm1" and IDataFormat set to 2, the
    /// result is "VMBackupMachineDetail(StrName: vm1, IDataFormat: 2)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VMBackupMachineDetail(");
      bool __first = true;
      if (StrUuid != null && __isset.strUuid) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrUuid: ");
        __sb.Append(StrUuid);
      }
      if (StrName != null && __isset.strName) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrName: ");
        __sb.Append(StrName);
      }
      if (ListDisks != null && __isset.listDisks) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("ListDisks: ");
        // The list's own ToString is used here, which for List<T> shows the type name rather than
        // the disks.
        __sb.Append(ListDisks);
      }
      if (__isset.iDataFormat) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("IDataFormat: ");
        __sb.Append(IDataFormat);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
