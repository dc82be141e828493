/*
 * Wraps an SSH.NET SftpClient to upload, download, delete, list and rename files on a remote host.
 * The constructor only builds the client with keyboard-interactive authentication and long
 * timeouts. Connect must be called before any transfer, and Disconnect ends the session. Whenever
 * the server asks for a password, HandleKeyEvent answers with the password stored at construction.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace VMHelper
{
    public class SFtp
    {
        private SftpClient sftp;
        private string pwd;
        public bool Connected => true;
        public SFtp(string host, int port, string username, string password)
        {
            this.pwd = password;
            var keyboardInteractive = new KeyboardInteractiveAuthenticationMethod(username);
            // Keyboard-interactive login gets its password through prompts, so this handler
            // answers them.
            keyboardInteractive.AuthenticationPrompt += this.HandleKeyEvent;
            this.sftp = new SftpClient(new ConnectionInfo(host, port, username, new AuthenticationMethod[]
            {
                keyboardInteractive,
            }));
            // A single SFTP request may run for up to 60 minutes before it times out, and a
            // keepalive is sent every 60 seconds.
            this.sftp.OperationTimeout = TimeSpan.FromMinutes(60.0);
            this.sftp.KeepAliveInterval = TimeSpan.FromSeconds(60.0);
        }

        private void HandleKeyEvent(object sender, Renci.SshNet.Common.AuthenticationPromptEventArgs e)
        {
            foreach (var prompt in e.Prompts)
            {
                // The match ignores case, so a prompt such as "Password:" is answered; prompts
                // without that word get no response.
                if (prompt.Request.ToLower().Contains("password"))
                {
                    prompt.Response = this.pwd;
                }
            }
        }
        public bool Connect()
        {
            this.sftp.Connect();
            return true;
        }
        public void Disconnect()
        {
            this.sftp.Disconnect();
        }
        public void Put(string localPath, string remotePath)
        {
            using (FileStream fileStream = new FileStream(localPath, FileMode.Open))
            {
                sftp.UploadFile(fileStream, remotePath);
            }
        }
        public void Put(byte[] fileByteArr, string remotePath)
        {
            this.sftp.UploadFile(new MemoryStream(fileByteArr), remotePath);
        }
        public void Get(string remotePath, string localPath)
        {
            using (Stream output = File.Create(localPath))
            {
                this.sftp.DownloadFile(remotePath, output);
            }
        }
        public void Delete(string remoteFile)
        {
            this.sftp.DeleteFile(remoteFile);
        }
        /// <summary>
        /// Returns bare entry names, not full paths. The suffix test is case-sensitive, so ".vmx"
        /// does not match "A.VMX".
        /// </summary>
        public List<string> GetFileList(string remotePath, string fileSuffix)
        {
            return (from m in this.sftp.ListDirectory(remotePath)
                    where m.Name.EndsWith(fileSuffix)
                    select m.Name).ToList();
        }
        public void Move(string oldRemotePath, string newRemotePath)
        {
            this.sftp.RenameFile(oldRemotePath, newRemotePath);
        }
    }
}
