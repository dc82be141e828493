using System;
using System.Threading.Tasks;

namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// ExportNoticeEvents to show the progress during VM Export 
    /// </summary>
    public class ExportNoticeEvent : EventArgs
    {
        /// <summary>
        /// VM Id
        /// </summary>
        private string vmid;

        /// <summary>
        /// VM Name
        /// </summary>
        private string vmname;

        /// <summary>
        /// VM IP address
        /// </summary>
        private string ipAddress;

        /// <summary>
        /// action
        /// </summary>
        private string action;
        /// <summary>
        /// step description
        /// </summary>
        private string step;

        /// <summary>
        /// message to be displayed
        /// </summary>
        private string message;
        /// <summary>
        /// % completion
        /// </summary>
        private int completePercent;

        /// <summary>
        /// Task Id
        /// </summary>
        private int taskId;

        /// <summary>
        /// Constructor to set up the argument for event
        /// </summary>
        /// <param name="vmid"></param>
        /// <param name="vmname"></param>
        /// <param name="action"></param>
        /// <param name="step"></param>
        /// <param name="message"></param>
        /// <param name="completePercent"></param>
        public ExportNoticeEvent(string vmid, string vmname, string action, string step, string message,int completePercent)
        {
            // Everything except the host address and task Id is fixed here and has no setter, so a
            // handler sees the same values for the whole life of the event.
            this.vmid = vmid;
            this.vmname = vmname;
            this.action = action;
            this.step = step;
            this.message = message;
            // The percentage is stored as given, with no check on range, so values below 0 or
            // above 100 pass through to handlers unchanged.
            this.completePercent = completePercent;
        }

        /// <summary>
        /// VM ID
        /// </summary>
        public string VmId
        {
            get { return vmid; }
        }

        /// <summary>
        /// VM Name
        /// </summary>
        public string VmName
        {
            get { return vmname; }
        }

        /// <summary> 
        /// IP address
        /// </summary>
        public string IpAddress
        {
            // Returns null unless SetHostIP has been called, since the constructor never sets it.
            get { return ipAddress; }
        }

        /// <summary>
        /// Action
        /// </summary>
        public string Action
        {
            get { return action; }
        }

        /// <summary>
        /// step description
        /// </summary>
        public string Step
        {
            get {  return step; }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// %completion
        /// </summary>
        public int CompletePercent
        {
            get {  return completePercent; }
        }

        /// <summary>
        /// task Id
        /// </summary>
        public int TaskId
        {
            get { return taskId; }
        }

        /// <summary>
        /// function to set the host IP'
        /// </summary>
        /// <param name="ipAddress"></param>
        public void SetHostIP(string ipAddress)
        {
            // Only the constructor and this setter assign the address, so IpAddress stays null
            // until SetHostIP is called; a later call overwrites the value already seen by any
            // handler holding this instance.
            this.ipAddress = ipAddress;
        }

        /// <summary>
        /// function to set the task Id
        /// </summary>
        /// <param name="iTaskID"></param>
        public void SetTaskInfo(int iTaskID)
        {
            // The task Id is not a constructor argument, so it reads 0 until this is called;
            // callers cannot tell an unset task from a task numbered 0.
            taskId = iTaskID;
        }
    }
}
