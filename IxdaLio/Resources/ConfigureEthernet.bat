@echo off
powershell -NoProfile -Command "Set-NetAdapterAdvancedProperty -Name 'Ethernet' -RegistryKeyword '*ReceiveBuffers' -RegistryValue 2048"
powershell -NoProfile -Command "Set-NetAdapterAdvancedProperty -Name 'Ethernet' -RegistryKeyword '*TransmitBuffers' -RegistryValue 2048"
powershell -NoProfile -Command "Set-NetAdapterAdvancedProperty -Name 'Ethernet' -RegistryKeyword '*InterruptModeration' -RegistryValue 0"
powershell -NoProfile -Command "Disable-NetAdapterPowerManagement -Name 'Ethernet'"
