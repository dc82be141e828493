/*
 * Reports a task's progress as the sum of per-VM percentages, capped at 100.
 */
using WELBELOR.HyperV.Common;
using CSharpRPC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELBELOR.HyperVClient
{
    public class WelbelorTask : TaskBase
    {

        /// <summary>
        /// Static, so every WelbelorTask instance shares this one lock.
        /// </summary>
        private static object lockObj = new object();
        public WelbelorTask()
        {
            VmPercents = new List<VmProcess>();
        }
        public TaskCallBack CallBack { get; set; }
        public List<VmProcess> VmPercents { get; set; }

        public int GetTotalPercent()
        {
            lock (lockObj)
            {
                // Convert.ToInt32 rounds the decimal sum to the nearest integer, ties to even;
                // 33.5 three times gives 100.5, which becomes 100, and an empty list gives 0.
                int totalPercent = Convert.ToInt32(VmPercents.Sum(v => v.Percent));
                // Sums above 100, such as 60 plus 50, are reported as 100.
                if (totalPercent > 100)
                {
                    return 100;
                }
                else
                {
                    return totalPercent;
                }
            }
        }

    }
    public class VmProcess
    {
        public string VMID { get; set; }
        public decimal Percent { get; set; }
    }
    
}
