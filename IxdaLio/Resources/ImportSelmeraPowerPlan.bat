@echo off
powercfg -delete d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90
powercfg -duplicatescheme 8c5e7fda-e8bf-4a96-9a85-a6e23a8c635c d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90
powercfg -changename d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 "Selmera PowerPlan" "High performance plan by Selrara."
powercfg -setacvalueindex d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 SUB_PROCESSOR PROCTHROTTLEMIN 100
powercfg -setacvalueindex d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 SUB_PROCESSOR PROCTHROTTLEMAX 100
powercfg -setacvalueindex d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 SUB_PCIEXPRESS ASPM 0
powercfg -setacvalueindex d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 SUB_DISK DISKIDLE 0
powercfg -setacvalueindex d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90 SUB_SLEEP STANDBYIDLE 0
powercfg -setactive d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90
