/*
 * Holds the settings for one virtual-machine backup run as a Thrift struct and converts them to
 * and from a Thrift protocol. Each property setter raises a matching flag in __isset. Write and
 * ToString include a field only when its flag is set and, for reference types, its value is not
 * null. Read walks the incoming fields by numeric ID, checks each wire type, and assigns through
 * the properties so the flags follow whatever was decoded. The IDs 1 to 14 tie Read and Write
 * together, and the nested DependePoint delegates to BackupPointItem's own Read and Write.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
namespace RPC
{
  namespace VM
  {

    /// <summary>
    /// Marked Serializable, so the backing fields and the __isset flags can also be persisted by
    /// .NET serialization, separately from the Thrift encoding below.
    /// </summary>
    [Serializable]
    public class VMBackupMachineExecItem : TBase
    {
      /// <summary>
      /// Backing fields for the properties below; assigning one directly skips the __isset flag, so
      /// Write and ToString would leave that value out even though it is stored.
      /// </summary>
      private string _strUuid;
      private string _strRealUuid;
      private List<string> _vecDiskUuids;
      /// <summary>
      /// Value-type fields default to 0 or false, so their presence is known only from the __isset
      /// flags, never from the value itself.
      /// </summary>
      private int _backupMode;
      /// <summary>
      /// Nested struct that is encoded as Thrift field 5; it stays null until it is assigned or
      /// decoded.
      /// </summary>
      private RPC.TASK.BackupPointItem _dependePoint;
      private string _strVCenterIP;
      private int _iVCenterPort;
      private string _strVCenterUserName;
      private string _strVCenterPassword;
      private string _strVHostIP;
      private string _strBackupFolder;
      private bool _bIsHost;
      private string _strVmName;
      private string _strMountPath;

      /// <summary>
      /// Every setter follows the same pattern: it stores the value and sets the flag, even when
      /// the value is null. No code in the class clears a flag; Write and ToString still skip the
      /// null reference.
      /// </summary>
      public string StrUuid
      {
        get
        {
          return _strUuid;
        }
        set
        {
          __isset.strUuid = true;
          this._strUuid = value;
        }
      }

      public string StrRealUuid
      {
        get
        {
          return _strRealUuid;
        }
        set
        {
          __isset.strRealUuid = true;
          this._strRealUuid = value;
        }
      }

      /// <summary>
      /// The list is kept by reference, so elements added to it after assignment still appear in
      /// the next Write without touching the flag.
      /// </summary>
      public List<string> VecDiskUuids
      {
        get
        {
          return _vecDiskUuids;
        }
        set
        {
          __isset.vecDiskUuids = true;
          this._vecDiskUuids = value;
        }
      }

      public int BackupMode
      {
        get
        {
          return _backupMode;
        }
        set
        {
          __isset.backupMode = true;
          this._backupMode = value;
        }
      }

      public RPC.TASK.BackupPointItem DependePoint
      {
        get
        {
          return _dependePoint;
        }
        set
        {
          __isset.dependePoint = true;
          this._dependePoint = value;
        }
      }

      public string StrVCenterIP
      {
        get
        {
          return _strVCenterIP;
        }
        set
        {
          __isset.strVCenterIP = true;
          this._strVCenterIP = value;
        }
      }

      /// <summary>
      /// Thrift i32, so the port travels as a signed 32-bit value; nothing here checks its range.
      /// </summary>
      public int IVCenterPort
      {
        get
        {
          return _iVCenterPort;
        }
        set
        {
          __isset.iVCenterPort = true;
          this._iVCenterPort = value;
        }
      }

      public string StrVCenterUserName
      {
        get
        {
          return _strVCenterUserName;
        }
        set
        {
          __isset.strVCenterUserName = true;
          this._strVCenterUserName = value;
        }
      }

      public string StrVCenterPassword
      {
        get
        {
          return _strVCenterPassword;
        }
        set
        {
          __isset.strVCenterPassword = true;
          this._strVCenterPassword = value;
        }
      }

      public string StrVHostIP
      {
        get
        {
          return _strVHostIP;
        }
        set
        {
          __isset.strVHostIP = true;
          this._strVHostIP = value;
        }
      }

      public string StrBackupFolder
      {
        get
        {
          return _strBackupFolder;
        }
        set
        {
          __isset.strBackupFolder = true;
          this._strBackupFolder = value;
        }
      }

      public bool BIsHost
      {
        get
        {
          return _bIsHost;
        }
        set
        {
          __isset.bIsHost = true;
          this._bIsHost = value;
        }
      }

      public string StrVmName
      {
        get
        {
          return _strVmName;
        }
        set
        {
          __isset.strVmName = true;
          this._strVmName = value;
        }
      }

      public string StrMountPath
      {
        get
        {
          return _strMountPath;
        }
        set
        {
          __isset.strMountPath = true;
          this._strMountPath = value;
        }
      }


      /// <summary>
      /// Public presence flags, one per field. Callers can clear a flag or replace the whole struct
      /// to keep a field out of Write without nulling it.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool strUuid;
        public bool strRealUuid;
        public bool vecDiskUuids;
        public bool backupMode;
        public bool dependePoint;
        public bool strVCenterIP;
        public bool iVCenterPort;
        public bool strVCenterUserName;
        public bool strVCenterPassword;
        public bool strVHostIP;
        public bool strBackupFolder;
        public bool bIsHost;
        public bool strVmName;
        public bool strMountPath;
      }

      /// <summary>
      /// A new instance has every flag false, so Write on it emits only the struct frame and the
      /// stop marker.
      /// </summary>
      public VMBackupMachineExecItem() {
      }

      /// <summary>
      /// Fills this instance from the protocol, field by field, until the stop marker. Fields
      /// absent from the input keep their current values and flags, so reading into a reused object
      /// can mix old and new data.
      /// </summary>
      public void Read (TProtocol iprot)
      {
        // Paired with the finally block: the depth counter is released even when decoding throws,
        // and nested DependePoint reads add their own level on top.
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          iprot.ReadStructBegin();
          while (true)
          {
            // Each header carries the field ID and wire type; a Stop type ends the struct and is
            // the only way out of the loop.
            field = iprot.ReadFieldBegin();
            if (field.Type == TType.Stop) { 
              break;
            }
            // Dispatch by ID rather than by name, because the binary and compact protocols do not
            // carry field names.
            switch (field.ID)
            {
              case 1:
                // A matching ID with an unexpected wire type is skipped, leaving the property and
                // its flag unchanged rather than failing the whole read.
                if (field.Type == TType.String) {
                  StrUuid = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 2:
                if (field.Type == TType.String) {
                  StrRealUuid = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 3:
                if (field.Type == TType.List) {
                  {
                    // Reading field 3 replaces any existing list. A wire count of 0 still yields
                    // an empty, non-null list with its flag set.
                    VecDiskUuids = new List<string>();
                    TList _list171 = iprot.ReadListBegin();
                    // The element count comes from the list header, so exactly that many strings
                    // are consumed before ReadListEnd.
                    for( int _i172 = 0; _i172 < _list171.Count; ++_i172)
                    {
                      string _elem173 = null;
                      _elem173 = iprot.ReadString();
                      VecDiskUuids.Add(_elem173);
                    }
                    iprot.ReadListEnd();
                  }
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 4:
                if (field.Type == TType.I32) {
                  BackupMode = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 5:
                if (field.Type == TType.Struct) {
                  // A fresh BackupPointItem is created on every read, so a previously held
                  // instance is never modified by decoding.
                  DependePoint = new RPC.TASK.BackupPointItem();
                  DependePoint.Read(iprot);
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 6:
                if (field.Type == TType.String) {
                  StrVCenterIP = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 7:
                if (field.Type == TType.I32) {
                  IVCenterPort = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 8:
                if (field.Type == TType.String) {
                  StrVCenterUserName = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 9:
                if (field.Type == TType.String) {
                  StrVCenterPassword = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 10:
                if (field.Type == TType.String) {
                  StrVHostIP = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 11:
                if (field.Type == TType.String) {
                  StrBackupFolder = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 12:
                if (field.Type == TType.Bool) {
                  BIsHost = iprot.ReadBool();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 13:
                if (field.Type == TType.String) {
                  StrVmName = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 14:
                if (field.Type == TType.String) {
                  StrMountPath = iprot.ReadString();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              // Unknown IDs are skipped whatever their type, so input that carries more fields
              // than these 14 still decodes.
              default: 
                TProtocolUtil.Skip(iprot, field.Type);
                break;
            }
            // ReadFieldEnd is called after every field, including skipped ones, to keep the
            // protocol's framing in step.
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }

      /// <summary>
      /// Emits every set field in ascending ID order, then the stop marker, inside a struct frame
      /// named after the class.
      /// </summary>
      public void Write(TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
          TStruct struc = new TStruct("VMBackupMachineExecItem");
          oprot.WriteStructBegin(struc);
          // One TField is reused; Name, Type and ID are overwritten before each WriteFieldBegin,
          // so all three must be set in every block.
          TField field = new TField();
          // Both tests are needed for reference types: the flag shows intent, and the null test
          // keeps a flagged but null value from being written.
          if (StrUuid != null && __isset.strUuid) {
            field.Name = "strUuid";
            field.Type = TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrUuid);
            oprot.WriteFieldEnd();
          }
          if (StrRealUuid != null && __isset.strRealUuid) {
            field.Name = "strRealUuid";
            field.Type = TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrRealUuid);
            oprot.WriteFieldEnd();
          }
          if (VecDiskUuids != null && __isset.vecDiskUuids) {
            field.Name = "vecDiskUuids";
            field.Type = TType.List;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            {
              // The header records the element type and the current Count, which the reader's loop
              // uses as its element count; for example, three UUIDs produce a String list header
              // of 3 followed by three strings.
              oprot.WriteListBegin(new TList(TType.String, VecDiskUuids.Count));
              foreach (string _iter174 in VecDiskUuids)
              {
                oprot.WriteString(_iter174);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
          }
          // Value types have no null state, so the flag alone decides; a BackupMode of 0 is still
          // written once it has been set.
          if (__isset.backupMode) {
            field.Name = "backupMode";
            field.Type = TType.I32;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(BackupMode);
            oprot.WriteFieldEnd();
          }
          if (DependePoint != null && __isset.dependePoint) {
            field.Name = "dependePoint";
            field.Type = TType.Struct;
            field.ID = 5;
            oprot.WriteFieldBegin(field);
            // The nested struct writes its own frame and stop marker inside this field.
            DependePoint.Write(oprot);
            oprot.WriteFieldEnd();
          }
          if (StrVCenterIP != null && __isset.strVCenterIP) {
            field.Name = "strVCenterIP";
            field.Type = TType.String;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrVCenterIP);
            oprot.WriteFieldEnd();
          }
          // Same flag-only rule as BackupMode: a port set to 0 is written.
          if (__isset.iVCenterPort) {
            field.Name = "iVCenterPort";
            field.Type = TType.I32;
            field.ID = 7;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(IVCenterPort);
            oprot.WriteFieldEnd();
          }
          if (StrVCenterUserName != null && __isset.strVCenterUserName) {
            field.Name = "strVCenterUserName";
            field.Type = TType.String;
            field.ID = 8;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrVCenterUserName);
            oprot.WriteFieldEnd();
          }
          if (StrVCenterPassword != null && __isset.strVCenterPassword) {
            field.Name = "strVCenterPassword";
            field.Type = TType.String;
            field.ID = 9;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrVCenterPassword);
            oprot.WriteFieldEnd();
          }
          if (StrVHostIP != null && __isset.strVHostIP) {
            field.Name = "strVHostIP";
            field.Type = TType.String;
            field.ID = 10;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrVHostIP);
            oprot.WriteFieldEnd();
          }
          if (StrBackupFolder != null && __isset.strBackupFolder) {
            field.Name = "strBackupFolder";
            field.Type = TType.String;
            field.ID = 11;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrBackupFolder);
            oprot.WriteFieldEnd();
          }
          // A flagged false is still written, so the receiver can tell an explicit false from an
          // absent field.
          if (__isset.bIsHost) {
            field.Name = "bIsHost";
            field.Type = TType.Bool;
            field.ID = 12;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(BIsHost);
            oprot.WriteFieldEnd();
          }
          if (StrVmName != null && __isset.strVmName) {
            field.Name = "strVmName";
            field.Type = TType.String;
            field.ID = 13;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrVmName);
            oprot.WriteFieldEnd();
          }
          if (StrMountPath != null && __isset.strMountPath) {
            field.Name = "strMountPath";
            field.Type = TType.String;
            field.ID = 14;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(StrMountPath);
            oprot.WriteFieldEnd();
          }
          // Without the stop marker, a reader's field loop, such as the one in Read, would have no
          // end point for this struct.
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally
        {
          // Released in finally so a failed write still restores the protocol's depth count.
          oprot.DecrementRecursionDepth();
        }
      }

      /// <summary>
      /// Builds a one-line summary such as "VMBackupMachineExecItem(StrUuid: a, BackupMode: 2)",
      /// listing fields under the same set-and-not-null rules that Write uses.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("VMBackupMachineExecItem(");
        // Tracks whether anything has been appended yet, so the separator goes only between
        // entries; an instance with no set fields prints "VMBackupMachineExecItem()".
        bool __first = true;
        if (StrUuid != null && __isset.strUuid) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrUuid: ");
          __sb.Append(StrUuid);
        }
        if (StrRealUuid != null && __isset.strRealUuid) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrRealUuid: ");
          __sb.Append(StrRealUuid);
        }
        if (VecDiskUuids != null && __isset.vecDiskUuids) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("VecDiskUuids: ");
          __sb.Append(VecDiskUuids);
        }
        if (__isset.backupMode) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("BackupMode: ");
          __sb.Append(BackupMode);
        }
        if (DependePoint != null && __isset.dependePoint) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("DependePoint: ");
          // Delegates to BackupPointItem.ToString, so the nested summary appears inline within
          // these parentheses.
          __sb.Append(DependePoint== null ? "<null>" : DependePoint.ToString());
        }
        if (StrVCenterIP != null && __isset.strVCenterIP) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrVCenterIP: ");
          __sb.Append(StrVCenterIP);
        }
        if (__isset.iVCenterPort) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("IVCenterPort: ");
          __sb.Append(IVCenterPort);
        }
        if (StrVCenterUserName != null && __isset.strVCenterUserName) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrVCenterUserName: ");
          __sb.Append(StrVCenterUserName);
        }
        if (StrVCenterPassword != null && __isset.strVCenterPassword) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrVCenterPassword: ");
          __sb.Append(StrVCenterPassword);
        }
        if (StrVHostIP != null && __isset.strVHostIP) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrVHostIP: ");
          __sb.Append(StrVHostIP);
        }
        if (StrBackupFolder != null && __isset.strBackupFolder) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrBackupFolder: ");
          __sb.Append(StrBackupFolder);
        }
        if (__isset.bIsHost) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("BIsHost: ");
          // StringBuilder renders a bool as "True" or "False".
          __sb.Append(BIsHost);
        }
        if (StrVmName != null && __isset.strVmName) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrVmName: ");
          __sb.Append(StrVmName);
        }
        if (StrMountPath != null && __isset.strMountPath) {
          if(!__first) { __sb.Append(", "); }
          __first = false;
          __sb.Append("StrMountPath: ");
          __sb.Append(StrMountPath);
        }
        // Closes the parentheses opened in the constructor call of the StringBuilder.
        __sb.Append(")");
        return __sb.ToString();
      }

    }
  }
}
