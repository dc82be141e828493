// Stand-in for the Windows service control manager as System.ServiceProcess.ServiceController
// reaches it. The services of this machine are the lines "Name Status" of a small state file
// whose path is the setting SERVICEPROCESS_STATE (default: services.state in the temp folder);
// Start and Stop rewrite the service's line. A name that has no line is not installed.
using System;
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending, StopPending, Running, ContinuePending, PausePending, Paused
    }

    public class ServiceController
    {
        private readonly string name;
        private ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            this.name = name;
        }

        internal static string StateFile =>
            Environment.GetEnvironmentVariable("SERVICEPROCESS_STATE") ?? Path.Combine(Path.GetTempPath(), "services.state");

        /// <summary>Read once from the state file and kept until Refresh.</summary>
        public ServiceControllerStatus Status => status ??= Read();

        public void Refresh() => status = null;

        public void Start()
        {
            if (Read() != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException($"Cannot start service {name}: it is not stopped.");
            Write(ServiceControllerStatus.Running);
        }

        /// <summary>Reads the state file every 250 ms until the service has the status; past the
        /// timeout it throws, as the real one does.</summary>
        public void WaitForStatus(ServiceControllerStatus desired, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while ((status = Read()) != desired)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException($"Time out has expired and service {name} is not {desired}.");
                Threading.Thread.Sleep(250);
            }
        }

        public void Stop()
        {
            if (Read() == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException($"Cannot stop service {name}: it is not running.");
            Write(ServiceControllerStatus.Stopped);
        }

        private string[] Lines() => File.Exists(StateFile) ? File.ReadAllLines(StateFile) : new string[0];

        private int Find(string[] lines) =>
            Array.FindIndex(lines, l => string.Equals(l.Split(' ')[0], name, StringComparison.OrdinalIgnoreCase));

        private ServiceControllerStatus Read()
        {
            var lines = Lines();
            int i = Find(lines);
            if (i < 0)
                throw new InvalidOperationException($"Service {name} was not found on this computer.");
            return Enum.Parse<ServiceControllerStatus>(lines[i].Split(' ').Last(), true);
        }

        private void Write(ServiceControllerStatus value)
        {
            var lines = Lines();
            int i = Find(lines);
            lines[i] = lines[i].Split(' ')[0] + " " + value;
            File.WriteAllLines(StateFile, lines);
            status = value;
        }
    }
}
