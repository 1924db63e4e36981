# Prints the VM file path ("[datastore] folder/name.vmx") of the VM -Vmname as the last line.
param([string]$Vmname, [string]$viServerAddress, [string]$viServerLogin, [string]$viServerPasword)
$ErrorActionPreference = 'Stop'
. "$PSScriptRoot\ViServer.Connect.ps1" -viServerAddress $viServerAddress -viServerLogin $viServerLogin -viServerPasword $viServerPasword
(Get-VM -Name $Vmname).ExtensionData.Config.Files.VmPathName
