/*
 * Round-trip tests for two history stores. InstantVM keeps instant-recovery entries in a JSON file
 * beside the assembly, and these tests delete and overwrite that file. BackupTree keeps backup
 * entries in a file at a path the caller gives. Each store is saved twice and read back with the
 * later save first. A replacing call then leaves only the new entries. A file that cannot be
 * parsed, or does not exist, reads as an empty list rather than throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARVEVAN.SshIns;
using Xunit;

namespace Tests
{
    // InstantVM keeps its file beside the assembly, so these tests must not run in parallel.
    [Collection("InstantMounts")]
    public class InstantVMTests
    {
        private static readonly string File_ = Path.Combine(Path.GetDirectoryName(typeof(InstantVM).Assembly.Location), "InstantMounts.json");

        [Fact]
        public void SaveTwiceReadsNewestFirstAndUpdateReplaces()
        {
            // Start from no file, so the history holds only the two saves below.
            File.Delete(File_);
            InstantVM.SaveInstantRecoveryHistory(new InstantVM { VmID = "a", CreateTime = 1, Esxi = new VMSrvInfo { ServerIP = "h", Port = 22 } });
            InstantVM.SaveInstantRecoveryHistory(new InstantVM { VmID = "b", CreateTime = 2 });
            var history = InstantVM.GetInstantRecoveryHistory();
            Assert.Equal(new[] { "b", "a" }, history.Select(v => v.VmID));
            // Entry "a" is now second, and its nested Esxi server info must survive the round
            // trip.
            Assert.Equal(22, history[1].Esxi.Port);

            // Update replaces the whole stored list instead of adding to it, so only "c" remains.
            InstantVM.UpdateInstantRecoveryHistory(new List<InstantVM> { new InstantVM { VmID = "c", CreateTime = 5 } });
            Assert.Equal(new[] { "c" }, InstantVM.GetInstantRecoveryHistory().Select(v => v.VmID));
        }

        [Fact]
        public void UnparsableFileReadsEmpty()
        {
            File.WriteAllText(File_, "not json", System.Text.Encoding.Unicode);
            // Text that is not JSON gives an empty history, not an exception.
            Assert.Empty(InstantVM.GetInstantRecoveryHistory());
            File.Delete(File_);
        }
    }

    public class BackupTreeTests
    {
        [Fact]
        public void SaveTwiceReadsBackInIndexOrder()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            BackupTree.SaveBackupHistory(path, new List<BackupTree> { new BackupTree { Index = 1, SnapshotName = "s1", DiskNames = new List<string> { "d1" } } });
            BackupTree.SaveBackupHistory(path, new List<BackupTree> { new BackupTree { Index = 2, SnapshotName = "s2", BackupType = "INCR" } });
            var history = BackupTree.GetBackupHistory(path);
            // The second save adds to the first, and the read lists it first: Index 2, then 1.
            Assert.Equal(new[] { 2, 1 }, history.Select(t => t.Index));
            Assert.Equal("d1", history[1].DiskNames.Single());
            Assert.Equal("INCR", history[0].BackupType);

            // With false as the third argument, the save replaces the stored list, so only Index 7
            // is read back.
            BackupTree.SaveBackupHistory(path, new List<BackupTree> { new BackupTree { Index = 7 } }, false);
            Assert.Equal(new[] { 7 }, BackupTree.GetBackupHistory(path).Select(t => t.Index));
            File.Delete(path);
        }

        [Fact]
        public void MissingFileReadsEmpty()
        {
            // A random name under the temp folder that was never created.
            Assert.Empty(BackupTree.GetBackupHistory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }
    }
}
