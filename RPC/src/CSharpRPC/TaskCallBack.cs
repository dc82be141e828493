/*
 * Sends task and task-item updates to a Thrift service registered as RpcTaskCallBackVM, over a
 * framed, multiplexed binary connection to a fixed address and port. The constructor connects once
 * through Begin, and the finalizer closes the transport through End. Each send method takes one
 * shared lock and calls the remote method if the transport is open. Otherwise it reconnects
 * through Begin at most once per m_nWaitTryTime and drops the update if the wait has not passed.
 * The virtual action hooks do nothing here. TaskActionCallBack overrides them and reports through
 * SetTaskItemAction.
 */
namespace CSharpRPC
{
    using System.Reflection;
    using Thrift.Transport;
    using Thrift.Protocol;
    using System;
    using RPC.TASK;
    using RPC.VM;
    using RPC.CMN;

    public class TaskCallBack : ITaskCallBack
    {
        /// <summary>
        /// The address and port are stored before Begin because Begin reads both. A failed connect
        /// here is only logged, and a later send retries as soon as TickCount64 minus
        /// m_nLastTryTime reaches the wait.
        /// </summary>
        public TaskCallBack(String strAddr,  short nPort)
        {
            m_strAddr = strAddr;
            m_nPort = nPort;
            Begin();
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected, after any subclass finalizer,
        /// and closes the transport without taking m_lock.
        /// </summary>
        ~TaskCallBack()
        {
            End();
        }

        /// <summary>
        /// Builds a new framed socket transport and client on every call and closes and replaces the
        /// old ones.
        /// Framing and the multiplexed name RpcTaskCallBackVM must match how the server is set up,
        /// or calls fail. Returns false instead of throwing.
        /// </summary>
        public bool Begin()
        {
            try
            {
                // The previous transport is closed before it is replaced, so repeated reconnects
                // do not leave earlier sockets open.
                if (m_pTransport != null)
                    m_pTransport.Close();
                // The protocol and client are rebuilt together with the transport, because both
                // are built on top of the transport object they were given.
                m_pTransport = new TFramedTransport(new TSocket(m_strAddr, m_nPort));
                TMultiplexedProtocol pProtocol = new TMultiplexedProtocol(new TBinaryProtocol(m_pTransport), "RpcTaskCallBackVM");
                m_pTaskCallBack = new RpcTaskCallBackVM.Client(pProtocol);
                // If Open throws, m_pTransport stays the new unopened transport, so the send
                // methods see IsOpen as false, and m_nLastTryTime keeps its earlier value.
                m_pTransport.Open();
                // Zero lets the next failure reconnect at once, because TickCount64 minus 0 is at
                // least 8000 once the system has run for 8 seconds.
                m_nLastTryTime = 0;
                return m_pTransport.IsOpen;
            }
            catch (TTransportException exp)
            {
                Debug(MethodBase.GetCurrentMethod().Name, exp);
            }
            catch (Exception exp)
            {
                Debug(MethodBase.GetCurrentMethod().Name, exp);
            }
            return false;
        }

        /// <summary>
        /// Every send method below repeats this loop under m_lock. Only one send or reconnect runs
        /// at a time, and other callers wait while Begin connects. Each update is sent at most
        /// once. When the link stays down the update is dropped, not queued, and the caller gets no
        /// result either way.
        /// </summary>
        public void SetTaskStat(int iTaskID, emTaskStat iStat)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        // With an open link the update is sent and the method returns at once. An
                        // exception from the remote call falls into the catch blocks below.
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskStat(iTaskID, iStat);
                            return;
                        }

                        // With a closed link, a reconnect happens only when m_nWaitTryTime has
                        // passed since the last stamp. Example: last stamp at 10000 ms and a call
                        // at 15000 ms gives 5000, below 8000, so the update is dropped. A call at
                        // 18000 ms gives 8000, stamps 18000 and reconnects.
                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        // NotOpen reconnects at once without stamping the time. If that Begin
                        // fails, the next pass still applies the wait check before trying again.
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            // Any other transport failure stamps the time and drops this update,
                            // so later calls that find the link closed wait m_nWaitTryTime before
                            // reconnecting.
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {			            
        		        // Errors that are not transport errors also stamp the time and drop the
        		        // update, with no reconnect.
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    // Breaking here drops the update. Reaching Begin means one reconnect is due.
                    if (!bTry)
                    {
                        break;
                    }
                    // After a successful Begin, m_nLastTryTime is 0 and the next pass sends. If
                    // Begin fails after the time check stamped m_nLastTryTime, the next pass finds
                    // the wait unmet and breaks.
                    Begin();
                }
            }
        }

        /// <summary>
        /// Status for one item of the task, named by strUuid, uses the same send-or-reconnect loop
        /// as SetTaskStat.
        /// </summary>
        public void SetTaskItemStat(int iTaskID, string strUuid, emTaskStat iStat)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskItemStat(iTaskID, strUuid, iStat);       
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Forwards the task's total size as a long, unchanged, under the same loop and drop rules
        /// as SetTaskStat.
        /// </summary>
        public void SetTaskTotalSize(int iTaskID, long llTotalSize)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskTotalSize(iTaskID, llTotalSize);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Item-level total size, sent with the item's uuid, under the same loop and drop rules as
        /// SetTaskStat.
        /// </summary>
        public void SetTaskItemTotalSize(int iTaskID, String strUuid, long llTotalSize)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {

                            m_pTaskCallBack.SetTaskItemTotalSize(iTaskID, strUuid, llTotalSize);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Task-level completed size, passed through as given, under the same loop and drop rules
        /// as SetTaskStat.
        /// </summary>
        public void SetTaskCompletedSize(int iTaskID, long llCompletedSize)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskCompletedSize(iTaskID, llCompletedSize);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Also reached from SetTaskActionProgressAndItemCompleted in this class. The uuid check
        /// sits inside the open-link branch, so a closed link still goes through the reconnect rule
        /// first, even for an update that will not be sent.
        /// </summary>
        public void SetTaskItemCompletedSize(int iTaskID, String strUuid, long llCompletedSize)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            // An empty uuid is not sent, yet the method returns as if the update
                            // were done.
                            if (strUuid != "")
                            {
                                m_pTaskCallBack.SetTaskItemCompletedSize(iTaskID, strUuid, llCompletedSize);
                            }
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Same retry rule as SetTaskStat. The message string goes out as given; without one it is
        /// empty.
        /// </summary>
        public void SetTaskResult(int iTaskID, emTaskResult iResult, int iError, String stringErrorMsg = "")
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskResult(iTaskID, iResult, iError, stringErrorMsg);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Item-level form of SetTaskResult. Here the message has no default value, so callers must
        /// pass one.
        /// </summary>
        public void SetTaskItemResult(int iTaskID, String strUuid, emTaskResult iResult, int iError, String stringErrorMsg)
        {
            lock (m_lock)
            {
                while (true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskItemResult(iTaskID, strUuid, iResult, iError, stringErrorMsg);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
                        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Sends only an action id for the task, with no status or progress. TaskActionCallBack
        /// reports its actions through SetTaskItemAction instead.
        /// </summary>
        public void SetTaskAction(int iTaskID, int iActionId)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskAction(iTaskID, iActionId);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Carries action id, status, progress and error for one device of a task.
        /// TaskActionCallBack sends every change through here with device id 0, and with progress
        /// 100 on finish or cancel.
        /// </summary>
        public void  SetTaskItemAction(int iTaskID, int iTaskDevID, int iActionID, emStatus iStatus, int iProgress, int iError)
        {
            lock (m_lock)
            {
                while(true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskItemAction(iTaskID, iTaskDevID, iActionID, iStatus, iProgress, iError);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
        		        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// Shorter overload that always sends progress 0. For example, (5, 0, 3, status, 7) sends
        /// progress 0 with error 7.
        /// </summary>
        public void SetTaskItemAction(int iTaskID, int iTaskDevID, int iActionID, emStatus iStatus, int iError)
        {
            SetTaskItemAction(iTaskID, iTaskDevID, iActionID, iStatus, 0, iError);
        }

        /// <summary>
        /// Takes only the task id and the detail object, with no uuid. The generated client
        /// serializes the object during the call.
        /// </summary>
        public void SetTaskItemBackupDetail(int iTaskID, VMBackupMachineDetail vmBackupDetail)
        {
            lock (m_lock)
            {
                while (true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskItemBackupDetail(iTaskID, vmBackupDetail);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
                        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// The remote method called here is SetTaskItemBackupMode, so use that name when tracing
        /// the call on the server side.
        /// </summary>
        public void SetTaskItemRealBackupMode(int iTaskID, String strUuid, int iNewBackupMode)
        {
            lock (m_lock)
            {
                while (true)
                {
                    bool bTry = false;
                    try
                    {
                        if (m_pTransport.IsOpen)
                        {
                            m_pTaskCallBack.SetTaskItemBackupMode(iTaskID, strUuid, iNewBackupMode);
                            return;
                        }

                        if (Environment.TickCount64 - m_nLastTryTime >= m_nWaitTryTime)
                        {
                            m_nLastTryTime = Environment.TickCount64;
                            bTry = true;
                        }
                    }
                    catch (TTransportException exp)
                    {
                        TTransportException.ExceptionType eType = exp.Type;
                        if (eType == TTransportException.ExceptionType.NotOpen)
                        {
                            bTry = true;
                        }
                        else
                        {
                            m_nLastTryTime = Environment.TickCount64;
                        }
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }
                    catch (Exception exp)
                    {
                        m_nLastTryTime = Environment.TickCount64;
                        Debug(MethodBase.GetCurrentMethod().Name, exp);
                    }

                    if (!bTry)
                    {
                        break;
                    }
                    Begin();
                }
            }
        }

        /// <summary>
        /// The default forwards the item's completed size. TaskActionCallBack overrides this to
        /// send the value as action progress instead.
        /// </summary>
        public virtual void SetTaskActionProgressAndItemCompleted(int iTaskID, String strUuid, long llCompletedSize)
        {
            SetTaskItemCompletedSize(iTaskID, strUuid, llCompletedSize);
        }
        /// <summary>
        /// These action hooks are empty here, so calling them on a plain TaskCallBack sends
        /// nothing. TaskActionCallBack overrides each of them.
        /// </summary>
        public virtual void SetTaskActionProgress(emVMTaskAction emActionID, int iProgress)
        {
            
        }
        public virtual void SetTaskActionProgress(emVMTaskAction emActionID, emStatus emState)
        {
            
        }
        public virtual void SetTaskActionProgress(int iProgress)
        {

        }
        public virtual void SetTaskActionFinished(int iError)
        {
        }

        public virtual void SetTaskActionFinished(emVMTaskAction emActionID, int iError)
        {
        }

        public virtual void SetTaskActionCanceled()
        {
        }

        /// <summary>
        /// Writes to the console only. Callers pass MethodBase.GetCurrentMethod().Name, so the
        /// output starts with the sending method's name, such as SetTaskStat.
        /// </summary>
        public void Debug(String strFunction, Exception exp)
        {
            Console.Write(strFunction + " Error :" + exp.ToString() + "\n"); 
        }
        /// <summary>
        /// Closes the current transport without taking the lock and leaves it in place. A later
        /// send finds IsOpen false and reconnects by the usual wait rule.
        /// </summary>
        public void End()
        {
            Console.Write("Cleanup Connect");
            Console.Write("\n");
            m_pTransport.Close();
        }

        /// <summary>
        /// Both public fields are replaced on every Begin, so a reference kept elsewhere can point
        /// to an old, closed transport or client.
        /// </summary>
        public RpcTaskCallBackVM.Client m_pTaskCallBack;
        public TTransport m_pTransport;
        private String             m_strAddr;
        private short              m_nPort;
        /// <summary>
        /// Time of the last reconnect attempt or recorded failure, in TickCount64 milliseconds. It
        /// is reset to 0 after each successful Begin.
        /// </summary>
        private long               m_nLastTryTime;
        /// <summary>
        /// Minimum gap in milliseconds between reconnect attempts, measured with
        /// Environment.TickCount64.
        /// </summary>
        private long               m_nWaitTryTime = 8000;
        /// <summary>
        /// Shared by every send method, so their remote calls and reconnects never overlap with one
        /// another.
        /// </summary>
        private Object             m_lock = new Object();
    }
}
