@echo off
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogEventEntries /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogErrorEntries /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogWarningEntries /f
reg delete "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogPagingEntries /f
