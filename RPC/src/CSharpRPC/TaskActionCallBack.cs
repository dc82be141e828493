/*
 * Keeps one task's current action and its status on top of TaskCallBack, and reports each change
 * through the inherited SetTaskItemAction with the stored task id and device id 0. Plain progress
 * updates go out only while the status is running, while finish, cancel and explicit status
 * changes report progress 100. An action still open when the object is collected is closed as
 * finished with error 0.
 */
namespace CSharpRPC
{
    using RPC.CMN;

    using System;

    public class TaskActionCallBack : TaskCallBack
    {
        public TaskActionCallBack(String strAddr, short nPort, int iTaskID, emVMTaskAction emActionID) :
            base(strAddr, nPort)
        {
            m_emActionID = emActionID;
            m_eStatus = emStatus.StatusRunning;
            m_iTaskDevID = 0;
            m_iTaskID = iTaskID;
        }

        /// <summary>
        /// Leaves the action id and status at their zero defaults, so the finalizer sends nothing
        /// until a progress call with an action id sets one.
        /// </summary>
        public TaskActionCallBack(String strAddr, short nPort, int iTaskID) :
            base(strAddr, nPort)
        {
            m_iTaskDevID = 0;
            m_iTaskID = iTaskID;
        }
        /// <summary>
        /// Runs before the base finalizer, which closes the connection, so this last report is sent
        /// while the link can still be open.
        /// </summary>
        ~TaskActionCallBack()
        {
            if ((m_eStatus != emStatus.StatusFinnish) &&
                (m_eStatus != emStatus.StatusCancel) &&
                ((int)m_emActionID > 0))
            {
                SetTaskActionFinished(0);
            }
        }

        public override void SetTaskActionProgressAndItemCompleted(int iTaskID, String strUuid, long iProgress)
        {
            // Task id and uuid are ignored here, and the completed value is cast to int and sent
            // as progress, so a value of 75 reports progress 75.
            SetTaskActionProgress((int)iProgress);
        }
        public override void SetTaskActionProgress(int iProgress)
        {
            if (m_eStatus == emStatus.StatusRunning)
            {
                // After a finish or cancel, plain progress updates are dropped until a call with
                // an action id sets the status back to running.
                SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, iProgress, 0);
            }
        }
        public override void SetTaskActionProgress(emVMTaskAction emActionID, int iProgress)
        {
            // Switching to a different action first closes the previous one, unless it was finished
            // or cancelled, as finished with error 0. Repeating the same id only updates progress.
            // Either way the status goes back to running.
            if ((m_eStatus != emStatus.StatusFinnish) && (m_eStatus != emStatus.StatusCancel) && ((int)m_emActionID > 0) && (m_emActionID != emActionID))
            {
                SetTaskActionFinished(0);
            }

            m_eStatus = emStatus.StatusRunning;        
            m_emActionID = emActionID;

            SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, iProgress, 0);
        }
        public override void SetTaskActionProgress(emVMTaskAction emActionID, emStatus emState)
        {
                // Stores whatever status is given, with progress 100 and error 0. The emActionID
                // argument is neither stored nor sent.
                m_eStatus = emState;
                m_iErrorCode = 0;
                SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, 100, m_iErrorCode);
        }
        public override void SetTaskActionFinished(emVMTaskAction emActionID, int iError)
        {
            // The emActionID argument is unused, so the report names the stored action.
            m_eStatus = emStatus.StatusFinnish;
            m_iErrorCode = iError;
            SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, 100,m_iErrorCode);
        }
        public override void SetTaskActionFinished(int iError)
        {
            m_eStatus = emStatus.StatusFinnish;
            m_iErrorCode = iError;
            SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, 100,m_iErrorCode);
        }
        public override void SetTaskActionCanceled()
        {
            m_eStatus = emStatus.StatusCancel;
            m_iErrorCode = 0;
            SetTaskItemAction(m_iTaskID, m_iTaskDevID, (int)m_emActionID, m_eStatus, 100,m_iErrorCode);
        }
        private emStatus   m_eStatus;
        private emVMTaskAction        m_emActionID;
        private int        m_iTaskID;
        /// <summary>
        /// Set to zero in both constructors and changed nowhere in this class.
        /// </summary>
        private int        m_iTaskDevID;
        private int        m_iErrorCode;
    }
}
