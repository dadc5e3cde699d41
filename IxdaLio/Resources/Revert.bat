@echo off
powercfg -setactive 381b4222-f694-41f0-9685-ff5bb260df2e
powercfg -delete d4e8f3a1-7c2b-4f5e-9a6d-3b1c8e2f7a90
