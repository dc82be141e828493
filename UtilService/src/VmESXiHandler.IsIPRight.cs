using System.Net;

namespace UtilService
{
    public partial class VmESXiHandler
    {
        /// <summary>
        /// True when the host address is a valid IP address and is the vCenter's own address, so
        /// the vCenter connection reaches that host directly.
        /// </summary>
        private static bool IsIPRight(string strHostIP, string strCenterIP)
        {
            IPAddress host;
            return IPAddress.TryParse(strHostIP, out host) && host.Equals(IPAddress.Parse(strCenterIP));
        }
    }
}
