@echo off
reg add "HKLM\SOFTWARE\NVIDIA Corporation\NvControlPanel2\Client" /v OptInOrOutPreference /t REG_DWORD /d 1 /f
reg delete "HKLM\SOFTWARE\NVIDIA Corporation\Global\FTS" /v EnableRID44231 /f
reg delete "HKLM\SOFTWARE\NVIDIA Corporation\Global\FTS" /v EnableRID64640 /f
reg delete "HKLM\SOFTWARE\NVIDIA Corporation\Global\FTS" /v EnableRID66610 /f
sc config NvTelemetryContainer start= auto
sc start NvTelemetryContainer
