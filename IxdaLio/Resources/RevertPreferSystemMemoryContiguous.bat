@echo off
set class=HKLM\SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}
for /f %%k in ('reg query "%class%" /s /t REG_SZ /e /f "NVIDIA" ^| findstr HKEY') do (
reg delete "%%k" /v PreferSystemMemoryContiguous /f
)
