@echo off
fsutil behavior set disablelastaccess 1
fsutil behavior set disable8dot3 1
