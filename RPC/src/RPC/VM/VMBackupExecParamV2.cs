/*
 * Carries the parameters for a backup run over a set of virtual machines: a time as both an
 * integer and a string, the machines to back up, storage and option structs, and a task version.
 * It converts them to and from the Thrift wire format. Setters mark a per-field flag in __isset,
 * and Write and ToString emit only the flagged fields. Read loops over incoming fields by ID until
 * a Stop marker and passes nested list items and structs to their own Read methods. Write sends
 * fields 1 to 6 in order and ends with the Stop marker.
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
  /// The field IDs and wire types match VMBackupExecParam's; only the name given to TStruct and the
  /// ToString prefix differ.
  /// </summary>
  [Serializable]
  public class VMBackupExecParamV2 : TBase
  {
    /// <summary>
    /// Integer fields have no null state, so whether they are sent depends only on their __isset
    /// flag.
    /// </summary>
    private int _iBackuptime;
    /// <summary>
    /// Kept by reference; Read assigns a freshly built list, and a caller's later changes to a list
    /// it assigned are seen by Write.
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
        // Setting the flag on every assignment means writing 0 explicitly is different from never
        // assigning: only the first sends field 1.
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
        // Assigning null still raises the flag; the null checks in Write and ToString are what
        // keep such a field out of the output.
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
    /// All flags are false after construction; only the property setters set them to true, and
    /// nothing in this class clears them.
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
    /// With no flags set, Write on a new instance produces only the struct framing and the Stop
    /// marker.
    /// </summary>
    public VMBackupExecParamV2()
    {
    }

    public void Read (TProtocol iprot)
    {
      // The matching decrement sits in finally, so an exception during reading still leaves the
      // protocol's depth count correct.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        // Fields may arrive in any order; the loop stops only at a Stop field.
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          // Each case checks the wire type before reading, so a mismatched type is skipped and
          // leaves the property and flag unchanged.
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
                  // Each occurrence of field 2 starts a new list, so a repeated field replaces the
                  // earlier list rather than adding to it.
                  BackupVMs = new List<VMBackupMachineExecItem>();
                  TList _list4 = iprot.ReadListBegin();
                  // The header's count sets the number of iterations; each element's Read must
                  // consume exactly its own bytes for the next to line up.
                  for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                  {
                    VMBackupMachineExecItem _elem6;
                    _elem6 = new VMBackupMachineExecItem();
                    _elem6.Read(iprot);
                    BackupVMs.Add(_elem6);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                // The new TaskStorage is assigned before its Read runs, so a failure partway
                // leaves a partly filled object in place with its flag set.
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
            // Skipping unrecognised IDs lets this reader accept input that carries fields it does
            // not know.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Called for every field, including skipped ones, to keep the field framing balanced.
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
        // Only the struct name here differs from VMBackupExecParam's Write.
        TStruct struc = new TStruct("VMBackupExecParamV2");
        oprot.WriteStructBegin(struc);
        // The same TField is reused for every field, so each block must set Name, Type and ID
        // before WriteFieldBegin.
        TField field = new TField();
        if (__isset.iBackuptime) {
          field.Name = "iBackuptime";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(IBackuptime);
          oprot.WriteFieldEnd();
        }
        // Needs both a non-null list and a set flag; an empty list still writes a header with
        // count 0.
        if (BackupVMs != null && __isset.backupVMs) {
          field.Name = "backupVMs";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The element count is captured up front, so the list must not be modified while it is
            // being written.
            oprot.WriteListBegin(new TList(TType.Struct, BackupVMs.Count));
            foreach (VMBackupMachineExecItem _iter7 in BackupVMs)
            {
              _iter7.Write(oprot);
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
        // Read's loop ends at this marker; without it the reader would keep expecting fields.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only the assigned fields; with IBackuptime set to 5 and StrBackuptime set to "x", the
    /// result is "VMBackupExecParamV2(IBackuptime: 5, StrBackuptime: x)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("VMBackupExecParamV2(");
      // __first keeps a separator from appearing before the first printed field.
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
        // StringBuilder.Append uses the list's own ToString, which for List<T> yields its type
        // name, not its elements.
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
