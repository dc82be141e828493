/*
 * Keeps a history of instantly recovered virtual machines in InstantMounts.json, in the folder of
 * the running assembly. Each InstantVM holds the machine's identifiers and name, two string lists,
 * a creation time, and login details for the servers held in VCenter and Esxi.
 * GetInstantRecoveryHistory reads the file and returns the entries newest CreateTime first.
 * SaveInstantRecoveryHistory adds one entry, and UpdateInstantRecoveryHistory replaces the whole
 * list. Both writers lock on the static lockObj, so their writes within one process don't overlap;
 * the read method takes no lock of its own.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARVEVAN.SshIns
{
    /// <summary>
    /// Address, credentials and port for one server; it is nested in InstantVM and serialized along
    /// with it.
    /// </summary>
    public class VMSrvInfo
    {
        private string _serverIP;
        private string _userName;
        private string _password;
        private int _port;

        public string ServerIP { get { return _serverIP; } set { _serverIP = value; } }

        public string UserName { get { return _userName; } set { _userName = value; } }

        public string Password { get { return _password; } set { _password = value; } }

        public int Port { get { return _port; } set { _port = value; } }
    }

    public class InstantVM
    {
        private string _vmId;
        private string _vmUUID;
        private string _vmName;
        private List<string> _links;
        private List<string> _truths;
        private long _createTime;
        private VMSrvInfo _vCenter;
        private VMSrvInfo _esxi;
        /// <summary>
        /// Shared by every write so that no other write in this process lands inside the
        /// read-then-rewrite of SaveInstantRecoveryHistory. Because it is public, other code can
        /// lock on it too.
        /// </summary>
        public static object lockObj = new object();

        public InstantVM() { }

        public string VmID { get { return _vmId; } set { _vmId = value; } }

        public string VmUUID { get { return _vmUUID; } set { _vmUUID = value; } }

        public string VmName { get { return _vmName; } set { _vmName = value; } }

        public List<string> Links { get { return _links; } set { _links = value; } }

        public List<string> Truths { get { return _truths; } set { _truths = value; } }

        public long CreateTime { get { return _createTime; } set { _createTime = value; } }

        public VMSrvInfo VCenter { get { return _vCenter; } set { _vCenter = value; } }

        public VMSrvInfo Esxi { get { return _esxi; } set { _esxi = value; } }

        public static List<InstantVM> GetInstantRecoveryHistory()
        {
            // Each method rebuilds this path on its own, so all three must use the same file name.
            var fullPath =Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "InstantMounts.json");
            if (!File.Exists(fullPath))
                return new List<InstantVM>();

            try
            {
                var content = File.ReadAllText(fullPath, System.Text.Encoding.Unicode);
                var instantVms = JsonConvert.DeserializeObject<List<InstantVM>>(content);
                if (instantVms == null)
                    return new List<InstantVM>();

                // For example, CreateTime values 100, 300, 200 come back as 300, 200, 100.
                return instantVms.OrderByDescending(t => t.CreateTime).ToList();
            }
            catch
            {
                // Unreadable files and invalid JSON both count as empty history.
                return new List<InstantVM>();
            }
        }

        /// <summary>
        /// Writes the history as one JSON list to the shared file; with append true the machine is
        /// added to the entries already saved, with false the list holds it alone.
        /// </summary>
        public static void SaveInstantRecoveryHistory(InstantVM insVm, bool append = true)
        {
            lock (lockObj)
            {
                // The file is read inside the lock, so another write can't come between this read
                // and the rewrite. If the file can't be parsed, the read returns an empty list,
                // and only this entry is saved.
                var instantVms = append ? GetInstantRecoveryHistory() : new List<InstantVM>();
                instantVms.Add(insVm);
                var json = JsonConvert.SerializeObject(instantVms);
                // UTF-16 little-endian, the same encoding GetInstantRecoveryHistory reads with.
                var bytes = System.Text.Encoding.Unicode.GetBytes(json);
                FileStream fs = null;
                var fullPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "InstantMounts.json");
                try
                {
                    // FileMode.Create truncates the file, so the full list replaces its old
                    // contents.
                    fs = new FileStream(fullPath, FileMode.Create);
                    fs.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces the whole file with the given list, so pass every entry that should remain;
        /// the write is done under lockObj, like SaveInstantRecoveryHistory's.
        /// </summary>
        public static void UpdateInstantRecoveryHistory(List<InstantVM> instantVMs)
        {
            var fullPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "InstantMounts.json");
            // Serialization happens before the lock is taken; only the file write is guarded.
            var json = JsonConvert.SerializeObject(instantVMs);
            var bytes = System.Text.Encoding.Unicode.GetBytes(json);
            FileStream fs = null;
            lock (lockObj)
            {
                try
                {
                    fs = new FileStream(fullPath, FileMode.Create);
                    fs.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }
            }
        }
    }
}
