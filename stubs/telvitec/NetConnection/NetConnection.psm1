# Stand-in for the Windows network connection profile module: the profiles are the lines
# "profile InterfaceIndex NetworkCategory InterfaceAlias Name" of the host state file
# $env:TELVITEC_STATE. A category may be set by name or by number (0 Public, 1 Private).

function Get-NetConnectionProfile {
    foreach ($line in Get-Content $env:TELVITEC_STATE) {
        $f = $line -split ' ', 5
        if ($f[0] -eq 'profile') {
            [pscustomobject]@{ Name = $f[4]; InterfaceAlias = $f[3]; InterfaceIndex = [int]$f[1]; NetworkCategory = $f[2] }
        }
    }
}

function Set-NetConnectionProfile {
    param([Parameter(Mandatory)][int]$InterfaceIndex, [Parameter(Mandatory)][string]$NetworkCategory)
    $categories = 'Public', 'Private'
    $category = if ($NetworkCategory -match '^\d+$') { $categories[[int]$NetworkCategory] } else { $categories | Where-Object { $_ -eq $NetworkCategory } }
    if (-not $category) { throw "'$NetworkCategory' is not a network category that can be set." }
    $lines = @(Get-Content $env:TELVITEC_STATE)
    $i = [array]::FindIndex($lines, [Predicate[string]] { param($l) ($l -split ' ')[0..1] -join ' ' -eq "profile $InterfaceIndex" })
    if ($i -lt 0) { throw "No connection profile has the interface index $InterfaceIndex." }
    $f = $lines[$i] -split ' ', 5
    $f[2] = $category
    $lines[$i] = $f -join ' '
    Set-Content $env:TELVITEC_STATE $lines
}
