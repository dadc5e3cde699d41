@echo off
chkntfs /d
