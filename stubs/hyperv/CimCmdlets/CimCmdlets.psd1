# Stand-in for the CimCmdlets module and the WMI cmdlets (see CimCmdlets.psm1).
@{
    RootModule        = 'CimCmdlets.psm1'
    ModuleVersion     = '7.0.0.0'
    GUID              = 'fb6cc51d-c096-4b38-b78d-0fed6277096a'
    Description       = 'Stand-in for WMI on the Hyper-V host'
    FunctionsToExport = @('Get-CimInstance', 'Invoke-CimMethod', 'Get-WmiObject', 'Invoke-WmiMethod')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
