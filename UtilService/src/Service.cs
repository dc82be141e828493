using System.ServiceProcess;
using System.Threading;
using RPC.VM;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;

namespace UtilService
{
    /// <summary>
    /// The agent service: serves RpcHyperVOperator to the backup console on TCP 9078 (framed
    /// transport, binary protocol, multiplexed) from OnStart until OnStop.
    /// </summary>
    public class Service : ServiceBase
    {
        private TThreadedServer server;
        private Thread serving;

        protected override void OnStart(string[] args)
        {
            TMultiplexedProcessor processor = new TMultiplexedProcessor();
            processor.RegisterProcessor("RpcHyperVOperator", new RpcHyperVOperator.Processor(new HyperVHandler()));
            server = new TThreadedServer(processor, new TServerSocket(9078), new TFramedTransport.Factory(), new TBinaryProtocol.Factory());
            serving = new Thread(server.Serve);
            serving.Start();
        }

        protected override void OnStop()
        {
            server.Stop();
            serving.Join();
        }
    }
}
