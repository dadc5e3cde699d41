@echo off
reg delete "HKCR\Directory\Background\shell\NVIDIAControlPanel" /f
