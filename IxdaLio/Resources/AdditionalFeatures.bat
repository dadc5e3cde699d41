@echo off
set class=HKLM\SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}
for /f %%k in ('reg query "%class%" /s /t REG_SZ /e /f "NVIDIA" ^| findstr HKEY') do (
reg add "%%k" /v D3PCLatency /t REG_DWORD /d 1 /f
reg add "%%k" /v F1TransitionLatency /t REG_DWORD /d 1 /f
reg add "%%k" /v LOWLATENCY /t REG_DWORD /d 1 /f
reg add "%%k" /v Node3DLowLatency /t REG_DWORD /d 1 /f
reg add "%%k" /v PerfLevelSrc /t REG_DWORD /d 0x2222 /f
reg add "%%k" /v PowerMizerEnable /t REG_DWORD /d 1 /f
reg add "%%k" /v PowerMizerLevel /t REG_DWORD /d 1 /f
reg add "%%k" /v PowerMizerLevelAC /t REG_DWORD /d 1 /f
)
