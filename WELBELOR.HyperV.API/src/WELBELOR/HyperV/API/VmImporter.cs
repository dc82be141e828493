/*
 * Restores a VM from backup point folders by picking the last listed point and walking back to the
 * latest full backup at or before it. It copies every one of those points' disk files into one
 * disk folder. It then runs a single PowerShell script on the host that relinks each differencing
 * disk to its restored parent, removes the existing VM unless importing, imports the chosen
 * point's configuration and applies any name, CPU or memory overrides. Every share in sharePaths
 * is disconnected in the finally block whatever the outcome. Failures return (error code, message)
 * from WelbelorEnum.GetErrorCode; success returns (0, message).
 */
using System;
using System.IO;
using System.Linq;
using NetConnClr;
using Newtonsoft.Json;
using WELBELOR.HyperV.Common;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// Restores a VM from the "&lt;time&gt; FULL" and "&lt;time&gt; INCR" folders VmExporterV3
    /// writes: the chosen point and the earlier ones back to its full backup. Their disks are
    /// copied into the target folder (or the VM's own folders), each differencing disk is linked
    /// to its restored parent, and Import-VM registers the VM from the chosen point's
    /// configuration, replacing the existing VM unless the request is an import.
    /// </summary>
    public class VmImporter : BackupBase, IVmRestorer
    {
        private readonly HyperVManager mgr;
        private readonly RestoreContext Context;
        /// <summary>
        /// Connection manager used for every share connect and disconnect this importer makes.
        /// </summary>
        private readonly CNetConnectMgr cnet = new CNetConnectMgr();

        public VmImporter(RestoreContext context, HyperVManager mgr)
            : base(context, "Restore", mgr)
        {
            this.Context = context;
            this.mgr = mgr;
        }

        public Tuple<int, string> ImportVM(VmMachineInfo vm)
        {
            try
            {
                // The last listed entry is the point to restore; other entries count only if they
                // were written no later than it.
                var chosen = Context.BackupFileList.Last();
                // Duplicate names keep their first entry, and sorting oldest first makes the chain
                // read full backup, then increments.
                var points = Context.BackupFileList.Where(p => p.LastWriteTime <= chosen.LastWriteTime).GroupBy(p => p.Name)
                    .Select(g => g.First()).OrderBy(p => p.LastWriteTime).ToList();
                // Starts at the last FULL folder; with no FULL, FindLastIndex gives -1 and
                // Math.Max keeps every point. Example: A FULL, B INCR, C FULL, D INCR gives C and
                // D.
                var dirs = points.Skip(Math.Max(0, points.FindLastIndex(p => p.Name.EndsWith(" FULL")))).Select(p => p.StartPath + "\\" + p.Name).ToList();
                if (Context.LocationType == BackupLocationType.Network)
                    mgr.ConnectNetShare(cnet, Context.BackupFileFullFolder, sharePaths, Context.UserName, Context.Password, Context.Logs, false);
                Context.Logs.Add("restore from:" + string.Join(";", dirs));
                // The configuration comes from the chosen point, the newest folder in dirs.
                var cfg = JsonConvert.DeserializeObject<BackupVmConfig>(File.ReadAllText(dirs.Last() + "\\cfg.txt"));

                string target = Context.TargetFolderPath;
                string vmDir = string.IsNullOrEmpty(target) ? cfg.ConfigurationLocation : target;
                string snapDir = string.IsNullOrEmpty(target) ? cfg.SnapshotFileLocation : target;
                // Without a target, disks go back to the folder of the first recorded disk, e.g.
                // D:\VMs\a.vhdx gives D:\VMs; with a target or no recorded disks they go under
                // vmDir\Virtual Hard Disks.
                string vhdDir = string.IsNullOrEmpty(target) && cfg.DiskInfos.Count > 0
                    ? cfg.DiskInfos[0].Path.Substring(0, cfg.DiskInfos[0].Path.LastIndexOf('\\')) : vmDir + "\\Virtual Hard Disks";

                var files = dirs.SelectMany(d => Directory.GetFiles(d + "\\Virtual Hard Disks")).ToList();
                // The bytes of all points' disk files drive the progress, and the copies make up
                // 90 of the VM's percent.
                var copy = new CopyContext { TotalSize = files.Sum(f => new FileInfo(f).Length), CopyPercent = 90, CurrentTask = Context.CurrentTask };
                Context.TotalSize = copy.TotalSize;
                string reachVhdDir = Reach(vhdDir);
                Directory.CreateDirectory(reachVhdDir);
                OnOperationNotice("Restore", "Copy", "copy disks to " + vhdDir, vm.TotalPercent);
                foreach (string dir in dirs)
                {
                    // Points are copied oldest first, from the full backup to the chosen point.
                    CopyFiles(dir + "\\Virtual Hard Disks", reachVhdDir, vm, copy, false, "*", true);
                    // Copy logs are moved to the task log and cleared, so each batch is logged
                    // once; a cancel is checked before a general failure.
                    Context.Logs.AddRange(copy.Logs);
                    copy.Logs.Clear();
                    if (copy.Cancel) return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, copy.ErrorMessage);
                    if (!copy.Success) return WelbelorEnum.GetErrorCode(ErrCodes.RestoreVmFailed, copy.ErrorMessage);
                }

                OnOperationNotice("Restore", "Import", "import vm", vm.TotalPercent);
                string escapedVhdDir = HyperVManager.Escape(vhdDir);
                // For each distinct file name (names repeat across points), a differencing disk
                // gets its parent re-pointed to the file of the same name in vhdDir;
                // ErrorActionPreference Stop makes any failing cmdlet end the script.
                string script = "$ErrorActionPreference = 'Stop'; foreach ($n in @(" + string.Join(",", files.Select(f => "'" + HyperVManager.Escape(GetFileLastName(f, false)) + "'").Distinct()) +
                    ")) { $d = Get-VHD -Path ('" + escapedVhdDir + "\\' + $n); if ($d.ParentPath) { Set-VHD -Path $d.Path -ParentPath ('" + escapedVhdDir + "\\' + $d.ParentPath.Substring($d.ParentPath.LastIndexOf('\\') + 1)) } }; ";
                // The VM with the context's id is removed first; SilentlyContinue lets a missing
                // VM pass.
                if (!Context.IsImport)
                    script += "Get-VM -Id '" + HyperVManager.Escape(Context.VMId) + "' -ErrorAction SilentlyContinue | Remove-VM -Force; ";
                // Both VHD source and destination are vhdDir, where the disks were just copied.
                script += "$vm = Import-VM -Path '" + HyperVManager.Escape(dirs.Last() + "\\Virtual Machines\\" + cfg.VMId + ".vmcx") + "' -Copy" + (Context.GenerateNewId ? " -GenerateNewId" : "") +
                    " -VirtualMachinePath '" + HyperVManager.Escape(vmDir) + "' -SnapshotFilePath '" + HyperVManager.Escape(snapDir) + "' -VhdSourcePath '" + escapedVhdDir + "' -VhdDestinationPath '" + escapedVhdDir + "'; ";
                // Memory is given in MB; 1024L makes the product a long, e.g. 4096 gives
                // 4294967296 bytes.
                string set = (string.IsNullOrEmpty(Context.NewVMName) ? "" : " -NewVMName '" + HyperVManager.Escape(Context.NewVMName) + "'") +
                    (Context.CpuCores > 0 ? " -ProcessorCount " + Context.CpuCores : "") + (Context.MemorySize > 0 ? " -MemoryStartupBytes " + Context.MemorySize * 1024L * 1024 : "");
                if (set != "") script += "Set-VM -VM $vm" + set + "; ";
                // The script's last output is the new VM's id; anything that does not parse as a
                // Guid becomes RestoreVmFailed with that output as the message.
                string id = PSHelper.ExecuteCommandWithProcess(mgr.Connect, script + "[pscustomobject]@{vmid = \"$($vm.Id)\"}", true);
                Context.Logs.Add("import vm:" + id);
                if (!Guid.TryParse(id, out _)) return WelbelorEnum.GetErrorCode(ErrCodes.RestoreVmFailed, "import vm failed:" + id);

                vm.TotalPercent = 100;
                OnOperationNotice("Restore", "RestoreFinish", "Restore finish, the VM is:" + id, 100);
                return new Tuple<int, string>(0, "restore success.");
            }
            catch (Exception e)
            {
                Context.Logs.Add("restore failed:" + e.Message);
                return WelbelorEnum.GetErrorCode(ErrCodes.RestoreVmFailed, e.Message);
            }
            finally
            {
                // Runs on success, failure and exception alike.
                foreach (string share in sharePaths) mgr.DisconnectNetShare(cnet, share, false);
            }
        }

        /// <summary>A host folder as reached from here: itself on this machine, else through the drive's share.</summary>
        private string Reach(string hostPath)
        {
            if (mgr.IsLocal) return hostPath;
            // A host path such as D:\VMs is reached through the drive's share D$ plus the rest of
            // the path after the drive letter and colon.
            string share = hostPath.Substring(0, 1) + "$";
            mgr.ConnectNetShare(cnet, share, sharePaths, null, null, Context.Logs, true);
            return FormatPath(mgr.GetFullNetSharePath(share) + "\\" + hostPath.Substring(2));
        }
    }
}
