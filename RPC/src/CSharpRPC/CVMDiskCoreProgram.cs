/*
 * Passes a JSON parameter string to VMDiskCore.exe through a GUID-named shared memory block, then
 * reads progress, status and total size back from it. The constructor must run first: it allocates
 * the block, fills a 4096-byte header and copies the UTF-8 JSON after it. Startup launches the
 * process and blocks until it exits.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace CSharpRPC
{
    public class CVMDiskCoreProgram
    {
        /// <summary>
        /// A fresh GUID per instance names the shared memory and is passed to the child process
        /// with -g.
        /// </summary>
        string _strGuid;

        CVMDiskShareMemory _shareMem;
        string _strVMName;

        /// <summary>
        /// Header layout: offset 0 holds block size, 4 progress, 8 status, 12 total size (a ulong,
        /// bytes 12-19). The payload starts at 4096.
        /// </summary>
        int _headLength = 4096;
        int _offsetDataBuff = 4096;
        int _offsetBuffSize = 0;
        int _offsetProgress = 4;
        int _offsetStatus = 8;
        int _offsetTotalSize = 12;
        public CVMDiskCoreProgram(string strVMName, string strJsonParam)
        {
            _strGuid = Guid.NewGuid().ToString();
            _strVMName = "";

            _strVMName = strVMName;
            _shareMem = new CVMDiskShareMemory(_strGuid);
            
            byte[] buffer = Encoding.UTF8.GetBytes(strJsonParam);

            // The stored size includes the header, so a 100-byte JSON gives 4196.
            _shareMem.Allocate(buffer.Length + _headLength);
            _shareMem.Write(_offsetBuffSize, buffer.Length + _headLength);

            _shareMem.Write(_offsetProgress, 0);
            _shareMem.Write(_offsetStatus, 3);
            _shareMem.Write(_offsetTotalSize, 0);
            
            _shareMem.Write(_offsetDataBuff, buffer);
        }

        ~CVMDiskCoreProgram()
        {
            
        }

        public int GetProgress()
        {
            int nProgress = 0;

            if (_shareMem != null)
            {
                _shareMem.Read(_offsetProgress, ref nProgress);
            }

            return nProgress;
        }

        public int Startup()
        {
            ProcessStartInfo proInfo = new ProcessStartInfo();

            proInfo.WorkingDirectory = System.AppContext.BaseDirectory;
            proInfo.FileName = "VMDiskCore.exe";
            proInfo.Arguments = "-g " + _strGuid + " -vm " + QuoteArgument(_strVMName);

            proInfo.UseShellExecute = false;
            proInfo.CreateNoWindow = true;
            
            using (Process pro = Process.Start(proInfo))
            {
                // This blocks the caller until the child exits, so progress has to be polled from
                // another thread.
                pro.WaitForExit();

                return pro.ExitCode;
            }
        }

        /// <summary>
        /// Backslashes stay literal unless they come before a quote. Before a quote they are
        /// doubled and one escaping backslash is added. At the end they are doubled so the closing
        /// quote stays unescaped. For example, a\"b becomes "a\\\"b", and null or empty gives "".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg == null)
            {
                arg = "";
            }

            if (arg.Length > 0 && arg.IndexOfAny(new char[] { ' ', '\t', '\n', '\v', '"' }) < 0)
            {
                return arg;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append('"');
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }

                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        public int Stopped()
        {
            // Sets the status word to 5 and does not wait for the child.
            _shareMem.Write(_offsetStatus, 5);
            return 0;
        }

        public bool IsFail()
        {
            int nStatus = 0;
            _shareMem.Read(_offsetStatus, ref nStatus);
            bool bRes = true;

            // Only status 4 returns false. Any other value, including the initial 3, returns true.
            if (nStatus == 4)
            {
                bRes = false;
            }

            return bRes;
        }

        public ulong GetTotalSize()
        {
            ulong nRet = 0;
             // When IsFail returns true, this returns 0.
             if(!IsFail() && _shareMem != null)
            {
                _shareMem.Read(_offsetTotalSize, ref nRet);
            }

            return nRet;
        }
    }
}
