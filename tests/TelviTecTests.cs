/*
 * Runs the TelviTec program as a child process three times in parallel, each against its own host,
 * services and registry state files, and checks what it prints and what it leaves in those files.
 * The fixture constructor starts three tasks that each call Start, which seeds the files in a
 * fresh temp folder, passes their paths through environment variables, closes standard input and
 * reads standard output until the process exits. Run C also starts a background action that
 * rewrites the services file while the program runs. xUnit builds one fixture for all tests in
 * TelviTecTests, so the runs happen once and each Fact only inspects the captured Run records.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs TelviTec to its end on two stand-in hosts at once (PATH and PSModulePath come from
    /// agent.sh) and keeps each run's output and the stand-ins' final state.
    /// </summary>
    public class TelviTecRuns
    {
        /// <summary>
        /// Holds one run's whole standard output and the text of the three state files read after
        /// the process exited.
        /// </summary>
        public class Run
        {
            public string Output, Host, Services, Registry;
        }

        // A: stopped services, LanmanServer missing, a public profile, a disabled HTTPS listener only,
        // all three registry keys.
        public readonly Run A;
        // B: all running, vmms missing, a private profile, no listener, no Lsa key.
        public readonly Run B;
        // C: WinRM still stopping when the services are restarted; it stops 14 s after winmgmt is
        // stopped, 4 s after the second pass reaches it.
        public readonly Run C;

        /// <summary>
        /// All three tasks are started before any Result is read, so the runs overlap and the
        /// constructor lasts about as long as the slowest one; C cannot finish sooner than 14 s
        /// after winmgmt is stopped. An exception in Start surfaces here as an AggregateException.
        /// </summary>
        public TelviTecRuns()
        {
            // A's host state holds one rule scoped Domain,Private and one scoped Public, both
            // disabled, so the tests can check that only the first is enabled.
            var a = Task.Run(() => Start(
                "profile 3 Public Ethernet Network 1\n" +
                "rule WMI-WINMGMT-In-TCP False Domain,Private WMI (In)\n" +
                "rule FPS-SMB-In-TCP False Public SMB (In)\n" +
                "listener HTTPS * 5986 False\n",
                "winmgmt Running\nWinRM Stopped\nRasAuto Stopped\nvmms Stopped\n",
                $"[{FileSystem}]\nLongPathsEnabled DWord 0\n[{Policies}]\n[{Lsa}]\nRestrictAnonymous DWord 0\n"));
            // B has no rule or listener lines and no Lsa section, so the tests check that nothing
            // beyond quickconfig's listener is added and that no Lsa key appears.
            var b = Task.Run(() => Start(
                "profile 4 Private Wi-Fi Home\n",
                "winmgmt Running\nWinRM Running\nLanmanServer Running\nRasAuto Running\n",
                $"[{FileSystem}]\n[{Policies}]\n"));
            var c = Task.Run(() => Start(
                "profile 4 Private Wi-Fi Home\n",
                "winmgmt Running\nWinRM StopPending\nvmms Running\n",
                $"[{FileSystem}]\n[{Policies}]\n", services =>
                {
                    // Polls every 100 ms until the program has written winmgmt as Stopped, which
                    // is the moment the delay is measured from.
                    while (!File.ReadAllText(services).Contains("winmgmt Stopped"))
                        Thread.Sleep(100);
                    Thread.Sleep(14000);
                    // The new content goes to a sibling file that is then moved over the original
                    // with overwrite, so a reader of the services file gets either the old or the
                    // new content, not a partly written one.
                    File.WriteAllText(services + ".new", File.ReadAllText(services).Replace("WinRM StopPending", "WinRM Stopped"));
                    File.Move(services + ".new", services, true);
                }));
            A = a.Result;
            B = b.Result;
            C = c.Result;
        }

        /// <summary>
        /// Used both to seed the registry files and to build the expected contents, which use a
        /// "[key]" header followed by "name type value" lines.
        /// </summary>
        public const string FileSystem = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\FileSystem",
            Policies = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System",
            Lsa = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Lsa";

        private static Run Start(string host, string services, string registry, Action<string> alongside = null)
        {
            // A separate temp folder per call keeps the three concurrent runs from sharing state
            // files.
            string dir = Directory.CreateTempSubdirectory("telvitec").FullName;
            string hostFile = Path.Combine(dir, "host.state"), servicesFile = Path.Combine(dir, "services.state"),
                registryFile = Path.Combine(dir, "registry.state");
            File.WriteAllText(hostFile, host);
            File.WriteAllText(servicesFile, services);
            File.WriteAllText(registryFile, registry);
            var start = new ProcessStartInfo("dotnet", new[] { "exec", Path.Combine(AppContext.BaseDirectory, "TelviTec.dll") })
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Each state file path reaches the child only through these variables; the test reads
            // the same files back afterwards.
            start.Environment["TELVITEC_STATE"] = hostFile;
            start.Environment["SERVICEPROCESS_STATE"] = servicesFile;
            start.Environment["REGISTRY_STATE"] = registryFile;
            // Not the working folder: winpath reads "<cwd>/\x" as the rooted "\x".
            start.Environment["TMPDIR"] = Directory.CreateDirectory(Path.Combine(dir, "tmp")).FullName;
            using var process = Process.Start(start);
            // With standard input closed, a read from it in the child sees end of input instead of
            // waiting on the test.
            process.StandardInput.Close();
            if (alongside != null)
                Task.Run(() => alongside(servicesFile));
            // Standard output is read to the end before WaitForExit, so a full output pipe cannot
            // stall the child while the test waits for it.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return new Run { Output = output, Host = File.ReadAllText(hostFile), Services = File.ReadAllText(servicesFile),
                Registry = File.ReadAllText(registryFile) };
        }
    }

    public class TelviTecTests : IClassFixture<TelviTecRuns>
    {
        private readonly TelviTecRuns runs;

        public TelviTecTests(TelviTecRuns runs)
        {
            this.runs = runs;
        }

        [Fact]
        public void StoppedServiceIsStartedAndUnknownOneIsReported()
        {
            Assert.Contains("RasAuto Running", runs.A.Services);
            // Without RegexOptions.Singleline "." stops at a newline, so "was not found" must be
            // on LanmanServer's own line; \s+ then spans the line break before the RasAuto check.
            Assert.Matches(@"Checking LanmanServer.*was not found.*\s+Checking RasAuto +\[Service status:Running\]", runs.A.Output);
        }

        [Fact]
        public void RegistryValuesAreSetUnderTheKeysThatExist()
        {
            string set = @"Checking Long path +\[Result:success\]\s+Checking net share +\[Result:success\]";
            string longPathAndPolicy = $"[{TelviTecRuns.FileSystem}]\nLongPathsEnabled DWord 1\n[{TelviTecRuns.Policies}]\nLocalAccountTokenFilterPolicy DWord 1\n";
            Assert.Matches(set, runs.A.Output);
            // A ends with LongPathsEnabled and RestrictAnonymous changed from 0 to 1 and
            // LocalAccountTokenFilterPolicy added under the empty Policies key; B gets the same
            // first two keys and still has no Lsa section.
            Assert.Equal(longPathAndPolicy + $"[{TelviTecRuns.Lsa}]\nRestrictAnonymous DWord 1\n", runs.A.Registry);
            Assert.Matches(set, runs.B.Output);
            Assert.Equal(longPathAndPolicy, runs.B.Registry);
        }

        [Fact]
        public void PublicProfileBecomesPrivateAndPrivateStays()
        {
            // Only the category changes; the profile's index and name stay as seeded.
            Assert.Contains("profile 3 Private Ethernet", runs.A.Host);
            Assert.Contains("Changing Network category.", runs.A.Output);
            Assert.StartsWith("profile 4 Private Wi-Fi Home\n", runs.B.Host);
            Assert.DoesNotContain("Changing Network category.", runs.B.Output);
        }

        [Fact]
        public void OnlyDisabledPrivateOrDomainRulesAreEnabled()
        {
            Assert.Contains("rule WMI-WINMGMT-In-TCP True Domain,Private", runs.A.Host);
            Assert.Contains("rule FPS-SMB-In-TCP False Public", runs.A.Host);
            Assert.DoesNotContain("WINRM-HTTP-In-TCP", runs.A.Host);
            Assert.DoesNotContain("setfirewall:", runs.A.Output);
        }

        [Fact]
        public void RemotingCreatesListenerOnlyWhenNoneListensThenRestartsServices()
        {
            // Each command the program runs is echoed with a three-space indent and a ">" prefix.
            foreach (var command in new[] { "Enable-PSRemoting -Force", "winrm quickconfig", "test-wsman localhost" })
                Assert.Contains("   >powershell " + command, runs.A.Output);
            Assert.Contains("   >winrm enumerate winrm/config/Listener", runs.A.Output);
            Assert.Contains("   >winrm create winrm/config/listener?Address=*+Transport=HTTP", runs.A.Output);
            Assert.Contains("listener HTTP * 5985 True", runs.A.Host);
            Assert.Contains("remoting True", runs.A.Host);
            // B: quickconfig, answered y, makes the listener, so none is created after the listing.
            Assert.Contains("WinRM has been updated", runs.B.Output);
            Assert.DoesNotContain(">winrm create", runs.B.Output);
            // Exactly one line of B's host file starts with "listener ".
            Assert.Single(runs.B.Host.Split('\n'), l => l.StartsWith("listener "));

            foreach (var service in new[] { "winmgmt", "WinRM", "vmms" })
                Assert.Contains("    " + service + "->status:Running", runs.A.Output);
            Assert.Equal("winmgmt Running\nWinRM Running\nRasAuto Running\nvmms Running\n", runs.A.Services);
            Assert.Contains("vmms was not found on this computer. Please check whether the Hyper-V service is installed locally", runs.B.Output);
            // Although WinRM only reaches Stopped 14 s after winmgmt stops, C still ends with it
            // reported and saved as Running.
            Assert.Contains("    WinRM->status:Running", runs.C.Output);
            Assert.Equal("winmgmt Running\nWinRM Running\nvmms Running\n", runs.C.Services);
        }
    }
}
