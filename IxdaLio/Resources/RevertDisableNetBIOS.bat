@echo off
for /f %%i in ('reg query "HKLM\SYSTEM\CurrentControlSet\Services\NetBT\Parameters\Interfaces" ^| findstr Tcpip_') do reg add "%%i" /v NetbiosOptions /t REG_DWORD /d 0 /f
