@echo off
bcdedit /timeout 30
bcdedit /deletevalue disabledynamictick
bcdedit /deletevalue bootux
