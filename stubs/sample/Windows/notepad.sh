#!/bin/sh
# The sample program that Notepad.lnk points at.
echo Notepad
