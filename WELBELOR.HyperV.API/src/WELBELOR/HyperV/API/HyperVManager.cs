using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using NetConnClr;
using WELBELOR.HyperV.Common;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// One Hyper-V host: every query and action is a PowerShell command of the Hyper-V module (or
    /// a CIM class) run through PSHelper, in-process when the host is "localhost". It hands out
    /// the backup engines and passes their notices on, with the host and task set.
    /// </summary>
    public class HyperVManager
    {
        /// <summary>The fields of a checkpoint as PSSnapShot reads them.</summary>
        internal static readonly string SnapshotFields = Row("string Id, string Name, datetime CreationTime");

        private static readonly string VmFields = "string Id, string Name, string State, string ConfigurationLocation, string SnapshotFileLocation, int Generation, " +
            "long MemoryAssigned, long MemoryMaximum, long MemoryStartup, int ProcessorCount";

        /// <summary>Notices of the engines this manager handed out.</summary>
        public event EventHandler<ExportNoticeEvent> OperationNotice;

        public string IpAddress { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public WSManConnectionInfo Connect { get; private set; }

        /// <summary>True when the host is this machine, whose files are then read directly.</summary>
        public bool IsLocal
        {
            get { return string.Equals(IpAddress, "localhost", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>A value put into a single-quoted PowerShell string.</summary>
        public static string Escape(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Connects to the host with the account and checks that it answers. The port is not
        /// used: PSHelper reaches WinRM on its own port.
        /// </summary>
        public bool Init(string ipaddress, string userName, string password, int port)
        {
            IpAddress = ipaddress;
            UserName = userName;
            Password = password;
            try
            {
                Connect = PSHelper.GetConnect(ipaddress, userName, password);
            }
            catch (Exception e)
            {
                LogManager.Instance.WriteError("Init", ipaddress + ": " + e.Message);
                return false;
            }
            return TestPSConnect(null);
        }

        public bool TestPSConnect(List<string> logs)
        {
            string ret = PSHelper.ExecuteCommand(Connect, "$PSVersionTable.PSVersion.Major");
            logs?.Add("test ps:" + ret);
            if (string.IsNullOrEmpty(ret) || ret.StartsWith("Error:"))
            {
                LogManager.Instance.WriteError("TestPSConnect", IpAddress + ": " + ret);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A pipeline step that turns each object into a row of plain values, so PSHelper can set
        /// them: "type Name" takes the object's property Name as that type, "Name=expression" an
        /// expression on the object ($_).
        /// </summary>
        internal static string Row(string fields)
        {
            var values = fields.Split(new[] { ", " }, StringSplitOptions.None).Select(f => f.Contains("=") ? f :
                f.Split(' ')[1] + "=[" + f.Split(' ')[0] + "]$_." + f.Split(' ')[1]);
            return "ForEach-Object { [pscustomobject]@{" + string.Join("; ", values) + "} }";
        }

        private string VmSelector(string vmName, string vmId)
        {
            return string.IsNullOrEmpty(vmId) ? "Get-VM -Name '" + Escape(vmName) + "'" : "Get-VM -Id '" + Escape(vmId) + "'";
        }

        private static List<T> Log<T>(PSResult<T> ret, string what, List<string> logs)
        {
            if (ret.Succeeded) return ret.Datas;
            logs?.Add(what + " failed:" + ret.ErrorMessage);
            return null;
        }

        #region host
        /// <summary>The host's OS (Win32_OperatingSystem): (0, info, "") or (-1, null, error).</summary>
        public Tuple<int, HostInfo, string> GetHostOSInfo()
        {
            var ret = PSHelper.ExecuteCommand<HostInfo>(Connect, "Get-CimInstance -ClassName Win32_OperatingSystem | " +
                Row("OSName=[string]$_.Name, OSCaption=[string]$_.Caption, OSVersion=[string]$_.Version"));
            if (!ret.Succeeded || ret.Data == null)
                return new Tuple<int, HostInfo, string>(-1, null, "get host os failed:" + ret.ErrorMessage);
            return new Tuple<int, HostInfo, string>(0, ret.Data, "");
        }

        /// <summary>The host's name and UUID (Win32_OperatingSystem, Win32_ComputerSystemProduct).</summary>
        public HostInfo GetHypervisor()
        {
            var ret = PSHelper.ExecuteCommand<HostInfo>(Connect, "[pscustomobject]@{Name=[string](Get-CimInstance -ClassName Win32_OperatingSystem).CSName; " +
                "UUID=[string](Get-CimInstance -ClassName Win32_ComputerSystemProduct).UUID}");
            if (!ret.Succeeded) LogManager.Instance.WriteError("GetHypervisor", ret.ErrorMessage);
            var host = ret.Data ?? new HostInfo();
            host.IpAddress = IpAddress;
            host.UserName = UserName;
            return host;
        }

        /// <summary>The host's local disk volumes (Win32_Volume).</summary>
        public List<HostStorage> GetHostStorage()
        {
            var ret = PSHelper.ExecuteCommands<HostStorage>(Connect, "Get-CimInstance -ClassName Win32_Volume | Where-Object { $_.DriveType -eq 3 } | " +
                Row("StorageName=[string]$(if ($_.Label) { $_.Label } else { $_.Name }), StoragePath=[string]$_.Name, " +
                "SizeTotal=[long]$_.Capacity, SizeUsed=[long]($_.Capacity - $_.FreeSpace)"));
            if (!ret.Succeeded) throw new Exception(ret.ErrorMessage);
            return ret.Datas;
        }

        /// <summary>Starts a program on the host (Win32_Process.Create): its return value, -1 when the call fails.</summary>
        public int ExecuteWmiCommand(string commandLine)
        {
            string ret = PSHelper.ExecuteCommand(Connect, "(Invoke-CimMethod -ClassName Win32_Process -MethodName Create -Arguments @{CommandLine='" +
                Escape(commandLine) + "'}).ReturnValue");
            LogManager.Instance.WriteInfo("ExecuteWmiCommand", commandLine + " => " + ret);
            int code;
            return int.TryParse(ret, out code) ? code : -1;
        }
        #endregion

        #region vm
        /// <summary>
        /// Every VM of the host, or the one with the id: cpu, startup memory in MB, state and the
        /// guest OS the integration services report.
        /// </summary>
        public List<VmMachineInfo> GetVmMachineList(string vmId)
        {
            var ret = QueryVms(null, vmId);
            return ret.Succeeded ? ret.Datas.Select(ToMachine).ToList() : new List<VmMachineInfo>();
        }

        /// <summary>The VM by id (or by name without one): (0, vm or null, ""), or the error.</summary>
        public Tuple<int, VmMachineInfo, string> GetVmMachine(string vmName, string vmId, List<string> logs = null)
        {
            var ret = QueryVms(vmName, vmId);
            if (!ret.Succeeded)
            {
                logs?.Add("get vm failed:" + ret.ErrorMessage);
                return new Tuple<int, VmMachineInfo, string>((int)ErrCodes.EC_CAN_NOT_FIND_VM_FAILED, null, ret.ErrorMessage);
            }
            var vm = ret.Datas.Select(ToMachine).FirstOrDefault();
            return new Tuple<int, VmMachineInfo, string>(0, vm, vm == null ? "vm not found" : "");
        }

        private PSResult<PSVmInfo> QueryVms(string vmName, string vmId)
        {
            string get = string.IsNullOrEmpty(vmId) && string.IsNullOrEmpty(vmName) ? "Get-VM" : VmSelector(vmName, vmId);
            // The guest OS is the OSName item the VM's integration services put in its key-value
            // exchange (Msvm_KvpExchangeComponent).
            return PSHelper.ExecuteCommands<PSVmInfo>(Connect, get + " | " + Row(VmFields + ", OSName=[string]$(foreach ($i in (Get-CimInstance " +
                "-Namespace root\\virtualization\\v2 -ClassName Msvm_KvpExchangeComponent -ErrorAction SilentlyContinue | Where-Object SystemName -eq $_.Id)." +
                "GuestIntrinsicExchangeItems) { $p=([xml]$i).INSTANCE.PROPERTY; if (($p | Where-Object { $_.NAME -eq 'Name' }).VALUE -eq 'OSName') " +
                "{ ($p | Where-Object { $_.NAME -eq 'Data' }).VALUE } })"));
        }

        private static VmMachineInfo ToMachine(PSVmInfo v)
        {
            return new VmMachineInfo
            {
                VmID = v.Id,
                Name = v.Name,
                CPUNum = v.ProcessorCount,
                MemoryNum = (int)(v.MemoryStartup / (1024 * 1024)),
                EnabledState = v.State,
                OSType = v.OSName
            };
        }

        /// <summary>The VM's settings (Get-VM), by id or with byId false by name; null when not found.</summary>
        public PSVmInfo GetVM(string vmId, bool byId, List<string> logs)
        {
            var ret = PSHelper.ExecuteCommand<PSVmInfo>(Connect, (byId ? VmSelector(null, vmId) : VmSelector(vmId, null)) + " | " + Row(VmFields));
            if (!ret.Succeeded) logs?.Add("get vm failed:" + ret.ErrorMessage);
            return ret.Data;
        }

        /// <summary>
        /// The VM's disk drives; an empty list when they cannot be read. The full-backup flag
        /// changes nothing in the query.
        /// </summary>
        public List<PSHardDiskDrive> GetVMHardDrive(string vmName, string vmId, List<string> logs, bool isFull = false)
        {
            var ret = PSHelper.ExecuteCommands<PSHardDiskDrive>(Connect, VmSelector(vmName, vmId) + " | Get-VMHardDiskDrive | " +
                Row("string Name, string Path, string ControllerType, int ControllerNumber, int ControllerLocation"));
            return Log(ret, "get vm hard drive", logs) ?? new List<PSHardDiskDrive>();
        }

        /// <summary>The VM's first network adapter, or null.</summary>
        public PSNetworkAdapter GetVMNetwork(string vmName, List<string> logs, string vmId)
        {
            var ret = PSHelper.ExecuteCommand<PSNetworkAdapter>(Connect, VmSelector(vmName, vmId) + " | Get-VMNetworkAdapter | " + Row("string SwitchName"));
            if (!ret.Succeeded) logs?.Add("get vm network failed:" + ret.ErrorMessage);
            return ret.Data;
        }

        /// <summary>Turns the VM off: "" or the error.</summary>
        public string StopVm(string vmName, string vmId)
        {
            return PSHelper.ExecuteCommandWithProcess(Connect, "Stop-VM -VM (" + VmSelector(vmName, vmId) + " -ErrorAction Stop) -TurnOff -Force");
        }
        #endregion

        #region checkpoints and disks
        /// <summary>The VM's checkpoints; null when they cannot be read.</summary>
        public List<SnapshotInfo> GetVMSnapshotList(string vmName, List<string> logs, string vmId)
        {
            var ret = PSHelper.ExecuteCommands<SnapshotInfo>(Connect, VmSelector(vmName, vmId) + " -ErrorAction Stop | Get-VMSnapshot | " +
                Row("SnapshotID=[string]$_.Id, string Name, datetime CreationTime, string Path"));
            return Log(ret, "get vm snapshot", logs);
        }

        /// <summary>The disk drives of a checkpoint; null when they cannot be read.</summary>
        public List<PSnapshotDisk> GetSnapshotDisk(VmMachineInfo vm, string snapshotId, List<string> logs)
        {
            var ret = PSHelper.ExecuteCommands<PSnapshotDisk>(Connect, "Get-VMSnapshot -Id '" + Escape(snapshotId) + "' -ErrorAction Stop | Get-VMHardDiskDrive | " + Row("string Path"));
            return Log(ret, "get snapshot disk", logs);
        }

        /// <summary>The checkpoints made right after the given one; null when they cannot be read.</summary>
        public List<PSSnapShot> GetChildSnapshots(string snapshotId, List<string> logs)
        {
            var ret = PSHelper.ExecuteCommands<PSSnapShot>(Connect, "$s=Get-VMSnapshot -Id '" + Escape(snapshotId) + "' -ErrorAction Stop; " +
                "Get-VM -Id $s.VMId | Get-VMSnapshot | Where-Object { \"$($_.ParentSnapshotId)\" -eq \"$($s.Id)\" } | " + SnapshotFields);
            return Log(ret, "get child snapshot", logs);
        }

        public Tuple<bool, string> RenameSnapshot(string vmId, string oldName, string newName, List<string> logs)
        {
            string ret = PSHelper.ExecuteCommandWithProcess(Connect, VmSelector(null, vmId) + " -ErrorAction Stop | Get-VMSnapshot -Name '" + Escape(oldName) +
                "' -ErrorAction Stop | Rename-VMSnapshot -NewName '" + Escape(newName) + "'");
            logs?.Add("rename snapshot " + oldName + " -> " + newName + ":" + ret);
            return new Tuple<bool, string>(string.IsNullOrEmpty(ret), ret);
        }

        /// <summary>
        /// A virtual disk file (Get-VHD): Succeeded with Data null when the file is not there.
        /// </summary>
        public PSResult<PSVhdFile> GetVhdInfo(string path)
        {
            return PSHelper.ExecuteCommand<PSVhdFile>(Connect, "Get-VHD -Path '" + Escape(path) + "' | " + Row("string Path, string ParentPath, string DiskIdentifier, long FileSize, long Size"));
        }

        /// <summary>
        /// The file, or the entries of the folder, at a path: Succeeded with no entries when
        /// nothing is there. Local paths are read here, others on the host.
        /// </summary>
        public PSResult<RestoreFileInfo> ListDirectory(string path, bool isLocal, List<string> logs)
        {
            if (!isLocal)
                return PSHelper.ExecuteCommands<RestoreFileInfo>(Connect, "Get-ChildItem -LiteralPath '" + Escape(path) + "' -Force | " +
                    Row("string Mode, string Name, datetime LastWriteTime, Length=[long]$(if ($_.PSIsContainer) { 0 } else { $_.Length })"));
            try
            {
                var list = new List<RestoreFileInfo>();
                var entries = File.Exists(path) ? new[] { path } : Directory.Exists(path) ? Directory.GetFileSystemEntries(path) : new string[0];
                foreach (var entry in entries)
                {
                    bool isDir = Directory.Exists(entry);
                    list.Add(new RestoreFileInfo
                    {
                        Mode = isDir ? "d-----" : "-a----",
                        Name = BackupBase.GetFileLastName(entry, false),
                        LastWriteTime = isDir ? Directory.GetLastWriteTime(entry) : File.GetLastWriteTime(entry),
                        Length = isDir ? 0 : new FileInfo(entry).Length
                    });
                }
                return PSResult<RestoreFileInfo>.SuccessResult(list);
            }
            catch (Exception e)
            {
                logs?.Add("list " + path + " failed:" + e.Message);
                return PSResult<RestoreFileInfo>.ErrorResult(e.Message);
            }
        }
        #endregion

        #region shares
        /// <summary>"\\host\share" for a share of the host.</summary>
        public string GetFullNetSharePath(string shareName)
        {
            return "\\\\" + IpAddress + "\\" + shareName;
        }

        /// <summary>
        /// Connects a share of the host (a share name) or any share ("\\server\share..."), with the
        /// account given or else the host's, and keeps its name in sharePaths. With reuse, a share
        /// already in sharePaths is not connected again.
        /// </summary>
        public bool ConnectNetShare(CNetConnectMgr cnet, string shareName, List<string> sharePaths, string userName, string password, List<string> logs, bool reuse)
        {
            string remote = shareName.StartsWith("\\\\") ? shareName : GetFullNetSharePath(shareName);
            if (reuse && sharePaths.Contains(remote)) return true;
            try
            {
                string name = cnet.Connect(remote, userName ?? UserName, password ?? Password);
                if (!sharePaths.Contains(name)) sharePaths.Add(name);
                logs?.Add("connect " + remote + " success.");
                return true;
            }
            catch (Exception e)
            {
                logs?.Add("connect " + remote + " failed:" + e.Message);
                return false;
            }
        }

        /// <summary>Disconnects a share connected by ConnectNetShare; it is always forced, even with files open on it.</summary>
        public void DisconnectNetShare(CNetConnectMgr cnet, string shareName, bool force)
        {
            try
            {
                cnet.Disconnect(shareName.StartsWith("\\\\") ? shareName : GetFullNetSharePath(shareName));
            }
            catch (Exception e)
            {
                LogManager.Instance.WriteError("DisconnectNetShare", shareName + ": " + e.Message);
            }
        }

        /// <summary>Shares a host folder (New-SmbShare): "" or the error.</summary>
        public string CreateNetShare(string shareName, string path)
        {
            return PSHelper.ExecuteCommandWithProcess(Connect, "New-SmbShare -Name '" + Escape(shareName) + "' -Path '" + Escape(path) + "' -FullAccess 'Everyone'");
        }

        /// <summary>Removes a share of the host (Remove-SmbShare).</summary>
        public void RemoveNetShare(string shareName)
        {
            string ret = PSHelper.ExecuteCommandWithProcess(Connect, "Remove-SmbShare -Name '" + Escape(shareName) + "' -Force");
            if (!string.IsNullOrEmpty(ret)) LogManager.Instance.WriteError("RemoveNetShare", shareName + ": " + ret);
        }
        #endregion

        #region engines
        /// <summary>
        /// A backup engine (VmExporterV3) for the context, whose notices come out of this
        /// manager's OperationNotice.
        /// </summary>
        public IVmExporter GetExporter(bool isV3, BackupContext context)
        {
            context.Connect = Connect;
            var exporter = new VmExporterV3(context, this);
            exporter.OperationNotice += Engine_OperationNotice;
            return exporter;
        }

        public void DestroyExporter(IVmExporter exporter)
        {
            if (exporter != null) exporter.OperationNotice -= Engine_OperationNotice;
        }

        /// <summary>
        /// A restore engine (VmImporter) for the context, whose notices come out of this manager's
        /// OperationNotice.
        /// </summary>
        public IVmRestorer GetRestorer(RestoreContext context)
        {
            context.Connect = Connect;
            var restorer = new VmImporter(context, this);
            restorer.OperationNotice += Engine_OperationNotice;
            return restorer;
        }

        public void DestroyRestorer(IVmRestorer restorer)
        {
            var engine = restorer as BackupBase;
            if (engine != null) engine.OperationNotice -= Engine_OperationNotice;
        }

        private void Engine_OperationNotice(object sender, ExportNoticeEvent e)
        {
            e.SetHostIP(IpAddress);
            var engine = sender as BackupBase;
            if (engine != null) e.SetTaskInfo(engine.BaseContext.iTaskID);
            OperationNotice?.Invoke(this, e);
        }
        #endregion
    }
}
