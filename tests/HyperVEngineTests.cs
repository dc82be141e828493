/*
 * Integration tests of the Hyper-V exporter against the host "localhost", reached through PSHelper
 * running PowerShell. A class fixture creates a VM with two disks and a user checkpoint. It runs
 * one full backup and captures that backup's results: notices, checkpoints, store folders and the
 * per-VM record file. One test checks the full backup's folder layout. Another builds an
 * incremental backup on the same VM, which changes its disks and checkpoints. The remaining tests
 * each make their own VM or store. They cover cancelling, a disk that is briefly unreadable,
 * failure codes, PSHelper's result conversions and VMState values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WELBELOR.HyperV.API;
using WELBELOR.HyperV.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A stand-in VM with two disks and one user checkpoint on the host "localhost", backed up in
    /// full once through the exporter HyperVManager.GetExporter hands out.
    /// </summary>
    public class FullBackupFixture : IDisposable
    {
        /// <summary>
        /// Each entry is { VM id, VM folder, store folder }. The list is static, so VMs made by
        /// tests through NewVm are removed by the fixture's single Dispose as well.
        /// </summary>
        private static readonly List<string[]> created = new List<string[]>();

        /// <summary>
        /// The exporter keeps per-VM records here. {id}.txt lists the stored disk file names, and
        /// {id}_cur.txt holds the current drive paths.
        /// </summary>
        public static readonly string DataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/DORTAVIK Cyber Backup/Data";

        public HyperVManager Mgr = new HyperVManager();
        public string VmId, Store;
        public List<string> DisksBefore;
        public BackupContext Context;
        public Tuple<int, string> Result;
        public List<ExportNoticeEvent> Notices = new List<ExportNoticeEvent>();
        public List<string> SnapshotsAfter;
        public string[] FoldersAfter, RecordsAfter;

        public FullBackupFixture()
        {
            Assert.True(Mgr.Init("localhost", "administrator", "secret", 0));
            VmId = NewVm(out Store);
            DisksBefore = DiskFiles(Mgr, VmId);
            // Task id 31 must come back on every notice, as checked in the full-backup test.
            Context = NewContext(Store, VmId, 31, DateTime.Now);
            // The handler is attached only around BackupFull, so Notices holds that backup's
            // notices and nothing else.
            EventHandler<ExportNoticeEvent> collect = (s, e) => Notices.Add(e);
            Mgr.OperationNotice += collect;
            Result = Mgr.GetExporter(true, Context).BackupFull(new VmMachineInfo { VmID = VmId });
            Mgr.OperationNotice -= collect;
            // These values are captured now because the incremental test later adds and merges
            // checkpoints on this same VM.
            SnapshotsAfter = Mgr.GetVMSnapshotList(null, null, VmId).Select(s => s.Name).ToList();
            FoldersAfter = Directory.GetDirectories(Store);
            RecordsAfter = File.ReadAllLines($"{DataDir}/{VmId}.txt");
        }

        /// <summary>Creates the VM (disks vm.vhdx and data.vhdx, checkpoint "user1" unless told not to) and an empty store folder.</summary>
        public static string NewVm(out string store, bool checkpoint = true)
        {
            // Eight hex digits of a new Guid keep names unique, for example "eng" followed by
            // "1a2b3c4d".
            string name = "eng" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string dir = Environment.GetEnvironmentVariable("HYPERV_STATE") + "/engine-tests/" + name;
            // One PowerShell run creates the VM with vm.vhdx and attaches a second disk,
            // data.vhdx. It adds the checkpoint if asked, then emits an object whose vmid property
            // is what the call returns when its last argument is true.
            string id = PSHelper.ExecuteCommandWithProcess(null, $"$vm = New-VM -Name '{name}' -Path '{dir}' -NewVHDPath '{dir}/disks/vm.vhdx' -NewVHDSizeBytes 1GB; " +
                $"New-VHD -Path '{dir}/disks/data.vhdx' -SizeBytes 1GB | Out-Null; Add-VMHardDiskDrive -VM $vm -Path '{dir}/disks/data.vhdx'; " +
                (checkpoint ? "Checkpoint-VM -VM $vm -SnapshotName user1; " : "") + "[pscustomobject]@{vmid = \"$($vm.Id)\"}", true);
            // The output must be a Guid; otherwise the assertion message shows the text that came
            // back instead.
            Assert.True(Guid.TryParse(id, out _), id);
            store = Path.Combine(Path.GetTempPath(), "hvstore-" + name);
            // The VM is recorded before returning, so it is removed even if the calling test fails
            // later.
            created.Add(new[] { id, dir, store });
            return id;
        }

        /// <summary>Removes the VMs made here, their files and their stores.</summary>
        public void Dispose()
        {
            foreach (var c in created)
            {
                PSHelper.ExecuteCommandWithProcess(null, $"Get-VM -Id '{c[0]}' | Remove-VM -Force");
                // Skip(1) drops the id, leaving the VM folder and the store. Only folders that
                // exist are deleted, since a failed backup may never create its store.
                foreach (var dir in c.Skip(1).Where(Directory.Exists)) Directory.Delete(dir, true);
            }
        }

        public static BackupContext NewContext(string store, string vmId, int taskId, DateTime date)
        {
            // CurrentTask carries the same task id, and tests cancel a backup by setting its
            // TaskStatus.
            return new BackupContext { BackupPath = store, VMId = vmId, iTaskID = taskId, BackupDate = date, CurrentTask = new TaskBase { TaskID = taskId } };
        }

        /// <summary>The VM's current disk files and all their parents.</summary>
        public static List<string> DiskFiles(HyperVManager mgr, string vmId)
        {
            var files = new List<string>();
            // Each drive's chain is followed through ParentPath until it is empty. With the
            // "user1" checkpoint, each of the two drives is a differencing disk over its base,
            // which gives four files.
            foreach (var d in mgr.GetVMHardDrive(null, vmId, null))
                for (string p = d.Path; !string.IsNullOrEmpty(p); p = mgr.GetVhdInfo(p).Data.ParentPath)
                    files.Add(p);
            return files;
        }

        public static string[] Names(string dir)
        {
            // Sorted bare file names let folder contents be compared regardless of order.
            return Directory.GetFiles(dir).Select(f => Path.GetFileName(f)).OrderBy(n => n).ToArray();
        }

        public static string[] NamesOf(IEnumerable<string> paths)
        {
            // These names are compared against the plain file names found in backup folders, so
            // GetFileLastName with false must yield the file name.
            return paths.Select(p => BackupBase.GetFileLastName(p, false)).OrderBy(n => n).ToArray();
        }
    }

    public class HyperVEngineTests : IClassFixture<FullBackupFixture>
    {
        private readonly FullBackupFixture full;

        public HyperVEngineTests(FullBackupFixture full)
        {
            this.full = full;
        }

        [Fact]
        public void FullBackupStoresConfigurationCheckpointsAndDiskChains()
        {
            Assert.Equal(0, full.Result.Item1);
            // The backup folder is named by the backup date in "yyyy-MM-dd HH-mm-ss" form followed
            // by " FULL", and it must be the only folder in the store.
            string folder = Path.Combine(full.Store, full.Context.BackupDate.ToString("yyyy-MM-dd HH-mm-ss") + " FULL");
            Assert.Equal(new[] { folder }, full.FoldersAfter);
            Assert.Contains(full.VmId + ".vmcx", FullBackupFixture.Names(folder + "/Virtual Machines"));
            string userSnapshot = full.Mgr.GetVMSnapshotList(null, null, full.VmId).Single(s => s.Name == "user1").SnapshotID;
            // Of the files under Snapshots that start with the user checkpoint's id, only its
            // .vmcx configuration is expected.
            Assert.Equal(new[] { userSnapshot + ".vmcx" }, FullBackupFixture.Names(folder + "/Snapshots").Where(n => n.StartsWith(userSnapshot)));
            // The two differencing disks of the user checkpoint and the base disks they rest on.
            Assert.Equal(4, full.DisksBefore.Count);
            // Every file of both chains, bases and differencing disks alike, is copied under its
            // own name.
            Assert.Equal(FullBackupFixture.NamesOf(full.DisksBefore), FullBackupFixture.Names(folder + "/Virtual Hard Disks"));

            var cfg = JsonConvert.DeserializeObject<BackupVmConfig>(File.ReadAllText(folder + "/cfg.txt"));
            Assert.Equal(full.VmId, cfg.VMId.ToString());
            // cfg.txt has one disk entry per attached drive (2), not one per chain file (4).
            Assert.Equal(2, cfg.DiskInfos.Count);
            Assert.Equal(FullBackupFixture.NamesOf(full.DisksBefore), full.RecordsAfter.OrderBy(n => n));
            Assert.True(File.Exists($"{FullBackupFixture.DataDir}/{full.VmId}_cur.txt"));
            Assert.True(File.Exists($"{FullBackupFixture.DataDir}/{full.VmId}_tree.txt"));

            // Only notices with a positive percent are checked: they must never decrease and must
            // end at 100.
            var percents = full.Notices.Where(n => n.CompletePercent > 0).Select(n => n.CompletePercent).ToList();
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100, percents.Last());
            Assert.All(full.Notices, n => Assert.Equal(("localhost", 31), (n.IpAddress, n.TaskId)));
            // The user's "user1" remains alongside exactly one checkpoint that the exporter made.
            Assert.Equal(2, full.SnapshotsAfter.Count);
            Assert.Single(full.SnapshotsAfter, s => s.StartsWith("DORTAVIKCyberBackup - ("));
        }

        [Fact]
        public void IncrementalBackupStoresOnlyNewDifferencingDataAndMergesTheOldCheckpoint()
        {
            Assert.Equal(0, full.Result.Item1);
            // After the full backup, the current drives are differencing disks over the exporter's
            // checkpoint, so text appended here is the new data.
            var newData = full.Mgr.GetVMHardDrive(null, full.VmId, null).Select(d => d.Path).ToList();
            foreach (var p in newData) File.AppendAllText(p, "written after the full backup");
            // This checkpoint belongs to the full backup; the incremental run must merge it away.
            string backupCheckpoint = full.Mgr.GetVMSnapshotList(null, null, full.VmId).Single(s => s.Name.StartsWith("DORTAVIKCyberBackup")).SnapshotID;

            // One minute later, so the INCR folder name cannot collide with the FULL one.
            var ctx = FullBackupFixture.NewContext(full.Store, full.VmId, 32, full.Context.BackupDate.AddMinutes(1));
            var ret = full.Mgr.GetExporter(true, ctx).BackupIncrement(new VmMachineInfo { VmID = full.VmId });

            Assert.Equal(0, ret.Item1);
            string folder = Path.Combine(full.Store, ctx.BackupDate.ToString("yyyy-MM-dd HH-mm-ss") + " INCR");
            Assert.Equal(FullBackupFixture.NamesOf(newData), FullBackupFixture.Names(folder + "/Virtual Hard Disks"));
            // The stored copy ends with the appended text, so the files were copied after the
            // write.
            Assert.EndsWith("written after the full backup", File.ReadAllText(folder + "/Virtual Hard Disks/" + BackupBase.GetFileLastName(newData[0], false)));
            // The older backup checkpoint is merged away; the new one and the user's stay.
            var snapshots = full.Mgr.GetVMSnapshotList(null, null, full.VmId);
            Assert.Equal(2, snapshots.Count);
            Assert.DoesNotContain(snapshots, s => s.SnapshotID == backupCheckpoint);
            // The differencing files backed up are gone from disk, merged by the checkpoint
            // removal.
            Assert.All(newData, p => Assert.False(File.Exists(p)));
            // The record file now lists the chain files of both backups.
            Assert.Equal(FullBackupFixture.NamesOf(full.DisksBefore.Concat(newData)), File.ReadAllLines($"{FullBackupFixture.DataDir}/{full.VmId}.txt").OrderBy(n => n));
            string cur = File.ReadAllText($"{FullBackupFixture.DataDir}/{full.VmId}_cur.txt");
            // JsonConvert.ToString quotes the path and escapes it as JSON does, doubling the
            // backslashes, so it matches the path as stored in _cur.txt.
            Assert.All(full.Mgr.GetVMHardDrive(null, full.VmId, null), d => Assert.Contains(JsonConvert.ToString(d.Path), cur));
        }

        [Fact]
        public void CancelWhileDisksCopyReturnsUserCancelAndRemovesTheFolder()
        {
            // A VM of its own, so cancelling does not disturb the fixture's VM or its backup
            // state.
            string vmId = FullBackupFixture.NewVm(out string store);
            var ctx = FullBackupFixture.NewContext(store, vmId, 33, DateTime.Now);
            var exporter = full.Mgr.GetExporter(true, ctx);
            // Cancelling from the "exporting.." notice means the status changes while the disks
            // copy. The exporter then reads it from CurrentTask.
            exporter.OperationNotice += (s, e) => { if (e.Message == "exporting..") ctx.CurrentTask.TaskStatus = WelbelorEnum.TASK_STATUS_CANCEL; };

            var ret = exporter.BackupFull(new VmMachineInfo { VmID = vmId });

            Assert.Equal((int)ErrCodes.EC_BACKUP_USER_CANCEL_FAILED, ret.Item1);
            // The partial backup folder is removed, leaving the store without subfolders.
            Assert.Empty(Directory.GetDirectories(store));
        }

        [Fact]
        public async Task DiskUnreadableThroughTheFirstChainReadIsStillBackedUp()
        {
            // Without a checkpoint, each drive is its own base, so data.vhdx's chain is the single
            // file.
            string vmId = FullBackupFixture.NewVm(out string store, false);
            string data = full.Mgr.GetVMHardDrive(null, vmId, null).Select(d => d.Path).Single(p => p.EndsWith("data.vhdx"));
            var ctx = FullBackupFixture.NewContext(store, vmId, 36, DateTime.Now);
            var exporter = full.Mgr.GetExporter(true, ctx);
            // The exporter's private "logs" list is read by reflection to see when it logs the
            // retry.
            var logs = (List<string>)exporter.GetType().GetField("logs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(exporter);
            File.Move(data, data + ".away");
            // The disk comes back once its first ten reads have failed and the drive list is read again.
            bool done = false;
            // The background task puts the file back once the retry message appears, or once done
            // is set after BackupFull returns, so the disk is always restored.
            var back = Task.Run(() =>
            {
                while (!done)
                {
                    // The exporter adds to its log meanwhile; a copy taken mid-add is read again.
                    try { if (logs.ToArray().Contains("get vhd failed=>reget.")) break; } catch (ArgumentException) { }
                    Thread.Sleep(100);
                }
                File.Move(data + ".away", data);
            });

            var ret = exporter.BackupFull(new VmMachineInfo { VmID = vmId });
            // Set only after BackupFull has returned, so the poller ends and moves the file back
            // even if the retry message never appeared.
            done = true;
            await back;

            Assert.Equal(0, ret.Item1);
            string folder = Path.Combine(store, ctx.BackupDate.ToString("yyyy-MM-dd HH-mm-ss") + " FULL");
            // Both disks are stored, so the disk that failed the first reads was backed up after
            // the retry.
            Assert.Equal(new[] { "data.vhdx", "vm.vhdx" }, FullBackupFixture.Names(folder + "/Virtual Hard Disks"));
        }

        [Fact]
        public void UnknownVmFailsAndLeavesNoFolder()
        {
            string store = Path.Combine(Path.GetTempPath(), "hvstore-" + Guid.NewGuid().ToString("N"));
            string vmId = Guid.NewGuid().ToString();
            // A new Guid names no VM on the host, and the store path has never been used.
            var ret = full.Mgr.GetExporter(true, FullBackupFixture.NewContext(store, vmId, 34, DateTime.Now)).BackupFull(new VmMachineInfo { VmID = vmId });

            Assert.Equal((int)ErrCodes.EC_CAN_NOT_FIND_VM_FAILED, ret.Item1);
            // Directory.GetDirectories throws on a missing folder, so the store must exist after
            // the failure, and it must hold no backup folder.
            Assert.Empty(Directory.GetDirectories(store));
        }

        [Fact]
        public void StorageFolderThatCannotBeCreatedFails()
        {
            // GetTempFileName creates an empty file. The store path below then puts a folder
            // inside a file, which cannot be created.
            string file = Path.GetTempFileName();
            var ret = full.Mgr.GetExporter(true, FullBackupFixture.NewContext(file + "/store", full.VmId, 35, DateTime.Now)).BackupFull(new VmMachineInfo { VmID = full.VmId });

            // This code is compared as returned, with no cast from ErrCodes.
            Assert.Equal(WelbelorEnum.EC_BACKUP_MAKE_DIRECTORY_FAILED, ret.Item1);
            File.Delete(file);
        }

        [Fact]
        public void PSHelperRunsOnTheLocalRunspace()
        {
            var local = PSHelper.GetConnect("localhost", "administrator", "secret");

            // Properties of the emitted object are mapped onto HostStorage by name, with the
            // [long] value landing in SizeTotal.
            var typed = PSHelper.ExecuteCommand<HostStorage>(local, "[pscustomobject]@{StorageName = 'C:\\'; SizeTotal = [long]100}");
            Assert.Equal(("C:\\", 100L), (typed.Data.StorageName, typed.Data.SizeTotal));
            // A CIM datetime string with an offset in minutes is converted: +480 is the eight
            // hours in the expected value, which is shifted to local time.
            var cim = PSHelper.ExecuteCommand<SnapshotInfo>(local, "[pscustomobject]@{CreationTime = '20161024000000.000000+480'}");
            Assert.Equal(new DateTimeOffset(2016, 10, 24, 0, 0, 0, TimeSpan.FromHours(8)).LocalDateTime, cim.Data.CreationTime);
            // ExecuteCommands gives one item per emitted object, so 1..3 yields s1, s2 and s3 in
            // order.
            var list = PSHelper.ExecuteCommands<PSSnapShot>(local, "1..3 | ForEach-Object { [pscustomobject]@{Name = \"s$_\"} }");
            Assert.Equal(new[] { "s1", "s2", "s3" }, list.Datas.Select(s => s.Name));
            // Several output strings are joined with "|".
            Assert.Equal("a|b", PSHelper.ExecuteCommand(local, "'a'; 'b'"));
            // When the script writes an error, the process variant returns the error text instead
            // of the output.
            Assert.Equal("no such disk", PSHelper.ExecuteCommandWithProcess(local, "Write-Error 'no such disk'; 'output'"));
            // With true as the last argument, the value of the object's vmid property is returned.
            Assert.Equal("abc", PSHelper.ExecuteCommandWithProcess(local, "[pscustomobject]@{vmid = 'abc'}", true));
        }

        [Fact]
        public void VmStatesEachHaveTheirOwnValue()
        {
            // Each VMState name must have a value of its own: the number of distinct values equals
            // the number of names.
            Assert.Equal(Enum.GetNames<VMState>().Length, Enum.GetValues<VMState>().Distinct().Count());
        }
    }
}
