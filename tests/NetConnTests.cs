/*
 * Tests for CNetConnectMgr, which connects to UNC shares with or without credentials and
 * disconnects them. Its results are checked against the Windows networking layer through
 * WNetCancelConnection2W.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using NetConnClr;
using Xunit;

namespace Tests
{
    public class NetConnTests
    {
        // Asks the networking layer directly whether a connection is there: cancelling it gives 0
        // when it is, ERROR_NOT_CONNECTED (2250) when it is not.
        [DllImport("mpr", CharSet = CharSet.Unicode)]
        private static extern uint WNetCancelConnection2W(string name, uint flags, int force);

        [Fact]
        public void ConnectAndDisconnectShares()
        {
            var mgr = new CNetConnectMgr();
            string store = mgr.Connect(@"\\localhost\store", "backup", "secret");
            // Null user and password connect with the current credentials.
            string admin = mgr.Connect(@"\\localhost\C$", null, null);
            Assert.Equal(@"\\localhost\store", store);

            mgr.Disconnect(store);

            // 2250 shows that Disconnect removed the store's connection. The admin share stays
            // until the direct cancel removes it and returns 0. A second Dispose must not throw.
            Assert.Equal(2250u, WNetCancelConnection2W(store, 0, 1));
            Assert.Equal(0u, WNetCancelConnection2W(admin, 0, 1));
            mgr.Dispose();
            mgr.Dispose();
        }

        [Fact]
        public void MalformedShareNameFailsWithItsError()
        {
            using var mgr = new CNetConnectMgr();

            var ex = Assert.Throws<Win32Exception>(() => mgr.Connect(@"\\localhost", "backup", "secret"));

            // The Win32 code of the failed connect is carried as NativeErrorCode, and no
            // connection is left behind.
            Assert.Equal(67, ex.NativeErrorCode);
            Assert.Equal(2250u, WNetCancelConnection2W(@"\\localhost", 0, 1));
        }
    }
}
