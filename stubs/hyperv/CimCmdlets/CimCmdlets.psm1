# Stand-in for WMI on the Hyper-V host (the CimCmdlets module, and Get-WmiObject /
# Invoke-WmiMethod of Windows PowerShell). The classes the agent reads are answered from this
# machine: Win32_OperatingSystem (the Windows version is the setting HYPERV_HOST_OS /
# HYPERV_HOST_OS_VERSION; memory and boot time are this machine's), Win32_ComputerSystemProduct
# (UUID from /etc/machine-id), Win32_Volume and Win32_LogicalDisk (one volume per host drive
# folder $WINPATH_UNC_ROOT/X$, sized by its file system), Msvm_KvpExchangeComponent (the guest's
# items from each VM's configuration). Win32_Process.Create starts the
# program a Windows command line names (X:\ is the drive folder) and answers as Windows does:
# 0 when it starts, 9 when the path is not there, 8 when it cannot be run. Its output goes to
# $HYPERV_STATE/processes.log.

function Get-DriveFolderRoot { if ($env:WINPATH_UNC_ROOT) { $env:WINPATH_UNC_ROOT } else { $env:HYPERV_STATE } }

# A host path (X:\..., \\host\X$\..., \...) as a file of this machine.
function ConvertTo-HostFile([string]$p) {
    if ($p -match '^\\\\[^\\]+\\([^\\]+)(.*)$') { return [System.IO.Path]::Combine((Get-DriveFolderRoot), $Matches[1]) + $Matches[2].Replace('\', '/') }
    if ($p -match '^([A-Za-z]):(.*)$') { return [System.IO.Path]::Combine((Get-DriveFolderRoot), $Matches[1].ToUpper() + '$') + $Matches[2].Replace('\', '/') }
    $p.Replace('\', '/')
}

function ConvertTo-DmtfDate([datetime]$d) {
    $off = [int][System.TimeZoneInfo]::Local.GetUtcOffset($d).TotalMinutes
    $d.ToString('yyyyMMddHHmmss.ffffff') + $(if ($off -lt 0) { '-' } else { '+' }) + [Math]::Abs($off).ToString('000')
}

function Get-StableGuid([string]$text) {
    [guid]::new([System.Security.Cryptography.MD5]::HashData([System.Text.Encoding]::UTF8.GetBytes($text)))
}

function Get-MemInfo([string]$key) {
    foreach ($l in [System.IO.File]::ReadAllLines('/proc/meminfo')) { if ($l -match "^$($key):\s+(\d+)") { return [uint64]$Matches[1] } }
    [uint64]0
}

function Get-Drives {
    $root = Get-DriveFolderRoot
    if (-not $root -or -not [System.IO.Directory]::Exists($root)) { return }
    foreach ($d in [System.IO.Directory]::GetDirectories($root) | Sort-Object) {
        $name = [System.IO.Path]::GetFileName($d)
        if ($name -notmatch '^[A-Z]\$$') { continue }
        $info = [System.IO.DriveInfo]::new($d)
        [pscustomobject]@{ Letter = $name.Substring(0, 1) + ':'; Capacity = [uint64]$info.TotalSize; Free = [uint64]$info.AvailableFreeSpace }
    }
}

function Get-ClassInstances([string]$class, [bool]$wmi) {
    $host_ = [System.Net.Dns]::GetHostName()
    switch ($class) {
        'Win32_OperatingSystem' {
            $caption = if ($env:HYPERV_HOST_OS) { $env:HYPERV_HOST_OS } else { 'Microsoft Windows Server 2019 Datacenter' }
            $version = if ($env:HYPERV_HOST_OS_VERSION) { $env:HYPERV_HOST_OS_VERSION } else { '10.0.17763' }
            $boot = [datetime]::Now.AddSeconds(-[double]([System.IO.File]::ReadAllText('/proc/uptime').Split(' ')[0]))
            [ordered]@{
                Caption = $caption; Version = $version; BuildNumber = $version.Split('.')[-1]; OSArchitecture = '64-bit'
                Name = "$caption|C:\Windows|\Device\Harddisk0\Partition2"; Manufacturer = 'Microsoft Corporation'
                CSName = $host_; SystemDrive = 'C:'; WindowsDirectory = 'C:\Windows'; SystemDirectory = 'C:\Windows\system32'
                OSType = [uint16]18; ProductType = [uint32]3; ServicePackMajorVersion = [uint16]0
                TotalVisibleMemorySize = Get-MemInfo 'MemTotal'; FreePhysicalMemory = Get-MemInfo 'MemAvailable'
                NumberOfProcesses = [uint32]([System.IO.Directory]::GetDirectories('/proc') | Where-Object { $_ -match '/\d+$' }).Count
                LastBootUpTime = $(if ($wmi) { ConvertTo-DmtfDate $boot } else { $boot })
                LocalDateTime = $(if ($wmi) { ConvertTo-DmtfDate ([datetime]::Now) } else { [datetime]::Now })
            }
        }
        'Win32_ComputerSystemProduct' {
            $id = ''
            foreach ($f in '/sys/class/dmi/id/product_uuid', '/etc/machine-id', '/var/lib/dbus/machine-id') {
                if ([System.IO.File]::Exists($f)) { try { $id = [System.IO.File]::ReadAllText($f).Trim() } catch { }; if ($id) { break } }
            }
            $uuid = if ($id -match '^[0-9a-fA-F]{32}$') { [guid]::ParseExact($id, 'N') } elseif ($id) { [guid]$id } else { Get-StableGuid $host_ }
            [ordered]@{
                UUID = $uuid.ToString().ToUpper(); Name = 'Virtual Machine Host'; Vendor = 'Stand-in'; Version = '1.0'
                IdentifyingNumber = $host_; Caption = 'Computer System Product'; Description = 'Computer System Product'
            }
        }
        'Win32_Volume' {
            foreach ($d in Get-Drives) {
                [ordered]@{
                    Name = "$($d.Letter)\"; Caption = "$($d.Letter)\"; DriveLetter = $d.Letter; Label = ''
                    DeviceID = "\\?\Volume{$(Get-StableGuid ($host_ + $d.Letter))}\"; FileSystem = 'NTFS'; DriveType = [uint32]3
                    Capacity = $d.Capacity; FreeSpace = $d.Free; BlockSize = [uint64]4096
                    BootVolume = $d.Letter -eq 'C:'; SystemVolume = $false; SystemName = $host_
                }
            }
        }
        'Win32_LogicalDisk' {
            foreach ($d in Get-Drives) {
                [ordered]@{
                    DeviceID = $d.Letter; Name = $d.Letter; Caption = $d.Letter; VolumeName = ''; FileSystem = 'NTFS'
                    DriveType = [uint32]3; MediaType = [uint32]12; Size = $d.Capacity; FreeSpace = $d.Free; SystemName = $host_
                }
            }
        }
        'Msvm_KvpExchangeComponent' {
            # The items a VM's guest reports: the GuestIntrinsicExchangeItems (name -> value) of
            # its configuration, as the Hyper-V stand-in registers it.
            $reg = [System.IO.Path]::Combine($env:HYPERV_STATE, '.vmms')
            foreach ($f in $(if ([System.IO.Directory]::Exists($reg)) { [System.IO.Directory]::GetFiles($reg) })) {
                if ([System.IO.Path]::GetFileName($f).StartsWith('.')) { continue }
                $c = [System.IO.File]::ReadAllText((ConvertTo-HostFile ([System.IO.File]::ReadAllText($f).Trim()))) | ConvertFrom-Json -AsHashtable
                $items = $c.GuestIntrinsicExchangeItems
                [ordered]@{ SystemName = $c.Id; GuestIntrinsicExchangeItems = [string[]]@(foreach ($k in $(if ($items) { $items.Keys })) {
                    "<INSTANCE CLASSNAME=`"Msvm_KvpExchangeDataItem`"><PROPERTY NAME=`"Data`" TYPE=`"string`"><VALUE>$([System.Security.SecurityElement]::Escape($items[$k]))</VALUE></PROPERTY>" +
                    "<PROPERTY NAME=`"Name`" TYPE=`"string`"><VALUE>$k</VALUE></PROPERTY></INSTANCE>" }) }
            }
        }
        default { throw [System.Management.Automation.ItemNotFoundException]::new("Invalid class `"$class`"") }
    }
}

# A WQL WHERE clause: conditions joined by AND, each "Property op value" (=, <>, !=, <, >, <=, >=, LIKE).
function Test-WqlFilter($obj, [string]$filter) {
    if ([string]::IsNullOrWhiteSpace($filter)) { return $true }
    foreach ($cond in [regex]::Split($filter, '\s+AND\s+', 'IgnoreCase')) {
        if ($cond -notmatch '^\s*\(?\s*(\w+)\s*(<>|!=|<=|>=|=|<|>|LIKE)\s*(.+?)\s*\)?\s*$') { throw "Invalid query: $filter" }
        $name, $op, $raw = $Matches[1], $Matches[2].ToUpper(), $Matches[3]
        $v = if ($raw -match "^'(.*)'$" -or $raw -match '^"(.*)"$') { $Matches[1].Replace('\\', '\') } elseif ($raw -eq 'NULL') { $null } elseif ($raw -match '^(TRUE|FALSE)$') { $raw -eq 'TRUE' } else { [double]$raw }
        $a = $obj[$name]
        $ok = switch ($op) {
            '=' { $a -eq $v } '<>' { $a -ne $v } '!=' { $a -ne $v } '<' { $a -lt $v } '>' { $a -gt $v }
            '<=' { $a -le $v } '>=' { $a -ge $v } 'LIKE' { "$a" -like ($v.Replace('%', '*').Replace('_', '?')) }
        }
        if (-not $ok) { return $false }
    }
    $true
}

function Get-Instances([string]$class, [string]$filter, [string]$query, [bool]$wmi, [string]$namespace) {
    if ($query) {
        if ($query -notmatch '^\s*SELECT\s+.+?\s+FROM\s+(\w+)(\s+WHERE\s+(.+))?\s*$') { Write-Error "Invalid query `"$query`""; return }
        $class, $filter = $Matches[1], $Matches[3]
    }
    if ($namespace -and $namespace.Replace('/', '\').TrimStart('\') -notin 'root\cimv2', 'root\virtualization\v2') { Write-Error "Invalid namespace `"$namespace`""; return }
    try { $items = @(Get-ClassInstances $class $wmi) } catch { Write-Error $_.Exception.Message; return }
    foreach ($h in $items) {
        if (-not (Test-WqlFilter $h $filter)) { continue }
        $o = [pscustomobject]$h
        if ($wmi) {
            $o | Add-Member __CLASS $class; $o | Add-Member __NAMESPACE 'root\cimv2'; $o | Add-Member __SERVER ([System.Net.Dns]::GetHostName())
            $o.PSObject.TypeNames.Insert(0, "System.Management.ManagementObject#root\cimv2\$class")
        } else {
            $o | Add-Member PSComputerName $null
            $o.PSObject.TypeNames.Insert(0, "Microsoft.Management.Infrastructure.CimInstance#root/cimv2/$class")
        }
        $o
    }
}

function Get-CimInstance {
    [CmdletBinding(DefaultParameterSetName = 'ClassNameComputerSet')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'ClassNameComputerSet')][Alias('Class')][string]$ClassName,
        [Parameter(Mandatory, ParameterSetName = 'QueryComputerSet')][string]$Query,
        [string]$Filter, [string]$Namespace, [Alias('CN', 'ServerName')][string[]]$ComputerName, $CimSession,
        [string]$QueryDialect, [uint32]$OperationTimeoutSec, [string[]]$Property, [switch]$Shallow, [switch]$KeyOnly
    )
    Get-Instances $ClassName $Filter $Query $false $Namespace
}

function Get-WmiObject {
    [CmdletBinding(DefaultParameterSetName = 'query')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'query')][Alias('ClassName')][string]$Class,
        [Parameter(Mandatory, ParameterSetName = 'WQLQuery')][string]$Query,
        [Parameter(Position = 1, ParameterSetName = 'query')][string[]]$Property,
        [string]$Filter, [Alias('NS')][string]$Namespace, [Alias('Cn')][string[]]$ComputerName, [pscredential]$Credential,
        [string]$Impersonation, [string]$Authentication, [switch]$EnableAllPrivileges, [switch]$AsJob
    )
    Get-Instances $Class $Filter $Query $true $Namespace
}

# Splits a Windows command line: the program (quoted, or the shortest run of words that names an
# existing file) and its arguments.
function Split-CommandLine([string]$line) {
    $args_ = [System.Collections.Generic.List[string]]::new()
    foreach ($m in [regex]::Matches($line, '"([^"]*)"|(\S+)')) { $args_.Add($(if ($m.Groups[1].Success) { $m.Groups[1].Value } else { $m.Groups[2].Value })) }
    if ($args_.Count -eq 0) { return $null }
    if (-not $line.TrimStart().StartsWith('"')) {
        $words = $line.Trim() -split '\s+'
        for ($i = 0; $i -lt $words.Count; $i++) {
            $candidate = $words[0..$i] -join ' '
            $file = ConvertTo-HostFile $candidate
            if ([System.IO.File]::Exists($file) -or [System.IO.File]::Exists("$file.exe")) {
                return , (@($candidate) + @($(if ($i + 1 -lt $words.Count) { $words[($i + 1)..($words.Count - 1)] })))
            }
        }
    }
    , $args_.ToArray()
}

function Start-HostProcess([string]$commandLine, [string]$currentDirectory) {
    $parts = Split-CommandLine $commandLine
    if (-not $parts) { return @{ ReturnValue = [uint32]21; ProcessId = [uint32]0 } }
    $program = $parts[0]
    $file = ConvertTo-HostFile $program
    if (-not [System.IO.File]::Exists($file) -and [System.IO.File]::Exists("$file.exe")) { $file = "$file.exe" }
    if (-not [System.IO.File]::Exists($file) -and $program -notmatch '[\\/]') {
        $cmd = Get-Command $program -CommandType Application -ErrorAction SilentlyContinue | Select-Object -First 1
        if ($cmd) { $file = $cmd.Source }
    }
    if (-not [System.IO.File]::Exists($file)) { return @{ ReturnValue = [uint32]9; ProcessId = [uint32]0 } }
    $argv = [System.Collections.Generic.List[string]]::new()
    $dll = [System.IO.Path]::ChangeExtension($file, '.dll')
    $fs = [System.IO.File]::OpenRead($file); $head = [byte[]]::new(2); [void]$fs.Read($head, 0, 2); $fs.Dispose()
    if (([System.IO.File]::GetUnixFileMode($file) -band [System.IO.UnixFileMode]::UserExecute) -or ($head[0] -eq 35 -and $head[1] -eq 33)) {
        if ($head[0] -eq 35 -and -not ([System.IO.File]::GetUnixFileMode($file) -band [System.IO.UnixFileMode]::UserExecute)) { $argv.Add('/bin/sh') }
        $argv.Add($file)
    } elseif ([System.IO.File]::Exists($dll) -and $dll -ne $file) {
        $argv.Add('dotnet'); $argv.Add($dll)
    } else {
        return @{ ReturnValue = [uint32]8; ProcessId = [uint32]0 }
    }
    foreach ($a in $parts | Select-Object -Skip 1) { $argv.Add($a) }
    $log = [System.IO.Path]::Combine($env:HYPERV_STATE, 'processes.log')
    $psi = [System.Diagnostics.ProcessStartInfo]::new('/bin/sh')
    foreach ($a in @('-c', 'exec "$@" >>"$WMI_PROCESS_LOG" 2>&1 </dev/null', 'sh') + $argv) { $psi.ArgumentList.Add($a) }
    $psi.Environment['WMI_PROCESS_LOG'] = $log
    $psi.WorkingDirectory = if ($currentDirectory) { ConvertTo-HostFile $currentDirectory } else { [System.IO.Path]::GetDirectoryName($file) }
    $psi.UseShellExecute = $false
    try {
        [System.IO.File]::AppendAllText($log, "[$([datetime]::Now.ToString('s'))] $commandLine`n")
        $p = [System.Diagnostics.Process]::Start($psi)
        @{ ReturnValue = [uint32]0; ProcessId = [uint32]$p.Id }
    } catch { @{ ReturnValue = [uint32]8; ProcessId = [uint32]0 } }
}

function Invoke-CimMethod {
    [CmdletBinding(DefaultParameterSetName = 'ClassNameComputerSet')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'ClassNameComputerSet')][Alias('Class')][string]$ClassName,
        [Parameter(Mandatory, Position = 2)][Alias('Name')][string]$MethodName,
        [Parameter(Position = 1)][System.Collections.IDictionary]$Arguments,
        [string]$Namespace, [Alias('CN', 'ServerName')][string[]]$ComputerName, $CimSession, [uint32]$OperationTimeoutSec
    )
    if ($ClassName -ne 'Win32_Process' -or $MethodName -ne 'Create') { Write-Error "Method `"$MethodName`" of class `"$ClassName`" is not supported"; return }
    $r = Start-HostProcess ([string]$Arguments['CommandLine']) ([string]$Arguments['CurrentDirectory'])
    $o = [pscustomobject]@{ ProcessId = $r.ProcessId; ReturnValue = $r.ReturnValue; PSComputerName = $null }
    $o.PSObject.TypeNames.Insert(0, 'Microsoft.Management.Infrastructure.CimMethodResult#Win32_Process#Create')
    $o
}

function Invoke-WmiMethod {
    [CmdletBinding(DefaultParameterSetName = 'class')]
    param(
        [Parameter(Mandatory, Position = 0, ParameterSetName = 'class')][string]$Class,
        [Parameter(Mandatory, Position = 1)][string]$Name,
        [Parameter(Position = 2)][Alias('Args')][object[]]$ArgumentList,
        [Alias('NS')][string]$Namespace, [Alias('Cn')][string[]]$ComputerName, [pscredential]$Credential,
        [string]$Impersonation, [string]$Authentication, [switch]$EnableAllPrivileges, [switch]$AsJob
    )
    if ($Class -ne 'Win32_Process' -or $Name -ne 'Create') { Write-Error "Method `"$Name`" of class `"$Class`" is not supported"; return }
    $r = Start-HostProcess ([string]$ArgumentList[0]) ([string]$(if ($ArgumentList.Count -gt 1) { $ArgumentList[1] }))
    $o = [pscustomobject]@{ __CLASS = '__PARAMETERS'; ProcessId = $r.ProcessId; ReturnValue = $r.ReturnValue }
    $o.PSObject.TypeNames.Insert(0, 'System.Management.ManagementBaseObject#\__PARAMETERS')
    $o
}

Export-ModuleMember -Function Get-CimInstance, Invoke-CimMethod, Get-WmiObject, Invoke-WmiMethod
