// Stand-in for the synchronous Apache Thrift C# library (0.9.x API): transports, the multiplexed
// processor and the threaded server. Sockets, framing and the server loop are the served
// ApacheThrift package's (alias AT); these types only wait for it.
extern alias AT;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using ATT = AT::Thrift.Transport;

namespace Thrift.Transport
{
    public class TTransportException : Exception
    {
        public enum ExceptionType { Unknown, NotOpen, AlreadyOpen, TimedOut, EndOfFile, Interrupted }

        public TTransportException(ExceptionType type, string message) : base(message)
        {
            Type = type;
        }

        public ExceptionType Type { get; }
    }

    /// <summary>
    /// Unlike Thrift 0.9, where TTransport is abstract and declares Read and Write, this class is
    /// concrete and has neither Read nor Write. Its constructor is internal, so each instance only
    /// wraps a transport of the package.
    /// </summary>
    public class TTransport : IDisposable
    {
        internal readonly ATT.TTransport Inner;

        internal TTransport(ATT.TTransport inner)
        {
            Inner = inner;
        }

        public bool IsOpen { get { return Inner.IsOpen; } }
        public void Open() { Sync.Run(() => Inner.OpenAsync(default)); }
        public void Close() { Inner.Close(); }
        public void Flush() { Sync.Run(() => Inner.FlushAsync(default)); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class TSocket : TTransport
    {
        public TSocket(string host, int port) : base(new ATT.Client.TSocketTransport(host, port, false, new AT::Thrift.TConfiguration()))
        {
        }
    }

    public class TFramedTransport : TTransport
    {
        public TFramedTransport(TTransport transport) : base(new ATT.TFramedTransport(transport.Inner))
        {
        }

        public class Factory : TTransportFactory
        {
            public Factory() : base(new ATT.TFramedTransport.Factory())
            {
            }
        }
    }

    /// <summary>Bytes in memory: what is written can be taken out with GetBuffer and read back.</summary>
    public class TMemoryBuffer : TTransport
    {
        public TMemoryBuffer() : base(new ATT.Client.TMemoryBufferTransport(new AT::Thrift.TConfiguration()))
        {
        }

        public TMemoryBuffer(byte[] buf) : base(new ATT.Client.TMemoryBufferTransport(buf, new AT::Thrift.TConfiguration()))
        {
        }

        public byte[] GetBuffer() { return ((ATT.Client.TMemoryBufferTransport)Inner).GetBuffer(); }
    }

    public abstract class TTransportFactory
    {
        internal readonly ATT.TTransportFactory Inner;

        internal TTransportFactory(ATT.TTransportFactory inner)
        {
            Inner = inner;
        }
    }

    public abstract class TServerTransport
    {
        internal readonly ATT.TServerTransport Inner;

        internal TServerTransport(ATT.TServerTransport inner)
        {
            Inner = inner;
        }
    }

    public class TServerSocket : TServerTransport
    {
        public TServerSocket(int port) : base(new ATT.Server.TServerSocketTransport(port, new AT::Thrift.TConfiguration()))
        {
        }

        public TServerSocket(TcpListener listener) : base(new ATT.Server.TServerSocketTransport(listener, new AT::Thrift.TConfiguration()))
        {
        }
    }
}

namespace Thrift.Processor
{
    /// <summary>Hands each call to the processor registered under the service name it carries.</summary>
    public class TMultiplexedProcessor : TProcessor
    {
        internal readonly AT::Thrift.Processor.TMultiplexedProcessor Inner = new AT::Thrift.Processor.TMultiplexedProcessor();

        public void RegisterProcessor(string serviceName, TProcessor processor)
        {
            Inner.RegisterProcessor(serviceName, AsyncProcessor.Of(processor));
        }

        public bool Process(TProtocol iprot, TProtocol oprot)
        {
            return Sync.Run(() => new ValueTask<bool>(Inner.ProcessAsync(iprot.Inner, oprot.Inner)));
        }
    }

    /// <summary>Lets the package's server and multiplexer run a blocking processor.</summary>
    class AsyncProcessor : AT::Thrift.Processor.ITAsyncProcessor
    {
        readonly TProcessor processor;

        AsyncProcessor(TProcessor processor)
        {
            this.processor = processor;
        }

        internal static AT::Thrift.Processor.ITAsyncProcessor Of(TProcessor processor)
        {
            var multiplexed = processor as TMultiplexedProcessor;
            return multiplexed != null ? (AT::Thrift.Processor.ITAsyncProcessor)multiplexed.Inner : new AsyncProcessor(processor);
        }

        public Task<bool> ProcessAsync(AT::Thrift.Protocol.TProtocol iprot, AT::Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
        {
            try
            {
                return Task.FromResult(processor.Process(new TProtocol(iprot), new TProtocol(oprot)));
            }
            catch (Thrift.Transport.TTransportException)
            {
                // The client went away: the server closes this connection.
                return Task.FromResult(false);
            }
        }
    }
}

namespace Thrift.Server
{
    /// <summary>Serves each client on its own pool thread until Stop.</summary>
    public class TThreadedServer
    {
        readonly AT::Thrift.Server.TServer server;
        readonly CancellationTokenSource stop = new CancellationTokenSource();

        public TThreadedServer(TProcessor processor, Thrift.Transport.TServerTransport serverTransport,
            Thrift.Transport.TTransportFactory transportFactory, TProtocolFactory protocolFactory)
        {
            // Clients are served on thread-pool threads by the package's async server. Thrift
            // 0.9's TThreadedServer instead starts a dedicated thread for each client.
            server = new AT::Thrift.Server.TThreadPoolAsyncServer(Thrift.Processor.AsyncProcessor.Of(processor),
                serverTransport.Inner, transportFactory.Inner, protocolFactory.Inner);
        }

        /// <summary>Blocks until Stop is called.</summary>
        public void Serve()
        {
            try { server.ServeAsync(stop.Token).GetAwaiter().GetResult(); }
            catch (OperationCanceledException) { }
        }

        public void Stop()
        {
            stop.Cancel();
            server.Stop();
        }
    }
}
