/*
 * Packs a set of parameters into a Thrift struct: vCenter connection details, a host address and
 * flag, a nested RPC.TASK.TaskStorage, and three folder paths. Property setters record presence in
 * __isset. Write and ToString emit only fields whose flag is set and, for reference types, whose
 * value is non-null. Read consumes fields by IDs 1 to 13, routes each one that has the expected
 * wire type through the setters, and skips the rest. The nested storage struct is read and written
 * by its own Read and Write while this struct's recursion level is counted.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace RPC.VM
{
  /// <summary>
  /// 虚拟机快速恢复删除参数
  /// </summary>
  [Serializable]
  public partial class VMFastRestoreDeleteParam : TBase
  {
    /// <summary>
    /// There are thirteen backing fields, one per wire ID from 1 to 13 in declaration order.
    /// Presence is tracked in __isset, not by null or zero.
    /// </summary>
    private string _strVCenterUuid;
    private string _strName;
    private string _strUuid;
    private string _strVCenterIP;
    /// <summary>
    /// The port defaults to 0 and is written only after it has been assigned, so a receiver can
    /// tell an omitted port from port 0.
    /// </summary>
    private int _iVCenterPort;
    private string _strVCenterUserName;
    private string _strVCenterPassword;
    private string _strVHostIP;
    /// <summary>
    /// Like the port, false is sent only when it was assigned. An unassigned BIsHost is absent from
    /// the wire rather than sent as false.
    /// </summary>
    private bool _bIsHost;
    /// <summary>
    /// This nested struct from another namespace is serialized inline as field 10 through its own
    /// Read and Write.
    /// </summary>
    private RPC.TASK.TaskStorage _backupStorage;
    private string _strBackupFolder;
    private string _strVMFolder;
    private string _strMountPath;

    public string StrVCenterUuid
    {
      get
      {
        return _strVCenterUuid;
      }
      set
      {
        __isset.strVCenterUuid = true;
        this._strVCenterUuid = value;
      }
    }

    /// <summary>
    /// 虚拟机名称
    /// </summary>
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

    /// <summary>
    /// 虚拟机uuid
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

    /// <summary>
    /// vcenter IP地址
    /// </summary>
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
    /// vcenter 端口号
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

    /// <summary>
    /// vcenter用户名
    /// </summary>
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

    /// <summary>
    /// vcenter密码
    /// </summary>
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

    /// <summary>
    /// 虚拟机主机地址
    /// </summary>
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

    /// <summary>
    /// 是否虚拟机主机
    /// </summary>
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

    public RPC.TASK.TaskStorage BackupStorage
    {
      get
      {
        return _backupStorage;
      }
      set
      {
        // Assigning null sets the flag, but Write and ToString skip this field while the reference
        // is null.
        __isset.backupStorage = true;
        this._backupStorage = value;
      }
    }

    /// <summary>
    /// 备份目录
    /// </summary>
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

    /// <summary>
    /// 恢复的虚拟机目录
    /// </summary>
    public string StrVMFolder
    {
      get
      {
        return _strVMFolder;
      }
      set
      {
        __isset.strVMFolder = true;
        this._strVMFolder = value;
      }
    }

    /// <summary>
    /// 挂载磁盘目录
    /// </summary>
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
    /// This is a public struct field, so flags can be set or cleared directly on the instance.
    /// Clearing one keeps its value but drops it from Write and ToString.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool strVCenterUuid;
      public bool strName;
      public bool strUuid;
      public bool strVCenterIP;
      public bool iVCenterPort;
      public bool strVCenterUserName;
      public bool strVCenterPassword;
      public bool strVHostIP;
      public bool bIsHost;
      public bool backupStorage;
      public bool strBackupFolder;
      public bool strVMFolder;
      public bool strMountPath;
    }

    /// <summary>
    /// Leaves every field unset. Only properties assigned afterwards reach Write.
    /// </summary>
    public VMFastRestoreDeleteParam()
    {
    }

    /// <summary>
    /// Consumes fields until Stop and accepts them in any order. Only fields present in the stream
    /// are assigned, so an instance reused for a second read keeps values from the first read that
    /// the second one omits.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // Balanced by the decrement in finally. The nested BackupStorage.Read call runs while this
      // level is still counted.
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
              // Each case checks the wire type before reading. A mismatch is skipped so the stream
              // stays aligned instead of being read as the wrong type.
              if (field.Type == TType.String)
              {
                StrVCenterUuid = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.String)
              {
                StrName = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String)
              {
                StrUuid = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.String)
              {
                StrVCenterIP = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.I32)
              {
                IVCenterPort = iprot.ReadI32();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.String)
              {
                StrVCenterUserName = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.String)
              {
                StrVCenterPassword = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.String)
              {
                StrVHostIP = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              // Bool arrives as its own wire type. Any other type under ID 9 leaves BIsHost and
              // its flag unchanged.
              if (field.Type == TType.Bool)
              {
                BIsHost = iprot.ReadBool();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.Struct)
              {
                // A fresh TaskStorage is assigned through the setter before its own Read fills it.
                // This replaces any earlier instance rather than merging into it.
                BackupStorage = new RPC.TASK.TaskStorage();
                BackupStorage.Read(iprot);
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.String)
              {
                StrBackupFolder = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == TType.String)
              {
                StrVMFolder = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 13:
              if (field.Type == TType.String)
              {
                StrMountPath = iprot.ReadString();
              }
              else
              {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // IDs outside 1 to 13 are skipped in full, so a peer that sends additional fields can
            // still be read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // ReadFieldEnd runs after both read and skipped fields, which keeps begin and end calls
          // paired for every field.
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
    /// Writes the present fields in ID order and ends with WriteFieldStop, the marker that Read's
    /// loop waits for.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("VMFastRestoreDeleteParam");
        oprot.WriteStructBegin(struc);
        // This TField is reused. Every block sets Name, Type and ID before WriteFieldBegin, so any
        // new field must set all three.
        TField field = new TField();
        if (StrVCenterUuid != null && __isset.strVCenterUuid) {
          field.Name = "strVCenterUuid";
          field.Type = TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVCenterUuid);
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
        if (StrUuid != null && __isset.strUuid) {
          field.Name = "strUuid";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrUuid);
          oprot.WriteFieldEnd();
        }
        if (StrVCenterIP != null && __isset.strVCenterIP) {
          field.Name = "strVCenterIP";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVCenterIP);
          oprot.WriteFieldEnd();
        }
        // Value-type fields have no null test, so only the flag decides whether they are written.
        if (__isset.iVCenterPort) {
          field.Name = "iVCenterPort";
          field.Type = TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(IVCenterPort);
          oprot.WriteFieldEnd();
        }
        if (StrVCenterUserName != null && __isset.strVCenterUserName) {
          field.Name = "strVCenterUserName";
          field.Type = TType.String;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVCenterUserName);
          oprot.WriteFieldEnd();
        }
        if (StrVCenterPassword != null && __isset.strVCenterPassword) {
          field.Name = "strVCenterPassword";
          field.Type = TType.String;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVCenterPassword);
          oprot.WriteFieldEnd();
        }
        if (StrVHostIP != null && __isset.strVHostIP) {
          field.Name = "strVHostIP";
          field.Type = TType.String;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVHostIP);
          oprot.WriteFieldEnd();
        }
        if (__isset.bIsHost) {
          field.Name = "bIsHost";
          field.Type = TType.Bool;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(BIsHost);
          oprot.WriteFieldEnd();
        }
        // The nested struct writes its own fields between this field's begin and end markers.
        if (BackupStorage != null && __isset.backupStorage) {
          field.Name = "backupStorage";
          field.Type = TType.Struct;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          BackupStorage.Write(oprot);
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
        if (StrVMFolder != null && __isset.strVMFolder) {
          field.Name = "strVMFolder";
          field.Type = TType.String;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrVMFolder);
          oprot.WriteFieldEnd();
        }
        if (StrMountPath != null && __isset.strMountPath) {
          field.Name = "strMountPath";
          field.Type = TType.String;
          field.ID = 13;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(StrMountPath);
          oprot.WriteFieldEnd();
        }
        // The stop marker is written even when no field is set. An empty instance therefore
        // serializes as just this marker and reads back with every flag false.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Lists the present fields separated by ", ". For example, with only StrName "vm1" and
      // IVCenterPort 443 set, it yields "VMFastRestoreDeleteParam(StrName: vm1, IVCenterPort:
      // 443)".
      StringBuilder __sb = new StringBuilder("VMFastRestoreDeleteParam(");
      bool __first = true;
      if (StrVCenterUuid != null && __isset.strVCenterUuid) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrVCenterUuid: ");
        __sb.Append(StrVCenterUuid);
      }
      if (StrName != null && __isset.strName) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrName: ");
        __sb.Append(StrName);
      }
      if (StrUuid != null && __isset.strUuid) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrUuid: ");
        __sb.Append(StrUuid);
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
        // The password value is replaced by a fixed mask, so the text shows only that a password
        // was set, not its content.
        __sb.Append("******");
      }
      if (StrVHostIP != null && __isset.strVHostIP) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrVHostIP: ");
        __sb.Append(StrVHostIP);
      }
      if (__isset.bIsHost) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("BIsHost: ");
        __sb.Append(BIsHost);
      }
      if (BackupStorage != null && __isset.backupStorage) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("BackupStorage: ");
        // BackupStorage is already known to be non-null here, so its text comes from its own
        // ToString.
        __sb.Append(BackupStorage== null ? "<null>" : BackupStorage.ToString());
      }
      if (StrBackupFolder != null && __isset.strBackupFolder) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrBackupFolder: ");
        __sb.Append(StrBackupFolder);
      }
      if (StrVMFolder != null && __isset.strVMFolder) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrVMFolder: ");
        __sb.Append(StrVMFolder);
      }
      if (StrMountPath != null && __isset.strMountPath) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("StrMountPath: ");
        __sb.Append(StrMountPath);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
