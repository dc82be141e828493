using System.Collections.Generic;
using System.Diagnostics;

namespace WELBELOR.HyperV.Common
{
    /// <summary>
    /// Drive letters mapped onto folders (subst) to shorten long paths.
    /// </summary>
    public sealed class DriveHelper
    {
        private static readonly DriveHelper instance = new DriveHelper();

        public static DriveHelper Instance
        {
            get { return instance; }
        }

        /// <summary>Removes the mapping of a drive letter such as "X:".</summary>
        public void UnmappingSubDrive(string drive, List<string> logs)
        {
            if (string.IsNullOrEmpty(drive)) return;
            using (var p = Process.Start(new ProcessStartInfo("subst", drive + " /D") { UseShellExecute = false }))
            {
                p.WaitForExit();
                logs?.Add("unmapping drive:" + drive + " exit:" + p.ExitCode);
            }
        }
    }
}
