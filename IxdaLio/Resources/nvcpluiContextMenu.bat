@echo off
reg add "HKCR\Directory\Background\shell\NVIDIAControlPanel" /ve /d "NVIDIA Control Panel" /f
reg add "HKCR\Directory\Background\shell\NVIDIAControlPanel" /v Icon /d "nvcplui.exe" /f
reg add "HKCR\Directory\Background\shell\NVIDIAControlPanel\command" /ve /d "explorer.exe shell:appsFolder\NVIDIACorp.NVIDIAControlPanel_56jybvy8sckqj!NVIDIACorp.NVIDIAControlPanel" /f
