@echo off
bcdedit /timeout 3
bcdedit /set disabledynamictick yes
bcdedit /set bootux disabled
