/*
 * Exercises SSHHelper and SFtp against an ESXi host whose address and credentials come from the
 * ESXI_HOST, ESXI_USER and ESXI_PASSWORD environment variables. Tests build VM folders directly
 * over SSH with Ssh and NewVm, call the helper, and check both its return values and the host
 * state read back with vim-cmd or cat. Each test instance gets its own SSHHelper, while Ssh opens
 * a new connection for every command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Renci.SshNet;
using VMHelper;
using Xunit;

namespace Tests
{
    // Runs against the ESXi stand-in (stubs/esxi); its vim-cmd keeps one inventory, so no parallel runs.
    [Collection("Esxi")]
    public class VMHelperTests
    {
        static readonly string Host = Environment.GetEnvironmentVariable("ESXI_HOST");
        static readonly string User = Environment.GetEnvironmentVariable("ESXI_USER");
        static readonly string Password = Environment.GetEnvironmentVariable("ESXI_PASSWORD");
        readonly SSHHelper helper = new SSHHelper(Host, User, Password);

        /// <summary>
        /// Returns only the command's standard output, so a failing command shows up here as
        /// missing or empty text rather than as an exception.
        /// </summary>
        static string Ssh(string command)
        {
            using var client = new SshClient(Host, User, Password);
            client.Connect();
            return client.RunCommand(command).Result;
        }

        // A powered-off VM folder in datastore ds1 (.vmx, disk, descriptor); returns its id.
        int NewVm(string name, string guest = "otherlinux", int slot = 32)
        {
            // rm -rf first lets a rerun start from an empty folder; the escaped "\\n" reaches the
            // shell as "\n", which printf turns into line breaks in the descriptor and the .vmx.
            Ssh($"d=/vmfs/volumes/ds1/{name}; rm -rf $d; mkdir -p $d; cd $d; truncate -s 1M {name}-flat.vmdk; " +
                $"printf '# Disk DescriptorFile\\nRW 2048 VMFS \"{name}-flat.vmdk\"\\n' > {name}.vmdk; " +
                $"printf 'displayName = \"{name}\"\\nguestOS = \"{guest}\"\\npciBridge0.pciSlotNumber = \"{slot}\"\\n" +
                $"scsi0:0.fileName = \"{name}.vmdk\"\\n' > {name}.vmx");
            // Single requires exactly one listed VM with this display name, so the folder must
            // already show up in GetVms.
            return helper.GetVms().Item1.Single(v => v.Name == name).Id;
        }

        /// <summary>
        /// Trim drops the trailing newline of the vim-cmd output so the state compares as "Powered
        /// on" or "Powered off".
        /// </summary>
        string State(int id) => Ssh($"vim-cmd vmsvc/power.getstate {id}").Trim();

        [Fact]
        public void ConnectGoodAndWrongPassword()
        {
            // TestConnect returns null on success and, with a bad password, a message starting
            // with the host and "connect failed,".
            Assert.Null(helper.TestConnect());
            Assert.StartsWith($"{Host} connect failed,", new SSHHelper(Host, User, "wrong").TestConnect());
        }

        [Fact]
        public void ListsVmsAndReadsOneWithThe64Rule()
        {
            int id = NewVm("vmlist64");
            int id32 = NewVm("vmlist32", "debian10", 17);
            var (vms, error) = helper.GetVms();
            Assert.Equal("", error);
            var listed = vms.Single(v => v.Id == id);
            // The listing gives ConfigPath in datastore form "[ds1] folder/file.vmx", while GetVm
            // below gives the absolute /vmfs/volumes path.
            Assert.Equal(("vmlist64", "ds1", "[ds1] vmlist64/vmlist64.vmx"), (listed.Name, listed.DataStore, listed.ConfigPath));

            Assert.True(helper.PowerOnVM(id) && helper.PowerOnVM(id32)); // writes vmware.log
            var vm = helper.GetVm(id, "vmlist64").Item1;
            // The default VM (guest otherlinux, PCI slot 32) is read back as "otherlinux_64",
            // while vmlist32 (debian10, slot 17) keeps its guest name unchanged.
            Assert.Equal(("vmlist64", "ds1", "/vmfs/volumes/ds1/vmlist64/vmlist64.vmx", "otherlinux_64"),
                (vm.Name, vm.DataStore, vm.ConfigPath, vm.OSName));
            Assert.Equal("debian10", helper.GetVm(id32, "vmlist32").Item1.OSName);
        }

        [Fact]
        public void CreatesListsAndRemovesSnapshots()
        {
            int id = NewVm("vmsnap");
            // CreateSnapshot returns (error, snapshot id): ids 1 and 2 follow creation order, and
            // a repeated name gives -1.
            Assert.Equal(((string)null, 1), helper.CreateSnapshot(id, "vmsnap", "first").ToValueTuple());
            Assert.Equal(((string)null, 2), helper.CreateSnapshot(id, "vmsnap", "second").ToValueTuple());
            Assert.Equal(-1, helper.CreateSnapshot(id, "vmsnap", "first").Item2);

            // GetVmSnapshot takes the VM id as a string and returns (code, message, snapshots),
            // with 0 and "" on success.
            var (rid, msg, snaps) = helper.GetVmSnapshot(id.ToString());
            Assert.Equal((0, ""), (rid, msg));
            Assert.Equal(new[] { "1 first", "2 second" }, snaps.Select(s => $"{s.Id} {s.Name}"));

            Assert.Equal(((string)null, 1), helper.RemoveSnapshot(id.ToString(), 2).ToValueTuple());
            Assert.Equal(new[] { 1 }, helper.GetVmSnapshot(id.ToString()).Item3.Select(s => s.Id));
        }

        [Fact]
        public void PowersOffOnReloadsAndDestroys()
        {
            int id = NewVm("vmpower");
            Assert.True(helper.PowerOnVM(id));
            Assert.Equal("Powered on", State(id));
            // CloseVM powers the VM off; ReloadConfig returns null on success and leaves it
            // powered on again.
            Assert.True(helper.CloseVM(id));
            Assert.Equal("Powered off", State(id));
            Assert.Null(helper.ReloadConfig(id));
            Assert.Equal("Powered on", State(id));
            Ssh("echo 'pciBridge0.present=' >> /vmfs/volumes/ds1/vmpower/vmpower.vmx");
            // The appended "pciBridge0.present=" line makes the .vmx invalid, so the reload error
            // text carries the vSphere fault name.
            Assert.Contains("vim.fault.InvalidVmConfig", helper.ReloadConfig(id));
            Assert.False(helper.DestroyVM(id)); // powered on

            Assert.True(helper.CloseVM(id));
            Assert.True(helper.DestroyVM(id));
            Assert.DoesNotContain(helper.GetVms().Item1, v => v.Name == "vmpower");
        }

        [Fact]
        public void WritesLocalConfigScriptAndListsDiskFiles()
        {
            var vm = new VmEntity { Id = 7, Name = "vmconf", ConfigPath = "/vmfs/volumes/ds1/vmconf/vmconf.vmx" };
            // Both null-valued keys differ in the output: pciBridge0.present is written as a bare
            // "key=" line and skip is left out.
            var options = new Dictionary<string, string> { ["displayName"] = "vmconf", ["pciBridge0.present"] = null, ["skip"] = null };
            Assert.True(helper.ChangeConfig(vm, options, true).Item1);
            // The script is expected in the current folder, joined with a backslash, and is
            // deleted after the check.
            var script = $"{Environment.CurrentDirectory}\\change_conf.sh";
            Assert.Equal("#!/bin/sh\ncat <<EOF>'/vmfs/volumes/ds1/vmconf/vmconf.vmx'\ndisplayName=\"vmconf\"\npciBridge0.present=\nEOF",
                File.ReadAllText(script));
            File.Delete(script);

            NewVm("vmfiles");
            var (ok, files) = helper.GetFileList("/vmfs/volumes/ds1/vmfiles", ".vm");
            Assert.True(ok);
            // All three files the VM folder was seeded with pass the ".vm" filter; ordinal sorting
            // makes the comparison independent of listing order.
            Assert.Equal(new[] { "vmfiles-flat.vmdk", "vmfiles.vmdk", "vmfiles.vmx" }, files.OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void UploadsConfigAndReportsAFailedMove()
        {
            int id = NewVm("vmup");
            var vm = new VmEntity { Id = id, Name = "vmup", ConfigPath = "/vmfs/volumes/ds1/vmup/vmup.vmx" };
            // The upload source is /vmfs/volumes/Test/<id>_<name>.vmx; a successful UploadConfig
            // returns (true, "") and replaces the VM's .vmx with its content.
            Ssh($"mkdir -p /vmfs/volumes/Test; printf 'displayName = \"vmup\"\\n' > /vmfs/volumes/Test/{id}_vmup.vmx");
            Assert.Equal((true, ""), helper.UploadConfig(vm, "vmup.vmx").ToValueTuple());
            Assert.Equal("displayName = \"vmup\"\n", Ssh("cat /vmfs/volumes/ds1/vmup/vmup.vmx"));

            var (ok, error) = helper.UploadConfig(vm, "vmup.vmx"); // nothing uploaded this time
            Assert.False(ok);
            // The failure message is mv's own error text, which starts with "mv: ".
            Assert.StartsWith("mv: ", error);
            Ssh("rm -rf /vmfs/volumes/ds1/vmup /tmp/vmup.vmx");
        }

        [Fact]
        public void SftpPutsListsGetsMovesAndDeletes()
        {
            var dir = "/vmfs/volumes/ds1/sftp";
            Ssh($"rm -rf {dir}; mkdir {dir}");
            var local = Path.GetTempFileName();
            File.WriteAllText(local, "from a file");
            var sftp = new SFtp(Host, 22, User, Password);
            Assert.True(sftp.Connect());
            sftp.Put(local, $"{dir}/a.txt");
            sftp.Put(Encoding.UTF8.GetBytes("from bytes"), $"{dir}/b.txt");
            // Put accepts either a local file path or a byte array; GetFileList returns bare file
            // names matching the ".txt" filter.
            Assert.Equal(new[] { "a.txt", "b.txt" }, sftp.GetFileList(dir, ".txt").OrderBy(f => f));

            // Get overwrites the local temp file, so it now holds b.txt's content instead of its
            // original text.
            sftp.Get($"{dir}/b.txt", local);
            Assert.Equal("from bytes", File.ReadAllText(local));
            sftp.Move($"{dir}/a.txt", $"{dir}/c.txt");
            sftp.Delete($"{dir}/b.txt");
            Assert.Equal(new[] { "c.txt" }, sftp.GetFileList(dir, ".txt"));
            Assert.Equal("from a file", Ssh($"cat {dir}/c.txt"));
            sftp.Disconnect();
            File.Delete(local);
        }
    }
}
