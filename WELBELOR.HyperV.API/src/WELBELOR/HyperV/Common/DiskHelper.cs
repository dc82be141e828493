using System.IO;
using WELBELOR.HyperV.API;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// Space on the storage a backup is written to.
    /// </summary>
    public class DiskHelper
    {
        private HyperVManager mgr;

        public DiskHelper(HyperVManager mgr)
        {
            this.mgr = mgr;
        }

        /// <summary>
        /// Free bytes of the volume that holds the path (its nearest existing folder); -1 when it
        /// cannot be measured.
        /// </summary>
        public double CheckNetworkPathSpace(string path)
        {
            try
            {
                if (path.StartsWith(@"\\?\UNC\")) path = @"\\" + path.Substring(8);
                else if (path.StartsWith(@"\\?\")) path = path.Substring(4);
                string dir = path;
                while (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    int i = dir.LastIndexOfAny(new[] { '\\', '/' });
                    dir = i > 0 ? dir.Substring(0, i) : "";
                }
                if (string.IsNullOrEmpty(dir)) return -1;
                return new DriveInfo(dir).AvailableFreeSpace;
            }
            catch
            {
                return -1;
            }
        }
    }
}
