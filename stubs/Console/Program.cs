// Stand-in for the backup console, the server that commands the agent; the real one is not
// here. It listens for the agent's progress reports (service RpcTaskCallBackVM, framed binary
// protocol, multiplexed) and prints each report as one line, and it sends the agent
// RpcHyperVOperator requests from its command line and prints the replies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RPC.CMN;
using RPC.MSG;
using RPC.TASK;
using RPC.VM;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;

namespace BackupConsole
{
    /// <summary>Prints every report the agent sends, one line each.</summary>
    class Reports : RpcTaskCallBackVM.ISync
    {
        static void Print(string line) { Console.WriteLine(line); }

        public void SetTaskStat(int iTaskID, emTaskStat iStat) { Print($"SetTaskStat task={iTaskID} stat={iStat}"); }
        public void SetTaskItemStat(int iTaskID, string strUuid, emTaskStat iStat) { Print($"SetTaskItemStat task={iTaskID} uuid={strUuid} stat={iStat}"); }
        public void SetTaskTotalSize(int iTaskID, long llTotalSize) { Print($"SetTaskTotalSize task={iTaskID} size={llTotalSize}"); }
        public void SetTaskItemTotalSize(int iTaskID, string strUuid, long llTotalSize) { Print($"SetTaskItemTotalSize task={iTaskID} uuid={strUuid} size={llTotalSize}"); }
        public void SetTaskCompletedSize(int iTaskID, long llCompletedSize) { Print($"SetTaskCompletedSize task={iTaskID} size={llCompletedSize}"); }
        public void SetTaskItemCompletedSize(int iTaskID, string strUuid, long llCompletedSize) { Print($"SetTaskItemCompletedSize task={iTaskID} uuid={strUuid} size={llCompletedSize}"); }
        public void SetTaskResult(int iTaskID, emTaskResult iResult, int iError, string strErrorMsg) { Print($"SetTaskResult task={iTaskID} result={iResult} error={iError} message={strErrorMsg}"); }
        public void SetTaskItemResult(int iTaskID, string strUuid, emTaskResult iResult, int iError, string strErrorMsg) { Print($"SetTaskItemResult task={iTaskID} uuid={strUuid} result={iResult} error={iError} message={strErrorMsg}"); }
        public void SetTaskAction(int iTaskID, int iActionId) { Print($"SetTaskAction task={iTaskID} action={iActionId}"); }
        public void SetTaskItemAction(int iTaskID, int iTaskDevID, int iActionID, emStatus iStatus, int iProgress, int iError) { Print($"SetTaskItemAction task={iTaskID} device={iTaskDevID} action={iActionID} status={iStatus} progress={iProgress} error={iError}"); }
        public void SetTaskItemBackupMode(int iTaskID, string strUuid, int iNewBackupMode) { Print($"SetTaskItemBackupMode task={iTaskID} uuid={strUuid} mode={iNewBackupMode}"); }

        public void SetTaskItemBackupDetail(int iTaskID, VMBackupMachineDetail detail)
        {
            Print($"SetTaskItemBackupDetail task={iTaskID} uuid={detail.StrUuid} name={detail.StrName} disks=[{string.Join(" ", detail.ListDisks ?? new List<VMDisk>())}]");
        }
    }

    static class Program
    {
        const string Usage = @"usage: BackupConsole listen [PORT]                 (default 9077)
       BackupConsole add-host HOST USER PASSWORD [PORT]
       BackupConsole vm-detail HOST USER PASSWORD VMID
       BackupConsole backup TASKID HOST USER PASSWORD VMID STORAGE FOLDER [full|incr]
       BackupConsole restore TASKID HOST USER PASSWORD VMID VMNAME STORAGE FOLDER POINT... [--new NAME TARGETDIR]
       BackupConsole cancel TASKID
Requests go to the agent at CONSOLE_AGENT (default localhost:9078). STORAGE is a local folder;
each POINT is a backup point folder name, ""yyyy-MM-dd HH-mm-ss FULL|INCR"", oldest first: the
last one is restored.";

        static int Main(string[] args)
        {
            try
            {
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "listen":
                        return Listen(args.Length > 1 ? int.Parse(args[1]) : 9077);
                    case "add-host":
                        VMCenter center = Call(c => c.GetVCenter(new MsgAddVCenter() { StrIP = args[1], StrUserName = args[2], StrPassword = args[3], IPort = args.Length > 4 ? int.Parse(args[4]) : 0 }));
                        Console.WriteLine(center);
                        foreach (VMHost host in center.VecHosts ?? new List<VMHost>())
                        {
                            Console.WriteLine("  " + host);
                            (host.VecStorages ?? new List<VMHostStroage>()).ForEach(s => Console.WriteLine("    " + s));
                            (host.VecMachines ?? new List<VMMachine>()).ForEach(m => Console.WriteLine("    " + m));
                        }
                        return 0;
                    case "vm-detail":
                        ResponseGetVMDetail detail = Call(c => c.GetVMDetail(new MsgGetVMDetailFromVHost() { StrIP = args[1], StrUserName = args[2], StrPassword = args[3], StrUuidVM = args[4] }));
                        Console.WriteLine(detail.Header + " " + detail.VmDetail);
                        return 0;
                    case "backup":
                        return Returned(Call(c => c.BackupExec(int.Parse(args[1]), Backup(args))));
                    case "restore":
                        return Returned(Call(c => c.RestoreExec(int.Parse(args[1]), Restore(args))));
                    case "cancel":
                        return Returned(Call(c => c.SetTaskStat(int.Parse(args[1]), (int)emTaskStat.emTASK_STAT_ABORT)));
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is FormatException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        /// <summary>Serves RpcTaskCallBackVM on localhost until the process is stopped.</summary>
        static int Listen(int port)
        {
            TMultiplexedProcessor processor = new TMultiplexedProcessor();
            processor.RegisterProcessor("RpcTaskCallBackVM", new RpcTaskCallBackVM.Processor(new Reports()));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            TThreadedServer server = new TThreadedServer(processor, new TServerSocket(listener),
                new TFramedTransport.Factory(), new TBinaryProtocol.Factory());
            // Started here, so the line below is printed only once connections are taken (Serve's
            // own start then finds it started).
            listener.Start();
            Console.WriteLine("listening on localhost:" + port);
            server.Serve();
            return 0;
        }

        static T Call<T>(Func<RpcHyperVOperator.Client, T> call)
        {
            string[] agent = (Environment.GetEnvironmentVariable("CONSOLE_AGENT") ?? "localhost:9078").Split(':');
            using (TTransport transport = new TFramedTransport(new TSocket(agent[0], int.Parse(agent[1]))))
            {
                transport.Open();
                return call(new RpcHyperVOperator.Client(new TMultiplexedProtocol(new TBinaryProtocol(transport), "RpcHyperVOperator")));
            }
        }

        static int Returned(int code)
        {
            Console.WriteLine("returned " + code);
            return code == 0 ? 0 : 1;
        }

        static VMBackupExecParam Backup(string[] args)
        {
            DateTime now = DateTime.Now;
            return new VMBackupExecParam()
            {
                IBackuptime = (int)new DateTimeOffset(now).ToUnixTimeSeconds(),
                StrBackuptime = now.ToString("yyyy-MM-dd HH-mm-ss"),
                BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = args[6] },
                BackupOptions = new TaskOption(),
                BackupVMs = new List<VMBackupMachineExecItem>()
                {
                    new VMBackupMachineExecItem()
                    {
                        StrUuid = args[5], StrRealUuid = args[5], StrVCenterIP = args[2], StrVCenterUserName = args[3],
                        StrVCenterPassword = args[4], StrBackupFolder = args[7],
                        BackupMode = args.Length > 8 && args[8] == "incr" ? 2 : 1
                    }
                }
            };
        }

        static VMRestoreExecParam Restore(string[] args)
        {
            List<string> rest = args.Skip(9).ToList();
            int option = rest.IndexOf("--new");
            string newName = option >= 0 ? rest[option + 1] : null;
            string targetDir = option >= 0 ? rest[option + 2] : "";
            List<BackupPointItem> points = (option >= 0 ? rest.Take(option) : rest).Select(Point).ToList();
            BackupPointItem chosen = points.Last();
            return new VMRestoreExecParam()
            {
                ListVMs = new List<VMRestoreMachineExecItem>()
                {
                    new VMRestoreMachineExecItem()
                    {
                        StrSrcUuid = args[5], StrSrcRealUuid = args[5], StrSrcName = args[6],
                        StrTargetVCenterIP = args[2], StrTargetVCenterUserName = args[3], StrTargetVCenterPassword = args[4],
                        BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = args[7] },
                        StrBackupFolder = args[8],
                        IBackuptime = chosen.IBackupTime, StrBackuptime = chosen.StrBackupTime, IBackupMode = chosen.IBackupMode,
                        PointList = points.Take(points.Count - 1).ToList(),
                        BIsNew = newName != null, StrTargetName = newName ?? args[6], StrTargetStorage = targetDir
                    }
                }
            };
        }

        /// <summary>"2024-01-02 10-30-00 FULL" gives that time, in seconds and as written, and mode 1 (INCR gives 2).</summary>
        static BackupPointItem Point(string name)
        {
            int space = name.LastIndexOf(' ');
            string time = name.Substring(0, space);
            DateTime at = DateTime.ParseExact(time, "yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
            return new BackupPointItem()
            {
                IBackupTime = (int)new DateTimeOffset(at).ToUnixTimeSeconds(),
                StrBackupTime = time,
                IBackupMode = name.Substring(space + 1) == "INCR" ? 2 : 1
            };
        }
    }
}
