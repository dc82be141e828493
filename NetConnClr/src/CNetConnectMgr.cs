/*
 * Wraps a natively allocated CNetConnect object in a disposable class. The constructor allocates
 * and constructs it, Connect and Disconnect pass pinned string pointers to it, and Dispose
 * destroys and frees it. All of these share m_pConnect, so calls belong after construction and
 * before Dispose, which sets it to null.
 */
using System;
using System.ComponentModel;

namespace NetConnClr
{

    public class CNetConnectMgr : IDisposable
    {

        unsafe CNetConnect* m_pConnect;

        /*---------------------------------初始化函数----------------------------------------*/
        public unsafe CNetConnectMgr()
        {
            // Allocates 520 bytes of raw native storage; the same size goes back to delete in the
            // constructor's failure path and in DestroyConnect.
            CNetConnect* buffer = (CNetConnect*)Module1.@new(520ul);
            bool constructed = false;
            try
            {
                // If allocation returned null, m_pConnect stays null instead of running the
                // constructor on a null buffer.
                m_pConnect = buffer != null ? Module1.CNetConnectCtor(buffer) : null;
                constructed = true;
            }
            finally
            {
                // Reached only when CNetConnectCtor throws, so the raw buffer is released instead
                // of leaking; on success m_pConnect owns it.
                if (!constructed)
                {
                    Module1.delete(buffer, 520ul);
                }
            }
        }

        /*---------------------------------连接共享----------------------------------------*/
        /// <summary>
        /// Connects remoteName (\\server\share) with user and password (null: the caller's own)
        /// and returns the name to hand to Disconnect. A failed connection throws a
        /// Win32Exception whose NativeErrorCode is the error WNetAddConnection2W returned.
        /// </summary>
        public unsafe string Connect(string remoteName, string user, string password)
        {
            uint ret;
            // fixed pins the strings so the native side sees stable UTF-16 pointers; a null string
            // yields a null pointer.
            fixed (char* pMntPnt = remoteName, pUserName = user, pPassWord = password)
            {
                ret = Module1.CNetConnectConnect(m_pConnect, pMntPnt, pUserName, pPassWord);
            }
            if (ret != 0)
            {
                throw new Win32Exception((int)ret, "connect " + remoteName + " failed: " + ret);
            }
            return remoteName;
        }

        /*---------------------------------断开共享----------------------------------------*/
        public unsafe void Disconnect(string name)
        {
            fixed (char* pMntPnt = name)
            {
                // Passes null for user and password, since only the name is needed; the result is
                // ignored.
                Module1.CNetConnectDisconnect(m_pConnect, pMntPnt, null, null);
            }
        }

        /*---------------------------------析构函数----------------------------------------*/
        private unsafe void DestroyConnect()
        {
            CNetConnect* connect = m_pConnect;
            if (connect != null)
            {
                Module1.CNetConnectDtor(connect);
                // The destructor runs before delete, and clearing the field afterwards turns a
                // second Dispose into a no-op.
                Module1.delete(connect, 520ul);
                m_pConnect = null;
            }
        }

        /*---------------------------------析构函数----------------------------------------*/


        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only on the explicit Dispose path.
            if (disposing)
            {
                unsafe
                {
                    if (m_pConnect != null)
                    {
                        DestroyConnect();
                    }
                }
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
