// Stand-in for the VMware access library that the agent's VMware handler (VmESXiHandler) is
// written against; no VMware host or vCenter is here. It holds the members that handler names:
// objects keep the attributes they are given, Connect reports that no VMware host is reachable,
// and lookups find no hosts and no machines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace VMM65
{
    public enum EMThreadExecR
    {
        ERR_SUCCESS = 0,
        ERR_HOST_UNREACHABLE,
        ERR_VM_NOT_FIND_BY_NAME,
        ERR_VM_UUID_NONEXISTENT
    }

    public enum VMODE_ITEM
    {
        VI_GetVirtualMachine_ALL,
        VI_GetVirtualMachine_REFRESH
    }

    public class CErrorInfo
    {
        public Hashtable attr = new Hashtable();
        public int ErrorCode;
    }

    /// <summary>What the VMware objects share: named string attributes and the last error.</summary>
    public class CvObject
    {
        readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public string Name { get; set; }
        public int QueryType { get; set; }
        public EMThreadExecR LastError { get; set; } = EMThreadExecR.ERR_HOST_UNREACHABLE;

        public void setAttribute(string name, string value) { attributes[name] = value; }

        public string getAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : null;
        }

        protected static bool SameAttributes(CvObject a, CvObject b)
        {
            return a != null && b != null && a.attributes.Count == b.attributes.Count
                && a.attributes.All(p => b.getAttribute(p.Key) == p.Value);
        }

        /// <summary>No VMware host is reachable from here.</summary>
        public CErrorInfo Connect()
        {
            LastError = EMThreadExecR.ERR_HOST_UNREACHABLE;
            CErrorInfo err = new CErrorInfo() { ErrorCode = (int)LastError };
            err.attr["Description"] = "no VMware host is reachable at " + getAttribute("IP");
            return err;
        }
    }

    public class CvCenter : CvObject
    {
        public const int QUERY_ESXI = 1;

        public IPEndPoint IpObj { get; set; }

        public static bool isEquals(CvCenter a, CvCenter b) { return SameAttributes(a, b); }

        public CvExsi GetESXiByName(string name) { return null; }

        public IList<CVirtualMachine> GetVirtualMachineList(VMODE_ITEM item) { return new List<CVirtualMachine>(); }
    }

    public class CvExsi : CvObject
    {
        public const int QUERY_VM = 2;

        public bool IsGetVMInfo { get; set; }
        public string esxiVersion { get; set; }
        public string esxiBuildNum { get; set; }

        public static bool isEquals(CvExsi a, CvExsi b) { return SameAttributes(a, b); }

        public CVirtualMachine GetVirtualMachineInfoByName(string name) { return null; }

        public IList<CVirtualMachine> GetVirtualMachineInfo(VMODE_ITEM item) { return new List<CVirtualMachine>(); }
    }

    public class CVirtualMachine : CvObject
    {
        public string UUID { get; set; }
        public int DiskMode { get; set; }
        public IList<CvDisk> DiskList { get; } = new List<CvDisk>();
    }

    public class CvDisk : CvObject
    {
        public long CapacityInBytes { get; set; }
        public string storageType { get; set; }
        public string vmdkPath { get; set; }
    }

    public class CvDatastore : CvObject
    {
    }

    public class VmManager
    {
    }

    public class NetInfo
    {
        public string ip;
    }

    /// <summary>The addresses of this machine's network cards.</summary>
    public class DataUtil
    {
        public IList<NetInfo> GetNetInfoIList()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => new NetInfo() { ip = a.Address.ToString() })
                .ToList();
        }
    }
}
