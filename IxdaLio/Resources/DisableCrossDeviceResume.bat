@echo off
schtasks /create /tn "Selmera\KillCrossDeviceResumeAtBoot" /tr "taskkill /f /im CrossDeviceResume.exe" /sc onstart /ru SYSTEM /f
schtasks /create /tn "Selmera\KillCrossDeviceResumeAtLogon" /tr "taskkill /f /im CrossDeviceResume.exe" /sc onlogon /rl highest /f
taskkill /f /im CrossDeviceResume.exe
