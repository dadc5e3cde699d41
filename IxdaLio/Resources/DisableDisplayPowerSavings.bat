@echo off
reg add "HKLM\SOFTWARE\NVIDIA Corporation\Global\NVTweak" /v DisplayPowerSaving /t REG_DWORD /d 0 /f
