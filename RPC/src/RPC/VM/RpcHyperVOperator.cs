/*
 * Connects callers to nine Hyper-V operations over Thrift. Client turns each method call into a
 * Call message with an _args struct, then blocks reading the next message as its Reply. Processor,
 * on the serving side, reads one message, looks up its handler by method name, decodes the _args,
 * calls the ISync implementation it was given and writes a _result whose field 1 holds the return
 * value. Every struct writes only fields whose __isset flag is set, and reads by field ID and wire
 * type, skipping anything else. Because recv takes whatever message comes next on the input
 * protocol, calls on one Client run strictly one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using RPC.MSG;

namespace RPC.VM
{
  /// <summary>
  /// The agent's Hyper-V service (multiplexed name "RpcHyperVOperator"); a return of 0 is success.
  /// </summary>
  public partial class RpcHyperVOperator {
    /// <summary>
    /// Operations the Processor dispatches to; all except GetVCenter and GetVMDetail take a task ID
    /// first and return an int status.
    /// </summary>
    public interface ISync {
      VMCenter GetVCenter(MsgAddVCenter addMsg);
      ResponseGetVMDetail GetVMDetail(MsgGetVMDetailFromVHost theVM);
      int BackupExec(int iTaskID, VMBackupExecParam execParam);
      int RestoreExec(int iTaskID, VMRestoreExecParam execParam);
      int SetTaskStat(int iTaskID, int iStat);
      int BackupExecV2(int iTaskID, VMBackupExecParamV2 execParam);
      int RestoreExecV2(int iTaskID, VMRestoreExecParamV2 execParam);
      int FastRestoreExec(int iTaskID, VMFastRestoreExecParam exeParam);
      int RelocateVMachine(int iTaskID, VMRelocateExecParam exeParam);
    }

    /// <summary>
    /// Adds nothing to ISync; Client implements it, so code typed against Iface can be handed a
    /// Client.
    /// </summary>
    public interface Iface : ISync {
    }

    /// <summary>
    /// Remote caller over a pair of protocols passed in at construction; Dispose closes them.
    /// </summary>
    public class Client : IDisposable, Iface {
      /// <summary>
      /// One protocol for both directions; Dispose then sees oprot_ == iprot_ and closes it only
      /// once.
      /// </summary>
      public Client(TProtocol prot) : this(prot, prot)
      {
      }

      public Client(TProtocol iprot, TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      protected TProtocol iprot_;
      protected TProtocol oprot_;
      /// <summary>
      /// Sequence ID that send stamps into each outgoing Call header.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// Closes the input protocol, and the output protocol too unless it is the same object, so a
      /// shared protocol is not disposed twice.
      /// </summary>
      public void Dispose()
      {
        iprot_.Dispose();
        if (oprot_ != iprot_) { oprot_.Dispose(); }
      }

      /// <summary>
      /// If the server's handler returns null, the processor assigns it to Success,
      /// GetVCenter_result.Write drops the null struct, the reply has no field 1 and this method
      /// throws MissingResult instead of returning null. An Exception message from the server is
      /// thrown by recv before this check is reached.
      /// </summary>
      public VMCenter GetVCenter(MsgAddVCenter addMsg)
      {
        send("GetVCenter", new GetVCenter_args() { AddMsg = addMsg });
        GetVCenter_result result = recv(new GetVCenter_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetVCenter failed: unknown result");
      }

      /// <summary>
      /// Same send, recv and check sequence as GetVCenter; a null ResponseGetVMDetail on the server
      /// also comes back here as MissingResult.
      /// </summary>
      public ResponseGetVMDetail GetVMDetail(MsgGetVMDetailFromVHost theVM)
      {
        send("GetVMDetail", new GetVMDetail_args() { TheVM = theVM });
        GetVMDetail_result result = recv(new GetVMDetail_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetVMDetail failed: unknown result");
      }

      /// <summary>
      /// An int result can't be null, so for calls like this one MissingResult only appears when
      /// the reply lacks field 1 or carries it with another wire type, which Read skips.
      /// </summary>
      public int BackupExec(int iTaskID, VMBackupExecParam execParam)
      {
        send("BackupExec", new BackupExec_args() { ITaskID = iTaskID, ExecParam = execParam });
        BackupExec_result result = recv(new BackupExec_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "BackupExec failed: unknown result");
      }

      /// <summary>
      /// A handler exception on the server arrives here from recv as a TApplicationException of
      /// type InternalError, not as a return code.
      /// </summary>
      public int RestoreExec(int iTaskID, VMRestoreExecParam execParam)
      {
        send("RestoreExec", new RestoreExec_args() { ITaskID = iTaskID, ExecParam = execParam });
        RestoreExec_result result = recv(new RestoreExec_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "RestoreExec failed: unknown result");
      }

      /// <summary>
      /// Both ints are flagged because the initializer assigns them through their setters, so both
      /// go out as fields 1 and 2, zeros included.
      /// </summary>
      public int SetTaskStat(int iTaskID, int iStat)
      {
        send("SetTaskStat", new SetTaskStat_args() { ITaskID = iTaskID, IStat = iStat });
        SetTaskStat_result result = recv(new SetTaskStat_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "SetTaskStat failed: unknown result");
      }

      /// <summary>
      /// Uses its own method name, so the server routes it to the BackupExecV2 handler and decodes
      /// VMBackupExecParamV2 rather than the BackupExec type.
      /// </summary>
      public int BackupExecV2(int iTaskID, VMBackupExecParamV2 execParam)
      {
        send("BackupExecV2", new BackupExecV2_args() { ITaskID = iTaskID, ExecParam = execParam });
        BackupExecV2_result result = recv(new BackupExecV2_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "BackupExecV2 failed: unknown result");
      }

      /// <summary>
      /// Passing a null execParam is accepted: the initializer flags it, but Write omits a null
      /// field, so the server's handler receives ExecParam as null.
      /// </summary>
      public int RestoreExecV2(int iTaskID, VMRestoreExecParamV2 execParam)
      {
        send("RestoreExecV2", new RestoreExecV2_args() { ITaskID = iTaskID, ExecParam = execParam });
        RestoreExecV2_result result = recv(new RestoreExecV2_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "RestoreExecV2 failed: unknown result");
      }

      /// <summary>
      /// The parameter travels as ExeParam on the args object; decoding on the server matches field
      /// ID 2, not the name.
      /// </summary>
      public int FastRestoreExec(int iTaskID, VMFastRestoreExecParam exeParam)
      {
        send("FastRestoreExec", new FastRestoreExec_args() { ITaskID = iTaskID, ExeParam = exeParam });
        FastRestoreExec_result result = recv(new FastRestoreExec_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "FastRestoreExec failed: unknown result");
      }

      /// <summary>
      /// Returns whatever code the server's handler produced, with no further check in the client.
      /// </summary>
      public int RelocateVMachine(int iTaskID, VMRelocateExecParam exeParam)
      {
        send("RelocateVMachine", new RelocateVMachine_args() { ITaskID = iTaskID, ExeParam = exeParam });
        RelocateVMachine_result result = recv(new RelocateVMachine_result());
        if (result.__isset.success) { return result.Success; }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "RelocateVMachine failed: unknown result");
      }

      /// <summary>
      /// Writes the Call header, the argument struct and the message end, then flushes so a
      /// buffered transport sends the request before recv starts waiting for the reply.
      /// </summary>
      private void send(string name, TBase args)
      {
        oprot_.WriteMessageBegin(new TMessage(name, TMessageType.Call, seqid_));
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the next message as the reply. An Exception message is decoded and its end consumed
      /// before throwing, leaving the stream at a message boundary; any other message is read into
      /// the supplied result object, which the caller then checks through __isset.success.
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

    /// <summary>
    /// Serving side: maps each method name to a handler that reads that method's args, calls iface_
    /// and writes the reply.
    /// </summary>
    public class Processor : TProcessor {
      public Processor(ISync iface)
      {
        iface_ = iface;
        // Each entry builds a fresh args object per call and a lambda that puts the
        // implementation's return in Success; the setter flags success even for a null return,
        // though Write still leaves a null struct out.
        processMap_["GetVCenter"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "GetVCenter", new GetVCenter_args(), args => new GetVCenter_result() { Success = iface_.GetVCenter(args.AddMsg) });
        processMap_["GetVMDetail"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "GetVMDetail", new GetVMDetail_args(), args => new GetVMDetail_result() { Success = iface_.GetVMDetail(args.TheVM) });
        processMap_["BackupExec"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "BackupExec", new BackupExec_args(), args => new BackupExec_result() { Success = iface_.BackupExec(args.ITaskID, args.ExecParam) });
        processMap_["RestoreExec"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "RestoreExec", new RestoreExec_args(), args => new RestoreExec_result() { Success = iface_.RestoreExec(args.ITaskID, args.ExecParam) });
        // If a request omits either int, the unflagged property reads as 0 and the handler still
        // receives it.
        processMap_["SetTaskStat"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "SetTaskStat", new SetTaskStat_args(), args => new SetTaskStat_result() { Success = iface_.SetTaskStat(args.ITaskID, args.IStat) });
        processMap_["BackupExecV2"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "BackupExecV2", new BackupExecV2_args(), args => new BackupExecV2_result() { Success = iface_.BackupExecV2(args.ITaskID, args.ExecParam) });
        processMap_["RestoreExecV2"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "RestoreExecV2", new RestoreExecV2_args(), args => new RestoreExecV2_result() { Success = iface_.RestoreExecV2(args.ITaskID, args.ExecParam) });
        processMap_["FastRestoreExec"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "FastRestoreExec", new FastRestoreExec_args(), args => new FastRestoreExec_result() { Success = iface_.FastRestoreExec(args.ITaskID, args.ExeParam) });
        processMap_["RelocateVMachine"] = (seqid, iprot, oprot) => process(seqid, iprot, oprot, "RelocateVMachine", new RelocateVMachine_args(), args => new RelocateVMachine_result() { Success = iface_.RelocateVMachine(args.ITaskID, args.ExeParam) });
      }

      /// <summary>
      /// Handler signature; seqid comes from the request header and is echoed on the reply header.
      /// </summary>
      protected delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
      private ISync iface_;
      /// <summary>
      /// Filled in the constructor; protected, so a subclass can add or replace entries.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Handles exactly one message per call. Returns true once a reply or exception message was
      /// written, and false when an IOException is caught.
      /// </summary>
      public bool Process(TProtocol iprot, TProtocol oprot)
      {
        try
        {
          TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          // TryGetValue leaves fn null for an unknown name instead of throwing
          // KeyNotFoundException.
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            // The unknown call's argument struct is skipped and its message end read, so the next
            // Process call starts at a message boundary rather than mid-message.
            TProtocolUtil.Skip(iprot, TType.Struct);
            iprot.ReadMessageEnd();
            // E.g. a request named Foo is answered with UnknownMethod and the text Invalid method
            // name: 'Foo', under the request's name and seqid.
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            x.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
            return true;
          }
          // Exceptions from fn other than IOException are not caught here and reach Process's
          // caller.
          fn(msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          // An IOException, e.g. from the transport while reading the header, is reported as false
          // instead of thrown.
          return false;
        }
        return true;
      }

      /// <summary>
      /// Reads the whole request and its message end before calling the implementation, so a
      /// handler failure leaves no unread bytes in iprot. Any handler exception except
      /// TTransportException is logged to Console.Error and answered with an InternalError
      /// Exception message carrying the request's name and seqid.
      /// </summary>
      private void process<A>(int seqid, TProtocol iprot, TProtocol oprot, string name, A args, Func<A, TBase> call) where A : TBase
      {
        args.Read(iprot);
        iprot.ReadMessageEnd();
        try
        {
          // call runs the ISync method and wraps its return in the matching _result object.
          TBase result = call(args);
          oprot.WriteMessageBegin(new TMessage(name, TMessageType.Reply, seqid));
          result.Write(oprot);
        }
        catch (TTransportException)
        {
          // Transport failures get no Exception reply; they go on up to Process's caller.
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          // The client receives only this generic text; the exception detail is written only to
          // Console.Error.
          TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
          oprot.WriteMessageBegin(new TMessage(name, TMessageType.Exception, seqid));
          x.Write(oprot);
        }
        // Runs for both the Reply and the Exception path, closing whichever message was begun and
        // flushing it to the client.
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }
    }

    [Serializable]
    public partial class GetVCenter_args : TBase
    {
      /// <summary>
      /// Holds the request's MsgAddVCenter; stays null when field 1 is absent from the wire.
      /// </summary>
      private MsgAddVCenter _addMsg;
      public MsgAddVCenter AddMsg { get { return _addMsg; } set { __isset.addMsg = true; this._addMsg = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool addMsg; }

      /// <summary>
      /// Recursion depth is raised here and lowered in finally, so nested reads such as AddMsg.Read
      /// count against the protocol's limit and the count is restored even when reading throws.
      /// </summary>
      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.Struct)
            {
              // A new object per occurrence, so if field 1 appears twice the later one replaces
              // the earlier.
              AddMsg = new MsgAddVCenter();
              AddMsg.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("GetVCenter_args"));
          // Skipped when null, so a null passed to Client.GetVCenter reaches the server as an
          // absent field.
          if (AddMsg != null && __isset.addMsg) { oprot.WriteFieldBegin(new TField("addMsg", TType.Struct, 1)); AddMsg.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class GetVCenter_result : TBase
    {
      private VMCenter _success;
      /// <summary>
      /// The setter flags success even for null; Write still omits a null value, which the client
      /// then reports as MissingResult.
      /// </summary>
      public VMCenter Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          // The loop ends at the Stop marker that Write emits after the fields; anything other
          // than a struct at ID 1 is skipped.
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.Struct)
            {
              Success = new VMCenter();
              Success.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("GetVCenter_result"));
          if (Success != null && __isset.success) { oprot.WriteFieldBegin(new TField("success", TType.Struct, 1)); Success.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class GetVMDetail_args : TBase
    {
      private MsgGetVMDetailFromVHost _theVM;
      public MsgGetVMDetailFromVHost TheVM { get { return _theVM; } set { __isset.theVM = true; this._theVM = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool theVM; }

      /// <summary>
      /// Only struct field 1 fills TheVM; TProtocolUtil.Skip consumes the whole value of any other
      /// field, keeping the loop aligned on the next field header.
      /// </summary>
      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.Struct)
            {
              TheVM = new MsgGetVMDetailFromVHost();
              TheVM.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("GetVMDetail_args"));
          // The field name theVM is handed to the protocol, but Read here matches only on ID and
          // type.
          if (TheVM != null && __isset.theVM) { oprot.WriteFieldBegin(new TField("theVM", TType.Struct, 1)); TheVM.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class GetVMDetail_result : TBase
    {
      private ResponseGetVMDetail _success;
      /// <summary>
      /// On the server it receives whatever GetVMDetail returned; on the client Read fills it from
      /// field 1.
      /// </summary>
      public ResponseGetVMDetail Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.Struct)
            {
              // The nested Read works on the same protocol, so its depth count adds to this one.
              Success = new ResponseGetVMDetail();
              Success.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("GetVMDetail_result"));
          // As in GetVCenter_result, a null Success writes only the Stop marker.
          if (Success != null && __isset.success) { oprot.WriteFieldBegin(new TField("success", TType.Struct, 1)); Success.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class BackupExec_args : TBase
    {
      private int _iTaskID;
      private VMBackupExecParam _execParam;
      /// <summary>
      /// An int has no null state, so the flag alone decides whether ITaskID is sent; 0 is sent if
      /// it was assigned.
      /// </summary>
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      public VMBackupExecParam ExecParam { get { return _execParam; } set { __isset.execParam = true; this._execParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, execParam; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Both ID and type must match: a field 1 arriving as a string is skipped, leaving
            // ITaskID at 0 and unflagged.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.Struct)
            {
              ExecParam = new VMBackupExecParam();
              ExecParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("BackupExec_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // Field 2 is written after field 1, but Read accepts them in any order because it
          // dispatches per field.
          if (ExecParam != null && __isset.execParam) { oprot.WriteFieldBegin(new TField("execParam", TType.Struct, 2)); ExecParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class BackupExec_result : TBase
    {
      private int _success;
      /// <summary>
      /// Defaults to 0 when never read, but the client never returns that default: without the flag
      /// it throws.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Only an I32 at ID 1 counts; anything else is skipped and success stays unflagged.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("BackupExec_result"));
          // Written whenever flagged; the processor's lambda always assigns Success, so each
          // normal reply for this call carries field 1.
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RestoreExec_args : TBase
    {
      private int _iTaskID;
      private VMRestoreExecParam _execParam;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// Restore parameters as struct field 2; a null value is flagged by the setter but not
      /// written.
      /// </summary>
      public VMRestoreExecParam ExecParam { get { return _execParam; } set { __isset.execParam = true; this._execParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, execParam; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Field order on the wire doesn't matter: e.g. field 2 followed by field 1 still fills
            // both properties.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.Struct)
            {
              // Built fresh before reading, so VMRestoreExecParam.Read fills a new instance.
              ExecParam = new VMRestoreExecParam();
              ExecParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("RestoreExec_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (ExecParam != null && __isset.execParam) { oprot.WriteFieldBegin(new TField("execParam", TType.Struct, 2)); ExecParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RestoreExec_result : TBase
    {
      private int _success;
      /// <summary>
      /// Client.RestoreExec returns this only after Read has flagged it through the setter.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("RestoreExec_result"));
          // With success unflagged, only the Stop marker is written and the struct arrives empty.
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskStat_args : TBase
    {
      private int _iTaskID;
      private int _iStat;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// Status value sent as I32 field 2 beside the task ID in field 1.
      /// </summary>
      public int IStat { get { return _iStat; } set { __isset.iStat = true; this._iStat = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, iStat; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Each int needs a matching ID and type; either one absent leaves its property 0 for
            // the handler.
            if (field.ID == 1 && field.Type == TType.I32) ITaskID = iprot.ReadI32();
            else if (field.ID == 2 && field.Type == TType.I32) IStat = iprot.ReadI32();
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
          // Each int is written on its own flag, so a caller that sets only ITaskID sends a
          // one-field struct.
          if (__isset.iStat) { oprot.WriteFieldBegin(new TField("iStat", TType.I32, 2)); oprot.WriteI32(IStat); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class SetTaskStat_result : TBase
    {
      private int _success;
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Decodes the status returned by SetTaskStat; a reply carrying only Stop leaves
            // success unflagged.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("SetTaskStat_result"));
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class BackupExecV2_args : TBase
    {
      private int _iTaskID;
      private VMBackupExecParamV2 _execParam;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// The V2 parameter type uses the same field ID 2 as BackupExec; the method name, not the
      /// field layout, tells the server which type to decode.
      /// </summary>
      public VMBackupExecParamV2 ExecParam { get { return _execParam; } set { __isset.execParam = true; this._execParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, execParam; }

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
              // Decoded as VMBackupExecParamV2 because this args class belongs to the BackupExecV2
              // handler.
              ExecParam = new VMBackupExecParamV2();
              ExecParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("BackupExecV2_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (ExecParam != null && __isset.execParam) { oprot.WriteFieldBegin(new TField("execParam", TType.Struct, 2)); ExecParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class BackupExecV2_result : TBase
    {
      private int _success;
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Same decoding as BackupExec_result; only the struct name given to WriteStructBegin
            // differs.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("BackupExecV2_result"));
          // The struct name is passed to the protocol, but Read never checks it.
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RestoreExecV2_args : TBase
    {
      private int _iTaskID;
      private VMRestoreExecParamV2 _execParam;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// A null ExecParam from the caller arrives as null on the server, since Write skips it and
      /// Read assigns only on field 2.
      /// </summary>
      public VMRestoreExecParamV2 ExecParam { get { return _execParam; } set { __isset.execParam = true; this._execParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, execParam; }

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
              ExecParam = new VMRestoreExecParamV2();
              ExecParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("RestoreExecV2_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (ExecParam != null && __isset.execParam) { oprot.WriteFieldBegin(new TField("execParam", TType.Struct, 2)); ExecParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RestoreExecV2_result : TBase
    {
      private int _success;
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // An I32 at ID 1 sets Success through its setter, raising the flag that
            // Client.RestoreExecV2 checks.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("RestoreExecV2_result"));
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class FastRestoreExec_args : TBase
    {
      private int _iTaskID;
      private VMFastRestoreExecParam _exeParam;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// Named ExeParam here while the backup and restore args use ExecParam; the wire name
      /// exeParam has no effect on decoding, which matches ID 2.
      /// </summary>
      public VMFastRestoreExecParam ExeParam { get { return _exeParam; } set { __isset.exeParam = true; this._exeParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, exeParam; }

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
              ExeParam = new VMFastRestoreExecParam();
              // The nested read shares iprot; a failure inside it still unwinds this struct's
              // recursion count through finally.
              ExeParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("FastRestoreExec_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          if (ExeParam != null && __isset.exeParam) { oprot.WriteFieldBegin(new TField("exeParam", TType.Struct, 2)); ExeParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class FastRestoreExec_result : TBase
    {
      private int _success;
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // Status code from FastRestoreExec; skipped fields keep the loop going until Stop.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("FastRestoreExec_result"));
          // process calls this on the server to send the status back inside the Reply message.
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RelocateVMachine_args : TBase
    {
      private int _iTaskID;
      private VMRelocateExecParam _exeParam;
      public int ITaskID { get { return _iTaskID; } set { __isset.iTaskID = true; this._iTaskID = value; } }
      /// <summary>
      /// Relocation parameters as field 2; the server's handler receives null when the field was
      /// absent.
      /// </summary>
      public VMRelocateExecParam ExeParam { get { return _exeParam; } set { __isset.exeParam = true; this._exeParam = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool iTaskID, exeParam; }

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
              ExeParam = new VMRelocateExecParam();
              ExeParam.Read(iprot);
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
          oprot.WriteStructBegin(new TStruct("RelocateVMachine_args"));
          if (__isset.iTaskID) { oprot.WriteFieldBegin(new TField("iTaskID", TType.I32, 1)); oprot.WriteI32(ITaskID); oprot.WriteFieldEnd(); }
          // Fields go out in ID order, 1 then 2, each only when flagged.
          if (ExeParam != null && __isset.exeParam) { oprot.WriteFieldBegin(new TField("exeParam", TType.Struct, 2)); ExeParam.Write(oprot); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }

    [Serializable]
    public partial class RelocateVMachine_result : TBase
    {
      private int _success;
      /// <summary>
      /// Assigned by the processor's lambda from iface_.RelocateVMachine on the server and by Read
      /// on the client.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public Isset __isset;
      [Serializable]
      public struct Isset { public bool success; }

      public void Read(TProtocol iprot)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          iprot.ReadStructBegin();
          for (TField field = iprot.ReadFieldBegin(); field.Type != TType.Stop; field = iprot.ReadFieldBegin())
          {
            // As in every _result struct in this file, only ID 1 is kept and anything else is
            // skipped.
            if (field.ID == 1 && field.Type == TType.I32) Success = iprot.ReadI32();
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
          oprot.WriteStructBegin(new TStruct("RelocateVMachine_result"));
          // Emits field 1 and then Stop; with success unflagged the reply decodes on the client as
          // MissingResult.
          if (__isset.success) { oprot.WriteFieldBegin(new TField("success", TType.I32, 1)); oprot.WriteI32(Success); oprot.WriteFieldEnd(); }
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }
        finally { oprot.DecrementRecursionDepth(); }
      }
    }
  }
}
