@echo off
reg delete "HKLM\SYSTEM\CurrentControlSet\Control\Power" /v LatencyToleranceDefault /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Control\Power" /v LatencyToleranceFSVP /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Control\Power" /v LatencyTolerancePerfOverride /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Control\Power" /v LatencyToleranceScreenOffIR /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Control\Power" /v LatencyToleranceVSyncEnabled /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\DXGKrnl" /v MonitorLatencyTolerance /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\DXGKrnl" /v MonitorRefreshLatencyTolerance /f
