@echo off
powershell -NoProfile -Command "Set-NetIPInterface -InterfaceAlias 'Ethernet' -InterfaceMetric 5"
