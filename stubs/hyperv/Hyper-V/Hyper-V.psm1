# Stand-in for the Hyper-V host: its vmms service and the Hyper-V PowerShell module. Each
# cmdlet below has the real name, parameters and output properties, and works over real files
# under the state folder $env:HYPERV_STATE:
#   .vmms/<VMId>                  the registration of a VM: the path of its configuration file
#   <vm folder>\Virtual Machines\<VMId>.vmcx   the VM's configuration (JSON), with <VMId>.vmgs
#                                 and <VMId>.VMRS beside it
#   <snapshot folder>\Snapshots\<SnapshotId>.vmcx   a checkpoint's configuration
#   *.vhdx / *.avhdx              disks: the first line is "vhdxfile" and a JSON header
#                                 (DiskIdentifier, ParentPath, ParentIdentifier, Size, VhdType),
#                                 the rest is the data written to the disk; a differencing disk
#                                 holds what was written after its parent was frozen.
# Paths are reported Windows-style, rooted without a drive letter (\var\lib\hyperv\...); a path
# with a drive letter X:\ or a share \\host\X$\ lies in the host drive folder $WINPATH_UNC_ROOT/X$,
# as stubs/winpath maps them.

enum VMState { Other = 1; Running = 2; Off = 3; Stopping = 4; Saved = 6; Paused = 9; Starting = 10 }
enum CheckpointType { Disabled = 2; Production = 3; ProductionOnly = 4; Standard = 5 }
enum SnapshotType { Standard = 0; Recovery = 1; Planned = 2; Missing = 3; Replica = 4 }
enum ControllerType { IDE = 0; SCSI = 1 }
enum VhdFormat { VHD = 2; VHDX = 3 }
enum VhdType { Fixed = 2; Dynamic = 3; Differencing = 4 }

$script:Utf8 = [System.Text.UTF8Encoding]::new($false)

function Get-ShareRoot { if ($env:WINPATH_UNC_ROOT) { $env:WINPATH_UNC_ROOT } else { $env:HYPERV_STATE } }

# Windows-style path as the host reports it.
function ConvertTo-WinPath([string]$p) {
    if ([string]::IsNullOrEmpty($p)) { return $p }
    $p = $p.Replace('/', '\')
    if ($p -notmatch '^(\\|[A-Za-z]:)') { $p = (Join-Path (Get-Location).ProviderPath $p).Replace('/', '\') }
    $p.TrimEnd('\')
}

# The file behind a host path.
function ConvertTo-LocalPath([string]$p) {
    if ([string]::IsNullOrEmpty($p)) { return $p }
    $p = (ConvertTo-WinPath $p) -replace '^\\\\\?\\UNC\\', '\\' -replace '^\\\\\?\\', ''
    if ($p -match '^\\\\[^\\]+\\([^\\]+)(.*)$') { return [System.IO.Path]::Combine((Get-ShareRoot), $Matches[1]) + $Matches[2].Replace('\', '/') }
    if ($p -match '^([A-Za-z]):(.*)$') { return [System.IO.Path]::Combine((Get-ShareRoot), $Matches[1].ToUpper() + '$') + $Matches[2].Replace('\', '/') }
    $p.Replace('\', '/')
}

function Get-StateFolder { if (-not $env:HYPERV_STATE) { throw 'HYPERV_STATE is not set: the Hyper-V stand-in has no state folder.' }; $env:HYPERV_STATE }
function Get-HostVMPath { ConvertTo-WinPath (Get-StateFolder) }
function Get-HostVhdPath { (Get-HostVMPath) + '\Virtual Hard Disks' }

function Write-JsonFile([string]$winPath, $obj) {
    $file = ConvertTo-LocalPath $winPath
    [void][System.IO.Directory]::CreateDirectory([System.IO.Path]::GetDirectoryName($file))
    $tmp = [System.IO.Path]::Combine([System.IO.Path]::GetDirectoryName($file), ".$([guid]::NewGuid().ToString('N')).tmp")
    [System.IO.File]::WriteAllText($tmp, ($obj | ConvertTo-Json -Depth 6), $script:Utf8)
    [System.IO.File]::Move($tmp, $file, $true)
}

function Read-JsonFile([string]$winPath) {
    $file = ConvertTo-LocalPath $winPath
    if (-not [System.IO.File]::Exists($file)) { return $null }
    try { [System.IO.File]::ReadAllText($file) | ConvertFrom-Json -AsHashtable } catch { $null }
}

#region disks

# The header of a disk file, with the data offset and the file size; $null when there is none.
function Read-Disk([string]$winPath) {
    $file = ConvertTo-LocalPath $winPath
    if (-not [System.IO.File]::Exists($file)) { return $null }
    $fs = [System.IO.File]::OpenRead($file)
    try {
        $bytes = [System.Collections.Generic.List[byte]]::new()
        while ($bytes.Count -lt 65536) { $b = $fs.ReadByte(); if ($b -lt 0 -or $b -eq 10) { break }; $bytes.Add([byte]$b) }
        $line = $script:Utf8.GetString($bytes.ToArray())
        if (-not $line.StartsWith('vhdxfile')) { return $null }
        $h = $line.Substring(8) | ConvertFrom-Json -AsHashtable
        $h.DataOffset = $bytes.Count + 1
        $h.FileSize = $fs.Length
        $h.Path = ConvertTo-WinPath $winPath
        $h
    } catch { $null } finally { $fs.Dispose() }
}

# Writes a disk file: the header line, then the data of $dataFrom (a disk file) from its offset.
function Write-Disk([string]$winPath, $header, [string]$dataFrom, [long]$offset) {
    $file = ConvertTo-LocalPath $winPath
    [void][System.IO.Directory]::CreateDirectory([System.IO.Path]::GetDirectoryName($file))
    $h = [ordered]@{}
    foreach ($k in 'DiskIdentifier', 'VhdFormat', 'VhdType', 'Size', 'BlockSize', 'LogicalSectorSize', 'PhysicalSectorSize', 'ParentPath', 'ParentIdentifier') { $h[$k] = $header[$k] }
    $tmp = [System.IO.Path]::Combine([System.IO.Path]::GetDirectoryName($file), ".$([guid]::NewGuid().ToString('N')).tmp")
    $out = [System.IO.File]::Create($tmp)
    try {
        $line = $script:Utf8.GetBytes('vhdxfile' + ($h | ConvertTo-Json -Compress) + "`n")
        $out.Write($line, 0, $line.Length)
        if ($dataFrom) {
            $in = [System.IO.File]::OpenRead((ConvertTo-LocalPath $dataFrom))
            try { [void]$in.Seek($offset, 'Begin'); $in.CopyTo($out) } finally { $in.Dispose() }
        }
    } finally { $out.Dispose() }
    [System.IO.File]::Move($tmp, $file, $true)
}

function New-DiskObject($d) {
    $o = [pscustomobject][ordered]@{
        ComputerName            = [System.Net.Dns]::GetHostName()
        Path                    = $d.Path
        VhdFormat               = [VhdFormat]$d.VhdFormat
        VhdType                 = [VhdType]$d.VhdType
        FileSize                = [uint64]$d.FileSize
        Size                    = [uint64]$d.Size
        MinimumSize             = [uint64]$d.Size
        LogicalSectorSize       = [uint32]$d.LogicalSectorSize
        PhysicalSectorSize      = [uint32]$d.PhysicalSectorSize
        BlockSize               = [uint32]$d.BlockSize
        ParentPath              = $d.ParentPath
        DiskIdentifier          = $d.DiskIdentifier
        FragmentationPercentage = 0
        Alignment               = [uint32]1
        Attached                = $false
        DiskNumber              = $null
        IsPMEMCompatible        = $false
        AddressAbstractionType  = 'None'
        Number                  = $null
    }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.Vhd.PowerShell.VirtualHardDisk')
    $o
}

function New-DiskHeader([long]$size, [string]$parent, $parentDisk, [string]$type) {
    @{
        DiskIdentifier = [guid]::NewGuid().ToString().ToUpper(); VhdFormat = 'VHDX'; VhdType = $type; Size = $size
        BlockSize = 33554432; LogicalSectorSize = 512; PhysicalSectorSize = 4096
        ParentPath = $parent; ParentIdentifier = $(if ($parentDisk) { $parentDisk.DiskIdentifier } else { $null })
    }
}

function New-VHD {
    [CmdletBinding(DefaultParameterSetName = 'DynamicWithoutSource')]
    param(
        [Parameter(Mandatory, Position = 0)][string[]]$Path,
        [Parameter(Mandatory, Position = 1, ParameterSetName = 'DynamicWithoutSource')]
        [Parameter(Mandatory, Position = 1, ParameterSetName = 'FixedWithoutSource')]
        [Parameter(ParameterSetName = 'Differencing')][uint64]$SizeBytes,
        [Parameter(ParameterSetName = 'DynamicWithoutSource')][switch]$Dynamic,
        [Parameter(Mandatory, ParameterSetName = 'FixedWithoutSource')][switch]$Fixed,
        [Parameter(ParameterSetName = 'Differencing')][switch]$Differencing,
        [Parameter(Mandatory, ParameterSetName = 'Differencing')][string]$ParentPath,
        [uint32]$BlockSizeBytes, [uint32]$LogicalSectorSizeBytes, [uint32]$PhysicalSectorSizeBytes,
        [string[]]$ComputerName, [switch]$AsJob
    )
    foreach ($p in $Path) {
        $p = ConvertTo-WinPath $p
        if ([System.IO.File]::Exists((ConvertTo-LocalPath $p))) { Write-Error "Failed to create the virtual hard disk. The file '$p' already exists."; continue }
        if ($PSCmdlet.ParameterSetName -eq 'Differencing') {
            $parent = Read-Disk $ParentPath
            if (-not $parent) { Write-Error "Failed to create the virtual hard disk. The system cannot find the parent virtual hard disk '$ParentPath'."; continue }
            $h = New-DiskHeader $parent.Size $parent.Path $parent 'Differencing'
        } else {
            $h = New-DiskHeader $SizeBytes $null $null $(if ($Fixed) { 'Fixed' } else { 'Dynamic' })
        }
        if ($BlockSizeBytes) { $h.BlockSize = $BlockSizeBytes }
        if ($LogicalSectorSizeBytes) { $h.LogicalSectorSize = $LogicalSectorSizeBytes }
        if ($PhysicalSectorSizeBytes) { $h.PhysicalSectorSize = $PhysicalSectorSizeBytes }
        Write-Disk $p $h
        New-DiskObject (Read-Disk $p)
    }
}

function Get-VHD {
    [CmdletBinding(DefaultParameterSetName = 'Path')]
    param(
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ValueFromPipelineByPropertyName, ParameterSetName = 'Path')][Alias('FullName')][string[]]$Path,
        [Parameter(Mandatory, Position = 0, ValueFromPipelineByPropertyName, ParameterSetName = 'VMId')][guid[]]$VMId,
        [string[]]$ComputerName
    )
    process {
        if ($PSCmdlet.ParameterSetName -eq 'VMId') {
            foreach ($id in $VMId) { foreach ($hd in (Read-VMConfig $id).HardDrives) { if ($hd.Path) { Get-VHD -Path $hd.Path } } }
            return
        }
        foreach ($p in $Path) {
            $d = Read-Disk $p
            if (-not $d) { Write-Error "Getting the mounted storage instance for the path '$(ConvertTo-WinPath $p)' failed. The system cannot find the file specified."; continue }
            New-DiskObject $d
        }
    }
}

function Set-VHD {
    [CmdletBinding()]
    param(
        [Parameter(Mandatory, Position = 0, ValueFromPipelineByPropertyName)][Alias('FullName')][string]$Path,
        [Parameter(Position = 1)][string]$ParentPath,
        [string]$LeafPath, [switch]$IgnoreIdMismatch, [uint32]$PhysicalSectorSizeBytes,
        [string[]]$ComputerName, [switch]$Passthru
    )
    process {
        $d = Read-Disk $Path
        if (-not $d) { Write-Error "Failed to set the properties of the virtual hard disk '$Path'. The system cannot find the file specified."; return }
        if ($ParentPath) {
            if ($d.VhdType -ne 'Differencing') { Write-Error "Failed to set the parent of '$($d.Path)'. The virtual hard disk is not a differencing disk."; return }
            $parent = Read-Disk $ParentPath
            if (-not $parent) { Write-Error "Failed to set the parent of '$($d.Path)'. The system cannot find the parent virtual hard disk '$ParentPath'."; return }
            if (-not $IgnoreIdMismatch -and $d.ParentIdentifier -and $d.ParentIdentifier -ne $parent.DiskIdentifier) {
                Write-Error "Failed to set the parent of '$($d.Path)'. The identifiers of the virtual hard disk '$($parent.Path)' and the parent recorded in the differencing disk do not match."; return
            }
            $d.ParentPath = $parent.Path
            $d.ParentIdentifier = $parent.DiskIdentifier
        }
        if ($PhysicalSectorSizeBytes) { $d.PhysicalSectorSize = $PhysicalSectorSizeBytes }
        Write-Disk $d.Path $d $d.Path $d.DataOffset
        if ($Passthru) { New-DiskObject (Read-Disk $d.Path) }
    }
}

# The disk files of a drive path and its parents, leaf first.
function Get-DiskChain([string]$p) {
    $seen = @{}
    while ($p -and -not $seen.ContainsKey($p.ToLower())) {
        $seen[$p.ToLower()] = 1
        $d = Read-Disk $p
        if (-not $d) { break }
        $d
        $p = $d.ParentPath
    }
}

#endregion

#region configuration

function Get-RegistryFolder { [System.IO.Path]::Combine((Get-StateFolder), '.vmms') }

function Get-RegisteredIds {
    $dir = Get-RegistryFolder
    if (-not [System.IO.Directory]::Exists($dir)) { return }
    foreach ($f in [System.IO.Directory]::GetFiles($dir)) { $n = [System.IO.Path]::GetFileName($f); if (-not $n.StartsWith('.')) { $n } }
}

function Read-VMConfig([string]$id) {
    $reg = [System.IO.Path]::Combine((Get-RegistryFolder), $id.ToLower())
    if (-not [System.IO.File]::Exists($reg)) { return $null }
    $file = [System.IO.File]::ReadAllText($reg).Trim()
    $c = Read-JsonFile $file
    if ($c) { $c.ConfigFile = $file }
    $c
}

function Save-VMConfig($c) {
    $file = $c.ConfigFile
    $c.Remove('ConfigFile')
    Write-JsonFile $file $c
    $c.ConfigFile = $file
}

function Register-VMConfig($c) {
    $dir = Get-RegistryFolder
    [void][System.IO.Directory]::CreateDirectory($dir)
    $tmp = [System.IO.Path]::Combine($dir, ".$([guid]::NewGuid().ToString('N')).tmp")
    [System.IO.File]::WriteAllText($tmp, $c.ConfigFile)
    [System.IO.File]::Move($tmp, [System.IO.Path]::Combine($dir, $c.Id.ToLower()), $true)
}

function Get-ConfigLocation($c) { $c.ConfigFile.Substring(0, $c.ConfigFile.LastIndexOf('\Virtual Machines\')) }

function Get-SnapshotConfigs($c) {
    $dir = ConvertTo-LocalPath ($c.SnapshotFileLocation + '\Snapshots')
    if (-not [System.IO.Directory]::Exists($dir)) { return }
    foreach ($f in [System.IO.Directory]::GetFiles($dir, '*.vmcx')) {
        $s = Read-JsonFile $f
        if ($s -and $s.VMId -eq $c.Id) { $s.ConfigFile = ConvertTo-WinPath $f; $s }
    }
}

function Save-SnapshotConfig($s) {
    $file = $s.ConfigFile
    $s.Remove('ConfigFile')
    Write-JsonFile $file $s
    $s.ConfigFile = $file
}

function New-DriveObject($c, $hd, $snap) {
    $ct = [ControllerType]$hd.ControllerType
    $o = [pscustomobject][ordered]@{
        Name                          = "Hard Drive on $ct controller number $($hd.ControllerNumber) at location $($hd.ControllerLocation)"
        Id                            = "Microsoft:$($c.Id.ToUpper())\$($hd.Id)\$($hd.ControllerNumber)\$($hd.ControllerLocation)\D"
        VMName                        = $c.Name
        VMId                          = [guid]$c.Id
        VMSnapshotId                  = $(if ($snap) { [guid]$snap.Id } else { [guid]::Empty })
        VMSnapshotName                = $(if ($snap) { $snap.Name } else { '' })
        ControllerType                = $ct
        ControllerNumber              = [int]$hd.ControllerNumber
        ControllerLocation            = [int]$hd.ControllerLocation
        Path                          = $hd.Path
        DiskNumber                    = $null
        PoolName                      = 'Primordial'
        SupportPersistentReservations = $false
        MaximumIOPS                   = [uint64]0
        MinimumIOPS                   = [uint64]0
        QoSPolicyID                   = [guid]::Empty
        ComputerName                  = [System.Net.Dns]::GetHostName()
        IsDeleted                     = $false
    }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.HyperV.PowerShell.HardDiskDrive')
    $o
}

function New-AdapterObject($c, $na, $snap) {
    $o = [pscustomobject][ordered]@{
        Name                     = $na.Name
        Id                       = "Microsoft:$($c.Id.ToUpper())\$($na.Id)"
        VMName                   = $c.Name
        VMId                     = [guid]$c.Id
        VMSnapshotId             = $(if ($snap) { [guid]$snap.Id } else { [guid]::Empty })
        SwitchName               = $na.SwitchName
        SwitchId                 = $null
        MacAddress               = $na.MacAddress
        DynamicMacAddressEnabled = $true
        IPAddresses              = [string[]]@()
        Status                   = [string[]]@()
        Connected                = [bool]$na.SwitchName
        IsLegacy                 = $false
        IsManagementOs           = $false
        ComputerName             = [System.Net.Dns]::GetHostName()
        IsDeleted                = $false
    }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.HyperV.PowerShell.VMNetworkAdapter')
    $o
}

function Get-SnapshotName($c, $id) {
    if (-not $id) { return $null }
    $s = Get-SnapshotConfigs $c | Where-Object { $_.Id -eq $id } | Select-Object -First 1
    if ($s) { $s.Name }
}

function New-VMObject($c) {
    $loc = Get-ConfigLocation $c
    $state = [VMState]$c.State
    $o = [pscustomobject][ordered]@{
        Name                        = $c.Name
        Id                          = [guid]$c.Id
        VMId                        = [guid]$c.Id
        VMName                      = $c.Name
        State                       = $state
        Status                      = 'Operating normally'
        CPUUsage                    = 0
        MemoryAssigned              = [long]$(if ($state -eq 'Running') { $c.MemoryStartup } else { 0 })
        MemoryDemand                = [long]0
        MemoryStatus                = ''
        Uptime                      = [timespan]::Zero
        ProcessorCount              = [long]$c.ProcessorCount
        MemoryStartup               = [long]$c.MemoryStartup
        MemoryMinimum               = [long]$c.MemoryMinimum
        MemoryMaximum               = [long]$c.MemoryMaximum
        DynamicMemoryEnabled        = [bool]$c.DynamicMemoryEnabled
        Generation                  = [int]$c.Generation
        Version                     = $c.Version
        Path                        = $loc
        ConfigurationLocation       = $loc
        SnapshotFileLocation        = $c.SnapshotFileLocation
        CheckpointFileLocation      = $c.SnapshotFileLocation
        SmartPagingFilePath         = $c.SmartPagingFilePath
        CheckpointType              = [CheckpointType]$c.CheckpointType
        AutomaticCheckpointsEnabled = [bool]$c.AutomaticCheckpointsEnabled
        ParentSnapshotId            = $(if ($c.ParentSnapshotId) { [guid]$c.ParentSnapshotId } else { $null })
        ParentSnapshotName          = Get-SnapshotName $c $c.ParentSnapshotId
        ParentCheckpointId          = $(if ($c.ParentSnapshotId) { [guid]$c.ParentSnapshotId } else { $null })
        ParentCheckpointName        = Get-SnapshotName $c $c.ParentSnapshotId
        HardDrives                  = @($c.HardDrives | ForEach-Object { New-DriveObject $c $_ })
        NetworkAdapters             = @($c.NetworkAdapters | ForEach-Object { New-AdapterObject $c $_ })
        Notes                       = $c.Notes
        IsClustered                 = $false
        IsDeleted                   = $false
        ComputerName                = [System.Net.Dns]::GetHostName()
        CreationTime                = [datetime]$c.CreationTime
    }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.HyperV.PowerShell.VirtualMachine')
    $o
}

function New-SnapshotObject($c, $s) {
    $o = [pscustomobject][ordered]@{
        Name                   = $s.Name
        Id                     = [guid]$s.Id
        VMId                   = [guid]$c.Id
        VMName                 = $c.Name
        SnapshotType           = [SnapshotType]$s.SnapshotType
        CreationTime           = [datetime]$s.CreationTime
        ParentSnapshotId       = $(if ($s.ParentSnapshotId) { [guid]$s.ParentSnapshotId } else { $null })
        ParentSnapshotName     = Get-SnapshotName $c $s.ParentSnapshotId
        ParentCheckpointId     = $(if ($s.ParentSnapshotId) { [guid]$s.ParentSnapshotId } else { $null })
        ParentCheckpointName   = Get-SnapshotName $c $s.ParentSnapshotId
        State                  = [VMState]::Off
        Path                   = $c.SnapshotFileLocation
        ConfigurationLocation  = $c.SnapshotFileLocation
        SnapshotFileLocation   = $c.SnapshotFileLocation
        ProcessorCount         = [long]$s.ProcessorCount
        MemoryStartup          = [long]$s.MemoryStartup
        DynamicMemoryEnabled   = [bool]$s.DynamicMemoryEnabled
        Generation             = [int]$c.Generation
        HardDrives             = @($s.HardDrives | ForEach-Object { New-DriveObject $c $_ $s })
        NetworkAdapters        = @($s.NetworkAdapters | ForEach-Object { New-AdapterObject $c $_ $s })
        Notes                  = $s.Notes
        IsDeleted              = $false
        ComputerName           = [System.Net.Dns]::GetHostName()
    }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.HyperV.PowerShell.VMSnapshot')
    $o
}

#endregion

#region virtual machines

# The configurations a -VM / -VMName / -Name argument stands for; writes the not-found error.
function Resolve-VMConfig($vm, [string[]]$name, $id) {
    if ($vm) {
        foreach ($v in $vm) {
            $c = Read-VMConfig ([string]$v.Id)
            if ($c) { $c } else { Write-Error "Hyper-V was unable to find a virtual machine with id `"$($v.Id)`"." }
        }
        return
    }
    if ($id) {
        $c = Read-VMConfig ([string]$id)
        if ($c) { $c } else { Write-Error "Hyper-V was unable to find a virtual machine with id `"$id`"." }
        return
    }
    $all = @(Get-RegisteredIds | ForEach-Object { Read-VMConfig $_ } | Where-Object { $_ } | Sort-Object { $_.Name })
    if (-not $name) { return $all }
    foreach ($n in $name) {
        $found = @($all | Where-Object { $_.Name -like $n })
        if ($found.Count -eq 0 -and -not [System.Management.Automation.WildcardPattern]::ContainsWildcardCharacters($n)) {
            Write-Error "Hyper-V was unable to find a virtual machine with name `"$n`"."
        }
        $found
    }
}

function Get-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name')]
    param(
        [Parameter(Position = 0, ValueFromPipeline, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, ParameterSetName = 'Id')][guid]$Id,
        [string[]]$ComputerName, [pscredential[]]$Credential
    )
    process { Resolve-VMConfig $null $Name $(if ($PSCmdlet.ParameterSetName -eq 'Id') { $Id }) | ForEach-Object { New-VMObject $_ } }
}

function New-VM {
    [CmdletBinding(DefaultParameterSetName = 'No VHD')]
    param(
        [Parameter(Position = 0)][Alias('VMName')][string]$Name = 'New Virtual Machine',
        [Parameter(Position = 1)][long]$MemoryStartupBytes = 1GB,
        [int16]$Generation = 1,
        [string]$Path,
        [Parameter(Mandatory, ParameterSetName = 'New VHD')][string]$NewVHDPath,
        [Parameter(Mandatory, ParameterSetName = 'New VHD')][uint64]$NewVHDSizeBytes,
        [Parameter(Mandatory, ParameterSetName = 'Existing VHD')][string]$VHDPath,
        [Parameter(ParameterSetName = 'No VHD')][switch]$NoVHD,
        [string]$SwitchName, [string]$BootDevice, [version]$Version, [switch]$Prerelease, [switch]$Force, [switch]$AsJob,
        [string[]]$ComputerName
    )
    $id = [guid]::NewGuid().ToString()
    $loc = if ($Path) { (ConvertTo-WinPath $Path) + '\' + $Name } else { Get-HostVMPath }
    $disk = $null
    if ($NewVHDPath) {
        $disk = if ($NewVHDPath -match '^(\\|/|[A-Za-z]:)') { ConvertTo-WinPath $NewVHDPath } else { (Get-HostVhdPath) + '\' + $NewVHDPath }
        $d = New-VHD -Path $disk -SizeBytes $NewVHDSizeBytes
        if (-not $d) { return }
    } elseif ($VHDPath) {
        $disk = ConvertTo-WinPath $VHDPath
        if (-not (Read-Disk $disk)) { Write-Error "Failed to add device 'Virtual Hard Disk'. The system cannot find the file '$disk'."; return }
    }
    $ct = if ($Generation -eq 2) { 'SCSI' } else { 'IDE' }
    $c = [ordered]@{
        Id = $id; Name = $Name; Generation = [int]$Generation; Version = $(if ($Version) { "$Version" } else { '9.0' })
        State = 'Off'; ProcessorCount = 1; MemoryStartup = $MemoryStartupBytes; MemoryMinimum = 512MB; MemoryMaximum = 1TB
        DynamicMemoryEnabled = $false; CheckpointType = 'Standard'; AutomaticCheckpointsEnabled = $true; Notes = ''
        SnapshotFileLocation = $loc; SmartPagingFilePath = $loc; ParentSnapshotId = $null
        CreationTime = [datetime]::Now.ToString('o')
        HardDrives = @($(if ($disk) { @{ Id = [guid]::NewGuid().ToString().ToUpper(); ControllerType = $ct; ControllerNumber = 0; ControllerLocation = 0; Path = $disk } }))
        NetworkAdapters = @(@{ Id = [guid]::NewGuid().ToString().ToUpper(); Name = 'Network Adapter'; SwitchName = $(if ($SwitchName) { $SwitchName } else { $null }); MacAddress = '000000000000' })
        ConfigFile = "$loc\Virtual Machines\$id.vmcx"
    }
    Save-VMConfig $c
    foreach ($ext in $(if ($Generation -eq 2) { '.vmgs', '.VMRS' } else { , '.VMRS' })) {
        [System.IO.File]::WriteAllText((ConvertTo-LocalPath "$loc\Virtual Machines\$id$ext"), "$Name $ext")
    }
    Register-VMConfig $c
    New-VMObject $c
}

function Set-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [long]$ProcessorCount, [long]$MemoryStartupBytes, [long]$MemoryMinimumBytes, [long]$MemoryMaximumBytes,
        [switch]$DynamicMemory, [switch]$StaticMemory, [Nullable[bool]]$AutomaticCheckpointsEnabled,
        [CheckpointType]$CheckpointType, [string]$NewVMName, [string]$Notes, [string]$SnapshotFileLocation,
        [string]$SmartPagingFilePath, [switch]$Passthru, [string[]]$ComputerName
    )
    process {
        foreach ($c in Resolve-VMConfig $VM $Name) {
            if ($PSBoundParameters.ContainsKey('MemoryStartupBytes') -and $MemoryStartupBytes % 2MB -ne 0) {
                Write-Error "Failed to modify device 'Memory'. '$($c.Name)' failed to modify device 'Memory': the memory size must be a multiple of 2 MB."; continue
            }
            if ($PSBoundParameters.ContainsKey('ProcessorCount')) {
                if ($ProcessorCount -lt 1) { Write-Error "Failed to modify device 'Processor'. The processor count must be at least 1."; continue }
                $c.ProcessorCount = $ProcessorCount
            }
            if ($PSBoundParameters.ContainsKey('MemoryStartupBytes')) { $c.MemoryStartup = $MemoryStartupBytes }
            if ($PSBoundParameters.ContainsKey('MemoryMinimumBytes')) { $c.MemoryMinimum = $MemoryMinimumBytes }
            if ($PSBoundParameters.ContainsKey('MemoryMaximumBytes')) { $c.MemoryMaximum = $MemoryMaximumBytes }
            if ($DynamicMemory) { $c.DynamicMemoryEnabled = $true }
            if ($StaticMemory) { $c.DynamicMemoryEnabled = $false }
            if ($null -ne $AutomaticCheckpointsEnabled) { $c.AutomaticCheckpointsEnabled = $AutomaticCheckpointsEnabled }
            if ($PSBoundParameters.ContainsKey('CheckpointType')) { $c.CheckpointType = "$CheckpointType" }
            if ($NewVMName) { $c.Name = $NewVMName }
            if ($PSBoundParameters.ContainsKey('Notes')) { $c.Notes = $Notes }
            if ($SnapshotFileLocation) { $c.SnapshotFileLocation = ConvertTo-WinPath $SnapshotFileLocation }
            if ($SmartPagingFilePath) { $c.SmartPagingFilePath = ConvertTo-WinPath $SmartPagingFilePath }
            Save-VMConfig $c
            if ($Passthru) { New-VMObject $c }
        }
    }
}

function Rename-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Mandatory, Position = 1)][string]$NewName, [switch]$Passthru, [string[]]$ComputerName
    )
    process { foreach ($c in Resolve-VMConfig $VM $Name) { $c.Name = $NewName; Save-VMConfig $c; if ($Passthru) { New-VMObject $c } } }
}

function Stop-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [switch]$Force, [switch]$TurnOff, [switch]$Save, [switch]$Passthru, [switch]$AsJob, [string[]]$ComputerName
    )
    process {
        foreach ($c in Resolve-VMConfig $VM $Name) {
            if ($c.State -eq 'Off') { Write-Warning "The virtual machine '$($c.Name)' is already in the specified state." }
            else { $c.State = $(if ($Save) { 'Saved' } else { 'Off' }); Save-VMConfig $c }
            if ($Passthru) { New-VMObject $c }
        }
    }
}

function Remove-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name', SupportsShouldProcess)]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [switch]$Force, [switch]$Passthru, [switch]$AsJob, [string[]]$ComputerName
    )
    process {
        foreach ($c in Resolve-VMConfig $VM $Name) {
            if ($c.State -ne 'Off' -and $c.State -ne 'Saved') { Write-Error "Remove-VM: the virtual machine '$($c.Name)' must be turned off before it is removed."; continue }
            # The configuration and checkpoint files go; the virtual hard disks stay, as on Windows.
            foreach ($s in Get-SnapshotConfigs $c) { Remove-ConfigFiles $s.ConfigFile }
            Remove-ConfigFiles $c.ConfigFile
            [System.IO.File]::Delete([System.IO.Path]::Combine((Get-RegistryFolder), $c.Id.ToLower()))
            if ($Passthru) { New-VMObject $c }
        }
    }
}

# Deletes <id>.* beside a configuration file, and the <id> folder.
function Remove-ConfigFiles([string]$configFile) {
    $file = ConvertTo-LocalPath $configFile
    $dir = [System.IO.Path]::GetDirectoryName($file)
    $id = [System.IO.Path]::GetFileNameWithoutExtension($file)
    if (-not [System.IO.Directory]::Exists($dir)) { return }
    foreach ($f in [System.IO.Directory]::GetFiles($dir, "$id.*")) { [System.IO.File]::Delete($f) }
    if ([System.IO.Directory]::Exists("$dir/$id")) { [System.IO.Directory]::Delete("$dir/$id", $true) }
}

function Get-VMHost {
    [CmdletBinding()]
    param([string[]]$ComputerName, [pscredential[]]$Credential)
    $info = [System.GC]::GetGCMemoryInfo()
    [pscustomobject][ordered]@{
        ComputerName = [System.Net.Dns]::GetHostName(); Name = [System.Net.Dns]::GetHostName()
        FullyQualifiedDomainName = [System.Net.Dns]::GetHostName()
        LogicalProcessorCount = [Environment]::ProcessorCount; MemoryCapacity = [long]$info.TotalAvailableMemoryBytes
        VirtualMachinePath = Get-HostVMPath; VirtualHardDiskPath = Get-HostVhdPath
    }
}

function Add-VMHardDiskDrive {
    [CmdletBinding(DefaultParameterSetName = 'VMName')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'VMName')][string[]]$VMName,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Position = 1)][ControllerType]$ControllerType, [Parameter(Position = 2)][int]$ControllerNumber = 0,
        [Parameter(Position = 3)][int]$ControllerLocation = -1, [Parameter(Position = 4)][string]$Path,
        [switch]$Passthru, [string[]]$ComputerName
    )
    process {
        foreach ($c in Resolve-VMConfig $VM $VMName) {
            $p = ConvertTo-WinPath $Path
            if ($p -and -not (Read-Disk $p)) { Write-Error "Failed to add device 'Virtual Hard Disk'. The system cannot find the file '$p'."; continue }
            $ct = if ($PSBoundParameters.ContainsKey('ControllerType')) { "$ControllerType" } elseif ($c.Generation -eq 2) { 'SCSI' } else { 'IDE' }
            $loc = $ControllerLocation
            if ($loc -lt 0) {
                $used = @($c.HardDrives | Where-Object { $_.ControllerType -eq $ct -and $_.ControllerNumber -eq $ControllerNumber } | ForEach-Object { [int]$_.ControllerLocation })
                $loc = 0; while ($used -contains $loc) { $loc++ }
            }
            $hd = @{ Id = [guid]::NewGuid().ToString().ToUpper(); ControllerType = $ct; ControllerNumber = $ControllerNumber; ControllerLocation = $loc; Path = $p }
            $c.HardDrives = @($c.HardDrives) + $hd
            Save-VMConfig $c
            if ($Passthru) { New-DriveObject $c $hd }
        }
    }
}

function Get-VMHardDiskDrive {
    [CmdletBinding(DefaultParameterSetName = 'VMName')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'VMName')][string[]]$VMName,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Mandatory, ValueFromPipeline, ParameterSetName = 'VMSnapshot')][Alias('VMCheckpoint')][PSTypeName('Microsoft.HyperV.PowerShell.VMSnapshot')][psobject]$VMSnapshot,
        [ControllerType]$ControllerType, [int]$ControllerNumber = -1, [int]$ControllerLocation = -1, [string[]]$ComputerName
    )
    process {
        if ($VMSnapshot) {
            $c = Read-VMConfig ([string]$VMSnapshot.VMId)
            $s = if ($c) { Get-SnapshotConfigs $c | Where-Object { $_.Id -eq ([string]$VMSnapshot.Id) } }
            if (-not $s) { Write-Error "Hyper-V was unable to find the checkpoint `"$($VMSnapshot.Name)`"."; return }
            $items = foreach ($hd in $s.HardDrives) { New-DriveObject $c $hd $s }
        } else {
            $items = foreach ($c in Resolve-VMConfig $VM $VMName) { foreach ($hd in $c.HardDrives) { New-DriveObject $c $hd } }
        }
        $items | Where-Object {
            (-not $PSBoundParameters.ContainsKey('ControllerType') -or $_.ControllerType -eq $ControllerType) -and
            ($ControllerNumber -lt 0 -or $_.ControllerNumber -eq $ControllerNumber) -and
            ($ControllerLocation -lt 0 -or $_.ControllerLocation -eq $ControllerLocation)
        }
    }
}

function Get-VMNetworkAdapter {
    [CmdletBinding(DefaultParameterSetName = 'VMName')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'VMName')][string[]]$VMName,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Mandatory, ParameterSetName = 'All')][switch]$All,
        [string]$Name, [switch]$IsLegacy, [string[]]$ComputerName
    )
    process {
        $cs = if ($All) { Resolve-VMConfig $null $null } else { Resolve-VMConfig $VM $VMName }
        foreach ($c in $cs) {
            foreach ($na in $c.NetworkAdapters) { if (-not $Name -or $na.Name -like $Name) { New-AdapterObject $c $na } }
        }
    }
}

#endregion

#region checkpoints

# The checkpoints a -VMSnapshot / -VM / -VMName (with -Name) argument stands for, with their VM.
function Resolve-Snapshot($VMSnapshot, $VM, [string[]]$VMName, [string[]]$Name) {
    if ($VMSnapshot) {
        foreach ($v in $VMSnapshot) {
            $c = Read-VMConfig ([string]$v.VMId)
            $s = if ($c) { Get-SnapshotConfigs $c | Where-Object { $_.Id -eq ([string]$v.Id) } }
            if ($s) { , @($c, $s) } else { Write-Error "Hyper-V was unable to find the checkpoint `"$($v.Name)`"." }
        }
        return
    }
    foreach ($c in Resolve-VMConfig $VM $VMName) {
        $all = @(Get-SnapshotConfigs $c | Sort-Object { [datetime]$_.CreationTime })
        if (-not $Name) { foreach ($s in $all) { , @($c, $s) }; continue }
        foreach ($n in $Name) {
            $found = @($all | Where-Object { $_.Name -like $n })
            if ($found.Count -eq 0 -and -not [System.Management.Automation.WildcardPattern]::ContainsWildcardCharacters($n)) {
                Write-Error "Hyper-V was unable to find a checkpoint with name `"$n`" for virtual machine `"$($c.Name)`"."
            }
            foreach ($s in $found) { , @($c, $s) }
        }
    }
}

function Get-VMSnapshot {
    [CmdletBinding(DefaultParameterSetName = 'VMName')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'VMName')][string[]]$VMName,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Mandatory, ParameterSetName = 'Id')][guid]$Id,
        [Parameter(Mandatory, ParameterSetName = 'Child')][psobject]$ChildOf,
        [Parameter(Mandatory, ParameterSetName = 'Parent')][psobject]$ParentOf,
        [Parameter(Position = 1, ParameterSetName = 'VMName')][Parameter(Position = 1, ParameterSetName = 'VMObject')][string]$Name,
        [SnapshotType]$SnapshotType, [string[]]$ComputerName
    )
    process {
        switch ($PSCmdlet.ParameterSetName) {
            'Id' {
                foreach ($c in Resolve-VMConfig $null $null) {
                    foreach ($s in Get-SnapshotConfigs $c) { if ($s.Id -eq "$Id") { New-SnapshotObject $c $s; return } }
                }
                Write-Error "Hyper-V was unable to find a checkpoint with id `"$Id`"."
            }
            'Child' {
                $c = Read-VMConfig ([string]$ChildOf.VMId)
                if ($c) { Get-SnapshotConfigs $c | Where-Object { $_.ParentSnapshotId -eq ([string]$ChildOf.Id) } | Sort-Object { [datetime]$_.CreationTime } | ForEach-Object { New-SnapshotObject $c $_ } }
            }
            'Parent' {
                $c = Read-VMConfig ([string]$(if ($ParentOf.VMId) { $ParentOf.VMId } else { $ParentOf.Id }))
                $pid_ = if ($ParentOf.PSObject.TypeNames -contains 'Microsoft.HyperV.PowerShell.VMSnapshot') { ($ParentOf.ParentSnapshotId) } else { $c.ParentSnapshotId }
                if ($c -and $pid_) { Get-SnapshotConfigs $c | Where-Object { $_.Id -eq ([string]$pid_) } | ForEach-Object { New-SnapshotObject $c $_ } }
            }
            default {
                foreach ($pair in Resolve-Snapshot $null $VM $VMName $Name) {
                    if ($PSBoundParameters.ContainsKey('SnapshotType') -and $pair[1].SnapshotType -ne "$SnapshotType") { continue }
                    New-SnapshotObject $pair[0] $pair[1]
                }
            }
        }
    }
}

function Checkpoint-VM {
    [CmdletBinding(DefaultParameterSetName = 'Name')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'Name')][Alias('VMName')][string[]]$Name,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Position = 1)][Alias('CheckpointName')][string]$SnapshotName,
        [switch]$Passthru, [switch]$AsJob, [string[]]$ComputerName
    )
    process {
        foreach ($c in Resolve-VMConfig $VM $Name) {
            if ($c.CheckpointType -eq 'Disabled') { Write-Error "Checkpoint operation failed for '$($c.Name)'. Checkpoints are disabled for the virtual machine."; continue }
            $now = [datetime]::Now
            $s = [ordered]@{
                Id = [guid]::NewGuid().ToString(); VMId = $c.Id
                Name = $(if ($SnapshotName) { $SnapshotName } else { "$($c.Name) - ($($now.ToString('M/d/yyyy - h:mm:ss tt', [cultureinfo]::InvariantCulture)))" })
                SnapshotType = 'Standard'; CreationTime = $now.ToString('o'); ParentSnapshotId = $c.ParentSnapshotId
                ProcessorCount = $c.ProcessorCount; MemoryStartup = $c.MemoryStartup; DynamicMemoryEnabled = $c.DynamicMemoryEnabled; Notes = $c.Notes
                HardDrives = @($c.HardDrives | ForEach-Object { $_.Clone() }); NetworkAdapters = @($c.NetworkAdapters)
            }
            $s.ConfigFile = "$($c.SnapshotFileLocation)\Snapshots\$($s.Id).vmcx"
            # Each drive's disk is frozen for the checkpoint; the drive goes on in a new
            # differencing disk beside it, named after the base disk and the checkpoint.
            $failed = $false
            foreach ($hd in $c.HardDrives) {
                if (-not $hd.Path) { continue }
                $parent = Read-Disk $hd.Path
                if (-not $parent) { Write-Error "Checkpoint operation failed for '$($c.Name)'. The system cannot find the file '$($hd.Path)'."; $failed = $true; break }
                $dir = $hd.Path.Substring(0, $hd.Path.LastIndexOf('\'))
                $base = $hd.Path.Substring($dir.Length + 1) -replace '\.[^.]*$', '' -replace '_[0-9A-Fa-f]{8}(-[0-9A-Fa-f]{4}){3}-[0-9A-Fa-f]{12}$', ''
                $child = "$dir\$($base)_$($s.Id.ToUpper()).avhdx"
                Write-Disk $child (New-DiskHeader $parent.Size $parent.Path $parent 'Differencing')
                $hd.Path = $child
            }
            if ($failed) { continue }
            Save-SnapshotConfig $s
            $c.ParentSnapshotId = $s.Id
            Save-VMConfig $c
            if ($Passthru) { New-SnapshotObject $c $s }
        }
    }
}

function Rename-VMSnapshot {
    [CmdletBinding(DefaultParameterSetName = 'SnapshotName')]
    param(
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'SnapshotObject')][Alias('VMCheckpoint')][PSTypeName('Microsoft.HyperV.PowerShell.VMSnapshot')][psobject]$VMSnapshot,
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'SnapshotName')][string]$VMName,
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject]$VM,
        [Parameter(Mandatory, Position = 1, ParameterSetName = 'SnapshotName')][Parameter(Mandatory, Position = 1, ParameterSetName = 'VMObject')][string]$Name,
        [Parameter(Mandatory, Position = 2)][string]$NewName,
        [switch]$Passthru, [string[]]$ComputerName
    )
    process {
        foreach ($pair in Resolve-Snapshot $VMSnapshot $VM $VMName $Name) {
            $c, $s = $pair
            $s.Name = $NewName
            Save-SnapshotConfig $s
            if ($Passthru) { New-SnapshotObject $c $s }
        }
    }
}

function Remove-VMSnapshot {
    [CmdletBinding(DefaultParameterSetName = 'SnapshotName', SupportsShouldProcess)]
    param(
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'SnapshotObject')][Alias('VMCheckpoint')][PSTypeName('Microsoft.HyperV.PowerShell.VMSnapshot')][psobject[]]$VMSnapshot,
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'SnapshotName')][string[]]$VMName,
        [Parameter(Mandatory, Position = 0, ValueFromPipeline, ParameterSetName = 'VMObject')][PSTypeName('Microsoft.HyperV.PowerShell.VirtualMachine')][psobject[]]$VM,
        [Parameter(Position = 1, ParameterSetName = 'SnapshotName')][Parameter(Position = 1, ParameterSetName = 'VMObject')][string[]]$Name,
        [switch]$IncludeAllChildSnapshots, [switch]$Passthru, [switch]$AsJob, [string[]]$ComputerName
    )
    process {
        foreach ($pair in Resolve-Snapshot $VMSnapshot $VM $VMName $Name) {
            $c = Read-VMConfig $pair[0].Id
            Remove-Checkpoint $c $pair[1].Id $IncludeAllChildSnapshots
            if ($Passthru) { New-SnapshotObject $c $pair[1] }
        }
    }
}

# Deletes a checkpoint: the differencing disk made when it was taken is merged into the disk the
# checkpoint froze, and whatever pointed at the merged disk points at that disk instead.
function Remove-Checkpoint($c, [string]$id, [bool]$withChildren) {
    $snaps = @(Get-SnapshotConfigs $c)
    $s = $snaps | Where-Object { $_.Id -eq $id }
    if (-not $s) { return }
    if ($withChildren) { foreach ($ch in @($snaps | Where-Object { $_.ParentSnapshotId -eq $id })) { Remove-Checkpoint $c $ch.Id $true; $c = Read-VMConfig $c.Id } ; $snaps = @(Get-SnapshotConfigs $c) }
    $others = @($snaps | Where-Object { $_.Id -ne $id })
    # Every disk file still in use by the VM or its other checkpoints, with its header.
    $inUse = @{}
    foreach ($hd in @($c.HardDrives) + @($others | ForEach-Object { $_.HardDrives })) {
        if ($hd -and $hd.Path) { foreach ($d in Get-DiskChain $hd.Path) { $inUse[$d.Path.ToLower()] = $d } }
    }
    foreach ($hd in $s.HardDrives) {
        if (-not $hd.Path) { continue }
        $frozen = $hd.Path
        $children = @($inUse.Values | Where-Object { $_.ParentPath -and $_.ParentPath.ToLower() -eq $frozen.ToLower() })
        if ($children.Count -ne 1) { continue }
        $child = $children[0]
        $parent = Read-Disk $frozen
        if (-not $parent) { continue }
        # Merge: the child's data is appended to the frozen disk, then the child goes.
        $out = [System.IO.File]::Open((ConvertTo-LocalPath $frozen), 'Append')
        $in = [System.IO.File]::OpenRead((ConvertTo-LocalPath $child.Path))
        try { [void]$in.Seek($child.DataOffset, 'Begin'); $in.CopyTo($out) } finally { $in.Dispose(); $out.Dispose() }
        foreach ($d in $inUse.Values) {
            if ($d.ParentPath -and $d.ParentPath.ToLower() -eq $child.Path.ToLower()) {
                $d.ParentPath = $parent.Path; $d.ParentIdentifier = $parent.DiskIdentifier
                Write-Disk $d.Path $d $d.Path $d.DataOffset
            }
        }
        foreach ($o in @($c) + $others) {
            $changed = $false
            foreach ($h in $o.HardDrives) { if ($h.Path -and $h.Path.ToLower() -eq $child.Path.ToLower()) { $h.Path = $parent.Path; $changed = $true } }
            if ($changed -and $o -ne $c) { Save-SnapshotConfig $o }
        }
        [System.IO.File]::Delete((ConvertTo-LocalPath $child.Path))
        $inUse.Remove($child.Path.ToLower())
    }
    foreach ($o in $others) { if ($o.ParentSnapshotId -eq $id) { $o.ParentSnapshotId = $s.ParentSnapshotId; Save-SnapshotConfig $o } }
    if ($c.ParentSnapshotId -eq $id) { $c.ParentSnapshotId = $s.ParentSnapshotId }
    Save-VMConfig $c
    Remove-ConfigFiles $s.ConfigFile
}

#endregion

#region import

function Import-VM {
    [CmdletBinding(DefaultParameterSetName = 'Register')]
    param(
        [Parameter(Mandatory, Position = 0)][string]$Path,
        [Parameter(ParameterSetName = 'Register')][switch]$Register,
        [Parameter(Mandatory, ParameterSetName = 'Copy')][switch]$Copy,
        [Parameter(ParameterSetName = 'Copy')][switch]$GenerateNewId,
        [Parameter(ParameterSetName = 'Copy')][string]$VhdDestinationPath,
        [Parameter(ParameterSetName = 'Copy')][string]$VirtualMachinePath,
        [Parameter(ParameterSetName = 'Copy')][string]$SnapshotFilePath,
        [Parameter(ParameterSetName = 'Copy')][string]$SmartPagingFilePath,
        [Parameter(ParameterSetName = 'Copy')][string[]]$VhdSourcePath,
        [switch]$AsJob, [string[]]$ComputerName
    )
    $Path = ConvertTo-WinPath $Path
    $src = Read-JsonFile $Path
    if (-not $src -or -not $src.Id -or -not $src.Name) { Write-Error "Failed to import the virtual machine: '$Path' is not a virtual machine configuration file."; return }
    $newId = if ($GenerateNewId) { [guid]::NewGuid().ToString() } else { $src.Id }
    if (Read-VMConfig $newId) { Write-Error "Failed to import the virtual machine: a virtual machine with identifier '$newId' already exists on this host."; return }
    $srcDir = $Path.Substring(0, $Path.LastIndexOf('\'))
    $srcRoot = $srcDir.Substring(0, [Math]::Max(0, $srcDir.LastIndexOf('\')))
    $srcSnapDirs = @("$srcRoot\Snapshots", "$($src.SnapshotFileLocation)\Snapshots")
    $snaps = @(foreach ($dir in $srcSnapDirs | Select-Object -Unique) {
        $local = ConvertTo-LocalPath $dir
        if ([System.IO.Directory]::Exists($local)) {
            foreach ($f in [System.IO.Directory]::GetFiles($local, '*.vmcx')) { $sc = Read-JsonFile $f; if ($sc -and $sc.VMId -eq $src.Id) { $sc.ConfigFile = ConvertTo-WinPath $f; $sc } }
        }
    })
    $snaps = @($snaps | Group-Object { $_.Id } | ForEach-Object { $_.Group[0] })

    if (-not $Copy) {
        foreach ($hd in @($src.HardDrives) + @($snaps | ForEach-Object { $_.HardDrives })) {
            if ($hd -and $hd.Path -and -not (Read-Disk $hd.Path)) { Write-Error "Failed to import the virtual machine: the virtual hard disk '$($hd.Path)' cannot be found."; return }
        }
        $src.ConfigFile = $Path; $src.State = 'Off'
        if ($snaps | Where-Object { $_.ConfigFile.StartsWith("$srcRoot\Snapshots\") }) { $src.SnapshotFileLocation = $srcRoot }
        Register-VMConfig $src
        return New-VMObject $src
    }

    # Copy: the disks come from -VhdSourcePath, then from the "Virtual Hard Disks" folder beside
    # the configuration, then from the paths the configuration names; each parent chain with them.
    # A disk that already lies at its destination is taken in place.
    $vmDir = if ($VirtualMachinePath) { ConvertTo-WinPath $VirtualMachinePath } else { Get-HostVMPath }
    $snapDir = if ($SnapshotFilePath) { ConvertTo-WinPath $SnapshotFilePath } else { $vmDir }
    $vhdDir = if ($VhdDestinationPath) { ConvertTo-WinPath $VhdDestinationPath } else { Get-HostVhdPath }
    $sources = @($VhdSourcePath | Where-Object { $_ } | ForEach-Object { ConvertTo-WinPath $_ }) + "$srcRoot\Virtual Hard Disks"
    $copied = @{}
    $plan = [System.Collections.Generic.List[object]]::new()
    $find = {
        param([string]$p)
        $name = $p.Substring($p.LastIndexOf('\') + 1)
        foreach ($dir in $sources) { $d = Read-Disk "$dir\$name"; if ($d) { return $d } }
        Read-Disk $p
    }
    foreach ($hd in @($src.HardDrives) + @($snaps | ForEach-Object { $_.HardDrives })) {
        $p = if ($hd) { $hd.Path }
        while ($p -and -not $copied.ContainsKey($p.ToLower())) {
            $d = & $find $p
            if (-not $d) { Write-Error "Failed to import the virtual machine: the virtual hard disk '$p' cannot be found. The chain of virtual hard disks is broken."; return }
            $dest = "$vhdDir\$($p.Substring($p.LastIndexOf('\') + 1))"
            if ($d.Path -ne $dest -and [System.IO.File]::Exists((ConvertTo-LocalPath $dest))) { Write-Error "Failed to import the virtual machine: the file '$dest' already exists."; return }
            $copied[$p.ToLower()] = $dest
            $plan.Add(@($d, $dest))
            $p = $d.ParentPath
        }
    }
    foreach ($item in $plan) {
        $d, $dest = $item
        if ($d.ParentPath) { $d.ParentPath = $copied[$d.ParentPath.ToLower()] }
        Write-Disk $dest $d $d.Path $d.DataOffset
    }
    $map = { param($hd) $n = $hd.Clone(); if ($n.Path) { $n.Path = $copied[$n.Path.ToLower()] }; $n }
    $snapIds = @{}
    foreach ($sc in $snaps) { $snapIds[$sc.Id] = if ($GenerateNewId) { [guid]::NewGuid().ToString() } else { $sc.Id } }
    foreach ($sc in $snaps) {
        $sc.Id = $snapIds[$sc.Id]; $sc.VMId = $newId
        if ($sc.ParentSnapshotId) { $sc.ParentSnapshotId = $snapIds[$sc.ParentSnapshotId] }
        $sc.HardDrives = @($sc.HardDrives | ForEach-Object { & $map $_ })
        $sc.ConfigFile = "$snapDir\Snapshots\$($sc.Id).vmcx"
        Save-SnapshotConfig $sc
    }
    $oldFile = ConvertTo-LocalPath $Path
    $c = $src
    $c.Id = $newId; $c.State = 'Off'
    if ($c.ParentSnapshotId) { $c.ParentSnapshotId = $snapIds[$c.ParentSnapshotId] }
    $c.HardDrives = @($c.HardDrives | ForEach-Object { & $map $_ })
    $c.SnapshotFileLocation = $snapDir
    $c.SmartPagingFilePath = if ($SmartPagingFilePath) { ConvertTo-WinPath $SmartPagingFilePath } else { $vmDir }
    $c.ConfigFile = "$vmDir\Virtual Machines\$newId.vmcx"
    Save-VMConfig $c
    $oldId = [System.IO.Path]::GetFileNameWithoutExtension($oldFile)
    foreach ($f in [System.IO.Directory]::GetFiles([System.IO.Path]::GetDirectoryName($oldFile), "$oldId.*")) {
        $ext = [System.IO.Path]::GetExtension($f)
        if ($ext -ne '.vmcx') { [System.IO.File]::Copy($f, (ConvertTo-LocalPath "$vmDir\Virtual Machines\$newId$ext"), $true) }
    }
    Register-VMConfig $c
    New-VMObject $c
}

#endregion

Export-ModuleMember -Function New-VM, Get-VM, Set-VM, Rename-VM, Stop-VM, Remove-VM, Get-VMHost, Import-VM, New-VHD, Get-VHD, Set-VHD,
    Add-VMHardDiskDrive, Get-VMHardDiskDrive, Get-VMNetworkAdapter, Get-VMSnapshot, Checkpoint-VM, Rename-VMSnapshot, Remove-VMSnapshot
