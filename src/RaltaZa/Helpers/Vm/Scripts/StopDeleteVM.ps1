# Powers off and deletes every VM whose name matches -cloneNamePattern; -viServerData is address,login,password.
param([string]$cloneNamePattern, [string[]]$viServerData)
$ErrorActionPreference = 'Stop'
. "$PSScriptRoot\ViServer.Connect.ps1" -viServerAddress $viServerData[0] -viServerLogin $viServerData[1] -viServerPasword $viServerData[2]
foreach ($vm in Get-VM -Name $cloneNamePattern)
{
    if ($vm.PowerState -eq 'PoweredOn') { Stop-VM -VM $vm -Confirm:$false | Out-Null }
    Remove-VM -VM $vm -DeletePermanently -Confirm:$false
    Write-Output "Deleted $($vm.Name)"
}
