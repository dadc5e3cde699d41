@echo off
schtasks /delete /tn "Selmera\KillCrossDeviceResumeAtBoot" /f
schtasks /delete /tn "Selmera\KillCrossDeviceResumeAtLogon" /f
