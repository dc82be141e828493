using System.Collections.Generic;

namespace WELBELOR.HyperV.Common
{
    /// <summary>A Hyper-V host: who it is and which OS it runs.</summary>
    public class HostInfo
    {
        public string Name { get; set; }
        public string IpAddress { get; set; }
        public string UserName { get; set; }
        public string UUID { get; set; }
        public string OSName { get; set; }
        public string OSCaption { get; set; }
        public string OSVersion { get; set; }
    }

    /// <summary>A host as the console lists it, with its storages.</summary>
    public class CenterInfo
    {
        public string Name { get; set; }
        public string IPAddress { get; set; }
        public string UserName { get; set; }
        public string UUID { get; set; }
        public string OSVersion { get; set; }
        public string OSDescription { get; set; }
        public List<HostStorage> Storages { get; set; }
    }

    /// <summary>A volume of the host.</summary>
    public class HostStorage
    {
        public string StorageName { get; set; }
        public string StoragePath { get; set; }
        public long SizeTotal { get; set; }
        public long SizeUsed { get; set; }
    }

    /// <summary>Outcome of work that runs apart from its task (1 in IsFinish when done).</summary>
    public class StatusMonitor
    {
        public int IsFinish { get; set; }
        public string ErrorMessage { get; set; }
    }
}
