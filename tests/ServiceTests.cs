using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using RPC.CMN;
using RPC.MSG;
using RPC.TASK;
using RPC.VM;
using Thrift.Protocol;
using Thrift.Transport;
using WELBELOR.HyperV.API;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The agent service as `./agent.sh service` runs it (UtilService.dll; the test run carries
    /// winpath, PSModulePath and HYPERV_STATE), listening on 9078.
    /// </summary>
    sealed class AgentService : IDisposable
    {
        /// <summary>
        /// The process starts in the field initializer, before the constructor body runs, with
        /// stdout redirected.
        /// </summary>
        public readonly Process Process = Process.Start(new ProcessStartInfo("dotnet", new[] { "exec", Path.Combine(AppContext.BaseDirectory, "UtilService.dll") })
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        });

        public AgentService()
        {
            // Reading stdout asynchronously with no handler discards the output while keeping the
            // redirected pipe drained.
            Process.BeginOutputReadLine();
            // Polls the port every 100 ms for up to 300 attempts, about 30 seconds, and fails at
            // once if the process has already exited.
            for (int i = 0; !Listening(); i++)
            {
                Assert.True(i < 300 && !Process.HasExited, "the service does not listen on 9078");
                Thread.Sleep(100);
            }
        }

        public static bool Listening()
        {
            try
            {
                // Connecting is enough to count as listening; the connection is closed straight
                // away.
                using (new TcpClient("localhost", 9078)) { return true; }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>Makes one call to the service, as the console does.</summary>
        public static T Call<T>(Func<RpcHyperVOperator.Client, T> call)
        {
            // Each call opens its own framed connection and closes it after the result is
            // returned, so calls from different threads never share a transport.
            using (var transport = new TFramedTransport(new TSocket("localhost", 9078)))
            {
                transport.Open();
                return call(new RpcHyperVOperator.Client(new TMultiplexedProtocol(new TBinaryProtocol(transport), "RpcHyperVOperator")));
            }
        }

        public void Dispose()
        {
            // Kill is only needed when the process is still running, such as after a SIGTERM test
            // that has already stopped it.
            if (!Process.HasExited)
                Process.Kill();
            Process.WaitForExit();
        }
    }

    /// <summary>A stand-in VM (one disk) on the host "localhost", the service, and the console stand-in on 9077.</summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Eight hex characters from a new GUID make the VM name unique, and Dispose removes every
        /// VM whose name starts with it.
        /// </summary>
        public readonly string VmName = "svc" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string VmDir, VmId, Store;
        public readonly HyperVManager Mgr = new HyperVManager();
        internal readonly AgentService Service;
        /// <summary>
        /// The console starts in a field initializer, before the VM and the service, so it is
        /// already listening when the service first reports.
        /// </summary>
        internal readonly ConsoleProcess Console = new ConsoleProcess(9077);

        public ServiceFixture()
        {
            VmDir = Environment.GetEnvironmentVariable("HYPERV_STATE") + "/service-tests/" + VmName;
            // The script prints only the new VM's id; the assertion below passes the whole output
            // as the failure message if it is not a GUID.
            VmId = PSHelper.ExecuteCommandWithProcess(null, $"$vm = New-VM -Name '{VmName}' -Path '{VmDir}' -NewVHDPath '{VmDir}/disks/vm.vhdx' -NewVHDSizeBytes 1GB; " +
                "[pscustomobject]@{vmid = \"$($vm.Id)\"}", true);
            Assert.True(Guid.TryParse(VmId, out _), VmId);
            Store = Path.Combine(Path.GetTempPath(), "svcstore-" + VmName);
            // The manager must connect before Write, Content and the tests can query the VM's
            // drives.
            Assert.True(Mgr.Init("localhost", "administrator", "secret", 0));
            Service = new AgentService();
        }

        /// <summary>Writes to the VM's disk: appends to the file its drive points at.</summary>
        public void Write(string text)
        {
            // Appending to the first drive's file changes the disk contents that a later backup
            // must carry.
            File.AppendAllText(Mgr.GetVMHardDrive(null, VmId, null)[0].Path, text);
        }

        /// <summary>The data of a VM's disk and all its parents.</summary>
        public string Content(string vmId)
        {
            string data = "";
            // Follows the chain from the VM's first drive through each ParentPath until one is
            // empty, so an incremental disk is read before the full disk it is based on.
            for (string p = Mgr.GetVMHardDrive(null, vmId, null)[0].Path; !string.IsNullOrEmpty(p); p = Mgr.GetVhdInfo(p).Data.ParentPath)
                data += File.ReadAllText(p);
            return data;
        }

        public VMBackupExecParam Backup(DateTime at, int mode)
        {
            return new VMBackupExecParam()
            {
                IBackuptime = (int)new DateTimeOffset(at).ToUnixTimeSeconds(),
                StrBackuptime = at.ToString("yyyy-MM-dd HH-mm-ss"),
                BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = Store },
                BackupOptions = new TaskOption(),
                BackupVMs = new List<VMBackupMachineExecItem>()
                {
                    new VMBackupMachineExecItem()
                    {
                        // The tests pass mode 1 for the backup that produces a FULL folder and 2
                        // for the one that produces an INCR folder.
                        StrUuid = VmId, StrRealUuid = VmId, StrVCenterIP = "localhost", StrVCenterUserName = "administrator",
                        StrVCenterPassword = "secret", StrBackupFolder = VmName, BackupMode = mode
                    }
                }
            };
        }

        public void Dispose()
        {
            // The service is stopped before its console and before the VMs and folders it may
            // still be using are deleted.
            Service.Dispose();
            Console.Dispose();
            PSHelper.ExecuteCommandWithProcess(null, $"Get-VM | Where-Object {{ $_.Name -like '{VmName}*' }} | Remove-VM -Force");
            // Deletes only the directories that exist: the VM folder, the restore target and the
            // backup store.
            foreach (var dir in new[] { VmDir, VmDir + "-restored", Store }.Where(Directory.Exists))
                Directory.Delete(dir, true);
        }
    }

    [Collection("agent service")]
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture f;

        public ServiceTests(ServiceFixture f)
        {
            this.f = f;
        }

        [Fact]
        public void AddHostListsTheVmAndVmDetailFindsItButNotAnUnknownUuid()
        {
            VMCenter center = AgentService.Call(c => c.GetVCenter(new MsgAddVCenter() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret" }));
            Assert.EndsWith("_HyperV", center.StrUuid);
            Assert.Contains(center.VecHosts.Single().VecMachines, m => m.StrUuid == f.VmId && m.StrName == f.VmName);

            var detail = AgentService.Call(c => c.GetVMDetail(new MsgGetVMDetailFromVHost() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret", StrUuidVM = f.VmId }));
            Assert.Equal((0, f.VmName), (detail.Header.IError, detail.VmDetail.StrName));

            var unknown = AgentService.Call(c => c.GetVMDetail(new MsgGetVMDetailFromVHost() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret", StrUuidVM = Guid.NewGuid().ToString() }));
            Assert.Equal(4005, unknown.Header.IError);
            Assert.Null(unknown.VmDetail);
        }

        [Fact]
        public void BackupFullThenIncrementalReportsToTheConsole()
        {
            // Each test backs up at a different day in the past, so backup point folders in the
            // shared store never collide.
            DateTime at = DateTime.Now.AddDays(-1);
            Assert.Equal(0, AgentService.Call(c => c.BackupExec(701, f.Backup(at, 1))));
            f.Console.WaitFor("SetTaskResult task=701 result=emTASK_RESULT_SUCCESS error=0 message=success");
            f.Write("after the full backup");
            // The incremental runs one minute after the full backup, through the V2 entry point.
            Assert.Equal(0, AgentService.Call(c => c.BackupExecV2(702, Second(f.Backup(at.AddMinutes(1), 2)))));
            f.Console.WaitFor("SetTaskStat task=702 stat=emTASK_STAT_EXIT");
            f.Console.WaitFor("SetTaskResult task=702 result=emTASK_RESULT_SUCCESS error=0 message=success");

            string full = Path.Combine(f.Store, f.VmName, at.ToString("yyyy-MM-dd HH-mm-ss") + " FULL");
            string incr = Path.Combine(f.Store, f.VmName, at.AddMinutes(1).ToString("yyyy-MM-dd HH-mm-ss") + " INCR");
            Assert.True(File.Exists(full + "/cfg.txt"));
            // The INCR folder holds one disk file, and it ends with the text written after the
            // full backup.
            Assert.EndsWith("after the full backup", File.ReadAllText(Directory.GetFiles(incr + "/Virtual Hard Disks").Single()));
        }

        [Fact]
        public void RestoreAsNewVmBringsTheBackedUpDiskBack()
        {
            DateTime at = DateTime.Now.AddDays(-2);
            // Written before the backup, so the restored chain must contain it.
            f.Write("restored content");
            Assert.Equal(0, AgentService.Call(c => c.BackupExec(711, f.Backup(at, 1))));
            var item = new VMRestoreMachineExecItem()
            {
                StrSrcUuid = f.VmId, StrSrcRealUuid = f.VmId, StrSrcName = f.VmName,
                StrTargetVCenterIP = "localhost", StrTargetVCenterUserName = "administrator", StrTargetVCenterPassword = "secret",
                BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = f.Store },
                StrBackupFolder = f.VmName, IBackuptime = (int)new DateTimeOffset(at).ToUnixTimeSeconds(), StrBackuptime = at.ToString("yyyy-MM-dd HH-mm-ss"),
                IBackupMode = 1, PointList = new List<BackupPointItem>(),
                BIsNew = true, StrTargetName = f.VmName + "-new", StrTargetStorage = f.VmDir + "-restored"
            };

            Assert.Equal(0, AgentService.Call(c => c.RestoreExec(712, new VMRestoreExecParam() { ListVMs = new List<VMRestoreMachineExecItem>() { item } })));
            f.Console.WaitFor("SetTaskResult task=712 result=emTASK_RESULT_SUCCESS error=0 message=success");
            // The restored VM is found by its new name and must have its own id, not the source's.
            var restored = f.Mgr.GetVmMachineList(null).Single(v => v.Name == f.VmName + "-new");
            Assert.NotEqual(f.VmId, restored.VmID);
            Assert.Contains("restored content", f.Content(restored.VmID));
        }

        [Fact]
        public void CancelStopsARunningBackup()
        {
            DateTime at = DateTime.Now.AddDays(-3);
            // The backup call blocks until the task ends, so it runs on another thread while this
            // thread sends the abort.
            var backup = new Thread(() => AgentService.Call(c => c.BackupExec(721, f.Backup(at, 1))));
            backup.Start();
            // The abort is sent only once the item reports RUN.
            f.Console.WaitFor($"SetTaskItemStat task=721 uuid={f.VmId} stat=emTASK_STAT_RUN");
            Assert.Equal(0, AgentService.Call(c => c.SetTaskStat(721, (int)emTaskStat.emTASK_STAT_ABORT)));
            backup.Join();

            f.Console.WaitFor("SetTaskResult task=721 result=emTASK_RESULT_CANCEL error=0 message=");
            // A cancelled full backup leaves no FULL folder in the store.
            Assert.False(Directory.Exists(Path.Combine(f.Store, f.VmName, at.ToString("yyyy-MM-dd HH-mm-ss") + " FULL")));
        }

        static VMBackupExecParamV2 Second(VMBackupExecParam p)
        {
            // Copies the shared fields into the V2 parameter type; the VM list and storage objects
            // are passed as they are.
            return new VMBackupExecParamV2() { IBackuptime = p.IBackuptime, StrBackuptime = p.StrBackuptime, BackupStorage = p.BackupStorage, BackupOptions = p.BackupOptions, BackupVMs = p.BackupVMs };
        }
    }

    [Collection("agent service")]
    public class ServiceStartTests
    {
        [DllImport("libc", SetLastError = true)]
        static extern int kill(int pid, int sig);

        [Fact]
        public void TheServiceServesOn9078AndStopsCleanlyOnSigterm()
        {
            using (var service = new AgentService())
            {
                // A request with no VM reaches Proxy through the service and gets its error code.
                Assert.Equal(4075, AgentService.Call(c => c.GetVMDetail(null)).Header.IError);
                // Signal 15 is SIGTERM; the service must exit within 20 seconds with code 0 and
                // stop listening on 9078.
                Assert.Equal(0, kill(service.Process.Id, 15));
                Assert.True(service.Process.WaitForExit(20000));
                Assert.Equal(0, service.Process.ExitCode);
                Assert.False(AgentService.Listening());
            }
        }
    }
}
