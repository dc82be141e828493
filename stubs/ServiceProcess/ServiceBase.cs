// Stand-in for the Windows service host as System.ServiceProcess.ServiceBase reaches it: Run
// starts each service (OnStart), waits until the process gets SIGTERM or Ctrl+C (SIGINT), then
// stops them (OnStop) and returns.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.ServiceProcess
{
    public class ServiceBase : Component
    {
        public string ServiceName { get; set; }

        protected virtual void OnStart(string[] args) { }

        protected virtual void OnStop() { }

        public static void Run(ServiceBase[] services)
        {
            using var stop = new ManualResetEventSlim();
            Action<PosixSignalContext> handler = ctx => { ctx.Cancel = true; stop.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, handler);
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, handler);
            foreach (var service in services)
                service.OnStart(new string[0]);
            stop.Wait();
            foreach (var service in services)
                service.OnStop();
        }
    }
}
