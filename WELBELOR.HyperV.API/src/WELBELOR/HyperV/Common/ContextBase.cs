using System.Collections.Generic;
using System.Management.Automation.Runspaces;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// What a backup and a restore task share: the task, the VM, the storage account, the log
    /// lines and the connection to the host the engine runs its commands on.
    /// </summary>
    public class ContextBase
    {
        public int iTaskID { get; set; }
        public string VMId { get; set; }
        public string VmName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public TaskBase CurrentTask { get; set; }
        public long TotalSize { get; set; }
        public List<string> Logs { get; set; } = new List<string>();
        public WSManConnectionInfo Connect { get; set; }
    }
}
