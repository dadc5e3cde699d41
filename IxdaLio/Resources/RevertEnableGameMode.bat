@echo off
reg delete "HKCU\Software\Microsoft\GameBar" /v AllowAutoGameMode /f
reg delete "HKCU\Software\Microsoft\GameBar" /v AutoGameModeEnabled /f
