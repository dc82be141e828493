/*
 * Drives a virtual-machine host over SSH by running vim-cmd and shell commands and parsing their
 * text output into VmEntity and EsxiSnapshot objects. The host address and credentials are set
 * once in the constructor, and every method opens its own short-lived SshClient. Most methods log
 * in with a password, while ExecuteSSH uses keyboard-interactive login and returns only the
 * command's stderr, which callers treat as empty on success. The higher-level operations combine
 * the lower ones: ReloadConfig runs CloseVM, a reload and then PowerOnVM, the snapshot methods
 * read the list first, ChangeConfig ends in UploadConfig, and GetVm calls GetOSName for each row.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VMHelper
{
    class SSHHelper
    {
        #region 变量
        /// <summary>
        /// 宿主机IP
        /// </summary>
        string hostIP;
        /// <summary>
        /// 连接宿主机用户名
        /// </summary>
        string userName;
        /// <summary>
        /// 连接宿主机密码
        /// </summary>
        string password;
        int port;
        #endregion

        #region 基础方法
        /// <summary>
        /// 无参构造
        /// </summary>
        public SSHHelper()
        {
        }
        /// <summary>
        /// 配置连接信息
        /// </summary>
        /// <param name="ip">目标主机IP地址</param>
        /// <param name="username">登录用户名</param>
        /// <param name="password">登录密码</param>
        /// <param name="port">端口</param>
        public SSHHelper(string ip, string username, string password, int port = 22)
        {
            this.hostIP = ip;
            this.userName = username;
            this.password = password;
            this.port = port;
        }
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns>空/错误信息</returns>
        internal string TestConnect()
        {
            // Returns null when a password login connects and disconnects without an exception;
            // otherwise returns the host and the exception text.
            try
            {
                //实例化SSH客户端
                using var client = new SshClient(hostIP, userName, password);
                client.Connect();
                client.Disconnect();
                client.Dispose();
                return null;
            }
            catch (Exception exception)
            {
                return $"{hostIP} connect failed,{exception.Message}";
            }
        }
        /// <summary>
        /// 执行命令并获取执行结果
        /// </summary>
        /// <param name="command">待执行的命令</param>
        /// <returns>输出结果/错误信息</returns>
        internal string ExecuteSSH(string command)
        {
            string error;
            try
            {
                //实例化SSH客户端
                var keyboardInteractive = new KeyboardInteractiveAuthenticationMethod(userName);
                keyboardInteractive.AuthenticationPrompt += HandleKeyEvent;
                // Always connects on port 22, answering password prompts through HandleKeyEvent.
                using var client = new SshClient(new ConnectionInfo(hostIP, 22, userName, keyboardInteractive));
                client.ConnectionInfo.Timeout = TimeSpan.FromMinutes(60);
                //连接
                client.Connect();
                //执行命令
                var output = client.RunCommand(command);
                //输出执行结果
                error = output.Error;
                client.Disconnect();
                client.Dispose();
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
            // Only stderr is returned, never stdout. It is empty when the command wrote nothing to
            // stderr, and it holds the exception message when the connection or command throws.
            // Callers that need stdout redirect it with 1>&2.
            return error;
        }

        /// <summary>
        /// Sets the stored password as the response to every prompt whose text contains "password",
        /// ignoring case.
        /// </summary>
        private void HandleKeyEvent(object sender, AuthenticationPromptEventArgs e)
        {
            foreach (var prompt in e.Prompts)
            {
                if (prompt.Request.ToLower().Contains("password"))
                {
                    prompt.Response = password;
                }
            }
        }

        /// <summary>
        /// 根据虚拟机配置文件Key，获取对应的操作系统类型
        /// </summary>
        /// <param name="row">配置行</param>
        /// <param name="path">配置位置</param>
        /// <returns></returns>
        string GetOSName(string row, string path)
        {
            // Only guestOS or guestFullName rows produce a name; any other row returns null, so
            // GetVm keeps scanning.
            if (row.Contains("guestOS") || row.Contains("guestFullName"))
            {
                // Takes the raw text after the first '='. Quotes and spaces are kept as they are.
                var osName = row.Substring(row.IndexOf("=", StringComparison.Ordinal) + 1);
                path = path.Replace("\"", "");
                // For "/vmfs/volumes/ds1/web01/web01.vmx" the parts are "", "vmfs", "volumes",
                // "ds1", "web01" and "web01.vmx". The loop tries the prefixes "", "/vmfs", and so
                // on up to "/vmfs/volumes/ds1/web01", never the file itself, and opens a new
                // connection for each one.
                var pathParts = path.Split('/');
                for (int i = 0; i < pathParts.Length; i++)
                {
                    if (i > 0)
                    {
                        var filePath = string.Join("/", pathParts.Take(i));
                        using var client = new SshClient(hostIP, userName, password);
                        client.ConnectionInfo.Timeout = new TimeSpan(0, 10, 0);
                        //连接
                        client.Connect();
                        if (client.IsConnected)
                        {
                            //执行命令
                            SshCommand cmd = client.RunCommand($"cd {ShellQuote(filePath)}&&cat vmware.log|grep 'DictionaryLoad: Entry'");
                            if (string.IsNullOrEmpty(cmd.Error))
                            {
                                var output = cmd.Result;
                                //输出执行结果
                                string[] outs = output.Split('\n');
                                if (outs.Any())
                                {
                                    // Only the first log line that mentions the slot number of
                                    // pciBridge0 or pciBridge6 is used.
                                    var outrow = outs.FirstOrDefault(o => o.Contains("pciBridge0.pciSlotNumber") || o.Contains("pciBridge6.pciSlotNumber"));
                                    if (!string.IsNullOrEmpty(outrow))
                                    {
                                        string value = GetQuotedValue(outrow);
                                        // A row ending in = "32" yields 32, which returns osName +
                                        // "_64", while "17" returns osName unchanged. A null value
                                        // becomes 0, and a non-numeric value throws out through
                                        // GetVm.
                                        int slotNumber = Convert.ToInt32(value);
                                        client.Disconnect();
                                        client.Dispose();
                                        if (slotNumber >= 32)
                                        {
                                            return osName + "_64";
                                        }
                                        else
                                        {
                                            return osName;
                                        }
                                    }
                                }
                            }
                        }
                        client.Disconnect();
                    }
                }
                // No prefix produced a slot line, so the plain name is returned.
                return osName;
            }
            return null;
        }
        /// <summary>
        /// 查询虚拟机配置信息
        /// </summary>
        /// <param name="vmid">虚拟机Id</param>
        /// <param name="vmName">虚拟机名称</param>
        /// <returns>虚拟机配置</returns>
        public Tuple<VmEntity, string> GetVm(int vmid, string vmName)
        {
            // Fields not found in the output stay null, and the caller sees them on the returned
            // entity.
            var vm = new VmEntity();
            vm.Id = vmid;
            // Holds the vmPathName value across rows, so GetOSName only gets a directory if that
            // row came before the guest OS row.
            var path = string.Empty;
            using var client = new SshClient(hostIP, userName, password);
            client.ConnectionInfo.Timeout = new TimeSpan(0, 10, 0);
            //连接
            client.Connect();
            var connected = client.IsConnected;
            if (connected)
            {
                //执行命令
                SshCommand cmd = client.RunCommand($"vim-cmd vmsvc/get.config {vmid}");
                // Any stderr output leaves the entity with only its Id set.
                if (string.IsNullOrEmpty(cmd.Error))
                {
                    var output = cmd.Result;
                    //输出执行结果
                    string[] outs = output.Split('\n');
                    if (outs.Any())
                    {
                        for (int i = 0; i < outs.Length; i++)
                        {
                            var row = outs[i];
                            //17  : 数据存储
                            if (row.Contains("datastore"))
                            {
                                // Keeps the text before the first backslash, then the part after
                                // its last '['. Only brackets and spaces at the ends are trimmed.
                                var dataStore = row.Split('\\').FirstOrDefault();
                                dataStore = dataStore.Split('[').LastOrDefault().Trim(new char[] { '[', ']', ' ' });
                                vm.DataStore = dataStore;
                            }
                            //18  : 配置文件目录
                            if (row.Contains("vmPathName"))
                            {
                                // Everything after the last '=' on the row, including any quotes,
                                // becomes the config path and is passed to GetOSName later.
                                path = row.Split('=').LastOrDefault();
                                vm.ConfigPath = path;
                            }
                            // Works in two stages: rows are matched against vmName until the name
                            // is found, and after that each row is offered to GetOSName. The loop
                            // stops once both the name and the OS are set.
                            if (!vm.Name.IsNoE())
                            {
                                if (!vm.OSName.IsNoE())
                                {
                                    break;
                                }
                                else
                                {
                                    var osName = GetOSName(row, path);
                                    if (!string.IsNullOrEmpty(osName))
                                    {
                                        vm.OSName = osName;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (row.Contains($"vmx-{vmName}-{vmid}"))
                                {
                                    // Puts a backslash before the first occurrence of each listed
                                    // character before the name test below.
                                    row = EscapeSpecialChars(row);
                                }
                                if (row.Contains(vmName))
                                {
                                    vm.Name = vmName;
                                    if (!vm.OSName.IsNoE())
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                client.Disconnect();
                client.Dispose();
            }
            // The message is empty when the connection succeeded, even if the command itself
            // failed.
            return Tuple.Create(vm, connected ? "" : $"连接服务器{this.hostIP}失败");
        }

        private string EscapeSpecialChars(string value)
        {
            // Order matters because each pass changes the string used by the next one. For
            // "a-b_c", '_' is handled first, giving "a-b\_c", and then '-' gives "a\-b\_c". Only
            // the first occurrence of each character is escaped.
            char[] specChars = new char[] {
                '*',//匹配前面的字符任意次， 
                '?',//匹配前面字符0或1次。意思就是，要么有1次，要么没有。 
                '+',//匹配前面的子表达式一次或多次。 
                '^',//匹配输入字符串的开始位置! 
                '$',//匹配输入字符串的结束位置!
                '_','-'
            };
            foreach (var chr in specChars)
            {
                if (value.Contains(chr))
                {
                    var index = value.IndexOf(chr);
                    value = value.Substring(0, index) + "\\" + value.Substring(index, value.Length - index);
                }
            }
            return value;
        }
        /// <summary>
        /// 关闭虚拟机
        /// </summary>
        /// <param name="id">虚拟机Id</param>
        /// <returns>操作结果</returns>
        internal bool CloseVM(int id)
        {
            var status = false;
            // Uses a password login with a 20-minute timeout, independent of ExecuteSSH.
            using (var client = new SshClient(hostIP, userName, password))
            {
                client.ConnectionInfo.Timeout = new TimeSpan(0, 20, 0);
                //连接
                client.Connect();
                if (client.IsConnected)
                {
                    var getStateCommand = $"vim-cmd vmsvc/power.getstate {id}";
                    SshCommand cmd;
                    string state;
                    //开始操作
                    cmd = client.RunCommand(getStateCommand);
                    state = cmd.Result;
                    // A machine that is already off skips the power-off command and goes straight
                    // to the check below.
                    if (state.Contains("Powered on"))
                    {
                        cmd = client.RunCommand($"vim-cmd vmsvc/power.off {id}");
                    }
                    // The state is read again so that success reflects the host's actual state
                    // afterwards, not the exit of power.off.
                    cmd = client.RunCommand(getStateCommand);
                    state = cmd.Result;
                    if (state.Contains("Powered off"))
                    {
                        status = true;
                    }
                }
            }
            return status;
        }
        /// <summary>
        /// 启动机器
        /// </summary>
        /// <param name="id">虚拟机Id</param>
        /// <returns>操作结果</returns>
        internal bool PowerOnVM(int id)
        {
            var poweredOn = false;
            // ExecuteSSH returns only stderr, so stdout is redirected there to capture the state
            // text. The output must start with "Retrieved runtime" before the state is believed.
            var output = ExecuteSSH($"vim-cmd vmsvc/power.getstate {id} 1>&2");
            if (output?.StartsWith("Retrieved runtime") == true)
            {
                if (output.Contains("Powered off"))
                {
                    output = ExecuteSSH($"vim-cmd vmsvc/power.on {id}");
                    // Power-on counts as successful only when stderr holds exactly that runtime
                    // line after trimming.
                    if (output?.Trim() == "Retrieved runtime info")
                    {
                        poweredOn = true;
                    }
                }
                else
                {
                    // Any state other than "Powered off" counts as already running.
                    poweredOn = true;
                }
            }
            return poweredOn;
        }
        /// <summary>
        /// 重新读取虚拟机配置文件
        /// </summary>
        /// <param name="id">虚拟机Id</param>
        /// <returns>操作结果</returns>
        internal string ReloadConfig(int id)
        {
            var errorMsg = "";
            // The machine must be off before the reload, and it is powered on again afterwards.
            if (CloseVM(id))
            {
                //重新读取虚拟机配置
                errorMsg = ExecuteSSH($"vim-cmd vmsvc/reload {id}");
                // Returns null on full success, or the reload's stderr text if the machine still
                // came back on.
                if (PowerOnVM(id)) return errorMsg.IsNoE() ? null : errorMsg;
                // When the reload error and the power-on failure are both present, they are joined
                // with '|'.
                errorMsg += "|开启机器失败";
            }
            else errorMsg = "关闭机器失败";
            return errorMsg;
        }

        /// <summary>
        /// 查询虚拟机列表
        /// </summary>
        /// <returns>虚拟机列表</returns>
        public Tuple<List<VmEntity>, string> GetVms()
        {
            var vms = new List<VmEntity>();
            var errorMessage = string.Empty;
            using var client = new SshClient(hostIP, userName, password);
            client.ConnectionInfo.Timeout = new TimeSpan(0, 10, 0);
            //连接
            client.Connect();
            // Not being connected leaves the list empty and sets only the error message.
            if (client.IsConnected)
            {
                //执行命令
                SshCommand cmd = client.RunCommand("vim-cmd vmsvc/getallvms");
                var output = cmd.Result;
                //输出执行结果
                string[] outs = output.Split('\n');
                if (outs.Any())
                {
                    foreach (var row in outs)
                    {
                        // Skips the header row, and also blank or short rows such as the empty
                        // string after the final newline.
                        if (row.StartsWith("Vmid") || row.Length < 10) continue;
                        // Assumes the id column is exactly 10 characters wide. For the row "12
                        // web01   [datastore1] web01/web01.vmx  ...", the id is 12, the name is
                        // "web01", the datastore is "datastore1", the vmx file is "web01.vmx", and
                        // the path is "[datastore1] web01/web01.vmx".
                        var idColumn = row.Substring(0, 10);
                        var rest = row.Substring(10, row.Length - 10);
                        //数字
                        var id = idColumn.TrimStart(' ').TrimEnd(' ').ToInt();

                        var bracketParts = rest.Split('[');
                        var slashParts = rest.Split('/');
                        var name = bracketParts.FirstOrDefault().TrimEnd(' ');
                        // Uses the last '[' in the row, and the vmx file name runs from the last
                        // '/' up to the next space.
                        var dataStore = bracketParts.LastOrDefault().Split(']').FirstOrDefault();
                        var vmxFile = slashParts.LastOrDefault().Split(' ').FirstOrDefault();
                        var path = $"[{dataStore}] {name}/{vmxFile}";
                        vms.Add(new VmEntity()
                        {
                            Id = id,
                            Name = name,
                            DataStore = dataStore,
                            ConfigPath = path
                        });
                    }
                }
            }
            else
            {
                errorMessage = $"连接服务器{this.hostIP}失败";
            }
            client.Disconnect();
            return Tuple.Create(vms, errorMessage);
        }

        /// <summary>
        /// 变更虚拟机配置
        /// </summary>
        /// <param name="vm">待变更的配置</param>
        /// <param name="options">变更信息</param>
        /// <returns></returns>
        public Tuple<bool, string> ChangeConfig(VmEntity vm, Dictionary<string, string> options, bool isLocal)
        {
            bool status = false;
            var errorMessage = string.Empty;
            // A VM with no config path is rejected, and nothing is written.
            if (vm.ConfigPath.IsNoE() == false)
            {
                var lines = string.Empty;
                // Builds a comma-prefixed list such as ",memSize,numvcpus", which is used only for
                // the log line.
                var keys = options.Keys.Aggregate(string.Empty, (cur, key) => cur + $",{key}");
                MyLogHelper.log.Info($"ChangeConfig => 虚拟机 {vm.Name} 配置变更 {keys}");
                foreach (var op in options)
                {
                    var value = op.Value;
                    // For pciBridge keys a null becomes an empty value, so the key is still
                    // written. Null values for other keys are dropped.
                    if (op.Key.Contains("pciBridge"))
                    {
                        if (value is null)
                        {
                            value = "";
                        }
                    }
                    if (value == null)
                    {
                        //不做处理
                    }
                    else
                    {
                        // With {"memSize":"2048","pciBridge0.present":null,"foo":null}, the lines
                        // are memSize="2048" and pciBridge0.present= , and foo is omitted.
                        if (value == "")
                        {
                            lines += $"{op.Key}=\n";
                        }
                        else
                        {
                            lines += $"{op.Key}=\"{value}\"\n";
                        }
                    }
                }
                // The script is a heredoc that replaces the whole config file with only the lines
                // built here, not a merge with the existing contents.
                var script = $"#!/bin/sh\ncat <<EOF>{ShellQuote(vm.ConfigPath)}\n" + lines + "EOF";
                string scriptPath;
                if (isLocal)
                {
                    // In the local case the script is only written to the working directory. No
                    // upload runs, so the error stays empty and the status is true.
                    scriptPath = $"{Environment.CurrentDirectory}\\change_conf.sh";
                    File.WriteAllText(scriptPath, script);
                }
                else
                {
                    // A file name prefixed with the id keeps scripts for different machines apart.
                    scriptPath = "E:/vmLog/" + vm.Id + "_" + "change_conf.sh";
                    using (StreamWriter writer = new StreamWriter(scriptPath, false))
                    {
                        writer.Write(script);
                        writer.Close();
                    }
                    // With Id 7 and config ".../web01/web01.vmx", the script is
                    // "E:/vmLog/7_change_conf.sh" and the copy is "E:/vmLog/7_7_web01.vmx".
                    string configCopyPath = scriptPath.Replace("change_conf.sh", vm.Id + "_" + vm.ConfigPath.Split('/').LastOrDefault());
                    File.Copy(scriptPath, configCopyPath, true);
                    errorMessage = UploadConfig(vm, configCopyPath).Item2;
                }
                // Success means that UploadConfig, or the local branch, left no error text.
                status = errorMessage.IsNoE();
            }
            else
            {
                errorMessage = $"虚拟机 {vm.Name} 不包含有效配置文件信息";
            }
            return Tuple.Create(status, errorMessage);
        }

        /// <summary>
        /// 下载虚拟机配置
        /// </summary>
        /// <param name="vm">虚拟机实体对象</param>
        /// <param name="outFile">输出文件（可选）</param>
        /// <returns></returns>
        public Tuple<bool, string> DownloadConfig(VmEntity vm, string outFile = "")
        {
            var status = false;
            return Tuple.Create(status, "");
        }



        /// <summary>
        /// 获取虚拟机/快照列表
        /// </summary>
        /// <param name="path"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        internal Tuple<bool, List<string>> GetFileList(string path, string suffix)
        {
            var files = new List<string>();
            using var client = new SshClient(hostIP, userName, password);
            client.ConnectionInfo.Timeout = new TimeSpan(0, 10, 0);
            //连接
            client.Connect();
            if (client.IsConnected)
            {
                //执行命令
                SshCommand cmd = client.RunCommand($"ls -al {ShellQuote(path)} |grep {ShellQuote(suffix)} |grep -v grep");
                var output = cmd.Result;
                //输出执行结果
                string[] outs = output.Split('\n');
                foreach (var line in outs)
                {
                    // Lines shorter than 25 characters, such as the "total" line or blank lines,
                    // cannot hold the fixed columns and are skipped.
                    if (line.Length < 25) continue;
                    //group      
                    var fromGroup = line.Substring(25);
                    var groupEnd = fromGroup.IndexOf(" ", StringComparison.Ordinal);
                    var fromSize = (fromGroup.Substring(groupEnd, fromGroup.Length - groupEnd)).TrimStart(' ');
                    //time                    
                    var sizeEnd = fromSize.IndexOf(" ", StringComparison.Ordinal);
                    var fromTime = fromSize.Substring(8 + sizeEnd).TrimStart(' ');
                    var timeEnd = fromTime.IndexOf(" ", StringComparison.Ordinal);
                    var fileName = fromTime.Substring(timeEnd, fromTime.Length - timeEnd).TrimStart(' ');
                    // Keeps only names with these extensions; "-flat.vmdk" names already match
                    // ".vmdk".
                    if (new[] { ".vmdk", ".hlog", "-flat.vmdk", ".vmx" }.Any(n => fileName.EndsWith(n)))
                    {
                        files.Add(fileName.TrimEnd(' '));
                    }
                }
            }
            client.Disconnect();
            // The flag is true whether or not the connection succeeded, so an empty list can also
            // mean a failed connection.
            return Tuple.Create(true, files);
        }

        /// <summary>
        /// 上传虚拟机配置
        /// </summary>
        /// <param name="vm">虚拟机实体</param>
        /// <param name="fileName">配置文件</param>
        /// <returns></returns>
        public Tuple<bool, string> UploadConfig(VmEntity vm, string fileName)
        {
            var status = false;
            var errorMessage = string.Empty;

            // The second mv runs only if the first one succeeds: the current config is moved to
            // /tmp/<name>.vmx, then /vmfs/volumes/Test/<id>_<name>.vmx is moved into its place.
            errorMessage = ExecuteSSH($"mv {ShellQuote(vm.ConfigPath)} {ShellQuote("/tmp/" + vm.Name + ".vmx")} &&" +
                                      $"mv {ShellQuote("/vmfs/volumes/Test/" + vm.Id + "_" + vm.Name + ".vmx")} {ShellQuote(vm.ConfigPath)} ");
            // Any stderr text from either mv counts as failure.
            status = errorMessage.IsNoE();
            return Tuple.Create(status, errorMessage);
        }

        public Tuple<string, int> CreateSnapshot(int vmid, string vmName,string newSnapshotName)
        {
            int snapshotId = -1;
            string errorMessage = null ;
            var result = GetVmSnapshot(vmid.ToString());
            // If the snapshot list cannot be read, no snapshot is created and the result is (null,
            // -1).
            if (result.Item1 == 0 && result.Item2.IsNoE())
            {
                //存在快照
                if (result.Item3 != null && result.Item3.Count > 0)
                {
                    var names = result.Item3.Select(s => s.Name).ToList();
                    // The new id is predicted as the last listed id plus one, so ids 1 and 2 give
                    // 3. A duplicate name leaves -1 and an error.
                    if (names.All(s => s != newSnapshotName)) snapshotId = result.Item3.Last().Id + 1;
                    else
                    {
                        //失败，新建同名的快照
                        errorMessage = "新建的快照已经存在";
                    }
                }//完全新建 
                else snapshotId = 1;
                // Skipped when the name already exists, because snapshotId then stays -1.
                if (snapshotId > 0)
                {
                    //新建快照
                    var createError = ExecuteSSH($"vim-cmd vmsvc/snapshot.create {vmid} {ShellQuote(newSnapshotName)} ");
                    if (!string.IsNullOrEmpty(createError))
                    {
                        errorMessage = createError;
                    }
                }
            }
            return Tuple.Create(errorMessage, snapshotId);
        }

        /// <summary>
        /// With '=', returns the text between the first double quote after '=' and the last double
        /// quote. Otherwise it returns the text between the first and last single quotes. Any
        /// substring error yields null.
        /// </summary>
        private string GetQuotedValue(string row)
        {
            //数据存储
            //FsName : 文件系统
            try
            {
                int start;
                int length;
                if (row.Contains("="))
                {
                    // For x = "snap1", the start is just past the first quote after '=', and the
                    // length runs to the last quote, giving "snap1". If the row has no quote,
                    // IndexOf returns -1, so the start is 0 and the length is -1; Substring throws
                    // and null is returned.
                    start = row.IndexOf("\"", row.IndexOf("=", StringComparison.Ordinal), StringComparison.Ordinal) + 1;
                    length = row.LastIndexOf("\"", StringComparison.Ordinal) - start;
                }
                else
                {
                    // For a 'b' c, the result is b.
                    start = row.IndexOf("'", StringComparison.Ordinal) + 1;
                    length = row.LastIndexOf("'", StringComparison.Ordinal) -
                        row.IndexOf("'", StringComparison.Ordinal) - 1;
                }
                return row.Substring(start, length).TrimStart(' ');
            }
            catch (Exception ex)
            {
                Console.WriteLine($"{ex.StackTrace})-({ex.Message}");
            }
            return null;
        }

        public Tuple<int, string, List<EsxiSnapshot>> GetVmSnapshot(string vmid)
        {
            // Result codes: 0 is success, 1 means empty output, 2 means stderr text from
            // snapshot.get, and 3 means not connected.
            var resultCode = 0;
            var msg = string.Empty;
            var esxiSnapshots = new List<EsxiSnapshot>();
            using var client = new SshClient(hostIP, userName, password);
            client.ConnectionInfo.Timeout = new TimeSpan(0, 10, 0);
            //连接
            client.Connect();
            if (client.IsConnected)
            {
                //执行命令
                SshCommand cmd = client.RunCommand($"vim-cmd vmsvc/snapshot.get {ShellQuote(vmid)}");
                if (string.IsNullOrEmpty(cmd.Error))
                {
                    var output = cmd.Result;
                    //输出执行结果
                    string[] outs = output.Split('\n');
                    if (outs.Any())
                    {
                        for (int j = 0; j < outs.Length; j++)
                        {
                            var row = outs[j];
                            // Each snapshot entry begins with a "Snapshot " row, and its fields
                            // are read from fixed offsets after it.
                            if (row.StartsWith("Snapshot "))
                            {
                                var snapshotId = GetQuotedValue(row);
                                //昨天 22:11:26
                                DateTime createTime = DateTime.Now;
                                // The layout is decided by the row two below the header. If it
                                // holds createTime, the name comes from the row before the header
                                // and the time is combined with today's date. If it holds
                                // displayName, the date comes from the next row; otherwise it
                                // comes from four rows down.
                                var rowname = outs[j + 2];
                                var name = GetQuotedValue(rowname);
                                if (rowname.Contains("createTime"))
                                {
                                    name = GetQuotedValue(outs[j - 1]);
                                    var time = GetQuotedValue(rowname)?.Split(' ').LastOrDefault()?.Split(':');
                                    if (time?.Length == 3)
                                    {
                                        // A time of "22:11:26" becomes today's date at 22:11:26.
                                        createTime = DateTime.Now.Date.AddHours(time[0].ToInt())
                                            .AddMinutes(time[1].ToInt()).AddSeconds(time[2].ToInt());
                                    }
                                }
                                else if (rowname.Contains("displayName"))
                                {
                                    // Moving j forward also means the outer loop does not look at
                                    // these rows again.
                                    j = j + 1;
                                    row = outs[j];
                                    if (DateTime.TryParse(GetQuotedValue(row), out var parsedTime)) createTime = parsedTime;
                                }
                                else
                                {
                                    j = j + 4;
                                    row = outs[j];
                                    if (DateTime.TryParse(GetQuotedValue(row), out var parsedTime)) createTime = parsedTime;
                                }

                                // If no date was parsed, the creation time stays at the time of
                                // this call.
                                esxiSnapshots.Add(new EsxiSnapshot()
                                {
                                    Id = snapshotId.ToInt(),
                                    Name = name,
                                    CreateTime = createTime.ToString()
                                });
                            }
                        }
                    }
                    else
                    {
                        msg = output;
                        resultCode = 1;
                    }
                }
                else
                {
                    resultCode = 2;
                    msg = cmd.Error;
                }
            }
            else
            {
                resultCode = 3;
                msg = $"连接{this.hostIP}失败：{client.ConnectionInfo} {client.IsConnected}";
            }
            client.Disconnect();
            client.Dispose();
            return Tuple.Create(resultCode, msg, esxiSnapshots);
        }

        /// <summary>
        /// 移除快照
        /// </summary>
        /// <param name="vmid">虚拟机Id</param>
        /// <param name="snapshotId">快照Id</param>
        /// <returns></returns>
        public Tuple<string, int> RemoveSnapshot(string vmid, int snapshotId)
        {
            string errorMessage = null;
            var result = GetVmSnapshot(vmid);
            if (result.Item1 == 0 && result.Item2.IsNoE())
            {
                // An existing id removes that snapshot's children. Otherwise the last listed
                // snapshot itself is removed.
                if (result.Item3.Any(f => f.Id == snapshotId))
                {
                    var removeError = ExecuteSSH($@"vim-cmd vmsvc/snapshot.removechildren {ShellQuote(vmid)} {snapshotId}");
                    if (!removeError.IsNoE()) errorMessage = removeError;
                }
                else if (result.Item3.Any())
                {
                    snapshotId = result.Item3.Last().Id;
                    var removeError = ExecuteSSH($@"vim-cmd vmsvc/snapshot.remove {ShellQuote(vmid)} {snapshotId} 0 ");
                    if (!removeError.IsNoE()) errorMessage = removeError;
                }
            }
            // The list is read again after removal, so the returned id reflects the host's state
            // afterwards.
            result = GetVmSnapshot(vmid);
            if (result.Item1 == 0 && result.Item2.IsNoE())
            {
                //存在快照
                if (result.Item3?.Count > 0)
                {
                    // Returns the smallest remaining id, or 0 when no snapshots remain or the list
                    // cannot be read.
                    return Tuple.Create(errorMessage, result.Item3.Min(f => f.Id));
                }
            }
            return Tuple.Create(errorMessage, 0);
        }

        /// <summary>
        /// 销毁虚拟机
        /// </summary>
        /// <param name="id">虚拟机Id</param>
        /// <returns>操作结果</returns>
        internal bool DestroyVM(int id)
        {
            var destroyed = false;
            var output = ExecuteSSH($"vim-cmd vmsvc/destroy {id}");
            // Success is the runtime line alone on stderr; a failure (such as a powered-on
            // machine) follows it with the fault text.
            if (output?.Trim() == "Retrieved runtime info")
            {
                destroyed = true;
            }
            return destroyed;
        }

        private static string ShellQuote(string value)
        {
            // Wraps the value in single quotes and turns each embedded ' into '\'' , so it's
            // becomes 'it'\''s'. A null value becomes ''.
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        #endregion

    }
}
