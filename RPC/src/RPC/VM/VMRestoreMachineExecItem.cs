/*
 * Describes one machine to restore as a Thrift struct of seventeen fields: the source machine (IDs
 * 1 to 3), a backup time and mode (4 to 6), a list of BackupPointItem (7), where the backup is
 * kept (8, 9), a new-machine flag (10) and the target location and sizing (11 to 17). Every setter
 * flags its field in __isset; Read fills fields through those setters, and Write and ToString go
 * over flagged fields only. BackupPointItem and TaskStorage come from RPC.TASK and read and write
 * themselves, adding nesting levels to the protocol's recursion count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;
using RPC.TASK;

namespace RPC.VM
{
  /// <summary>
  /// One machine to restore: the chosen point (IBackuptime, StrBackuptime, IBackupMode), the points before it, and the target.
  /// </summary>
  [Serializable]
  public partial class VMRestoreMachineExecItem : TBase
  {
    /// <summary>
    /// StrSrcUuid and StrSrcRealUuid are separate fields with separate flags; nothing here derives
    /// one from the other.
    /// </summary>
    private string _strSrcUuid;
    private string _strSrcRealUuid;
    private string _strSrcName;
    /// <summary>
    /// The backup time travels as an I32 in field 4 and as a string in field 5; Read and Write
    /// handle them independently, so either can be present without the other.
    /// </summary>
    private int _iBackuptime;
    private string _strBackuptime;
    private int _iBackupMode;
    private List<BackupPointItem> _pointList;
    /// <summary>
    /// A single nested struct, not a list; it travels with field type Struct.
    /// </summary>
    private TaskStorage _backupStorage;
    private string _strBackupFolder;
    /// <summary>
    /// A bool is value-typed, so BIsNew is sent whenever its flag is up, false included.
    /// </summary>
    private bool _bIsNew;
    private string _strTargetVCenterIP;
    private string _strTargetVCenterUserName;
    private string _strTargetVCenterPassword;
    private string _strTargetStorage;
    private string _strTargetName;
    /// <summary>
    /// Value-typed like the backup time and mode: sent when flagged, whatever the number.
    /// </summary>
    private int _iTargetCpuCore;
    private int _iTargetMemorySize;
    public string StrSrcUuid { get { return _strSrcUuid; } set { __isset.strSrcUuid = true; this._strSrcUuid = value; } }
    public string StrSrcRealUuid { get { return _strSrcRealUuid; } set { __isset.strSrcRealUuid = true; this._strSrcRealUuid = value; } }
    public string StrSrcName { get { return _strSrcName; } set { __isset.strSrcName = true; this._strSrcName = value; } }
    public int IBackuptime { get { return _iBackuptime; } set { __isset.iBackuptime = true; this._iBackuptime = value; } }
    public string StrBackuptime { get { return _strBackuptime; } set { __isset.strBackuptime = true; this._strBackuptime = value; } }
    public int IBackupMode { get { return _iBackupMode; } set { __isset.iBackupMode = true; this._iBackupMode = value; } }
    public List<BackupPointItem> PointList { get { return _pointList; } set { __isset.pointList = true; this._pointList = value; } }
    public TaskStorage BackupStorage { get { return _backupStorage; } set { __isset.backupStorage = true; this._backupStorage = value; } }
    public string StrBackupFolder { get { return _strBackupFolder; } set { __isset.strBackupFolder = true; this._strBackupFolder = value; } }
    public bool BIsNew { get { return _bIsNew; } set { __isset.bIsNew = true; this._bIsNew = value; } }
    public string StrTargetVCenterIP { get { return _strTargetVCenterIP; } set { __isset.strTargetVCenterIP = true; this._strTargetVCenterIP = value; } }
    public string StrTargetVCenterUserName { get { return _strTargetVCenterUserName; } set { __isset.strTargetVCenterUserName = true; this._strTargetVCenterUserName = value; } }
    public string StrTargetVCenterPassword { get { return _strTargetVCenterPassword; } set { __isset.strTargetVCenterPassword = true; this._strTargetVCenterPassword = value; } }
    public string StrTargetStorage { get { return _strTargetStorage; } set { __isset.strTargetStorage = true; this._strTargetStorage = value; } }
    public string StrTargetName { get { return _strTargetName; } set { __isset.strTargetName = true; this._strTargetName = value; } }
    public int ITargetCpuCore { get { return _iTargetCpuCore; } set { __isset.iTargetCpuCore = true; this._iTargetCpuCore = value; } }
    public int ITargetMemorySize { get { return _iTargetMemorySize; } set { __isset.iTargetMemorySize = true; this._iTargetMemorySize = value; } }
    /// <summary>
    /// All flags start false, so a new item with nothing assigned writes an empty struct; clearing
    /// a flag in place keeps that field out of Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset { public bool strSrcUuid, strSrcRealUuid, strSrcName, iBackuptime, strBackuptime, iBackupMode, pointList, backupStorage, strBackupFolder, bIsNew, strTargetVCenterIP, strTargetVCenterUserName, strTargetVCenterPassword, strTargetStorage, strTargetName, iTargetCpuCore, iTargetMemorySize; }

    /// <summary>
    /// Reads fields in whatever order they arrive, matching ID and type together; e.g. field 10
    /// must come as Bool and field 8 as Struct, or it is skipped and the property keeps its earlier
    /// value.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // Raises the nesting counter for this item; the points and storage read below each go one
      // level deeper, and finally lowers it even if a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
        {
          if (field.ID == 1 && field.Type == TType.String) StrSrcUuid = iprot.ReadString();
          else if (field.ID == 2 && field.Type == TType.String) StrSrcRealUuid = iprot.ReadString();
          else if (field.ID == 3 && field.Type == TType.String) StrSrcName = iprot.ReadString();
          else if (field.ID == 4 && field.Type == TType.I32) IBackuptime = iprot.ReadI32();
          else if (field.ID == 5 && field.Type == TType.String) StrBackuptime = iprot.ReadString();
          else if (field.ID == 6 && field.Type == TType.I32) IBackupMode = iprot.ReadI32();
          else if (field.ID == 7 && field.Type == TType.List)
          {
            // A new list replaces any earlier point list; the header count decides how many
            // BackupPointItem structs follow, and 0 leaves an empty, flagged list.
            PointList = new List<BackupPointItem>();
            TList _list21 = iprot.ReadListBegin();
            for( int _i22 = 0; _i22 < _list21.Count; ++_i22)
            {
              BackupPointItem _elem23;
              _elem23 = new BackupPointItem();
              // Each point consumes its own struct up to its stop marker.
              _elem23.Read(iprot);
              PointList.Add(_elem23);
            }
            iprot.ReadListEnd();
          }
          else if (field.ID == 8 && field.Type == TType.Struct)
          {
            // A repeated field 8 replaces the earlier storage with a freshly read one.
            BackupStorage = new TaskStorage();
            BackupStorage.Read(iprot);
          }
          else if (field.ID == 9 && field.Type == TType.String) StrBackupFolder = iprot.ReadString();
          else if (field.ID == 10 && field.Type == TType.Bool) BIsNew = iprot.ReadBool();
          else if (field.ID == 11 && field.Type == TType.String) StrTargetVCenterIP = iprot.ReadString();
          else if (field.ID == 12 && field.Type == TType.String) StrTargetVCenterUserName = iprot.ReadString();
          else if (field.ID == 13 && field.Type == TType.String) StrTargetVCenterPassword = iprot.ReadString();
          else if (field.ID == 14 && field.Type == TType.String) StrTargetStorage = iprot.ReadString();
          else if (field.ID == 15 && field.Type == TType.String) StrTargetName = iprot.ReadString();
          else if (field.ID == 16 && field.Type == TType.I32) ITargetCpuCore = iprot.ReadI32();
          else if (field.ID == 17 && field.Type == TType.I32) ITargetMemorySize = iprot.ReadI32();
          else TProtocolUtil.Skip(iprot, field.Type);
          // Closes every field, skipped ones included, so the protocol's framing stays in step.
          iprot.ReadFieldEnd();
        }
        // Fields absent from the input keep the values and flags the object held before Read.
        iprot.ReadStructEnd();
      }
      finally { iprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// Emits flagged fields in ascending ID order, 1 to 17, then the stop marker; reference-typed
    /// fields also need a non-null value, value-typed ones only the flag.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("VMRestoreMachineExecItem"));
        if (StrSrcUuid != null && __isset.strSrcUuid) { oprot.WriteFieldBegin(new TField("strSrcUuid", TType.String, 1)); oprot.WriteString(StrSrcUuid); oprot.WriteFieldEnd(); }
        if (StrSrcRealUuid != null && __isset.strSrcRealUuid) { oprot.WriteFieldBegin(new TField("strSrcRealUuid", TType.String, 2)); oprot.WriteString(StrSrcRealUuid); oprot.WriteFieldEnd(); }
        if (StrSrcName != null && __isset.strSrcName) { oprot.WriteFieldBegin(new TField("strSrcName", TType.String, 3)); oprot.WriteString(StrSrcName); oprot.WriteFieldEnd(); }
        // Sent whenever flagged, so an assigned 0 goes out while an unassigned 0 does not; the
        // same holds for IBackupMode below.
        if (__isset.iBackuptime) { oprot.WriteFieldBegin(new TField("iBackuptime", TType.I32, 4)); oprot.WriteI32(IBackuptime); oprot.WriteFieldEnd(); }
        if (StrBackuptime != null && __isset.strBackuptime) { oprot.WriteFieldBegin(new TField("strBackuptime", TType.String, 5)); oprot.WriteString(StrBackuptime); oprot.WriteFieldEnd(); }
        if (__isset.iBackupMode) { oprot.WriteFieldBegin(new TField("iBackupMode", TType.I32, 6)); oprot.WriteI32(IBackupMode); oprot.WriteFieldEnd(); }
        if (PointList != null && __isset.pointList)
        {
          oprot.WriteFieldBegin(new TField("pointList", TType.List, 7));
          // The header records the element type and PointList.Count; every element must be
          // non-null because its Write is called directly.
          oprot.WriteListBegin(new TList(TType.Struct, PointList.Count));
          foreach (BackupPointItem _iter24 in PointList)
          {
            _iter24.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        // The storage writes its own fields and stop marker between this field's begin and end.
        if (BackupStorage != null && __isset.backupStorage) { oprot.WriteFieldBegin(new TField("backupStorage", TType.Struct, 8)); BackupStorage.Write(oprot); oprot.WriteFieldEnd(); }
        if (StrBackupFolder != null && __isset.strBackupFolder) { oprot.WriteFieldBegin(new TField("strBackupFolder", TType.String, 9)); oprot.WriteString(StrBackupFolder); oprot.WriteFieldEnd(); }
        // Written when flagged even if false, so the reader can tell an explicit false from a
        // missing field.
        if (__isset.bIsNew) { oprot.WriteFieldBegin(new TField("bIsNew", TType.Bool, 10)); oprot.WriteBool(BIsNew); oprot.WriteFieldEnd(); }
        if (StrTargetVCenterIP != null && __isset.strTargetVCenterIP) { oprot.WriteFieldBegin(new TField("strTargetVCenterIP", TType.String, 11)); oprot.WriteString(StrTargetVCenterIP); oprot.WriteFieldEnd(); }
        if (StrTargetVCenterUserName != null && __isset.strTargetVCenterUserName) { oprot.WriteFieldBegin(new TField("strTargetVCenterUserName", TType.String, 12)); oprot.WriteString(StrTargetVCenterUserName); oprot.WriteFieldEnd(); }
        if (StrTargetVCenterPassword != null && __isset.strTargetVCenterPassword) { oprot.WriteFieldBegin(new TField("strTargetVCenterPassword", TType.String, 13)); oprot.WriteString(StrTargetVCenterPassword); oprot.WriteFieldEnd(); }
        if (StrTargetStorage != null && __isset.strTargetStorage) { oprot.WriteFieldBegin(new TField("strTargetStorage", TType.String, 14)); oprot.WriteString(StrTargetStorage); oprot.WriteFieldEnd(); }
        if (StrTargetName != null && __isset.strTargetName) { oprot.WriteFieldBegin(new TField("strTargetName", TType.String, 15)); oprot.WriteString(StrTargetName); oprot.WriteFieldEnd(); }
        // Target CPU core and memory size go out when flagged, zero included.
        if (__isset.iTargetCpuCore) { oprot.WriteFieldBegin(new TField("iTargetCpuCore", TType.I32, 16)); oprot.WriteI32(ITargetCpuCore); oprot.WriteFieldEnd(); }
        if (__isset.iTargetMemorySize) { oprot.WriteFieldBegin(new TField("iTargetMemorySize", TType.I32, 17)); oprot.WriteI32(ITargetMemorySize); oprot.WriteFieldEnd(); }
        // Ends the struct for the reader's field loop; the list in VMRestoreExecParam then moves
        // on to the next item.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally { oprot.DecrementRecursionDepth(); }
    }

    /// <summary>
    /// An item with only StrSrcName = "vm1", IBackuptime = 0 and BIsNew = true assigned prints
    /// VMRestoreMachineExecItem(StrSrcName: vm1, IBackuptime: 0, BIsNew: True), since Append(bool)
    /// writes True with a capital T.
    /// </summary>
    public override string ToString()
    {
      StringBuilder __sb = new StringBuilder("VMRestoreMachineExecItem(");
      bool __first = true;
      if (StrSrcUuid != null && __isset.strSrcUuid) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrSrcUuid: ").Append(StrSrcUuid); }
      if (StrSrcRealUuid != null && __isset.strSrcRealUuid) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrSrcRealUuid: ").Append(StrSrcRealUuid); }
      if (StrSrcName != null && __isset.strSrcName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrSrcName: ").Append(StrSrcName); }
      if (__isset.iBackuptime) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IBackuptime: ").Append(IBackuptime); }
      if (StrBackuptime != null && __isset.strBackuptime) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrBackuptime: ").Append(StrBackuptime); }
      if (__isset.iBackupMode) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("IBackupMode: ").Append(IBackupMode); }
      // The point list prints as its type name; BackupStorage is appended through its own
      // ToString.
      if (PointList != null && __isset.pointList) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("PointList: ").Append(PointList); }
      if (BackupStorage != null && __isset.backupStorage) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("BackupStorage: ").Append(BackupStorage); }
      if (StrBackupFolder != null && __isset.strBackupFolder) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrBackupFolder: ").Append(StrBackupFolder); }
      if (__isset.bIsNew) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("BIsNew: ").Append(BIsNew); }
      if (StrTargetVCenterIP != null && __isset.strTargetVCenterIP) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrTargetVCenterIP: ").Append(StrTargetVCenterIP); }
      if (StrTargetVCenterUserName != null && __isset.strTargetVCenterUserName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrTargetVCenterUserName: ").Append(StrTargetVCenterUserName); }
      if (StrTargetVCenterPassword != null && __isset.strTargetVCenterPassword) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrTargetVCenterPassword: ").Append(StrTargetVCenterPassword); }
      if (StrTargetStorage != null && __isset.strTargetStorage) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrTargetStorage: ").Append(StrTargetStorage); }
      if (StrTargetName != null && __isset.strTargetName) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("StrTargetName: ").Append(StrTargetName); }
      if (__isset.iTargetCpuCore) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ITargetCpuCore: ").Append(ITargetCpuCore); }
      if (__isset.iTargetMemorySize) { if (!__first) { __sb.Append(", "); } __first = false; __sb.Append("ITargetMemorySize: ").Append(ITargetMemorySize); }
      return __sb.Append(")").ToString();
    }
  }
}
