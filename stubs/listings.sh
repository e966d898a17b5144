#!/bin/bash
# Stand-in for the IDE's install: writes its two .vsdir listings into the current folder under
# the exact paths that MCEAddInInstaller opens (Mono on Linux takes each as one file name).
G='{DA9FB551-C724-11d0-AE1F-00A0C90FFFC3}'
printf '%s\r\n' "Console App.vsz|$G|Console Application|10|A command-line program|$G|4550| |ConsoleApp" > 'C:\Program Files\Microsoft Visual Studio .NET 2003\VC#\CSharpProjects\CSharp.vsdir'
printf '%s\r\n' "Add-in.vsz|$G|Add-in|10|An add-in for the IDE|$G|4551| |MyAddin" > 'C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE\Extensibility Projects\Add-in Projects.vsdir'
