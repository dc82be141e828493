using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CSharpRPC;
using RPC.CMN;
using RPC.MSG;
using RPC.TASK;
using RPC.VM;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

namespace Tests
{
    /// <summary>The console stand-in as a process: `BackupConsole listen PORT`, its output kept line by line.</summary>
    sealed class ConsoleProcess : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Written by the output-reader thread and read by the test thread, so every access,
        /// including the tests' own asserts, locks on this list.
        /// </summary>
        public readonly List<string> Lines = new List<string>();

        public ConsoleProcess(int port)
        {
            process = Process.Start(new ProcessStartInfo("dotnet", $"BackupConsole.dll listen {port}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            // Each received line is appended in arrival order, so an index returned by WaitFor can
            // later be used to slice Lines.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) { lock (Lines) { Lines.Add(e.Data); } } };
            process.BeginOutputReadLine();
            // The constructor returns only after this exact line appears, so no test sends a
            // report before the console accepts connections.
            WaitFor("listening on localhost:" + port);
        }

        /// <summary>A free port that fits the callback's short port number.</summary>
        public static int FreePort()
        {
            // Starting points fall in 20000 to 29999 and each failed bind tries the next port, so
            // the result normally stays below 32767 and the (short) casts in the tests keep it
            // positive.
            for (int port = 20000 + Random.Shared.Next(10000); ; port++)
            {
                try
                {
                    // A port counts as free if a loopback listener can bind it; the listener is
                    // stopped at once so the console can bind the same port.
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>Waits until the console has printed this exact line; returns its index.</summary>
        public int WaitFor(string line)
        {
            // Polls 200 times at 50 ms, about 10 seconds in all, matching the whole line rather
            // than a substring.
            for (int i = 0; i < 200; i++)
            {
                lock (Lines)
                {
                    int at = Lines.IndexOf(line);
                    if (at >= 0)
                        return at;
                }
                Thread.Sleep(50);
            }
            // The timeout message dumps everything printed so far, read under the lock, to show
            // which report went missing or how it was worded.
            lock (Lines)
            {
                throw new Xunit.Sdk.XunitException("the console did not print: " + line + "\nit printed:\n" + string.Join("\n", Lines));
            }
        }

        public void Dispose()
        {
            // Killing and then waiting ensures the port and the process are released before the
            // next ConsoleProcess starts on the same port.
            process.Kill();
            process.WaitForExit();
        }
    }

    public class RpcCallbackTests
    {
        [Fact]
        public void EveryReportReachesTheConsoleAndAReportAfterItRestartsReconnects()
        {
            int port = ConsoleProcess.FreePort();
            // The callback is created before any console is running; the first reports are sent
            // only after the console prints its listening line.
            var callBack = new TaskCallBack("localhost", (short)port);
            using (var console = new ConsoleProcess(port))
            {
                callBack.SetTaskStat(7, emTaskStat.emTASK_STAT_RUN);
                callBack.SetTaskItemStat(7, "vm-1", emTaskStat.emTASK_STAT_RUN);
                callBack.SetTaskTotalSize(7, 100);
                callBack.SetTaskItemTotalSize(7, "vm-1", 5368709120);
                callBack.SetTaskCompletedSize(7, 40);
                // The console prints this report as SetTaskItemCompletedSize with the item uuid
                // and size=60.
                callBack.SetTaskActionProgressAndItemCompleted(7, "vm-1", 60);
                callBack.SetTaskResult(7, emTaskResult.emTASK_RESULT_FAIL, 4054);
                callBack.SetTaskItemResult(7, "vm-1", emTaskResult.emTASK_RESULT_SUCCESS, 0, "success");
                callBack.SetTaskAction(7, 3);
                callBack.SetTaskItemAction(7, 2, 5, emStatus.StatusRunning, 0);
                callBack.SetTaskItemBackupDetail(7, new VMBackupMachineDetail()
                {
                    StrUuid = "vm-1",
                    StrName = "web",
                    ListDisks = new List<VMDisk>() { new VMDisk() { StrUuid = "d-1", StrName = "web.vhdx", StrStoragePath = "\\vms\\web", LlSizeReal = 42 } }
                });
                // The console prints this report as SetTaskItemBackupMode.
                callBack.SetTaskItemRealBackupMode(7, "vm-1", 1);

                // Each expected line is searched for anywhere in the output, so this block checks
                // that every report arrived with the expected text, not the order of arrival.
                console.WaitFor("SetTaskStat task=7 stat=emTASK_STAT_RUN");
                console.WaitFor("SetTaskItemStat task=7 uuid=vm-1 stat=emTASK_STAT_RUN");
                console.WaitFor("SetTaskTotalSize task=7 size=100");
                console.WaitFor("SetTaskItemTotalSize task=7 uuid=vm-1 size=5368709120");
                console.WaitFor("SetTaskCompletedSize task=7 size=40");
                console.WaitFor("SetTaskItemCompletedSize task=7 uuid=vm-1 size=60");
                // The result report with no message ends in "message=" with nothing after it.
                console.WaitFor("SetTaskResult task=7 result=emTASK_RESULT_FAIL error=4054 message=");
                console.WaitFor("SetTaskItemResult task=7 uuid=vm-1 result=emTASK_RESULT_SUCCESS error=0 message=success");
                console.WaitFor("SetTaskAction task=7 action=3");
                console.WaitFor("SetTaskItemAction task=7 device=2 action=5 status=StatusRunning progress=0 error=0");
                // The disk list appears in the Thrift struct's text form, with the backslashes of
                // the storage path kept as sent.
                console.WaitFor("SetTaskItemBackupDetail task=7 uuid=vm-1 name=web disks=[VMDisk(StrUuid: d-1, StrName: web.vhdx, StrStoragePath: \\vms\\web, LlSizeReal: 42)]");
                console.WaitFor("SetTaskItemBackupMode task=7 uuid=vm-1 mode=1");
            }

            // The console is down: reports are dropped, and nothing reaches the caller.
            callBack.SetTaskCompletedSize(7, 70);
            callBack.SetTaskCompletedSize(7, 80);
            // Timing starts when the first console has exited and the 70 and 80 reports have been
            // sent.
            Stopwatch down = Stopwatch.StartNew();
            using (var console = new ConsoleProcess(port))
            {
                // Sleeps only for what remains of 8.5 seconds after the console went down; for
                // example, if starting the second console took 1.2 s, the sleep is 7.3 s.
                Thread.Sleep(TimeSpan.FromMilliseconds(Math.Max(0, 8500 - down.ElapsedMilliseconds)));
                callBack.SetTaskCompletedSize(7, 90);
                console.WaitFor("SetTaskCompletedSize task=7 size=90");
                lock (console.Lines)
                {
                    // Proves the reports sent while the console was down were not queued and
                    // delivered once it came back.
                    Assert.DoesNotContain(console.Lines, l => l.Contains("size=70") || l.Contains("size=80"));
                }
            }
        }

        [Fact]
        public void ActionProgressSwitchesActionsAndStopsAfterCancel()
        {
            int port = ConsoleProcess.FreePort();
            using (var console = new ConsoleProcess(port))
            {
                // The action callback starts on task 9 with action 1; every progress report below
                // is printed as SetTaskItemAction with device 0.
                var action = new TaskActionCallBack("localhost", (short)port, 9, (emVMTaskAction)1);
                action.SetTaskActionProgress(30);
                // Passing a new action first makes the console print action 1 as StatusFinnish at
                // 100, then action 2 at 10.
                action.SetTaskActionProgress((emVMTaskAction)2, 10);
                action.SetTaskActionProgress((emVMTaskAction)2, 20);
                // Cancelling prints the current action, 2, as StatusCancel at 100.
                action.SetTaskActionCanceled();
                // Progress after the cancel must print nothing: the expected list has no line with
                // progress=50.
                action.SetTaskActionProgress(50);
                action.SetTaskStat(9, emTaskStat.emTASK_STAT_EXIT);

                int end = console.WaitFor("SetTaskStat task=9 stat=emTASK_STAT_EXIT");
                lock (console.Lines)
                {
                    // Lines[0] is the listening line and the EXIT line sits at index end, so this
                    // takes exactly the lines printed between them, in order.
                    Assert.Equal(new[]
                    {
                        "SetTaskItemAction task=9 device=0 action=1 status=StatusRunning progress=30 error=0",
                        "SetTaskItemAction task=9 device=0 action=1 status=StatusFinnish progress=100 error=0",
                        "SetTaskItemAction task=9 device=0 action=2 status=StatusRunning progress=10 error=0",
                        "SetTaskItemAction task=9 device=0 action=2 status=StatusRunning progress=20 error=0",
                        "SetTaskItemAction task=9 device=0 action=2 status=StatusCancel progress=100 error=0",
                    }, console.Lines.Skip(1).Take(end - 1));
                }
            }
        }

        [Fact]
        public void AMethodTheServiceLacksGetsUnknownMethod()
        {
            int port = ConsoleProcess.FreePort();
            using (var console = new ConsoleProcess(port))
            using (var transport = new TFramedTransport(new TSocket("localhost", port)))
            {
                transport.Open();
                // The operator client talks to the console's multiplexed service named
                // RpcTaskCallBackVM, which answers calls it does not implement with an application
                // error.
                var client = new RpcHyperVOperator.Client(new TMultiplexedProtocol(new TBinaryProtocol(transport), "RpcTaskCallBackVM"));
                var error = Assert.Throws<TApplicationException>(() => client.GetVCenter(new MsgAddVCenter() { StrIP = "localhost" }));
                Assert.Equal(TApplicationException.ExceptionType.UnknownMethod, error.Type);
                // The connection stays usable after the error.
                Assert.Throws<TApplicationException>(() => client.BackupExec(1, new VMBackupExecParam()));
            }
        }
    }

    public class RpcStructTests
    {
        /// <summary>Sets every property to a value other than its default, lists to two items.</summary>
        static T Filled<T>(int seed = 1) where T : new()
        {
            return (T)Fill(typeof(T), ref seed);
        }

        /// <summary>
        /// Recursive filler: seed is passed by ref so each call bumps it, and every leaf in the
        /// object graph gets a distinct value.
        /// </summary>
        static object Fill(Type type, ref int seed)
        {
            seed++;
            if (type == typeof(string)) return "s" + seed;
            if (type == typeof(int)) return seed;
            // Multiplying by 10^10 gives a value outside the int range, so a long field carried as
            // 32 bits would not compare equal; seed 5 gives 50000000000.
            if (type == typeof(long)) return seed * 10000000000L;
            if (type == typeof(bool)) return true;
            // A list gets two elements of its generic argument type, each filled with its own seed
            // values.
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                list.Add(Fill(type.GetGenericArguments()[0], ref seed));
                list.Add(Fill(type.GetGenericArguments()[0], ref seed));
                return list;
            }
            // Any other type is created with its default constructor, and each writable property
            // is filled recursively. For example, Filled<T>() with seed 1 gives the object itself
            // seed 2, so the first leaf it fills gets 3, as "s3" or 3.
            object value = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties().Where(p => p.CanWrite))
                p.SetValue(value, Fill(p.PropertyType, ref seed));
            return value;
        }

        /// <summary>
        /// Compares field by field rather than with Equals, and path names the first differing
        /// field, such as VMBackupExecParam.BackupVMs[1].DependePoint.StrBackupTime.
        /// </summary>
        static void AssertSame(object expected, object actual, string path)
        {
            if (expected is IList list)
            {
                var other = (IList)actual;
                Assert.True(other != null && list.Count == other.Count, path + " count");
                for (int i = 0; i < list.Count; i++)
                    AssertSame(list[i], other[i], path + "[" + i + "]");
            }
            else if (expected is TBase)
            {
                Assert.True(actual != null, path + " missing");
                foreach (var p in expected.GetType().GetProperties())
                    AssertSame(p.GetValue(expected), p.GetValue(actual), path + "." + p.Name);
            }
            else
            {
                // Leaves such as strings, numbers and bools are compared by value, with the path
                // and both values in the failure message.
                Assert.True(Equals(expected, actual), $"{path}: expected {expected}, read {actual}");
            }
        }

        /// <summary>
        /// Serializes the value with TBinaryProtocol into a memory buffer, then reads those bytes
        /// into a fresh instance.
        /// </summary>
        static T RoundTrip<T>(T value) where T : TBase, new()
        {
            var written = new TMemoryBuffer();
            value.Write(new TBinaryProtocol(written));
            T read = new T();
            read.Read(new TBinaryProtocol(new TMemoryBuffer(written.GetBuffer())));
            return read;
        }

        [Fact]
        public void RequestsTheServiceReceivesReadBackFieldByField()
        {
            var backup = Filled<VMBackupExecParam>();
            // Checks that the filler reached three levels deep, into the second list item's nested
            // struct, before the round trip is compared.
            Assert.NotNull(backup.BackupVMs[1].DependePoint.StrBackupTime);
            AssertSame(backup, RoundTrip(backup), "VMBackupExecParam");

            var restore = Filled<VMRestoreExecParam>();
            // Checks that lists nested inside list items were also filled with two entries.
            Assert.Equal(2, restore.ListVMs[0].PointList.Count);
            AssertSame(restore, RoundTrip(restore), "VMRestoreExecParam");

            var addHost = Filled<MsgAddVCenter>();
            AssertSame(addHost, RoundTrip(addHost), "MsgAddVCenter");

            var detail = Filled<MsgGetVMDetailFromVHost>();
            AssertSame(detail, RoundTrip(detail), "MsgGetVMDetailFromVHost");
        }
    }
}
