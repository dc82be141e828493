/*
 * Drives a hidden cmd.exe over redirected standard input to enable PowerShell remoting and WinRM,
 * then restarts the related services. Start runs Scan on a new thread. Scan writes commands to the
 * shell one at a time, and stdout and stderr lines come back asynchronously through
 * Pipe_OutputDataReceived, which prints them. The fixed sleeps give queued commands time to run,
 * since the shell executes them in order. A temp file listing the listener settings decides
 * whether an HTTP listener is created, after which the shell is killed and the services restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace TelviTec
{
    class RemotingConfigurator
    {
        /// <summary>
        /// The one shell process, shared by Scan, the output handler and Close.
        /// </summary>
        private Process Pipe = new Process();
        private Thread Target, TargetScan;
        /// <summary>
        /// Kills the shell; any exception, such as the process having already exited, is swallowed.
        /// </summary>
        internal void Close()
        {
            try
            {
                if (Target != null)
                {
                    Target.Abort();
                }
                Pipe.Kill();
            }
            catch { }
        }
        delegate void AppendTextHandler(string t);
        /// <summary>
        /// Blank lines and lines ending in "&gt;" (bare prompts) are dropped. When "&gt;" appears
        /// after position 0, text is kept from the first "&gt;", and anything from a later
        /// "&gt;&gt;" onward is cut. So "C:\work&gt;winrm enumerate winrm/config/Listener
        /// &gt;&gt;C:\t\wsman.txt" becomes "&gt;winrm enumerate winrm/config/Listener " and gets
        /// three leading spaces. Other lines get seven. Output and error lines share this handler
        /// and arrive on other threads.
        /// </summary>
        private void Pipe_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null || string.IsNullOrEmpty(e.Data))
            {
                return;
            }
            if (e.Data.EndsWith(">"))
                return;
            string data = e.Data;
            if ((e.Data.IndexOf(">") > 0))
            {
                data = e.Data.Substring(e.Data.IndexOf(">"));
            }
            if ((data.IndexOf(">>") > 0))
            {
                data = data.Substring(0, data.IndexOf(">>"));
            }
            if (data.StartsWith(">"))
            {
                AppendTextFull("   " + data);
            }
            else
            {
                AppendTextFull("       " + data);
            }
        }
        private void AppendTextFull(string t)
        {
            Console.WriteLine(t);
        }

        internal void Start()
        {
            // A new Thread is a foreground thread, so the process stays alive until Scan returns.
            TargetScan = new Thread(Scan);
            TargetScan.Start();
        }
        private void Scan()
        {
            Pipe.StartInfo.FileName = "cmd.exe";
            // With /K, cmd keeps running, so each line written to standard input becomes the next
            // command in the same shell.
            Pipe.StartInfo.Arguments = "/K";
            Pipe.StartInfo.CreateNoWindow = true;
            Pipe.StartInfo.UseShellExecute = false;
            Pipe.StartInfo.RedirectStandardError = true;
            Pipe.StartInfo.RedirectStandardInput = true;
            Pipe.StartInfo.RedirectStandardOutput = true;
            Pipe.OutputDataReceived += Pipe_OutputDataReceived;
            Pipe.ErrorDataReceived += Pipe_OutputDataReceived;
            Pipe.Start();
            // AutoFlush sends each command at once instead of holding it in the writer's buffer.
            Pipe.StandardInput.AutoFlush = true;
            // Asynchronous reading can begin only after Start; the handlers are attached before
            // it.
            Pipe.BeginOutputReadLine();
            Pipe.BeginErrorReadLine();
            Pipe.StandardInput.WriteLine("powershell Enable-PSRemoting -Force");
            Thread.Sleep(2000);
            Console.WriteLine("");
            Pipe.StandardInput.WriteLine("powershell winrm quickconfig");
            // Answers quickconfig's confirmation prompt.
            Pipe.StandardInput.WriteLine("y");
            Thread.Sleep(2000);
            // GetTempPath ends with a separator, so Replace collapses the doubled one: "C:\T\"
            // plus "\wsman.txt" gives "C:\T\\wsman.txt", which becomes "C:\T\wsman.txt".
            string file = (Path.GetTempPath() + "\\wsman.txt").Replace("\\\\", "\\");
            try
            {
                // The enumerate command appends with >>, so an existing file is removed first; a
                // failure to delete is ignored.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch { }
            Console.WriteLine("");
            Pipe.StandardInput.WriteLine("powershell test-wsman localhost");
            Thread.Sleep(2000);
            Console.WriteLine("");
            Pipe.StandardInput.WriteLine("winrm enumerate winrm/config/Listener >>" + file);
            Thread.Sleep(3000);

            // The file is read after a fixed wait. If the command has not written it by then, the
            // listener check and the file delete are skipped.
            if (File.Exists(file))
            {
                var lines = File.ReadAllLines(file);
                bool create = true;
                if (lines.Length > 0)
                {
                    // The first line containing ListeningOn is split on '='. If the part after the
                    // first '=' is non-empty and lacks "null", create becomes false. "ListeningOn
                    // = null" keeps it true, and so does a file with lines but no ListeningOn.
                    var listeningline = lines.ToList().Find(c => { return c.IndexOf("ListeningOn") >= 0; });
                    if (listeningline != null)
                    {
                        var ips = listeningline.Split(new char[] { '=' });
                        if (ips.Length > 1)
                        {
                            if (!string.IsNullOrEmpty(ips[1]) && ips[1].IndexOf("null") < 0)
                            {
                                create = false;
                            }
                        }
                    }
                    if (create)
                    {
                        Console.WriteLine("");
                        // Creates an HTTP listener on all addresses, then repeats the
                        // Enable-PSRemoting and quickconfig steps from above.
                        Pipe.StandardInput.WriteLine("winrm create winrm/config/listener?Address=*+Transport=HTTP");
                        Thread.Sleep(2000);
                        Console.WriteLine("");
                        Pipe.StandardInput.WriteLine("powershell Enable-PSRemoting -Force");
                        Thread.Sleep(2000);
                        Console.WriteLine("");
                        Pipe.StandardInput.WriteLine("powershell winrm quickconfig");
                        Pipe.StandardInput.WriteLine("y");
                    }
                }
                File.Delete(file);
            }
            // This wait lets the queued commands finish before the shell is killed and closed.
            Thread.Sleep(10 * 1000);
            // Close kills the shell, and Pipe.Close then releases the process resources; any
            // command still running is cut off.
            Close();
            Pipe.Close();
            Console.WriteLine("");
            Console.WriteLine("Restart Service...");
            RestartService();
            Console.WriteLine("Press any key to continue..");
            // ReadLine returns only when Enter is pressed.
            Console.ReadLine();
        }

        /// <summary>
        /// Works in two passes. The first pass stops running services, except vmms, which is only
        /// started when stopped. The second pass starts anything that is stopped or stopping (once it
        /// has stopped), so winmgmt and WinRM come back up with the new settings.
        /// </summary>
        private void RestartService()
        {
            string[] servicenames = { "winmgmt", "WinRM", "vmms" };
            foreach (string servicename in servicenames)
            {
                try
                {
                    ServiceController sc = new ServiceController(servicename);
                    sc.Refresh();
                    if (sc.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        sc.Start();
                    }
                    else if (sc.Status.Equals(ServiceControllerStatus.Running))
                    {
                        if (servicename != "vmms")
                        {
                            sc.Stop();
                        }
                    }
                    // Gives each stop or start two seconds before the next service is handled.
                    Thread.Sleep(2000);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(servicename + ":" + ex.Message);
                }
            }
            Thread.Sleep(2000);
            foreach (string servicename in servicenames)
            {
                try
                {
                    ServiceController sc = new ServiceController(servicename);
                    sc.Refresh();
                    if (sc.Status.Equals(ServiceControllerStatus.Stopped) || sc.Status.Equals(ServiceControllerStatus.StopPending))
                    {
                        // A service that is still stopping is waited on for up to 30 seconds; a
                        // timeout throws and is reported by the catch below.
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                        sc.Start();
                        sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        Console.WriteLine("    " + servicename + "->status:" + ServiceControllerStatus.Running.ToString());
                        Thread.Sleep(2000);
                    }
                    else if (sc.Status.Equals(ServiceControllerStatus.Running))
                    {
                        Console.WriteLine("    " + servicename + "->status:" + ServiceControllerStatus.Running.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // The match is on message text, so any error naming vmms, such as for a
                    // service that is not installed, gets the Hyper-V hint.
                    if (ex.Message.IndexOf("vmms") >= 0)
                    {
                        Console.WriteLine(ex.Message + " Please check whether the Hyper-V service is installed locally");
                    }
                    else
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

    }
}
