@echo off
reg add "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogEventEntries /t REG_DWORD /d 0 /f
reg add "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogErrorEntries /t REG_DWORD /d 0 /f
reg add "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogWarningEntries /t REG_DWORD /d 0 /f
reg add "HKLM\SYSTEM\CurrentControlSet\Services\nvlddmkm" /v LogPagingEntries /t REG_DWORD /d 0 /f
