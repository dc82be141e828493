# Stand-in for the Hyper-V module (see Hyper-V.psm1).
@{
    RootModule        = 'Hyper-V.psm1'
    ModuleVersion     = '2.0.0.0'
    GUID              = 'af4bddd0-8583-4ff2-84b2-a33f5c8de8a7'
    Description       = 'Stand-in for the Hyper-V host over a state folder'
    FunctionsToExport = @('New-VM', 'Get-VM', 'Set-VM', 'Rename-VM', 'Stop-VM', 'Remove-VM', 'Get-VMHost', 'Import-VM', 'New-VHD', 'Get-VHD', 'Set-VHD',
        'Add-VMHardDiskDrive', 'Get-VMHardDiskDrive', 'Get-VMNetworkAdapter', 'Get-VMSnapshot', 'Checkpoint-VM', 'Rename-VMSnapshot', 'Remove-VMSnapshot')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
