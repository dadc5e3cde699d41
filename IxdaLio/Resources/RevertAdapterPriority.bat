@echo off
powershell -NoProfile -Command "Set-NetIPInterface -InterfaceAlias 'Ethernet' -AutomaticMetric Enabled"
