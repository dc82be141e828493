/*
 * Holds the parameters for a backup run over a set of virtual machines and converts them to and
 * from the Thrift wire format. Each property setter records in __isset that its field was
 * assigned, and Write and ToString read those flags so that only assigned fields are emitted or
 * printed. Read walks the incoming fields by ID until it meets a Stop marker, fills properties
 * through their setters, and hands nested list items and structs to their own Read methods. Write
 * emits fields in ID order from 1 to 6 and closes with the Stop marker that Read depends on. No
 * method checks the values themselves.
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
  /// Implementing TBase lets the Thrift runtime read and write this as a struct; the nested Isset
  /// struct is also marked [Serializable], so the flags travel with .NET binary serialization.
  /// </summary>
  [Serializable]
  public class VMBackupExecParam : TBase
  {
    /// <summary>
    /// A value left at its default, such as 0 here, is not sent unless its setter ran, because
    /// Write tests the __isset flag and not the value.
    /// </summary>
    private int _iBackuptime;
    /// <summary>
    /// The list is stored by reference exactly as given; Read replaces it with a new list whenever
    /// field 2 arrives.
    /// </summary>
    private List<VMBackupMachineExecItem> _backupVMs;
    private global::RPC.TASK.TaskStorage _backupStorage;
    private global::RPC.TASK.TaskOption _backupOptions;
    private string _strBackuptime;
    private int _taskVersion;

    public int IBackuptime
    {
      get
      {
        return _iBackuptime;
      }
      set
      {
        // The flag is set whatever the value, so assigning 0 still makes Write send field 1 with
        // the value 0.
        __isset.iBackuptime = true;
        this._iBackuptime = value;
      }
    }

    public List<VMBackupMachineExecItem> BackupVMs
    {
      get
      {
        return _backupVMs;
      }
      set
      {
        // The flag is set even when null is assigned; Write and ToString still skip the field
        // because they test for null too.
        __isset.backupVMs = true;
        this._backupVMs = value;
      }
    }

    public global::RPC.TASK.TaskStorage BackupStorage
    {
      get
      {
        return _backupStorage;
      }
      set
      {
        __isset.backupStorage = true;
        this._backupStorage = value;
      }
    }

    public global::RPC.TASK.TaskOption BackupOptions
    {
      get
      {
        return _backupOptions;
      }
      set
      {
        __isset.backupOptions = true;
        this._backupOptions = value;
      }
    }

    public string StrBackuptime
    {
      get
      {
        return _strBackuptime;
      }
      set
      {
        __isset.strBackuptime = true;
        this._strBackuptime = value;
      }
    }

    public int TaskVersion
    {
      get
      {
        return _taskVersion;
      }
      set
      {
        __isset.taskVersion = true;
        this._taskVersion = value;
      }
    }


    /// <summary>
    /// Holds one flag per field, all false on construction; only the setters turn them on and
    /// nothing here turns them off, so clearing a field means resetting its flag on this public
    /// field directly.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool iBackuptime;
      public bool backupVMs;
      public bool backupStorage;
      public bool backupOptions;
      public bool strBackuptime;
      public bool taskVersion;
    }

    /// <summary>
    /// Every flag starts false, so writing a new instance produces an empty struct holding only the
    /// Stop marker.
    /// </summary>
    public VMBackupExecParam()
    {
    }

    public void Read (TProtocol iprot)
    {
      // This increment is paired with the decrement in the finally block, so the protocol's
      // nesting count is restored even when reading throws.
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
          // A known ID whose wire type differs from the expected one is skipped, leaving that
          // property and its flag unchanged; unknown IDs reach the default case and are skipped
          // the same way.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                IBackuptime = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list is built each time field 2 appears, so a second occurrence replaces
                  // the first list instead of extending it.
                  BackupVMs = new List<VMBackupMachineExecItem>();
                  TList _list0 = iprot.ReadListBegin();
                  // The element count comes from the list header, and each new
                  // VMBackupMachineExecItem reads its own bytes before the next element starts.
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    VMBackupMachineExecItem _elem2;
                    _elem2 = new VMBackupMachineExecItem();
                    _elem2.Read(iprot);
                    BackupVMs.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                // The struct is assigned before it is filled, so if its Read throws, BackupStorage
                // keeps a partly read object and its flag stays set.
                BackupStorage = new global::RPC.TASK.TaskStorage();
                BackupStorage.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                BackupOptions = new global::RPC.TASK.TaskOption();
                BackupOptions.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.String) {
                StrBackuptime = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.I32) {
                TaskVersion = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // ReadFieldEnd is called after every field, skipped ones included, which keeps the
          // protocol's field framing balanced.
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
        TStruct struc = new TStruct("VMBackupExecParam");
        oprot.WriteStructBegin(struc);
        // A single TField is reused; each block sets Name, Type and ID again before
        // WriteFieldBegin, so those three assignments belong together.
        TField field = new TField();
        if (__isset.iBackuptime) {
          field.Name = "iBackuptime";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(IBackuptime);
          oprot.WriteFieldEnd();
        }
        // A reference field is written only when it is non-null and its flag is set; an empty list
        // still produces a list header with count 0.
        if (BackupVMs != null && __isset.backupVMs) {
          field.Name = "backupVMs";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The count is taken before the loop runs, so the list must not change size while it
            // is being written.
            oprot.WriteListBegin(new TList(TType.Struct, BackupVMs.Count));
            foreach (VMBackupMachineExecItem _iter3 in BackupVMs)
            {
              _iter3.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (BackupStorage != null && __isset.backupStorage) {
          field.Name = "backupStorage";
          field.Type = TType.Struct;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          BackupStorage.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (BackupOptions != null && __isset.backupOptions) {
          field.Name = "backupOptions";
          field.Type = TType.Struct;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          BackupOptions.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (StrBackuptime != null && __isset.strBackuptime) {
          field.Name = "strBackuptime";
          field.Type = TType.String;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrBackuptime);
          oprot.WriteFieldEnd();
        }
        if (__isset.taskVersion) {
          field.Name = "taskVersion";
          field.Type = TType.I32;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(TaskVersion);
          oprot.WriteFieldEnd();
        }
        // This Stop marker ends the loop in Read; without it a reader would go on looking for more
        // fields.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds a one-line summary of the assigned fields only; for example, with IBackuptime set to
    /// 5 and TaskVersion set to 2 the result is "VMBackupExecParam(IBackuptime: 5, TaskVersion:
    /// 2)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VMBackupExecParam(");
      // __first suppresses the separator before the first printed field, so commas appear only
      // between entries.
      bool __first = true;
      if (__isset.iBackuptime) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("IBackuptime: ");
        __sb.Append(IBackuptime);
      }
      if (BackupVMs != null && __isset.backupVMs) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("BackupVMs: ");
        // The list is appended through its own ToString, which for List<T> gives the type name
        // rather than the items.
        __sb.Append(BackupVMs);
      }
      if (BackupStorage != null && __isset.backupStorage) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("BackupStorage: ");
        __sb.Append(BackupStorage== null ? "<null>" : BackupStorage.ToString());
      }
      if (BackupOptions != null && __isset.backupOptions) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("BackupOptions: ");
        __sb.Append(BackupOptions== null ? "<null>" : BackupOptions.ToString());
      }
      if (StrBackuptime != null && __isset.strBackuptime) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrBackuptime: ");
        __sb.Append(StrBackuptime);
      }
      if (__isset.taskVersion) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("TaskVersion: ");
        __sb.Append(TaskVersion);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
