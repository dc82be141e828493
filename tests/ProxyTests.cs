/*
 * End-to-end tests of Proxy, the entry point for backup, restore, host listing, VM detail and task
 * status. A console process on a free local port receives the callbacks, and it keeps each one as
 * a text line such as "SetTaskResult task=601 …". The fixture creates two VMs and runs backup
 * tasks 601 and 602 in its constructor. It writes marker text to the disks before and after 602,
 * so restores can tell points apart. Tests share the fixture's VMs and store. Each test waits for
 * the last console line it expects for a task, then reads that task's lines under the list's lock.
 * Every test uses its own task ids so lines never mix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using RPC.CMN;
using RPC.MSG;
using RPC.TASK;
using RPC.VM;
using WELBELOR.HyperV.API;
using WELBELOR.HyperV.Business;
using WELBELOR.HyperV.Common;
using WELBELOR.HyperVClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Two stand-in VMs on the host "localhost", backed up through Proxy as the service calls it,
    /// with the console stand-in printing the reports: task 601 backs up the first in full and the
    /// second as asked incrementally without an earlier backup, task 602 both incrementally.
    /// Data written before and after 602 tells the restored points apart.
    /// </summary>
    public class ProxyFixture : IDisposable
    {
        internal readonly ConsoleProcess Console;
        public readonly HyperVManager Mgr = new HyperVManager();
        public readonly string Store = Path.Combine(Path.GetTempPath(), "proxystore-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Vms = new List<string>(), Dirs = new List<string>();
        public readonly DateTime Full = DateTime.Today.AddHours(1), Incr = DateTime.Today.AddHours(2);
        public readonly int FullRet, IncrRet;

        public ProxyFixture()
        {
            // Proxy is pointed at the console's port before any task runs, so every report from
            // 601 onward reaches it.
            int port = ConsoleProcess.FreePort();
            Console = new ConsoleProcess(port);
            Proxy.SetCallbackAddress("localhost", (short)port);
            Assert.True(Mgr.Init("localhost", "administrator", "secret", 0));
            string first = NewVm(), second = NewVm();
            // The mode arrays pair with the VMs by index. In 601 the first VM is backed up in full
            // (1) and the second asked incrementally (2).
            FullRet = Proxy.BackupExec(601, Backup(Full, new[] { 1, 2 }, first, second));
            // Text written here falls between the two backups, so it is in 602's INCR data. "after
            // 602" is in neither backup.
            Write("before 602");
            IncrRet = Proxy.BackupExec(602, Backup(Incr, new[] { 2, 2 }, first, second));
            Write("after 602");
        }

        /// <summary>A VM with one disk whose guest reports its OS.</summary>
        public string NewVm()
        {
            string name = "px" + Guid.NewGuid().ToString("N").Substring(0, 8), dir = Environment.GetEnvironmentVariable("HYPERV_STATE") + "/proxy-tests/" + name;
            string id = PSHelper.ExecuteCommandWithProcess(null, $"$vm = New-VM -Name '{name}' -Path '{dir}' -NewVHDPath '{dir}/disks/vm.vhdx' -NewVHDSizeBytes 1GB; " +
                "[pscustomobject]@{vmid = \"$($vm.Id)\"}", true);
            // The file named by the VM id under .vmms holds the path of the VM's JSON
            // configuration. Adding OSName there makes the VM report its guest OS.
            string config = File.ReadAllText(Environment.GetEnvironmentVariable("HYPERV_STATE") + "/.vmms/" + id).Trim();
            var json = JObject.Parse(File.ReadAllText(config));
            json["GuestIntrinsicExchangeItems"] = new JObject { ["OSName"] = "Windows Server 2019 Datacenter" };
            File.WriteAllText(config, json.ToString());
            Vms.Add(id);
            Dirs.Add(dir);
            return id;
        }

        public VMBackupExecParam Backup(DateTime at, int[] modes, params string[] vms)
        {
            return new VMBackupExecParam()
            {
                IBackuptime = (int)new DateTimeOffset(at).ToUnixTimeSeconds(),
                BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = Store },
                BackupVMs = vms.Select((vm, i) => new VMBackupMachineExecItem()
                {
                    StrUuid = "c-" + vm, StrRealUuid = vm, StrVCenterIP = "localhost", StrVCenterUserName = "administrator",
                    StrVCenterPassword = "secret", StrBackupFolder = vm, BackupMode = modes[i]
                }).ToList()
            };
        }

        /// <summary>Appends the text to the current disk of each of the first two VMs.</summary>
        void Write(string text)
        {
            // It is called only from the constructor, while Vms holds the two VMs. After 601, the
            // first drive's file is the differencing disk on top of the chain.
            foreach (var vm in Vms)
                File.AppendAllText(Mgr.GetVMHardDrive(null, vm, null)[0].Path, text);
        }

        /// <summary>The data of a VM's disk and all its parents.</summary>
        public string Content(string vmId)
        {
            string data = "";
            // The texts are concatenated from the top of the chain down to the base, so text
            // written at any level is found.
            for (string p = Mgr.GetVMHardDrive(null, vmId, null)[0].Path; !string.IsNullOrEmpty(p); p = Mgr.GetVhdInfo(p).Data.ParentPath)
                data += File.ReadAllText(p);
            return data;
        }

        /// <summary>The console's lines for a task, once it printed the last one expected.</summary>
        public List<string> Lines(int task, string last)
        {
            // WaitFor blocks until the line appears, so every line sent before it is present. The
            // lock is needed because the console adds lines from another thread.
            Console.WaitFor(last);
            lock (Console.Lines)
                return Console.Lines.Where(l => l.Contains($" task={task} ")).ToList();
        }

        public void Dispose()
        {
            Console.Dispose();
            // VMs named with "px" are removed too, which catches the ones restored under new names
            // that never entered Vms.
            foreach (var vm in Mgr.GetVmMachineList(null).Where(v => v.Name.StartsWith("px") || Vms.Contains(v.VmID)))
                PSHelper.ExecuteCommandWithProcess(null, $"Get-VM -Id '{vm.VmID}' | Remove-VM -Force");
            foreach (var dir in Dirs.Append(Store).Where(Directory.Exists))
                Directory.Delete(dir, true);
        }
    }

    public class ProxyTests : IClassFixture<ProxyFixture>
    {
        private readonly ProxyFixture px;

        public ProxyTests(ProxyFixture px)
        {
            this.px = px;
        }

        [Fact]
        public void AddHostListsTheHostAndItsVmsButNotTheHost()
        {
            VMCenter center = Proxy.GetVCenter(new MsgAddVCenter() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret" });

            Assert.Equal(0, center.Header.IError);
            Assert.EndsWith("_HyperV", center.StrUuid);
            // The host is listed as a single host under the center's own uuid, which ends with
            // "_HyperV".
            VMHost host = Assert.Single(center.VecHosts);
            Assert.Equal(center.StrUuid, host.StrUuid);
            Assert.False(string.IsNullOrEmpty(host.StrName) || string.IsNullOrEmpty(host.StrVersion));
            Assert.Contains(host.VecStorages, s => s.StrPath == "C:\\" && s.LlSizeTotal > 0);
            VMMachine vm = host.VecMachines.Single(m => m.StrUuid == px.Vms[0]);
            // A VM made by New-VM with defaults reports one core and 1024 as its memory size.
            Assert.Equal((1, 1024), (vm.ICpuCore, vm.IMemorySize));
            Assert.StartsWith("px", vm.StrName);
            // No machine's uuid may begin the host's uuid, so the host itself is not listed among
            // its VMs.
            Assert.DoesNotContain(host.VecMachines, m => host.StrUuid.StartsWith(m.StrUuid, StringComparison.OrdinalIgnoreCase));

            // A null message gives 4070, and an unreachable host gives 4071.
            Assert.Equal(4070, Proxy.GetVCenter(null).Header.IError);
            Assert.Equal(4071, Proxy.GetVCenter(new MsgAddVCenter() { StrIP = "unreachable.invalid", StrUserName = "administrator", StrPassword = "secret" }).Header.IError);
        }

        [Fact]
        public void VmDetailGivesNameOsCpuAndMemory()
        {
            var detail = Proxy.GetVmDetail(new MsgGetVMDetailFromVHost() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret", StrUuidVM = px.Vms[0] });

            Assert.Equal(0, detail.Item1);
            Assert.StartsWith("px", detail.Item2.VmDetail.StrName);
            Assert.Equal(("Windows Server 2019 Datacenter", 1, 1024), (detail.Item2.VmDetail.StrNameOS, detail.Item2.VmDetail.ICpuCore, detail.Item2.VmDetail.IMemorySize));

            // An unknown VM gives 4005, and a null message gives 4075.
            Assert.Equal(4005, Proxy.GetVmDetail(new MsgGetVMDetailFromVHost() { StrIP = "localhost", StrUserName = "administrator", StrPassword = "secret", StrUuidVM = Guid.NewGuid().ToString() }).Item1);
            Assert.Equal(4075, Proxy.GetVmDetail(null).Item1);
        }

        [Fact]
        public void BackupFullThenIncrementalReportsEachVmAndTheTask()
        {
            Assert.Equal((0, 0), (px.FullRet, px.IncrRet));
            foreach (int task in new[] { 601, 602 })
            {
                // The successful SetTaskResult line is the last one expected for the task, so the
                // item lines checked below are already in.
                var lines = px.Lines(task, $"SetTaskResult task={task} result=emTASK_RESULT_SUCCESS error=0 message=success");
                foreach (string uuid in px.Vms.Take(2).Select(vm => "c-" + vm))
                {
                    Assert.Contains($"SetTaskItemStat task={task} uuid={uuid} stat=emTASK_STAT_RUN", lines);
                    Assert.Contains($"SetTaskItemStat task={task} uuid={uuid} stat=emTASK_STAT_EXIT", lines);
                    Assert.Contains($"SetTaskItemResult task={task} uuid={uuid} result=emTASK_RESULT_SUCCESS error=0 message=success", lines);
                    // Size lines must carry a real size; 100 is what the completed-size lines send
                    // at the end.
                    Assert.Contains(lines, l => l.StartsWith($"SetTaskItemTotalSize task={task} uuid={uuid} size=") && !l.EndsWith("size=100"));
                    Assert.Contains(lines, l => l.StartsWith($"SetTaskItemBackupDetail task={task} uuid={uuid} name=px") && l.Contains("VMDisk("));
                }
                // Of the task's completed-size lines, the last must be exactly 100.
                Assert.Equal(new[] { "SetTaskCompletedSize task=" + task + " size=100" }, lines.Where(l => l.StartsWith("SetTaskCompletedSize")).TakeLast(1));
                Assert.Contains(lines, l => l.StartsWith($"SetTaskTotalSize task={task} size=") && !l.EndsWith("size=100"));
                Assert.Contains($"SetTaskStat task={task} stat=emTASK_STAT_EXIT", lines);
            }
            // The second VM asked incrementally with no earlier backup runs in full, and the console is told.
            Assert.Equal(new[] { $"SetTaskItemBackupMode task=601 uuid=c-{px.Vms[1]} mode=1" }, px.Lines(601, "SetTaskStat task=601 stat=emTASK_STAT_EXIT").Where(l => l.StartsWith("SetTaskItemBackupMode")));
            Assert.DoesNotContain(px.Lines(602, "SetTaskStat task=602 stat=emTASK_STAT_EXIT"), l => l.StartsWith("SetTaskItemBackupMode"));
            // Each VM folder holds one FULL and one INCR folder named by the fixture's times. The
            // second VM's 601 folder is FULL because its incremental request turned into a full
            // backup.
            foreach (string vm in px.Vms.Take(2))
                Assert.Equal(new[] { px.Full.ToString("yyyy-MM-dd HH-mm-ss") + " FULL", px.Incr.ToString("yyyy-MM-dd HH-mm-ss") + " INCR" },
                    Directory.GetDirectories(Path.Combine(px.Store, vm)).Select(Path.GetFileName).OrderBy(n => n));

            // No VMs, no storage, and mode 0 are each rejected with 4003. No console line for task
            // 603 shows they were refused before any report.
            var noVms = px.Backup(DateTime.Now, new int[0]);
            var noStorage = px.Backup(DateTime.Now, new[] { 1 }, px.Vms[0]);
            noStorage.BackupStorage = null;
            var noMode = px.Backup(DateTime.Now, new[] { 0 }, px.Vms[0]);
            Assert.Equal(new[] { 4003, 4003, 4003 }, new[] { Proxy.BackupExec(603, noVms), Proxy.BackupExec(603, noStorage), Proxy.BackupExec(603, noMode) });
            lock (px.Console.Lines)
                Assert.DoesNotContain(px.Console.Lines, l => l.Contains(" task=603 "));
        }

        private VMRestoreExecParam Restore(string vm, bool isNew, string name, string target, int cpu, int memory)
        {
            // One item restores the INCR point at px.Incr (mode 2) and lists the FULL point at
            // px.Full (mode 1) in PointList as its base.
            return new VMRestoreExecParam()
            {
                ListVMs = new List<VMRestoreMachineExecItem>()
                {
                    new VMRestoreMachineExecItem()
                    {
                        StrSrcUuid = "c-" + vm, StrSrcRealUuid = vm, StrSrcName = "source",
                        IBackuptime = (int)new DateTimeOffset(px.Incr).ToUnixTimeSeconds(), StrBackuptime = px.Incr.ToString("yyyy-MM-dd HH-mm-ss"), IBackupMode = 2,
                        PointList = new List<BackupPointItem>() { new BackupPointItem() { IBackupTime = (int)new DateTimeOffset(px.Full).ToUnixTimeSeconds(), StrBackupTime = px.Full.ToString("yyyy-MM-dd HH-mm-ss"), IBackupMode = 1 } },
                        BackupStorage = new TaskStorage() { ITargetType = (int)emStorageType.emBACKUP_STORAGE_TYPE_LOCAL, StrUriPath = px.Store },
                        StrBackupFolder = vm, BIsNew = isNew, StrTargetVCenterIP = "localhost", StrTargetVCenterUserName = "administrator",
                        StrTargetVCenterPassword = "secret", StrTargetStorage = target, StrTargetName = name, ITargetCpuCore = cpu, ITargetMemorySize = memory
                    }
                }
            };
        }

        [Fact]
        public void RestoreTheIncrementalPointAsANewVmAndOverTheExistingOne()
        {
            Assert.Equal((0, 0), (px.FullRet, px.IncrRet));
            string name = "px" + Guid.NewGuid().ToString("N").Substring(0, 8), target = px.Store + "/" + name;

            // As a new VM with 2 cores and 2048 memory, placed under target.
            Assert.Equal(0, Proxy.RecoveryExec(611, Restore(px.Vms[0], true, name, target, 2, 2048)));
            var lines = px.Lines(611, "SetTaskResult task=611 result=emTASK_RESULT_SUCCESS error=0 message=success");
            Assert.Contains($"SetTaskItemResult task=611 uuid=c-{px.Vms[0]} result=emTASK_RESULT_SUCCESS error=0 message=success", lines);
            Assert.Contains($"SetTaskItemCompletedSize task=611 uuid=c-{px.Vms[0]} size=100", lines);
            VmMachineInfo created = px.Mgr.GetVmMachineList(null).Single(v => v.Name == name);
            Assert.NotEqual(px.Vms[0], created.VmID);
            Assert.Equal((2, 2048), (created.CPUNum, created.MemoryNum));
            // Hyper-V reports paths with backslashes, so target is converted before comparing.
            Assert.StartsWith(target.Replace('/', '\\'), px.Mgr.GetVMHardDrive(null, created.VmID, null)[0].Path);
            // The restored chain holds "before 602" but not "after 602", so it is the incremental
            // point.
            Assert.Contains("before 602", px.Content(created.VmID));
            Assert.DoesNotContain("after 602", px.Content(created.VmID));

            // Restoring over the existing VM with an empty target storage keeps its id. Afterwards
            // the VM is named "source", and its data is rolled back to the incremental point.
            Assert.Equal(0, Proxy.RecoveryExec(612, Restore(px.Vms[0], false, "source", "", 0, 0)));
            px.Lines(612, "SetTaskResult task=612 result=emTASK_RESULT_SUCCESS error=0 message=success");
            Assert.Equal("source", px.Mgr.GetVmMachineList(px.Vms[0]).Single().Name);
            Assert.Contains("before 602", px.Content(px.Vms[0]));
            Assert.DoesNotContain("after 602", px.Content(px.Vms[0]));

            // A parameter with no VMs gives 4113.
            Assert.Equal(4113, Proxy.RecoveryExec(613, new VMRestoreExecParam()));
        }

        /// <summary>
        /// A VM on "localhost" next to one on a host that cannot be reached: the VM waits at its
        /// first notice until the other host's group has ended, then must still be reported under
        /// its uuid (631 backs it up, asked incrementally so it turns full; 632 restores one).
        /// 633 lists the VM twice: the second entry cannot be set up and counts as failed.
        /// </summary>
        [Fact]
        public void MachinesOnTwoHostsKeepTheirIdsAndARepeatedVmCountsAsFailed()
        {
            Assert.Equal((0, 0), (px.FullRet, px.IncrRet));
            string vm = px.NewVm(), other = Guid.NewGuid().ToString(), name = "px" + Guid.NewGuid().ToString("N").Substring(0, 8);
            EventHandler<BackupProcessNoticeEvent> wait = (s, e) =>
            {
                // Only the localhost VM's notice is held: "check vm" for backup 631 and "check
                // host" for restore 632. It waits until the console shows the task half done, then
                // one more second.
                if ((e.TaskID == 631 && e.VMID == vm && e.Message == "check vm") || (e.TaskID == 632 && e.VMID == px.Vms[0] && e.Message == "check host"))
                {
                    px.Console.WaitFor($"SetTaskCompletedSize task={e.TaskID} size=50");
                    Thread.Sleep(1000);
                }
            };
            // The new VM is asked incrementally with no earlier backup; the other is a random id
            // on a host that cannot be reached.
            var backup = px.Backup(DateTime.Now, new[] { 2, 1 }, vm, other);
            backup.BackupVMs[1].StrVCenterIP = "unreachable.invalid";
            var restore = Restore(px.Vms[0], true, name, px.Store + "/" + name, 1, 1024);
            // The second restore item is built for the unreachable VM, and its target host is
            // switched to the unreachable one.
            restore.ListVMs.Add(Restore(other, true, name, "", 1, 1024).ListVMs[0]);
            restore.ListVMs[1].StrTargetVCenterIP = "unreachable.invalid";
            // The handler is attached only for these two calls. finally removes it so other tests'
            // notices are never held.
            HostManager.Instance.TaskProcessNotice += wait;
            try
            {
                // Both calls return 0 even though one item of each fails; the failure shows only
                // in the task results.
                Assert.Equal((0, 0), (Proxy.BackupExec(631, backup), Proxy.RecoveryExec(632, restore)));
            }
            finally
            {
                HostManager.Instance.TaskProcessNotice -= wait;
            }
            var lines = px.Lines(631, "SetTaskResult task=631 result=emTASK_RESULT_PART_SUCCESS error=0 message=");
            Assert.Contains($"SetTaskItemBackupMode task=631 uuid=c-{vm} mode=1", lines);
            Assert.Contains($"SetTaskItemResult task=631 uuid=c-{vm} result=emTASK_RESULT_SUCCESS error=0 message=success", lines);
            // The unreachable host's item fails with 4071, the same code GetVCenter gives.
            Assert.Contains(lines, l => l.StartsWith($"SetTaskItemResult task=631 uuid=c-{other} result=emTASK_RESULT_FAIL error=4071 "));
            lines = px.Lines(632, "SetTaskResult task=632 result=emTASK_RESULT_PART_SUCCESS error=0 message=");
            Assert.Contains($"SetTaskItemCompletedSize task=632 uuid=c-{px.Vms[0]} size=100", lines);
            Assert.Contains($"SetTaskItemResult task=632 uuid=c-{px.Vms[0]} result=emTASK_RESULT_SUCCESS error=0 message=success", lines);

            // The same VM listed twice still returns 0, and the task ends as a partial success.
            Assert.Equal(0, Proxy.BackupExec(633, px.Backup(DateTime.Now, new[] { 1, 1 }, vm, vm)));
            px.Lines(633, "SetTaskResult task=633 result=emTASK_RESULT_PART_SUCCESS error=0 message=");
        }

        [Fact]
        public void CancelStopsARunningBackupAndALateCancelRemovesTheFinishedOne()
        {
            // An id with no running task gives NOT_FIND_TASK.
            Assert.Equal((int)CommonReturnCode.NOT_FIND_TASK, Proxy.SetTaskStatus(699, (int)emTaskStat.emTASK_STAT_ABORT));
            string vm = px.NewVm();
            // 621 is cancelled while its disks copy, 622 once its only VM's backup has finished.
            EventHandler<BackupProcessNoticeEvent> cancel = (s, e) =>
            {
                // The abort is sent from inside the notice handler, while the task is still
                // running.
                if ((e.TaskID == 621 && e.Message == "exporting..") || (e.TaskID == 622 && e.CompletePercent == 100))
                    Proxy.SetTaskStatus(e.TaskID, (int)emTaskStat.emTASK_STAT_ABORT);
            };
            HostManager.Instance.TaskProcessNotice += cancel;
            try
            {
                foreach (int task in new[] { 621, 622 })
                {
                    Assert.Equal(0, Proxy.BackupExec(task, px.Backup(DateTime.Now, new[] { 1 }, vm)));
                    px.Lines(task, $"SetTaskResult task={task} result=emTASK_RESULT_CANCEL error=0 message=");
                    // After each cancel, the VM's folder in the store has no backup folder, so
                    // even 622's finished backup is removed. GetDirectories would throw if the
                    // VM's folder were gone.
                    Assert.Empty(Directory.GetDirectories(Path.Combine(px.Store, vm)));
                }
            }
            finally
            {
                HostManager.Instance.TaskProcessNotice -= cancel;
            }
            // A task cancelled mid-copy reports no item result.
            Assert.DoesNotContain(px.Lines(621, "SetTaskResult task=621 result=emTASK_RESULT_CANCEL error=0 message="), l => l.StartsWith("SetTaskItemResult"));
        }

        [Fact]
        public void InstallProxyCopiesTheAgentOverCDollarAndStartsItThere()
        {
            string agent = Path.Combine(px.Store, "agent"), marker = Guid.NewGuid().ToString();
            string installed = Environment.GetEnvironmentVariable("WINPATH_UNC_ROOT") + "/C$/Program Files (x86)/DORTAVIK Acb Agent";
            Directory.CreateDirectory(agent);
            // The fake agent is a shell script that prints the marker, so its start can be seen in
            // the process log.
            File.WriteAllText(agent + "/TelviTec.exe", "#!/bin/sh\necho started " + marker + "\n");
            // Any earlier install is removed so the copy is checked afresh.
            if (Directory.Exists(installed))
                Directory.Delete(installed, true);
            Assert.True(HostManager.Instance.InitHyperVManager("localhost", "administrator", "secret"));

            Assert.Equal(0, HostManager.Instance.InstallProxy("localhost", agent, null).Item1);
            Assert.True(File.Exists(installed + "/TelviTec.exe"));
            string log = Environment.GetEnvironmentVariable("HYPERV_STATE") + "/processes.log";
            // Polls up to 100 times 50 ms, five seconds in all, for the started agent's output.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("started " + marker)); i++)
                Thread.Sleep(50);
            Assert.Contains("started " + marker, File.ReadAllText(log));
            // A second install into the now-present folder returns -2.
            Assert.Equal(-2, HostManager.Instance.InstallProxy("localhost", agent, null).Item1);
        }
    }
}
