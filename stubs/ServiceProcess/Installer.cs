// Stand-in for the Windows service installer classes (System.Configuration.Install and the
// service installers of System.ServiceProcess): they hold the settings an installation tool
// would read; nothing installs a service on this machine.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Configuration.Install
{
    public class Installer : Component
    {
        public List<Installer> Installers { get; } = new List<Installer>();
    }
}

namespace System.ServiceProcess
{
    public enum ServiceAccount { LocalSystem }

    public enum ServiceStartMode { Automatic }

    public class ServiceProcessInstaller : System.Configuration.Install.Installer
    {
        public ServiceAccount Account { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ServiceInstaller : System.Configuration.Install.Installer
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string ServiceName { get; set; }
        public ServiceStartMode StartType { get; set; }
    }
}
