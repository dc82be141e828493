# Stand-in for the Windows firewall module: the rules are the lines
# "rule Name Enabled Profile DisplayName" of the host state file $env:TELVITEC_STATE.

function Get-NetFirewallRule {
    param([string[]]$Name)
    $rules = foreach ($line in Get-Content $env:TELVITEC_STATE) {
        $f = $line -split ' ', 5
        if ($f[0] -eq 'rule') {
            [pscustomobject]@{ Name = $f[1]; DisplayName = $f[4]; Enabled = $f[2]; Profile = $f[3] }
        }
    }
    if (-not $Name) { return $rules }
    foreach ($n in $Name) {
        $found = $rules | Where-Object Name -eq $n
        if ($found) { $found } else { Write-Error "No firewall rule is named '$n'." }
    }
}

function Set-NetFirewallRule {
    param([Parameter(Mandatory)][string[]]$Name, [ValidateSet('True', 'False')][string]$Enabled)
    $value = if ($Enabled -eq 'True') { 'True' } else { 'False' }
    $lines = @(Get-Content $env:TELVITEC_STATE)
    foreach ($n in $Name) {
        $i = [array]::FindIndex($lines, [Predicate[string]] { param($l) ($l -split ' ')[0..1] -join ' ' -eq "rule $n" })
        if ($i -lt 0) { Write-Error "No firewall rule is named '$n'."; continue }
        $f = $lines[$i] -split ' ', 5
        $f[2] = $value
        $lines[$i] = $f -join ' '
    }
    Set-Content $env:TELVITEC_STATE $lines
}
