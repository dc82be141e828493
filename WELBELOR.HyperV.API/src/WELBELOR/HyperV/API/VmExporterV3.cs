/*
 * Backs up a Hyper-V virtual machine to a local or network store, as either a full or an
 * incremental run. A run resolves a dated export folder, lists the VM's disks and their parent
 * chains, builds a disk tree per checkpoint and checks free space. It then copies the
 * configuration files, the checkpoint files and the disk files, taking a fresh checkpoint before
 * the disk copy. Instance fields hold the log list, share mappings, mapped drive letters and the
 * long-path prefix; each run's finally block releases the shares and the drive letters. Text files
 * named by VM ID in a local data folder carry disk names, chains, trees and checkpoint maps from
 * one run to the next, so incremental runs can skip disks already stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using WELBELOR.HyperV.Common;
using Newtonsoft.Json;
using NetConnClr;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// Keeps all per-run state in instance fields: the logs, PathMappings, mappingLetters and
    /// removeDisk lists, and pathHead. Only removeDisk is reset at the start of a full run; the
    /// logs, PathMappings and mappingLetters lists are never cleared, so their entries build up if
    /// one instance performs more than one backup.
    /// </summary>
    public class VmExporterV3 : BackupBase, IVmExporter
	{
		/// <summary>
		/// Hyper-V access used for every VM, drive, checkpoint, VHD and share query in this class.
		/// </summary>
		private HyperVManager mgr;
		private BackupContext Context;
		/// <summary>
		/// Starts as Context.TempPath, or C:\export when that is null. It is read and written only
		/// through the BackupPath property.
		/// </summary>
		private string backupPath = string.Empty;
		/// <summary>
		/// Gathers every step's messages. When a run ends they are copied to Context.Logs and
		/// written through LogManager. Several error paths take logs[logs.Count - 1] as the error
		/// text, so a helper must log its failure before returning for that text to be meaningful.
		/// </summary>
		private List<string> logs = null;
		private DiskHelper diskHelper = null;
		/// <summary>
		/// One entry per source folder that GetSharePath has resolved. A later file in the same
		/// folder reuses that entry. DisconnectShare removes every share named here except
		/// two-character drive shares.
		/// </summary>
		private List<PathMapping> PathMappings = null;
		/// <summary>
		/// Network connection manager handed to every connect and disconnect call, so all share
		/// sessions of a run go through one object.
		/// </summary>
		private CNetConnectMgr cnet = null;
		/// <summary>
		/// Long-path prefix that AddUncPrefix puts in front of export paths. GetFullExportPath sets
		/// it to \\?\ or \\?\UNC\, and clears it when long paths are not supported or when the
		/// store was reached through a mapped drive.
		/// </summary>
		private string pathHead = "";
		/// <summary>
		/// Filled from the fourth item returned by DirHelper.CreateDirectory. An entry can hold
		/// several comma-separated letters, which UnmappingDrive splits before unmapping each one.
		/// </summary>
		private List<string> mappingLetters = null;
		/// <summary>
		/// The store path that actually connected, either the full form or the short form. It is
		/// reconnected before each folder creation and each file copy when the store is a network
		/// path.
		/// </summary>
		private string StoreSharePath = "";
		/// <summary>
		/// Set by CalcDiskNameMaxLength and passed to DirHelper.CreateDirectory when the store and
		/// export folders are made.
		/// </summary>
		private int DiskNameMaxLength = 0;
		/// <summary>
		/// Disks of every checkpoint seen by RemoveAutoSnapshot(vm) before it removes the marker
		/// checkpoints. ExportVirtualSystem treats an .avhdx or .avhd on this list as gone and
		/// walks on to its parent. BackupFull resets it at the start.
		/// </summary>
		private List<PSnapshotDisk> removeDisk = new List<PSnapshotDisk>();

		/// <summary>
		/// The order matters here: InitDbDir sets Local_Data_Dir before any method reads or writes
		/// a per-VM state file. The base class receives the operation name "Backup" along with the
		/// context and the manager.
		/// </summary>
		public VmExporterV3(BackupContext context, HyperVManager mgr)
			: base(context, "Backup", mgr)
		{
			this.Context = context;
			logs = new List<string>();

            InitDbDir();

			// Forward slashes are turned into backslashes, because the path code that follows
			// splits, trims and tests prefixes using backslashes only.
			context.BackupPath = context.BackupPath.Replace("/", "\\");
			this.backupPath = context.TempPath ?? @"C:\export";
			this.mgr = mgr;
			this.diskHelper = new DiskHelper(mgr);
			this.PathMappings = new List<PathMapping>();
			cnet = new NetConnClr.CNetConnectMgr();
			mappingLetters = new List<string>();

        }

        /// <summary>
        /// Folder holding the per-VM state files: &lt;VmID&gt;.txt, &lt;VmID&gt;_cur.txt,
        /// &lt;VmID&gt;_tree.txt and &lt;VmID&gt;_map.txt. It is set once, by InitDbDir.
        /// </summary>
        private string Local_Data_Dir = "";
        /// <summary>
        /// Builds Local_Data_Dir as a Data folder inside an application folder under
        /// CommonApplicationData, creating both when they are missing. Seed files are copied in
        /// only in the call that creates the Data folder. They come from the Data folder beside the
        /// application binaries.
        /// </summary>
        private void InitDbDir()
        {
            Local_Data_Dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\DORTAVIK Cyber Backup";
            if (!Directory.Exists(Local_Data_Dir)) Directory.CreateDirectory(Local_Data_Dir);
            Local_Data_Dir = Path.Combine(Local_Data_Dir, "Data");
            if (!Directory.Exists(Local_Data_Dir))
            {
                Directory.CreateDirectory(Local_Data_Dir);

                string dir = AppDomain.CurrentDomain.BaseDirectory + "Data";
                if (Directory.Exists(dir))
                {
                    var files = Directory.GetFiles(dir);
                    foreach (var f in files)
                    {
                        try
                        {
                            // The copy keeps the source file's name. A file that already exists at
                            // the target is never overwritten, and a failed copy is ignored so the
                            // remaining files are still tried.
                            string path = Local_Data_Dir + "\\" + GetFileLastName(f, false);
                            if (!File.Exists(path)) File.Copy(f, path);
                        }
                        catch { }
                    }
                }
            }
        }

        #region Properties
        public string BackupPath
		{
			get
			{
				return backupPath;
			}
			set
			{
				backupPath = value;
			}
		}

		#endregion Properties

		#region Methods


		/// <summary>
		/// Returns an empty string on success and the error text on failure. IsSupportLongPath and
		/// DiskNameMaxLength must be set before GetFullExportPath runs, because that method picks
		/// the path prefix and creates folders using both values.
		/// </summary>
		private string GetExportPath(VmMachineInfo virtualMachine, string action)
		{
			logs.Add("  cfg:get fullpath..");

			IsSupportLongPath = SupportLongPath(logs);

			CalcDiskNameMaxLength(virtualMachine,action == "INCR");

			Tuple<int, string> pathEntry = GetFullExportPath(virtualMachine, virtualMachine.ExportPath,action);
			string path = pathEntry.Item2;
			// GetFullExportPath signals failure with text that starts with "Error:". Substring(6)
			// drops those six characters, so "Error:Connect to store path failed." is returned as
			// "Connect to store path failed.".
			if (path.StartsWith("Error:"))
			{
				logs.Add("  cfg:create storage directory failed:" + path);
				OnOperationNotice("Backup", "backup", "backup failed:" + path.Substring(6), 0);
				return path.Substring(6);
			}
			else
			{
				// FullExportPath is overwritten with the unprefixed folder, although
				// GetFullExportPath stored the prefixed form there for a moment. Every writer
				// afterwards adds pathHead back through AddUncPrefix.
				virtualMachine.FullExportPath = path;
				logs.Add(" cfg:fullpath->" + path);
				return "";
			}
		}

		/// <summary>
		/// Takes the longest file name among the attached drives, adds 44, and never returns less
		/// than 83. A longest name of 14 characters gives 58, which is raised to 83; a 50-character
		/// name gives 94. When no drives are returned, the field keeps its earlier value, which is
		/// 0 on a new instance.
		/// </summary>
		private void CalcDiskNameMaxLength(VmMachineInfo virtualMachine, bool isIncrement = false)
		{
			List<PSHardDiskDrive> disks = this.mgr.GetVMHardDrive(virtualMachine.Name, virtualMachine.VmID, logs);
			if (disks == null || disks.Count == 0) return;

			List<string> names = new List<string>();
			foreach (var d in disks)
			{
				if (string.IsNullOrEmpty(d.Path)) continue;
				// Keeps the text after the last backslash. A path with no backslash makes
				// LastIndexOf return -1, so the whole path is kept.
				names.Add(d.Path.Substring(d.Path.LastIndexOf("\\") + 1).ToLower());
			}

			if (names.Count > 0)
				DiskNameMaxLength = 44 + names.Max(d => d.Length);
			else DiskNameMaxLength = 44;

			if (DiskNameMaxLength < 83) DiskNameMaxLength = 83;
		}

		/// <summary>
		/// Runs a full backup and returns (0, message) or (error code, message). Any early return
		/// or exception leaves isSuccess false, so the finally block deletes the partial export
		/// folder. The finally block also drops shares and mapped drives and flushes the logs in
		/// every case.
		/// </summary>
		public Tuple<int, string> BackupFull(VmMachineInfo virtualMachine)
		{
			bool isSuccess = false;
			try
			{
				this.logs.Add("begin exec full backup. VMID:" + virtualMachine.VmID + ", VMName:" + virtualMachine.Name);

				string error = GetExportPath(virtualMachine, "FULL");
				if (!string.IsNullOrEmpty(error))
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, error);

				//获取虚拟机详细信息
				int retryInfo = 0;
				PSVmInfo psVm = null;
				// Tries up to 10 times, 500 ms apart, to read the VM, which is about 4.5 seconds
				// of waiting before it gives up with the not-found error.
				while (retryInfo < 10)
				{
					this.logs.Add("check vm exists");

					psVm = mgr.GetVM(virtualMachine.VmID, true, logs);
					if (psVm == null)
					{
						retryInfo++;
						if (retryInfo >= 10)
							return WelbelorEnum.GetErrorCode(ErrCodes.EC_CAN_NOT_FIND_VM_FAILED);
						System.Threading.Thread.Sleep(500);
						continue;
					}
					break;
				}

				// Only checkpoints removed during this run count as deleted when
				// ExportVirtualSystem later walks disk chains.
				this.removeDisk = new List<PSnapshotDisk>();
				//先删除所有的自动快照
				Tuple<int, string> ret = RemoveAutoSnapshot(virtualMachine);
				if (ret.Item1 != 0) return ret;
				System.Threading.Thread.Sleep(1000);

				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "remove Snapshot", virtualMachine.TotalPercent);

				//获取转储磁盘列表
				var retCD = CollectionDiskList(virtualMachine, true);
				logs.Add(retCD.Item2);
				if (retCD.Item1 != 0)
					return new Tuple<int, string>(retCD.Item1, retCD.Item2);

				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "check disk", virtualMachine.TotalPercent);

				Tuple<int, string, List<DiskTree>> diskRet = GetDiskTree(virtualMachine, retCD.Item4);
				if (diskRet.Item1 != 0) return new Tuple<int, string>(diskRet.Item1, diskRet.Item2);
				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "check disk", virtualMachine.TotalPercent);

				//检查磁盘大小
				Context.TotalSize = diskRet.Item3.Sum(d => d.Length);

				double freeSpace = diskHelper.CheckNetworkPathSpace(virtualMachine.FullExportPath);
				// A result of zero or less bypasses the check. The backup fails only when the free
				// space is positive and smaller than the total.
				if (freeSpace > 0 && freeSpace < Context.TotalSize)
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_NOT_ENOUGH_SPACE);

				//初始化共享
				var shTuple = InitShare(virtualMachine, psVm);
				// InitShare returns (code, configuration source path, checkpoint source path,
				// error text). Its second and third items are the readable source folders used by
				// the copies below.
				if (shTuple.Item1 != 0) return new Tuple<int, string>(shTuple.Item1, shTuple.Item4);
				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "inti netshare", virtualMachine.TotalPercent);

				//备份配置

				CopyContext copyContext = new CopyContext()
				{
					TotalSize = Context.TotalSize,
					CopyPercent = 84,
					Success = true,
					CurrentTask = Context.CurrentTask,
					SupportLongPath = IsSupportLongPath
				};

				// Configuration copy, checkpoint-file copy, the new checkpoint and the disk export
				// are repeated as one unit. A second pass happens at most once, and only when the
				// export fails with EC_BACKUP_READ_VM_DATA_FAILED. Any other failure, or a failure
				// in the second pass, is returned.
				bool needRetry = false;
				SnapshotStruct ssRet = null;

				while (true)
				{

					// The same copyContext is used for the configuration, checkpoint and disk
					// copies, so progress and the Success and Cancel flags carry across all of
					// them.
					var retBC = BackupVmConfig(virtualMachine, psVm.ConfigurationLocation, shTuple.Item2, copyContext);
					logs.Add(retBC.Item2);
					if (retBC.Item1 != 0)
						return retBC;

					//备份快照
					var retBS = BackupVmSnapshot(virtualMachine, psVm.SnapshotFileLocation, shTuple.Item3, copyContext);
					logs.Add(retBS.Item2);
					if (retBS.Item1 != 0)
						return retBS;

					//创建备份快照
					ssRet = CreateBackupSnapshot(virtualMachine);
					if (!ssRet.Success)
						return new Tuple<int, string>(ssRet.ErrorCode, ssRet.ErrorMessage);

					//备份磁盘
					OnOperationNotice("Backup", "Export", "exporting..", virtualMachine.TotalPercent);

					Tuple<int, string> esRet = ExportVirtualSystem(virtualMachine, retCD.Item3, copyContext, ssRet.DiskInfos, diskRet.Item3);
					if (esRet.Item1 == 0)
						break;
					if (esRet.Item1 != WelbelorEnum.EC_BACKUP_READ_VM_DATA_FAILED || needRetry)
						return esRet;

					try
					{
						logs.Add("---------------");
						logs.Add("retry backup..");
						needRetry = true;
						// The checkpoint made in the failed pass has the marker name, so this call
						// removes it too, and the next pass creates a new one. The return value of
						// this call is ignored here.
						RemoveAutoSnapshot(virtualMachine);

						System.Threading.Thread.Sleep(5000);
						retCD = CollectionDiskList(virtualMachine, true);
						if (retCD.Item1 != 0)
							return new Tuple<int, string>(retCD.Item1, retCD.Item2);
						diskRet = GetDiskTree(virtualMachine, retCD.Item4);
						if (diskRet.Item1 != 0) return new Tuple<int, string>(diskRet.Item1, diskRet.Item2);
					}
					catch(Exception e)
                    {
						logs.Add("retry backup failed:" + e.Message);
						return esRet;
					}

				}

				copyContext = null;
				GC.Collect();

				//输出本次备份的磁盘名称
				string recordError = WriteDiskInfo(virtualMachine, false);
				if (!string.IsNullOrEmpty(recordError))
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, @"record vm disk failed:" + recordError);

				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "commit cfg", virtualMachine.TotalPercent);

				//记录磁盘信息快照信息
				var retSaveSnapshot = WriteCurrentDiskInfo(virtualMachine, ssRet.DiskInfos);
				if (retSaveSnapshot.Item1 != 0)
					return new Tuple<int, string>(retSaveSnapshot.Item1, retSaveSnapshot.Item2);
				virtualMachine.TotalPercent += 1;
				OnOperationNotice("Backup", "Export", "commit cfg", virtualMachine.TotalPercent);

				int retRC = RecordConfig(virtualMachine, psVm, retCD.Item3, retSaveSnapshot.Item3);
				if (retRC != 0) return new Tuple<int, string>(retRC, "record config failed.");

				virtualMachine.TotalPercent = 100;
				OnOperationNotice("Backup", "BackupFinish", "Backup Finish, The backup path is:" + this.Context.BackupPath, virtualMachine.TotalPercent);

				isSuccess = true;
				return new Tuple<int, string>(0, "backup success.");
			}
			catch (Exception e)
			{
				string error = "Backup failed,Error:" + e.Message;
				this.logs.Add(error);
				OnOperationNotice("Backup", "BackupFinish", error, -1);
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_EXPORT_VM_FAILED, error);
			}
			finally
			{
				// ClearBackup runs before the shares are dropped, so a network export folder can
				// still be reached while it is being deleted.
				if (!isSuccess)
					ClearBackup(virtualMachine);
				DisconnectShare();
				UnmappingDrive();

				// Context.Logs is cleared right after the copy, so the context keeps nothing after
				// the call. The lasting record is the LogManager entry named "backupfull".
				this.Context.Logs.AddRange(logs);
				LogManager.Instance.WriteInfos("backupfull", logs);
				this.Context.Logs.Clear();
			}
		}

		/// <summary>
		/// Goes through every recorded entry and unmaps each comma-separated letter on its own. A
		/// failure is logged and the remaining letters are still tried. The list itself is not
		/// emptied.
		/// </summary>
		private void UnmappingDrive()
		{
			if (this.mappingLetters == null) return;

			foreach (var f in this.mappingLetters)
			{
				var strs = f.Split(',');
				foreach (var drive in strs)
				{
					try
					{
						DriveHelper.Instance.UnmappingSubDrive(drive, this.logs);
					}
					catch (Exception e)
					{
						this.logs.Add("unmapping drive:" + drive + " failed:" + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// First disconnects every path in sharePaths, the list passed to each ConnectNetShare
		/// call, ignoring errors. Then, for each PathMapping, it disconnects and deletes the share
		/// that GetSharePath created. Mappings with no share name, which happens on a local host,
		/// and two-character names ending in $ are skipped, so drive shares such as "D$" are never
		/// removed.
		/// </summary>
		private void DisconnectShare()
		{
			foreach (var s in sharePaths)
			{
				try
				{
					cnet.Disconnect(s);
				}
				catch { }
			}

			foreach (var p in this.PathMappings)
			{
                if (string.IsNullOrEmpty(p.ShareName)) continue;
                if (p.ShareName.EndsWith("$") && p.ShareName.Length == 2) continue;

                try
				{
					mgr.DisconnectNetShare(cnet,p.ShareName, false);
					mgr.RemoveNetShare(p.ShareName);
				}
				catch { }
			}
		}

        /// <summary>
        /// 记录虚拟机配置
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="psVm"></param>
        private int RecordConfig(VmMachineInfo vm, PSVmInfo psVm, List<DiskChain> diskChains, List<DiskTree> diskTrees)
		{
			logs.Add("record config.");
			if (psVm == null)
			{
				psVm = mgr.GetVM(vm.VmID, true, null);
				if (psVm == null) return 0;
            }

			BackupVmConfig config = new BackupVmConfig
			{
				ConfigurationLocation = psVm.ConfigurationLocation,
				DiskInfos = Context.DiskInfos,
				DiskTrees = diskTrees,
				DiskChains = diskChains,
				VMId = new Guid(vm.VmID),
				Generation = psVm.Generation,
				MemoryAssigned = psVm.MemoryAssigned,
				MemoryMaximum = psVm.MemoryMaximum,
				MemoryStartup = psVm.MemoryStartup,
				ProcessorCount = psVm.ProcessorCount,
				SnapshotFileLocation = psVm.SnapshotFileLocation
			};
            var net = mgr.GetVMNetwork(vm.Name,logs,vm.VmID);
			// A VM with no reported network adapter records an empty switch name rather than null.
			config.SwitchName = net?.SwitchName??"";


            string file = AddUncPrefix(pathHead, vm.FullExportPath + "\\cfg.txt");
            // Paths longer than 248 characters are converted with GetLongPath, but only when long
            // paths are supported.
            if (file.Length > 248 && IsSupportLongPath)
            {
                file = GetLongPath(file, IsSupportLongPath, false);
            }

            string cfg = JsonConvert.SerializeObject(config);
			try
			{
				StreamWriter sw = new StreamWriter(file);
				sw.Write(cfg);
				sw.Close();
			}
			catch (Exception e)
			{
				logs.Add( "  create config file failed: ErrorCode:"+ WelbelorEnum.EC_BACKUP_MAKE_CFG_FAILED+", Message:" + e.Message);
				return WelbelorEnum.EC_BACKUP_MAKE_CFG_FAILED;
			}
			return 0;
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside a PowerShell single-quoted literal:
		/// vm's becomes 'vm''s'. Null becomes an empty literal.
		/// </summary>
		private static string EscapePsLiteral(string value)
		{
			return (value ?? "").Replace("'", "''");
		}

		/// <summary>
		/// The VM is selected by ID only; vmName does not appear in the command. Any output from
		/// the PowerShell process is treated as an error text and logged.
		/// </summary>
		private bool DisableAutoCheckpoint(string vmName, string vmID)
		{
			string cmdGet = "$vm=Get-VM -ID '" + EscapePsLiteral(vmID) + "';" +
				"Set-VM -VM $vm -AutomaticCheckpointsEnabled $False";
			string ret = PSHelper.ExecuteCommandWithProcess(Context.Connect, cmdGet);
			if (!string.IsNullOrEmpty(ret))
			{
				logs.Add(" Disble auto checkpoint failed:" + ret);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the checkpoint type to Standard. CreateBackupSnapshot calls this when a checkpoint
		/// attempt fails, then tries once more.
		/// </summary>
		private bool EnableCheckpoint(string vmName, string vmID)
		{
			string cmdGet = "$vm=Get-VM -ID '" + EscapePsLiteral(vmID) + "';" +
				"Set-VM -VM $vm -CheckpointType Standard";
			string ret = PSHelper.ExecuteCommandWithProcess(Context.Connect, cmdGet);
			if (!string.IsNullOrEmpty(ret))
			{
				logs.Add(" enabled checkpoint failed:" + ret);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Turns a source folder or file into a path readable from this machine. For a file, the
        /// folder is the part before the last backslash. Folders are matched without regard to
        /// case, and a file name is added to Disks only once. On a local host the path is used as
        /// is and the share name is empty. A remote host gets a new share named
        /// AR_&lt;TaskID&gt;_&lt;timestamp&gt;, or the drive's admin share when useRootShare is
        /// set.
        /// </summary>
        private Tuple<int, PathMapping> GetSharePath(string srcPath, bool useRootShare, bool isFile)
        {
            string path = srcPath;
            string fileName = "";
            if (isFile)
            {
                path = srcPath.Substring(0, srcPath.LastIndexOf("\\"));
                fileName = GetFileLastName(srcPath, false);
            }

            PathMapping map = this.PathMappings.Find(p => p.Path.ToLower() == path.ToLower());
            if (map != null)
            {
                if (!map.Disks.Exists(d => d.ToLower() == fileName.ToLower()))
                    map.Disks.Add(fileName);
                return new Tuple<int, PathMapping>(0, map);
            }

            string shareName = string.Format("AR_{0}_{1}", this.Context.CurrentTask.TaskID, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            string healDir = "";
            // A bare drive such as "D:" gets a trailing backslash and is always shared through its
            // root share.
            if (srcPath.EndsWith(":") && srcPath.Length == 2)
            {
                path += "\\";
                useRootShare = true;
            }

            if (srcPath.Length == 3 && srcPath.Substring(1) == @":\")
                useRootShare = true;
            // Worked example for a remote host: "D:\VMs\Disks\a.vhdx" with useRootShare gives the
            // folder "D:\VMs\Disks", the share "D$" and healDir "VMs\Disks". SharePath then
            // becomes the network path of D$ followed by "\VMs\Disks".
            if (useRootShare)
            {
                shareName = path.Substring(0, 1) + "$";
                if (path.Length > 3)
                    healDir = path.Substring(3);
            }

            if (!mgr.IsLocal)
            {
                // A nonzero code from ConnectToShare is returned with a null mapping and nothing
                // is recorded in PathMappings.
                int ret = ConnectToShare(cnet, path, shareName, logs, useRootShare);
                if (ret != 0)
                {
                    logs.Add(string.Format("Create share failed. ErrorCode:{0}", ret));
                    return new Tuple<int, PathMapping>(ret, null);
                }
            }
            else
            {
                shareName = "";
            }

            map = new PathMapping()
            {
                Path = path,
                ShareName = shareName,
                SharePath = mgr.IsLocal ? path : string.IsNullOrEmpty(healDir) ? mgr.GetFullNetSharePath(shareName) : (mgr.GetFullNetSharePath(shareName) + "\\" + healDir)//不支持嵌套路径映射
            };

            if (isFile)
                map.Disks.Add(fileName);

            this.PathMappings.Add(map);

            return new Tuple<int, PathMapping>(0, map);
        }


        /// <summary>
        /// Makes the configuration and checkpoint folders of the VM readable from this machine and
        /// adds their file sizes to Context.TotalSize. Returns (0, configuration path, checkpoint
        /// path, "") or (error code, "", "", message).
        /// </summary>
        private Tuple<int, string, string, string> InitShare(VmMachineInfo vm, PSVmInfo psVm)
		{
			logs.Add("init sh");

			if (string.IsNullOrEmpty(psVm.ConfigurationLocation))
				logs.Add("vm config path is null");

			string cfgPath = psVm.ConfigurationLocation;
			if (!mgr.IsLocal)
			{
				// The admin share is built from the drive letter of ConfigurationLocation. For
				// "E:\VMs\web01" the share is "E$", and the path becomes its network path plus
				// "\VMs\web01", because Substring(2) drops "E:".
				string shareName = psVm.ConfigurationLocation.Substring(0, 1) + "$";
				logs.Add("  conn to sh.");
				bool ret = this.mgr.ConnectNetShare(this.cnet, shareName, sharePaths, null, null, logs, true);
                if (!ret)
                {
                    mgr.DisconnectNetShare(cnet, shareName, false);
                    System.Threading.Thread.Sleep(1000);
                    logs.Add("retry conn");
                    ret = this.mgr.ConnectNetShare(this.cnet, shareName, sharePaths, null, null, logs, true);
                }
                // When the admin share cannot be reached after one retry, a dedicated share is
                // made for the configuration folder itself through GetSharePath, and its SharePath
                // becomes the source.
                if (!ret)
                {
                    //连接不了share,尝试创建新的映射
                    var tuple = GetSharePath(psVm.ConfigurationLocation, false, false);
                    if (tuple.Item1 != 0)
                        return new Tuple<int, string, string, string>(WelbelorEnum.EC_MAKE_STORE_NET_MAPPING_FAILED, "", "", this.logs[logs.Count - 1]);
                    logs.Add("retry1 conn");
                    this.mgr.ConnectNetShare(this.cnet, shareName, sharePaths, null, null, logs, true);

                    shareName = tuple.Item2.ShareName;
                    cfgPath = tuple.Item2.SharePath;
                }
                else
					cfgPath = FormatPath(mgr.GetFullNetSharePath(shareName) + "\\" + psVm.ConfigurationLocation.Substring(2));

				logs.Add("  cfg path:" + cfgPath);
            }

            string[] cfgFileNames = new string[0];
            try
            {
                logs.Add(cfgPath + "\\Virtual Machines");
                // The first listing only checks that the folder can be read and logs its file
                // count. The second listing collects the files in Virtual Machines whose names
                // begin with the VM ID. Either listing throwing ends the method with
                // EC_BACKUP_READ_VM_DATA_FAILED.
                cfgFileNames = Directory.GetFiles(cfgPath);
                logs.Add("dd" + cfgFileNames.Length);
                cfgFileNames = Directory.GetFiles(cfgPath + "\\Virtual Machines", vm.VmID + "*");
            }
            catch (Exception e)
            {
                logs.Add("init sh failed: list vm config error:" + e.Message);
                return new Tuple<int, string, string, string>(WelbelorEnum.EC_BACKUP_READ_VM_DATA_FAILED, "", "", "init sh failed: list vm config error:" + e.Message);
            }


            logs.Add("  stat size..");
            foreach (var cfg in cfgFileNames)
            {
                FileInfo fl = new FileInfo(cfg);
                Context.TotalSize += fl.Length;
                fl = null;
            }

			//[1] 获取配置路径文件列表(总备份大小)
			GC.Collect();

			//获取虚拟机快照数量，计算虚拟机快照文件大小
			string snapshotFileLocation = psVm.SnapshotFileLocation;
            // For each checkpoint, every file in the Snapshots folder whose name begins with the
            // checkpoint ID is added to the total. On a remote host the checkpoint drive's admin
            // share is used, and the result of that connection is not checked.
            List<SnapshotInfo> snapshots = mgr.GetVMSnapshotList(vm.Name,logs,vm.VmID);
            if (snapshots.Count > 0)
			{
				if (!mgr.IsLocal)
				{
					string shareName = psVm.SnapshotFileLocation.Substring(0, 1) + "$";
					bool ret = this.mgr.ConnectNetShare(this.cnet, shareName, sharePaths, null, null, logs, true);
					snapshotFileLocation = FormatPath(mgr.GetFullNetSharePath(shareName) + "\\" + psVm.SnapshotFileLocation.Substring(2));
				}

				foreach (var s in snapshots)
				{
					cfgFileNames = Directory.GetFiles(snapshotFileLocation + "\\Snapshots", s.SnapshotID + "*");
					foreach (var cfg in cfgFileNames)
					{
						FileInfo fl = new FileInfo(cfg);
						Context.TotalSize += fl.Length;
						fl = null;
					}
				}

				GC.Collect();
			}

			return new Tuple<int, string, string, string>(0, cfgPath, snapshotFileLocation, "");
		}


		/// <summary>
		/// 备份虚拟机磁盘
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="copyContext"></param>
		/// <returns></returns>
		private Tuple<int, string> ExportVirtualSystem(VmMachineInfo vm, List<DiskChain> diskChain, CopyContext copyContext, List<PSHardDiskDrive> currentDisks, List<DiskTree> diskTrees, bool isIncrement = false)
		{
			string backupHardDiskPath = AddUncPrefix(pathHead,vm.FullExportPath + @"\Virtual Hard Disks");
			try
			{
                logs.Add("create hard dir in destinaton storage");
				// The store share is reconnected before the folder is created, because an earlier
				// step may have dropped it.
				if (Context.StoreType == StoreType.NET_PATH)
					mgr.ConnectNetShare(this.cnet, StoreSharePath, sharePaths, Context.UserName, Context.Password, logs, false);

                var retCH = DirHelper.CreateDirectory(backupHardDiskPath,logs);
				if (retCH.Item1 != 0)
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create hard directory: " + backupHardDiskPath + " failed:" + retCH.Item2);
			}
			catch (Exception e)
			{
                return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create hard directory: " + backupHardDiskPath + " failed:" + e.Message);
			}


			//复制硬盘
			string[] snapshotRemovedDisks = new string[0];
			// In incremental mode, <VmID>.txt lists the file names stored since the last full
			// backup, as written by WriteDiskInfo, and those names are not copied again.
			if (isIncrement)
			{
				string dir = Local_Data_Dir;
				if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

				string path = dir + "\\" + vm.VmID + ".txt";
				if (File.Exists(path))
					snapshotRemovedDisks = File.ReadAllLines(path);
			}

			logs.Add(string.Format("begin export disk: total cnt:{0}", diskTrees.Count));

			List<string> copyList = new List<string>();

			var disks = diskTrees;
			foreach (var disk in disks)
			{
				logs.Add("path:" + disk.Path);
				
				string name = GetFileLastName(disk.Path, false);
                if (isIncrement && snapshotRemovedDisks.Contains(name))
                {
					logs.Add("  exclude:" + name);
					continue;
                }

				string copyPath = disk.Path;
				if (copyList.Contains(copyPath))
				{
					logs.Add(" File already copy:" + copyPath);
					continue;
				}

				// A file counts as missing only when the listing succeeds and returns no entries.
				// A failed listing is logged and the copy is still attempted.
				var ret = mgr.ListDirectory(disk.Path, mgr.IsLocal, logs);
				if (ret.Succeeded && (ret.Datas == null || ret.Datas.Count == 0))
				{
					logs.Add("Check File:" + disk.DiskName + " not exist.");

					var diskChainDisk = diskChain.Find(d => d.Path.ToLower() == disk.Path.ToLower());
					if (diskChainDisk == null)
					{
                        logs.Add("The disk not find in disk chain:" + name);
						continue;
					}

					// A missing file with no parent in the chain cannot be replaced, so it is
					// skipped. A differencing file in that state only adds a warning.
					if (string.IsNullOrEmpty(diskChainDisk.ParentPath))
					{
						logs.Add("parent path is empty.");
						if (name.ToLower().EndsWith(".avhdx") || name.ToLower().EndsWith(".avhd"))
						{
							logs.Add("warning: snapdisk not found parent disk." + name);
						}
						continue;
					}
					else
					{
						copyPath = diskChainDisk.ParentPath;
						logs.Add(" snapdisk not found. copy parent:" + copyPath);

						// In incremental mode, a missing differencing disk whose parent is a base
						// .vhdx or .vhd file is skipped, so base disks are not copied again.
						if (isIncrement && (copyPath.ToLower().EndsWith(".vhdx") || copyPath.ToLower().EndsWith(".vhd")))
						{
							logs.Add("  increament:parent is base disk. ignore");
							continue;
						}

						// Walks up the chain until it finds a file that exists and is not on
						// removeDisk. Example: a missing x.avhdx has the parent p.avhdx, which is
						// on removeDisk, so the walk moves on to p's parent b.vhdx. If b.vhdx
						// exists, it is copied instead. When the chain ends first, copyPath is
						// emptied and the disk is skipped.
						while (true)
						{
							var ret1 = mgr.ListDirectory(copyPath, mgr.IsLocal, logs);
							bool existDel = false;
							if (copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
								existDel = removeDisk.Exists(r => r.Path.ToLower() == copyPath.ToLower());
							if (existDel || !ret1.Succeeded || (ret1.Datas == null || ret1.Datas.Count == 0))
							{
								logs.Add(" [parent not exist] yet.existDel:" + (existDel ? "true" : "false") + ",error:" + ret1.ErrorMessage);
                                diskChainDisk = diskChain.Find(d => d.Path.ToLower() == copyPath.ToLower());
								if (diskChainDisk != null && !string.IsNullOrEmpty(diskChainDisk.ParentPath))
								{
									copyPath = diskChainDisk.ParentPath;
								}
								else
								{
									logs.Add(" copy parent not found:" + disk.Path);
									copyPath = "";
									break;
								}
							}
							else
							{
								logs.Add(" last copy parent:" + copyPath);
								break;
							}
						}

						if (string.IsNullOrEmpty(copyPath))
						{
							continue;
						}
					}
				}
				else
				{
					if (ret.Succeeded)
						logs.Add("Check File:" + disk.DiskName + " does exist.");
					else logs.Add("Check File:" + disk.DiskName + " return error." + ret.ErrorMessage);
				}

				if (copyList.Contains(copyPath))
				{
					logs.Add(" File already copy.:" + copyPath);
					continue;
				}
				else
					name = GetFileLastName(copyPath, false);

				// The source folder is reached through its drive's root share on a remote host, so
				// the copy reads from the share path plus the file name.
				Tuple<int, PathMapping> shareTuple = GetSharePath(copyPath, true, true);
				string switchDiskPath = FormatPath(shareTuple.Item2.SharePath + "\\" + name);

				logs.Add("copy File: From=>" + switchDiskPath + ", dest=>" + backupHardDiskPath + "\\" + name);

				if (Context.StoreType == StoreType.NET_PATH)
					mgr.ConnectNetShare(this.cnet, StoreSharePath, sharePaths, Context.UserName, Context.Password, logs, false);

				// The shared log list of the context is cleared before each copy, so only the
				// messages of this copy are added to logs.
				copyContext.Logs.Clear();
				CopyFileV2(switchDiskPath, backupHardDiskPath + "\\" + name, vm, copyContext, 0, isIncrement ? 3 : 2);
				logs.AddRange(copyContext.Logs);

				if (!copyContext.Success)
				{
					logs.Add("  Percent:" + vm.TotalPercent);
					logs.Add(copyContext.ErrorMessage ?? "Copy file failed");
					if (copyContext.Cancel)
						return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, copyContext.ErrorMessage);
                    // After a failed copy, the source is listed again. If it has disappeared and
                    // is a differencing file, the partial target is deleted and its ancestors are
                    // copied instead. If it has disappeared and is a base file, it is skipped.
                    ret = mgr.ListDirectory(copyPath, mgr.IsLocal, logs);
                    if (ret.Succeeded && (ret.Datas == null || ret.Datas.Count == 0))
                    {
						logs.Add("Copy failed, Check File:" + name + " not exist.");

						if (copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
                        {
							//尝试重新拷贝
							if (File.Exists(backupHardDiskPath + "\\" + name)) File.Delete(backupHardDiskPath + "\\" + name);

							Tuple<int, string> retParents =  CopyParents(vm, diskChain, copyContext, copyPath, snapshotRemovedDisks, copyList, isIncrement);
							if (retParents.Item1 != 0) return retParents;
							continue;
                        }
						else continue;
					}

                    if (ret.Succeeded)
                        logs.Add("Copy failed,Check File:" + name + " does exist.");
					else logs.Add("Copy failed,Check File:" + name + " return error." + ret.ErrorMessage);
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, copyContext.ErrorMessage);
				}

				// The disk's own path is recorded, not copyPath. So when an ancestor was copied in
				// its place, a later tree entry for that ancestor is only skipped by the second check
				// against copyList, not by the first one.
				copyList.Add(disk.Path);

				// Only differencing files have parents to follow. CopyParents walks up from
				// copyPath, the file actually copied.
				if (copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
				{
					Tuple<int, string> retParents = CopyParents(vm, diskChain, copyContext, copyPath, snapshotRemovedDisks, copyList, isIncrement);
					if (retParents.Item1 != 0) return retParents;
				}
            }

			return new Tuple<int, string>(0, "backup disk success.");
		}



        /// <summary>
        /// Copies the parents of currentDisk recursively, one level per call, until it reaches a
        /// disk without a parent, a base disk in incremental mode, or a disk that was already
        /// copied. Problems such as a disk missing from the chain return "pass" (code 0) so that
        /// the caller goes on. An exception fails the copy with EC_BACKUP_READ_VM_DATA_FAILED.
        /// </summary>
        private Tuple<int, string> CopyParents(VmMachineInfo vm, List<DiskChain> diskChain, CopyContext copyContext, string currentDisk, string[] snapshotRemovedDisks,List<string> copyList, bool isIncrement = false)
        {
            // Each call handles one level, so the recursion is as deep as the part of the chain
            // still to copy.
            logs.Add("execute copy continues:" + currentDisk);

            if (string.IsNullOrEmpty(currentDisk))
            {
                logs.Add("current disk is null");
                return new Tuple<int, string>(0, "pass");
            }

            try
            {
                string name = GetFileLastName(currentDisk,false);
                if (isIncrement && snapshotRemovedDisks.Contains(name))
                {
                    logs.Add("  exclude.:" + name);
                    return new Tuple<int, string>(0, "pass");
                }

                var diskChainDisk = diskChain.Find(d => d.Path.ToLower() == currentDisk.ToLower());
                if (diskChainDisk == null)
                {
                    logs.Add("The disk not find in disk chain.:" + name);
                    return new Tuple<int, string>(0, "pass");
                }


                if (string.IsNullOrEmpty(diskChainDisk.ParentPath))
                {
                    logs.Add("parent path is empty..");
                    if (name.ToLower().EndsWith(".avhdx") || name.ToLower().EndsWith(".avhd"))
                    {
                        logs.Add("warning: the parent disk not found for snapdisk." + name);
                    }
                    return new Tuple<int, string>(0, "pass");
                }



                string copyPath = diskChainDisk.ParentPath;
                logs.Add(" the parent exist for snapdisk. copy parent:" + copyPath);

                // Incremental runs also stop at an ancestor whose name is already listed in
                // <VmID>.txt, besides stopping at any base .vhdx or .vhd file.
                if (isIncrement && (copyPath.ToLower().EndsWith(".vhdx") || copyPath.ToLower().EndsWith(".vhd") || snapshotRemovedDisks.Contains(GetFileLastName(copyPath, false))))
                {
                    logs.Add("  increament:parent is base disk. ignore");
                    return new Tuple<int, string>(0, "pass");
                }

                if (copyList.Contains(copyPath))
                {
                    logs.Add(" File already copy..:" + copyPath);
                    return new Tuple<int, string>(0, "pass");
                }

                var ret = mgr.ListDirectory(copyPath, mgr.IsLocal, logs);
                // A missing differencing ancestor is skipped and the walk goes on to its own
                // parent. A missing base file ends the walk with "pass".
                if (!ret.Succeeded || (ret.Datas == null || ret.Datas.Count == 0))
                {
                    logs.Add("check parent disk not exist." + copyPath);
                    if (copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
                    {
                        return CopyParents(vm, diskChain, copyContext, copyPath, snapshotRemovedDisks, copyList, isIncrement);
                    }
                    else return new Tuple<int, string>(0, "pass");
                }

                name = GetFileLastName(copyPath, false);
                Tuple<int, PathMapping> shareTuple = GetSharePath(copyPath, true, true);
                string backupHardDiskPath = AddUncPrefix(pathHead,vm.FullExportPath + @"\Virtual Hard Disks");
                string switchDiskPath = FormatPath(shareTuple.Item2.SharePath + "\\" + name);

                logs.Add("copy File: From=>" + switchDiskPath + ", dest=>" + backupHardDiskPath + "\\" + name);

                if (Context.StoreType == StoreType.NET_PATH)
                    mgr.ConnectNetShare(this.cnet, StoreSharePath, sharePaths, Context.UserName, Context.Password, logs, false);

                copyContext.Logs.Clear();
                CopyFileV2(switchDiskPath, backupHardDiskPath + "\\" + name, vm, copyContext, 0, isIncrement ? 3 : 2);
                logs.AddRange(copyContext.Logs);

                if (!copyContext.Success)
                {
                    logs.Add("  Percent:" + vm.TotalPercent);
                    logs.Add(copyContext.ErrorMessage ?? "Copy file failed");
                    if (copyContext.Cancel)
                        return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, copyContext.ErrorMessage);
                    ret = mgr.ListDirectory(copyPath, mgr.IsLocal, logs);
                    if (ret.Succeeded && (ret.Datas == null || ret.Datas.Count == 0))
                    {
                        logs.Add("Copy failed, Check File:" + name + " not exist.");
                        if (copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
                        {
                            return CopyParents(vm, diskChain, copyContext, copyPath, snapshotRemovedDisks, copyList, isIncrement);
                        }
                        return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, copyContext.ErrorMessage);
                    }

                    if (ret.Succeeded)
                        logs.Add("Copy failed,Check File:" + name + " does exist.");
                    else logs.Add("Copy failed,Check File:" + name + " return error." + ret.ErrorMessage);
                    return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, copyContext.ErrorMessage);
                }

                // The child path passed in is recorded here, not the parent that was just copied.
                copyList.Add(currentDisk);

                if ( copyPath.ToLower().EndsWith(".avhdx") || copyPath.ToLower().EndsWith(".avhd"))
                {
                    return CopyParents(vm, diskChain, copyContext, copyPath, snapshotRemovedDisks, copyList, isIncrement);
                }
            }
            catch(Exception e)
            {
                logs.Add("Execute copy continus failed:" + e.Message);
                return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, "Execute copy continus failed:" + e.Message);
            }

            return new Tuple<int, string>(0, "success");
        }

        /// <summary>
        /// 获取虚拟机磁盘及磁盘链
        /// </summary>
        /// <param name="virtualMachine"></param>
        /// <param name="isfull"></param>
        /// <returns></returns>
        private Tuple<int, string, List<DiskChain>, List<PSHardDiskDrive>> CollectionDiskList(VmMachineInfo virtualMachine, bool isfull = false)
        {
            string error = "";
            int retryChain = 0;
            int retryRemove = 0;
            List<PSHardDiskDrive> diskInfos = null;
            List<DiskChain> diskChains = null;

            while (true)
            {
                while (true)
                {
                    diskInfos = mgr.GetVMHardDrive(virtualMachine.Name, virtualMachine.VmID, logs, isfull);
                    logs.Add(diskInfos == null ? "null" : "not null");
                    if (diskInfos == null || diskInfos.Count == 0)
                    {
                        error = "List vm disk info failed";
                        OnOperationNotice("Backup", "ListDisk", error, -2);
                        return new Tuple<int, string, List<DiskChain>, List<PSHardDiskDrive>>(WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED, error, null, null);
                    }

                    // For a full backup it keeps waiting until no attached drive is an .avhdx or
                    // .avhd file. It removes marker checkpoints and sleeps 2 s between checks,
                    // with at most nine removals; on the tenth check it gives up waiting and uses
                    // the list as it is.
                    if (!isfull) break;

                    //全量备份时等待快照磁盘合并
                    bool hasSnapshotDisk = diskInfos.Where(d => !string.IsNullOrEmpty(d.Path)).ToList()
                        .Exists(d => d.Path.ToLower().EndsWith(".avhdx") || d.Path.ToLower().EndsWith(".avhd"));
                    if (!hasSnapshotDisk) break;

                    retryRemove++;
                    if (retryRemove >= 10) break;

                    RemoveAutoSnapshot(virtualMachine);
                    System.Threading.Thread.Sleep(2000);
                }

                foreach (var d in diskInfos)
                    logs.Add(" ->" + d.Path);

                logs.Add("collection disk.");
                // isInit is true, so one unreadable VHD makes GetVMDiskChain read the drive list
                // again once instead of failing at once.
                var chainRet = GetVMDiskChain(virtualMachine, diskInfos, true);
                if (chainRet.Item1 == 0)
                {
                    diskChains = chainRet.Item2;
                    logs.Add("vmdiskchain cnt:" + diskChains.Count);
                    try
                    {
                        foreach (var c in diskChains) logs.Add(" ->" + c.Path);
                    }
                    catch { }
                    break;
                }

                retryChain++;
                if (retryChain >= 10)
                    return new Tuple<int, string, List<DiskChain>, List<PSHardDiskDrive>>(chainRet.Item1, chainRet.Item3, null, null);
                System.Threading.Thread.Sleep(1000);
            }

            try
            {
                // ResetDiskExtension is called when no chain path ends in the current
                // DiskExtension or DiskSnapshotExtension.
                if (!diskChains.Exists(d => d.Path.ToLower().EndsWith(DiskExtension) || d.Path.ToLower().EndsWith(DiskSnapshotExtension)))
                    ResetDiskExtension();

                logs.Add("disks cnt:" + diskChains.Count);
                // Each attached drive and its ancestors share one DiskIndex. GroupBy keeps the
                // order in which items first appear, and GetVMDiskChain adds the attached file
                // before its parents, so chainDisks[0] is the attached file. RealSize adds up the
                // file sizes of the whole chain: a 2 GB differencing file over a 30 GB base gives
                // 32 GB.
                var groups = diskChains.GroupBy(d => d.DiskIndex).ToList();
                Context.DiskInfos = new List<VmVHDisk>();
                foreach (var g in groups)
                {
                    List<DiskChain> chainDisks = g.ToList();
                    logs.Add("dks count:" + chainDisks.Count);

                    PSHardDiskDrive drive = null;
                    foreach (var cd in chainDisks)
                    {
                        drive = diskInfos.Find(ds => (ds.Path ?? "").ToLower() == (cd.Path ?? "").ToLower());
                        if (drive != null) break;
                    }

                    if (drive == null)
                        logs.Add("disk infos cannot found dks path." + chainDisks[0].Path);

                    // When no drive matches a chain path, the controller fields fall back to
                    // DiskIndex and Sort, and the type and name are empty.
                    VmVHDisk vhDisk = new VmVHDisk()
                    {
                        ID = chainDisks[0].DiskIdentifier,
                        Path = chainDisks[0].Path,
                        ControllerType = drive != null ? drive.ControllerType : "",
                        ControllerNumber = drive != null ? drive.ControllerNumber : chainDisks[0].DiskIndex,
                        ControllerLocation = drive != null ? drive.ControllerLocation : chainDisks[0].Sort,
                        allocSize = chainDisks[0].Size,
                        RealSize = chainDisks.Sum(di => di.FileSize),
                        Name = drive != null ? drive.Name : ""
                    };
                    Context.DiskInfos.Add(vhDisk);
                }

                logs.Add(" collection current disk success.");
                return new Tuple<int, string, List<DiskChain>, List<PSHardDiskDrive>>(0, "Scan disk info success.", diskChains, diskInfos);
            }
            catch (Exception e)
            {
                logs.Add(" collection current disk failed:" + e.Message);
                return new Tuple<int, string, List<DiskChain>, List<PSHardDiskDrive>>(WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED, e.Message, null, null);
            }
        }

        /// <summary>
        /// 备份虚拟机快照
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="snapshotFileLocation"></param>
        /// <param name="copyContext"></param>
        /// <returns></returns>
        private Tuple<int, string> BackupVmSnapshot(VmMachineInfo vm, string snapshotFileLocation,string cfgPath,CopyContext copyContext)
		{
			OnOperationNotice("Backup", "Export", "back snapshot", vm.TotalPercent);

			string backupSnapshotPath = AddUncPrefix(pathHead,vm.FullExportPath + @"\Snapshots");
			try
			{
                if (Context.StoreType == StoreType.NET_PATH)
                    mgr.ConnectNetShare(this.cnet, StoreSharePath, sharePaths, Context.UserName, Context.Password, logs, false);

                var retCH = DirHelper.CreateDirectory(backupSnapshotPath,logs);
				if (retCH.Item1 != 0)
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create ss directory: " + backupSnapshotPath + " failed:" + retCH.Item2);
			}
			catch (Exception e)
			{
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create ss directory: " + backupSnapshotPath + " failed:" + e.Message);
			}

			List<SnapshotInfo> snapshots = mgr.GetVMSnapshotList(vm.Name, logs, vm.VmID);
			if (snapshots.Count == 0) return new Tuple<int, string>(0, "backup snapshot success.");
			string fromPath = cfgPath;
            if (string.IsNullOrEmpty(cfgPath))
            {
                fromPath = snapshotFileLocation;
                if (!mgr.IsLocal)
                {
                    string shareName = snapshotFileLocation.Substring(0, 1) + "$";
                    bool ret = this.mgr.ConnectNetShare(this.cnet, shareName, sharePaths, null, null, logs,true);
                    fromPath = FormatPath(mgr.GetFullNetSharePath(shareName) + "\\" + snapshotFileLocation.Substring(2));
                }
            }

            string fromFile = fromPath + @"\Snapshots";
			foreach (var ss in snapshots)
			{
				CopyFiles(fromFile, backupSnapshotPath, vm, copyContext, true, ss.SnapshotID + ".*", false);

				if (!copyContext.Success)
				{
					logs.AddRange(copyContext.Logs);
					logs.Add(copyContext.ErrorMessage ?? "Copy file failed");
					if (copyContext.Cancel)
						return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, copyContext.ErrorMessage);
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, copyContext.ErrorMessage);
				}
			}
			return new Tuple<int, string>(0, "backup snapshot success.");
		}

        /// <summary>
        /// 备份虚拟机配置
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="copyContext"></param>
        /// <returns></returns>
        private Tuple<int, string> BackupVmConfig(VmMachineInfo vm, string configurationLocation,string cfgPath, CopyContext copyContext)
		{
			OnOperationNotice("Backup", "Export", "back config", vm.TotalPercent);

			logs.Add("bak cfg");
			string backupCfgPath = AddUncPrefix(pathHead,vm.FullExportPath + @"\Virtual Machines");

			try
			{
				logs.Add("create cfg dir in destinaton storage");
                if (Context.StoreType == StoreType.NET_PATH)
					mgr.ConnectNetShare(this.cnet, StoreSharePath, sharePaths, Context.UserName, Context.Password, logs, false);

                var retCH = DirHelper.CreateDirectory(backupCfgPath,logs);
				if (retCH.Item1 != 0)
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create config directory: " + backupCfgPath + " failed:" + retCH.Item2);
			}
			catch (Exception e)
			{
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Create config directory: " + backupCfgPath + " failed:" + e.Message);
			}

			logs.Add("begin cp f");

            string fromPath = cfgPath;

            string fromFile = fromPath + @"\Virtual Machines";
			try
			{
				Directory.GetFiles(fromFile);
				logs.Add("verify s s.");
			}
			catch (Exception e)
			{
				logs.Add("verify s f." + e.Message);
                // A UNC source is trimmed down to its share and folder before reconnecting.
                // "\\?\UNC\host\E$\VMs" becomes "?\UNC\host\E$\VMs", then "UNC\host\E$\VMs", then
                // "host\E$\VMs", and finally "E$\VMs" once the host part is dropped.
                if (cfgPath.StartsWith("\\\\"))
                {
                    string path = cfgPath.Substring(2);
                    if (path.StartsWith("?")) path = path.Substring(2);
                    if (path.ToLower().StartsWith("unc")) path = path.Substring(4);
                    path = path.Substring(path.Split('\\')[0].Length + 1);
                    logs.Add("  " + path);
                    mgr.ConnectNetShare(this.cnet, path, sharePaths, null, null, logs,true);
                }
                else
                {
                    logs.Add("  verify path" + cfgPath);
                    mgr.ConnectNetShare(this.cnet, cfgPath, sharePaths, null, null, logs, true);
                }
            }

            CopyFiles(fromFile, backupCfgPath, vm, copyContext, true, vm.VmID + ".*", false);
			logs.AddRange(copyContext.Logs);
			try
			{
				// A folder named after the VM ID in the destination is deleted before the copy
				// result is checked. A failed delete is only logged.
				if (Directory.Exists(backupCfgPath + "\\" + vm.VmID)) Directory.Delete(backupCfgPath + "\\" + vm.VmID, true);
			}
			catch(Exception e)
			{
				logs.Add("Remove VMID directory failed:" + e.Message);
			}

			if (!copyContext.Success)
			{
				logs.Add(copyContext.ErrorMessage ?? "Copy file failed");
				if (copyContext.Cancel)
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, copyContext.ErrorMessage);
				else return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_READ_VM_DATA_FAILED, copyContext.ErrorMessage);
			}
			return new Tuple<int, string>(0, "backup cfg success.");
		}

		
		/// <summary>
		/// 记录本次备份的磁盘文件名
		/// </summary>
		/// <param name="vm"></param>
		/// /// <param name="isAppend"></param>
		/// <returns></returns>
		private string WriteDiskInfo(VmMachineInfo vm,bool isAppend)
		{
			try
			{
				string dir = Local_Data_Dir;
				if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

				string path = dir + "\\" + vm.VmID + ".txt";

				//全量备份覆盖写入磁盘文件名

				string welbelorDir = AddUncPrefix(pathHead,vm.FullExportPath + "\\Virtual Hard Disks");
                if (welbelorDir.Length > 248 && IsSupportLongPath)
                {
                    welbelorDir = GetLongPath(welbelorDir, IsSupportLongPath, false);
                }

				logs.Add("list dir " + welbelorDir);
				// The export folder is listed from this machine, so the local flag is passed as
				// true whatever the VM host is.
				var ret = mgr.ListDirectory(welbelorDir, true, logs);
				logs.Add(" ->" + (ret.Succeeded ? "success" : "failed:" + ret.ErrorMessage));
				if (!ret.Succeeded) return ret.ErrorMessage;

				using StreamWriter sw = new StreamWriter(path, isAppend);

				foreach (var file in ret.Datas)
				{
					sw.WriteLine(file.Name);
                }

                sw.Close();


            }
			catch (Exception ex)
			{
				logs.Add("list dir exception:" + ex.Message);
                return ex.Message;
			}

			return "";
		}

		/// <summary>
		/// 记录本次备份的磁盘文件链-;分割,磁盘|父节点;|子磁盘1,子磁盘2....
		/// </summary>
		/// <param name="vm"></param>
		/// /// <param name="isAppend"></param>
		/// <returns></returns>
		private Tuple<int, string,List<DiskTree>> WriteCurrentDiskInfo(VmMachineInfo vm,List<PSHardDiskDrive> diskInfos,List<DiskChain> diskChains = null)
		{
			logs.Add("begin record current disk chain");

			string dir = Local_Data_Dir;
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

			// If no chain was supplied, it is rebuilt from the disks. EC_BACKUP_RECORD_VM_DATA_FAILED covers every
			// failure in this method.
			if (diskChains == null)
			{
				Tuple<int, List<DiskChain>, string> chainRet = GetVMDiskChain(vm, diskInfos);
				if (chainRet.Item1 != 0)
					return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, "write failed." + chainRet.Item3, null);
				diskChains = chainRet.Item2;
			}

			//记录磁盘链
			string chainPath = dir + "\\" + vm.VmID + "_cur.txt";
			try
			{
				
				StreamWriter sw = new StreamWriter(chainPath, false);
				sw.WriteLine(JsonConvert.SerializeObject(diskChains));
				sw.Close();
				logs.Add(" record current disk success.");
			}
			catch(Exception e)
			{
				logs.Add(" record current disk failed:" + e.Message);
				return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, "Record current disk failed:" + e.Message,null);
			}


			logs.Add(" record current disk tree success.");

			//记录磁盘父子结构
			string path = dir + "\\" + vm.VmID + "_tree.txt";
			try
			{
				Tuple<int, string, List<DiskTree>> diskRet = GetDiskTree(vm, diskInfos);
				if (diskRet.Item1 != 0) return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, diskRet.Item2, null);
				logs.Add("w to f");

				StreamWriter sw = new StreamWriter(path, false);
				sw.WriteLine(JsonConvert.SerializeObject(diskRet.Item3));
				sw.Close();
				logs.Add(" record current disk tree success.");
				return new Tuple<int, string, List<DiskTree>>(0, "", diskRet.Item3);
			}
			catch (Exception e)
			{
				logs.Add(" record current disk tree failed:" + e.Message);
				return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, "Record current disk tree failed:" + e.Message,null);
			}
		}

		/// <summary>
		/// Builds a flat chain list. For each drive with a path there is one entry with Sort 0,
		/// then its ancestors with Sort 1, 2 and so on, all sharing the drive's DiskIndex. Example:
		/// drives A.avhdx (parent A.vhdx) and B.vhdx give A.avhdx (0,0), A.vhdx (0,1) and B.vhdx
		/// (1,0). Null or empty diskInfos are read from the VM.
		/// </summary>
		private Tuple<int, List<DiskChain>,string> GetVMDiskChain(VmMachineInfo vm, List<PSHardDiskDrive> diskInfos,bool isInit = false)
		{
			
			List<DiskChain> list = new List<DiskChain>();
            string ret = "";
            bool reTry = false;

			while (true)
			{
				if (diskInfos == null || diskInfos.Count == 0)
				{
					diskInfos = this.mgr.GetVMHardDrive(vm.Name, vm.VmID, logs);
					logs.Add("get hard disk complete." + diskInfos?.Count);

					if (diskInfos == null || diskInfos.Count == 0)
					{
						OnOperationNotice("Backup", "list disk", "list vm disk failed", -2);
						return new Tuple<int, List<DiskChain>, string>(WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED, null, "list vm disk failed");
					}
				}

				logs.Add("fetch disk..");

				bool restart = false;
				// Counts only drives whose VHD info could be read, so DiskIndex runs 0, 1, 2 and
				// so on over those drives, and drives with an empty path are not counted.
				int i = -1;
				foreach (var d in diskInfos)
				{
					if (string.IsNullOrEmpty(d.Path))
						continue;


					int retry = 0;

					PSVhdFile diskFile = null;

					while (true)
					{
						logs.Add("fetch disk :" + d.Path);

						// Each drive is read up to 10 times, one second apart. With isInit set,
						// the last failure leaves diskFile null for the restart handling below;
						// otherwise it fails the chain at once.
						PSResult<PSVhdFile> vhdRet = this.mgr.GetVhdInfo(d.Path);
						if (vhdRet.Succeeded && vhdRet.Data!=null)
						{
							diskFile = vhdRet.Data;
							break;
						}

						retry++;
						if (retry >= 10)
						{
                            ret = vhdRet.Succeeded ? "get vhd:file can not found:" + d.Path : "get vhd:" + (vhdRet.ErrorMessage??"失败");
                            logs.Add(ret);
                            if (isInit)
                            {
                                break;
                            }
                            return new Tuple<int, List<DiskChain>, string>(WelbelorEnum.EC_BACKUP_GET_VM_HARD_DISK_FAILED, null, ret);
						}
						System.Threading.Thread.Sleep(1000);
					}

					// With isInit set, a disk that cannot be read causes one fresh read of the
					// drive list and a restart from scratch; the caller's list is left as it is. A
					// second failure fails the chain, as without isInit.
					if (isInit && diskFile == null)
					{
						//尝试重新获取磁盘信息
						if (!reTry)
						{
							diskInfos = null;
							reTry = true;
							list.Clear();
							logs.Add("get vhd failed=>reget.");
							restart = true;
							break;
						}
						else {
							logs.Add("get vhd failed.");
							return new Tuple<int, List<DiskChain>, string>(WelbelorEnum.EC_BACKUP_GET_VM_HARD_DISK_FAILED, null, ret);
						}
					}
					else
					{
						i++;

						int sort = 0;
						list.Add(new DiskChain
						{
							Path = d.Path,
							ParentPath = diskFile.ParentPath,
							Sort = 0,
							DiskIndex = i,
							DiskIdentifier = diskFile.DiskIdentifier,
							FileSize = diskFile.FileSize,
							Size = diskFile.Size
						});

						logs.Add("get parent");
						logs.Add("get parent for disk:" + diskFile.Path);

					
						//获取磁盘的父节点
						ret = GetParentDisk(diskFile.ParentPath, list, sort + 1);
						// GetParentDisk returns an empty string on success. Any text is an error,
						// and the whole chain is dropped with code 4022.
						if (!string.IsNullOrEmpty(ret))
						{
							ret = " get p disk failed. d='" + diskFile.ParentPath + "', Error=" + ret;
                            logs.Add(ret);
                            return new Tuple<int, List<DiskChain>, string>(4022, null, ret);
						}
					}
				}

				// A restart goes round the outer loop with diskInfos set to null, so the drive
				// list is read again from the VM.
				if (restart) continue;
				break;
			}

			logs.Add(" list current disk success.");

			return new Tuple<int, List<DiskChain>, string>(0, list,"");
		}

		/// <summary>
		/// 获取磁盘对应树结构
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="diskInfos"></param>
		/// <returns></returns>
		private Tuple<int, string, List<DiskTree>> GetDiskTree(VmMachineInfo vm, List<PSHardDiskDrive> diskInfos,List<SnapshotInfo> snapshots = null)
		{
			List<DiskTree> trees = new List<DiskTree>();
			int reTry = 0;
			int retryTimes = 0;
			List<PSnapshotDisk> ssDisks = null;
			List<SnapshotInfo> sortedSnapshots = null;

			while (true)
			{
				if (snapshots == null || snapshots.Count == 0)
				{
					logs.Add("snap.cnt:0");

					snapshots = this.mgr.GetVMSnapshotList(vm.Name, logs, vm.VmID);

					if (snapshots == null || snapshots.Count == 0)
					{
						logs.Add("ss cnt is 0");
						if (diskInfos == null)
							logs.Add("disk info is nll");
						//无自动快照
						int retryVhd = 0;
						int retryReload = 0;
						while (true)
						{
							if (diskInfos.Count == 0)
							{
								logs.Add("diskInfos.cnt:0");
								return new Tuple<int, string, List<DiskTree>>(0, "", new List<DiskTree>());
							}
							bool reload = false;
							foreach (var d in diskInfos)
							{
								if (string.IsNullOrEmpty(d.Path))
								{
									logs.Add("path is null");
									continue;
								}
								if (string.IsNullOrEmpty(d.Path)) continue;
								//获取磁盘信息
								PSResult<PSVhdFile> diskRet = null;
								retryVhd = 0;
								while (true)
								{
									diskRet = this.mgr.GetVhdInfo(d.Path);
									if (diskRet == null)
										logs.Add("get vhd f, ret is null");
									if (diskRet.Data != null) break;

									retryVhd++;
									logs.Add(string.Format("Get Vhd info failed:{0},retry:{1}", d.Path, retryVhd));

									// After 10 failed reads 500 ms apart, the drive list is read
									// again into the caller's list and the pass restarts with an
									// empty tree, up to 10 reloads.
									if (retryVhd >= 10)
									{
										retryReload++;
										if (retryReload >= 10)
											return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_GET_VM_HARD_DISK_FAILED, "", new List<DiskTree>());

										logs.Add(string.Format("reget disk info.retry:{0}", retryReload));
										retryVhd = 0;
										diskInfos.Clear();
										var drives = this.mgr.GetVMHardDrive(vm.Name, vm.VmID, logs);
										logs.Add(string.Format("reget cnt:{0}", drives.Count));
										if (drives.Count > 0) logs.Add(" diskname:" + drives[0].Path);
										diskInfos.AddRange(drives);
										trees.Clear();

										reload = true;
										break;
									}
									System.Threading.Thread.Sleep(500);
								}

								if (reload) break;

								if (!diskRet.Succeeded) continue;

								logs.Add("get disk name");
								DiskTree tree = new DiskTree()
								{
									Level = 0,
									SnapshotId = Guid.Empty.ToString(),
									SnapshotName = "",
									SnapshotTime = DateTime.Now,

									ParentPath = "",
									ParentDiskName = "",

									Path = d.Path,
									DiskName = GetFileLastName(d.Path, false),
									ChildDisks = new List<string>(),
									ChildPaths = new List<string>(),
									Length = diskRet.Data.FileSize,
                                };
								trees.Add(tree);
							}

							if (reload) continue;
							break;
						}

						return new Tuple<int, string, List<DiskTree>>(0, "", trees);
					}

				}

				//获取磁盘列表
				sortedSnapshots = snapshots.OrderBy(s => s.CreationTime).ToList<SnapshotInfo>();

				reTry = 0;

				while (true)
				{
					if (sortedSnapshots.Count == 0)
					{
						logs.Add("ss list is null");
						break;
					}

					// The disks of the oldest checkpoint are read up to 10 times, 500 ms apart, in
					// each round. After a failed round the checkpoint list is cleared so the outer
					// loop reads it again, and five failed rounds end the method.
					ssDisks = mgr.GetSnapshotDisk(vm, sortedSnapshots[0].SnapshotID, logs);
					if (ssDisks != null && ssDisks.Count > 0)
						break;

					logs.Add(string.Format("DiskTree:get ss disk failed:retry:{0}", reTry));

					if (reTry >= 10)
					{
						retryTimes++;
						if (retryTimes >= 5)
							return new Tuple<int, string, List<DiskTree>>(WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED, "List disk info of snapshot failed", new List<DiskTree>());

						reTry = 0;
						snapshots.Clear();
						ssDisks?.Clear();

						System.Threading.Thread.Sleep(500);

						break;

					}
					System.Threading.Thread.Sleep(500);
					reTry++;
				}

				if (ssDisks != null && ssDisks.Count > 0)
				{
					break;
				}
			}


			List<DiskTree> firstLevel = new List<DiskTree>();

			//插入第一层,快照创建磁盘
			foreach (var d in ssDisks)
			{
				if (string.IsNullOrEmpty(d.Path))
					continue;
				logs.Add("18");
				var ssTree = new DiskTree()
				{
					Level = 0,
					SnapshotId = sortedSnapshots[0].SnapshotID,
					SnapshotName = sortedSnapshots[0].Name,
					SnapshotTime = sortedSnapshots[0].CreationTime,

					ParentPath = "",
					ParentDiskName = "",

					Path = d.Path,
					DiskName = GetFileLastName(d.Path, false),
					ChildDisks = new List<string>(),
					ChildPaths = new List<string>(),
				};
				logs.Add("188");
				//获取磁盘信息
				logs.Add("187:"+d.Path);
				// The length comes from the first entry of the directory listing. A listing that
				// returns nothing leaves the length at its default.
				var ret = mgr.ListDirectory(d.Path,mgr.IsLocal,logs);
				if (ret.Succeeded && ret.Datas != null)
                {
                    if (ret.Datas.Count > 0) ssTree.Length = ret.Datas[0].Length;
                    else logs.Add("list disk return 0, "+d.Path);
				}
				trees.Add(ssTree);
				firstLevel.Add(ssTree);
				logs.Add("19");
			}

			GetChildDisk(vm, trees, firstLevel, sortedSnapshots[0]);

			foreach (var dk in diskInfos)
			{
				if (string.IsNullOrEmpty(dk.Path))
					continue;
				if (trees.Find(tr => tr.Path == dk.Path) != null)
					continue;

				var diskRet = mgr.GetVhdInfo(dk.Path);
				if (!diskRet.Succeeded || (diskRet.Succeeded && diskRet.Data==null)) {
					if(diskRet.Succeeded)
                        logs.Add("disk file not exist."+dk.Path);
					continue;
				}

				var parentTree = trees.Find(tr => tr.Path == diskRet.Data.ParentPath);
				// A current drive is added when its VHD parent is already in the tree, at one
				// level below it, or when it is a base .vhdx or .vhd file, at Level 0. A
				// differencing drive whose parent is not in the tree is left out.
				if (parentTree != null || (parentTree == null && (dk.Path.ToLower().EndsWith(".vhdx") || dk.Path.ToLower().EndsWith(".vhd"))))
				{
					var ssTree = new DiskTree()
					{
						Level = (parentTree == null ? 0 : parentTree.Level + 1),
						SnapshotId = Guid.Empty.ToString(),
						SnapshotName = "",
						SnapshotTime = DateTime.Now,

						ParentPath = parentTree == null ? "" : parentTree.Path,
						ParentDiskName = parentTree == null ? "" : parentTree.DiskName,

						Path = dk.Path,
						DiskName = GetFileLastName(dk.Path, false),
						ChildDisks = new List<string>(),
						ChildPaths = new List<string>(),
						Length = diskRet.Data.FileSize,
					};
					if (parentTree != null)
					{
						parentTree.ChildDisks.Add(ssTree.DiskName);
						parentTree.ChildPaths.Add(dk.Path);
					}
					trees.Add(ssTree);
				}
			}

			foreach (var t in trees)
				logs.Add(" ==>" + t.DiskName);

			return new Tuple<int, string, List<DiskTree>>(0, "", trees);

		}
		/// <summary>
		/// Walks the checkpoint tree depth first, one child checkpoint at a time. Each of its disks
		/// is attached to a disk of the parent level, found by the VHD ParentPath or else by a
		/// matching GetAVHDXBaseName. A disk with no match stays at Level 0 but is still added.
		/// </summary>
		private void GetChildDisk(VmMachineInfo vm, List<DiskTree> trees, List<DiskTree> ssTrees, SnapshotInfo ss)
		{
			List<PSSnapShot> children = mgr.GetChildSnapshots(ss.SnapshotID, logs);
			if (children == null || children.Count == 0) return;

			foreach (var c in children)
			{
				//当前快照磁盘
				var cssDisks = mgr.GetSnapshotDisk(vm, c.Id.ToString(), logs);
				if (cssDisks == null || cssDisks.Count == 0) continue;

				List<DiskTree> nextSSTree = new List<DiskTree>();

				foreach (var ssd in cssDisks)
				{
					if (string.IsNullOrEmpty(ssd.Path))
						continue;

					var ssTree = new DiskTree()
					{
						Level = 0,
						SnapshotId = c.Id.ToString(),
						SnapshotName = c.Name,
						SnapshotTime = c.CreationTime,
						ParentPath = "",
						ParentDiskName = "",
						Path = ssd.Path,
						DiskName = GetFileLastName(ssd.Path, false),
						ChildDisks = new List<string>(),
						ChildPaths = new List<string>(),
					};
					trees.Add(ssTree);
					DiskTree pParent = null;

					PSResult<PSVhdFile> vhdRet = mgr.GetVhdInfo(ssd.Path);
					if (vhdRet.Succeeded && vhdRet.Data!=null)
					{
						var parent = ssTrees.Find(ps => ps.Path == vhdRet.Data.ParentPath);
						if (parent != null) pParent = parent;
					}

					if (pParent == null)
					{
						var parent = ssTrees.Find(ps => GetAVHDXBaseName(ps.Path) == GetAVHDXBaseName(ssd.Path));
						if (parent != null) pParent = parent;
					}

					if (pParent != null)
					{
						pParent.ChildDisks.Add(ssTree.DiskName);
						pParent.ChildPaths.Add(ssTree.Path);
						ssTree.ParentPath = pParent.Path;
						ssTree.ParentDiskName = pParent.DiskName;
						ssTree.Level = pParent.Level + 1;
					}

					var ret = mgr.ListDirectory(ssd.Path, mgr.IsLocal, logs);
					if (ret.Succeeded && ret.Datas != null)
					{
						if (ret.Datas.Count > 0) ssTree.Length = ret.Datas[0].Length;
					}

					nextSSTree.Add(ssTree);
				}

				// Only the SnapshotID of the checkpoint passed in is read, so a new SnapshotInfo
				// carrying only the child's ID is enough for the next level.
				GetChildDisk(vm, trees, nextSSTree, new SnapshotInfo() { SnapshotID = c.Id.ToString() });
			}
		}

		/// <summary>
		/// Compares the tree saved by the last run with the current one and lists the disks that
		/// have gone, deepest levels first, each as "&lt;name&gt;,&lt;parent name&gt;". Example: a
		/// last tree with a_1.avhdx under a.vhdx, which is no longer present, yields
		/// "a_1.avhdx,a.vhdx". A missing or empty file gives success with no lines. It must run
		/// before WriteCurrentDiskInfo overwrites that file.
		/// </summary>
		private PSResult<string> CompareDiskToGetMergeInfo(VmMachineInfo vm, List<DiskTree> diskTrees)
		{
			logs.Add("compare disk list.");

            string dir = Local_Data_Dir;
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            PSResult<string> ret = new PSResult<string>();
			//获取上次备份时硬盘对应的父节点
			try
			{
				logs.Add("list current disk.. vmid:" + vm.VmID);
				string file = dir + "\\" + vm.VmID + "_tree.txt";
				if (!File.Exists(file))
				{
					ret.Succeeded = true;
					return ret;
				}

				string json = File.ReadAllText(file);
                var lastDisks = JsonConvert.DeserializeObject<List<DiskTree>>(json);
				if (lastDisks == null || lastDisks.Count == 0)
				{
					ret.Succeeded = true;
					return ret;
				}
				logs.Add(" list current disk success.");

				var lastTrees = lastDisks.OrderByDescending(d => d.Level).ToList<DiskTree>();

				foreach (var old in lastTrees)
				{
					var newTree = diskTrees.Find(d => d.Path.ToLower() == old.Path.ToLower());
					if (newTree != null)
						continue;

					ret.Datas.Add(GetFileLastName(old.Path, false) + "," + GetFileLastName(old.ParentPath, false));
					logs.Add("  ->mg:" + ret.Datas[ret.Datas.Count - 1]);
                }
				ret.Succeeded = true;
				return ret;
			}
			catch (Exception e)
			{
				logs.Add(" Read current disk failed:" + e.Message);
				ret.ErrorMessage = "Read current disk failed:" + e.Message;
				ret.ErrorCode = WelbelorEnum.EC_BACKUP_READ_PRE_DISK_FAILED;
				return ret;
			}
		}

		/// <summary>
		/// 根据磁盘路径查找所有父磁盘
		/// </summary>
		/// <param name="path"></param>
		/// <param name="disks"></param>
		/// <param name="sort"></param>
		/// <returns></returns>
		private string GetParentDisk(string path,List<DiskChain> disks,int sort)
		{
			if (string.IsNullOrEmpty(path))
				return "";
			PSResult<PSVhdFile> fileInfo = mgr.GetVhdInfo(path);
			if (!fileInfo.Succeeded) return fileInfo.ErrorMessage;
			if (fileInfo.Data == null) return "磁盘链路上找不到磁盘文件:" + path;

			disks.Add(new DiskChain
			{
				Path = path,
				ParentPath = fileInfo.Data.ParentPath,
				Sort = sort,
				DiskIndex = disks[disks.Count-1].DiskIndex,
				Size = fileInfo.Data.Size,
				FileSize = fileInfo.Data.FileSize,
				DiskIdentifier = fileInfo.Data.DiskIdentifier,
			});

			if (string.IsNullOrEmpty(fileInfo.Data.ParentPath)) return "";

			return GetParentDisk(fileInfo.Data.ParentPath,disks,sort + 1);
		}

		/// <summary>
		/// 按照磁盘路径获取磁盘父节点
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private string GetParentDisk(string path)
		{
			if (string.IsNullOrEmpty(path))
				return "";

			logs.Add("  get p:" + path);
			PSResult<PSVhdFile> fileInfo = mgr.GetVhdInfo(path);
            if (!fileInfo.Succeeded) return "Error:" + fileInfo.ErrorMessage;

            if (fileInfo.Data == null) return "Error:parent not found.";

			return fileInfo.Data.ParentPath;
		}

		/// <summary>
		/// 创建备份快照
		/// 如果失败则尝试自动重新创建快照
		/// </summary>
		/// <param name="virtualMachine"></param>
		/// <returns></returns>
		private SnapshotStruct CreateBackupSnapshot(VmMachineInfo virtualMachine)
		{
			SnapshotStruct ssRet = new SnapshotStruct();
			OnOperationNotice("Backup", "创建快照", "正在创建新的快照", -2);

			logs.Add(" create ss.");

			int retryCreate = 0;
			Tuple<int, string, PSSnapShot> retCS = new Tuple<int, string, PSSnapShot>(-1, "", null);
			while (retryCreate < 10)
			{
				DisableAutoCheckpoint(virtualMachine.Name, virtualMachine.VmID);
				retCS = CreateSnapshotPS(virtualMachine);
				if (retCS.Item1 != 0 || retCS.Item3 == null)
				{
					bool enabled = EnableCheckpoint(virtualMachine.Name, virtualMachine.VmID);
					if (enabled)
					{
						retCS = CreateSnapshotPS(virtualMachine);
						if (retCS.Item1 == 0 && retCS.Item3 != null) break;
					}
				}

				if (retCS.Item1 == 0 && retCS.Item3 != null) break;

				retryCreate++;

				if (retryCreate >= 10)
				{
					OnOperationNotice("Backup", "CreateSnapshot", "Create snapshot failed", -2);
					ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_MAKE_SNAPSHOT_FAILED;
					ssRet.ErrorMessage = @"Create Snapshot failed:" + retCS.Item2;
					logs.Add(ssRet.ErrorMessage);
					return ssRet;
				}
				logs.Add(string.Format("create ss failed. retry:{0},Error:{1}", retryCreate + 1, retCS.Item2 ?? ""));
				System.Threading.Thread.Sleep(1000);
			}

			virtualMachine.TotalPercent += 1;

			if (retCS.Item1 != 0 || retCS.Item3 == null)
			{
				ssRet.ErrorMessage = @"Create Snapshot failed:" + retCS.Item2;
				OnOperationNotice("Backup", "CreateSnapshot", "Create snapshot failed", -2);
				ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_MAKE_SNAPSHOT_FAILED;
				logs.Add(ssRet.ErrorMessage);
				return ssRet;
			}

			//刷新虚拟机磁盘：创建快照后虚拟机磁盘会发生变化
			System.Threading.Thread.Sleep(2000);
			logs.Add("reget vm disk after create ss.");
			List<PSHardDiskDrive> diskInfos = this.mgr.GetVMHardDrive(virtualMachine.Name, virtualMachine.VmID, logs);
			if (diskInfos == null || diskInfos.Count == 0)
			{
				ssRet.ErrorMessage = @"Read hard drive of snapshot failed.";
				OnOperationNotice("Backup", "CreateSnapshot", "List disk of snapshot info failed", -2);
				ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED;
				logs.Add(ssRet.ErrorMessage);
				return ssRet;
			}

			virtualMachine.TotalPercent += 1;

			OnOperationNotice("Backup", "CreateSnapshot", "Renameing snapshot", -2);

			int retryRename = 0;
			int retryMax = 10;
			bool renamed = false;
			// The new snapshot's name is rebuilt as SnapshotAdditionalName plus everything from " -
			// (" onward, so it carries the marker prefix that RemoveAutoSnapshot later uses to
			// tell backup snapshots from user snapshots. This requires the name returned by
			// CreateSnapshotPS to contain " - (". If it does not, IndexOf returns -1 and Substring
			// throws.
			string snapshotName = SnapshotAdditionalName + retCS.Item3.Name.Substring(retCS.Item3.Name.IndexOf(" - ("));
            // Renames are tried every 20 seconds. If all 10 fail and the checkpoint cannot be
            // found by its original name, the limit is raised once to 20 after a further 20-second
            // wait. Otherwise the rename failure is returned.
            while (retryRename < retryMax)
			{
                var renameRet = this.mgr.RenameSnapshot(virtualMachine.VmID, retCS.Item3.Name, snapshotName, logs);
				renamed = renameRet.Item1;
				if (renamed)
				{
					// The drives are read again only when the rename needed more than one attempt.
					if (retryRename > 0)
					{
						//刷新虚拟机磁盘：创建快照后虚拟机磁盘会发生变化
						diskInfos = this.mgr.GetVMHardDrive(virtualMachine.Name, virtualMachine.VmID, logs);
						if (diskInfos == null || diskInfos.Count == 0)
						{
							ssRet.ErrorMessage = @"Read hard drive of snapshot failed..";
							OnOperationNotice("Backup", "CreateSnapshot", "List disk of snapshot info failed 1", -2);
							ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_LIST_VM_HARD_DISK_FAILED;
							logs.Add(ssRet.ErrorMessage);
							return ssRet;
						}
					}
					break;
				}

				retryRename++;
				if (retryRename >= retryMax)
				{
					//再次尝试获取快照列表
                    List<SnapshotInfo> snapshotList = mgr.GetVMSnapshotList(virtualMachine.Name, logs, virtualMachine.VmID);
                    if (snapshotList != null)
                    {
                        SnapshotInfo created = snapshotList.Find(sn => sn.Name.ToLower() == retCS.Item3.Name.ToLower());
						foreach (var m in snapshotList) logs.Add(m.Name);
                        if (created == null)
                        {
                            logs.Add("rename ss failed. Can not found the ss in vm snaplist. ");
                            if (retryMax == 10)
                            {
                                retryMax = 20;
                                System.Threading.Thread.Sleep(20000);
                                continue;
                            }

                        }
                        else
                        {
                            logs.Add("the snapshot name ->" + retCS.Item3.Name + "<- does exist.but rename failed.");
                        }
                       
                    }
                    else
                    {
                        logs.Add("rename ss failed. Get snapshot list return null.");
                    }

                    OnOperationNotice("Backup", "CreateSnapshot", "Rename snapshot failed", -2);
					ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_RENAME_SNAPSHOT_FAILED;
					ssRet.ErrorMessage = @"Rename snapshot failed:" + renameRet.Item2;
					logs.Add(ssRet.ErrorMessage);
					return ssRet;
				}
				logs.Add(string.Format("Rename ss failed. retry:{0}", retryRename + 1));
				System.Threading.Thread.Sleep(20000);
			}


			ssRet.DiskInfos = diskInfos;
			virtualMachine.TotalPercent += 1;

			logs.Add("  get vm snapshot list.");

			List<SnapshotInfo> snapshots = this.mgr.GetVMSnapshotList(virtualMachine.Name, logs, virtualMachine.VmID);
			if (snapshots == null)
			{
				ssRet.ErrorMessage = "get vm ss failed: " + logs[logs.Count - 1];
				OnOperationNotice("Backup", "CreateSnapshot", ssRet.ErrorMessage, -2);
				ssRet.ErrorCode = WelbelorEnum.EC_BACKUP_GET_VM_SNAPSHOT_FAILED;
				logs.Add(ssRet.ErrorMessage);
				return ssRet;
			}

			SnapshotInfo thisSnapshot = snapshots.Find(s => s.SnapshotID.ToLower() == retCS.Item3.Id.ToString().ToLower());
			logs.Add(" last ss:" + retCS.Item3.Id.ToString()+", name="+snapshotName);
			if (thisSnapshot == null)
			{
                // When the new checkpoint is missing from the list, a SnapshotInfo holding only
                // its ID and new name is used, so the mapping file is still written.
                logs.Add(" last ss not found.");
                thisSnapshot = new SnapshotInfo() {Name = snapshotName, SnapshotID = retCS.Item3.Id.ToString() };
			}

			logs.Add("  get vhd file name.");

			thisSnapshot.VhdFiles = diskInfos.Where(di=> !string.IsNullOrEmpty(di.Path)).Select(d => d.Path).ToList<string>();
			thisSnapshot.VhdFileNames = diskInfos.Where(di => !string.IsNullOrEmpty(di.Path)).Select(d => GetFileLastName(d.Path, false)).ToList<string>();

			//记录ss.vhd的最后使用磁盘
			logs.Add("  record disk mp");
			WriteSnapshotVhdMapping(virtualMachine, thisSnapshot);

			ssRet.LastSnapshot = thisSnapshot;
			virtualMachine.TotalPercent += 1;

			ssRet.Snapshots = snapshots.OrderByDescending(s => s.CreationTime).ToList<SnapshotInfo>();
			ssRet.Success = true;

			return ssRet;
		}

		/// <summary>
		/// Runs an incremental backup. Unlike BackupFull, it does not remove old checkpoints first,
		/// counts only disks not yet stored, and reads the last tree before export. It copies in
		/// incremental mode, appends disk names, removes the marker checkpoints except the new one,
		/// and writes merge.txt. It checks for cancellation before the copies and twice after the
		/// export. The finally block unmaps drives before it drops shares.
		/// </summary>
		public Tuple<int, string> BackupIncrement(VmMachineInfo virtualMachine)
		{
			bool isSuccess = false;
			try
			{
				this.logs.Add("begin exec increament backup. VMID:" + virtualMachine.VmID + ", VMName:" + virtualMachine.Name);

				logs.Add("1:export cfg..");
				string error = GetExportPath(virtualMachine, "INCR");
				if (!string.IsNullOrEmpty(error))
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, error);


				//获取虚拟机详细信息
				var psVm = this.mgr.GetVM(virtualMachine.VmID, true, logs);

				// The assignment inside the argument sets the progress to 5 and passes that same
				// value.
				OnOperationNotice("Backup", "Export", "check disk", virtualMachine.TotalPercent = 5);

				// Without isfull, the listing does not wait for differencing drives to merge; the
				// current checkpoint chain is backed up as it stands.
				var retCD = CollectionDiskList(virtualMachine);
				logs.Add(retCD.Item2);
				if (retCD.Item1 != 0)
					return new Tuple<int, string>(retCD.Item1, retCD.Item2);


				OnOperationNotice("Backup", "Export", "check disk", virtualMachine.TotalPercent = 6);

				Tuple<int, string, List<DiskTree>> diskRet = GetDiskTree(virtualMachine, retCD.Item4);
				if (diskRet.Item1 != 0) return new Tuple<int, string>(diskRet.Item1, diskRet.Item2);
				// Adds to Context.TotalSize the size of each tree disk not yet named in <VmID>.txt
				// before free space is compared.
				StatBackupFileSize(virtualMachine, retCD.Item3, diskRet.Item3);

				double freeSpace = diskHelper.CheckNetworkPathSpace(virtualMachine.FullExportPath);
				if (freeSpace > 0 && freeSpace < Context.TotalSize)
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_NOT_ENOUGH_SPACE);

				//初始化共享
				var shTuple = InitShare(virtualMachine, psVm);
				if (shTuple.Item1 != 0) return new Tuple<int, string>(shTuple.Item1, shTuple.Item4);

				OnOperationNotice("Backup", "Export", "init netshare", virtualMachine.TotalPercent = 7);

				//获取增量相对于上次备份后快照列表中的增量磁盘列表
				PSResult<string> ret = CompareDiskToGetMergeInfo(virtualMachine, diskRet.Item3);
				if (!ret.Succeeded) return new Tuple<int, string>(ret.ErrorCode, ret.ErrorMessage);
				if (Context.CurrentTask.TaskStatus == WelbelorEnum.TASK_STATUS_CANCEL)
				{
					this.logs.Add("Task has been cancelled.");
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED);
				}

				//备份
				CopyContext copyContext = new CopyContext()
				{
					TotalSize = Context.TotalSize,
					CopyPercent = 84,
					Success = true,
					CurrentTask = Context.CurrentTask,
					SupportLongPath = IsSupportLongPath
				};


				//备份配置
				var retBC = BackupVmConfig(virtualMachine, psVm.ConfigurationLocation,shTuple.Item2, copyContext);
				logs.Add(retBC.Item2);
				if (retBC.Item1 != 0) return retBC;

				var retBS = BackupVmSnapshot(virtualMachine, psVm.SnapshotFileLocation,shTuple.Item3, copyContext);
				logs.Add(retBS.Item2);
				if (retBS.Item1 != 0) return retBS;

				//创建备份快照
				SnapshotStruct ssRet = CreateBackupSnapshot(virtualMachine);
				if (!ssRet.Success)
					return new Tuple<int, string>(ssRet.ErrorCode, ssRet.ErrorMessage);

				//备份磁盘
				OnOperationNotice("Backup", "Export", "Exporting..", virtualMachine.TotalPercent);
				Tuple<int, string> esRet = ExportVirtualSystem(virtualMachine, retCD.Item3, copyContext, ssRet.DiskInfos, diskRet.Item3,true);
				if (esRet.Item1 != 0) return esRet;

				if (Context.CurrentTask.TaskStatus == WelbelorEnum.TASK_STATUS_CANCEL)
				{
					this.logs.Add("Task has been cancelled.");
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED);
				}

				copyContext = null;
				GC.Collect();

				//输出本次备份的磁盘名称
				logs.Add("record inc disk.");
				string recordError = WriteDiskInfo(virtualMachine, true);
				if (!string.IsNullOrEmpty(recordError))
					return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_RECORD_VM_DATA_FAILED, recordError);

				//删除自动快照并合并快照
				logs.Add("remove ss.");
				// The new checkpoint is kept because the current disks depend on it. The list from
				// the comparison becomes the first lines of merge.txt, and the chain read after
				// removal is returned in the second item.
				var removeRet = RemoveAutoSnapshot(virtualMachine, ssRet.LastSnapshot, ret.Datas, ssRet.DiskInfos,diskRet.Item3);
                if (removeRet.Item1 != 0) return new Tuple<int, string>(removeRet.Item1, removeRet.Item3);
				//记录磁盘信息快照信息
				var retSaveSnapshot = WriteCurrentDiskInfo(virtualMachine, ssRet.DiskInfos,removeRet.Item2);
				if (retSaveSnapshot.Item1 != 0)
					return new Tuple<int, string>(retSaveSnapshot.Item1, retSaveSnapshot.Item2);
				virtualMachine.TotalPercent += 1;

				OnOperationNotice("Backup", "Export", "commit cfg", virtualMachine.TotalPercent);

				int retRC = RecordConfig(virtualMachine, psVm, retCD.Item3, retSaveSnapshot.Item3);
				if (retRC != 0) return new Tuple<int, string>(retRC, "record config failed.");
				logs.Add("backup complete.");

				if (Context.CurrentTask.TaskStatus == WelbelorEnum.TASK_STATUS_CANCEL)
				{
					this.logs.Add("Task has been cancelled.");
					return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED);
				}

				isSuccess = true;
				OnOperationNotice("Backup", "backupFinish", "Backup complee, the file stor path is:" + this.Context.BackupPath, 100);
				return new Tuple<int, string>(0, "increament backup sucess.");
			}
			catch (Exception ex)
			{
				string log = "increament backup failed:" + ex.Message;
				logs.Add(log);
				OnOperationNotice("Backup", "backup", log, -2);
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_INCREMENT_BACKUP_FAILED, log);
			}
			finally
			{
				if (!isSuccess)
					ClearBackup(virtualMachine);

				UnmappingDrive();
				DisconnectShare();

				this.Context.Logs.AddRange(logs);
				LogManager.Instance.WriteInfos("backupInc", logs);
				this.Context.Logs.Clear();
			}
		}


		/// <summary>
		/// Adds the length of each tree disk whose name is not in &lt;VmID&gt;.txt, ignoring case.
		/// Example: a tree holding a.vhdx (40 GB) and a_2.avhdx (3 GB), with "a.vhdx" already
		/// listed, adds 3 GB.
		/// </summary>
		private void StatBackupFileSize(VmMachineInfo vm, List<DiskChain> disks, List<DiskTree> diskTrees)
		{

			string[] lines = new string[0];

			string dir = Local_Data_Dir;
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

			string path = dir + "\\" + vm.VmID + ".txt";
			if (File.Exists(path))
			{
				lines = File.ReadAllLines(path);
			}

			List<string> existsNames = lines.Select(d => d.ToLower()).ToList<string>();


			foreach (var d in diskTrees)
			{
				string name = GetFileLastName(d.Path, false).ToLower();
				if (existsNames.Contains(name)) continue;
				Context.TotalSize += d.Length;
			}

		}



		/// <summary>
		/// Deletes the export folder and all its contents after a trailing separator is trimmed.
		/// When GetExportPath succeeded, this is the unprefixed folder. Errors are logged and never
		/// thrown.
		/// </summary>
		private void ClearBackup(VmMachineInfo virtualMachine)
		{
			try
			{
				string path = virtualMachine.FullExportPath;
				if (string.IsNullOrEmpty(path)) return;
				if (path.EndsWith("\\") || path.EndsWith("/")) path = path.Substring(0, path.Length - 1);
				if (Directory.Exists(path))
					Directory.Delete(path, true);
			}
			catch (Exception e)
			{
				logs.Add(" clearup failed:" + e.Message);
			}
		}



		/// <summary>
		/// Appends one line "&lt;checkpoint ID&gt;|&lt;name1&gt;,&lt;name2&gt;" to
		/// &lt;VmID&gt;_map.txt for each backup checkpoint. The file is never truncated here, and
		/// exceptions pass to the caller.
		/// </summary>
		private string WriteSnapshotVhdMapping(VmMachineInfo vm, SnapshotInfo ss)
		{

			string dir = Local_Data_Dir;
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

			string path = dir + "\\" + vm.VmID + "_map.txt";
			StreamWriter sw = new StreamWriter(path, true);
			sw.WriteLine(ss.SnapshotID + "|" + string.Join(",", ss.VhdFileNames.ToArray()));
			sw.Close();
			return "";
		}




		/// <summary>
		/// 删除自动快照
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="lastSnapshot">当前正在备份的快照，用来判断备份件快照时快照链是否正确</param>
		/// <returns></returns>
		private Tuple<int, List<DiskChain>, string> RemoveAutoSnapshot(VmMachineInfo vm, SnapshotInfo lastSnapshot, List<string> userDeleteSnapshotDisks, List<PSHardDiskDrive> currentDiskInfos, List<DiskTree> diskTrees)
		{
			string ret = "";

			List<SnapshotInfo> snapshots = this.mgr.GetVMSnapshotList(vm.Name, logs, vm.VmID);
			if (snapshots == null)
			{
				ret = "Get vm ss failed: " + logs[logs.Count - 1];
				OnOperationNotice(vm.VmID, vm.Name, "Backup", "CreateSnapshot", ret, -2);
				return new Tuple<int, List<DiskChain>, string>(WelbelorEnum.EC_BACKUP_GET_VM_SNAPSHOT_FAILED, null, ret);
			}

			if (lastSnapshot == null)
			{
				logs.Add("  last ss is null.");
				lastSnapshot = new SnapshotInfo() { SnapshotID = "", VhdFiles = new List<string>(), VhdFileNames = new List<string>() };
			}

			logs.Add("  order ss.");

			List<SnapshotInfo> sortedSnapshots = snapshots.OrderBy(s => s.CreationTime).ToList<SnapshotInfo>();

			System.Text.StringBuilder sb = new System.Text.StringBuilder("");
			foreach (var s in userDeleteSnapshotDisks)
				sb.AppendLine(s);

			// The tree is built before any removal, so its entries still carry the IDs of the
			// checkpoints about to be removed.
			var diskTreeInfo = GetDiskTree(vm, currentDiskInfos);
			vm.TotalPercent += 1;

			logs.Add("  remove auto ss.");
			//删除自动生成快照
			Tuple<int, List<SnapshotInfo>> removeRet = RemoveAutoSnapshot(vm, lastSnapshot, sortedSnapshots);

			foreach (var removed in removeRet.Item2)
			{
				var targetTrees = diskTreeInfo.Item3.Where(d => d.SnapshotId.ToLower() == removed.SnapshotID.ToLower()).ToList<DiskTree>();
				if (targetTrees.Count == 0) continue;
				foreach (var d in targetTrees)
				{
					List<string> childrenNames = d.ChildDisks;
					if (childrenNames.Count == 0)
					{
						//检查磁盘是否存在,如果不存在则合并磁盘
						var listRet = mgr.ListDirectory(d.Path, mgr.IsLocal, logs);
						if (listRet.Succeeded && (listRet.Datas == null || listRet.Datas.Count == 0))
							sb.AppendLine(d.DiskName + "," + d.ParentDiskName);
					}
					else
					{
						foreach (var c in childrenNames)
							sb.AppendLine(c + "," + d.DiskName);
					}
				}
			}

			// merge.txt is written only when there is at least one line, and it overwrites any
			// earlier file of that name.
			if (sb.Length > 0)
			{
				logs.Add("  w m.");
				string mergePath = AddUncPrefix(pathHead,vm.FullExportPath + "\\merge.txt");
				if (mergePath.Length > 248)
					mergePath = GetLongPath(mergePath, IsSupportLongPath, false);
				StreamWriter sw = new StreamWriter(mergePath);
				sw.Write(sb.ToString());
				sw.Close();
			}

			vm.TotalPercent += 1;

			logs.Add("  remove ss c.");
			var chainRet = GetVMDiskChain(vm,null);
			return new Tuple<int, List<DiskChain>, string>(0, chainRet.Item2, "success");
		}

		

		/// <summary>
		/// 清理自动快照
		/// </summary>
		/// <param name="vm"></param>
		/// <returns></returns>
		private Tuple<int, string> RemoveAutoSnapshot(VmMachineInfo vm)
		{
			string ret = "";

			List<SnapshotInfo> snapshots = this.mgr.GetVMSnapshotList(vm.Name, logs, vm.VmID);
			if (snapshots == null)
			{
				logs.Add("  list vm snapshot faied: " + logs[logs.Count - 1]);
				ret = "remove auto snapshot: list vm snapshot faied: " + logs[logs.Count - 1];
				OnOperationNotice(vm.VmID, vm.Name, "Backup", "remove snapshot", ret, -2);
				return new Tuple<int, string>(0, ret);
			}

			if (snapshots.Count == 0)
			{
				logs.Add("  this vm has not snapshot.");
				return new Tuple<int, string>(0, "this vm has not snapshot.");
			}

			foreach (var ss in snapshots)
			{
				var disks = mgr.GetSnapshotDisk(vm, ss.SnapshotID, logs);
				if (disks == null) continue;

				removeDisk.AddRange(disks);
			}

			logs.Add("  order ss.");
			var sortedSnapshots = snapshots.OrderBy(s => s.CreationTime).ToList<SnapshotInfo>();

			logs.Add("  remove auto ss.");
			var removeRet = RemoveAutoSnapshot(vm, null, sortedSnapshots);

			logs.Add("begin check weather disk has been merge complete.");
			DateTime start = DateTime.Now;
			try
			{
				while (true)
				{
					if (this.Context.CurrentTask.TaskStatus == WelbelorEnum.TASK_STATUS_CANCEL)
					{
						this.logs.Add("Task has been cancelled.");
						return WelbelorEnum.GetErrorCode(ErrCodes.EC_BACKUP_USER_CANCEL_FAILED);
					}

					// After five minutes the wait ends and the method reports completion even if
					// files remain.
					if (start.AddMinutes(5) < DateTime.Now)
					{
						logs.Add("wait remove ss overrige 5 min.");
						break;
					}

					bool exist = false;
					foreach (var removed in removeRet.Item2)
					{
						if (removed.Path.ToLower().EndsWith(".vhd") || removed.Path.ToLower().EndsWith(".vhdx"))
							continue;
						logs.Add("check ss exist:" + removed.Path);
						var vhdRet = mgr.GetVhdInfo(removed.Path);
						if (vhdRet.Succeeded && vhdRet.Data != null)
						{
							exist = true;
							break;
						}
					}

					if (!exist)
						break;
					else System.Threading.Thread.Sleep(1000);
				}
			}
			catch (Exception e)
			{
				logs.Add("check exsit finish:" + e.Message);
			}


			return new Tuple<int, string>(0, "remove auto snapshot complete.");
		}


		/// <summary>
		/// 清理自动快照
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="lastSnapshot">当前磁盘所使用的最后一个自动快照</param>
		/// <returns></returns>
		private Tuple<int, List<SnapshotInfo>> RemoveAutoSnapshot(VmMachineInfo vm, SnapshotInfo lastSnapshot, List<SnapshotInfo> snapshots)
		{
			logs.Add("  remove ss.");
			//按时间升序排序
			var sortedSnapshots = snapshots.OrderBy(s => s.CreationTime).ToList<SnapshotInfo>();
			List<SnapshotInfo> removedSnapshots = new List<SnapshotInfo>();

			//查找自动创建的快照
			logs.Add("  find ss.");
			DisableAutoCheckpoint(vm.Name, vm.VmID);
			int index = 0;
			while (index < sortedSnapshots.Count)
			{
				if (lastSnapshot != null && sortedSnapshots[index].SnapshotID.ToLower() == lastSnapshot.SnapshotID.ToLower())
				{
					index++;
					continue;
				}

				// Only snapshots whose names start with SnapshotAdditionalName are removed.
				// Snapshots made by users are logged and left alone, and so is lastSnapshot, which
				// is the checkpoint the current disks still depend on.
				if (!sortedSnapshots[index].Name.StartsWith(SnapshotAdditionalName))
				{
					//用户自建快照
					logs.Add("exist user snapshot:"+sortedSnapshots[index].Name);
					index++;
					continue;
				}

				// Removal matches by name, so any other checkpoint of this VM with the same name
				// is removed along with it.
				bool ret = this.RemoveSnapshots(vm.VmID, new List<string> { sortedSnapshots[index].Name }.ToArray(), logs);
				if (ret) removedSnapshots.Add(sortedSnapshots[index]);
				System.Threading.Thread.Sleep(1000);

				index++;
				continue;
			}


			foreach (var rm in removedSnapshots)
				snapshots.Remove(rm);

			logs.Add("  remove ss complete.");
			return new Tuple<int, List<SnapshotInfo>>(0, removedSnapshots);
		}

		/// <summary>
		/// 获取本次备份的完整存储路径
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="exportPath"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		private Tuple<int, string> GetFullExportPath(VmMachineInfo vm, string exportPath, string action)
		{
			string storePath = FormatPath(Context.BackupPath);
			Context.BackupPath = storePath;
			// The \\?\ prefix lifts the path limit of 260 characters. Network stores use \\?\UNC\
			// with the leading \\ removed, as AddUncPrefix does. A drive mapping returned by
			// CreateDirectory, or a missing long-path support, clears the prefix.
			pathHead = "\\\\?\\";

			if (Context.StoreType == StoreType.NET_PATH)
			{
				string shortPath = DirHelper.GetShortPath(storePath, logs);
				StoreSharePath = storePath;
				bool connected = false;
				// The full store path is tried only when it is at most 248 characters long. The
				// short form from DirHelper.GetShortPath is the fallback, and StoreSharePath
				// remembers whichever form connected.
				if (storePath.Length <= 248)
					connected = mgr.ConnectNetShare(cnet, storePath, sharePaths, Context.UserName, Context.Password, logs, false);
				if (!connected)
				{
					connected = mgr.ConnectNetShare(cnet, shortPath, sharePaths, Context.UserName, Context.Password, logs, false);
					if (connected) StoreSharePath = shortPath;
				}
				if (!connected)
					return new Tuple<int, string>(WelbelorEnum.EC_MAKE_STORE_NET_MAPPING_FAILED, "Error:Connect to store path failed.");
				pathHead = "\\\\?\\UNC\\";
			}

			var dirRet = DirHelper.CreateDirectory(storePath, logs, DiskNameMaxLength, Context.UserName, Context.Password, IsSupportLongPath, true);
			if (!string.IsNullOrEmpty(dirRet.Item4))
			{
				mappingLetters.AddRange(dirRet.Item4.Split(','));
				pathHead = "";
			}
			if (dirRet.Item1 != 0)
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Error:" + dirRet.Item2);

			// When CreateDirectory reports mapped drive letters, its third item replaces the store
			// path and pathHead is cleared, so the later paths stay on the mapped form.
			if (!string.IsNullOrEmpty(dirRet.Item4))
				storePath = dirRet.Item3;

			string dateName = Context.BackupDate.ToString("yyyy-MM-dd HH-mm-ss");
			string exportDir = Path.Combine(storePath, dateName + " " + action);
			logs.Add("Export path:" + exportDir);

			if (!IsSupportLongPath) pathHead = "";
			string fullPath = pathHead + exportDir;
			// A UNC folder loses its leading backslashes before the prefix is added:
			// "\\host\share\x" becomes "\\?\UNC\host\share\x".
			if (exportDir.StartsWith("\\\\") && !string.IsNullOrEmpty(pathHead))
				fullPath = pathHead + exportDir.Substring(2);

			if (Directory.Exists(fullPath))
			{
				try
				{
					Directory.Delete(fullPath, true);
				}
				catch (Exception e)
				{
					return new Tuple<int, string>(-1, "Error:" + e.Message);
				}
			}

			vm.FullExportPath = fullPath;
			dirRet = DirHelper.CreateDirectory(fullPath, logs, DiskNameMaxLength, Context.UserName, Context.Password, IsSupportLongPath, true);
			if (!string.IsNullOrEmpty(dirRet.Item4))
			{
				mappingLetters.AddRange(dirRet.Item4.Split(','));
				pathHead = "";
			}
			if (dirRet.Item1 != 0)
				return new Tuple<int, string>(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, "Error:" + dirRet.Item2);

			// If the folder CreateDirectory hands back does not start with \\?\, the prefix is
			// dropped for the rest of the run.
			if (!dirRet.Item3.StartsWith("\\\\?\\")) pathHead = "";
			return new Tuple<int, string>(0, exportDir);
		}
		#endregion Methods

		/// <summary>
		/// 删除虚拟机快照
		/// </summary>
		/// <param name="vmId"></param>
		/// <param name="snapshotNames"></param>
		/// <param name="logs"></param>
		/// <returns></returns>
		public bool RemoveSnapshots(string vmId, string[] snapshotNames, List<string> logs = null)
		{
			if (logs == null) logs = new List<string>();
			logs.Add("begin remove VM snapshot. vmname:" + vmId + ", snapshot names:" + string.Join(", ", snapshotNames));

			try
			{
				string names = string.Join(",", snapshotNames.Select(n => "'" + EscapePsLiteral(n) + "'"));
				string cmdGet = "$vm=Get-VM -ID '" + EscapePsLiteral(vmId) + "';Get-VMSnapshot -VM $vm | Where-Object {$_.Name -in @(" + names + ") } | Remove-VMSnapshot";
                var ret = PSHelper.ExecuteCommandWithProcess(Context.Connect, cmdGet);

				logs.Add("Remove Snapshot:" + string.Join(",", snapshotNames) + " " + (string.IsNullOrEmpty(ret) ? "success." : "failed.")+", Error:"+ret);
				return string.IsNullOrEmpty(ret);
			}
			catch (Exception e)
			{
				logs.Add("Remove Snapshot:" + string.Join(",", snapshotNames) + " failed, Error:" + e.Message);
				return false;
			}
		}
	}
}
