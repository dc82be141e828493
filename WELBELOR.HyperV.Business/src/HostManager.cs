/*
 * Keeps one HyperVManager per host address and routes backup, restore, listing and agent-install
 * calls to the manager for that address, so InitHyperVManager must run for an address before any
 * other call that takes it. Each manager's OperationNotice is re-raised as a
 * BackupProcessNoticeEvent through TaskProcessNotice, and backup and restore add their own
 * progress notices. A list of (host, task ID) pairs, guarded by lockTask, records running tasks,
 * and a host's connectivity test runs only when no task for that host is listed. A per-VM text
 * file under the common application data folder decides whether an incremental backup stays
 * incremental.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WELBELOR.HyperV.API;
using WELBELOR.HyperV.Common;

using NetConnClr;

namespace WELBELOR.HyperV.Business
{
    /// <summary>
    /// 管理某台主机上的虚拟机操作
    /// </summary>
    public sealed class HostManager
    {
        /// <summary>
        /// 锁对象
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// 实例对象
        /// </summary>
        static HostManager instance = null;

        /// <summary>
        /// Guards the manager dictionary: InitHyperVManager, DeinitHyperVManager and GetManager
        /// take this lock.
        /// </summary>
        static object lockMgr = new object();


        /// <summary>
        /// Builds the three empty collections; Instance calls this once to create the shared
        /// object.
        /// </summary>
        public HostManager()
        {
            dicHyperVManagers = new Dictionary<string, HyperVManager>();
            onlineTasks = new List<Tuple<string, int>>();
            dicStatusMonitors = new Dictionary<int, StatusMonitor>();
        }
        /// <summary>
        /// 备份、恢复虚拟机操作通知事件
        /// </summary>
        public event EventHandler<BackupProcessNoticeEvent> TaskProcessNotice;

        /// <summary>
        /// 单实例
        /// </summary>
        public static HostManager Instance
        {
            // Double-checked locking: the first test skips the lock once the instance exists, and
            // the second, inside the lock, stops two threads that both saw null from each creating
            // an instance.
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new HostManager();
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// 快照附加名称
        /// </summary>
        public string SnapshotAdditionalName = "DORTAVIKCyberBackup";

        /// <summary>
        /// Keyed by the exact address string given to InitHyperVManager, so "host1" and its IP form
        /// would be two separate entries; guarded by lockMgr.
        /// </summary>
        private Dictionary<string, HyperVManager> dicHyperVManagers;

        /// <summary>
        /// Static and guards onlineTasks; the backup and restore flows, and RemoveTask, take it for
        /// every read or write of that list.
        /// </summary>
        private static object lockTask = new object();

        //任务防重
        private List<Tuple<string, int>> onlineTasks;

        /// <summary>
        /// Status records keyed by task ID; StopVm marks the record for its task finished.
        /// </summary>
        private Dictionary<int, StatusMonitor> dicStatusMonitors;

        /// <summary>
        /// Creates and registers a manager for a new address; for an address already known, it
        /// re-runs Init on the existing manager, so event handlers are not attached twice. A new
        /// manager is added only when Init succeeds.
        /// </summary>
        public bool InitHyperVManager(string ipaddress, string userName, string password, int port = 0)
        {
            // The check and the insert share one lock, so two callers with the same new address
            // cannot both add a manager.
            lock (lockMgr)
            {
                if (!dicHyperVManagers.ContainsKey(ipaddress))
                {
                    LogManager.Instance.WriteInfo("init", "noContains:" + ipaddress);
                    HyperVManager newMgr = new HyperVManager();
                    if (!newMgr.Init(ipaddress, userName, password, port))
                    {
                        return false;
                    }
                    // The handler is attached only after Init succeeds, so a failed manager is
                    // neither registered nor wired to events.
                    newMgr.OperationNotice += HyMgr_OperationNotice;
                    dicHyperVManagers.Add(ipaddress, newMgr);
                    return true;
                }
                else
                {
                    LogManager.Instance.WriteInfo("init", "hasContains:" + ipaddress);
                    // The existing manager is reused and keeps its single OperationNotice
                    // subscription; the result is whatever this Init returns.
                    return dicHyperVManagers[ipaddress].Init(ipaddress, userName, password, port);
                }
            }
        }

        public HostInfo CheckOS(string ipAddress)
        {
            // The tuple's second item is the OS info and its third an error text; when no info
            // comes back, the text is logged and null is returned.
            var errInfo = GetManager(ipAddress).GetHostOSInfo();
            if (errInfo.Item2 == null)
            {
                LogManager.Instance.WriteInfo("CheckOS", errInfo.Item3);
            }

            return errInfo.Item2;
        }

        /// <summary>
        /// Forwards the manager's export notice field by field; the sender is replaced by this
        /// HostManager in OnBackupNotice.
        /// </summary>
        private void HyMgr_OperationNotice(object sender, ExportNoticeEvent e)
        {
            OnBackupNotice(e.IpAddress,e.VmId,e.VmName,e.Action,e.Message,e.CompletePercent,e.TaskId);
        }


        public void DeinitHyperVManager(string ipAddress)
        {
            lock (lockMgr)
            {
                // Unknown addresses are ignored; the handler is removed before the entry so the
                // dropped manager no longer raises events through this class.
                if (dicHyperVManagers.ContainsKey(ipAddress))
                {
                    dicHyperVManagers[ipAddress].OperationNotice -= HyMgr_OperationNotice;
                    dicHyperVManagers.Remove(ipAddress);
                }
            }
        }

        /// <summary>
        /// Returns null for an address that InitHyperVManager has not registered or
        /// DeinitHyperVManager has removed.
        /// </summary>
        private HyperVManager GetManager(string ip)
        {
            lock (lockMgr)
            {
                if (dicHyperVManagers.ContainsKey(ip))
                {
                    return dicHyperVManagers[ip];
                }
            }
            return null;
        }




        /// <summary>
        /// Nothing is built when no handler is attached; with handlers, the event is raised on the
        /// calling thread.
        /// </summary>
        private void OnBackupNotice(string ipAddress, string vmId, string vmName, string action, string message, int percent, int taskId)
        {
            if (TaskProcessNotice != null)
            {
                BackupProcessNoticeEvent e = new BackupProcessNoticeEvent()
                {
                    Action = action,
                    CompletePercent = percent,
                    HostIP = ipAddress,
                    VMID = vmId,
                    VMName = vmName,
                    Message = message,
                    TaskID = taskId
                };
                TaskProcessNotice(this, e);
            }
        }

        /// <summary>
        /// Always returns a list with exactly one entry describing the host itself.
        /// </summary>
        public List<CenterInfo> ListCenters(string hypervisorIP)
        {
            List<CenterInfo> centers = new List<CenterInfo>();
            var mgr = GetManager(hypervisorIP);

            var hypervisor = mgr.GetHypervisor();
            CenterInfo host = new CenterInfo()
            {
                Name = hypervisor.Name,
                IPAddress = hypervisor.IpAddress,
                UserName = hypervisor.UserName,
                UUID = hypervisor.UUID
            };
            var errInfo = mgr.GetHostOSInfo();
            // OS version and caption are filled only when the status code is 0; otherwise they
            // stay unset.
            if (errInfo.Item1 == 0)
            {
                host.OSVersion = errInfo.Item2.OSVersion;
                host.OSDescription = errInfo.Item2.OSCaption;
            }
            // A storage query failure is logged and replaced by an empty list, so the host is
            // still returned.
            try
            {
                 host.Storages = mgr.GetHostStorage();
                LogManager.Instance.WriteInfo("GetHostStorage", string.Format("host:{0},cnt:{1}", hypervisorIP, host.Storages.Count));
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("GetHostStorage", "获取主机存储信息失败:" + ex.Message);
                host.Storages = new List<HostStorage>();
            }
            centers.Add(host);
            return centers;
        }

        /// <summary>
        /// Result codes: 0 success, -1 share connection failed, -2 a file copy failed, -3 any other
        /// exception. A null logs list is replaced by a local one, so those entries are not seen by
        /// the caller.
        /// </summary>
        public Tuple<int, string> InstallProxy(string ip, string agentPath,List<string> logs)
        {
            var mgr = GetManager(ip);
            var shareName = "C$";
            List<string> connectIds = new List<string>();
            CNetConnectMgr conMgr = null;
            if (logs == null)
            {
                logs = new List<string>();
            }
            try
            {
                conMgr = new CNetConnectMgr();

                // The manager records each connection it opens in connectIds; the finally block
                // disconnects them all.
                if (!mgr.ConnectNetShare(conMgr, shareName,connectIds, null, null, logs, false))
                {
                    return new Tuple<int, string>(-1,"create net share failed:" );
                }
                //install tools.

                var networkPath = "\\\\" + ip + "\\" + shareName + "\\Program Files (x86)\\DORTAVIK Acb Agent";
                // The UNC path is \\<ip>\C$\ plus the agent folder under Program Files (x86),
                // which is the same folder the WMI command below runs from as a local C: path on
                // the host.
                if (!Directory.Exists(networkPath))
                {
                    Directory.CreateDirectory(networkPath);
                }
                // Only the top-level files of agentPath are copied; subfolders are skipped.
                var files = Directory.GetFiles(agentPath);
                foreach (var f in files)
                {
                    // Takes the text after the last back or forward slash, e.g. "D:\agent\a.dll"
                    // gives "a.dll".
                    var fileName = f.Substring(f.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    try
                    {
                        // File.Copy without overwrite throws when the target exists, so a second
                        // install onto the same host stops here with -2.
                        File.Copy(f, networkPath + "\\" + fileName);
                    }
                    catch (Exception ex)
                    {
                        return new Tuple<int, string>(-2, "copy agent file failed:" + ex.Message);
                    }
                }
                // Success is returned once the command is issued; its outcome on the host is not
                // checked here.
                mgr.ExecuteWmiCommand(@"C:\Program Files (x86)\DORTAVIK Acb Agent\TelviTec.exe");
                return new Tuple<int, string>(0, "success");
            }
            catch (Exception ex)
            {
                return new Tuple<int, string>(-3, "execute agent failed:" + ex.Message);
            }
            finally
            {
                // Disconnect errors are swallowed so one failed disconnect does not skip the rest
                // or replace the result.
                if (conMgr != null)
                {
                    foreach (var key in connectIds)
                    {
                        try
                        {
                            conMgr.Disconnect(key);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
        }

        public List<VmMachineInfo> ListVMMachinesByHost(string hostIP,bool returnHost = false)
        {
            var mgr = GetManager(hostIP);
            // Passes null as the filter where GetVmDetail passes a VM ID.
            return  mgr.GetVmMachineList(null);
        }

        /// <summary>
        /// 获取虚拟机信息
        /// </summary>
        /// <param name="strUuidVM"></param>
        /// <returns></returns>
        public VmMachineInfo GetVmDetail(string hostIP,string strUuidVM)
        {
            var mgr = GetManager(hostIP);
            // Only the first match is returned; an empty result gives null.
            var vms = mgr.GetVmMachineList(strUuidVM);
            if (vms.Count > 0)
            {
                return vms[0];
            }
            return null;
        }

        /// <summary>
        /// 获取虚拟机快照列表
        /// </summary>
        private List<SnapshotInfo> ListSnapshot(string hostIp, string vmName, string vmId)
        {
            var mgr = GetManager(hostIp);
            return mgr.GetVMSnapshotList(vmName,null, vmId);
        }

        /// <summary>
        /// Runs one backup task from start to finish. It reports progress at 1 to 4 percent, then
        /// hands over to the exporter. An incremental request becomes a full backup unless the host
        /// has a snapshot whose name starts with SnapshotAdditionalName and a local record for the
        /// VM lists a .vhd or .vhdx file.
        /// </summary>
        public Tuple<int, string> BackupVmStart(string hostIp, BackupContext context)
        {
            var mgr = GetManager(hostIp);
            // Logs how many managers are registered and whether this host has one, before the null
            // check returns OpObjectNotExisted.
            LogManager.Instance.WriteInfo("H-monitor", dicHyperVManagers.Count.ToString() + ", mgr is null?" + ((mgr == null) ? "yes" : "no"));
            if (mgr == null)
            {
                return WelbelorEnum.GetErrorCode(ErrCodes.OpObjectNotExisted, "");
            }
            // The VM is not yet resolved, so the notice carries the requested ID and name, with an
            // empty name in place of null.
            OnBackupNotice(hostIp, context.VMId, context.VmName ?? "", "Init", "check vm", 1, context.iTaskID);

            context.Logs.Add("check vm:" + (string.IsNullOrEmpty(context.VmName) ? "vmNameIsNull" : context.VmName) + ",Id:" + context.VMId);
            var vmDetect = mgr.GetVmMachine(context.VmName ?? "", context.VMId, context.Logs);
            // A non-zero status from the lookup is returned as is, with the lookup's error text.
            if (vmDetect.Item1 != 0)
            {
                LogManager.Instance.WriteError("H-monitor", vmDetect.Item3);

                context.Logs.Add("check vm failed:" + vmDetect.Item3);
                return new Tuple<int, string>(vmDetect.Item1, vmDetect.Item3);
            }
            var vm = vmDetect.Item2;
            if (vm == null)
            {
                return WelbelorEnum.GetErrorCode(ErrCodes.NoSuitedVmMachineFound, "");
            }

            vm.TotalPercent = 2;
            OnBackupNotice(hostIp, vm.VmID, vm.Name, "Init", "check host", 2, context.iTaskID);

            string logmessage = "";
            //验证主机连通性
            bool hostTested;
            // Only the check is locked; another task for the same host may register between this
            // check and the Add below, so both may run the test.
            lock (lockTask)
            {
                hostTested = onlineTasks.Exists((Tuple<string, int> t) => { return t.Item1 == hostIp; });
            }
            if (!hostTested)
            {
                //只验证一次主机连通性。

                context.Logs.Add("begin test ps");
                // An exception from the test is only logged and the backup goes on; only a false
                // result aborts with NetworkNotReachable.
                try
                {
                    if (!mgr.TestPSConnect(context.Logs))
                    {
                        logmessage = $"taskId:{context.iTaskID},backup failed, using PS can not connect to remote server:{hostIp}";
                        context.Logs.Add(logmessage);
                        LogManager.Instance.WriteError("BackupVmStart", logmessage);
                        return WelbelorEnum.GetErrorCode(ErrCodes.NetworkNotReachable);
                    }
                }
                catch(Exception ex)
                {
                    context.Logs.Add("test wsman failed:" + ex.Message);
                }
            }

            // Registered under lockTask, which RemoveTask takes too; the finally block removes the
            // entry. The early returns above run before this line, so they leave nothing behind.
            lock (lockTask)
            {
                onlineTasks.Add(new Tuple<string, int>(hostIp, context.iTaskID));
            }

            // Steps 1 to 4 set both vm.TotalPercent and the notice percent to the same value.
            vm.TotalPercent = 3;
            OnBackupNotice(hostIp, vm.VmID, vm.Name, "Init", "check back log", 3, context.iTaskID);

            //检测备份记录，决定全量还是增量
            context.VmName = vm.Name;

            //获取虚拟机的归档
            vm.ObjCenter = new CenterInfo { IPAddress = hostIp };
            // context.VmName has just been set to the host's name for the VM, so the exporter
            // receives that name and not the one requested.
            var exporter = mgr.GetExporter(true, context);

            // The exporter's BackupPath becomes the VM's export path before either backup mode
            // runs.
            vm.ExportPath = exporter.BackupPath;
            try
            {
                // A full request goes straight to BackupFull; only an incremental request reads
                // snapshots and local data.
                if(!context.IsFullbackup)
                {
                    //检测快照..
                    var snapshots = ListSnapshot(hostIp, vm.Name, vm.VmID);
                    //检测是否有安居的快照，以及数据存储是否正常,如果异常，转为全量备份。
                    var existSnapshot = CheckLocalData(vm.VmID);
                    // Any one of three cases forces a full backup: no snapshots; no snapshot whose
                    // name starts with SnapshotAdditionalName; or CheckLocalData false. Example:
                    // snapshots "daily" and "SnapshotAdditionalName-1" with a valid local record
                    // stay incremental.
                    if (snapshots.Count == 0 || ((snapshots.FindAll((SnapshotInfo s) => { return s.Name.StartsWith(SnapshotAdditionalName); })).Count == 0) || !existSnapshot)
                    {
                        // When local data is missing, CheckLocalData has already logged why, so
                        // this message covers only the case of a missing snapshot.
                        if(existSnapshot)
                        {
                            logmessage = "auto snapshot not found.convert to full backup.";
                            context.Logs.Add(logmessage);
                            LogManager.Instance.WriteInfo("BackupVmStart", logmessage);
                        }
                        vm.TotalPercent = 4;
                        // The action "ChangeToFulBackup" tells listeners that an incremental
                        // request was turned into a full backup.
                        OnBackupNotice(hostIp, context.VMId, context.VmName ?? "", "ChangeToFulBackup", "获取虚拟机信息", 4, context.iTaskID);
                        LogManager.Instance.WriteInfo("BackupVmStart", "BackupFull");

                        return exporter.BackupFull(vm);
                    }
                    else
                    {
                        vm.TotalPercent = 4;
                        OnBackupNotice(hostIp, vm.VmID, vm.Name, "Init", "检查虚拟机", 4, context.iTaskID);
                        LogManager.Instance.WriteInfo("BackupVmStart", "BackupIncreament");

                        return exporter.BackupIncrement(vm);
                    }
                }
                else
                {
                    vm.TotalPercent = 4;
                    OnBackupNotice(hostIp, vm.VmID, vm.Name, "Init", "检查虚拟机", 4, context.iTaskID);
                    return exporter.BackupFull(vm);
                }
            }
            finally
            {
                // Runs after BackupFull or BackupIncrement returns or throws: the exporter is
                // released through its manager and the task entry removed, so the host is tested
                // again by the next task.
                vm = null;
                if (exporter != null)
                {
                    mgr.DestroyExporter(exporter);
                }
                RemoveTask(hostIp, context.iTaskID);
                GC.Collect();
            }
        }

        /// <summary>
        /// Matches on task ID alone and removes only the first match; an unknown ID does nothing.
        /// </summary>
        private void RemoveTask(string ip, int taskID)
        {
            lock (lockTask)
            {
                var t = onlineTasks.Find((Tuple<string, int> a) => { return a.Item2 == taskID; });
                if (t != null)
                {
                    onlineTasks.Remove(t);
                }
            }
        }


        /// <summary>
        /// Creates the Data folder under the common application data folder and copies in each seed
        /// file from the application's own Data folder that is not already there, never
        /// overwriting; a failing file is skipped silently.
        /// </summary>
        private void InitDbDir()
        {
            string programPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\DORTAVIK Cyber Backup";
            if (!Directory.Exists(programPath))
            {
                Directory.CreateDirectory(programPath);
            }
            programPath = Path.Combine(programPath, "Data");
            if (!Directory.Exists(programPath))
            {
                Directory.CreateDirectory(programPath);
            }
            //copy data files
            var applicationPath = AppDomain.CurrentDomain.BaseDirectory + "Data";
            if (Directory.Exists(applicationPath))
            {
                var files = Directory.GetFiles(applicationPath);
                foreach (var file in files)
                {
                    try
                    {
                        // The file name is the text after the last backslash.
                        var targetFile = programPath + "\\" + file.Substring(file.LastIndexOf("\\") + 1);
                        if (!File.Exists(targetFile))
                        {
                            File.Copy(file, targetFile);
                        }
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Returns true only when &lt;common app data&gt;\...\Data\&lt;vmID&gt;.txt exists, has at
        /// least one line, and some line ends in .vhd or .vhdx; case is ignored, so "disk.VHDX"
        /// counts.
        /// </summary>
        private bool CheckLocalData(string vmID)
        {
            // The folder is created when absent, so the check that follows reports a missing file
            // and not a missing folder.
            string programPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\DORTAVIK Cyber Backup\\Data";
            if (!Directory.Exists(programPath))
            {
                Directory.CreateDirectory(programPath);
            }

            string dataFile = programPath + "\\" + vmID + ".txt";
            if (!File.Exists(dataFile))
            {
                LogManager.Instance.WriteInfo("CheckLocalData", "local backup data not found,converto to full backup.");
                return false;
            }

            var lines = File.ReadAllLines(dataFile);
            if (lines.Length == 0)
            {
                LogManager.Instance.WriteInfo("CheckLocalData", "local backup data is null,converto to full backup.");
                return false;
            }

            //检测是否有备份盘
            List<string> disks = new List<string>();
            disks.AddRange(lines);
            if (!disks.Exists(d => { return d.ToLower().EndsWith(".vhdx") || d.ToLower().EndsWith(".vhd"); }))
            {
                LogManager.Instance.WriteInfo("CheckLocalData", "local backup data not found base disk file,converto to full backup.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 还原虚拟机
        /// </summary>
        public Tuple<int, string> RestoreVirtualMachine(string hostIp, RestoreContext context)
        {
            var mgr = GetManager(hostIp);
            // Unlike backup, restore tests the host and registers the task before the VM lookup,
            // so every early return after the Add must call RemoveTask itself.
            OnBackupNotice(hostIp, context.VMId, context.VmName, "RestoreVM", "check host", 1,context.iTaskID);

            string logmessage = "";
            //验证主机连通性
            bool hostTested;
            lock (lockTask)
            {
                hostTested = onlineTasks.Exists((Tuple<string, int> t) => { return t.Item1 == hostIp; });
            }
            if (!hostTested)
            {
                //只验证一次主机连通性。
                try
                {
                    if (!mgr.TestPSConnect(context.Logs))
                    {
                        logmessage = $"taskId:{context.iTaskID},backup failed, using PS can not connect to remote server:{hostIp}";
                        context.Logs.Add(logmessage);
                        LogManager.Instance.WriteError("RestoreVirtualMachine", logmessage);
                        return WelbelorEnum.GetErrorCode(ErrCodes.NetworkNotReachable);
                    }
                }
                catch(Exception ex)
                {
                    context.Logs.Add("test wsman failed:" + ex.Message);
                }
            }
            lock (lockTask)
            {
                onlineTasks.Add(new Tuple<string, int>(hostIp, context.iTaskID));
            }

            // Message-only notices here pass -2 as the percent, not a step value.
            OnBackupNotice(hostIp, context.VMId, context.VmName, "RestoreVM", "正在获取虚拟机的信息", -2, context.iTaskID);

            // Unlike the backup lookup, this call passes no log list.
            var vmDetect = mgr.GetVmMachine(context.VmName, context.VMId);
            if (vmDetect.Item1 != 0)
            {
                RemoveTask(hostIp, context.iTaskID);
                return new Tuple<int, string>(vmDetect.Item1, vmDetect.Item3);
            }

            var vm = vmDetect.Item2;

            // Only a restore onto an existing VM stops it first; an import, or a VM not found,
            // takes the else branch and gets a stand-alone record built from the context.
            if (!context.IsImport && vm != null)
            {
                // Any state other than "Off" or "Disabled" triggers a stop.
                if (vm.EnabledState != "Off" && vm.EnabledState != "Disabled")
                {
                    var stopRet = mgr.StopVm(context.VmName, context.VMId);
                    // StopVm reports failure as a non-empty message, which is sent as a notice
                    // before returning CheckPointCanNotStopped.
                    if (!string.IsNullOrEmpty(stopRet))
                    {
                        OnBackupNotice(hostIp, context.VMId, context.VmName, "RestoreVM", stopRet, -2, context.iTaskID);
                        RemoveTask(hostIp, context.iTaskID);
                        return WelbelorEnum.GetErrorCode(ErrCodes.CheckPointCanNotStopped);
                    }
                }
            }
            else
            {
                vm = new VmMachineInfo()
                {
                    Name = context.VmName,
                    VmID = context.VMId
                };
            }

            vm.TotalPercent = 2;
            OnBackupNotice(hostIp, context.VMId, context.VmName, "RestoreVM", "init restore", 2, context.iTaskID);

            if (!string.IsNullOrEmpty(context.TargetFolderPath))
            {
                // Forward slashes become backslashes, e.g. "D:/vms/a" gives "D:\vms\a".
                context.TargetFolderPath = context.TargetFolderPath.Replace("/", "\\");
            }
            context.Logs.Add("init restore instance.");
            IVmRestorer restorer = null;
            try
            {
                // An exception from creating the restorer or from ImportVM is logged to the
                // context and returned as RestoreVmFailed.
                restorer = mgr.GetRestorer(context);

                vm.ObjCenter = new CenterInfo() { IPAddress = hostIp };

                return restorer.ImportVM(vm);
            }
            catch (Exception ex)
            {
                context.Logs.Add("Restore failed，Error:" + ex.Message);
                return WelbelorEnum.GetErrorCode(ErrCodes.RestoreVmFailed);
            }
            finally
            {
                vm = null;
                // Runs on every path out of the try, so the restorer is released and the task
                // entry removed even when the import throws.
                if (restorer != null)
                {
                    mgr.DestroyRestorer(restorer);
                }
                RemoveTask(hostIp, context.iTaskID);
                GC.Collect();
            }
        }

        /// <summary>
        /// The object state parameter takes an object[] of {HyperVManager, RestoreContext}; the
        /// stop result goes into the StatusMonitor stored under the context's task ID, if one
        /// exists.
        /// </summary>
        private void StopVm(object state)
        {
            var arrStopParam = state as object[];
            var mgr = arrStopParam[0] as HyperVManager;

            var restoreContext = arrStopParam[1] as RestoreContext;
            var err = mgr.StopVm(restoreContext.VmName, restoreContext.VMId);

            if (dicStatusMonitors.ContainsKey(restoreContext.iTaskID))
            {
                // IsFinish is set to 1 even when the stop failed; ErrorMessage holds StopVm's
                // returned text.
                dicStatusMonitors[restoreContext.iTaskID].IsFinish = 1;
                dicStatusMonitors[restoreContext.iTaskID].ErrorMessage = err;
            }
        }

        /// <summary>
        /// Deletes the folder VmExporterV3 wrote, &lt;BackupPath&gt;\&lt;yyyy-MM-dd HH-mm-ss&gt;
        /// &lt;FULL|INCR&gt;, for example ...\2024-01-05 13-30-00 FULL. It acts only when that
        /// path is reachable from this process: a local manager with non-cloud storage, or a remote
        /// manager with local storage. Failures are logged and not rethrown.
        /// </summary>
        public void RemoveBackup(string hostIp,BackupContext context)
        {
            var mgr = GetManager(hostIp);
            // Slashes are normalized first so Path.Combine builds a Windows path.
            var remotePath = context.BackupPath.Replace("/", "\\");
            // The folder name must match the exporter's naming: BackupDate 2024-01-05 13:30:00
            // with IsFullbackup false gives "2024-01-05 13-30-00 INCR".
            string dateTime = context.BackupDate.ToString("yyyy-MM-dd HH-mm-ss");
            var category = context.IsFullbackup ? "FULL" : "INCR";

            string targetPath = "";
            // A local manager with cloud storage, or a remote manager with any non-local storage,
            // leaves targetPath empty and deletes nothing.
            if ((mgr.IsLocal && context.StoreType != StoreType.Cloud) || (!mgr.IsLocal && context.StoreType == StoreType.Local))
            {
                targetPath = Path.Combine(remotePath, dateTime + " " + category);
                try
                {
                    if (Directory.Exists(targetPath))
                    {
                        // Deletes recursively; a missing folder is skipped with no log entry.
                        Directory.Delete(targetPath, true);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Instance.WriteError("RemoveBackup", "remove backup failed, VMID:" + context.VMId + ", Error:" + ex.Message);
                }
            }
        }
    }
}
