/*
 * Declares the synchronous calls a VMware service handler must provide. They read a managing
 * host's inventory and fetch one machine's details. They run backups and restores, each in three
 * variants that take either of two parameter types. They also run a fast restore and delete its
 * result, relocate a machine, and set a task's state. Every task call takes an integer task ID
 * first.
 */
using System;
using Thrift.Protocol;
using RPC.MSG;

namespace RPC.VM
{
  /// <summary>
  /// The agent's VMware service: the interfaces its handler implements.
  /// </summary>
  public partial class RpcVMWareOperator {
    public interface ISync {
      VMCenter GetVCenter(MsgAddVCenter addMsg);
      ResponseGetVMDetail GetVMDetail(MsgGetVMDetailFromVHost theVM);
      int BackupExec(int iTaskID, VMBackupExecParam execParam);
      int BackupExecV2(int iTaskID, VMBackupExecParamV2 execParam);
      int BackupExecV3(int iTaskID, VMBackupExecParam execParam);
      int RestoreExec(int iTaskID, VMRestoreExecParam execParam);
      int RestoreExecV2(int iTaskID, VMRestoreExecParamV2 execParam);
      int RestoreExecV3(int iTaskID, VMRestoreExecParam execParam);
      VMFastRestoreReturn FastRestoreExec(int iTaskID, VMFastRestoreExecParam execParam);
      int FastRestoreDelete(int iTaskID, VMFastRestoreDeleteParam deleteParam);
      VMRelocateReturn RelocateVMachine(int iTaskID, VMRelocateExecParam execParam);
      int SetTaskStat(int iTaskID, int iStat);
    }

    /// <summary>
    /// Iface adds no members to ISync.
    /// </summary>
    public interface Iface : ISync {
    }
  }
}
