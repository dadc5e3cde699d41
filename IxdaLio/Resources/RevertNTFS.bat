@echo off
fsutil behavior set disablelastaccess 2
fsutil behavior set disable8dot3 2
