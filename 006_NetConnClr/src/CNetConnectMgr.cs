using System;
using System.Runtime.InteropServices;

namespace NetConnClr
{

    public class CNetConnectMgr : IDisposable
    {

        unsafe CNetConnect* m_pConnect;

        /*---------------------------------初始化函数----------------------------------------*/
        public unsafe CNetConnectMgr()
        {
            // This 520 must match the size passed to every delete.
            CNetConnect* buffer = (CNetConnect*)Module1.@new(520ul);
            bool constructed = false;
            try
            {
                m_pConnect = buffer != null ? Module1.vm(buffer) : null;
                constructed = true;
            }
            finally
            {
                // Runs only when the step above threw; the raw block is freed here so it does not
                // leak. On success m_pConnect owns it.
                if (!constructed)
                {
                    Module1.delete((void*)buffer, 520ul);
                }
            }
        }

        /*---------------------------------析构函数----------------------------------------*/
        private unsafe void DestroyConnect()
        {
            CNetConnect* connect = m_pConnect;
            if (connect != null)
            {
                Module1.vn(connect);
                Module1.delete((void*)connect, 520ul);
                // Clearing the pointer turns a repeated Dispose into a no-op instead of a double
                // free.
                m_pConnect = null;
            }
        }

        /*---------------------------------析构函数----------------------------------------*/


        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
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
