/*
 * Runs a Windows service and supplies the pieces it uses: an RPC handler that forwards Hyper-V
 * backup, restore, detail and relocation requests to two proxy generations, a family of task lock
 * classes, and the installer that registers the service. Each lock class keeps its semaphore and
 * wait queue in static fields, so those slots are shared by all instances of that class rather
 * than held per instance. Each lock instance also holds one task ID and the caller's task status
 * table. Main attaches process-wide exception handlers before handing control to ServiceBase.Run.
 */
using System;
using System.Configuration.Install;
using System.IO;
using System.ComponentModel;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.Mail;
using System.Threading;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Runtime.CompilerServices;

using RPC.CMN;
using RPC.VM;
using RPC.MSG;

using WELBELOR.HyperVClient;
using Hyper_V = WELBELOR.HyperVClient.V2;

using CSharpRPC;
using Thrift.Server;
using Thrift.Transport;
using Thrift.Protocol;
using Thrift.Processor;
using Thrift;

namespace UtilService
{
    public class OSVersionChecker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsWindowsServer2012OrLater()
        {
            // Returns true on every call, so the flag CATLockV2 caches from it is always true.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsWindowsServer()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsServerByProductType()
        {
            return true;
        }
    }

    public class CATLockV1
    {
        /// <summary>
        /// Static, so one lock object is shared by every CATLockV1 instance in the process.
        /// </summary>
        private static readonly Object m_lockObject = new Object();
        /// <summary>
        /// The caller's task status table, keyed by task ID.
        /// </summary>
        private Dictionary<int, emTaskStat> m_hashTaskStatus;
        private bool m_lockTaken;
        private int m_iTaskID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CATLockV1(int iTaskID, ref Dictionary<int, emTaskStat> hashTaskStatus)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unlock()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCancel()
        {
            return true;
        }
    }

    public class CATLockV2
    {
        /// <summary>
        /// Created with one slot, then replaced by the static constructor, because field
        /// initializers run before the static constructor body.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Evaluated once, when the type is first initialized.
        /// </summary>
        private static bool _isWindowsServer2012OrLater = OSVersionChecker.IsWindowsServer2012OrLater();
        private Dictionary<int, emTaskStat> _hashTaskStatus;
        private bool _lockTaken;
        private int _taskID;

        /// <summary>
        /// Win32 INI reader: it copies the value, or the default when the key is absent, into the
        /// buffer, up to nSize characters.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CATLockV2()
        {
            var semaphoreCount = 1;

            // A relative path, resolved against the process's current directory. If no file is
            // found there, the count stays at 1.
            var iniFilePath = "CATService.ini";
            if (File.Exists(iniFilePath))
            {
                var sb = new StringBuilder(260);
                // A missing section or key yields the default "1". For example, SemaphoreCount=3
                // gives a SemaphoreSlim(3), which admits three holders at once.
                GetPrivateProfileString("System", "SemaphoreCount", "1", sb, 260, iniFilePath);
                // Non-numeric text makes int.Parse throw FormatException. Because this runs in a
                // static constructor, the first use of CATLockV2 then fails with
                // TypeInitializationException. A value of 0 creates a semaphore with no free slot,
                // and a negative value makes SemaphoreSlim throw ArgumentOutOfRangeException.
                semaphoreCount = int.Parse(sb.ToString());
            }

            _semaphore = new SemaphoreSlim(semaphoreCount);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public CATLockV2(int iTaskID, ref Dictionary<int, emTaskStat> hashTaskStatus)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unlock()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseLock()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCancel()
        {
            return true;
        }
    }

    public class CATLockV3
    {
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Static like the semaphore, so all CATLockV3 instances share this queue.
        /// </summary>
        private static readonly ConcurrentQueue<TaskCompletionSource<bool>> _queue = new ConcurrentQueue<TaskCompletionSource<bool>>();
        private static bool _isWindowsServer2012OrLater = false;
        private Dictionary<int, emTaskStat> _status;
        private bool _lockTaken;
        private int _taskID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CATLockV3(int taskID, ref Dictionary<int, emTaskStat> status)
        {
            // Only an existing entry is overwritten. Without this guard the indexer would insert a
            // new entry for an unknown task ID.
            if (status.ContainsKey(taskID))
            {
                status[taskID] = emTaskStat.RESTORE_LOCK;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unlock()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> AcquireLock()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseLock()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCancel()
        {
            return true;
        }
    }

    public class CATLockV4
    {
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        private static readonly ConcurrentQueue<TaskCompletionSource<bool>> _queue = new ConcurrentQueue<TaskCompletionSource<bool>>();
        private static bool _isWindowsServer2012OrLater = false;
        private Dictionary<int, emTaskStat> _status;
        private bool _lockTaken;
        private int _taskID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CATLockV4(int taskID, ref Dictionary<int, emTaskStat> status)
        {
            // Same guard as in CATLockV3: unknown task IDs are not added to the table.
            if (status.ContainsKey(taskID))
            {
                status[taskID] = emTaskStat.RESTORE_LOCK;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unlock()
        {
            // Unlock does nothing beyond delegating to ReleaseLock.
            ReleaseLock();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> AcquireLock()
        {

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseLock()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCancel()
        {
            return true;
        }
    }

    class EmailHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmailHandler()
        {

        }
    }

    /// <summary>
    /// Serves the RPC interface. Each call forwards to the first-generation Proxy or the V2
    /// Hyper_V.Proxy and passes that proxy's integer status code back unchanged.
    /// </summary>
    class HyperVHandler : RpcHyperVOperator.Iface, RpcHyperVOperator.ISync
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyperVHandler()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VMCenter GetVCenter(MsgAddVCenter addMsg)
        {
            return Proxy.GetVCenter(addMsg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseGetVMDetail GetVMDetail(MsgGetVMDetailFromVHost theVM)
        {
            // Item1 carries the error code and Item2 the detail response, which may be null.
            Tuple<int, ResponseGetVMDetail> res = Proxy.GetVmDetail(theVM);
            // When the proxy returns no response, the error code is wrapped in an otherwise empty
            // response. For example, (5, null) yields a response whose Header.IError is 5.
            return res.Item2 ?? new ResponseGetVMDetail() { Header = new RpcHeader() { IError = res.Item1 } };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int BackupExec(int iTaskID, VMBackupExecParam execParam)
        {
            return Proxy.BackupExec(iTaskID, execParam);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RestoreExec(int iTaskID, VMRestoreExecParam execParam)
        {
            // Restore requests map to the proxy's RecoveryExec.
            return Proxy.RecoveryExec(iTaskID, execParam);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetTaskStat(int iTaskID, int iStat)
        {
            return Proxy.SetTaskStatus(iTaskID, iStat);
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int BackupExecV2(int iTaskID, VMBackupExecParamV2 execParam)
        {
            // The V2 parameter types are routed to the V2 proxy; the first-generation proxy is not
            // involved.
            return Hyper_V.Proxy.BackupExec(iTaskID, execParam);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RestoreExecV2(int iTaskID, VMRestoreExecParamV2 execParam)
        {
            return Hyper_V.Proxy.RecoveryExec(iTaskID, execParam);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FastRestoreExec(int iTaskID, VMFastRestoreExecParam exeParam)
        {
            // Answers EXEC_OK without contacting either proxy.
            return (int)emErrCode.EXEC_OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RelocateVMachine(int iTaskID, VMRelocateExecParam exeParam)
        {
            // Relocation maps to the proxy's MigrateVMachine.
            return Proxy.MigrateVMachine(iTaskID, exeParam);
        }
    }

    static class Program
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main()
        {
            // Attached before Run so that exceptions on any thread during the service's lifetime
            // reach the handlers. UnobservedTaskException fires when a faulted task whose
            // exception was never observed is finalized.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            try
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] { new Service() };
                ServiceBase.Run(ServicesToRun);
            }
            catch (Exception e)
            {
                // Catches only exceptions that escape service construction or ServiceBase.Run.
                // Interpolation logs the full ToString text, including the stack trace, and Main
                // then returns.
                WriteLog($"{e}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteLog(string msg)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
        }
    }

    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil discover and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstall;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, not on the finalizer path. The
            // null check is needed because InitializeComponent never assigns it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Visual Studio에서 생성한 코드

        /// <summary>
        /// LocalSystem needs no credentials, so Username and Password are null. Automatic start
        /// launches the service at boot. Both installers are added so that one install pass
        /// registers the account settings and the service together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstall = new System.ServiceProcess.ServiceInstaller();

            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Username = null;
            this.serviceProcessInstaller.Password = null;

            this.serviceInstall.DisplayName = "Pub_SafeSH_Util_Service";
            this.serviceInstall.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.serviceInstall.ServiceName = "Pub_SafeSH_Util_Service";
            this.serviceInstall.Description = "It helps to run DistributorService";

            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                this.serviceProcessInstaller,
                this.serviceInstall});
        }

        #endregion
    }
}
