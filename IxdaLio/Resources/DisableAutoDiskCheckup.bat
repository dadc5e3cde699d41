@echo off
chkntfs /x %SystemDrive%
