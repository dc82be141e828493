/*
 * Connects this service to VMware vCenter and ESXi hosts and copies their objects into the RPC
 * message types that the VMware operator interface returns. InitVCenterAndEsxi builds a vCenter
 * object from the given credentials, reuses a matching one from the caller's table, connects, and
 * asks it for the requested host. When no usable host comes back, it connects to the host directly
 * with the same credentials. Those host objects are cached in m_hashVmObj, keyed by host IP and
 * guarded by a lock. GetVmEntity then finds a virtual machine on a connected host by name or UUID,
 * and the Translate methods copy attributes from vCenter, host, VM and disk objects into VMCenter,
 * VMHost, VMMachine and VMDisk.
 */
using CSharpRPC;
using RPC.CMN;
using RPC.MSG;
using RPC.VM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using VMM65;

namespace UtilService
{
	public partial class VmESXiHandler : RpcVMWareOperator.Iface, RpcVMWareOperator.ISync
	{
		//ESXi列表
		private Hashtable m_hashVmObj;
		private static object lockTask = new object();
		private Dictionary<int, emTaskStat> m_hashTaskStatus;
		private VmManager m_vmmanager;
		private static readonly object m_lockObject = new object();

        /// <summary>
        /// Win32 call that sets the minimum and maximum working-set size of a process, given its
        /// handle.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

		public static void ClearMemory()
		{
		}

		public VmESXiHandler()
		{
			// The host cache is created here, so it exists before any caller locks on it in
			// InitVCenterAndEsxi.
			m_hashVmObj = new Hashtable();
		}

		public bool IsCancel(int iTaskID)
		{
			return true;
		}

		public string NormalPathToPrefixPath(string strPath)
		{
			return null;
		}

		private void SetTaskStatus(int iTaskID, bool isAdd)
		{
		}

		public VMCenter GetVCenter(MsgAddVCenter addMsg)
		{
			return null;
		}

		public ResponseGetVMDetail GetVMDetail(MsgGetVMDetailFromVHost theVM)
		{
			return null;
		}

        /// <summary>
        /// 获取指纹信息
        /// </summary>
        /// <param name="vCenter">vCenter</param>
        /// <param name="vEsxi">vEsxi</param>
        /// <param name="strThumbprint">指纹</param>
        /// <returns>0:成功，-1:失败</returns>
		public int GetThumbprint(CvCenter vCenter, CvExsi vEsxi, ref string strThumbprint)
		{
			int ret = 0;
            return ret;
		}

		private void InvokeCallback(TaskCallBack taskCallBack, int iProgress, int iTaskID, string StrUuid, int BackupMode, int errCode, string errText)
		{
		}

		public int BackupExec(int iTaskID, VMBackupExecParam execParam)
		{
            return 0;
        }

        public int BackupExecV2(int iTaskID, VMBackupExecParamV2 execParam)
        {
            return 0;
        }

        public int BackupExecV3(int iTaskID, VMBackupExecParam execParam)
        {
            return 0;
        }

        public int RestoreExec(int iTaskID, VMRestoreExecParam execParam)
        {
            return 0;
        }

        public int RestoreExecV2(int iTaskID, VMRestoreExecParamV2 execParam)
        {
            return 0;
        }

        public int RestoreExecV3(int iTaskID, VMRestoreExecParam execParam)
        {
            return 0;
        }

        private void MappingID(int tid)
        {
        }

        private string GetSplitChar(string backupPath)
        {
            return null;
        }

        public VMFastRestoreReturn FastRestoreExec(int iTaskID, VMFastRestoreExecParam execParam)
        {
            return null;
        }

        private string GetLocalIps()
        {
            return null;
        }

        /// <summary>
        /// 获取vCenter连接信息以及Esxi
        /// </summary>
        /// <param name="vCenterIP">vCenter IP地址</param>
        /// <param name="centerUserName">用户名</param>
        /// <param name="centerPwd">密码</param>
        /// <param name="centerPort">端口</param>
        /// <param name="vHostIP">宿主机IP</param>
        /// <param name="vCenter">vCenter对象参数</param>
        /// <param name="esxi">Esxi对象参数</param>
        private CErrorInfo InitVCenterAndEsxi(Hashtable hashVCenter, string vCenterIP, string centerUserName, string centerPwd, int centerPort,
                string vHostIP, out CvCenter vCenter, out CvExsi esxi,bool bGetVM=false)
        {            
            // Both out values start as null so every early return, including the one after a
            // failed standalone host connect, leaves them defined; callers must null-check esxi
            // and vCenter before use.
            vCenter = null;
            esxi = null;
            CErrorInfo err = new CErrorInfo();
            bool bEsxiCon = false;
            bool bVCenterCon = false;

            // Starts as the requested host IP. It may be swapped for the vCenter address, and it
            // goes back to vHostIP whenever it matches a local adapter or the host lookup throws.
            string strEsxiIp = vHostIP;

            // Only these two exact exception types make the outer catch fall back to a direct host
            // connection. List.Contains compares Type objects by equality, so subclasses of them
            // are rethrown instead.
            List<Type> lstExceptions = new List<Type>();
            lstExceptions.Add(typeof(Microsoft.CSharp.RuntimeBinder.RuntimeBinderException));
            lstExceptions.Add(typeof(System.ComponentModel.Win32Exception));
            try
            {
                //1) 获取vCenter信息
                CvCenter tempVCenter = new CvCenter();
                tempVCenter.setAttribute("IP", vCenterIP);
                tempVCenter.setAttribute("userName", centerUserName);
                tempVCenter.setAttribute("password", centerPwd);
                tempVCenter.setAttribute("port", centerPort.ToString());
                tempVCenter.Name = vCenterIP;

                //优先级：VCenter > ESXi
                //2) 先尝试利用vCenter对象去获取服务
                //a) 从已有的服务中，判断是否符合要求查找到合适服务
                if (null != hashVCenter)
                {
                    // The caller's table is keyed by vCenter IP. A cached object that isEquals the
                    // freshly built one is reused; otherwise the fresh one replaces it, so changed
                    // credentials or port get a new object.
                    if (CvCenter.isEquals(tempVCenter, (CvCenter)hashVCenter[vCenterIP]))
                    {
                        vCenter = (CvCenter)hashVCenter[vCenterIP];

                    }
                    else
                    {
                        vCenter = tempVCenter;
                        hashVCenter[vCenterIP] = vCenter;         // 确保hash表中保留合法的vCenter对象
                    }
                }
                else
                {
                    // The parameter is passed by value, so this new table lives only for this call
                    // and the caller still holds null afterwards.
                    hashVCenter = new Hashtable();
                    hashVCenter.Add(vCenterIP, new CvCenter());
                    vCenter = tempVCenter;
                    hashVCenter[vCenterIP] = vCenter;           // 确保hash表中保留合法的vCenter对象
                }
                // A connect failure drops the cache entry so the next call builds a fresh object.
                // The rethrow keeps the exception's type, so the outer catch switches to a direct
                // host connection for the two listed exception types.
                try
                {
                    // The query type is set before every Connect, including on a reused cached
                    // object.
                    vCenter.QueryType = CvCenter.QUERY_ESXI;
                    err = vCenter.Connect();
                }
                catch (Exception e1)
                {
                    err.attr["Description"] = e1.Message;
                    err.ErrorCode = (int)vCenter.LastError;
                    hashVCenter.Remove(vCenterIP);
                    throw;
                }
                // The host is looked up through vCenter only after a successful connect. Otherwise
                // esxi stays null and step 3 connects to the host directly.
                if (vCenter.LastError == EMThreadExecR.ERR_SUCCESS)
                {
                    string strVCenterHostIP = "";
                    // 比较vhost_ip是否为vCenter管辖下的ESXi
                    //b)如果走到这里，表示没有现成的vCenter服务可以使用，判断IP地址是否合法符合要求
                    if (null != vCenter.IpObj.Address)
                    {
                        // When vHostIP passes IsIPRight against the vCenter address, the lookup
                        // below uses the vCenter address instead of vHostIP. When it does not,
                        // strEsxiIp keeps vHostIP.
                        if (!IsIPRight(vHostIP, vCenter.IpObj.Address.ToString()))
                        {
                            esxi = null;
                        }
                        else
                        {
                            strEsxiIp = vCenter.IpObj.Address.ToString();
                        }
                    }
                    try
                    {
                        // Any exception from the lookup or the adapter scan below is swallowed by
                        // the inner catch, which clears esxi and falls through to the direct host
                        // connection.
                        esxi = vCenter.GetESXiByName(strEsxiIp);

                        DataUtil dataUtil = new DataUtil();
                        IList<NetInfo> lstNet = dataUtil.GetNetInfoIList();
                        //根据IP匹配本地网卡，如果不匹配则在ESXi上找不到此HOST
                        foreach (NetInfo n in lstNet)
                        {
                            // Example: strEsxiIp was replaced by the vCenter address, and that
                            // address is one of this machine's own adapter IPs. The host found for
                            // it is dropped, and strEsxiIp goes back to vHostIP.
                            if (n.ip.Equals(strEsxiIp))
                            {
                                esxi = null;
                                strEsxiIp = vHostIP;
                                break;
                            }
                        }
                        if (null != esxi)
                        {
                            err.attr["Description"] = "";
                            err.ErrorCode = (int)vCenter.LastError;
                        }
                    }
                    catch (Exception)
                    {
                        esxi = null;
                        strEsxiIp = vHostIP;
                    }
                }

                //3) 若vCenter没有获取到合法的有效ESXi服务对象，则单独获取单例一个ESXi
                if (null == esxi || esxi.LastError != EMThreadExecR.ERR_SUCCESS)
                {
                    DataUtil dataUtil = new DataUtil();
                    IList<NetInfo> lstNet = dataUtil.GetNetInfoIList();
                    //根据IP匹配本地网卡，如果不匹配则在ESXi上找不到此HOST
                    foreach (NetInfo n in lstNet)
                    {
                        if (n.ip.Equals(strEsxiIp))
                        {
                            esxi = null;
                            strEsxiIp = vHostIP;
                            break;
                        }
                    }
                    // The standalone host connection is made when the vCenter gave no host.
                    if (esxi == null)
                    {
                        CvExsi tempEsxi = new CvExsi();
                        tempEsxi.setAttribute("IP", strEsxiIp);
                        tempEsxi.setAttribute("hostUserName", centerUserName);
                        tempEsxi.setAttribute("hostPassword", centerPwd);
                        tempEsxi.setAttribute("port", centerPort.ToString());
                        // The object connects to strEsxiIp but is named and cached under vHostIP.
                        // The two differ when vCenter gave no host without throwing and strEsxiIp
                        // still holds the vCenter address.
                        tempEsxi.Name = vHostIP;
                        // The lock keeps the lookup, replacement and Connect on one cache entry
                        // together when several calls use this handler at once.
                        lock (m_hashVmObj)
                        {
                            // A cached host with the same IP, user name, password and port is
                            // reused; a differing one is replaced; with none, one is added.
                            esxi = (CvExsi)m_hashVmObj[vHostIP];
                            if (null != esxi)
                            {
                                if (CvExsi.isEquals(tempEsxi, esxi))
                                {
                                    esxi = (CvExsi)m_hashVmObj[vHostIP];
                                }
                                else
                                {
                                    esxi = tempEsxi;
                                    m_hashVmObj[vHostIP] = esxi;           // 确保hash表中保留合法的ESXi对象                                   
                                }
                            }
                            else
                            {
                                m_hashVmObj.Add(vHostIP, new CvExsi());
                                esxi = tempEsxi;
                                m_hashVmObj[vHostIP] = esxi;                    // 确保hash表中保留合法的esxi对象

                            }
                            esxi.QueryType = CvExsi.QUERY_VM;
                            // err now holds the direct-connect result. On a nonzero code the entry
                            // is dropped so the next call rebuilds it, and the method returns with
                            // esxi still pointing at the failed object.
                            err = esxi.Connect();
                            if (err.ErrorCode != 0)
                            {
                                m_hashVmObj.Remove(vHostIP);
                                return err;
                            }
                        }

                    }

                    if (null == esxi || esxi.LastError != EMThreadExecR.ERR_SUCCESS)
                    {
                        return err;
                    }


                }
                // This line is reached only with a host whose LastError is success. vCenter is
                // never null here, because it is assigned in both branches above.
                esxi.IsGetVMInfo = bGetVM;
                if (bGetVM)
                {
                    IList<CVirtualMachine> vmList = vCenter.GetVirtualMachineList(VMODE_ITEM.VI_GetVirtualMachine_ALL);
                }
            }
            catch (Exception ex)
            {
                Type type = ex.GetType();
                if (lstExceptions.Contains(type))
                {
                    // The fallback host is built from strEsxiIp as it stood when the exception was
                    // thrown, with the vCenter user name, password and port as host credentials.
                    esxi = new CvExsi();
                    esxi.setAttribute("IP", strEsxiIp);
                    esxi.setAttribute("hostUserName", centerUserName);
                    esxi.setAttribute("hostPassword", centerPwd);
                    esxi.setAttribute("port", centerPort.ToString());
                    esxi.Name = vHostIP;
                    lock (m_hashVmObj)
                    {
                        if (null != m_hashVmObj[vHostIP])
                        {
                            // A reused or replaced entry is not connected in this path. Connect
                            // runs only when no entry existed for vHostIP.
                            if (CvExsi.isEquals(esxi, (CvExsi)m_hashVmObj[vHostIP]))
                            {
                                esxi = (CvExsi)m_hashVmObj[vHostIP];
                            }
                            else
                            {
                                m_hashVmObj[vHostIP] = esxi;

                            }
                        }
                        else
                        {
                            m_hashVmObj.Add(vHostIP, new CvExsi());
                            m_hashVmObj[vHostIP] = esxi;

                            esxi.QueryType = CvExsi.QUERY_VM;
                            err = esxi.Connect();
                            if (err.ErrorCode != 0)
                            {
                                m_hashVmObj.Remove(vHostIP);
                                return err;
                            }
                        }
                    }
                }
                else
                {
                    // Exceptions of any other type leave the method and reach the caller.
                    throw ex;
                }
            }

            bVCenterCon = false;
            bEsxiCon = false;
            // A connection counts as usable only when its object exists and its LastError is
            // ERR_SUCCESS.
            if (null != esxi && esxi.LastError == EMThreadExecR.ERR_SUCCESS)
            {
                bEsxiCon = true;
            }
            if (null != vCenter && vCenter.LastError == EMThreadExecR.ERR_SUCCESS)
            {
                bVCenterCon = true;
            }
            if (!bVCenterCon && !bEsxiCon)
            {
                // err is returned on both paths. It holds the result of the last connect or host
                // lookup that set it.
                return err;
            }

            return err;
        }

        public int FastRestoreDelete(int iTaskID, VMFastRestoreDeleteParam deleteParam)
        {
            return 0;
        }

        /// <summary>
        /// 获取当前虚拟机实体
        /// </summary>
        /// <param name="strUuid">uuid</param>
        /// <param name="esxi">主机对象</param>
        /// <returns>虚拟机对象</returns>
        private CVirtualMachine GetVmEntity(string strUuid, CvExsi esxi, string vmName)
        {
            // A null strUuid or vmName makes the Length checks throw, so both must be non-null
            // strings.
            CVirtualMachine vm = null;
            bool bFind = false;
            // A non-empty name always wins: both branches look up by name whenever vmName has
            // text. The UUID is searched only when vmName is empty.
            if (0 == strUuid.Length && vmName.Length > 0)
            {
                vm = esxi.GetVirtualMachineInfoByName(vmName);
                if (null != vm)
                {
                    bFind = true;
                }
            }
            else
            {
                //获取虚拟机名称.uuid将来有可能为空，记录名称
                if (vmName.Length != 0)
                {
                    vm = esxi.GetVirtualMachineInfoByName(vmName);
                    if (null != vm)
                    {
                        bFind = true;
                    }
                }
                else
                {
                    // A refreshed VM list is fetched and the first VM whose UUID equals strUuid
                    // exactly, case-sensitively, is taken.
                    IList<CVirtualMachine> vmList = esxi.GetVirtualMachineInfo(VMODE_ITEM.VI_GetVirtualMachine_REFRESH);
                    foreach (CVirtualMachine v in vmList)
                    {
                        if (v.UUID.Equals(strUuid))
                        {
                            vm = v;
                            bFind = true;
                            break;
                        }

                    }
                }
            }
            // The result is never null. When nothing is found, an empty CVirtualMachine carries
            // the reason in LastError, so callers must check LastError.
            if (null == vm && bFind == false)
            {
                vm = new CVirtualMachine();
                // The error depends on whether a name was given. A name that matched nothing gives
                // ERR_VM_NOT_FIND_BY_NAME, and an empty name gives ERR_VM_UUID_NONEXISTENT.
                if (vmName.Length != 0)
                {
                    vm.LastError = EMThreadExecR.ERR_VM_NOT_FIND_BY_NAME;
                }
                else
                {
                    vm.LastError = EMThreadExecR.ERR_VM_UUID_NONEXISTENT;
                }
            }

            return vm;
        }

        public VMRelocateReturn RelocateVMachine(int iTaskID, VMRelocateExecParam execParam)
        {           
            return null;
        }

        private VMRelocateReturn MigrateFromBackupPoints(int iTaskID, VMRelocateExecParam execParam)
        {          
            return null;
        }

        private VMRelocateReturn MigrateFromInstantVMachine(int iTaskID, VMRelocateExecParam execParam)
        {          
            return null;
        }

        public int SetTaskStat(int iTaskID, int iStat)
        {
            return 0;
        }

        /// <summary>
        /// 将vCenter转化为VMCenter对象
        /// </summary>
        /// <param name="vCenter"></param>
        /// <returns></returns>
        private VMCenter TranslateVCenter(CvCenter vCenter)
        {
            VMCenter res = new VMCenter();
            res.VCenterIp = vCenter.getAttribute("IP");
            res.VCenterUserName = vCenter.getAttribute("userName");
            res.VCenterPassword = vCenter.getAttribute("password");
            // int.Parse throws if the stored port attribute is missing or not numeric.
            res.VCenterPort = int.Parse(vCenter.getAttribute("port"));
            // Version and BuildNumber are fixed values here, not read from the vCenter object.
            res.Version = 4;
            res.BuildNumber = "-";
            return res;
        }
        /// <summary>
        /// 将Esxi转化为VMHost对象
        /// </summary>
        /// <param name="esxi"></param>
        /// <returns></returns>
        private VMHost TranslateVmEsxi(CvExsi esxi)
        {
            VMHost res = new VMHost();
            // HostKey comes from the host's "id" attribute. The port is not copied into VMHost.
            res.HostKey = esxi.getAttribute("id");

            res.HostTsvcName = esxi.getAttribute("hostName");
            res.HostIp = esxi.getAttribute("IP");
            res.HostUserName = esxi.getAttribute("hostUserName");
            res.HostPassword = esxi.getAttribute("hostPassword");
            res.VMwareVersion = esxi.esxiVersion;
            res.VMwareBuildNumber = esxi.esxiBuildNum;
            return res;
        }

        private VMHostStroage TranslateHostStorage(CvDatastore ds)
        {
            return null;
        }

        /// <summary>
        /// 将虚拟机转化为VMMachine对象
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private VMMachine TranslateVMMachine(CVirtualMachine vm)
        {
            VMMachine res = new VMMachine();
            res.MachineName = vm.getAttribute("vmname");
            // Disks are numbered from 1 in DiskList order, so a VM with three disks gives them
            // StorageHardLineNo 1, 2 and 3.
            int index = 1;
            res.VirtualDisk = new List<VMDisk>();
            foreach (CvDisk dsk in vm.DiskList)
            {
                VMDisk theDisk = TranslateVMDisk(dsk);
                theDisk.StorageHardLineNo = index;
                ++index;
                res.VirtualDisk.Add(theDisk);
            }
            res.NetworkAdapter = vm.getAttribute("NetworkAdapter");
            // uint.Parse throws on a missing, non-numeric or negative CpuNumber or Memory
            // attribute.
            res.CPUNum = uint.Parse(vm.getAttribute("CpuNumber"));
            res.Memory = uint.Parse(vm.getAttribute("Memory"));
            
            res.DiskMode = vm.DiskMode;
            return res;
        }
        /// <summary>
        /// 将VirtualDisk转化为VMDisk对象
        /// </summary>
        /// <param name="dsk"></param>
        /// <returns></returns>
        private VMDisk TranslateVMDisk(CvDisk dsk)
        {
            VMDisk res = new VMDisk();
            res.Size = dsk.CapacityInBytes;
            res.StorageType = dsk.storageType;
            res.StoragePath = dsk.vmdkPath;
            //storage-disk-thin-provisioned
            res.StorageThinProvisioned = 0;
            // The text match is exact and case-sensitive: "Static" maps to 0, "Thin" to 1 and
            // "Thick" to 2. Any other text, or no attribute, maps to 0.
            if (dsk.getAttribute("ThinProvisioned") != null)
            {
                if ("Static".Equals(dsk.getAttribute("ThinProvisioned")))
                {
                    res.StorageThinProvisioned = 0;
                }
                else if ("Thin".Equals(dsk.getAttribute("ThinProvisioned")))
                {
                    res.StorageThinProvisioned = 1;
                }
                else if ("Thick".Equals(dsk.getAttribute("ThinProvisioned")))
                {
                    res.StorageThinProvisioned = 2;
                }
                else
                {
                    res.StorageThinProvisioned = 0;
                }

            }
            else
            {
                res.StorageThinProvisioned = 0;
            }
            // Disk mode and sharing mode are always sent as 0, whatever the source disk has.
            res.StorageDiskMode =0;
            res.StorageSharingMode = 0;
            return res;
        }
    }
}
