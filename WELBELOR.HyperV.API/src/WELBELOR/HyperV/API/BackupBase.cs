using System;
using System.Collections.Generic;
using System.IO;
using NetConnClr;
using WELBELOR.HyperV.Common;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// Base of the backup and restore engines: their progress notices, the checkpoint they take,
    /// copying with progress and cancel, and the path and share handling both need.
    /// </summary>
    public class BackupBase
    {
        private const int CopyBufferSize = 4 * 1024 * 1024;

        private readonly string action;
        private readonly HyperVManager manager;

        /// <summary>Checkpoints whose names start with this are the backup's own.</summary>
        public string SnapshotAdditionalName = "DORTAVIKCyberBackup";

        /// <summary>Extensions of the VM's disks and of their differencing disks.</summary>
        public string DiskExtension = ".vhdx";
        public string DiskSnapshotExtension = ".avhdx";

        /// <summary>Remote names of the shares this engine connected, to disconnect at the end.</summary>
        protected List<string> sharePaths = new List<string>();

        protected bool IsSupportLongPath = false;

        public event EventHandler<ExportNoticeEvent> OperationNotice;

        public BackupBase(ContextBase context, string action, HyperVManager mgr)
        {
            this.BaseContext = context;
            this.action = action;
            this.manager = mgr;
        }

        internal ContextBase BaseContext { get; private set; }

        protected void OnOperationNotice(string action, string step, string message, int percent)
        {
            OnOperationNotice(BaseContext.VMId, BaseContext.VmName, action, step, message, percent);
        }

        protected void OnOperationNotice(string vmid, string vmname, string action, string step, string message, int percent)
        {
            OperationNotice?.Invoke(this, new ExportNoticeEvent(vmid, vmname, action, step, message, percent));
        }

        /// <summary>
        /// Takes a standard checkpoint of the VM; Hyper-V names it "&lt;VM name&gt; - (&lt;time&gt;)".
        /// </summary>
        protected Tuple<int, string, PSSnapShot> CreateSnapshotPS(VmMachineInfo vm)
        {
            var ret = PSHelper.ExecuteCommand<PSSnapShot>(manager.Connect, "Checkpoint-VM -VM (Get-VM -Id '" + HyperVManager.Escape(vm.VmID) +
                "' -ErrorAction Stop) -Passthru -ErrorAction Stop | " + HyperVManager.SnapshotFields);
            if (!ret.Succeeded || ret.Data == null)
                return new Tuple<int, string, PSSnapShot>(WelbelorEnum.EC_BACKUP_MAKE_SNAPSHOT_FAILED, ret.ErrorMessage ?? "no checkpoint returned", null);
            return new Tuple<int, string, PSSnapShot>(0, "", ret.Data);
        }

        /// <summary>
        /// Copies one file from offset on, reporting the bytes copied toward the VM's TotalPercent
        /// (copyContext.CopyPercent points for copyContext.TotalSize bytes). It stops with Cancel
        /// set when the task's status is cancel. Success and ErrorMessage tell the outcome.
        /// </summary>
        protected void CopyFileV2(string source, string target, VmMachineInfo vm, CopyContext copyContext, long offset, int copyMode)
        {
            copyContext.Success = true;
            copyContext.Cancel = false;
            copyContext.ErrorMessage = null;
            copyContext.Logs.Add("copy(" + copyMode + "):" + source + " -> " + target);
            try
            {
                using (var from = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var to = new FileStream(target, offset > 0 ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write))
                {
                    from.Position = offset;
                    to.Position = offset;
                    byte[] buffer = new byte[CopyBufferSize];
                    while (true)
                    {
                        if (copyContext.CurrentTask != null && copyContext.CurrentTask.TaskStatus == WelbelorEnum.TASK_STATUS_CANCEL)
                        {
                            copyContext.Cancel = true;
                            copyContext.Success = false;
                            copyContext.ErrorMessage = "The task has been cancelled.";
                            return;
                        }
                        int n = from.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        to.Write(buffer, 0, n);
                        AddCopyProgress(vm, copyContext, n, GetFileLastName(source, false));
                    }
                }
            }
            catch (Exception e)
            {
                copyContext.Success = false;
                copyContext.ErrorMessage = "copy " + source + " failed:" + e.Message;
                copyContext.Logs.Add(copyContext.ErrorMessage);
            }
        }

        private void AddCopyProgress(VmMachineInfo vm, CopyContext copyContext, long bytes, string name)
        {
            long total = Math.Max(copyContext.TotalSize, 1);
            int before = (int)Math.Min(copyContext.CopiedSize * copyContext.CopyPercent / total, copyContext.CopyPercent);
            copyContext.CopiedSize += bytes;
            int after = (int)Math.Min(copyContext.CopiedSize * copyContext.CopyPercent / total, copyContext.CopyPercent);
            if (after > before)
            {
                vm.TotalPercent += after - before;
                OnOperationNotice(action, "Copy", "copying " + name, vm.TotalPercent);
            }
        }

        /// <summary>
        /// Copies the files of a folder that match the pattern (case-insensitive), and with
        /// withFolders the matching sub-folders with all they hold, through CopyFileV2. An existing
        /// target file is kept unless overwrite is set.
        /// </summary>
        protected void CopyFiles(string sourceDir, string targetDir, VmMachineInfo vm, CopyContext copyContext, bool withFolders, string pattern, bool overwrite)
        {
            copyContext.Success = true;
            copyContext.Cancel = false;
            try
            {
                var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
                foreach (var file in Directory.GetFiles(sourceDir, pattern, options))
                {
                    string target = targetDir + "\\" + GetFileLastName(file, false);
                    if (!overwrite && File.Exists(target)) continue;
                    CopyFileV2(file, target, vm, copyContext, 0, 1);
                    if (!copyContext.Success) return;
                }
                if (!withFolders) return;
                foreach (var dir in Directory.GetDirectories(sourceDir, pattern, options))
                {
                    string target = targetDir + "\\" + GetFileLastName(dir, false);
                    Directory.CreateDirectory(target);
                    CopyFiles(dir, target, vm, copyContext, true, "*", overwrite);
                    if (!copyContext.Success) return;
                }
            }
            catch (Exception e)
            {
                copyContext.Success = false;
                copyContext.ErrorMessage = "copy " + sourceDir + " failed:" + e.Message;
            }
        }

        /// <summary>
        /// Whether Windows takes paths over 260 characters (LongPathsEnabled); false where the
        /// setting cannot be read.
        /// </summary>
        protected bool SupportLongPath(List<string> logs)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\FileSystem"))
                {
                    bool ret = key != null && Convert.ToInt32(key.GetValue("LongPathsEnabled", 0)) == 1;
                    logs?.Add("long path:" + ret);
                    return ret;
                }
            }
            catch (Exception e)
            {
                logs?.Add("long path: unknown, " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Backslashes for slashes, one backslash between parts (a leading "\\" of a share stays),
        /// no trailing backslash except after a drive.
        /// </summary>
        protected string FormatPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            path = path.Replace("/", "\\");
            string head = path.StartsWith("\\\\") ? "\\\\" : "";
            path = path.Substring(head.Length);
            while (path.Contains("\\\\")) path = path.Replace("\\\\", "\\");
            if (path.EndsWith("\\") && !path.EndsWith(":\\") && path.Length > 1) path = path.TrimEnd('\\');
            return head + path;
        }

        /// <summary>
        /// The path with the long-path head ("\\?\" or "\\?\UNC\") put before it; a share path
        /// loses its own "\\" for it.
        /// </summary>
        protected string AddUncPrefix(string head, string path)
        {
            if (string.IsNullOrEmpty(head) || string.IsNullOrEmpty(path) || path.StartsWith("\\\\?\\")) return path;
            return path.StartsWith("\\\\") ? head + path.Substring(2) : head + path;
        }

        /// <summary>
        /// The long-path form of a path when long paths are taken, or with removePrefix the path
        /// without that form.
        /// </summary>
        protected string GetLongPath(string path, bool supportLongPath, bool removePrefix)
        {
            if (removePrefix)
                return path.StartsWith("\\\\?\\UNC\\") ? "\\\\" + path.Substring(8) : path.StartsWith("\\\\?\\") ? path.Substring(4) : path;
            if (!supportLongPath || path.StartsWith("\\\\?\\")) return path;
            return path.StartsWith("\\\\") ? "\\\\?\\UNC\\" + path.Substring(2) : "\\\\?\\" + path;
        }

        /// <summary>
        /// The last part of a path, split at '\' or '/', without its extension when asked.
        /// </summary>
        public static string GetFileLastName(string path, bool withoutExtension)
        {
            if (string.IsNullOrEmpty(path)) return "";
            string name = path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (withoutExtension && name.LastIndexOf('.') > 0) name = name.Substring(0, name.LastIndexOf('.'));
            return name;
        }

        /// <summary>
        /// The name a differencing disk was made from: "vm1_&lt;guid&gt;.avhdx" gives "vm1", as
        /// does "vm1.vhdx".
        /// </summary>
        protected string GetAVHDXBaseName(string path)
        {
            string name = GetFileLastName(path, true);
            int i = name.LastIndexOf('_');
            if (i > 0 && Guid.TryParse(name.Substring(i + 1), out _)) name = name.Substring(0, i);
            return name.ToLower();
        }

        /// <summary>
        /// Makes a host folder reachable from here as a share: creates the share unless it is the
        /// drive's administrative share, and connects it. 0 or the error code.
        /// </summary>
        protected int ConnectToShare(CNetConnectMgr cnet, string path, string shareName, List<string> logs, bool useRootShare)
        {
            if (!useRootShare)
            {
                string ret = manager.CreateNetShare(shareName, path);
                if (!string.IsNullOrEmpty(ret))
                {
                    logs.Add("create share " + shareName + " failed:" + ret);
                    return WelbelorEnum.EC_MAKE_STORE_NET_MAPPING_FAILED;
                }
            }
            return manager.ConnectNetShare(cnet, shareName, sharePaths, null, null, logs, false) ? 0 : WelbelorEnum.EC_MAKE_STORE_NET_MAPPING_FAILED;
        }

        /// <summary>Switches between the current (.vhdx/.avhdx) and the older (.vhd/.avhd) disk format.</summary>
        protected void ResetDiskExtension()
        {
            bool current = DiskExtension == ".vhdx";
            DiskExtension = current ? ".vhd" : ".vhdx";
            DiskSnapshotExtension = current ? ".avhd" : ".avhdx";
        }
    }
}
