# Clones the VM -name from its snapshot -snapshotName as -cloneName (linked clone), starts it and prints "IP : a.b.c.d".
param([string]$name, [string]$cloneName, [string]$snapshotName, [string]$viServerAddress, [string]$viServerLogin, [string]$viServerPasword)
$ErrorActionPreference = 'Stop'
. "$PSScriptRoot\ViServer.Connect.ps1" -viServerAddress $viServerAddress -viServerLogin $viServerLogin -viServerPasword $viServerPasword
$vm = Get-VM -Name $name
$snapshot = Get-Snapshot -VM $vm -Name $snapshotName
$clone = New-VM -Name $cloneName -VM $vm -LinkedClone -ReferenceSnapshot $snapshot -VMHost $vm.VMHost
Start-VM -VM $clone | Wait-Tools -TimeoutSeconds 600 | Out-Null
$ip = (Get-VMGuest -VM $clone).IPAddress | Where-Object { $_ -match '^\d+\.\d+\.\d+\.\d+$' } | Select-Object -First 1
Write-Output "IP : $ip"
