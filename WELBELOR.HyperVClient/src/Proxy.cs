/*
 * Turns RPC requests into calls on the Hyper-V host manager singleton and reports the outcome
 * through a per-task callback client. GetVCenter and GetVmDetail log into a host and return its
 * machines or one machine as RPC objects. BackupExec and RecoveryExec check the request, register
 * a task with InitTask, group machines by host IP, run up to ten groups in parallel with the
 * machines of each group in sequence, report each machine's state and result, then set the task
 * result and drop the task with ClearTask. Progress events from the host manager reach
 * Instance_TaskProcessNotice, which finds the task and machine through the shared dictionaries and
 * updates percentages with CalTotalPercent. SetTaskStatus lets a caller abort a running task, and
 * the loops and the event handler check for that status.
 */
using WELBELOR.HyperV.API;
using WELBELOR.HyperV.Common;
using RPC.CMN;
using RPC.MSG;
using RPC.VM;
using System;
using System.Collections.Generic;

using System.IO;

using System.Linq;
using System.Threading.Tasks;

namespace WELBELOR.HyperVClient
{
    public static class Proxy
    {
        #region Initialize
        /// <summary>
        /// Running tasks keyed by task id. The lock on this dictionary also guards the id map, the
        /// success and failure counters and the per-machine percent list, so every change to those
        /// goes through lock (dicTask).
        /// </summary>
        private static Dictionary<int, WelbelorTask> dicTask = new Dictionary<int, WelbelorTask>();
        /// <summary>
        /// Runs once per process, so the progress handler is subscribed a single time and serves
        /// every task that is started later.
        /// </summary>
        static Proxy()
        {
            NotSupportOS = new List<string>();
            NotSupportOS.Add("Windows 7");
            NotSupportOS.Add("Windows Server 2008");
            NotSupportOS.Add("Windows Server 2012");

            // Progress events can arrive on host manager threads while backup or restore groups
            // are running. The handler takes the dicTask lock before it reads shared state.
            WELBELOR.HyperV.Business.HostManager.Instance.TaskProcessNotice += Instance_TaskProcessNotice;
        }

        #endregion

        #region Callback
        /// <summary>
        /// callback service address
        /// </summary>
        private static string callBackAddr = "localhost";
        /// <summary>
        /// callback service port
        /// </summary>
        private static short callBackPort = 9077;

        /// <summary>
        /// Setup callback server address and port
        /// </summary>
        /// <param name="strAddr">callback ip</param>
        /// <param name="nPort">callback port</param>
        public static void SetCallbackAddress(string strAddr, short nPort)
        {
            // Read by InitTask each time a task starts, so a new address applies to tasks started
            // after this call and not to callback clients already created.
            callBackAddr = strAddr;
            callBackPort = nPort;
        }

        #endregion

        #region Add Vcenter
        /// <summary>
        /// Filled by the static constructor. GetVCenter matches these strings as case-insensitive
        /// substrings of the host OS name and caption.
        /// </summary>
        private static List<string> NotSupportOS = null;
        /// <summary>
        /// Get Vcenter device
        /// </summary>
        /// <returns>device information</returns>
        public static RPC.VM.VMCenter GetVCenter(MsgAddVCenter addMsg)
        {
            #region check params
            // A null request gets a reply with only an error header and no host data.
            if (addMsg == null)
            {
                return new RPC.VM.VMCenter()
                {
                    Header = new RPC.CMN.RpcHeader() { IError = 4070 }
                };
            }
            #endregion

            RPC.VM.VMCenter vCenter = new RPC.VM.VMCenter()
            {
                Header = new RPC.CMN.RpcHeader(),
                IPort = addMsg.IPort,
                StrIP = addMsg.StrIP,
                StrPassword = addMsg.StrPassword,
                StrUserName = addMsg.StrUserName
            };

            #region Check user name and password

            string ipaddress = addMsg.StrIP;
            // The login has to succeed before any host query. On failure the reply carries
            // HVHOST_LOGIN_FAIL and nothing else.
            if (!WELBELOR.HyperV.Business.HostManager.Instance.InitHyperVManager(ipaddress, addMsg.StrUserName, addMsg.StrPassword, addMsg.IPort))//init commond
            {
                LogManager.Instance.WriteError("AddDevice", "连接到虚拟主机失败.用户名或密码不正确。");
                vCenter.Header.IError = (int)CommonReturnCode.HVHOST_LOGIN_FAIL;
                return vCenter;
            }
            #endregion

            #region Get Host info
            // If no host info comes back, the OS check is skipped and the listing goes ahead.
            HostInfo hostInfo = WELBELOR.HyperV.Business.HostManager.Instance.CheckOS(ipaddress);
            if (hostInfo != null)
            {
                LogManager.Instance.WriteInfo("AddDevice", "osname:" + hostInfo.OSName + ",OSCapion:" + hostInfo.OSCaption);
                foreach (string notSupportos in NotSupportOS)
                {
                    // Any listed string found in either the OS name or the caption counts as a
                    // match. For example, a caption containing "Windows Server 2008 R2" matches
                    // "windows server 2008".
                    if (hostInfo.OSName.ToLower().IndexOf(notSupportos.ToLower()) >= 0
                        || hostInfo.OSCaption.ToLower().IndexOf(notSupportos.ToLower()) >= 0)
                    {
                        // A matched host is rejected with 4032 unless its name or caption contains
                        // "2012 R2". For example, a "Windows Server 2012 R2" caption matches
                        // "Windows Server 2012" and still passes. This check is case-sensitive,
                        // while the match above is not.
                        if (hostInfo.OSName.IndexOf("2012 R2") < 0 && hostInfo.OSCaption.IndexOf("2012 R2") < 0)
                        {
                            vCenter.Header.IError = 4032;
                            return vCenter;
                        }
                    }
                }
            }
            #endregion

            #region Get

            List<CenterInfo> lstCenters = null;
            try
            {
                // Errors while connecting to the management service become error 4073 and stop the
                // call.
                lstCenters = WELBELOR.HyperV.Business.HostManager.Instance.ListCenters(ipaddress);//connect to hyperv management service
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("AddDevice", "连接到虚拟主机失败." + ex.Message);
                vCenter.Header.IError = 4073;
                return vCenter;
            }
            #endregion

            #region Get Server


            // Every pass queries machines by the request IP, not by the center's IP. It also
            // reassigns VecHosts and StrUuid, so with several centers the reply carries the last
            // one.
            foreach (CenterInfo center in lstCenters)
            {
                #region Get Vms
                List<VmMachineInfo> lstvms = null;
                try
                {
                    // A listing error ends the whole call with 4072, even after earlier centers
                    // have been filled in.
                    lstvms = WELBELOR.HyperV.Business.HostManager.Instance.ListVMMachinesByHost(ipaddress, false);
                }
                catch (Exception ex)
                {
                    LogManager.Instance.WriteError("AddDevice", "读取虚拟机列表失败." + ex.Message);
                    vCenter.Header.IError = 4072;
                    return vCenter;
                }
                // The "_HyperV" suffix appears in both the host uuid and the center uuid, so the
                // two match.
                RPC.VM.VMHost vhost = new VMHost()
                {
                    StrIP = center.IPAddress,
                    StrName = center.Name,
                    StrUuid = center.UUID+"_HyperV",
                    VecMachines = new List<VMMachine>(),
                    VecStorages = new List<VMHostStroage>(),
                    IDeviceType = 0x00010002,
                    StrVersion = center.OSVersion,
                    StrVersionDisplay = center.OSDescription
                };
                // Storage sizes and paths are copied as reported, one VMHostStroage entry per
                // storage.
                foreach (var hostStorage in center.Storages)
                {
                    vhost.VecStorages.Add(new VMHostStroage()
                    {
                        LlSizeTotal = hostStorage.SizeTotal,
                        LlSizeUsed = hostStorage.SizeUsed,
                        StrName = hostStorage.StorageName,
                        StrPath = hostStorage.StoragePath
                    });
                }
                vCenter.VecHosts = new List<VMHost>() { vhost };
                vCenter.StrUuid = center.UUID+"_HyperV";

                foreach (VmMachineInfo vm in lstvms)
                {
                    // The host itself can show up in the machine list and is left out of the
                    // reply.
                    if (vm.IsHost)
                        continue;
                    // Only CPU, memory, name and id are filled in. Sizes are 0 and the disk list
                    // is empty here.
                    VMMachine machine = new VMMachine()
                    {
                        ICpuCore = vm.CPUNum,
                        IMemorySize = vm.MemoryNum,
                        LlSizeAlloc = 0,
                        LlSizeReal = 0,
                        StrName = vm.Name,
                        StrUuid = vm.VmID,
                        VecDisks = new List<VMDisk>()
                    };
                    vhost.VecMachines.Add(machine);
                }
                #endregion
            }
            #endregion
            #region return
            return vCenter;
            #endregion
        }

        #endregion

        #region Migrate

        public static int MigrateVMachine(int iTaskID, VMRelocateExecParam exeParam)
        {
            return 0;
        }
        #endregion

        #region Instant recovery
        public static int RecoveryInstantExec(int iTaskID, VMRestoreExecParam execParam)
        {
            return 0;
        }
        #endregion

        #region get vm detail

        /// <summary>
        /// Returns an error code paired with a response, and the response is null whenever the code
        /// is not 0. The codes are 4075 for a null request, HVHOST_LOGIN_FAIL,
        /// EC_CAN_NOT_FIND_VM_FAILED when no machine has that uuid, and 4074 for any error thrown
        /// during the lookup.
        /// </summary>
        public static Tuple<int, ResponseGetVMDetail> GetVmDetail(MsgGetVMDetailFromVHost theVM)
        {
            if (theVM == null)
            {
                LogManager.Instance.WriteError("GetVmDetail", "参数不能为null");
                return new Tuple<int, ResponseGetVMDetail>(4075, null);
            }
            string ipaddress = theVM.StrIP;
            if (!WELBELOR.HyperV.Business.HostManager.Instance.InitHyperVManager(ipaddress, theVM.StrUserName, theVM.StrPassword, theVM.IPort))//init commond
            {
                LogManager.Instance.WriteError("GetVmDetail", "连接到虚拟主机失败.用户名或密码不正确。");
                return new Tuple<int, ResponseGetVMDetail>((int)CommonReturnCode.HVHOST_LOGIN_FAIL, null);
            }
            try
            {
                VmMachineInfo vm = WELBELOR.HyperV.Business.HostManager.Instance.GetVmDetail(ipaddress, theVM.StrUuidVM);
                if (vm == null)
                {
                    LogManager.Instance.WriteError("GetVmDetail", "指定的虚拟机不存在:" + theVM.StrUuidVM);
                    return new Tuple<int, ResponseGetVMDetail>((int)ErrCodes.EC_CAN_NOT_FIND_VM_FAILED, null);
                }
                // The machine name also fills the friendly name. The disk list is empty and the
                // sizes are 0, as in GetVCenter.
                ResponseGetVMDetail res = new ResponseGetVMDetail()
                {
                    Header = new RPC.CMN.RpcHeader()
                    {
                        IError = 0,
                        StrDescribe = ""
                    },
                    VmDetail = new VMMachine()
                    {
                        ICpuCore = vm.CPUNum,
                        IMemorySize = vm.MemoryNum,
                        LlSizeAlloc = 0,
                        LlSizeReal = 0,
                        StrName = vm.Name,
                        StrNameFriendly = vm.Name,
                        StrNameOS = vm.OSType,
                        StrUuid = vm.VmID,
                        VecDisks = new List<VMDisk>()
                    }
                };
                return new Tuple<int, ResponseGetVMDetail>(0, res);

            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("GetVmDetail", "Fetch virtual machine:" + theVM.StrUuidVM + " information error:" + ex.Message);
                return new Tuple<int, ResponseGetVMDetail>(4074, null);
            }
        }

        #endregion

        #region Backup
        /// <summary>
        /// Runs a whole backup task and returns once every machine has been handled. It returns
        /// 4003 for invalid input, the InitTask code if setup fails, INVOKE_CALLBACK_SERVER_FAILED
        /// if the final result cannot be reported, and 0 otherwise. Results for each machine go to
        /// the callback, not into the return value.
        /// </summary>
        public static int BackupExec(int iTaskID, VMBackupExecParam execParam)
        {
            LogManager.Instance.WriteInfo("BackupExec", string.Format("begin exec backup taskID:{0}", iTaskID));
            BackupContext context = new BackupContext();
            // The context here only collects validation messages. It is logged and then dropped.
            if (!DataCheck(execParam, context))
            {
                LogManager.Instance.WriteInfos("BackupExec", context.Logs);
                return 4003;
            }
            context = null;

            // Each machine's share of 100 percent, rounded down. For example, 3 machines give 33
            // each and 7 give 14. More than 100 machines give 0. DataCheck has already rejected an
            // empty list, so the count is never zero.
            decimal vmPercent = Math.Floor(100m / execParam.BackupVMs.Count);
            // Registers the task and its callback client in dicTask. The lookup on the next lines
            // depends on this entry, and ClearTask removes it at the end.
            int result = InitTask(iTaskID, vmPercent, "BackupExec");
            if (result != 0)
            {
                return result;
            }
            WelbelorTask task;
            lock (dicTask)
                task = dicTask[iTaskID];
            // Each group holds the machines of one host. Groups run in parallel with each other,
            // while the machines of a group run one after another, so each host works on one
            // machine at a time.
            var centers = execParam.BackupVMs.GroupBy(vm => vm.StrVCenterIP).ToList();
            ParallelOptions pop = new ParallelOptions();
            pop.MaxDegreeOfParallelism = 10;
            Parallel.ForEach(centers, pop, center =>
            {
                // A task aborted through SetTaskStatus skips any group that has not started yet.
                // Inside a group, the check before each machine stops the remaining ones.
                if (task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                    return;

                foreach (var backupItem in center.ToList())
                {
                    if (task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                        break;
                    int error = 0;
                    // Backups go to the storage root joined with the machine's folder. The mode is
                    // FULL only when BackupMode equals BackupMode.FULL, and every other non-zero
                    // mode counts as incremental.
                    BackupContext backupCtx = new BackupContext()
                    {
                        BackupPath = Path.Combine(execParam.BackupStorage.StrUriPath, backupItem.StrBackupFolder),
                        UserName = execParam.BackupStorage.StrUserName,
                        Password = execParam.BackupStorage.StrPassword,
                        StoreType = GetStoreType(execParam.BackupStorage.ITargetType),
                        IsFullbackup = (backupItem.BackupMode == (int)BackupMode.FULL),
                        iTaskID = iTaskID,
                        VMId = backupItem.StrRealUuid,
                        VmPercent = vmPercent,
                        BackupDate = Utils.GetCSharpDateTime(execParam.IBackuptime),
                        CurrentTask = task
                    };
                    backupCtx.Logs.Add(string.Format("taskID:{0}=>Start backup VM:{1}", iTaskID, backupItem.StrUuid));
                    #region Get BackupContext



                    try
                    {
                        task.CallBack.SetTaskItemStat(iTaskID, backupItem.StrUuid, emTaskStat.emTASK_STAT_RUN);
                        // The item size is first reported as 100, on a percent scale. On success
                        // it is replaced by the real TotalSize.
                        task.CallBack.SetTaskItemTotalSize(iTaskID, backupItem.StrUuid, 100);
                        // Links the host-side machine id to the request uuid, so progress events,
                        // which carry the real id, can be reported under the uuid. Add throws on
                        // an id that is already in the map, and that goes to the catch below,
                        // which counts the machine as failed.
                        lock (dicTask)
                            dicVMachineIDMapUuid.Add(backupItem.StrRealUuid, backupItem.StrUuid);
                    }
                    catch (Exception ex)
                    {
                        error = (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
                        lock (dicTask)
                            task.FailedCount++;
                        backupCtx.Logs.Add(string.Format("taskID:{0}, ErrorCode:{1} =>backup VM:{2} failed: Invoke callback failed:{3}", iTaskID, error, backupItem.StrRealUuid, ex.Message));
                    }
                    // Stays -1 when setup failed, so the reporting below can tell that the backup
                    // never ran.
                    int backupResult = -1;
                    string errorMessage = "";
                    if (error == 0)
                    {
                        backupCtx.Logs.Add(" begin exec backup " + backupItem.StrRealUuid + ",ip:" + (backupItem.StrVCenterIP ?? "empty"));
                        try
                        {
                            // Logs in again for every machine, using the credentials given for
                            // that machine.
                            if (WELBELOR.HyperV.Business.HostManager.Instance.InitHyperVManager(backupItem.StrVCenterIP, backupItem.StrVCenterUserName, backupItem.StrVCenterPassword))
                            {
                                // The host manager returns a code, where 0 means success, and a
                                // message that may be null.
                                var backupRes = WELBELOR.HyperV.Business.HostManager.Instance.BackupVmStart(backupItem.StrVCenterIP, backupCtx);
                                backupResult = backupRes.Item1;
                                errorMessage = (backupRes.Item2 ?? "");
                                backupCtx.Logs.Add(string.Format(" exec backup Result {0},Error:{1}", backupResult, errorMessage));
                            }
                            else
                            {
                                backupResult = (int)CommonReturnCode.HVHOST_LOGIN_FAIL;
                                errorMessage = "init hyper-V host failed.invalid user or password." ;
                                backupCtx.Logs.Add(string.Format(" exec backup Result {0},Error:{1}", backupResult, errorMessage));
                            }
                        }
                        catch (Exception ex)
                        {
                            backupResult = (int)CommonReturnCode.BACKUP_FAIL;
                            backupCtx.Logs.Add(string.Format(" ErrorCode:{0} =>exec failed:{1}", backupResult, ex.Message));

                        }
                    }

                    try
                    {
                        // A negative result means the backup call never ran, either because the
                        // callback setup failed or the login branch was never reached. Such a
                        // machine, counted as failed where its setup failed, gets no item state or
                        // result, only the percent below.
                        if (backupResult >= 0)
                        {
                            // A machine is left unreported only when it ended with
                            // USER_CANCEL_TASK while the task is aborted. Any other result sets
                            // the item to EXIT and records a success or a failure.
                            if (backupResult != (int)CommonReturnCode.USER_CANCEL_TASK || task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                            {
                                task.CallBack.SetTaskItemStat(iTaskID, backupItem.StrUuid, emTaskStat.emTASK_STAT_EXIT);
                                // On success, the detail built from the filled context (VM name
                                // and disks) is sent and the size is added to the task total. On
                                // failure, the host's code and message are passed through.
                                if (backupResult == 0)
                                {
                                    task.CallBack.SetTaskItemTotalSize(iTaskID, backupItem.StrUuid, backupCtx.TotalSize);
                                    task.CallBack.SetTaskItemResult(iTaskID, backupItem.StrUuid, RPC.CMN.emTaskResult.emTASK_RESULT_SUCCESS, 0, "success");
                                    task.CallBack.SetTaskItemBackupDetail(iTaskID, GetMachineDetail(backupItem, backupCtx));
                                    lock (dicTask)
                                        task.SuccessCount++;
                                    task.AddTotalSize(backupCtx.TotalSize);
                                }
                                else
                                {
                                    task.CallBack.SetTaskItemResult(iTaskID, backupItem.StrUuid, emTaskResult.emTASK_RESULT_FAIL, backupResult, errorMessage);
                                    lock (dicTask)
                                        task.FailedCount++;
                                }
                            }
                        }
                        // A failed or skipped machine is given its full share of the percentage,
                        // so the overall progress still moves forward. For a successful machine,
                        // the progress comes from the host manager's events instead.
                        if (backupResult != 0)
                        {
                            if (backupResult != (int)CommonReturnCode.USER_CANCEL_TASK || task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                            {
                                CalTotalPercent(task, 100, backupItem.StrUuid);
                                task.CallBack.SetTaskCompletedSize(iTaskID, task.TotalPercent);
                            }
                        }

                        // A machine that finished after the abort has already been reported and
                        // counted as a success above, and here its backup is removed.
                        if (backupResult == 0 && task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                        {
                            //clean temperary file
                            WELBELOR.HyperV.Business.HostManager.Instance.RemoveBackup(backupItem.StrVCenterIP, backupCtx);
                        }
                    }
                    catch (Exception ex)
                    {
                        error = (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
                        backupCtx.Logs.Add(string.Format("taskID:{0}, ErrorCode:{1} =>set task item result failed:{2}", iTaskID, error, ex.Message));
                    }
                    #endregion

                    // The log lines of each machine are written in one batch after it finishes, so
                    // lines from parallel groups do not mix within a machine.
                    LogManager.Instance.WriteInfos("BackupExc", backupCtx.Logs);
                    backupCtx.Logs.Clear();
                    backupCtx = null;
                    WinAPI.ClearMemory();
                }
                // Removes only this host group's ids from the shared map; groups for other hosts
                // may still be running and reading theirs.
                lock (dicTask)
                    foreach (var item in center)
                        dicVMachineIDMapUuid.Remove(item.StrRealUuid);
            });

            // Runs after every group has finished. A task that is not aborted is reported at 100
            // percent, whatever rounding left in the sums. Its result is PART_SUCCESS when both
            // counters are non-zero, SUCCESS when none failed, and FAIL otherwise.
            try
            {
                if (task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                {
                    task.CallBack.SetTaskCompletedSize(iTaskID, 100);
                    task.CallBack.SetTaskTotalSize(iTaskID, task.TotalSize);
                    task.CallBack.SetTaskStat(iTaskID, emTaskStat.emTASK_STAT_EXIT);

                    if (task.FailedCount > 0 && task.SuccessCount > 0)
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_PART_SUCCESS, 0, "");
                    }
                    else if (task.FailedCount == 0)
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_SUCCESS, 0, "success");
                    }
                    else
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_FAIL, 0);
                    }
                }
                else
                {
                    // An aborted task is reported as cancelled, whatever its machines' results
                    // were.
                    task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_CANCEL, 0);
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("BackupExec", string.Format("taskID:{0}=>set task result failed:{1}", iTaskID, ex.Message));
                return (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
            }
            finally
            {
                // Runs even when reporting the result threw, so the callback client is always
                // ended and the task entry removed.
                ClearTask(iTaskID, task.CallBack);

            }
            WinAPI.ClearMemory();
            LogManager.Instance.WriteInfo("BackupExec", string.Format("Backup finish, TaskID:{0}", iTaskID));
            return 0;
        }

        /// <summary>
        /// Builds the backup detail for one machine from the disks that the host manager stored in
        /// the context. The context's VmName is used rather than a name from the request.
        /// </summary>
        private static VMBackupMachineDetail GetMachineDetail(VMBackupMachineExecItem item, BackupContext bakCtx)
        {

            VMBackupMachineDetail detail = new VMBackupMachineDetail()
            {
                StrUuid = item.StrUuid,
                StrName = bakCtx.VmName,
                ListDisks = new List<VMDisk>()
            };

            foreach (VmVHDisk vd in bakCtx.DiskInfos)
            {
                RPC.VM.VMDisk disk = new VMDisk()
                {
                    IChannel = vd.ControllerNumber,
                    LlSizeAlloc = vd.allocSize,
                    LlSizeReal = vd.RealSize,
                    StrStoragePath = vd.Path.Substring(0, vd.Path.LastIndexOf("\\")),
                    StrUuid = vd.ID,
                    StrName = vd.Name
                };
                detail.ListDisks.Add(disk);
            }
            return detail;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, adding one message to context. A
        /// backup time of 0, a missing storage path, an empty machine list, or any machine with
        /// mode 0, no host IP, no host user or no uuid rejects the whole request.
        /// </summary>
        private static bool DataCheck(RPC.VM.VMBackupExecParam execParam, BackupContext context)
        {
            if (execParam == null)
            {
                context.Logs.Add("input param is null.");
                return false;
            }
            if (execParam.IBackuptime == 0)
            {
                context.Logs.Add("iBackuptim can not be empty.");
                return false;
            }
            if (execParam.BackupStorage == null || string.IsNullOrEmpty(execParam.BackupStorage.StrUriPath))
            {
                context.Logs.Add("backup storage is null || backup storage path is empty.");
                return false;
            }
            if (execParam.BackupVMs == null || execParam.BackupVMs.Count == 0)
            {
                context.Logs.Add("backup vm list can not be empty.");
                return false;
            }
            foreach (VMBackupMachineExecItem vm in execParam.BackupVMs)
            {
                if (vm.BackupMode == 0)
                {
                    context.Logs.Add("VM's backup mode unknown.");
                    return false;
                }
                if (string.IsNullOrEmpty(vm.StrVCenterIP))
                {
                    context.Logs.Add("vcenter ip can not be empty.");
                    return false;
                }
                if (string.IsNullOrEmpty(vm.StrVCenterUserName))
                {
                    context.Logs.Add("vcenter user name can not be empty.");
                    return false;
                }
                if (string.IsNullOrEmpty(vm.StrUuid))
                {
                    context.Logs.Add("VM uuid can not be empty.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ends the task's callback client and removes the task from dicTask. It is safe to call
        /// for an id that has already been removed. Both InitTask, after a failed setup, and the
        /// exec methods, in their finally blocks, use it.
        /// </summary>
        private static void ClearTask(int iTaskID, CSharpRPC.TaskCallBack taskCallBack)
        {
            if (taskCallBack != null)
            {
                taskCallBack.End();
                taskCallBack = null;
            }
            lock (dicTask)
            {
                if (dicTask.ContainsKey(iTaskID))
                {
                    dicTask.Remove(iTaskID);
                }
            }

            // Forces a collection after each task, since large backup and restore objects have
            // just been released.
            GC.Collect();
        }
        #endregion

        #region Restore
        /// <summary>
        /// The restore version of BackupExec, with the same task setup, grouping by target host,
        /// abort checks, reporting and final result. Invalid input returns 4113. No backup is
        /// removed on abort, and a failed task is reported with RESTORE_FAIL as its code.
        /// </summary>
        public static int RecoveryExec(int iTaskID, RPC.VM.VMRestoreExecParam execParam)
        {
            LogManager.Instance.WriteInfo("RecoveryExec", string.Format("begin exec restore taskID:{0}", iTaskID));
            RestoreContext context = new RestoreContext();
            if (!DataCheck(execParam, context))
            {
                LogManager.Instance.WriteInfos("RecoveryExec", context.Logs);
                return 4113;
            }
            // Each machine's share of 100 percent, rounded down as in BackupExec. DataCheck
            // guarantees a non-empty list.
            decimal vmPercent = Math.Floor(100m / execParam.ListVMs.Count);
            int result = InitTask(iTaskID, vmPercent, "RecoveryExec");
            if (result != 0)
            {
                return result;
            }
            WelbelorTask task;
            lock (dicTask)
                task = dicTask[iTaskID];
            // Groups by the target host, so machines restored onto the same host run one after
            // another.
            var centers = execParam.ListVMs.GroupBy(vm => vm.StrTargetVCenterIP).ToList();
            ParallelOptions pop = new ParallelOptions();
            pop.MaxDegreeOfParallelism = 10;
            Parallel.ForEach(centers, pop, center =>
            {
                if (task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                    return;
                foreach (var vmItem in center.ToList())
                {
                    if (task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                        break;
                    int error = 0;
                    // Builds the restore point chain and the target settings from the request
                    // item. The task is attached next, so the host manager can see the task state.
                    RestoreContext ctx = GetRestoreContext(vmItem, iTaskID);
                    ctx.CurrentTask = task;
                    #region Get BackupContext
                    try
                    {
                        task.CallBack.SetTaskItemStat(iTaskID, vmItem.StrSrcUuid, emTaskStat.emTASK_STAT_RUN);
                        task.CallBack.SetTaskItemTotalSize(iTaskID, vmItem.StrSrcUuid, 100);
                        // The map uses the source machine's real id, and progress events are
                        // reported under the source uuid.
                        lock (dicTask)
                            dicVMachineIDMapUuid.Add(vmItem.StrSrcRealUuid, vmItem.StrSrcUuid);
                    }
                    catch (Exception ex)
                    {
                        error = (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
                        lock (dicTask)
                            task.FailedCount++;
                        ctx.Logs.Add(string.Format("taskID:{0}, ErrorCode:{1} =>Restore VM:{2} failed: Invoke callback failed:{3}", iTaskID, error, vmItem.StrSrcRealUuid, ex.Message));
                    }
                    // Stays -1 when callback setup failed. That skips the result report, but the
                    // machine's percent share is still added below.
                    int restoreResult = -1;
                    string errorMsg = "";
                    if (error == 0)
                    {
                        ctx.Logs.Add(" begin exec restore " + vmItem.StrSrcRealUuid);
                        try
                        {
                            // The result of this login is not checked here. Any error from the
                            // restore itself is caught below and recorded as RESTORE_FAIL.
                            WELBELOR.HyperV.Business.HostManager.Instance.InitHyperVManager(vmItem.StrTargetVCenterIP, vmItem.StrTargetVCenterUserName, vmItem.StrTargetVCenterPassword);
                            var resRestoreRslt = WELBELOR.HyperV.Business.HostManager.Instance.RestoreVirtualMachine(vmItem.StrTargetVCenterIP, ctx);
                            restoreResult = resRestoreRslt.Item1;
                            errorMsg = (resRestoreRslt.Item2 ?? "");
                            ctx.Logs.Add(string.Format(" exec restore Result: {0} {1}",restoreResult,errorMsg));
                        }
                        catch (Exception ex)
                        {
                            restoreResult = (int)CommonReturnCode.RESTORE_FAIL;
                            ctx.Logs.Add(string.Format(" ErrorCode:{0} =>exec failed:{1}", restoreResult, ex.Message));
                        }
                    }

                    try
                    {
                        if (restoreResult >= 0)
                        {
                            if (restoreResult != (int)CommonReturnCode.USER_CANCEL_TASK || task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                            {
                                task.CallBack.SetTaskItemStat(iTaskID, vmItem.StrSrcUuid, emTaskStat.emTASK_STAT_EXIT);
                                if (restoreResult == 0)
                                {
                                    lock (dicTask)
                                        task.SuccessCount++;
                                    task.AddTotalSize(ctx.TotalSize);
                                    task.CallBack.SetTaskItemTotalSize(iTaskID, vmItem.StrSrcUuid, ctx.TotalSize);
                                    task.CallBack.SetTaskItemResult(iTaskID, vmItem.StrSrcUuid, emTaskResult.emTASK_RESULT_SUCCESS, 0, "success");
                                }
                                else
                                {
                                    lock (dicTask)
                                        task.FailedCount++;
                                    task.CallBack.SetTaskItemResult(iTaskID, vmItem.StrSrcUuid, emTaskResult.emTASK_RESULT_FAIL, restoreResult, errorMsg);
                                }
                            }
                        }
                        // As in backup, a failed or skipped machine is given its full share so the
                        // overall percent keeps moving.
                        if (restoreResult != 0)
                        {
                            if (restoreResult != (int)CommonReturnCode.USER_CANCEL_TASK || task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                            {
                                CalTotalPercent(task, 100, vmItem.StrSrcUuid);
                                task.CallBack.SetTaskCompletedSize(iTaskID, task.TotalPercent);
                            } 
                        }
                    }
                    catch (Exception ex)
                    {
                        error = (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
                        ctx.Logs.Add(string.Format("taskID:{0}, ErrorCode:{1} =>set task item result failed:{2}", iTaskID, error, ex.Message));
                    }
                    #endregion

                    LogManager.Instance.WriteInfos("RecoveryExec", ctx.Logs);
                    ctx.Logs.Clear();
                    // Forces a collection after each restored machine.
                    GC.Collect();
                }
                // Only this host group's ids leave the shared map, the same as in backup.
                lock (dicTask)
                    foreach (var item in center)
                        dicVMachineIDMapUuid.Remove(item.StrSrcRealUuid);
            });
            // Same final reporting as BackupExec. An aborted task is reported as CANCEL, and the
            // task is always cleared in finally.
            try
            {
                if (task.TaskStatus != (int)emTaskStat.emTASK_STAT_ABORT)
                {
                    task.CallBack.SetTaskCompletedSize(iTaskID, 100);
                    task.CallBack.SetTaskTotalSize(iTaskID, task.TotalSize);
                    task.CallBack.SetTaskStat(iTaskID, emTaskStat.emTASK_STAT_EXIT);

                    if (task.FailedCount > 0 && task.SuccessCount > 0)
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_PART_SUCCESS, 0, "");
                    }
                    else if (task.FailedCount == 0)
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_SUCCESS, 0, "success");
                    }
                    else
                    {
                        task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_FAIL, (int)CommonReturnCode.RESTORE_FAIL);
                    }
                }
                else
                {
                    task.CallBack.SetTaskResult(iTaskID, emTaskResult.emTASK_RESULT_CANCEL, 0);
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("RecoveryExec", string.Format("taskID:{0}=>set task result failed:{1}", iTaskID, ex.Message));
                return (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
            }
            finally
            {
                ClearTask(iTaskID, task.CallBack);
            }
            WinAPI.ClearMemory();
            return 0;
        }

        /// <summary>
        /// Expects a date and a time separated by a space, with the time using dashes. For example,
        /// a time part of "10-20-30" becomes "10:20:30" before Convert.ToDateTime parses the whole
        /// string with the current culture. A string without a space makes the index [1] throw.
        /// </summary>
        private static DateTime GetBackupTime(string strBackupTime)
        {
            string[] backupTime = strBackupTime.Split(' ');
            return Convert.ToDateTime(backupTime[0] + " " + backupTime[1].Replace("-", ":"));
        }

        #endregion

        #region Init Task
        /// <summary>
        /// Turns one restore request item into the context the host manager needs. The list of
        /// backup folders ends with the selected backup point.
        /// </summary>
        private static RestoreContext GetRestoreContext(RPC.VM.VMRestoreMachineExecItem item, int iTaskID)
        {
            RestoreContext resCtx = new RestoreContext()
            {
                VmName=item.StrSrcName,
                iTaskID=iTaskID,
                VMId = item.StrSrcRealUuid,
                BackupFileFullFolder = Path.Combine(item.BackupStorage.StrUriPath, item.StrBackupFolder),
                IsImport = item.BIsNew,
                GenerateNewId = item.BIsNew,
                UserName = item.BackupStorage.StrUserName,
                Password = item.BackupStorage.StrPassword,
                BackupFileList = new List<RestoreFileInfo>(),
                LocationType = GetStoreTypeRestore(item.BackupStorage.ITargetType),
                TargetFolderPath = item.StrTargetStorage,
                NewVMName = item.StrTargetName,
                CpuCores = item.ITargetCpuCore,
                MemorySize = item.ITargetMemorySize
            };

            // A path with a single leading backslash gets a second one to make it a UNC path. For
            // example, \server\share becomes \\server\share, while paths that already start with
            // two backslashes are left as they are.
            if (resCtx.BackupFileFullFolder.StartsWith("\\") && !resCtx.BackupFileFullFolder.StartsWith("\\\\"))
            {
                resCtx.BackupFileFullFolder = "\\" + resCtx.BackupFileFullFolder;
            }
            // Earlier points are added oldest first, ordered by IBackupTime. Each becomes a
            // directory entry named "<StrBackupTime> <FULL|INCR|U>", which is the same naming that
            // GetBackupType gives backup folders.
            item.PointList.OrderBy(p => p.IBackupTime).ToList().ForEach(pl =>
            {
                DateTime backupTime = GetBackupTime(pl.StrBackupTime);
                RestoreFileInfo fileInfo = new RestoreFileInfo()
                {
                    Mode = "d----",
                    Name = pl.StrBackupTime + " " + GetBackupType(pl.IBackupMode),
                    LastWriteTime = backupTime,
                    LocationType = resCtx.LocationType,
                    UserName = resCtx.UserName,
                    Password = resCtx.Password,
                    StartPath = resCtx.BackupFileFullFolder
                };
                resCtx.BackupFileList.Add(fileInfo);
            });

            // The selected point is appended after the ordered chain, so it is always the last
            // entry in BackupFileList.
            DateTime BackupTime = GetBackupTime(item.StrBackuptime);
            resCtx.BackupFileList.Add(
                    new RestoreFileInfo()
                    {
                        Mode = "d----",
                        Name = item.StrBackuptime + " " + GetBackupType(item.IBackupMode),
                        LastWriteTime = BackupTime,
                        LocationType = resCtx.LocationType,
                        UserName = resCtx.UserName,
                        Password = resCtx.Password,
                        StartPath = resCtx.BackupFileFullFolder
                    }
                );
            return resCtx;
        }

        #region Init Task
        /// <summary>
        /// initialize task mgr and task callback
        /// </summary>
        /// <param name="iTaskID">task id</param>
        /// <param name="vmPercent">vm percent</param>
        /// <param name="method">method name</param>
        /// <returns></returns>
        private static int InitTask(int iTaskID, decimal vmPercent, string method)
        {
            // Creating the callback client can fail, and the task is then never registered, so
            // there is nothing to clear.
            CSharpRPC.TaskCallBack taskCallBack = null;
            try
            {
                taskCallBack = new CSharpRPC.TaskCallBack(callBackAddr, callBackPort);
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError(method, string.Format("taskID:{0}=>Invoke Callback failed:{1}", iTaskID, ex.Message));
                return (int)CommonReturnCode.INVOKE_CALLBACK_SERVER_FAILED;
            }
            WelbelorTask task = new WelbelorTask()
            {
                TaskID = iTaskID,
                VMPercent = vmPercent,
                CallBack = taskCallBack
            };

            try
            {
                // A task id that is already present is replaced, so a repeated id takes over the
                // old entry and its counters.
                lock (dicTask)
                {
                    if (dicTask.ContainsKey(iTaskID))
                        dicTask[iTaskID] = task;
                    else
                        dicTask.Add(iTaskID, task);
                }

                // The total size is set to 100 because progress is reported as a percentage, not
                // in bytes. The task is registered before these calls, so a failure can be cleaned
                // up through ClearTask.
                taskCallBack.SetTaskTotalSize(iTaskID, 100);
                taskCallBack.SetTaskStat(iTaskID, emTaskStat.emTASK_STAT_RUN);
                return 0;
            }
            catch (Exception ex)
            {
                LogManager.Instance.WriteError("BackupExec", string.Format("taskID:{0}=>unknown error:{1}", iTaskID, ex.Message));
                // Ends the new callback client and removes the entry just added, then returns
                // 4027.
                ClearTask(iTaskID, taskCallBack);
                return 4027;
            }
        }
        #endregion

        #region Check input param
        /// <summary>
        /// Checks a restore request. Backup time and mode must be non-zero, and name, uuid, target
        /// host, user and backup storage path must be set, for every machine.
        /// </summary>
        private static bool DataCheck(RPC.VM.VMRestoreExecParam execParam, RestoreContext context)
        {
            // Checks stop at the first problem, and one message is added to context for the caller
            // to log.
            if (execParam == null)
            {
                context.Logs.Add("input param is null.");
                return false;
            }
            if (execParam.ListVMs == null || execParam.ListVMs.Count == 0)
            {
                context.Logs.Add("VM list can not be empty.");
                return false;
            }
            foreach (VMRestoreMachineExecItem item in execParam.ListVMs)
            {
                if (item.IBackuptime == 0)
                {
                    context.Logs.Add("backup time must gether than zero.");
                    return false;
                }
                if (item.IBackupMode == 0)
                {
                    context.Logs.Add("Unsupport's backup mode.");
                    return false;
                }
                if (string.IsNullOrEmpty(item.StrSrcName))
                {
                    context.Logs.Add("vm name can not be null.");
                    return false;
                }
                if (string.IsNullOrEmpty(item.StrSrcUuid))
                {
                    context.Logs.Add("vm uuid can not be null.");
                    return false;
                }
                if (string.IsNullOrEmpty(item.StrTargetVCenterIP))
                {
                    context.Logs.Add("vcenter IP can not be null.");
                    return false;
                }
                if (string.IsNullOrEmpty(item.StrTargetVCenterUserName))
                {
                    context.Logs.Add("Target vcenter user name can not be null.");
                    return false;
                }
                if (item.BackupStorage == null || string.IsNullOrEmpty(item.BackupStorage.StrUriPath))
                {
                    context.Logs.Add("backup storage is null || backup storage path is empty.");
                    return false;
                }
            }
            return true;

        }
        #endregion

        #region Set task status
        /// <summary>
        /// Stores any status value for a registered task and returns NOT_FIND_TASK for an unknown
        /// id. Setting emTASK_STAT_ABORT makes the running loops stop before their next machine and
        /// group, makes progress events for the task be dropped, and makes the final result CANCEL.
        /// </summary>
        public static int SetTaskStatus(int iTaskID, int iStatus)
        {
            lock (dicTask)
            {
                if (!dicTask.ContainsKey(iTaskID))
                {
                    return (int)CommonReturnCode.NOT_FIND_TASK;
                }
                dicTask[iTaskID].TaskStatus = iStatus;
                return 0;
            }
        }
        #endregion
        #endregion

        #region Private static
        /// <summary>
        /// Mode 1 gives FULL and modes 2 and 3 give INCR. Every other value gives U. The strings
        /// become part of the folder names that GetRestoreContext builds, so changing them changes
        /// which folders a restore looks for.
        /// </summary>
        private static string GetBackupType(int backupMode)
        {
            switch (backupMode)
            {
                case 1:
                    return "FULL";
                case 2:
                case 3:
                    return "INCR";
                default:
                    return "U";
            }
        }

        /// <summary>
        /// Maps the RPC storage type to the backup store type. Local and attached storage count as
        /// local, CIFS and NFS as a network path, and cloud as cloud.
        /// </summary>
        private static StoreType GetStoreType(int targetType)
        {
            // Enum.ToObject returns an emStorageType even for a number with no named member. Such
            // a value matches no case and falls through to RemoteStorage.
            object storageType = System.Enum.ToObject(typeof(emStorageType), targetType);
            if (storageType != null && storageType is emStorageType)
            {
                emStorageType type = (emStorageType)storageType;
                switch (type)
                {
                    case emStorageType.emBACKUP_STORAGE_TYPE_LOCAL:
                    case emStorageType.emBACKUP_STORAGE_TYPE_ATTACH:
                    case emStorageType.emBACKUP_STORAGE_ATTACH:
                        {
                            return StoreType.LocalStorage;
                        }
                    case emStorageType.emBACKUP_STORAGE_TYPE_CIFS:
                    case emStorageType.emBACKUP_STORAGE_TYPE_NFS:
                        {
                            return StoreType.NetworkPath;
                        }
                    case emStorageType.emBACKUP_STORAGE_TYPE_CLOUD:
                        {
                            return StoreType.Cloud;
                        }

                }
            }
            return StoreType.RemoteStorage;
        }

        /// <summary>
        /// The restore version of GetStoreType, with the same groups. Unknown types map to
        /// RemoteSite.
        /// </summary>
        private static BackupLocationType GetStoreTypeRestore(int targetType)
        {
            object storageType = System.Enum.ToObject(typeof(emStorageType), targetType);
            if (storageType != null && storageType is emStorageType)
            {
                emStorageType type = (emStorageType)storageType;
                switch (type)
                {
                    case emStorageType.emBACKUP_STORAGE_TYPE_LOCAL:
                    case emStorageType.emBACKUP_STORAGE_TYPE_ATTACH:
                    case emStorageType.emBACKUP_STORAGE_ATTACH:
                        {
                            return BackupLocationType.Local;
                        }
                    case emStorageType.emBACKUP_STORAGE_TYPE_CIFS:
                    case emStorageType.emBACKUP_STORAGE_TYPE_NFS:
                        {
                            return BackupLocationType.Network;
                        }
                    case emStorageType.emBACKUP_STORAGE_TYPE_CLOUD:
                        {
                            return BackupLocationType.Cloud;
                        }

                }
            }
            return BackupLocationType.RemoteSite;
        }
        #endregion

        #region Callback events for process notice
        /// <summary>
        /// Maps a host-side machine id to the uuid used in callbacks. It is filled before each
        /// machine runs and emptied per host group, and the keys are shared by all running tasks.
        /// Guarded by the dicTask lock.
        /// </summary>
        private static Dictionary<string, string> dicVMachineIDMapUuid = new Dictionary<string, string>();
        /// <summary>
        /// Handles progress events from the host manager for every task. Events with no progress,
        /// for unknown or aborted tasks, or for machines not in the id map, are dropped.
        /// </summary>
        private static void Instance_TaskProcessNotice(object sender, WELBELOR.HyperV.Business.BackupProcessNoticeEvent e)
        {
            // Zero or negative progress is ignored, so an event cannot lower a machine's reported
            // percent to 0.
            if (e.CompletePercent <= 0)
                return;
            WelbelorTask task;
            string uuid;
            lock (dicTask)
            {
                // The task and the id mapping are both looked up under one lock. An event for a
                // machine whose group has already cleared its ids is dropped.
                if (!dicTask.ContainsKey(e.TaskID) || !dicVMachineIDMapUuid.TryGetValue(e.VMID, out uuid))
                    return;
                task = dicTask[e.TaskID];
            }
            if (task == null)
                return;
            if (task.TaskStatus == (int)emTaskStat.emTASK_STAT_ABORT)
                return;
            // The host manager can switch an incremental backup to a full one, and that change is
            // reported as the machine's real backup mode.
            if (e.Action == "ChangeToFulBackup")
            {
                // Lies outside the try block. A callback failure throws here, straight to the
                // event raiser.
                task.CallBack.SetTaskItemRealBackupMode(e.TaskID, uuid, (int)BackupMode.FULL);
            }

            try
            {
                // Callback failures for progress updates are swallowed so one bad update does not
                // stop the backup.
                task.CallBack.SetTaskItemCompletedSize(e.TaskID, uuid, e.CompletePercent);
                CalTotalPercent(task, e.CompletePercent, uuid);
                task.CallBack.SetTaskCompletedSize(e.TaskID, task.TotalPercent);
            }
            catch
            {
                //get the callback exception
            }
        }
        /// <summary>
        /// Calculate total process percent
        /// </summary>
        /// <param name="task">current task</param>
        /// <param name="vmCurrentPercent">vm current percent</param>
        /// <param name="VMID">vm id</param>
        private static void CalTotalPercent(WelbelorTask task, int vmCurrentPercent, string VMID)
        {
            // Turns a machine's own percent into its share of the task. For example, with a share
            // of 33, 50 percent gives floor(16.5) = 16 and 100 percent gives 33. The cap keeps
            // inputs above 100 from going past the share.
            decimal currentVmPercent = Math.Floor(task.VMPercent * vmCurrentPercent / 100m);
            if (currentVmPercent > task.VMPercent)
                currentVmPercent = task.VMPercent;
            lock (dicTask)
            {
                // Each machine has one entry, keyed by uuid, and its value is replaced rather than
                // added to, so repeated events for the same machine are not counted twice. Both
                // the event handler and the exec loops call this method at the same time, which is
                // why it takes the lock.
                var finishvmProcess = task.VmPercents.Find(v => v.VMID == VMID);
                if (finishvmProcess == null)
                {
                    finishvmProcess = new VmProcess()
                    {
                        VMID = VMID,
                        Percent = currentVmPercent
                    };
                    task.VmPercents.Add(finishvmProcess);
                }
                else
                {
                    finishvmProcess.Percent = currentVmPercent;
                }
                // The total is computed again from all entries while the lock is still held, so
                // the value sent to the callback comes from a consistent list.
                task.TotalPercent = task.GetTotalPercent();
            }
        }
        #endregion
    }
}
