/*
 * Defines a Thrift service of twelve void calls. A blocking Client writes a named Call message and
 * then waits for the reply. A Processor reads each incoming message, looks its name up in a map
 * and hands the decoded arguments to an ISync implementation. Each call has an _args class that
 * carries its parameters as optional numbered fields, and a _result class with no fields.
 * Client.send and Processor.process frame every message the same way (message begin, struct,
 * message end, flush), and the method name strings are the only link between the two sides, so
 * they must match exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using RPC.CMN;
using RPC.VM;

namespace RPC.TASK
{
  /// <summary>
  /// The console's service that receives task progress from the agent (multiplexed name "RpcTaskCallBackVM").
  /// </summary>
  public partial class RpcTaskCallBackVM {
    /// <summary>
    /// Handler contract that the Processor calls once per decoded request. Any exception a handler
    /// throws, other than TTransportException, is logged and reaches the remote caller only as an
    /// InternalError TApplicationException.
    /// </summary>
    public interface ISync {
      void SetTaskStat(int iTaskID, emTaskStat iStat);
      void SetTaskItemStat(int iTaskID, string strUuid, emTaskStat iStat);
      void SetTaskTotalSize(int iTaskID, long llTotalSize);
      void SetTaskItemTotalSize(int iTaskID, string strUuid, long llTotalSize);
      void SetTaskCompletedSize(int iTaskID, long llCompletedSize);
      void SetTaskItemCompletedSize(int iTaskID, string strUuid, long llCompletedSize);
      void SetTaskResult(int iTaskID, emTaskResult iResult, int iError, string strErrorMsg);
      void SetTaskItemResult(int iTaskID, string strUuid, emTaskResult iResult, int iError, string strErrorMsg);
      void SetTaskAction(int iTaskID, int iActionId);
      /// <summary>
      /// Unlike the other item methods, this one identifies the item by an int iTaskDevID rather
      /// than by a uuid string.
      /// </summary>
      void SetTaskItemAction(int iTaskID, int iTaskDevID, int iActionID, emStatus iStatus, int iProgress, int iError);
      void SetTaskItemBackupDetail(int iTaskID, VMBackupMachineDetail vmBackupDetail);
      void SetTaskItemBackupMode(int iTaskID, string strUuid, int iNewBackupMode);
    }

    /// <summary>
    /// Adds no members; Client implements it, while Processor needs only ISync.
    /// </summary>
    public interface Iface : ISync {
    }

    public class Client : IDisposable, Iface {
      /// <summary>
      /// Uses one protocol object for both directions; Dispose then releases it only once, because
      /// iprot_ and oprot_ refer to the same instance.
      /// </summary>
      public Client(TProtocol prot) : this(prot, prot)
      {
      }

      /// <summary>
      /// Separate protocols let replies be read from a different stream than the one requests are
      /// written to.
      /// </summary>
      public Client(TProtocol iprot, TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      protected TProtocol iprot_;
      protected TProtocol oprot_;
      /// <summary>
      /// Sequence id written into every request header; nothing in Client changes it from its
      /// default of 0.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// The reference comparison keeps a shared protocol from being disposed twice.
      /// </summary>
      public void Dispose()
      {
        iprot_.Dispose();
        if (oprot_ != iprot_) { oprot_.Dispose(); }
      }

      /// <summary>
      /// Every public call follows this pattern: it builds the _args object through its setters, so
      /// each parameter is flagged and written even when it is 0. It then sends the request and
      /// blocks in recv until the reply arrives. The empty _result is read only to consume the
      /// reply or to surface a server-side exception.
      /// </summary>
      public void SetTaskStat(int iTaskID, emTaskStat iStat)
      {
        send("SetTaskStat", new SetTaskStat_args() { ITaskID = iTaskID, IStat = iStat });
        recv(new SetTaskStat_result());
      }

      public void SetTaskItemStat(int iTaskID, string strUuid, emTaskStat iStat)
      {
        // A null strUuid is not sent, because the args Write skips null strings; the server then
        // sees StrUuid as null with its isset flag false.
        send("SetTaskItemStat", new SetTaskItemStat_args() { ITaskID = iTaskID, StrUuid = strUuid, IStat = iStat });
        recv(new SetTaskItemStat_result());
      }

      public void SetTaskTotalSize(int iTaskID, long llTotalSize)
      {
        send("SetTaskTotalSize", new SetTaskTotalSize_args() { ITaskID = iTaskID, LlTotalSize = llTotalSize });
        recv(new SetTaskTotalSize_result());
      }

      public void SetTaskItemTotalSize(int iTaskID, string strUuid, long llTotalSize)
      {
        send("SetTaskItemTotalSize", new SetTaskItemTotalSize_args() { ITaskID = iTaskID, StrUuid = strUuid, LlTotalSize = llTotalSize });
        recv(new SetTaskItemTotalSize_result());
      }

      public void SetTaskCompletedSize(int iTaskID, long llCompletedSize)
      {
        send("SetTaskCompletedSize", new SetTaskCompletedSize_args() { ITaskID = iTaskID, LlCompletedSize = llCompletedSize });
        recv(new SetTaskCompletedSize_result());
      }

      public void SetTaskItemCompletedSize(int iTaskID, string strUuid, long llCompletedSize)
      {
        send("SetTaskItemCompletedSize", new SetTaskItemCompletedSize_args() { ITaskID = iTaskID, StrUuid = strUuid, LlCompletedSize = llCompletedSize });
        recv(new SetTaskItemCompletedSize_result());
      }

      public void SetTaskResult(int iTaskID, emTaskResult iResult, int iError, string strErrorMsg)
      {
        // iResult travels as its int value. If strErrorMsg is null, field 4 is left out and the
        // handler receives null.
        send("SetTaskResult", new SetTaskResult_args() { ITaskID = iTaskID, IResult = iResult, IError = iError, StrErrorMsg = strErrorMsg });
        recv(new SetTaskResult_result());
      }

      public void SetTaskItemResult(int iTaskID, string strUuid, emTaskResult iResult, int iError, string strErrorMsg)
      {
        send("SetTaskItemResult", new SetTaskItemResult_args() { ITaskID = iTaskID, StrUuid = strUuid, IResult = iResult, IError = iError, StrErrorMsg = strErrorMsg });
        recv(new SetTaskItemResult_result());
      }

      public void SetTaskAction(int iTaskID, int iActionId)
      {
        send("SetTaskAction", new SetTaskAction_args() { ITaskID = iTaskID, IActionId = iActionId });
        recv(new SetTaskAction_result());
      }

      public void SetTaskItemAction(int iTaskID, int iTaskDevID, int iActionID, emStatus iStatus, int iProgress, int iError)
      {
        // iStatus is written as the int of its emStatus value. Because the initializer assigns all
        // six properties, all six fields are written even when they are zero.
        send("SetTaskItemAction", new SetTaskItemAction_args() { ITaskID = iTaskID, ITaskDevID = iTaskDevID, IActionID = iActionID, IStatus = iStatus, IProgress = iProgress, IError = iError });
        recv(new SetTaskItemAction_result());
      }

      public void SetTaskItemBackupDetail(int iTaskID, VMBackupMachineDetail vmBackupDetail)
      {
        // The detail struct is nested as field 2 and serialized by its own Write method; a null
        // vmBackupDetail is left out.
        send("SetTaskItemBackupDetail", new SetTaskItemBackupDetail_args() { ITaskID = iTaskID, VmBackupDetail = vmBackupDetail });
        recv(new SetTaskItemBackupDetail_result());
      }

      public void SetTaskItemBackupMode(int iTaskID, string strUuid, int iNewBackupMode)
      {
        send("SetTaskItemBackupMode", new SetTaskItemBackupMode_args() { ITaskID = iTaskID, StrUuid = strUuid, INewBackupMode = iNewBackupMode });
        recv(new SetTaskItemBackupMode_result());
      }

      /// <summary>
      /// Writes one Call message carrying the method name and seqid_, serializes the args inside
      /// it, and flushes so the bytes leave the transport before recv starts waiting.
      /// </summary>
      private void send(string name, TBase args)
      {
        oprot_.WriteMessageBegin(new TMessage(name, TMessageType.Call, seqid_));
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply header. For an Exception-typed reply, the body is decoded into a
      /// TApplicationException, the message is closed so the stream stays aligned, and the
      /// exception is thrown to the caller of the public method. For any other reply, result.Read
      /// consumes the body.
      /// </summary>
      private T recv<T>(T result) where T : TBase
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return result;
      }
    }

    public class Processor : TProcessor {
      /// <summary>
      /// Fills processMap_ with one entry per ISync method, keyed by the exact name Client.send
      /// writes. Each entry decodes that method's _args, calls iface_ with its properties, and
      /// returns a new empty _result. A name with no entry here gets an UnknownMethod reply from
      /// Process.
      /// </summary>
      public Processor(ISync iface)
      {
        iface_ = iface;
        // Properties that were not sent reach the handler as their defaults, so an omitted iStat
        // arrives as enum value 0. The __isset flags are not passed on, so the handler cannot tell
        // an omitted field from one sent as 0.
        processMap_["SetTaskStat"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskStat", new SetTaskStat_args(), args => { iface_.SetTaskStat(args.ITaskID, args.IStat); return new SetTaskStat_result(); });
        processMap_["SetTaskItemStat"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemStat", new SetTaskItemStat_args(), args => { iface_.SetTaskItemStat(args.ITaskID, args.StrUuid, args.IStat); return new SetTaskItemStat_result(); });
        processMap_["SetTaskTotalSize"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskTotalSize", new SetTaskTotalSize_args(), args => { iface_.SetTaskTotalSize(args.ITaskID, args.LlTotalSize); return new SetTaskTotalSize_result(); });
        processMap_["SetTaskItemTotalSize"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemTotalSize", new SetTaskItemTotalSize_args(), args => { iface_.SetTaskItemTotalSize(args.ITaskID, args.StrUuid, args.LlTotalSize); return new SetTaskItemTotalSize_result(); });
        processMap_["SetTaskCompletedSize"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskCompletedSize", new SetTaskCompletedSize_args(), args => { iface_.SetTaskCompletedSize(args.ITaskID, args.LlCompletedSize); return new SetTaskCompletedSize_result(); });
        processMap_["SetTaskItemCompletedSize"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemCompletedSize", new SetTaskItemCompletedSize_args(), args => { iface_.SetTaskItemCompletedSize(args.ITaskID, args.StrUuid, args.LlCompletedSize); return new SetTaskItemCompletedSize_result(); });
        processMap_["SetTaskResult"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskResult", new SetTaskResult_args(), args => { iface_.SetTaskResult(args.ITaskID, args.IResult, args.IError, args.StrErrorMsg); return new SetTaskResult_result(); });
        processMap_["SetTaskItemResult"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemResult", new SetTaskItemResult_args(), args => { iface_.SetTaskItemResult(args.ITaskID, args.StrUuid, args.IResult, args.IError, args.StrErrorMsg); return new SetTaskItemResult_result(); });
        processMap_["SetTaskAction"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskAction", new SetTaskAction_args(), args => { iface_.SetTaskAction(args.ITaskID, args.IActionId); return new SetTaskAction_result(); });
        processMap_["SetTaskItemAction"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemAction", new SetTaskItemAction_args(), args => { iface_.SetTaskItemAction(args.ITaskID, args.ITaskDevID, args.IActionID, args.IStatus, args.IProgress, args.IError); return new SetTaskItemAction_result(); });
        processMap_["SetTaskItemBackupDetail"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemBackupDetail", new SetTaskItemBackupDetail_args(), args => { iface_.SetTaskItemBackupDetail(args.ITaskID, args.VmBackupDetail); return new SetTaskItemBackupDetail_result(); });
        processMap_["SetTaskItemBackupMode"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskItemBackupMode", new SetTaskItemBackupMode_args(), args => { iface_.SetTaskItemBackupMode(args.ITaskID, args.StrUuid, args.INewBackupMode); return new SetTaskItemBackupMode_result(); });
      }

      /// <summary>
      /// Receives the request's seqid so the reply can echo it. iprot is positioned just after the
      /// message header, at the start of the argument struct.
      /// </summary>
      protected delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
      private ISync iface_;
      /// <summary>
      /// Protected, so a derived Processor can add or replace entries.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Handles exactly one message per call. True means the exchange finished, including an
      /// unknown-method reply; false means an IOException was raised while reading or handling the
      /// message.
      /// </summary>
      public bool Process(TProtocol iprot, TProtocol oprot)
      {
        try
        {
          TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          // TryGetValue leaves fn null when the name is not registered.
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            // The unknown call's argument struct must be skipped and its message closed before
            // replying; otherwise those bytes would be read as the start of the next message.
            TProtocolUtil.Skip(iprot, TType.Struct);
            iprot.ReadMessageEnd();
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            // The error reply reuses the incoming name and SeqID so the caller's reply matches its
            // request.
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            x.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
            return true;
          }
          fn(msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          return false;
        }
        return true;
      }

      /// <summary>
      /// Reads the arguments and closes the request message before the handler runs, so a failing
      /// handler never leaves unread request bytes in iprot.
      /// </summary>
      private void process<A>(int seqid, TProtocol iprot, TProtocol oprot, string name, A args, Func<A, TBase> call) where A : TBase
      {
        args.Read(iprot);
        iprot.ReadMessageEnd();
        try
        {
          // On success, a Reply message with the request's seqid is opened and the empty result
          // struct is written into it.
          TBase result = call(args);
          oprot.WriteMessageBegin(new TMessage(name, TMessageType.Reply, seqid));
          result.Write(oprot);
        }
        catch (TTransportException)
        {
          // A TTransportException is rethrown without any reply being written.
          throw;
        }
        catch (Exception ex)
        {
          // Any other exception is logged to standard error. The caller receives an InternalError
          // TApplicationException under the same name and seqid, not the original exception or its
          // message.
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
          oprot.WriteMessageBegin(new TMessage(name, TMessageType.Exception, seqid));
          x.Write(oprot);
        }
        // Both the Reply branch and the Exception branch share this end-and-flush, so each path
        // has to open exactly one message before reaching it.
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }
    }

    [Serializable]
    public partial class SetTaskStat_args : TBase
    {
      private int _iTaskID;
      private emTaskStat _iStat;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public emTaskStat IStat { get { return _iStat; } set { __isset.iStat = true; this._iStat = value; } }
      /// <summary>
      /// Each setter flags its field here. Write checks these flags, so a field assigned even to 0
      /// is still written, while an untouched one is not.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, iStat; }

      public void Read(TProtocol iprot)
      {
        // Nesting depth is counted on the protocol and restored in finally, so the counter stays
        // balanced even when reading throws.
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Field 1 is the task id and field 2 the stat, both I32. The stat is cast to
            // emTaskStat without a range check, so an int outside the enum's named values is kept
            // as it is.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I32) IStat = (emTaskStat)iprot.ReadI32();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskStat_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (__isset.iStat) { oprot.WriteFieldBegin(new TField("iStat", TType.I32, 2)); oprot.WriteI32((int)IStat); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskStat_result : TBase
    {
      /// <summary>
      /// The reply body has no fields, so Read skips the whole struct; the client needs it only to
      /// move past the reply.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      /// <summary>
      /// Writes an empty struct: begin, Stop marker, end.
      /// </summary>
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskStat_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemStat_args : TBase
    {
      private int _iTaskID;
      private string _strUuid;
      /// <summary>
      /// Field IDs: 1 task id (I32), 2 item uuid (String), 3 stat (I32, cast to emTaskStat
      /// unchecked).
      /// </summary>
      private emTaskStat _iStat;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
      public emTaskStat IStat { get { return _iStat; } set { __isset.iStat = true; this._iStat = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, strUuid, iStat; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          // Fields are matched by ID and type, not by position, so they may arrive in any order. A
          // repeated field overwrites the earlier value.
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
            else if (field.ID == 3 && field.Type == TType.I32) IStat = (emTaskStat)iprot.ReadI32();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemStat_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // The uuid is written only when it is flagged and non-null, so assigning null sends
          // nothing for field 2.
          if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
          if (__isset.iStat) { oprot.WriteFieldBegin(new TField("iStat", TType.I32, 3)); oprot.WriteI32((int)IStat); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemStat_result : TBase
    {
      /// <summary>
      /// Skips the empty reply struct, like every _result here.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemStat_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskTotalSize_args : TBase
    {
      private int _iTaskID;
      /// <summary>
      /// The size is a 64-bit long (I64 on the wire), so values above int.MaxValue (2,147,483,647)
      /// are carried without loss.
      /// </summary>
      private long _llTotalSize;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public long LlTotalSize { get { return _llTotalSize; } set { __isset.llTotalSize = true; this._llTotalSize = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, llTotalSize; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I64) LlTotalSize = iprot.ReadI64();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskTotalSize_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // An unassigned size is omitted rather than written as 0, so the receiver decodes it as
          // 0 with its flag false.
          if (__isset.llTotalSize) { oprot.WriteFieldBegin(new TField("llTotalSize", TType.I64, 2)); oprot.WriteI64(LlTotalSize); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskTotalSize_result : TBase
    {
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskTotalSize_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemTotalSize_args : TBase
    {
      private int _iTaskID;
      private string _strUuid;
      /// <summary>
      /// Field IDs: 1 task id (I32), 2 item uuid (String), 3 total size (I64).
      /// </summary>
      private long _llTotalSize;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
      public long LlTotalSize { get { return _llTotalSize; } set { __isset.llTotalSize = true; this._llTotalSize = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, strUuid, llTotalSize; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
            else if (field.ID == 3 && field.Type == TType.I64) LlTotalSize = iprot.ReadI64();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemTotalSize_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // A null uuid is omitted even when flagged, so Read on the other side leaves StrUuid
          // null.
          if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
          if (__isset.llTotalSize) { oprot.WriteFieldBegin(new TField("llTotalSize", TType.I64, 3)); oprot.WriteI64(LlTotalSize); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemTotalSize_result : TBase
    {
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemTotalSize_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskCompletedSize_args : TBase
    {
      private int _iTaskID;
      /// <summary>
      /// Field 2 is an I64 completed size; field 1 is the task id.
      /// </summary>
      private long _llCompletedSize;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public long LlCompletedSize { get { return _llCompletedSize; } set { __isset.llCompletedSize = true; this._llCompletedSize = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, llCompletedSize; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // As in the total-size call, the size must arrive as I64; any other type for field 2
            // is skipped.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I64) LlCompletedSize = iprot.ReadI64();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        // Write counts nesting depth too, and restores it in finally even if a write throws.
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskCompletedSize_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (__isset.llCompletedSize) { oprot.WriteFieldBegin(new TField("llCompletedSize", TType.I64, 2)); oprot.WriteI64(LlCompletedSize); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskCompletedSize_result : TBase
    {
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskCompletedSize_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemCompletedSize_args : TBase
    {
      private int _iTaskID;
      private string _strUuid;
      /// <summary>
      /// Field IDs: 1 task id (I32), 2 item uuid (String), 3 completed size (I64).
      /// </summary>
      private long _llCompletedSize;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
      public long LlCompletedSize { get { return _llCompletedSize; } set { __isset.llCompletedSize = true; this._llCompletedSize = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, strUuid, llCompletedSize; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Decoding is the same as in SetTaskItemTotalSize_args, but field 3 fills
            // LlCompletedSize.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
            else if (field.ID == 3 && field.Type == TType.I64) LlCompletedSize = iprot.ReadI64();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemCompletedSize_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // The uuid is written only when both flagged and non-null.
          if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
          if (__isset.llCompletedSize) { oprot.WriteFieldBegin(new TField("llCompletedSize", TType.I64, 3)); oprot.WriteI64(LlCompletedSize); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemCompletedSize_result : TBase
    {
      /// <summary>
      /// The empty reply body is skipped in one step.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemCompletedSize_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskResult_args : TBase
    {
      private int _iTaskID;
      private emTaskResult _iResult;
      private int _iError;
      /// <summary>
      /// Field IDs: 1 task id, 2 result (emTaskResult as I32), 3 error code (I32), 4 error message
      /// (String).
      /// </summary>
      private string _strErrorMsg;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public emTaskResult IResult { get { return _iResult; } set { __isset.iResult = true; this._iResult = value; } }
      public int IError { get { return _iError; } set { __isset.iError = true; this._iError = value; } }
      public string StrErrorMsg { get { return _strErrorMsg; } set { __isset.strErrorMsg = true; this._strErrorMsg = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, iResult, iError, strErrorMsg; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I32) IResult = (emTaskResult)iprot.ReadI32();
            else if (field.ID == 3 && field.Type == TType.I32) IError = iprot.ReadI32();
            else if (field.ID == 4 && field.Type == TType.String) StrErrorMsg = iprot.ReadString();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskResult_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (__isset.iResult) { oprot.WriteFieldBegin(new TField("iResult", TType.I32, 2)); oprot.WriteI32((int)IResult); oprot.WriteFieldEnd(); }
          if (__isset.iError) { oprot.WriteFieldBegin(new TField("iError", TType.I32, 3)); oprot.WriteI32(IError); oprot.WriteFieldEnd(); }
          // The error message is the only reference-typed field, so it alone also needs a null
          // check before writing.
          if (StrErrorMsg != null && __isset.strErrorMsg) { oprot.WriteFieldBegin(new TField("strErrorMsg", TType.String, 4)); oprot.WriteString(StrErrorMsg); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskResult_result : TBase
    {
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskResult_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemResult_args : TBase
    {
      private int _iTaskID;
      private string _strUuid;
      private emTaskResult _iResult;
      private int _iError;
      /// <summary>
      /// Compared with SetTaskResult_args, the uuid takes field 2 and shifts the rest up by one:
      /// result 3, error code 4, message 5.
      /// </summary>
      private string _strErrorMsg;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
      public emTaskResult IResult { get { return _iResult; } set { __isset.iResult = true; this._iResult = value; } }
      public int IError { get { return _iError; } set { __isset.iError = true; this._iError = value; } }
      public string StrErrorMsg { get { return _strErrorMsg; } set { __isset.strErrorMsg = true; this._strErrorMsg = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, strUuid, iResult, iError, strErrorMsg; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
            else if (field.ID == 3 && field.Type == TType.I32) IResult = (emTaskResult)iprot.ReadI32();
            else if (field.ID == 4 && field.Type == TType.I32) IError = iprot.ReadI32();
            else if (field.ID == 5 && field.Type == TType.String) StrErrorMsg = iprot.ReadString();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemResult_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
          if (__isset.iResult) { oprot.WriteFieldBegin(new TField("iResult", TType.I32, 3)); oprot.WriteI32((int)IResult); oprot.WriteFieldEnd(); }
          if (__isset.iError) { oprot.WriteFieldBegin(new TField("iError", TType.I32, 4)); oprot.WriteI32(IError); oprot.WriteFieldEnd(); }
          // A null message is omitted and decodes as null on the receiver.
          if (StrErrorMsg != null && __isset.strErrorMsg) { oprot.WriteFieldBegin(new TField("strErrorMsg", TType.String, 5)); oprot.WriteString(StrErrorMsg); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemResult_result : TBase
    {
      /// <summary>
      /// Reads past the empty reply struct.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemResult_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskAction_args : TBase
    {
      private int _iTaskID;
      private int _iActionId;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// Read matches on field ID and type only, so the spelling of "iActionId" in the written
      /// TField has no effect on decoding.
      /// </summary>
      public int IActionId { get { return _iActionId; } set { __isset.iActionId = true; this._iActionId = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, iActionId; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Field IDs: 1 task id and 2 action id, both I32.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I32) IActionId = iprot.ReadI32();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskAction_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (__isset.iActionId) { oprot.WriteFieldBegin(new TField("iActionId", TType.I32, 2)); oprot.WriteI32(IActionId); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskAction_result : TBase
    {
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      /// <summary>
      /// Writes an empty reply struct.
      /// </summary>
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskAction_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemAction_args : TBase
    {
      private int _iTaskID;
      private int _iTaskDevID;
      private int _iActionID;
      private emStatus _iStatus;
      private int _iProgress;
      /// <summary>
      /// Six I32 fields with IDs 1 to 6: task id, task device id, action id, status, progress,
      /// error.
      /// </summary>
      private int _iError;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public int ITaskDevID { get { return _iTaskDevID; } set { __isset.iTaskDevID = true; this._iTaskDevID = value; } }
      public int IActionID { get { return _iActionID; } set { __isset.iActionID = true; this._iActionID = value; } }
      public emStatus IStatus { get { return _iStatus; } set { __isset.iStatus = true; this._iStatus = value; } }
      public int IProgress { get { return _iProgress; } set { __isset.iProgress = true; this._iProgress = value; } }
      public int IError { get { return _iError; } set { __isset.iError = true; this._iError = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, iTaskDevID, iActionID, iStatus, iProgress, iError; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I32) ITaskDevID = iprot.ReadI32();
            else if (field.ID == 3 && field.Type == TType.I32) IActionID = iprot.ReadI32();
            else if (field.ID == 4 && field.Type == TType.I32) IStatus = (emStatus)iprot.ReadI32();
            else if (field.ID == 5 && field.Type == TType.I32) IProgress = iprot.ReadI32();
            else if (field.ID == 6 && field.Type == TType.I32) IError = iprot.ReadI32();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemAction_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (__isset.iTaskDevID) { oprot.WriteFieldBegin(new TField("iTaskDevID", TType.I32, 2)); oprot.WriteI32(ITaskDevID); oprot.WriteFieldEnd(); }
          if (__isset.iActionID) { oprot.WriteFieldBegin(new TField("iActionID", TType.I32, 3)); oprot.WriteI32(IActionID); oprot.WriteFieldEnd(); }
          // The enum is written as its underlying int, which is how Read expects to find it.
          if (__isset.iStatus) { oprot.WriteFieldBegin(new TField("iStatus", TType.I32, 4)); oprot.WriteI32((int)IStatus); oprot.WriteFieldEnd(); }
          if (__isset.iProgress) { oprot.WriteFieldBegin(new TField("iProgress", TType.I32, 5)); oprot.WriteI32(IProgress); oprot.WriteFieldEnd(); }
          if (__isset.iError) { oprot.WriteFieldBegin(new TField("iError", TType.I32, 6)); oprot.WriteI32(IError); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemAction_result : TBase
    {
      /// <summary>
      /// Skips the reply struct, which has no fields.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemAction_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemBackupDetail_args : TBase
    {
      private int _iTaskID;
      /// <summary>
      /// Field 2 holds a whole nested struct rather than a scalar.
      /// </summary>
      private VMBackupMachineDetail _vmBackupDetail;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public VMBackupMachineDetail VmBackupDetail { get { return _vmBackupDetail; } set { __isset.vmBackupDetail = true; this._vmBackupDetail = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, vmBackupDetail; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.Struct)
            {
              // A new VMBackupMachineDetail is created for each field 2 that is seen and fills
              // itself from the stream; if field 2 appears twice, the later one replaces the
              // earlier.
              VmBackupDetail = new VMBackupMachineDetail();
              VmBackupDetail.Read(iprot);
            }
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemBackupDetail_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // The nested struct is written between its own field begin and end; a null detail leaves
          // field 2 out even when flagged.
          if (VmBackupDetail != null && __isset.vmBackupDetail) { oprot.WriteFieldBegin(new TField("vmBackupDetail", TType.Struct, 2)); VmBackupDetail.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemBackupDetail_result : TBase
    {
      /// <summary>
      /// Skips the empty reply struct.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemBackupDetail_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }

    [Serializable]
    public partial class SetTaskItemBackupMode_args : TBase
    {
      private int _iTaskID;
      private string _strUuid;
      /// <summary>
      /// The new mode is a plain int rather than an enum, so any value is written and read without
      /// conversion.
      /// </summary>
      private int _iNewBackupMode;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public string StrUuid { get { return _strUuid; } set { __isset.strUuid = true; this._strUuid = value; } }
      public int INewBackupMode { get { return _iNewBackupMode; } set { __isset.iNewBackupMode = true; this._iNewBackupMode = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, strUuid, iNewBackupMode; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Field IDs: 1 task id (I32), 2 item uuid (String), 3 new mode (I32).
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.String) StrUuid = iprot.ReadString();
            else if (field.ID == 3 && field.Type == TType.I32) INewBackupMode = iprot.ReadI32();
            else TProtocolUtil.Skip(iprot, field.Type);
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }
        finally { iprot.DecrementRecursionDepth(); }
      }

      public void Write(TProtocol oprot)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          oprot.WriteStructBegin(new TStruct("SetTaskItemBackupMode_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // The uuid is written only when flagged and non-null; the two int fields need only their
          // flags.
          if (StrUuid != null && __isset.strUuid) { oprot.WriteFieldBegin(new TField("strUuid", TType.String, 2)); oprot.WriteString(StrUuid); oprot.WriteFieldEnd(); }
          if (__isset.iNewBackupMode) { oprot.WriteFieldBegin(new TField("iNewBackupMode", TType.I32, 3)); oprot.WriteI32(INewBackupMode); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskItemBackupMode_result : TBase
    {
      /// <summary>
      /// Skips the empty reply struct; the same applies to every _result class here.
      /// </summary>
      public void Read(TProtocol iprot) { TProtocolUtil.Skip(iprot, TType.Struct); }
      public void Write(TProtocol oprot) { oprot.WriteStructBegin(new TStruct("SetTaskItemBackupMode_result")); oprot.WriteFieldStop(); oprot.WriteStructEnd(); }
    }
  }
}
