// Stand-in for the synchronous Apache Thrift C# library (0.9.x API): the protocol side. Each
// blocking member hands its work to the served ApacheThrift package (alias AT) and waits for it.
extern alias AT;
using System;
using System.Threading.Tasks;
using Thrift.Transport;
using ATP = AT::Thrift.Protocol;
using ATE = AT::Thrift.Protocol.Entities;

namespace Thrift
{
    public interface TProcessor
    {
        bool Process(Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot);
    }

    /// <summary>
    /// Derives straight from Exception, unlike the library's, which derives from TException, so a
    /// catch of TException does not take it.
    /// </summary>
    public class TApplicationException : Exception
    {
        /// <summary>
        /// Stops at InternalError, unlike the library's, which also names ProtocolError,
        /// InvalidTransform, InvalidProtocol and UnsupportedClientType; such a code met by Read is
        /// kept as an unnamed number.
        /// </summary>
        public enum ExceptionType { Unknown, UnknownMethod, InvalidMessageType, WrongMethodName, BadSequenceId, MissingResult, InternalError }

        public TApplicationException(ExceptionType type, string message) : base(message)
        {
            Type = type;
        }

        public ExceptionType Type { get; }

        public static TApplicationException Read(Thrift.Protocol.TProtocol iprot)
        {
            var x = Sync.Run(() => AT::Thrift.TApplicationException.ReadAsync(iprot.Inner, default));
            return new TApplicationException((ExceptionType)x.Type, x.Message);
        }

        public void Write(Thrift.Protocol.TProtocol oprot)
        {
            var x = new AT::Thrift.TApplicationException((AT::Thrift.TApplicationException.ExceptionType)Type, Message);
            Sync.Run(() => x.WriteAsync(oprot.Inner, default));
        }
    }

    /// <summary>
    /// Waits for a package call and turns its transport errors into this library's, so callers
    /// catch the type they name.
    /// </summary>
    static class Sync
    {
        internal static void Run(Func<Task> call)
        {
            try { call().GetAwaiter().GetResult(); }
            catch (AT::Thrift.Transport.TTransportException e) { throw Convert(e); }
        }

        internal static T Run<T>(Func<ValueTask<T>> call)
        {
            try { return call().GetAwaiter().GetResult(); }
            catch (AT::Thrift.Transport.TTransportException e) { throw Convert(e); }
        }

        static TTransportException Convert(AT::Thrift.Transport.TTransportException e)
        {
            return new TTransportException((TTransportException.ExceptionType)e.Type, e.Message);
        }
    }
}

namespace Thrift.Collections
{
    public class THashSet<T> : System.Collections.Generic.HashSet<T>
    {
    }
}

namespace Thrift.Protocol
{
    /// <summary>
    /// Names only these kinds, unlike the library, which also has Void, Byte, Double, I16, Map and
    /// Set; the casts here pass those values on as unnamed numbers.
    /// </summary>
    public enum TType : byte { Stop = 0, Bool = 2, I32 = 8, I64 = 10, String = 11, Struct = 12, List = 15 }

    /// <summary>
    /// Has no Oneway, unlike the library's.
    /// </summary>
    public enum TMessageType { Call = 1, Reply = 2, Exception = 3 }

    public struct TField
    {
        public TField(string name, TType type, short id) { Name = name; Type = type; ID = id; }
        public string Name { get; set; }
        public TType Type { get; set; }
        public short ID { get; set; }
    }

    public struct TStruct
    {
        public TStruct(string name) { Name = name; }
        public string Name { get; set; }
    }

    public struct TList
    {
        public TList(TType elementType, int count) { ElementType = elementType; Count = count; }
        public TType ElementType { get; set; }
        public int Count { get; set; }
    }

    public struct TMessage
    {
        public TMessage(string name, TMessageType type, int seqid) { Name = name; Type = type; SeqID = seqid; }
        public string Name { get; set; }
        public TMessageType Type { get; set; }
        public int SeqID { get; set; }
    }

    public interface TBase
    {
        void Read(TProtocol iprot);
        void Write(TProtocol oprot);
    }

    public static class TProtocolUtil
    {
        public static void Skip(TProtocol prot, TType type)
        {
            Sync.Run(() => ATP.Utilities.TProtocolUtil.SkipAsync(prot.Inner, (ATE.TType)type, default));
        }
    }

    /// <summary>
    /// Concrete and without Byte, I16, Double, Binary, Map or Set reads and writes, unlike the
    /// library's abstract TProtocol.
    /// </summary>
    public class TProtocol : IDisposable
    {
        internal readonly ATP.TProtocol Inner;

        internal TProtocol(TTransport trans, ATP.TProtocol inner)
        {
            Transport = trans;
            Inner = inner;
        }

        /// <summary>A protocol the package's server hands to a processor.</summary>
        internal TProtocol(ATP.TProtocol inner) : this(new TTransport(inner.Transport), inner)
        {
        }

        public TTransport Transport { get; }

        public void Dispose() { Inner.Dispose(); }
        public void IncrementRecursionDepth() { Inner.IncrementRecursionDepth(); }
        public void DecrementRecursionDepth() { Inner.DecrementRecursionDepth(); }

        public void WriteMessageBegin(TMessage m) { Sync.Run(() => Inner.WriteMessageBeginAsync(new ATE.TMessage(m.Name, (ATE.TMessageType)m.Type, m.SeqID), default)); }
        public void WriteMessageEnd() { Sync.Run(() => Inner.WriteMessageEndAsync(default)); }
        public void WriteStructBegin(TStruct s) { Sync.Run(() => Inner.WriteStructBeginAsync(new ATE.TStruct(s.Name), default)); }
        public void WriteStructEnd() { Sync.Run(() => Inner.WriteStructEndAsync(default)); }
        public void WriteFieldBegin(TField f) { Sync.Run(() => Inner.WriteFieldBeginAsync(new ATE.TField(f.Name, (ATE.TType)f.Type, f.ID), default)); }
        public void WriteFieldEnd() { Sync.Run(() => Inner.WriteFieldEndAsync(default)); }
        public void WriteFieldStop() { Sync.Run(() => Inner.WriteFieldStopAsync(default)); }
        public void WriteListBegin(TList l) { Sync.Run(() => Inner.WriteListBeginAsync(new ATE.TList((ATE.TType)l.ElementType, l.Count), default)); }
        public void WriteListEnd() { Sync.Run(() => Inner.WriteListEndAsync(default)); }
        public void WriteBool(bool b) { Sync.Run(() => Inner.WriteBoolAsync(b, default)); }
        public void WriteI32(int i) { Sync.Run(() => Inner.WriteI32Async(i, default)); }
        public void WriteI64(long i) { Sync.Run(() => Inner.WriteI64Async(i, default)); }
        public void WriteString(string s) { Sync.Run(() => Inner.WriteStringAsync(s, default)); }

        public TMessage ReadMessageBegin()
        {
            var m = Sync.Run(() => Inner.ReadMessageBeginAsync(default));
            return new TMessage(m.Name, (TMessageType)m.Type, m.SeqID);
        }

        public void ReadMessageEnd() { Sync.Run(() => Inner.ReadMessageEndAsync(default)); }
        public TStruct ReadStructBegin() { return new TStruct(Sync.Run(() => Inner.ReadStructBeginAsync(default)).Name); }
        public void ReadStructEnd() { Sync.Run(() => Inner.ReadStructEndAsync(default)); }

        public TField ReadFieldBegin()
        {
            var f = Sync.Run(() => Inner.ReadFieldBeginAsync(default));
            return new TField(f.Name, (TType)f.Type, f.ID);
        }

        public void ReadFieldEnd() { Sync.Run(() => Inner.ReadFieldEndAsync(default)); }

        public TList ReadListBegin()
        {
            var l = Sync.Run(() => Inner.ReadListBeginAsync(default));
            return new TList((TType)l.ElementType, l.Count);
        }

        public void ReadListEnd() { Sync.Run(() => Inner.ReadListEndAsync(default)); }
        public bool ReadBool() { return Sync.Run(() => Inner.ReadBoolAsync(default)); }
        public int ReadI32() { return Sync.Run(() => Inner.ReadI32Async(default)); }
        public long ReadI64() { return Sync.Run(() => Inner.ReadI64Async(default)); }
        public string ReadString() { return Sync.Run(() => Inner.ReadStringAsync(default)); }
    }

    public class TBinaryProtocol : TProtocol
    {
        public TBinaryProtocol(TTransport trans) : base(trans, new ATP.TBinaryProtocol(trans.Inner))
        {
        }

        public class Factory : TProtocolFactory
        {
            public Factory() : base(new ATP.TBinaryProtocol.Factory())
            {
            }
        }
    }

    /// <summary>Prefixes each call's name with the service name, as a multiplexed server expects.</summary>
    public class TMultiplexedProtocol : TProtocol
    {
        public TMultiplexedProtocol(TProtocol protocol, string serviceName)
            : base(protocol.Transport, new ATP.TMultiplexedProtocol(protocol.Inner, serviceName))
        {
        }
    }

    /// <summary>
    /// An abstract class with no GetProtocol, unlike the library's interface TProtocolFactory,
    /// which hands out a protocol for a transport.
    /// </summary>
    public abstract class TProtocolFactory
    {
        internal readonly ATP.TProtocolFactory Inner;

        internal TProtocolFactory(ATP.TProtocolFactory inner)
        {
            Inner = inner;
        }
    }
}
