namespace WELBELOR.HyperV.API
{
    /// <summary>
    /// Represents possible values for user LogonProvider, as documented @ https://msdn.microsoft.com/en-us/library/aa378235(v=vs.85).aspx#provider_properties
    /// </summary>
    public enum LogonProvider
    {
        /// <summary>
        /// These numbers are the Win32 logon provider constants, so the values must stay as they
        /// are.
        /// </summary>
        LOGON32_PROVIDER_DEFAULT = 0, 
        LOGON32_PROVIDER_WINNT35 = 1,
        LOGON32_PROVIDER_WINNT40 = 2,
        LOGON32_PROVIDER_WINNT50 = 3
    }
}
