# Connects this PowerCLI session to the vCenter/ESX server; dot-sourced by the other VM scripts.
param([string]$viServerAddress, [string]$viServerLogin, [string]$viServerPasword)
Import-Module VMware.VimAutomation.Core -ErrorAction SilentlyContinue
Set-PowerCLIConfiguration -InvalidCertificateAction Ignore -Scope Session -Confirm:$false | Out-Null
Connect-VIServer -Server $viServerAddress -User $viServerLogin -Password $viServerPasword -ErrorAction Stop | Out-Null
